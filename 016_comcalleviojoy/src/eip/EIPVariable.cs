/*
 * Describes one variable placed in an EIP assembly: its type, size in bits, start bit, scripts and
 * the CAN variables it depends on. The constructor takes the size from the type, with fixed sizes
 * for lookup strings and date-times; afterwards only string types accept a new size, given in
 * bytes. Changes to the name, size and start bit raise events, which an owning assembly uses to
 * recompute its byte size. EIPVariable<T> adds a typed Value, and EIPBoolean is the bool case that
 * assembly data updates fill in.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.can;
using System.ComponentModel;

namespace com.callevio.joy.eip
{
    public class EIPVariable : IStartBit
    {

        public event EIPVariableDetails_Updated EIPVariableDetailsUpdated;
        public event EIPVariableSizeUpdate_Handler EIPVariableSizeChanged;
        public event EIPVariableStartBitUpdate_Handler EIPStartBitChanged;

        private string _ConversionScript;
        /// <summary>
        /// Created in the constructor, so the add, remove and clear methods never meet a null list.
        /// </summary>
        private List<CANVariable> _DependentVariables;
        private bool _SwapBytes;
        private EIPVariableType _VariableType;
        private Guid _UniqueId;
        private int _VariableSize;
        private string _VariableName;
        private string _VariableDescription;
        private int _StartBit;

        public void AddDependentVariable(CANVariable var)
        {
            _DependentVariables.Add(var);
        }

        public void RemoveDependentVariable(CANVariable var)
        {
            _DependentVariables.Remove(var);
        }

        public void ClearDepedentVariables()
        {
            _DependentVariables.Clear();
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it alter this variable's
        /// dependencies.
        /// </summary>
        [Browsable(false)]
        public List<CANVariable> Dependencies
        {
            get
            {
                List<CANVariable> deps = _DependentVariables;
                return deps;
            }
        }

        private string _ExportScript;
        [Browsable(false)]
        public string ExportScript
        {
            get
            {
                return _ExportScript;
            }
            set
            {
                _ExportScript = value;
            }
        }
        

        public bool SwapBytes { get { return _SwapBytes; } set { _SwapBytes = value; } }

        [Browsable(false)]
        public string ConversionScript { get { return _ConversionScript; } set { _ConversionScript = value; _ExportScript = value; } }
        public EIPVariableType VariableType { get { return _VariableType; } set { _VariableType = value; } }
        [Browsable(false)]
        public Guid UniqueId { get { return _UniqueId; } set { _UniqueId = value; } }
        public int VariableSize
        {
            get
            {
                return _VariableSize;
            }
            // Only STRING and LOOKUPSTRING accept a size. The value is taken as bytes and stored
            // as bits, so 10 becomes 80, and the event passes the old bit size. Other types keep
            // their size and raise nothing.
            set
            {
                if (VariableType == EIPVariableType.STRING || VariableType == EIPVariableType.LOOKUPSTRING)
                {
                    int old = _VariableSize;
                    _VariableSize = value * 8;
                    if (EIPVariableSizeChanged != null) EIPVariableSizeChanged(this, old);
                }
            }
        }
        public string VariableName { get { return _VariableName; } set { _VariableName = value; if (EIPVariableDetailsUpdated != null) EIPVariableDetailsUpdated(this); } }
        public string VariableDescription { get { return _VariableDescription; } set { _VariableDescription = value; } }
        /// <summary>
        /// The event fires on every assignment, even when the value is unchanged, and passes the
        /// previous start bit.
        /// </summary>
        public int StartBit { get { return _StartBit; } set { int old = _StartBit; _StartBit = value; if (EIPStartBitChanged != null) EIPStartBitChanged(this, old); } }
        private bool _GetSingleEnabled;
        private int _GetSingleId;
        public bool GetSingleEnabled { get => _GetSingleEnabled; set => _GetSingleEnabled = value; }
        public int GetSingleId { get => _GetSingleId; set => _GetSingleId = value; }

        protected bool _IsStatic = false;
        
        /// <summary>
        /// Each instance gets a new Guid, so clones get their own id rather than the source's.
        /// </summary>
        public EIPVariable(EIPVariableType type)
        {
            _UniqueId = Guid.NewGuid();
            VariableType = type;
            _VariableSize = VariableType.VariableBitSize;
            _DependentVariables = new List<CANVariable>();

            // These fixed bit sizes override the type's default: 0x200 is 512 bits (64 bytes), and
            // 0x30 is 48 bits (6 bytes).
            if (VariableType == EIPVariableType.LOOKUPSTRING)
            {
                _VariableSize = 0x200;
            }
            else if (VariableType == EIPVariableType.DATETIME)
            {
                _VariableSize = 0x30;
            }
        }

        public override string ToString()
        {
            return VariableName == null ? "unknown" : VariableName;
        }

        

        /// <summary>
        /// Builds a fresh variable with a new UniqueId and no event subscribers. The dependency
        /// list is new but holds the same CAN variable objects.
        /// </summary>
        public EIPVariable Clone()
        {
            EIPVariable clone = new EIPVariable(VariableType);
            clone.VariableName = VariableName;
            clone.VariableDescription = VariableDescription;

            
            // String sizes are divided by 8 because the setter multiplies its input by 8; passing
            // the bit count would make the clone eight times larger.
            if (VariableType == EIPVariableType.STRING || VariableType == EIPVariableType.LOOKUPSTRING)
            {
                clone.VariableSize = VariableSize / 8;
            }
            else clone.VariableSize = VariableSize;
            clone.GetSingleEnabled = this.GetSingleEnabled;
            clone.GetSingleId= this.GetSingleId;
            clone.StartBit = StartBit;
            clone.ConversionScript= ConversionScript;
            // This is set after ConversionScript, whose setter overwrote ExportScript, so the
            // clone ends up with the source's own export script.
            clone.ExportScript = ExportScript;
            foreach (CANVariable var in Dependencies) clone.AddDependentVariable(var);
            return clone;
        }

        public bool IsStatic
        {
            get
            {
                return _IsStatic;
            }
            set
            {
                _IsStatic = value;
            }
        }
    }

    public abstract class EIPVariable<T> : EIPVariable
    {
        private T _Value;
        public T Value { get { return _Value; } set { _Value = value; } }
        public EIPVariable(EIPVariableType type) : base(type) { }
    }


    public class EIPBoolean : EIPVariable<bool>
    {
        public EIPBoolean()
            : base(EIPVariableType.BOOLEAN)
        {
        }
    }

}
