/*
 * Turns script text into a flat token list and then into binary trees of operands and operators.
 * ParseToRawTokens splits at spaces, operator characters and parentheses, keeping brace-enclosed
 * text and two-character shifts whole. Execute passes its list to ParseToFirstWaveTreeNode and
 * prints what comes back, while ParseScript tokenises with its own loop and calls ParseToScope.
 * Each tree builder is a ParseStateEnum state machine that walks the list from a start index,
 * recurses at "(" and stops at ")". It reports the stop index through an out parameter so the
 * caller resumes after the group. Operators combine strictly left to right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace com.callevio.joy.eip.LibScripter
{
    /// <summary>
    /// Holds no parsing state of its own: every builder keeps its cursor, operands and state in
    /// locals, so one instance can parse several scripts in turn, as TestParsing does with a single
    /// Parser.
    /// </summary>
    public class Parser
    {

        #region Members

        private char[] T_Seperator = { ' ', '\n', '\r' };
        /// <summary>
        /// Characters that end the pending operand and form operator tokens; in ParseToRawTokens
        /// each becomes a token of its own, except that '&lt;' and '&gt;' may pair with a following
        /// '&lt;' or '&gt;'.
        /// </summary>
        private static readonly char[] T_Operators = {
                                                        '-', '+', '*', '/', '<', '>', '=', '|', '&'
                                                     };

        /// <summary>
        /// Parentheses always become one-character tokens, whatever text touches them, so "(2"
        /// yields "(" and "2".
        /// </summary>
        private static readonly char[] T_Block =
                                                {
                                                    '(', ')'
                                                };

        #endregion


        #region Public Methods

        /// <summary>
        /// Tokenises like ParseToRawTokens for braces, spaces and parentheses, then builds a Scope
        /// tree from index 0 with ParseToScope. The tree is held only in a local and nothing is
        /// returned, so the visible effect is the console output and any
        /// InvalidScriptFormatException from the parse; a null script throws a
        /// NullReferenceException at ToCharArray.
        /// </summary>
        public void ParseScript(string script)
        {
            List<string> rawTokens = new List<string>();
            bool inBlock = false;
            bool AddToken = false;

            StringBuilder currentToken = new StringBuilder();
            foreach (char ch in script.ToCharArray())
            {

                if (ch == '{' || ch == '}')
                {
                    if (!inBlock)
                        inBlock = true;
                    else
                    {
                        inBlock = false;
                        AddToken = true;
                    }
                }
                else
                {
                    if (ch == ' ' && !inBlock)
                        AddToken = true;
                    else if (!inBlock)
                    {
                        // In this loop an operator character only flushes the token before it; it
                        // is never appended, so no operator text reaches rawTokens and '<'
                        // characters are not paired into shifts.
                        if (T_Operators.Contains(ch))
                        {
                            if (!string.IsNullOrEmpty(currentToken.ToString()))
                            {
                                rawTokens.Add(currentToken.ToString());
                                currentToken.Clear();
                            }
                            AddToken = true;
                        }
                        else if (T_Block.Contains(ch))
                        {
                            if (!string.IsNullOrEmpty(currentToken.ToString()))
                            {
                                rawTokens.Add(currentToken.ToString());
                                currentToken.Clear();
                            }
                            AddToken = true;
                            currentToken.Append(ch);
                        }
                    }

                    if (AddToken)
                    {
                        if (!string.IsNullOrEmpty(currentToken.ToString()))
                        {
                            rawTokens.Add(currentToken.ToString());
                        }
                        currentToken.Clear();
                        AddToken = false;
                    }
                    else
                    {
                        currentToken.Append(ch);
                    }
                }
            }

            // The last pending token has no separator after it to flush it, so it is added here.
            if (!string.IsNullOrEmpty(currentToken.ToString()))
            {
                rawTokens.Add(currentToken.ToString());
            }

            int charDex = 0;
            Scope root = ParseToScope(rawTokens, 0, out charDex);
        }

        /// <summary>
        /// Splits a raw script into a List of seperate operator and operand tokens.
        /// Text between braces is kept in one token.
        /// </summary>
        /// <param name="script">The script text to split.</param>
        /// <returns>The tokens in the order they appear.</returns>
        public List<string> ParseToRawTokens(string script)
        {
            List<string> rawTokens = new List<string>();
            // inBlock is true from a '{' to the next brace of either kind; meanwhile every
            // character, spaces and operators included, is appended to the current token, so "{a +
            // b}" yields the single token "a + b".
            bool inBlock = false;
            // AddToken asks the end of the current iteration to flush currentToken into rawTokens;
            // it is reset after each flush.
            bool AddToken = false;

            StringBuilder currentToken = new StringBuilder();
            char[] tempCharList = script.ToCharArray();

            for (int charIndex = 0; charIndex < tempCharList.Length; charIndex++)
            {
                char ch = tempCharList[charIndex];


                // Braces themselves are never appended. A closing brace sets AddToken but skips
                // the flush, which sits in the non-brace branch, so the block's token is emitted
                // while the next non-brace character is handled, or by the final flush at the end
                // of input.
                if (ch == '{' || ch == '}')
                {
                    if (!inBlock)
                        inBlock = true;
                    else
                    {
                        inBlock = false;
                        AddToken = true;
                    }
                }
                else
                {
                    // Only a space separates outside a block: line breaks and tabs are neither
                    // operators nor parentheses, so they are appended and become part of the
                    // surrounding token.
                    if (ch == ' ' && !inBlock)
                        AddToken = true;
                    else if (!inBlock)
                    {
                        if (T_Operators.Contains(ch))
                        {
                            // The pending operand is flushed before the operator is started, so
                            // "2+3" yields "2", "+", "3" with no spaces needed.
                            if (!string.IsNullOrEmpty(currentToken.ToString()))
                            {
                                rawTokens.Add(currentToken.ToString());
                                currentToken.Clear();
                            }

                            // A shift is two characters: ch is appended, then the second one,
                            // which is skipped, so "<<" gives "<<" and "<>" gives "<>". A lone
                            // '<' or '>' stays a one-character token.
                            currentToken.Append(ch);
                            if (ch == '<' || ch == '>')
                            {
                                if (charIndex + 1 < tempCharList.Length)
                                {
                                    char nextPeek = tempCharList[charIndex + 1];
                                    switch (nextPeek)
                                    {
                                        case '<':
                                        case '>':
                                            currentToken.Append(nextPeek);
                                            // Together with the loop's own increment this moves
                                            // past both characters, so the second one is not read
                                            // again as an operator of its own.
                                            charIndex++;
                                            break;
                                    }
                                }
                            }
                            // Every other operator character is a token of length one, so "==" or
                            // "&&" yields two separate tokens.
                            AddToken = true;
                        }
                        else if (T_Block.Contains(ch))
                        {
                            // This flush keeps an operand and a closing parenthesis apart: "3)"
                            // yields "3" then ")", the parenthesis itself being emitted by the
                            // flush below because AddToken is set.
                            if (!string.IsNullOrEmpty(currentToken.ToString()))
                            {
                                rawTokens.Add(currentToken.ToString());
                                currentToken.Clear();
                            }
                            AddToken = true;
                            currentToken.Append(ch);
                        }
                    }

                    // Empty tokens are never added, which is why runs of spaces, or a space next
                    // to an operator, produce nothing.
                    if (AddToken)
                    {
                        if (!string.IsNullOrEmpty(currentToken.ToString()))
                        {
                            rawTokens.Add(currentToken.ToString());
                        }
                        currentToken.Clear();
                        AddToken = false;
                    }
                    else
                    {
                        // Any other character, such as a letter, digit or '.', extends the current
                        // token, so "45" and "x1" stay whole.
                        currentToken.Append(ch);
                    }
                }
            }


            // Text still pending at the end, such as the final operand or an unclosed block,
            // becomes the last token; an empty script yields an empty list.
            if (!string.IsNullOrEmpty(currentToken.ToString()))
            {
                rawTokens.Add(currentToken.ToString());
            }


            return rawTokens;
        }


        /// <summary>
        /// Scans tokens from start up to, but not including, end and maps the index of each "*",
        /// "/", "+", "-", "&lt;&lt;" or "&gt;&gt;" token to its OperationEnum; "|" and "&amp;" are
        /// not collected. Each index is visited once, so Add never meets a duplicate key, and an
        /// end past tokens.Count throws ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        public void GetOrderOfPrecendence(List<string> tokens, int start, int end)
        {
            Dictionary<int, OperationEnum> arithamaticsWeights = new Dictionary<int, OperationEnum>();
            for (int k = start; k < end; k++)
            {
                string value = tokens[k];

                switch (value)
                {
                    case "*":
                    case "/":
                    case "+":
                    case "-":
                    case "<<":
                    case ">>":
                        arithamaticsWeights.Add(k, ToOperationEnum(tokens[k]));
                        break;
                }
            }
        }

        /// <summary>
        /// Tokenises with ParseToRawTokens, builds one tree from the first token with
        /// ParseToFirstWaveTreeNode, then prints whether the result is a tree with an operator, a
        /// lone operand node, or neither. For "2 + 3" the result is an OperationTree, for "42" an
        /// OperationTreeNode; for an empty script or "()" the builder returns null and "Unknown" is
        /// printed.
        /// </summary>
        public void Execute(string script)
        {
            List<string> tokens = ParseToRawTokens(script);
            int endiex = 0;
            IOperationTree scope = ParseToFirstWaveTreeNode(tokens, 0, out endiex);

            if (scope is OperationTree)
            {
                Console.WriteLine("Full Operation Tree");
                // GetType here is the IOperatable property, so its enum name is printed. A tree's
                // ObjectValue joins the two sides' values around that type name: "2 + 3" prints
                // "Type: INT16 Value: 2INT163".
                Console.WriteLine("Type: " + scope.GetType + " Value: " + scope.ObjectValue);
            }
            else if (scope is OperationTreeNode)
            {
                Console.WriteLine("Tree Node Only");
                Console.WriteLine("Type: " + scope.GetType + " Value: " + scope.ObjectValue);
            }
            else
            {
                Console.WriteLine("Unknown");
            }

        }
        #endregion


        #region Internal Methods

        /// <summary>
        /// Walks the tokens with the same state machine as ParseToFirstWaveTreeNode but keeps the
        /// tree it builds in a local; only EndIndex, where it stopped, reaches the caller. Nested
        /// groups are parsed by ParseToFirstWaveTreeNode, not by this method.
        /// </summary>
        protected void ParseToTokenTier(List<string> RawTokens, int StartIndex, out int EndIndex)
        {
            OperationTree OpRes = new OperationTree();

            Scope CurentScope = new Scope();
            ParseStateEnum ParseState = ParseStateEnum.OPERAND_LEFT;
            bool complete = false;

            IOperationTree leftOP = null;
            IOperationTree rightOP = null;
            OperationEnum SelectedOp = OperationEnum.ADD;

            int index = StartIndex;

            for (index = StartIndex; index < RawTokens.Count; ++index)
            {
                string Token = RawTokens[index];

                // The patterns are unanchored: a token is a name if it contains a letter anywhere,
                // checked before digits, so "x1" and "1x" are names and only letter-free tokens
                // with a digit are numbers.
                Regex alpharegex = new Regex("[a-zA-Z]");
                Regex numberregex = new Regex("[0-9]");

                if (alpharegex.IsMatch(Token))
                {
                    Console.WriteLine("Variable name here");
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        leftOP = new OperationTreeNode(ObjectTypeEnum.OBJECT, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new OperationTreeNode(ObjectTypeEnum.OBJECT, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (numberregex.IsMatch(Token))
                {
                    Console.WriteLine("Numeric value");
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        leftOP = new OperationTreeNode(ObjectTypeEnum.INT16, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new OperationTreeNode(ObjectTypeEnum.INT16, Token);
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (Token == "+" || Token == "-" || Token == "*" || Token == "/"
                        || Token == "|" || Token == "&" || Token == "<<" || Token == ">>")
                {
                    // An operator must follow an operand or a closed group; "+ 2" or "2 + + 3"
                    // throws.
                    if (ParseState == ParseStateEnum.OPERATION)
                    {
                        if (complete)
                        {
                            OpRes = new OperationTree();
                            OpRes.LeftHandSide = leftOP;
                            OpRes.RightHandSide = rightOP;
                            OpRes.Operation = SelectedOp;

                            leftOP = OpRes;
                        }

                        ParseState = ParseStateEnum.OPERAND_RIGHT;
                        SelectedOp = ToOperationEnum(Token);

                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == "(")
                {
                    // A group may open where an operand is expected; its sub-tree always becomes
                    // the left operand here, whatever the state.
                    if (ParseState != ParseStateEnum.OPERATION)
                    {
                        int nextdex = 0;
                        Console.WriteLine("Start of Scope @: " + (index + 1));
                        IOperationTree scope = ParseToFirstWaveTreeNode(RawTokens, index + 1, out nextdex);
                        leftOP = scope;
                        index = nextdex;
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == ")")
                {
                    Console.WriteLine("End of Scope @: " + index);
                    break;
                }

                Console.WriteLine(Token);

            }

            EndIndex = index;
            OpRes.LeftHandSide = leftOP;
            OpRes.Operation = SelectedOp;
            OpRes.RightHandSide = rightOP;



        }

        /// <summary>
        /// Parses the raw token information into IOepration tree
        /// </summary>
        protected IOperationTree ParseToFirstWaveTreeNode(List<string> RawTokens, int StartIndex, out int EndIndex)
        {
            OperationTree OpRes = new OperationTree();

            Scope CurentScope = new Scope();
            // Parsing starts expecting a left operand; an operand moves the state to OPERATION, an
            // operator to OPERAND_RIGHT, and a closed group counts as an operand.
            ParseStateEnum ParseState = ParseStateEnum.OPERAND_LEFT;
            bool complete = false;

            IOperationTree leftOP = null;
            IOperationTree rightOP = null;
            OperationEnum SelectedOp = OperationEnum.ADD;

            int index = StartIndex;

            for (index = StartIndex; index < RawTokens.Count; ++index)
            {
                string Token = RawTokens[index];

                Regex alpharegex = new Regex("[a-zA-Z]");
                Regex numberregex = new Regex("[0-9]");

                if (alpharegex.IsMatch(Token))
                {
                    Console.WriteLine("Variable name here");
                    // A name becomes an OBJECT leaf holding the token text; an operand where an
                    // operator is expected, as in "a b", throws.
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        leftOP = new OperationTreeNode(ObjectTypeEnum.OBJECT, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new OperationTreeNode(ObjectTypeEnum.OBJECT, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (numberregex.IsMatch(Token))
                {
                    Console.WriteLine("Numeric value");
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        // The parsed short is only printed: short.TryParse leaves 0 on failure, so
                        // "70000" or "1.5" prints 0 while the INT16 leaf still holds the original
                        // text.
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        leftOP = new OperationTreeNode(ObjectTypeEnum.INT16, Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new OperationTreeNode(ObjectTypeEnum.INT16, Token);
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (Token == "+" || Token == "-" || Token == "*" || Token == "/"
                        || Token == "|" || Token == "&" || Token == "<<" || Token == ">>")
                {
                    // Reached only after an operand or a closed group, so "+ 2" or "2 + + 3"
                    // throws. There is no precedence: "1 + 2 * 3" builds (1 + 2) * 3.
                    if (ParseState == ParseStateEnum.OPERATION)
                    {
                        // Once an operator has been seen, each later operator folds the operands
                        // so far into the left side, so "1 + 2 + 3" becomes "(1 + 2) + 3".
                        if (complete)
                        {
                            OpRes = new OperationTree();
                            OpRes.LeftHandSide = leftOP;
                            OpRes.RightHandSide = rightOP;
                            OpRes.Operation = SelectedOp;

                            leftOP = OpRes;
                            OpRes = new OperationTree();
                        }

                        ParseState = ParseStateEnum.OPERAND_RIGHT;
                        SelectedOp = ToOperationEnum(Token);
                        // complete records that an operator has been seen; it turns on the fold
                        // for later operators and makes the method return a tree instead of the
                        // lone operand.
                        complete = true;

                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == "(")
                {
                    // A group may stand wherever an operand is expected; directly after an
                    // operand, as in "2 (3)", it throws.
                    if (ParseState != ParseStateEnum.OPERATION)
                    {
                        int nextdex = 0;
                        Console.WriteLine("Start of Scope @: " + (index + 1));
                        // The recursive call starts after the "(" and stops at its matching ")",
                        // writing that index to nextdex; for "((23 << 8) + 22) - 20" the inner
                        // calls stop at the ")" tokens at indices 5 and 8.
                        IOperationTree scope = ParseToFirstWaveTreeNode(RawTokens, index + 1, out nextdex);
                        // The sub-tree becomes the side whose operand position "(" stands in.
                        if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                            rightOP = scope;
                        else
                            leftOP = scope;
                        // The loop's ++index then resumes after the ")"; if the group is never
                        // closed, nextdex equals RawTokens.Count and this level ends too.
                        index = nextdex;
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == ")")
                {
                    // A ")" ends only this level. At the top level tokens after a stray ")" are
                    // left unread: "2 ) + 3" yields the leaf 2.
                    Console.WriteLine("End of Scope @: " + index);
                    break;
                }

                Console.WriteLine(Token);

            }

            EndIndex = index;
            // Without an operator the lone operand or sub-tree is returned unwrapped; it is null
            // when the range holds no operand, as for "()" or an empty list.
            if (!complete)
                return leftOP;
            // A trailing operator leaves RightHandSide null, as for "2 +"; reading ObjectValue on
            // such a tree then throws a NullReferenceException.
            OpRes.LeftHandSide = leftOP;
            OpRes.Operation = SelectedOp;
            OpRes.RightHandSide = rightOP;



            return OpRes;
        }

        /// <summary>
        /// Builds a Scope tree with the same state machine but with Variable&lt;short&gt; leaves,
        /// and always returns a Scope, even for a single operand. Shifts arrive as two single
        /// "&lt;" or "&gt;" tokens rather than "&lt;&lt;" or "&gt;&gt;", and nested groups recurse
        /// into this method.
        /// </summary>
        protected Scope ParseToScope(List<string> RawTokens, int StartIndex, out int EndIndex)
        {
            Scope scope = new Scope();

            ParseStateEnum ParseState = ParseStateEnum.OPERAND_LEFT;
            bool complete = false;

            IOperatable leftOP = null;
            IOperatable rightOP = null;
            OperationEnum SelectedOp = OperationEnum.ADD;

            int index = StartIndex;

            for (index = StartIndex; index < RawTokens.Count; ++index)
            {
                string Token = RawTokens[index];

                Regex alpharegex = new Regex("[a-zA-Z]");
                Regex numberregex = new Regex("[0-9]");

                if (alpharegex.IsMatch(Token))
                {
                    Console.WriteLine("Variable name here");
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        // A name becomes an empty Variable<short>, so its value is 0 and the name
                        // text is not kept.
                        leftOP = new Variable<short>();
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new Variable<short>();
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (numberregex.IsMatch(Token))
                {
                    Console.WriteLine("Numeric value");
                    if (ParseState == ParseStateEnum.OPERAND_LEFT)
                    {
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        // Numbers become Variable<short> leaves holding the parsed value, 0 when
                        // short.TryParse fails; the extra variable only feeds the console output.
                        leftOP = new Variable<short>(Token);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                    {
                        rightOP = new Variable<short>(Token);
                        Variable<short> var = new Variable<short>(Token);
                        Console.WriteLine(var.Value);
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (Token == "+" || Token == "-" || Token == "*" || Token == "/"
                        || Token == "|" || Token == "&")
                {
                    // Same fold as ParseToFirstWaveTreeNode, but each folded pair is wrapped in a
                    // Scope through lhv, rhv and Op.
                    if (ParseState == ParseStateEnum.OPERATION)
                    {
                        if (complete)
                        {
                            scope = new Scope();
                            scope.lhv = leftOP;
                            scope.rhv = rightOP;
                            scope.Op = SelectedOp;

                            leftOP = scope;
                            scope = new Scope();
                        }

                        ParseState = ParseStateEnum.OPERAND_RIGHT;
                        SelectedOp = ToOperationEnum(Token);
                        complete = true;

                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }
                else if (Token == "<" || Token == ">")
                {
                    // A shift is recognised only as two equal tokens in a row: "<" "<" gives
                    // SHIFT_LEFT and ">" ">" SHIFT_RIGHT, the second is skipped and a right
                    // operand is expected next. A "<" followed by a different token is passed
                    // over, and one that is the last token throws.
                    if (index + 1 < RawTokens.Count)
                    {
                        if (RawTokens[index + 1] == Token)
                        {
                            index++;
                            bool LeftShift = (Token == "<");
                            ParseState = ParseStateEnum.OPERAND_RIGHT;
                            SelectedOp = LeftShift ? OperationEnum.SHIFT_LEFT : OperationEnum.SHIFT_RIGHT;

                        }
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == "(")
                {
                    if (ParseState != ParseStateEnum.OPERATION)
                    {
                        int nextdex = 0;
                        Console.WriteLine("Start of Scope @: " + (index + 1));
                        // The child Scope fills whichever operand slot the state expects, and
                        // nextdex returns the index of its ")" so the loop resumes after it.
                        Scope childScope = ParseToScope(RawTokens, index + 1, out nextdex);
                        if (ParseState == ParseStateEnum.OPERAND_RIGHT)
                            rightOP = childScope;
                        else
                            leftOP = childScope;
                        index = nextdex;
                        ParseState = ParseStateEnum.OPERATION;
                    }
                    else
                        throw new InvalidScriptFormatException("Invalid operation sequence");
                }

                else if (Token == ")")
                {
                    Console.WriteLine("End of Scope @: " + index);
                    break;
                }

                Console.WriteLine(Token);

            }

            // The Scope is returned even without an operator: for "7" lhv holds 7, rhv is null and
            // Op keeps the initial ADD.
            EndIndex = index;
            scope.lhv = leftOP;
            scope.rhv = rightOP;
            scope.Op = SelectedOp;



            return scope;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Maps an operator token to its OperationEnum; any string not listed, such as "=" or
        /// "&lt;&gt;", maps to ADD, the initial value.
        /// </summary>
        private OperationEnum ToOperationEnum(string val)
        {
            OperationEnum oper = OperationEnum.ADD;

            switch (val)
            {
                case "+":
                    oper = OperationEnum.ADD;
                    break;
                case "-":
                    oper = OperationEnum.SUBTRACT;
                    break;
                case "*":
                    oper = OperationEnum.MULTIPLY;
                    break;
                case "/":
                    oper = OperationEnum.DIVIDE;
                    break;
                case "|":
                    oper = OperationEnum.OR;
                    break;
                case "&":
                    oper = OperationEnum.AND;
                    break;
                case "<<":
                    oper = OperationEnum.SHIFT_LEFT;
                    break;
                case ">>":
                    oper = OperationEnum.SHIFT_RIGHT;
                    break;
            }

            return oper;
        }

        #endregion

        /// <summary>
        /// UNDEFINED is 0, so an unset OperationEnum field reads as UNDEFINED; Expression relies on
        /// that to tell whether an operation has been assigned.
        /// </summary>
        protected enum OperationEnum
        {
            UNDEFINED = 0,
            ADD,
            SUBTRACT,
            MULTIPLY,
            DIVIDE,
            SHIFT_LEFT,
            SHIFT_RIGHT,
            OR,
            AND
        }

        protected enum ObjectTypeEnum
        {
            UNDEFINED = 0,
            NULL,
            OBJECT,
            INT8,
            UINT8,
            INT16,
            UINT16,
            INT32,
            UINT32,
            FLOAT32
        }

        /// <summary>
        /// Weight per operation: 0 for UNDEFINED, 1 for add and subtract, 2 for multiply and
        /// divide, 3 for both shifts and for OR and AND.
        /// </summary>
        protected static readonly Dictionary<OperationEnum, int> Operationeight = new Dictionary<OperationEnum, int>()
        {
            {OperationEnum.UNDEFINED,0},
            {OperationEnum.ADD,1},
            {OperationEnum.SUBTRACT,1},
            {OperationEnum.MULTIPLY,2},
            {OperationEnum.DIVIDE,2},
            {OperationEnum.SHIFT_LEFT,3},
            {OperationEnum.SHIFT_RIGHT,3},
            {OperationEnum.OR,3},
            {OperationEnum.AND,3}
        };

        /// <summary>
        /// Ranks operand types by width: types of one width, signed or not, share a weight, FLOAT32
        /// ranks highest at 5 and UNDEFINED lowest at 0.
        /// </summary>
        protected static readonly Dictionary<ObjectTypeEnum, int> ObjectTypeWeight = new Dictionary<ObjectTypeEnum, int>()
        {
            {ObjectTypeEnum.UNDEFINED,0},
            {ObjectTypeEnum.NULL,1},
            {ObjectTypeEnum.OBJECT,1},
            {ObjectTypeEnum.INT8,2},
            {ObjectTypeEnum.UINT8,2},
            {ObjectTypeEnum.INT16,3},
            {ObjectTypeEnum.UINT16,3},
            {ObjectTypeEnum.INT32,4},
            {ObjectTypeEnum.UINT32,4},
            {ObjectTypeEnum.FLOAT32,5}
        };


        protected interface IOperation
        {
            object ToOperation();
        }

        protected interface IOperatable
        {
            /// <summary>
            /// A property that shares its name with object.GetType(): in these types and through
            /// these interfaces, GetType names the property and yields the ObjectTypeEnum, which is
            /// what Execute prints.
            /// </summary>
            ObjectTypeEnum GetType { get; }
        }


        protected interface IOperatable<T> : IOperatable
        {
            T ToValue();
        }


        /// <summary>
        /// Shape shared by tree leaves and inner nodes, so a side of an OperationTree can be
        /// either.
        /// </summary>
        protected interface IOperationTree : IOperatable
        {
            string ObjectValue { get; set; }
        }

        /// <summary>
        /// Leaf of the tree: a type tag and the operand's text as written in the script, not a
        /// parsed value.
        /// </summary>
        protected class OperationTreeNode : IOperationTree
        {
            public static readonly string UNDEFINED = "UNDEFINED";
            protected string _ObjectValue;
            protected ObjectTypeEnum _ObjectType;

            public OperationTreeNode(ObjectTypeEnum type, string value)
            {
                _ObjectType = type;
                _ObjectValue = value;
            }

            /// <summary>
            /// Fills a default text by type: "0.0f" for FLOAT32, "0" for the integer types and for
            /// OBJECT through the default case, null for NULL and the UNDEFINED text for UNDEFINED.
            /// </summary>
            public OperationTreeNode(ObjectTypeEnum type)
            {
                _ObjectType = type;

                switch (type)
                {
                    case ObjectTypeEnum.FLOAT32:
                        _ObjectValue = "0.0f";
                        break;
                    case ObjectTypeEnum.INT8:
                    case ObjectTypeEnum.UINT8:
                    case ObjectTypeEnum.INT16:
                    case ObjectTypeEnum.UINT16:
                    case ObjectTypeEnum.INT32:
                    case ObjectTypeEnum.UINT32:
                        _ObjectValue = "0";
                        break;
                    case ObjectTypeEnum.NULL:
                        _ObjectValue = null;
                        break;
                    case ObjectTypeEnum.UNDEFINED:
                        _ObjectValue = UNDEFINED;
                        break;
                    default:
                        _ObjectValue = "0";
                        break;
                }
            }

            public string ObjectValue
            {
                get { return _ObjectValue; }
                set { _ObjectValue = value; }
            }


            public ObjectTypeEnum GetType
            {
                get { return _ObjectType; }
            }
        }

        /// <summary>
        /// Inner node joining two sides with an operation; either side may be a leaf or another
        /// tree, so nesting follows the grouping and left-to-right folding done by
        /// ParseToFirstWaveTreeNode.
        /// </summary>
        protected class OperationTree : IOperationTree
        {

            public IOperationTree LeftHandSide { get; set; }

            public OperationEnum Operation { get; set; }

            public IOperationTree RightHandSide { get; set; }

            /// <summary>
            /// The getter joins both sides' values around this node's type name and needs both
            /// sides set; the setter throws NotImplementedException.
            /// </summary>
            public string ObjectValue
            {
                get
                {
                    return LeftHandSide.ObjectValue + this.GetType + RightHandSide.ObjectValue;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }

            /// <summary>
            /// Picks the resulting object type of the operation: the heavier type
            /// of both sides, or the type of the only side that is set.
            /// </summary>
            /// <returns>The resulting object type.</returns>
            protected ObjectTypeEnum CastedObjectType()
            {
                ObjectTypeEnum TargetType = ObjectTypeEnum.NULL;
                //We only convert if we have both values
                if (LeftHandSide != null && RightHandSide != null)
                {
                    // Ties go to the left side: INT16 with UINT16 gives INT16, while INT8 with
                    // INT32 gives INT32. With neither side set the result stays NULL.
                    TargetType = (ObjectTypeWeight[LeftHandSide.GetType] >= ObjectTypeWeight[RightHandSide.GetType]) ? LeftHandSide.GetType : RightHandSide.GetType;
                }
                else if (LeftHandSide != null)
                {
                    TargetType = LeftHandSide.GetType;
                }
                else if (RightHandSide != null)
                {
                    TargetType = RightHandSide.GetType;
                }
                return TargetType;
            }

            /// <summary>
            /// Computed on every read, recursing through nested trees since each side's GetType may
            /// itself be a cast.
            /// </summary>
            public ObjectTypeEnum GetType
            {
                get
                {
                    return CastedObjectType();
                }
            }
        }

        protected abstract class Variable
        {

        }
        /// <summary>
        /// Operand holding a value of type T; only T = short is recognised, reporting INT16, and
        /// every other T reports NULL.
        /// </summary>
        protected class Variable<T> : Variable, IOperatable<T>
        {
            private T _Value;

            public T Value
            {
                get { return _Value; }
                set { _Value = value; }
            }

            public Variable()
            {

            }
            /// <summary>
            /// Parses the text only when T is short, the one type for which GetType reports INT16;
            /// for any other T, Value stays default(T). short.TryParse leaves 0 on failure, so
            /// "abc" or "70000" gives 0.
            /// </summary>
            public Variable(string value)
            {
                switch (GetType)
                {
                    case ObjectTypeEnum.INT16:
                        short temp;
                        short.TryParse(value, out temp);
                        Value = (T)Convert.ChangeType(temp, typeof(T));
                        break;
                }
            }
            #region Base Arthamatic Logic Unit



            public T ToValue()
            {
                return Value;
            }
            public ObjectTypeEnum GetType
            {
                get
                {
                    if (typeof(T) == typeof(Int16))
                        return ObjectTypeEnum.INT16;
                    return ObjectTypeEnum.NULL;
                }
            }
            #endregion
            private struct TokenOperand
            {
                private string Operand;
            }

            private struct TokenOperator
            {
                private string Token;
            }
        }

        protected class VarInt16 : Variable<short>
        {
            public VarInt16(string value)
            {
                short returnVal;
                short.TryParse(value, out returnVal);
                Value = returnVal;
            }
            public new short ToValue()
            {
                throw new NotImplementedException();
            }
            public new ObjectTypeEnum GetType
            {
                get { throw new NotImplementedException(); }
            }
        }

        protected abstract class Constant<T> : IOperatable<T>
        {
            public T ToValue()
            {
                throw new NotImplementedException();
            }
            public ObjectTypeEnum GetType
            {
                get { return ObjectTypeEnum.INT8; }
            }
        }
        /// <summary>
        /// Binary expression whose sides have value types L and R and whose result has type D;
        /// ToValue returns default(D).
        /// </summary>
        protected class Expression<R, L, D> : IOperatable<D>
        {
            public bool IsComplete { get; set; }
            public IOperatable<L> LeftHandOperatable { get; set; }
            private OperationEnum _Operation;
            public OperationEnum Operation
            {
                get { return _Operation; }
                set { _Operation = value; }
            }
            private IOperatable<R> _RightHandOperatable;
            public IOperatable<R> RightHandOperatable
            {
                get { return _RightHandOperatable; }
                // This setter turns IsComplete on only when Operation is already not UNDEFINED and
                // the left side is set, so the left side and the operation must be assigned before
                // the right; it never turns IsComplete off.
                set { _RightHandOperatable = value; if (Operation != OperationEnum.UNDEFINED && LeftHandOperatable != null) { IsComplete = true; } }
            }
            public D ToValue()
            {
                return default(D); //NULL
            }

            /// <summary>
            /// Both branches yield NULL, so the type is NULL whichever operands are set.
            /// </summary>
            public ObjectTypeEnum GetType
            {
                get
                {

                    ObjectTypeEnum TypeResult = ObjectTypeEnum.NULL;
                    if (LeftHandOperatable == null && RightHandOperatable == null)
                    {
                        TypeResult = ObjectTypeEnum.NULL;
                    }
                    return TypeResult;

                }
            }
        }

        /// <summary>
        /// Node built by ParseToScope: lhv and rhv hold Variable&lt;short&gt; leaves or nested
        /// Scopes, and Op the operation, ADD when none was read. GetType always reports UNDEFINED,
        /// whose weight is 0.
        /// </summary>
        protected class Scope : IOperatable
        {
            protected List<Scope> Scopes = new List<Scope>();

            public IOperatable lhv;
            public IOperatable rhv;
            public OperationEnum Op;


            public ObjectTypeEnum GetType
            {
                get { return ObjectTypeEnum.UNDEFINED; }
            }
        }

        private class ExpressionScope : Scope
        {

        }

        private class BlockScope : Scope
        {

        }

        private class BlockOperator
        {

        }
        private class StartExprBlockOp : BlockOperator
        {
        }

        private class EndExprBlockOp : BlockOperator
        {
        }

        private class StartScopeBlockOp : BlockOperator
        {

        }

        private class EndScopeBlockOp : BlockOperator
        {

        }


        /// <summary>
        /// Collection of token strings backed by a List&lt;string&gt;: Add keeps insertion order
        /// and allows duplicates, Remove drops the first match, and the collection is never
        /// read-only.
        /// </summary>
        protected class StringTokenTier : ICollection<string>
        {
            private List<string> _StringTieredTokens = new List<string>();
            private int _TierLevel;
            #region ICollection<string> Members

            public void Add(string item)
            {
                _StringTieredTokens.Add(item);
            }

            public void Clear()
            {
                _StringTieredTokens.Clear();
            }

            public bool Contains(string item)
            {
                return _StringTieredTokens.Contains(item);
            }

            public void CopyTo(string[] array, int arrayIndex)
            {
                throw new NotImplementedException();
            }

            public int Count
            {
                get { return _StringTieredTokens.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public bool Remove(string item)
            {
                return _StringTieredTokens.Remove(item);
            }


            #endregion

            #region IEnumerable<string> Members

            public IEnumerator<string> GetEnumerator()
            {
                return _StringTieredTokens.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _StringTieredTokens.GetEnumerator();
            }

            #endregion
        }



        /// <summary>
        /// States of the tree builders: OPERAND_LEFT at the start, OPERATION after an operand or
        /// closed group, when an operator or ")" is expected, and OPERAND_RIGHT after an operator.
        /// </summary>
        private enum ParseStateEnum
        {
            OPERAND_LEFT = 0,
            OPERATION = 1,
            OPERAND_RIGHT = 2
        }



    }
}
