/*
 * Defines the notification records. ErrorMessage and WarningMessage each pair a description with
 * an optional CAN message and an optional variable; both implement INotify, so they can sit in one
 * list. MessageDetails is a settable row with the same fields plus a number. The shorter
 * constructors chain to the three-argument one, passing null for whatever is left out.
 */
namespace com.callevio.joy.candef
{
    using com.callevio.joy.can;

    /// <summary>
    /// One error reported against a CAN message and, when given, one of its variables.
    /// </summary>
    public class ErrorMessage : INotify
    {
        public ErrorMessage(string description) : this(description, null, null) { }

        public ErrorMessage(string description, CANMessage message) : this(description, message, null) { }

        /// <summary>
        /// The values are set only here; the private setters keep a notification unchanged after it
        /// is built.
        /// </summary>
        public ErrorMessage(string description, CANMessage message, CANVariable variable)
        {
            Description = description;
            Message = message;
            Variable = variable;
        }

        public string Description { get; private set; }

        public CANMessage Message { get; private set; }

        public CANVariable Variable { get; private set; }
    }

    /// <summary>
    /// Field for field the same as ErrorMessage: only the type tells a warning from an error.
    /// </summary>
    public class WarningMessage : INotify
    {
        public WarningMessage(string description) : this(description, null, null) { }

        public WarningMessage(string description, CANMessage message) : this(description, message, null) { }

        public WarningMessage(string description, CANMessage message, CANVariable variable)
        {
            Description = description;
            Message = message;
            Variable = variable;
        }

        public string Description { get; private set; }

        public CANMessage Message { get; private set; }

        public CANVariable Variable { get; private set; }
    }

    /// <summary>
    /// Row shown in the notification list; No is its position in that list.
    /// </summary>
    public class MessageDetails
    {
        /// <summary>
        /// Unlike the two notifications, every property here is publicly settable, so a row can be
        /// filled after construction.
        /// </summary>
        public int No { get; set; }

        public string Description { get; set; }

        public CANMessage Message { get; set; }

        public CANVariable Variable { get; set; }
    }
}
