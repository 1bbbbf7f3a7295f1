/*
 * Supplies the single millisecond timestamp variable of event messages as a 10-bit
 * CANFragmentedUInt. The shared object is built once by the static initializer and handed out
 * through Instance. The property overrides forward to the base and only add ReadOnly(true) for the
 * property grid; VariableSize is among them, so the 10-bit width is fixed there even though
 * CANFragmentedUInt itself leaves the size editable.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the event timestamp milliseconds variable used by event messages.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANEventMilliSeconds:CANFragmentedUInt
    {
        /// <summary>
        /// A width of 10 makes ToByteArray take its 9 to 16 bit branch, so the value is cast to
        /// UInt16 and written as two bytes; for example, 999 is written as the two-byte form of
        /// 999.
        /// </summary>
        private CANEventMilliSeconds() : base(10) {
        }
        /// <summary>
        /// The fixed UniqueId replaces the random one from the base constructor, so the variable
        /// keeps the same key in CANVariableConstants across runs.
        /// </summary>
        private static readonly CANEventMilliSeconds eventmilliseconds = new CANEventMilliSeconds()
        {
            VariableName = "TimestampMilliSeconds",
            VariableDescription = "Event time in milli seconds.",
            UniqueId = new System.Guid("8311929a-5a19-465f-8080-3c582d95d05d")
        };
        
        public static CANEventMilliSeconds Instance 
        {
            get {
                return eventmilliseconds;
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
        
        [ReadOnly(true)]
        public override int VariableSize
        {
            get
            {
                return base.VariableSize;
            }
            set
            { 
                base.VariableSize=value;                    
            }
        }

    }
}
