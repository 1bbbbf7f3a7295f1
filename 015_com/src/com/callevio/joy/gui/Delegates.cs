/*
 * Declares callback signatures for renaming a machine type or model, adding a VersionedMessage,
 * and changing the list of active CAN messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using com.callevio.joy.project;
using com.callevio.joy.can;
using Joy.TagDefinition.Client;

namespace com.callevio.joy.gui
{
    delegate void MachineType_Renamed(String machineName);

    delegate void MachineModel_Renamed(String machineModel);

    public delegate void VersionedMessage_Added(VersionedMessage msg);

    delegate void ActiveMessagesChanged(List<CANMessage> activeMessages);
}
