/*
 * Contract for reading a JoyProject from a named file and writing one back, plus a settable
 * SchemaValidationFile string.
 */
using System;
using System.Xml.Schema;
using com.callevio.joy.can;

namespace com.callevio.joy.project
{
    interface IProjectFile
    {
        JoyProject ReadProjectFile(String filename);
        void WriteProjectFile(JoyProject project);
        String SchemaValidationFile { get; set; }
    }
}
