/*
 * Adds a new implicit assembly to the active project along with a matching tree node, and undo
 * removes both again. The tree and context menu come from the caller. The created assembly and
 * node are kept so that Undo removes exactly those objects.
 */
using com.callevio.joy.eip;
using com.callevio.joy.eip.gui;
using com.callevio.joy.eip.project;
using System.Windows.Forms;

namespace EIPmap.undo
{
    public class AddEIPAssembly : IUndoAction
    {
        private ImplicitAssembly _AddedAssembly;
        private TreeNodeImplicitAssembly _AddedAssemblyNode;
        private TreeView _Tree;
        private ContextMenuStrip _Ctx;

        public AddEIPAssembly(TreeView tree, ContextMenuStrip ctx)
        {
            this._Tree = tree;
            this._Ctx = ctx;
        }

        /// <summary>
        /// Picks the lowest assembly id from 10 upward that the project does not use: with ids 10,
        /// 11 and 13 present, it tries 10 and 11, then takes 12. Each call creates a new assembly,
        /// so a repeated Do may get a different id.
        /// </summary>
        public void Do()
        {
            ImplicitAssembly assembly = new ImplicitAssembly();
            _AddedAssembly = assembly;
            int i = 9;
            bool found = false;
            while (!found)
            {
                ++i;
                found = true;
                if (EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Count != 0)
                {
                    foreach (Assembly asm in EIPProjectController.Get().ActiveProject.ProjectEIPMessages)
                    {
                        if (asm.AssemblyId == (ushort)i)
                        {
                            found = false;
                            break;
                        }
                    }
                }
            }
            assembly.AssemblyId = (ushort)i;
            EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(assembly);
            _AddedAssemblyNode = new TreeNodeImplicitAssembly(assembly);
            _AddedAssemblyNode.ContextMenuStrip = _Ctx;
            _Tree.Nodes.Add(_AddedAssemblyNode);
        }

        public void Undo()
        {
            if (_AddedAssembly != null && EIPProjectController.Get().ActiveProject.ProjectEIPMessages != null)
            {
                EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Remove(_AddedAssembly);
                _Tree.Nodes.Remove(_AddedAssemblyNode);
            }

        }
    }
}
