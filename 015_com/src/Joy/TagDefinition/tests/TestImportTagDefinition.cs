/*
 * Imports a sample tag definition file and checks that it yields at least one conversion variable
 * and at least one message, then prints each conversion variable's name and script.
 */
using System;
using NUnit.Framework;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;

namespace Joy.TagDefinition.tests
{
    [TestFixture]
    public class TestImportTagDefinition
    {

        [Test]
        public void TestImportSimple()
        {
            // Relative path, resolved against the working directory of the test run.
            string filePath = @"tests/data/TestImportSimple.xml";
            Console.WriteLine("loading test file: " + filePath);
            TagDefinitionImporter importer = new TagDefinitionImporter();
            com.callevio.joy.tag.TagDefinition definition = importer.ImportFromFile(filePath);
            Assert.IsTrue(definition.ConversionVariables.Count != 0);
            Assert.IsTrue(definition.Messages.Count != 0);

            foreach (TagConversionVariable v in definition.ConversionVariables)
            {
                Console.WriteLine("Conversion variable: " + v.TagVariableName);
                Console.WriteLine("Script: " + v.ConversionScript);
            }
        }

    }
}
