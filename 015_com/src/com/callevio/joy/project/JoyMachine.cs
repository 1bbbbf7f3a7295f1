/*
 * Plain data holders for a machine. MachineMessageVersion pairs a version string with its CAN
 * message list, and JoyMachine groups a type, a model and a list of those versions. Neither class
 * initializes its fields, so both lists stay null until assigned. The getters return the stored
 * list itself, so changes made through them change the owning object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

using com.callevio.joy.project;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using System.Windows.Forms;

namespace com.callevio.joy.project
{
    class MachineMessageVersion
    {
        String machineVersion;
        List<CANMessage> messages;

        public string MachineVersion
        {
            get { return machineVersion; }
            set { machineVersion = value; }
        }

        public List<CANMessage> MachineMessages
        {
            get { return messages; }
            set { messages = value; }
        }
    }

    class JoyMachine
    {
        String machineType;
        String machineModel;
        List<MachineMessageVersion> messages;

        public string MachineType
        {
            get { return machineType; }
            set { machineType = value; }
        }

        public string MachineModel
        {
            get { return machineModel; }
            set { machineModel = value; }
        }

        public List<MachineMessageVersion> SupportedMessages
        {
            get { return messages; }
            set { messages = value; }
        }
    }
}
