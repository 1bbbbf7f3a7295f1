using com.callevio.joy.can;
using com.callevio.joy.communication;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using CALLEVIO.Log.Gui;
using LibJoy.log;
using DorbeDex;
using DorbeDex.gui;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using com.callevio.joy.parameters.client;
using System.Net.NetworkInformation;
using com.callevio.joy.tag.client;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Receives the repository string when the repository changes.
    /// </summary>
    public delegate void RepositoryChange_Handler(string repository);
    /// <summary>
    /// Receives each output line as it is appended.
    /// </summary>
    public delegate void OutputMessageAppendedHandler(string msg);
    public delegate void OutputMessageClearHandler();

    
}
