 /*
  * TreeView subclass that routes its own node selections to a handler and exposes a MessagesActive
  * event.
  */
 using System.Windows.Forms;
 
 namespace com.callevio.joy.gui {
 	internal class ProjectTree : TreeView {
 		public event ActiveMessagesChanged MessagesActive;
 
 		public ProjectTree() {
 			this.AfterSelect += new TreeViewEventHandler(ProjectTree_AfterSelect);
 		}
 
 		private void ProjectTree_AfterSelect(object sender, TreeViewEventArgs e) {
 		}
 	}
 }
