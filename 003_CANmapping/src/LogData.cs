/*
 * Defines plain value types that hold the pieces of a logged CAN record, its decoded variables, a
 * header line, a numbered string, a message name and ID pair, and a file description. Each
 * constructor only copies its arguments into the public fields, so callers must follow each
 * constructor's parameter order, which in several types differs from the field order.
 */
using System;
using System.Collections.Generic;

namespace CANmapping
{
    public struct LogData
    {
        public string TimeStamp;
        public string Device;
        public string Can_ID;
        public int Nr;
        public string data;
        /// <summary>
        /// Copying a LogData copies only this list reference, so every copy shares one list and
        /// sees changes made through any other copy.
        /// </summary>
        public List<VarData> vlist;
        public string sequence;


        /// <summary>
        /// constructor 
        /// </summary>
        public LogData(string sTimeStamp, string sDevice, string sCan_ID, int sNR, string sdata
            , List<VarData> svlist, string ssequence)
        {
            sequence = ssequence;
            TimeStamp = sTimeStamp;
            Device = sDevice;
            Can_ID = sCan_ID;
            Nr = sNR;
            data = sdata;
            vlist = svlist;
        }
    }

    public struct VarData
    {
        public string Name;
        public string oValue;
        public string nValue;
        public string Type;
        public string Offset;
        public string Factor;

        /// <summary>
        /// constructor
        /// </summary>
        public VarData(string sName, string sValue, string snValue, string sType, string sFactor, string sOffset)
        {

            // Factor is passed before Offset, the reverse of the field order; new VarData(n, v,
            // nv, t, "2", "5") sets Factor "2" and Offset "5".
            Name = sName;
            oValue = sValue;
            nValue = snValue;
            Type = sType;
            Offset = sOffset;
            Factor = sFactor;
        }
    }

    public struct Header
    {
        public string Head;
        public string TimeStamp;
        

        /// <summary>
        /// constructor
        /// </summary>
        public Header(string sTimeStamp, string sHeader)
        { 
            // The timestamp comes first and the header text second.
            TimeStamp = sTimeStamp;
            Head = sHeader;
        }
    }

    public struct StringStruct
    {
        public string data;
        public string Nr;

        public StringStruct(string sNr, string sdata)
        {
            data = sdata;
            Nr = sNr;
        }
    }

    public struct MessageStruct
    {
        public string MessageID;
        public string MEssageName;

        public MessageStruct(string sMEssageName, string sMessageID)
        {
            // The name is the first argument and the ID the second.
            MessageID = sMessageID;
            MEssageName = sMEssageName;
        }
    }

    public struct FileStruct
    {
        public string Name;
        public string Path;
        public string Machine;
        public string Serial;
        public DateTime Date;

        public FileStruct (string sName, string sPath, DateTime sDate, string sSerial, string sMachine)
        {
            // Date is the third argument, and Serial comes before Machine.
            Serial = sSerial;
            Machine = sMachine;
            Name = sName;
            Path = sPath;
            Date = sDate;
        }
    }

}
