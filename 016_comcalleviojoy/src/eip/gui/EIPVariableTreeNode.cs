/*
 * Shows an EIPVariable as a tree node whose text follows the variable's name. The node listens to
 * the variable's details-updated event to keep that text current.
 */
using System;
using System.Windows.Forms;

namespace com.callevio.joy.eip.gui
{
   /// <summary>
   /// This class wraps an EIPVariable for display in a tree view.
   /// </summary>
   public class EIPVariableTreeNode : TreeNode
   {
      #region Fields

      private EIPVariable _Variable;
      public EIPVariable Variable
      {
         get
         {
            return _Variable;
         }
         // Detaches from the previous variable before attaching to the new one, so a reused node
         // stops following the old variable. A null value throws when its name is read.
         set
         {
            if (_Variable != null)
            {
               _Variable.EIPVariableDetailsUpdated -= new EIPVariableDetails_Updated(_Variable_EIPVariableDetailsUpdated);
            }

            _Variable = value;
            this.Text = _Variable.VariableName;

            _Variable.EIPVariableDetailsUpdated += new EIPVariableDetails_Updated(_Variable_EIPVariableDetailsUpdated);
         }
      }
      #endregion

      private void _Variable_EIPVariableDetailsUpdated(EIPVariable variable)
      {
         this.Text = variable.VariableName;
      }

      /// <summary>
      /// Rejects null before the setter runs, so the node always has a variable to listen to.
      /// </summary>
      public EIPVariableTreeNode(EIPVariable variable)
      {
         if (variable == null)
            throw new NullReferenceException();

         this.Variable = variable;
         this.Text = Variable.VariableName;
      }
   }
}
