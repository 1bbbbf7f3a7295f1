/*
 * NUnit fixture with two test methods whose bodies are empty, so both pass without checking
 * anything.
 */
using NUnit.Framework;

namespace EIPmap.tests
{
    [TestFixture]
    class TestExportToDevice
    {
        [Test]
        public void TestSimplesBoolean()
        { }

        [Test]
        public void TestSimplesBoolean2()
        {

        }

    }
}
