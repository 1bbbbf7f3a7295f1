/*
 * Defines the shared base for every CAN variable: name, description, bit size, endianness,
 * conversion factor and offset, display unit and a stable id, all shown in an ordered property
 * grid. Subclasses supply VariableType and ToByteArray. Each variable records every
 * CANMessageVariable it is added to, and UpdateVariable pushes a replacement variable to all of
 * them. GetFixedVariableForType turns a type value into a fresh subclass instance with default
 * settings.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.converters;

using System.ComponentModel;
using System.Xml.Serialization;
using OrderedPropertyGrid;

namespace com.callevio.joy.can
{
    [Serializable]
    [TypeConverterAttribute(typeof(CANVariableConverter))]
    public abstract class CANVariable: ICloneable
    {
        /// <summary>
        /// Raised after each VariableName assignment, including one that sets the same text again;
        /// subscribers get no arguments.
        /// </summary>
        public event VariableChanged VariableDetailsChanged;
        /// <summary>
        /// stores the name of the variable
        /// </summary>
        
        private string _VariableName;
        [OrderedPropertyGrid.PropertyOrder(1)]
        [DisplayName("Name")]
        public virtual string VariableName
        {
            get { return _VariableName; }
            set 
            { 
                _VariableName = value;
                if (VariableDetailsChanged != null)
                {
                    VariableDetailsChanged();
                }
            }
        }

        /// <summary>
        /// Hands the given variable to every message variable registered through
        /// AddToMessageVariable, in the order they were added; if none are registered, it does
        /// nothing.
        /// </summary>
        public void UpdateVariable(CANVariable variable)
        {
            foreach (CANMessageVariable can_message_var in OccuringMessageVariables)
            {
                can_message_var.UpdateCANVariable(variable);
            }
        }

        /// <summary>
        /// Filled only by AddToMessageVariable; Clone copies the reference, so a clone and its
        /// source share this list.
        /// </summary>
        private List<CANMessageVariable> OccuringMessageVariables = new List<CANMessageVariable>();

        [OrderedPropertyGrid.PropertyOrder(13)]
        public bool InternalUseOnly
        {
            get { return _InternalUseOnly; }
            set { _InternalUseOnly = value; }
        }
        private bool _InternalUseOnly = false;

        /// <summary>
        /// the UI editor field summary 
        /// </summary>
        [OrderedPropertyGrid.PropertyOrder(2)]
        public virtual string VariableDescription { get; set;}
        
        /// <summary>
        /// overwritable because ctringvariable variable size specifies maximum size of the string
        /// </summary>
        protected int _VariableSize = 0;
        /// <summary>
        /// ReadOnly(true) stops the size from being edited in the grid; CANString and
        /// CANFragmentedUInt override it to make it editable.
        /// </summary>
        [OrderedPropertyGrid.PropertyOrder(12)]
        [ReadOnly(true)]
        public virtual int VariableSize
        {
            get { return _VariableSize; }
            // Only the STRING, FRAGUINT32 and OTHER types store the value; for fixed-width types
            // the assignment is dropped, which is why their constructors write _VariableSize
            // directly. Because the base constructor calls this setter, it reads the virtual
            // VariableType before the subclass constructor body runs, so VariableType overrides
            // must not depend on instance fields.
            set
            {
                if (VariableType == CANVariableType.STRING || VariableType == CANVariableType.FRAGUINT32)
                {
                    _VariableSize = value;
                }
                else if (VariableType == CANVariableType.OTHER || CANVariableType.FRAGUINT32 == VariableType)
                    _VariableSize = value;
            }
        }

        public enum VariableDataEndianness
        {
            LITTLE,BIG
        }

        /// <summary>
        /// Defaults to LITTLE; the ToByteArray methods of the subclasses here do not read it, and
        /// BitConverter follows the machine's byte order.
        /// </summary>
        private VariableDataEndianness _VariableEndianness = VariableDataEndianness.LITTLE;
        public virtual VariableDataEndianness VariableEndianness
        {
            get 
            { 
                return _VariableEndianness; 
            }
            set
            {
                _VariableEndianness = value;
            }
        }

        private float _ConversionFactor;
        [OrderedPropertyGrid.PropertyOrder(10)]
        public virtual float ConversionFactor
        {
            get 
            { 
                return _ConversionFactor; 
            }
            set 
            { 
                _ConversionFactor = value;
            }
        }

        private string _DisplayUnit;
        [OrderedPropertyGrid.PropertyOrder(8)]
        public virtual string DisplayUnit
        {
            get 
            { 
                return _DisplayUnit; 
            }
            set 
            { 
                _DisplayUnit = value; 
            }
        }

        private int _ConversionOffset = 0;
        [OrderedPropertyGrid.PropertyOrder(9)]
        public virtual int ConversionOffset
        {
            get
            {
                return _ConversionOffset;
            }
            set
            {
                _ConversionOffset = value;
            }
        }

        private Guid _UniqueId;
        
        [Browsable(false)]
        public Guid UniqueId
        {
            get { return _UniqueId; }
            set { _UniqueId = value; }
        }

        [OrderedPropertyGrid.PropertyOrder(11)]
        public abstract CANVariableType VariableType { get; }

        public abstract byte[] ToByteArray();

        /// <summary>
        /// Every variable starts with a new random UniqueId, and the singletons overwrite it with a
        /// fixed one. For example, new CANUInt8() passes 8 here, the setter drops it because UINT8
        /// does not store sizes, and the CANUInt8 constructor then sets _VariableSize itself.
        /// </summary>
        public CANVariable(string name, string description, int varSize)
        {
            _UniqueId = Guid.NewGuid();
            this.VariableName = name;
            this.VariableDescription = description;
            this.VariableSize = varSize;

            ConversionOffset = 0;
            ConversionFactor = 1.0f;
            DisplayUnit = "";
            VariableEndianness = VariableDataEndianness.LITTLE;
        }

        public CANVariable(string name) : this(name,"",8) { }

        public CANVariable() : this("[New Variable]", "New variable", 8) { }


        /// <summary>
        /// Returns a new default instance for the given type, or null when no listed type matches.
        /// SEQUENCE has no class of its own and yields a CANUInt8; OTHER starts with size 4, STRING
        /// with 8 and FRAGUINT32 with 8.
        /// </summary>
        public static CANVariable GetFixedVariableForType(CANVariableType varType)
        {
            CANVariable returnVariable = null;

            if (varType == CANVariableType.BOOLEAN)
            {
                returnVariable = new CANBoolean();
            }
            else if(varType == CANVariableType.UINT8)
            {
                returnVariable = new CANUInt8();
            }
            else if (varType == CANVariableType.INT8)
            {
                returnVariable = new CANInt8();
            }
            else if (varType == CANVariableType.UINT16)
            {
                returnVariable = new CANUInt16();
            }
            else if (varType == CANVariableType.INT16)
            {
                returnVariable = new CANInt16();
            }
            else if (varType == CANVariableType.PARAMDATE)
            {
                returnVariable = new CANParamDate();
            }
            else if (varType == CANVariableType.PARAMTIME)
            {
                returnVariable = new CANParamTime();
            }
            else if (varType == CANVariableType.UINT32)
            {
                returnVariable = new CANUInt32();
            }
            else if (varType == CANVariableType.INT32)
            {
                returnVariable = new CANInt32();
            }
            else if (varType == CANVariableType.FLOAT32)
            {
                returnVariable = new CANFloat32();
            }
            else if (varType == CANVariableType.OTHER )
            {
                returnVariable = new CANOther(4);
            }
            else if (varType == CANVariableType.STRING )
            {
                returnVariable = new CANString(8);
            }
            else if (varType == CANVariableType.SEQUENCE)
            {
                returnVariable = new CANUInt8();
            }
            else if (varType == CANVariableType.LOOKUPUINT16)
            {
                returnVariable = new CANLookUpUInt16();
            }
            else if (varType == CANVariableType.FRAGUINT32)
            {
                returnVariable = new CANFragmentedUInt(8);
            }
            return returnVariable;
        } 

        /// <summary>
        /// Registers a message variable once; List.Contains compares with Equals, so adding the
        /// same entry a second time is ignored.
        /// </summary>
        public void AddToMessageVariable(CANMessageVariable msgVar)
        {
            if (OccuringMessageVariables.Contains(msgVar) == false)
            {
                OccuringMessageVariables.Add(msgVar);
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone keeps the same UniqueId, the same
        /// event subscribers, the same message-variable list and, for array values, the same array.
        /// </summary>
        public virtual Object Clone()
        {
            CANVariable retClone = (CANVariable) this.MemberwiseClone();
            return retClone;
        }
    }
}
