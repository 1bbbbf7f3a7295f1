/*
 * Keeps an ordered list of EIP variables as one assembly and tracks its size in bytes from where
 * the variables sit. Add and Remove hook or unhook each variable's start-bit event, and for string
 * types its size event. Those handlers and Add each rescan the whole list and set AssemblySize to
 * the byte count that covers the furthest bit used. Setting the name or any input, output or
 * config id or size raises AssemblyDetailsUpdated with the assembly as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LibJoyEIP.converter;


namespace com.callevio.joy.eip
{
    public abstract class Assembly : List<EIPVariable>
    {
        public event AssemblyDetails_Updated AssemblyDetailsUpdated;

        protected string _AssemblyPrefix = "";
        protected string _AssemblyName;
        protected ushort _AssemblyId;

        protected ushort _AssemblyOutputId;
        protected ushort _AssemblyOutputSize;

        protected ushort _AssemblyConfigId;
        protected ushort _AssemblyConfigSize;

        [ReadOnly(true)]
        protected ushort _AssemblySize;

        /// <summary>
        /// Running total of the variables' bit sizes: Add adds each new size, and StringSizeChanged
        /// swaps a variable's old size for its new one.
        /// </summary>
        private int _AssemblyBitSize = 0;

        /// <summary>
        /// The defaults are set through the properties, but no handler can be attached yet, so
        /// AssemblyDetailsUpdated stays silent here.
        /// </summary>
        public Assembly()
        {
            AssemblyConfigId = 0x30;
            AssemblyConfigSize = 4;
            AssemblyOutputId = 0x34;
            AssemblyOutputSize = 8;
            

        }

        public string AssemblyPrefix { get { return _AssemblyPrefix; } set { _AssemblyPrefix = value; } }
        public string AssemblyName { get { return _AssemblyName; } set { _AssemblyName = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }

        
        [DisplayName("Input Id (Hex)")]
        [TypeConverter(typeof(AssemblyIdConverter))]
        [Category("Assembly")]
        public ushort AssemblyId { get { return _AssemblyId; } set { _AssemblyId = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }

        [Category("Assembly")]
        [TypeConverter(typeof(AssemblyIdConverter))]
        [DisplayName("Output Id (Hex)")]
        public ushort AssemblyOutputId { get { return _AssemblyOutputId; } set { _AssemblyOutputId = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }
        public ushort AssemblyOutputSize { get { return _AssemblyOutputSize; } set { _AssemblyOutputSize = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }

        [Category("Assembly")]
        [TypeConverter(typeof(AssemblyIdConverter))]
        [DisplayName("Config Id (Hex)")]
        public ushort AssemblyConfigId { get { return _AssemblyConfigId; } set { _AssemblyConfigId = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }
        public ushort AssemblyConfigSize { get { return _AssemblyConfigSize; } set { _AssemblyConfigSize = value; if (AssemblyDetailsUpdated != null) AssemblyDetailsUpdated(this); } }

        [TypeConverter(typeof(AssemblyIdConverter))]
        public ushort AssemblySize { get { return _AssemblySize; } set { _AssemblySize = value; } }
        

        /// <summary>
        /// This hides List.Add rather than overriding it. Only calls made through an Assembly-typed
        /// reference hook the events and update the size; a call through List&lt;EIPVariable&gt;
        /// skips all of this.
        /// </summary>
        public void Add(EIPVariable var)
        {
            Console.WriteLine("add");
            base.Add(var);
            if (var.VariableType == EIPVariableType.STRING || var.VariableType == EIPVariableType.LOOKUPSTRING)
            {
                var.EIPVariableSizeChanged += new EIPVariableSizeUpdate_Handler(StringSizeChanged);
            }
            var.EIPStartBitChanged += new EIPVariableStartBitUpdate_Handler(EIPVarStartBitChanged);
            _AssemblyBitSize += var.VariableSize;

            // The size comes from the highest end bit, not from the sum of sizes, so gaps count: a
            // variable at StartBit 10 with 16 bits ends at bit 26, and ceil(26 / 8) gives 4 bytes.
            int max = 0;
            foreach (EIPVariable v in this)
            {
                if (v.StartBit + v.VariableSize > max)
                    max = v.StartBit + v.VariableSize;
            }

            AssemblySize = (ushort)Math.Ceiling((double)max / 8);
        }

        /// <summary>
        /// Delegate removal matches by target and method, so these newly built delegates detach the
        /// ones Add attached.
        /// </summary>
        public void Remove(EIPVariable var)
        {
            if (var.VariableType == EIPVariableType.STRING || var.VariableType == EIPVariableType.LOOKUPSTRING) var.EIPVariableSizeChanged -= new EIPVariableSizeUpdate_Handler(StringSizeChanged);
            var.EIPStartBitChanged -= new EIPVariableStartBitUpdate_Handler(EIPVarStartBitChanged);
            base.Remove(var);
        }

        /// <summary>
        /// Every variable is rescanned, since moving one can raise or lower the furthest end bit.
        /// </summary>
        private void EIPVarStartBitChanged(EIPVariable var, int oldstartbit)
        {
            int max = 0;
            foreach (EIPVariable v in this)
            {
                if (v.StartBit + v.VariableSize > max)
                    max = v.StartBit + v.VariableSize;
            }

            AssemblySize = (ushort)Math.Ceiling((double)max / 8);
        }
        
        /// <summary>
        /// oldsize is in bits, as the variable held it before its setter multiplied the new byte
        /// count by 8.
        /// </summary>
        private void StringSizeChanged(EIPVariable var, int oldsize)
        {
            _AssemblyBitSize -= oldsize;
            _AssemblyBitSize += var.VariableSize;

            int max = 0;
            foreach (EIPVariable v in this)
            {
                if (v.StartBit + v.VariableSize > max)
                    max = v.StartBit + v.VariableSize;
            }

            AssemblySize = (ushort)Math.Ceiling((double)max / 8);

        }
    }
}
