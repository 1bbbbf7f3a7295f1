using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Linq;

using com.callevio.joy.converters;

namespace com.callevio.joy.can
{
    /// <summary>
    /// Describes CAN message's variable.
    /// This is the Class that holds both CAN message and the variable for the definition.
    /// </summary>
    [Serializable]
    [DisplayName("Full details"),
    TypeConverter(typeof(CANMessageVariableConverter)),
    Category("Variable definition")]
    public class CANMessageVariable : ICloneable
    {
        /// <summary>
        /// Event handler called when CAN variable changed.
        /// </summary>
        private MessageVariableChanged _MessageVariableChange;
        /// <summary>
        /// CAN variable which is being used for this message.
        /// </summary>
        private CANVariable _Variable = null;
        /// <summary>
        /// CAN message for the CAN variable to inject value to (for sending out).
        /// </summary>
        private CANMessage _VariableMessage;
        /// <summary>
        /// CAN variable's starting bit location within CAN message.
        /// </summary>
        private int _VariableStartBit;
        /// <summary>
        /// Starts empty. The constructors do not add VariableMessage to it.
        /// </summary>
        private List<CANMessage> _VariableMessages = new List<CANMessage>();
        /// <summary>
        /// Create new CANMessageVariable object for given CAN message and CAN variable.
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        /// <param name="variable">CANVariable target CAN variable object.</param>
        public CANMessageVariable(CANMessage message, CANVariable variable)
        {
            // Variable is set before the message. On a new instance _Variable is null, so the
            // setter stores the given object directly. The overrides in the sealed subclasses only
            // forward to base, so this virtual call is safe during construction.
            Variable = variable;
            VariableMessage = message;
        }

        /// <summary>
        /// Create CANMessageVariable with default variable (16-bit unsigned integer) for given CAN message.
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        public CANMessageVariable(CANMessage message) : this(message, new CANUInt16())
        {
        }

        /// <summary>
        /// MessageVariableConfigurationChanged public event which is used to notify others of changes in CAN variable.
        /// </summary>
        public event MessageVariableChanged MessageVariableChange
        {
            // Lock-free add: the handler is read, combined, and written back only if no other
            // thread changed the field in between; otherwise the loop retries. Combining with a
            // null field yields the new handler alone.
            add
            {
                // we add event listener.
                MessageVariableChanged handler;
                MessageVariableChanged newHandler;
                do
                {
                    handler = this._MessageVariableChange;
                    newHandler = (MessageVariableChanged)Delegate.Combine(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref this._MessageVariableChange, newHandler, handler));
            }
            // Same retry loop as add. Removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                // we remove event listener.
                MessageVariableChanged handler;
                MessageVariableChanged newHandler;
                do
                {
                    handler = this._MessageVariableChange;
                    newHandler = (MessageVariableChanged)Delegate.Remove(handler, value);
                }
                while (handler != System.Threading.Interlocked.CompareExchange(ref this._MessageVariableChange, newHandler, handler));
            }
        }

        /// <summary>
        /// Publically-exported property which fetches global CAN variable object and provides ways to alter it.
        /// </summary>
        [DisplayName("Variable details")]
        public virtual CANVariable Variable
        {
            get
            {
                return _Variable;
            }
            set
            {
                // The first assignment, normally from the constructor, stores the reference. Later
                // assignments hand the new variable to every message variable holding the old one
                // (this one included) through UpdateVariable, and the new variable keeps the old
                // name, description, scaling and unit.
                if (_Variable != null)
                {
                    Console.WriteLine("Old variable: {0}", _Variable.VariableName);
                    var oldVariable = _Variable;
                    Console.WriteLine("Old variable: {0}", oldVariable.VariableName);
                    oldVariable.AddToMessageVariable(this);
                    this._Variable.UpdateVariable(value);
                    this._Variable.VariableName = oldVariable.VariableName;
                    this._Variable.VariableDescription = oldVariable.VariableDescription;
                    this._Variable.ConversionFactor = oldVariable.ConversionFactor;
                    this._Variable.ConversionOffset = oldVariable.ConversionOffset;
                    this._Variable.DisplayUnit = oldVariable.DisplayUnit;
                    this._Variable.AddToMessageVariable(this);
                }
                else
                {
                    // Only reached while no variable is set. A null value leaves the field null,
                    // so the next assignment takes this branch again.
                    _Variable = value;
                }
            }
        }

