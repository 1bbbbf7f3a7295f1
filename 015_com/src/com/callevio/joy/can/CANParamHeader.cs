/*
 * Supplies the single parameter header variable, a 32-bit unsigned value, together with a
 * ParameterId number kept beside it. Header returns the one object built by the static
 * initializer. Unlike the event singletons, it also locks VariableName in the property grid.
 * Changing ParameterId raises the name-changed event, so listeners are notified even though the
 * name text stays the same.
 */
using System.ComponentModel;
using System;
using OrderedPropertyGrid;

namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the parameter header variable.
    /// This is just a singleton since there is only one parameter header variable.
    /// </summary>
    public sealed class CANParamHeader:CANUInt32
    {
        /// <summary>
        /// This integer is held only by this object; ToByteArray, inherited from CANUInt32,
        /// serialises VariableValue alone.
        /// </summary>
        private int _parId = 0;
        private CANParamHeader() {
          
        }
        private static readonly CANParamHeader header = new CANParamHeader() {
            VariableName = "Parameter Header",
            VariableDescription="Header placeholder",
            UniqueId = new System.Guid("bc297f6b-f95a-489c-8436-5b4135b75444")
        };
        
        public static CANParamHeader Header 
        {
            get {
                return header;
            }
        }

        [ReadOnly(false)]
        public int ParameterId
        {
            get
            {
                return _parId;
            }
            set
            {
                _parId = value;
                // Reassigning the name to itself goes through CANVariable's VariableName setter,
                // which fires VariableDetailsChanged; this is how a ParameterId change gets
                // signalled.
                base.VariableName = base.VariableName;
            }
        }
        
        /// <summary>
        /// ReadOnly(true) blocks editing in the grid only; the setter still forwards, and like any
        /// name change it fires VariableDetailsChanged.
        /// </summary>
        [ReadOnly(true)]
        public override string VariableName
        {
            get
            {
                return base.VariableName;
            }
            set
            { 
                base.VariableName=value;                    
            }
        }
        
        [ReadOnly(true)]
        public override string VariableDescription
        {    get
            {
                return base.VariableDescription;
            }
            set
            { 
                base.VariableDescription=value;                    
            }
            
        }
        
        [ReadOnly(true)]
        public override string DisplayUnit
        {            
            get
            {
                return base.DisplayUnit;
            }
            set
            { 
                base.DisplayUnit=value;                    
            }            
        }
        [ReadOnly(true)]
        public override float ConversionFactor
        {
            get
            {
                return base.ConversionFactor;
            }
            set
            { 
                base.ConversionFactor=value;                    
            }
        }
                
        [ReadOnly(true)]        
        public override int ConversionOffset
        {
            get
            {
                return base.ConversionOffset;
            }
            set
            { 
                base.ConversionOffset=value;                    
            }
        }
    }
}
