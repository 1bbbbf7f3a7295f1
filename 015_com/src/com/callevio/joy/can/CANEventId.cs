/*
 * Supplies the single event id variable shared by all event messages, a 16-bit lookup value built
 * on CANLookUpUInt16. Instance always returns the object created once by the static initializer,
 * and the private constructor prevents a second copy. The overridden properties pass straight
 * through to the base class and only add ReadOnly(true) for the property grid.
 */
using System.ComponentModel;
using System;

namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the event id variable used by event messages.
    /// This is just a singleton since there is only one event id variable.
    /// </summary>
    public sealed class CANEventId:CANLookUpUInt16
    {
        private CANEventId() {
   
        }
        /// <summary>
        /// The fixed UniqueId overrides the Guid.NewGuid value from the CANVariable constructor, so
        /// the id stays stable as this variable's key in CANVariableConstants.MESSAGE_EVENT_VARS.
        /// </summary>
        private static readonly CANEventId eventid = new CANEventId() {
            VariableName = "EventId",
            VariableDescription = "Event id for event messages.",
             UniqueId = new System.Guid("559d621f-b86d-49dc-bc6a-52c0a554f88d")
        };
        
        public static CANEventId Instance 
        {
            get {
                return eventid;
            }
        }
                
        /// <summary>
        /// ReadOnly(true) only affects the property grid; assignments from code still reach the
        /// base setter.
        /// </summary>
        [ReadOnly(true)]
        public override string VariableDescription
        {    
            get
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
