/*
 * Provides the one shared boolean variable that event messages use for the alarm flag, built on
 * CANBoolean. The private constructor and the static readonly field mean every caller of Instance
 * gets the same object, created once when the class is first used. The property overrides keep the
 * base behaviour and exist only to carry ReadOnly(true), which fixes those values in a property
 * grid but does not stop code from setting them.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the alarm status variable used by event messages.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANEventAlarmStatus:CANBoolean
    {
        private CANEventAlarmStatus() {
   
        }
        /// <summary>
        /// The fixed UniqueId replaces the random one the base constructor assigns, so the id is
        /// the same on every run; CANVariableConstants uses it as this variable's key.
        /// </summary>
        private static readonly CANEventAlarmStatus eventalarm = new CANEventAlarmStatus() {
            VariableName = "AlarmStatus",
            VariableDescription = "Set/Clear alarm status.",
            UniqueId = new System.Guid("2e629ef8-f358-4347-ab96-c77f9f74ddbb")
        };
        
        public static CANEventAlarmStatus Instance 
        {
            get {
                return eventalarm;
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
