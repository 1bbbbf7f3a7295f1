/*
 * Supplies the single seconds timestamp variable of event messages as a 32-bit unsigned CANUInt32.
 * The object is created once by the static initializer behind a private constructor, and Instance
 * returns that same object each time. The overrides forward to the base and mark the properties
 * ReadOnly(true) in the property grid; setting them from code still works.
 */
using System.ComponentModel;
using System;

namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the event timestamp seconds variable used by event messages.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANEventSeconds:CANUInt32
    {
        private CANEventSeconds() {
   
        }
        /// <summary>
        /// Its fixed UniqueId replaces the random Guid from the base constructor and is the key
        /// CANVariableConstants uses for this variable; the inherited ToByteArray produces four
        /// bytes.
        /// </summary>
        private static readonly CANEventSeconds eventseconds = new CANEventSeconds() {
            VariableName = "TimestampSeconds",
            VariableDescription = "Event time in seconds.",
            UniqueId = new System.Guid("7fce9300-2868-4df7-9dc8-e099169c4aa2")
        };
        
        public static CANEventSeconds Instance 
        {
            get {
                return eventseconds;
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
