/*
 * Raw tokenizing of "a <> 3 >> 1" must keep "<>" and ">>" as single tokens, with all five tokens
 * in source order.
 */
using System.Collections.Generic;
using NUnit.Framework;
using com.callevio.joy.eip.LibScripter;

namespace EIP.Script.test
{
    [TestFixture]
    public class TestTokens
    {
        [Test]
        public void TestNotEqualKeepsItsOrder()
        {
            List<string> tokens = new Parser().ParseToRawTokens("a <> 3 >> 1");

            CollectionAssert.AreEqual(new[] { "a", "<>", "3", ">>", "1" }, tokens);
        }
    }
}
