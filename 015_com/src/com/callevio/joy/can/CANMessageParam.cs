/*
 * Models a parameter-style CAN message that owns a list of CANParam entries, each numbered by
 * ParamId and carrying its own variables. AddParam and RemoveSegment keep those IDs in step with a
 * counter that hands out the next ID. ToByteArray encodes one parameter into an 8-byte frame:
 * flags in byte 0, group ID 0 in byte 1, parameter ID in byte 2, 0 in byte 3 and the value in
 * bytes 4 to 7. UpdateVariableData reads the same layout back into the header properties and into
 * the variables of the parameter whose ID matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using com.callevio.joy.gui;
using DorbeDex.gui;
using OrderedPropertyGrid;
using DorbeDex.converters;
using com.callevio.joy.helpers;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace com.callevio.joy.can
{
    [Serializable]
    public class CANMessageParam : CANMessage
    {
        /// <summary>
        /// Values match bit 0 of byte 0 as ToByteArray writes it and UpdateVariableData reads it: 0
        /// for a get, 1 for a set.
        /// </summary>
        public enum CANParamReqType
        {
            GET = 0,
            SET
        }
        /// <summary>
        /// Values match bit 3 of byte 0: 0 for a request, 1 for a response.
        /// </summary>
        public enum CANParamMsgType
        {
            REQUEST = 0,
            RESPONSE
        }

        /// <summary>
        /// Decoding masks. The request bit is bit 0 and the message-type bit is bit 3, as
        /// ToByteArray writes them.
        /// </summary>
        private const byte MASK_PARAM_REQUEST   = 0x01;
        private const byte MASK_PARAM_MSG_TYPE  = 0x08;

        private List<CANParam> _MessageParams;
        /// <summary>
        /// Assigning a new list resets the counter to the list's count, so a list numbered 0 to n-1
        /// continues at n.
        /// </summary>
        [DisplayName("Parameters")]
        [PropertyOrder(4)]
        [Editor(typeof(CANMessageParamCollectionEditor), typeof(UITypeEditor))]
        public List<CANParam> MessageParams {
            get
            {
                return _MessageParams;
            }
            set
            {
                _MessageParams = value;
                _ParamCounter = _MessageParams.Count;
            }
        }
        /// <summary>
        /// Shows the counter, which is the ID the next AddParam call assigns.
        /// </summary>
        [PropertyOrder(3)]
		[DisplayName("Param Id")]
        public int ParameterCounter
        {
            get { return _ParamCounter; }
        }
        protected int _ParamCounter = 0;

        public CANMessageParam(int paramcounter)
            : base()
        {
            MessageParams = new List<CANParam>();
            // Must follow the MessageParams assignment, because that setter leaves the counter at
            // 0 for the empty list.
            _ParamCounter = paramcounter;
        }
        public CANMessageParam() : this(0) 
        {
        }

        private CANParamReqType _ParamRequestType;

        public CANParamReqType ParamRequestType
        {
            get { return _ParamRequestType; }
            set { _ParamRequestType = value; }
        }
        private CANParamMsgType _ParamMessageType;

        public CANParamMsgType ParamMessageType
        {
            get { return _ParamMessageType; }
            set { _ParamMessageType = value; }
        }
        private byte _ParamGroupId;

        public byte ParamGroupId
        {
            get { return _ParamGroupId; }
            set { _ParamGroupId = value; }
        }
        private byte _ParamId;

        public byte ParamId
        {
            get { return _ParamId; }
            set { _ParamId = value; }
        }
        private byte _Reserved;

        public byte Reserved
        {
            get { return _Reserved; }
            set { _Reserved = value; }
        }

        /// <summary>
        /// Gives the new parameter the current counter as its ID and a header variable at start bit
        /// 0 carrying the same ID. It then appends the parameter to MessageParams and returns it.
        /// Example: with the counter at 2, both get ID 2 and the counter becomes 3.
        /// </summary>
        public CANParam AddParam()
        {
            CANParam _segment = new CANParam(this, _ParamCounter);
            // Header
            CANMessageVariable var = new CANMessageVariableParam(this, (CANVariable)(CANParamHeader.Header));

			// The counter only advances when the header really is a CANParamHeader.
			if(var.Variable is CANParamHeader)
			{
                CANParamHeader variable = (var.Variable as CANParamHeader);
				variable.ParameterId = _ParamCounter++;
			}// if
			
			// Start Bit
			var.VariableStartBit = 0;
			
			_segment.MessageVariables.Add(var);
			MessageParams.Add(_segment);
            return _segment;
        }

        /// <summary>
        /// Removes the parameter, then renumbers the rest in ascending ID order to 0..n-1 and sets
        /// the counter to n. Example: IDs 0, 1, 3 left after removing 2 become 0, 1, 2, and the
        /// counter becomes 3.
        /// </summary>
        public void RemoveSegment(CANParam segment)
        {
			MessageParams.Remove(segment);
			MessageParams.Sort(new SortParams());
			int i = 0;
			bool first = true;
			foreach(CANParam s in MessageParams)
			{
				if(first)
				{
					// Entries already equal to their position are skipped; from the first mismatch
					// on, every entry takes its position as its ID.
					if(i++ == s.ParamId)
						continue;
					else
					{
						first = false;
						// remove the first ++ we did in the comparison.
						i--; 
						s.ParamId = i++;
						continue;
					}
				}
				s.ParamId = i++;
			}
			// update the param counter
			_ParamCounter = i;
        }

        /// <summary>
        /// The cloned CANParam entries keep pointing at this original message, because
        /// CANParam.Clone copies that reference.
        /// </summary>
        public override object Clone()
        {
            CANMessageParam msg = (CANMessageParam)this.MemberwiseClone();
            // The shallow copy would share the parameter list; the list and each parameter are
            // cloned. The counter is copied after the list, whose setter resets it.
            msg.MessageParams = new List<CANParam>();
            foreach (CANParam entry in MessageParams.ToList())
            {
                msg.MessageParams.Add((CANParam)entry.Clone());
            }
            msg._ParamCounter = this.ParameterCounter;
            return msg;
        } // function Clone

		// Creates a new byte array from the variable struct.
		public byte[] ToByteArray(int param, bool get, bool request)
		{
			// Uses the first parameter with the requested ID; an unknown ID, or a parameter with
			// no variables, returns null.
			List<CANMessageVariable> variables = new List<CANMessageVariable>();
			foreach(CANParam seg in MessageParams)
				if(seg.ParamId == param)
				{
					variables = seg.MessageVariables;
					break;
				}
					
			if(variables.Count == 0) return null;

			byte[] bytes = new byte[8];
			bytes[0] = (byte)0;
			// Byte 0 starts at 0 for a get request. A set adds bit 0 and a response adds bit 3, so
			// a set response gives 0x09.
			if(!get) // The get bit is 0
			{
				bytes[0] = (byte)1;

			}// if


            // The request/response bit
			if(!request)
			{
				bytes[0] = (byte)(bytes[0] + 0x8); // bit 3 is set

			}// if
			


			// Parameter Group ID is constant
			bytes[1] = (byte)(0x0);
						
			// Parameter ID
			bytes[2] = (byte)(param);
			// Reserved is always 0
			bytes[3] = (byte)(0x0);
			
			foreach(CANMessageVariable var in variables)
			{
				// The header is skipped by its name. Every other handled variable writes bytes 4
				// to 7, so with several such variables the last one wins, and other types leave
				// those bytes at 0.
				if(var.Variable.VariableName == "Parameter Header")
					continue;
				// Example: 13:45:30 gives bytes 30, 45, 13, 0.
				if(var.Variable.VariableType == CANVariableType.PARAMTIME)
				{
					CANParamTime var2 = (CANParamTime)(var.Variable);

					bytes[4] = (byte)var2.VariableValue.Seconds;
					bytes[5] = (byte)var2.VariableValue.Minutes;
					bytes[6] = (byte)var2.VariableValue.Hours;
					bytes[7] = (byte)0;
				}
				else if(var.Variable.VariableType == CANVariableType.PARAMDATE)
				{
					CANParamDate var2 = (CANParamDate)(var.Variable);

					bytes[4] = (byte)var2.VariableValue.Day;
					// .NET numbers Sunday as 0, so it is moved to 7 to get Monday 1 through Sunday
					// 7.
					if(var2.VariableValue.DayOfWeek == System.DayOfWeek.Sunday)
						bytes[5] = 7; // Sunday is day 7.
					else // Mon - Sat are 1 - 6
						bytes[5] = (byte)var2.VariableValue.DayOfWeek;
					bytes[6] = (byte)var2.VariableValue.Month;
					// Example: the year 2024 is sent as 24.
					bytes[7] = (byte)(var2.VariableValue.Year - 2000);
				}
				else if(var.Variable.VariableType == CANVariableType.UINT32)
				{
					CANUInt32 var2 = (CANUInt32)(var.Variable);
					// BitConverter uses the host byte order; on a little-endian host, byte 4 gets
					// the lowest byte.
					byte[] data = BitConverter.GetBytes(var2.VariableValue);
					bytes[4] = data[0];
					bytes[5] = data[1];
					bytes[6] = data[2];
					bytes[7] = data[3];
						
				}

			}
			return bytes;
		} // function ToByteArray


		
		
        /// <summary>
        /// Decodes a received frame into this message. With at least 4 bytes, the request type,
        /// message type, group and ParamId come from bytes 0 to 2. With fewer bytes, the ParamId
        /// from earlier selects the parameter. Each variable of that parameter is then decoded by
        /// its type.
        /// </summary>
        public void UpdateVariableData(byte[] data)
        {
            if (data.Length >= 4)
            {
				// Bit 0 set gives SET and bit 3 set gives RESPONSE, matching ToByteArray.
				ParamRequestType = (CANParamReqType) (((data[0] & MASK_PARAM_REQUEST) == MASK_PARAM_REQUEST) ? 1 : 0);
				ParamMessageType = (CANParamMsgType) (((data[0] & MASK_PARAM_MSG_TYPE) == MASK_PARAM_MSG_TYPE) ? 1 : 0);
				ParamGroupId = data[1];
				ParamId = data[2];
            }
            // If no parameter has this ID, the list stays empty and nothing is decoded.
            List<CANMessageVariable> variables = new List<CANMessageVariable>();
            foreach (CANParam segment in MessageParams)
                if (segment.ParamId == ParamId)
                {
                    variables = segment.MessageVariables;
                    break;
                }

            if (variables.Count != 0)
            {

                foreach (CANMessageVariable var in variables)
                {

                    // Here we update its value based on the type of the variable

                    if (var.Variable.VariableType == CANVariableType.PARAMDATE)
                    {
                        try
                        {
                            // Same layout as ToByteArray: byte 4 day, byte 6 month, byte 7 years
                            // since 2000. Invalid values fall back to DateTime(0).
                            DateTime value = new DateTime(2000 + data[7], data[6], data[4]);
                            (var.Variable as CANParamDate).VariableValue = value;
                        }
                        catch
                        {
                            (var.Variable as CANParamDate).VariableValue = new DateTime(0);
                        }
                    }// WE GOT PARAM DATE
                    else if (var.Variable.VariableType == CANVariableType.PARAMTIME)
                    {
                        try
                        {
                            // Bytes 4..6 are seconds, minutes, hours, as ToByteArray writes them.
                            TimeSpan value = new TimeSpan(data[6], data[5], data[4]);

                            (var.Variable as CANParamTime).VariableValue = value;
                        }
                        catch
                        {
                            (var.Variable as CANParamTime).VariableValue = new TimeSpan(0);
                        }
                    }// WE GOT PARAM TIME
                    else if (var.Variable.VariableType == CANVariableType.UINT32)
                    {
                        // A UINT32 is read at its own start bit rather than at a fixed byte; start
                        // bit 32 gives offset 4.
                        int offset = var.VariableStartBit / 8;
                        UInt32 value = 0;
                        // A LITTLE setting calls the default (little-endian) overload, while any
                        // other setting passes BIG explicitly.
                        if (var.Variable.VariableEndianness == CANVariable.VariableDataEndianness.LITTLE)
                            value = BitShuffler.ToUInt32(data, offset);
                        else
                            value = BitShuffler.ToUInt32(data, offset, BitShuffler.Endianness.BIG);
                        (var.Variable as CANUInt32).VariableValue = value;
                    }// WE GOT UINT32
                    else
                    {
                        // Variables of other types are only logged and keep their value.
                        Console.WriteLine("Cannot handle this type of variable yet...");
                    }
                }
            }

        } // public function UpdateVariableData
    } // public class CANMessageParam
}
