/*
 * Holds one numbered parameter of a parameter message: a reference to its owning CANMessage, its
 * ID and the variables that make up its value. Its type converter labels it in property grids, and
 * SortParams orders parameters by ascending ID for renumbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using com.callevio.joy.gui;
using System.Drawing.Design;
using DorbeDex.gui;
using OrderedPropertyGrid;
using DorbeDex.converters;
using com.callevio.joy.helpers;
using DorbeDex.can;

namespace com.callevio.joy.can
{
	[Serializable]
	[TypeConverter(typeof(CANMessageParamConverter))]
	public class CANParam : ICloneable
	{
        private CANMessage _CANParamMessage;
        public CANMessage CANParamMessage
        {
            get { return _CANParamMessage; }
            set { _CANParamMessage = value;}
        }
        public CANParam(CANMessage message, int paramId)
		{
            CANParamMessage = message;
            MessageVariables = new List<CANMessageVariable>();
			ParamId = paramId;
		}
		private int _ParamId = 0;
		public int ParamId
		{
			get { return _ParamId; }
			set { _ParamId = value; }
		}
        [DisplayName("Variables")]
        [Editor(typeof(com.callevio.joy.gui.CANMessageCollectionEditor), typeof(UITypeEditor))]
		[PropertyOrder(4)]
        public List<CANMessageVariable> MessageVariables { get; set; }
        /// <summary>
        /// The copy keeps the ID and the owner reference, and each variable is cloned and bound to
        /// that same owner, so the copy and the source share no variable objects.
        /// </summary>
        public object Clone()
        {
            CANParam msg = (CANParam)this.MemberwiseClone();
            msg.MessageVariables = new List<CANMessageVariable>();
            foreach (CANMessageVariable entry in MessageVariables.ToList())
            {
                msg.MessageVariables.Add((CANMessageVariable)entry.CloneWithMessage(msg.CANParamMessage));
            }
            return msg;
        } // function Clone
    }// class CANParam

	class SortParams : IComparer<CANParam>
	{
		/// <summary>
		/// Orders by ascending ParamId; equal IDs compare as 0.
		/// </summary>
		public int Compare(CANParam x, CANParam y)
		{
			if(x.ParamId == y.ParamId)
				return 0;
			if(x.ParamId < y.ParamId)
				return -1;
			if(x.ParamId > y.ParamId)
				return 1;
			return 0;
		}
	}
}
