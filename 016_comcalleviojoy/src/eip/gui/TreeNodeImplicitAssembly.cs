using System.Windows.Forms;

namespace com.callevio.joy.eip.gui
{
   public class TreeNodeImplicitAssembly : TreeNode
   {
      /// <summary>
      /// This field contains the ImplicitAssembly associated with this TreeNode. This node also registers
      /// a callback with the Assembly to be notified when the Name or ID changes so that the display can
      /// be updated appropriately.
      /// </summary>
      private ImplicitAssembly _TreeAssembly;
      /// <summary>
      /// Setting this rewires the text-update callback to the new assembly. value must not be null,
      /// because it is dereferenced.
      /// </summary>
      public ImplicitAssembly TreeAssembly
      {
         get
         {
            return _TreeAssembly;
         }
         set
         {
            // Detach from the previous assembly first, or its later updates would keep rewriting
            // this node's text.
            if (_TreeAssembly != null)
            {
               _TreeAssembly.AssemblyDetailsUpdated -= new AssemblyDetails_Updated(_TreeAssembly_AssemblyDetailsUpdated);
            }

            _TreeAssembly = value;
            // For example, id 26 with name "Input" displays as "0x1A : Input".
            this.Text = string.Format("0x{0:X}", _TreeAssembly.AssemblyId) + " : " + _TreeAssembly.AssemblyName;

            _TreeAssembly.AssemblyDetailsUpdated += new AssemblyDetails_Updated(_TreeAssembly_AssemblyDetailsUpdated);

         }
      }

      /// <summary>
      /// Reads the current _TreeAssembly rather than the argument, so the text always reflects the
      /// attached assembly.
      /// </summary>
      private void _TreeAssembly_AssemblyDetailsUpdated(Assembly assembly)
      {
         this.Text = string.Format("0x{0:X}", _TreeAssembly.AssemblyId) + " : " + _TreeAssembly.AssemblyName;
      }


      public TreeNodeImplicitAssembly(ImplicitAssembly assembly)
      {
         TreeAssembly = assembly;
      }

   }
}
