using System;
namespace com.callevio.joy.eip.LibScripter
{
    /// <summary>
    /// Exception for a Running Script throws invalid statements or syntax;
    /// </summary>
    public class InvalidScriptFormatException : Exception
    {

        /// <summary>
        /// Thrown by the parser when a token arrives in a state that does not accept it, such as
        /// two operands in a row.
        /// </summary>
        public InvalidScriptFormatException(string message)
            : base(message)
        { }
    }
}
