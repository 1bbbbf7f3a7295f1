/*
 * A newly built SentinelKeyClass must report permission 0 when no key is present.
 */
using NUnit.Framework;
using SenitnelKeyLib;

namespace SenitnelKeyLib.tests
{
    [TestFixture]
    public class TestPermission
    {
        [Test]
        public void TestNoKeyNoPermission()
        {
            Assert.AreEqual(0, new SentinelKeyClass().GetPermision());
        }
    }
}
