/*
 * Checks with NUnit that Parser.ParseToRawTokens splits two arithmetic scripts into the expected
 * tokens in order: parentheses and operators stand alone, spaces only separate, digit runs stay
 * together, and "<<" comes back as one token.
 */
using System.Collections.Generic;
using NUnit.Framework;
using com.callevio.joy.eip.LibScripter;

namespace EIP.Script.test
{
    [TestFixture]
    public class TestParsing
    {

        [Test]
        public void TestFirstStringTokenParse()
        {
            Parser Parser = new Parser();
            string Script = "(2+3) * 45";
            string[] Expected =
            {
                "(","2","+","3",")","*","45"
            };

            List<string> ActualResult = Parser.ParseToRawTokens(Script);

            // Comparing counts first keeps the loop below from indexing past the end of Expected
            // when the parser returns extra tokens.
            Assert.AreEqual(Expected.Length, ActualResult.Count);
            int Index = 0;
            foreach (string result in ActualResult)
            {
                Assert.AreEqual(result, Expected[Index++]);
            }

            Script = "((23 << 8) + 22) - 20";
            Expected = new string[]
            {
                "(", "(", "23", "<<", "8", ")", "+", "22", ")","-","20"
            };

            ActualResult = Parser.ParseToRawTokens(Script);

            Assert.AreEqual(Expected.Length, ActualResult.Count);
            Index = 0;
            foreach (string result in ActualResult)
            {
                Assert.AreEqual(result, Expected[Index++]);
            }

        }
    }
}
