/*
 * Declares a callback signature that receives the active TreeNode.
 */
using System.Windows.Forms;

namespace com.callevio.joy.project
{
    public delegate void TreeNodeSelectedChangedHandler(TreeNode activeNode);
}
