/*
 * Supplies the single signal strength variable of WiFi log entries as a signed 8-bit CANInt8.
 * Instance returns the one object built by the static initializer, and the private constructor
 * prevents any other instance. The overrides forward to the base and add ReadOnly(true) for the
 * property grid.
 */
using System.ComponentModel;
using System;
namespace com.callevio.joy.can {
    /// <summary>
    /// Describes the WiFi signal strength variable of WiFi log entries.
    /// This is just a singleton since there is only one such variable.
    /// </summary>
    public sealed class CANWifiSignal:CANInt8
    {
       private CANWifiSignal(){
   
        }
        /// <summary>
        /// The fixed UniqueId keys it in CANVariableConstants. Because this is a CANInt8, a reading
        /// such as -70 serialises as two sign-extended bytes, BA FF on a little-endian machine.
        /// </summary>
        private static readonly CANWifiSignal wifisignal =  new CANWifiSignal()
        {
            VariableName = "WifiSignalStrength",
            VariableDescription = "Signal strenght of Wifi access point.",
            UniqueId = new System.Guid("3892364e-21eb-4a1b-8422-2047d1234ddc")
        };
        
        public static CANWifiSignal Instance 
        {
            get {
                return wifisignal;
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
