/*
 * Declares three delegate signatures in this namespace: one takes a repository string, one takes
 * an appended output message, and one takes no arguments for clearing output.
 */
using com.callevio.joy.can;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using DorbeDex;
using DorbeDex.gui;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using System.Net.NetworkInformation;

namespace com.callevio.joy.candef
{
    public delegate void RepositoryChange_Handler(string repository);
    public delegate void OutputMessageAppendedHandler(string msg);
    public delegate void OutputMessageClearHandler();

    
}
