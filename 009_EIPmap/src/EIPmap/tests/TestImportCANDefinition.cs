/*
 * NUnit tests: one loads a CAN definition file and passes unless the import throws; the other
 * checks a character-class regex against a digit string.
 */
using System;
using NUnit.Framework;
using NUnit;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.LibJoyEIP;
using System.Text.RegularExpressions;

namespace EIPmap.tests
{
    [TestFixture]
    class TestImportCANDefinition
    {
        [Test]
        public void TestLoadSimpleCANDefinitionFromFile()
        {
            String Folder = "data/test_one.jcm";

            CANDefinitionImporter Importer = new CANDefinitionImporter();
            Importer.FromCANDefinitionFile(Folder);
 
        }

        [Test]
        public void testalt()
        {
            string expression = "823315315";
    
                // The anchors and * make the whole string match only digits, brackets, slash,
                // plus, space or hyphen, so an empty string also matches.
                Regex rgx = new Regex(@"^([0-9\(\)\/\+ \-]*)$");
                Assert.IsTrue(rgx.IsMatch(expression));
   
        }

        
    }
}