        /// <summary>
        /// Message for this definition structure.
        /// </summary>
        [DisplayName("Message details")]
        public CANMessage VariableMessage
        {
            get { return _VariableMessage; }
            set { _VariableMessage = value; }
        }

        /// <summary>
        /// Publically-exported method which is used to update CAN variable and notify others of the updated value.
        /// </summary>
        /// <param name="variable">CANVariable New CAN variable.</param>
        public void UpdateCANVariable(CANVariable variable)
        {
            // invoke is necessary to notify and update all GUI elements which need the CAN variable.
            if (_MessageVariableChange != null) _MessageVariableChange(this._Variable, variable);
            // Handlers receive the old and the new variable before the field changes. If a handler
            // throws, the field keeps the old variable. Unlike the Variable setter, this replaces
            // the reference.
            this._Variable = variable;
        }

        /// <summary>
        /// Variable start bit location (within a CAN message).
        /// </summary>
        public virtual int VariableStartBit
        {
            // Defaults to 0 and has no range check.
            get { return _VariableStartBit; }
            set { _VariableStartBit = value; }
        }

        /// <summary>
        /// Holds all CAN messages for which this variable is being used.
        /// Used for faster lookups/iterations for messages.
        /// Note that variable should ALWAYS be part of at least one CAN message.
        /// </summary>
        protected List<CANMessage> VariableMessages
        {
            get
            {
                return _VariableMessages;
            }
            set
            {
                _VariableMessages = value;
            }
        }

