using System;
using System.Windows.Forms;
using DorbeDex.can;
using com.callevio.joy.project;
using com.callevio.joy.can;
using com.callevio.joy.gui;

namespace DorbeDex.gui
{
    /// <summary>
    /// A Node that represents a CAN Wi-Fi log message  
    /// Holds ONE message.
    /// </summary>
    public class WiFiLogMessageTreeNode : TreeNode
    {
        /// <summary> Constructor </summary>
        /// <param name="message">Wi-Fi message to hold</param>
        public WiFiLogMessageTreeNode(CANMessageWifiLog message)
        {
            // Null is rejected here because the setter calls ToString on the new message before
            // any check.
            if (message == null) throw new NullReferenceException();
            CANMessage = message;
        }

        private CANMessageWifiLog _WifiMessage = null;

        public CANMessageWifiLog CANMessage
        {
            get { return _WifiMessage; }
            set
            {
                if (_WifiMessage != null)
                {
                    // Unregister this event handler with the current
                    // CAN Messages Wi-Fi message.
                    System.Console.WriteLine("Unregister for events");
                    // This removal uses a new anonymous delegate, which never equals the handler
                    // added earlier, so nothing is removed and the old message keeps updating this
                    // node.
                    _WifiMessage.MessageUpdated -=
                        delegate()
                        {
                            Name = Text = _WifiMessage.ToString();
                        };

                }
                //
                // Set the new messsage
                //
                _WifiMessage = value;
                // Child nodes are rebuilt from scratch so they always match the current message's
                // variables.
                Nodes.Clear();
                Name = Text = _WifiMessage.ToString();
                //
                // Register a new event to fire when the message is updated.
                // Allows this tree node to be update when its data changes.
                //
                _WifiMessage.MessageUpdated +=
                    delegate()
                    {
                        Name = Text = _WifiMessage.ToString();
                        ProjectController.Get().SaveRequired = true;
                    };
                //
                // Now create a node for each variable in the Wi-Fi
                // message.
                //
                if (_WifiMessage.MessageVariables != null)
                    foreach (CANMessageVariable var in _WifiMessage.MessageVariables)
                    {
                        VariableTreeNode treeNode = new VariableTreeNode(var);
                        Nodes.Add(treeNode);
                    }
            }
        }
    }
}
