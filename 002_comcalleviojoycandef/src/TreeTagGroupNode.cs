/*
 * Wraps a tag prefix in a TreeView node, which uses the prefix as both its label and its lookup
 * key.
 */
using System.Windows.Forms;
using com.callevio.joy.tag;

namespace com.callevio.joy.candef
{
    class TreeTagGroupNode : TreeNode
    {

        public string _TagPrefix;
        public string TagPrefix
        {
            get
            {
                return _TagPrefix;
            }
            set
            {
                _TagPrefix = value;
                // A null prefix shows as empty text, and Name copies Text so the parent's Nodes
                // collection can find the node by prefix.
                this.Text = string.IsNullOrEmpty(this.TagPrefix) ? "" : this.TagPrefix;
                this.Name = this.Text;
            }
        }


        public TreeTagGroupNode(string prefix)
        {
            this.TagPrefix = prefix;
        }


    }
}
