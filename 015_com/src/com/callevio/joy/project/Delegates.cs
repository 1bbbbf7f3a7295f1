/*
 * Declares project-level callback signatures. They pass the changed message list, the active
 * project, a CAN message, a message variable or the selected machine version.
 */
using System.Collections.Generic;

using com.callevio.joy.can;
using Joy.TagDefinition.Client;

namespace com.callevio.joy.project
{
    public delegate void MessageListChangedHandler(List<CANMessage> activemessages);
    public delegate void ActiveProject_Changed(JoyProject activeProject);
    public delegate void CANMessageChanged(CANMessage message);
    public delegate void CANMessageVariableChanged(CANMessageVariable message);
    public delegate void MachineVersion_Changed(VersionedMessage selectedVersion);
}