        /// <summary>
        /// Add CAN message to the list of messages.
        /// </summary>
        /// <param name="msg">CANMessage containing message to be added.</param>
        /// <returns>Success?</returns>
        public bool AddToMessage(CANMessage msg)
        {
            // Entries added here are never null, which the id comparison in the loop relies on.
            if (msg == null) throw new NullReferenceException();

            bool doesExist = false;
            foreach (var message in VariableMessages)
            {
                // A message counts as present if it is the same object or has the same
                // CANMessageId. A second message with an existing id is refused and false is
                // returned.
                if (message == msg || message.CANMessageId == msg.CANMessageId)
                {
                    doesExist = true;
                    break;
                }
            }

            if (!doesExist)
            {
                VariableMessages.Add(msg);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Remove given CAN message from the list of messages.
        /// </summary>
        /// <param name="msg">CANMessage containing message to be removed.</param>
        /// <returns>Success?</returns>
        public bool RemoveFromMessage(CANMessage msg)
        {
            if (msg == null) throw new NullReferenceException();

            CANMessage message = null;
            foreach (var _msg in VariableMessages)
            {
                // Matching is by reference or by id, so the entry removed may be a different
                // object with the same id. Only the first match is removed.
                if (_msg == msg || _msg.CANMessageId == msg.CANMessageId)
                {
                    message = _msg;
                    break;
                }
            }

            if (message != null)
            {
                VariableMessages.Remove(message);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Clone CAN message variable with the provided CAN message.
        /// This is useful, when we want to quickly create another variable inside another message.
        /// </summary>
        /// <param name="msg">CANMessage which will be injected.</param>
        /// <returns>CANMessageVariable cloned variable.</returns>
        public object CloneWithMessage(CANMessage msg)
        {
            // we clone CAN variable to ensure it is not passed as a reference
            var _var = (CANVariable)Variable.Clone();
            // msg is shared, not cloned. The new instance gets an empty message list. The object
            // initializer sets the start bit after the constructor has run.
            return new CANMessageVariable(msg, _var)
            {
                VariableStartBit = this.VariableStartBit
            };
        }

        /// <summary>
        /// ICloneable.Clone() method implementation which creates a deep copy of this CAN variable.
        /// </summary>
        /// <returns>ICloneable. Copy of the current object.</returns>
        public object Clone()
        {
            // clone the message
            CANMessage _msg = null;
            // Only these three message types are copied. Any other type, or a null message, leaves
            // _msg null, so the clone has no message.
            if (VariableMessage is CANMessageString)
                _msg = (CANMessageString)(VariableMessage as CANMessageString).Clone();
            else if (VariableMessage is CANMessageSingle)
                _msg = (CANMessageSingle)(VariableMessage as CANMessageSingle).Clone();
            else if (VariableMessage is CANMessageMulti)
                _msg = (CANMessageMulti)(VariableMessage as CANMessageMulti).Clone();

            // we clone CAN variable to ensure it is not passed as a reference
            var _var = (CANVariable)Variable.Clone();
            // The result is always a plain CANMessageVariable, even when cloning a Param or
            // Segment instance. A null Variable throws before this point.
            return new CANMessageVariable(_msg, _var)
            {
                VariableStartBit = this.VariableStartBit
            };
        }
    }

    /// <summary>
    /// Describes CAN message's variable.
    /// This is the CAN variable with ready-only message.
    /// </summary>
    public sealed class CANMessageVariableParam : CANMessageVariable
    {
        /// <summary>
        /// Create new CANMessageVariableParam object for given CAN message and CAN variable.
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        /// <param name="variable">CANVariable target CAN variable object.</param>
        public CANMessageVariableParam(CANMessage message, CANVariable variable) : base(message, variable)
        {
        }
        
        /// <summary>
        /// Create CANMessageVariableParam with default variable (16-bit unsigned integer) for given CAN message.
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        public CANMessageVariableParam(CANMessage message) : this(message, new CANUInt16())
        {
        }

        /// <summary>
        /// Starting bit for this variable (anti-alias).
        /// </summary>
        [ReadOnly(true)]
        public override int VariableStartBit
        {
            // This override exists only to carry [ReadOnly(true)] for the property grid. Code can
            // still set the value.
            get { return base.VariableStartBit; }
            set { base.VariableStartBit = value; }
        }

        /// <summary>
        /// Publically-exported property which fetches global CAN variable object and provides ways to alter it.
        /// </summary>
        [ReadOnly(true)]
        public override CANVariable Variable
        {
            get
            {
                // Overridden only for the read-only attribute. Get and set behave as in the base
                // class.
                return base.Variable;
            }
            set
            {
                base.Variable = value;
            }
        }
    }

    /// <summary>
    /// Describes CAN message's variable.
    /// This is the CAN variable with ready-only message.
    /// </summary>
    public sealed class CANMessageVariableSegment : CANMessageVariable
    {
        /// <summary>
        /// Create new CANMessageVariableSegment instance for given CAN message and CAN variable.
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        /// <param name="variable">CANVariable target CAN variable object.</param>
        public CANMessageVariableSegment(CANMessage message, CANVariable variable) : base(message, variable)
        {
        }

        /// <summary>
        /// Create new CANMessageVariableSegment instance for given CAN message with default variable (16-bit unsigned integer).
        /// </summary>
        /// <param name="message">CANMessage target CAN message object.</param>
        public CANMessageVariableSegment(CANMessage message) : this(message, new CANUInt16())
        {
        }

        /// <summary>
        /// Starting bit for this variable (anti-alias).
        /// </summary>
        [ReadOnly(true)]
        public override int VariableStartBit
        {
            // This override exists only to carry [ReadOnly(true)] for the property grid. Code can
            // still set the value.
            get { return base.VariableStartBit; }
            set { base.VariableStartBit = value; }
        }

        /// <summary>
        /// Publically-exported property which fetches global CAN variable object and provides ways to alter it.
        /// </summary>
        [ReadOnly(true)]
        public override CANVariable Variable
        {
            get
            {
                // Overridden only for the read-only attribute. Get and set behave as in the base
                // class.
                return base.Variable;
            }
            set
            {
                base.Variable = value;
            }
        }

    }
}
