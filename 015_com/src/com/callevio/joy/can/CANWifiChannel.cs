/*
 * Supplies the single WiFi channel variable of WiFi log entries, an unsigned 8-bit CANUInt8. The
 * object is created once by the static initializer behind a private constructor, and Instance
 * returns it every time. The property overrides forward to the base and add ReadOnly(true), which
 * fixes them in the property grid only.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the WiFi channel variable of WiFi log entries.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANWifiChannel:CANUInt8
    {
        private CANWifiChannel() {
   
        }
        /// <summary>
        /// The fixed UniqueId replaces the random base one and keys this variable in
        /// CANVariableConstants.MESSAGE_EVENT_VARS; the ToByteArray inherited from CANUInt8 emits
        /// two bytes.
        /// </summary>
        private static readonly CANWifiChannel wifichannel = new CANWifiChannel() {
            VariableName = "WifiChannel",
           VariableDescription = "Channel number of WiFi log entry.",
            UniqueId = new System.Guid("3edc1e06-e309-47ab-a7cd-00146ed0b06b")
        };
        
        public static CANWifiChannel Instance 
        {
            get {
                return wifichannel;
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
