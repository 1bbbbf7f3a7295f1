/*
 * Shows one TagConversionVariable in a TreeView node, using the variable's name as the node's
 * label and its string form.
 */
using System.Windows.Forms;
using com.callevio.joy.tag;

namespace com.callevio.joy.candef
{
    class TreeTagNode : TreeNode
    {

        private TagConversionVariable _TreeTagVariable;
        public TagConversionVariable TreeTagVariable {
            get
            {
                return _TreeTagVariable;
            }
            set {
                _TreeTagVariable = value;
                // The tag must not be null, because its name is read at once. A null or empty name
                // gives an empty label.
                this.Text = string.IsNullOrEmpty(this.TreeTagVariable.TagVariableName) ? "" : this.TreeTagVariable.TagVariableName;
            } 
        }

        public TreeTagNode(TagConversionVariable tag) {
            this.TreeTagVariable = tag;
            this.Text = tag.TagVariableName;
        }

        /// <summary>
        /// Reads the variable's current name instead of Text, which is set only when the variable
        /// is assigned.
        /// </summary>
        public override string ToString()
        {
            return (string.IsNullOrEmpty(this.TreeTagVariable.TagVariableName) ? "" : this.TreeTagVariable.TagVariableName);
        }

    }
}
