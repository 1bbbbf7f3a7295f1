/*
 * Shows one event CAN message as a tree node whose text follows the message's ToString and whose
 * children are one VariableTreeNode per message variable. Assigning CANMessage moves the update
 * subscription to the new message and rebuilds the children.
 */
using System;

using com.callevio.joy.gui;
using com.callevio.joy.project;
using DorbeDex.can;
using com.callevio.joy.can;

using System.Windows.Forms;

namespace DorbeDex.gui
{
	public class EventMessageTreeNode:TreeNode
	{
		private CANMessageEvent _CANMessage = null;
		/// <summary>
		/// Kept so the same delegate instance can be removed from the old message when another one
		/// is assigned.
		/// </summary>
		private MessageChangedHandler _messageUpdatedHandler = null;

		public DorbeDex.can.CANMessageEvent CANMessage {
			get {
				return _CANMessage;
			}
			set {
				if(_CANMessage != null)
				{
					System.Console.WriteLine("Unregister for events");
					if(_messageUpdatedHandler != null)
						_CANMessage.MessageUpdated -= _messageUpdatedHandler;
				}
				
				_CANMessage = value;
				Nodes.Clear();
				this.Name = this.Text = _CANMessage.ToString();
				
				// Each update renames the node and marks the project as needing a save.
				_messageUpdatedHandler = delegate {
					this.Name = this.Text = _CANMessage.ToString();
					ProjectController.Get().SaveRequired = true;
				};
				_CANMessage.MessageUpdated += _messageUpdatedHandler;
				
				if(_CANMessage.MessageVariables != null)
				{
                    foreach(CANMessageVariable variable in _CANMessage.MessageVariables)
                    {
                        VariableTreeNode node = new VariableTreeNode(variable);
                        Nodes.Add(node);
                    }
				}
				
				
			}
		}
		#region c'tors

		/// <summary>
		/// c'tor add the message as first 
		/// </summary>
		/// <param name="message">the message to work with</param>
		public EventMessageTreeNode(DorbeDex.can.CANMessageEvent message)
		{
			// Rejects null here, before the setter dereferences the message.
			if(message == null)
				throw new NullReferenceException();
			
			this.CANMessage = message;
		}
		#endregion
		
	}
}
