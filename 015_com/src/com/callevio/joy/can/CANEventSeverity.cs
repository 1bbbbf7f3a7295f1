/*
 * Supplies the single severity variable of event messages as a 2-bit CANFragmentedUInt. Instance
 * always returns the one object built by the static initializer behind a private constructor. The
 * property overrides keep the base behaviour and add ReadOnly(true), so the property grid shows
 * them as fixed; VariableSize is among them, which overrides the editable size that
 * CANFragmentedUInt exposes.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the event severity variable used by event messages.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANEventSeverity:CANFragmentedUInt
    {
        /// <summary>
        /// A width of 2 puts the value in ToByteArray's branch for 8 bits or fewer. Only the low
        /// byte is kept and widened to Int16, so severity 3 is written as the bytes 03 00 on a
        /// little-endian machine.
        /// </summary>
        private CANEventSeverity() : base(2) {
   
        }
        /// <summary>
        /// The fixed UniqueId, rather than the random base one, is what CANVariableConstants uses
        /// as this variable's key.
        /// </summary>
        private static readonly CANEventSeverity eventseverity = new CANEventSeverity()
        {
            VariableName = "Severity",
            VariableDescription = "Event severity.",
            UniqueId = new System.Guid("ddac565e-5c95-4def-881f-625ff84b005f")
        };
        
        public static CANEventSeverity Instance 
        {
            get {
                return eventseverity;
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
