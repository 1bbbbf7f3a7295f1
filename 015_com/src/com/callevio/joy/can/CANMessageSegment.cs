/*
 * Models one numbered segment of a multi-part CAN message. It keeps a reference to its owning
 * message, its segment number and its own list of message variables, and it is shown through the
 * segment converter and edited through a collection editor. A clone gets a fresh list whose
 * variables are each cloned against the clone's owner, which MemberwiseClone leaves the same as
 * the source's owner. SortSegments orders segments by ascending SegmentId.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;
using com.callevio.joy.gui;
using DorbeDex.converters;

namespace com.callevio.joy.can
{
    [Serializable]
    [TypeConverter(typeof(CANMessageSegmentConverter))]
    public class CANMessageSegment : ICloneable
    {
        private CANMessage _canMultiMessage;
        private int _segmentId;
        private List<CANMessageVariable> _messageVariables;

        public CANMessage CANMultiMessage
        {
            get { return _canMultiMessage; }
            set { _canMultiMessage = value; }
        }

        public CANMessageSegment(CANMessage message, int segmentId)
        {
            this.CANMultiMessage = message;
            this.MessageVariables = new List<CANMessageVariable>();
            this.SegmentId = segmentId;
        }

        public int SegmentId
        {
            get { return this._segmentId; }
            set { this._segmentId = value; }
        }

        [Editor(typeof(CANMessageCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Variables")]
        [OrderedPropertyGrid.PropertyOrder(4)]
        public List<CANMessageVariable> MessageVariables
        {
            get { return this._messageVariables; }
            set { this._messageVariables = value; }
        }

        public object Clone()
        {
            // MemberwiseClone copies the owner reference and the segment id. The list reference
            // would be shared, so it is replaced next.
            CANMessageSegment msgSegment = (CANMessageSegment)this.MemberwiseClone();
            msgSegment.MessageVariables = new List<CANMessageVariable>();
            // ToList iterates over a snapshot of this segment's own list.
            foreach (CANMessageVariable canVar in MessageVariables.ToList())
            {
                msgSegment.MessageVariables.Add((CANMessageVariable)canVar.CloneWithMessage(msgSegment.CANMultiMessage));
            }
            return msgSegment;
        }
    }

    class SortSegments : IComparer<CANMessageSegment>
    {
        public int Compare(CANMessageSegment x, CANMessageSegment y)
        {
            // Equal ids return 0, and List.Sort is unstable, so segments that share an id keep no
            // defined order. A null segment throws here.
            if (x.SegmentId == y.SegmentId)
                return 0;
            else if (x.SegmentId < y.SegmentId)
                return -1;
            else if (x.SegmentId > y.SegmentId)
                return 1;
            else
                return 0;
        }
    }
}
