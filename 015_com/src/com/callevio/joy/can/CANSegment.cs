/*
 * Supplies the single 8-bit segment variable, exposed through Segment rather than Instance. It is
 * built once by the static initializer behind a private constructor, so every caller shares one
 * object and a change made through it is seen by all of them. The overrides, including
 * VariableName, forward to the base unchanged and only add ReadOnly(true) for the property grid.
 */
using System.ComponentModel;
using System;

namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the CAN Segment variable that is used by all messages on the CAN Bus.
    /// This is just a singleton sinc we have only one single segment variable on the CAN bus.
    /// </summary>
    public sealed class CANSegment:CANUInt8
    {
        /// <summary>
        /// The inherited CANUInt8 constructor sets the 8-bit size; this one adds nothing, and
        /// because it is private no other instance can be made.
        /// </summary>
        private CANSegment() {
   
        }
        /// <summary>
        /// The fixed UniqueId replaces the random one from the base constructor and is this
        /// variable's key in CANVariableConstants.SPECIAL_VARIABLES, so the key is the same on
        /// every run.
        /// </summary>
        private static readonly CANSegment segment = new CANSegment() {
            VariableName = "segment",
             VariableDescription="Segment placeholder",
            UniqueId = new System.Guid("bc297f6b-f95a-489c-8436-5b4135b75fb7")
        };
        
        public static CANSegment Segment 
        {
            get {
                return segment;
            }
        }
        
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
