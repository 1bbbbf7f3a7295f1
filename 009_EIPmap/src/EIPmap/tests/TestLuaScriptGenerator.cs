/*
 * NUnit tests for MainForm.ParseAndOr, which turns an expression of | operators into an OrAnd tree
 * of eOp.OR and eOp.LEAVE nodes. Each test parses one expression, then walks LHSNode and RHSNode
 * to check the shape of the tree.
 */
using System;
using NUnit;
using NUnit.Framework;
using eOp = EIPmap.MainForm.eOp;
using OrAnd = EIPmap.MainForm.OrAnd;

namespace EIPmap.tests
{
    [TestFixture]
    class TestLuaScriptGenerator
    {
        /// <summary>
        /// The program's own parser, the one the Lua export of conversion scripts (MainForm)
        /// uses.
        /// </summary>
        public OrAnd ParseAndOr(string script)
        {
            return MainForm.ParseAndOr(script);
        }

        [Test]
        public void TestSimple()
        {
            // Two operands give a single OR root with one leaf on each side.
            String Script = "2 | 3";
            OrAnd Node = ParseAndOr(Script);
            Assert.AreEqual(eOp.OR,Node.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.LHSNode.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.RHSNode.Operation);
            
        }
        /// <summary>
        /// Test that 1|2|3 works
        /// </summary>
        [Test]
        public void TestSimpleB()
        {
            String Script = "2 | 3 | 4";
            OrAnd Node = ParseAndOr(Script);
            Assert.AreEqual(eOp.OR,Node.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.LHSNode.Operation);
            // Three operands nest to the right: 2 is the left leaf, and 3 | 4 becomes a second OR
            // node on the right.
            Assert.AreEqual(eOp.OR,Node.RHSNode.Operation);

            OrAnd RHS = Node.RHSNode;
            Assert.AreEqual(eOp.LEAVE,RHS.LHSNode.Operation);
            Assert.AreEqual(eOp.LEAVE,RHS.RHSNode.Operation);
        }

        [Test]
        public void TestSimpleC()
        {
            // Only the last "|" is outside the brackets; the bracketed part stays one operand.
            String Script = "(((2 | {Temp} >> 8 ) | 4) | 6) | 10";
            OrAnd Node = ParseAndOr(Script);
            Assert.AreEqual(eOp.OR,Node.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.LHSNode.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.RHSNode.Operation);
            // Trim lets the comparison ignore any whitespace kept around the operand text.
            Assert.AreEqual("10",Node.RHSNode.NodeValue.Trim());
        }
    }
}
