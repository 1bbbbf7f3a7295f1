using System;
using NUnit;
using NUnit.Framework;

namespace EIPmap.tests
{
    [TestFixture]
    class TestLuaScriptGenerator
    {
        public enum eOp
        {
            AND=0,
            OR=1,
            ROOT=2,
            LEAVE=3
        }

        public class OrAnd
        {
            public eOp Operation;
            public OrAnd Parent;
            public OrAnd LHSNode;
            public OrAnd RHSNode;
            public string NodeValue;
        }

        /// <summary>
        /// Splits only at the first "|" and recurses on the rest, so chained ORs build a
        /// right-leaning tree. Parentheses are not taken into account when splitting.
        /// </summary>
        public OrAnd ParseAndOr(string script)
        {
          
           // Starts as a leaf holding the whole input. It becomes an OR node only when a "|" is
           // present.
           OrAnd Node = new OrAnd();
           Node.Operation = eOp.LEAVE;
           Node.NodeValue = script;
            
            if(script.Contains("|"))
            {
                Console.WriteLine("OR");
                // A count of 2 keeps every later "|" in the right part. For example, "2 | 3 | 4"
                // gives "2 " and " 3 | 4".
                String[] Values = script.Split(new String[]{"|"}, 2,StringSplitOptions.None);
                Node.Operation = eOp.OR;

                if (Values.Length >= 2)
                {
                    OrAnd LHS = ParseAndOr(Values[0]);
                    Node.LHSNode = LHS;
                    // Parent links let a caller walk from any leaf back up to the root.
                    LHS.Parent = Node;

                    Console.WriteLine("LHS: " + Node.LHSNode.NodeValue);

                    // The right part may still contain "|", so this recursion produces the nested
                    // OR nodes.
                    OrAnd RHS = ParseAndOr(Values[1]);
                    Node.RHSNode = RHS;
                    RHS.Parent = Node;
                
                    Console.WriteLine("RHS: " + Node.RHSNode.NodeValue);
                }
                else
                {
                    script = "bit32.bor( ("+Values[0]+"),(0))";
                }
                
            }


            
            return Node;
        }
        [Test]
        public void TestSimple()
        {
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
            // Expects the shape OR(leaf, OR(leaf, leaf)) because the split happens at the first
            // "|".
            String Script = "2 | 3 | 4";
            OrAnd Node = ParseAndOr(Script);
            Assert.AreEqual(eOp.OR,Node.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.LHSNode.Operation);
            Assert.AreEqual(eOp.OR,Node.RHSNode.Operation);

            OrAnd RHS = Node.RHSNode;
            Assert.AreEqual(eOp.LEAVE,RHS.LHSNode.Operation);
            Assert.AreEqual(eOp.LEAVE,RHS.RHSNode.Operation);
        }

        [Test]
        public void TestSimpleC()
        {
            String Script = "(((2 | {Temp} >> 8 ) | 4) | 6) | 10";
            OrAnd Node = ParseAndOr(Script);
            Assert.AreEqual(eOp.OR,Node.Operation);
            Assert.AreEqual(eOp.LEAVE,Node.LHSNode.Operation);
            Assert.AreEqual(eOp.OR,Node.RHSNode.Operation);

            OrAnd RHS = Node.RHSNode;
            Assert.AreEqual(eOp.LEAVE,RHS.LHSNode.Operation);
            Assert.AreEqual(eOp.LEAVE,RHS.RHSNode.Operation);
        }
    }
}
