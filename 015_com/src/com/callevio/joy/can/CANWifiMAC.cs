/*
 * Supplies the single access point MAC address variable of WiFi log entries, built on
 * CANMACAddress with its six-byte value. Instance returns the one object made by the static
 * initializer, so all callers share one byte array. Besides the usual pass-through overrides that
 * add ReadOnly(true) for the grid, it also locks VariableEndianness; ToByteArray returns the bytes
 * in stored order.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the WiFi access point MAC address variable of WiFi log entries.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANWifiMAC:CANMACAddress
    {
        /// <summary>
        /// Calling base() runs the CANMACAddress constructor, which allocates the six-byte array
        /// and sets the bit width.
        /// </summary>
        private CANWifiMAC():base() {
   
        }
        /// <summary>
        /// The fixed UniqueId is this variable's key in CANVariableConstants.MESSAGE_EVENT_VARS and
        /// stays the same across runs.
        /// </summary>
        private static readonly CANWifiMAC wifimac = new CANWifiMAC()
        {
            VariableName = "WifiMAC",
            VariableDescription = "MAC Address of the Wifi access point.",
            UniqueId = new System.Guid("ac889a23-4fa7-4687-b0a1-0bb2fb68002c")
        };
        
        public static CANWifiMAC Instance 
        {
            get {
                return wifimac;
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
        public override CANVariable.VariableDataEndianness VariableEndianness
        {
            get
            {
                return base.VariableEndianness;
            }
            set
            { 
                base.VariableEndianness=value;                    
            }
        }
    }
}
