/*
 * An Exception subtype whose only constructor takes the message text.
 */
using System;

namespace com.callevio.joy.exception
{
    public class ProjectFileUnknownException : Exception
    {
        public ProjectFileUnknownException(String msg) : base(msg)
        {

        }
    }
}
