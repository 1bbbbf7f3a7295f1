/*
 * A FileNotFoundException subtype that adds only a parameterless constructor.
 */
using System.IO;
namespace com.callevio.joy.exception
{
    public class SchemaNotFoundException : FileNotFoundException
    {
        public SchemaNotFoundException()
            : base() { }
    }
}
