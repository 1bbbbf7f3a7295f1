/*
 * Describes one CAN message as an abstract, cloneable object whose public properties are arranged
 * for a property grid through ordering, display-name and converter attributes. Each instance
 * starts with a new GUID and the port "can0". Only setting the message id or the name raises
 * MessageUpdated, so listeners can refresh. The other setters store the value without notifying
 * anyone. ToString shows the id in hex next to the name.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using com.callevio.joy.converters;
using OrderedPropertyGrid;
using System.Drawing.Design;
using Joy.TagDefinition.Client;
using com.callevio.joy;
using Joy.TagDefinition;

namespace com.callevio.joy.can
{
    [TypeConverter(typeof(CANMessageConverter))]
    [Serializable]
    public abstract class CANMessage : ICloneable
    {
        public enum EMessageMask { SFF, EFF };

        /// <summary>
        /// Raised after CANMessageId or MessageName is assigned, even when the value is unchanged.
        /// </summary>
        public event MessageChangedHandler MessageUpdated;

        private int _CANMessageId;
        [Browsable(false)]
        private string _MessageName;
        [Browsable(false)]
        private string _PortNumber;
        private EMessageMask _Mask;
        [Browsable(false)]
        ushort _LogRate = 0;
        ushort _StreamRate = 0;
        private string _Prefix;
        bool _InternalUseOnly = false;

        Guid _MessageGuid;
        string _MessageDescription;
        bool _OutputMessage;



        public CANMessage()
        {
            // Each constructed message gets a distinct GUID. A serializer that builds the object
            // through this constructor and then assigns MessageGuid replaces it with the stored
            // one.
            MessageGuid = Guid.NewGuid();
            PortNumber = "can0";
        }

        [Browsable(false)]
        public Guid MessageGuid
        {
            get { return _MessageGuid; }
            set { _MessageGuid = value; }
        }



        [PropertyOrder(1), DisplayName("Message Id (Hex)"), TypeConverter(typeof(MessageIdConverter))]
        public int CANMessageId
        {
            get { return (_CANMessageId); }
            set
            {
                _CANMessageId = value;

                // With no subscribers the event is null, so calling it without this check would
                // throw a NullReferenceException.
                if (MessageUpdated != null)
                    MessageUpdated();
            }
        }


        [PropertyOrder(2), DisplayName("Description")]
        public string MessageDescription
        {
            get
            {
                return (_MessageDescription);
            }
            set
            {
                _MessageDescription = value;
            }
        }


        [PropertyOrder(3), DisplayName("Name")]
        public string MessageName
        {
            get { return (_MessageName); }
            set
            {
                _MessageName = value;

                if (MessageUpdated != null)
                    MessageUpdated();
            }
        }
        /// <summary>
        /// This default matches the constructor's value. XmlSerializer omits the element when the
        /// port equals "can0", and the property grid shows only other values as changed.
        /// </summary>
        [TypeConverter(typeof(StringCANBusConverter))]
        [DefaultValue("can0")]
        public string PortNumber
        {
            get { return (_PortNumber); }
            set { _PortNumber = value; }
        }

        [DisplayName("Log rate (ms)")]
        public ushort LogRate
        {
            get { return (_LogRate); }
            set { _LogRate = value; }
        }

        [DisplayName("Stream rate (ms)")]
        public ushort StreamRate
        {
            get { return (_StreamRate); }
            set { _StreamRate = value; }
        }

        public EMessageMask Mask
        {
            get { return (_Mask); }
            set { _Mask = value; }
        }

        public string Prefix
        {
            get { return (_Prefix); }
            set { _Prefix = value;  }
        }


        [PropertyOrder(13)]
        public bool InternalUseOnly
        {
            get { return _InternalUseOnly; }
            set { _InternalUseOnly = value; }
        }

        [Browsable(false)]
        public bool OutputMessage
        {
            get { return _OutputMessage;}
            set
            {
                _OutputMessage = value;
            }
        }


        public override string ToString()
        {
            // Formats the id in hex after "0x". For example, id 419 named "Speed" gives "0x1A3 -
            // Speed".
            return (string.Format("0x{0:X} - {1}", CANMessageId, MessageName));
        }

        public virtual object Clone()
        {
            // Makes a shallow copy, so the clone keeps the same MessageGuid and the same
            // MessageUpdated subscribers. Subclasses with reference-type state can override this
            // method.
            return this.MemberwiseClone();
        }
    }
}
