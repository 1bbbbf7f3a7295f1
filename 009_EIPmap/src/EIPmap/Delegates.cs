/*
 * Declares three callback signatures: one takes an ErrorMessage, one takes a message string, one
 * takes nothing.
 */
using System.Runtime.CompilerServices;

namespace EIPmap {
    public delegate void ErrorEventHandler(ErrorMessage err);

    public delegate void OutputMessageAppendedHandler(string msg);

    public delegate void OutputMessageClearHandler();
}
