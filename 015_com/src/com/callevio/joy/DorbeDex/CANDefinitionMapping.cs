/*
 * Declares an empty public class with no state. Its only member is a parameterless constructor
 * that does nothing.
 */
using System.Xml.Schema;
using DorbeDex.exception;

using com.callevio.joy.project;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using com.callevio.joy.utils;
using System.Windows.Forms;

namespace com.callevio.joy.DorbeDex
{
    public class CANDefinitionMapping
    {
        public CANDefinitionMapping()
        {

        }
    }
}
