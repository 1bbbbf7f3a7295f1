#region Using Directives
using System.Management;
using Microsoft.VisualBasic;
using System.Linq.Expressions;
#endregion
namespace iTuner
{
    /// <summary>
    /// Kind of change carried in UsbStateChangedEventArgs.State for each drive event.
    /// </summary>
    public enum UsbStateChange
    {
        Added = 0,
        Removing = 1,
        Removed = 2
    }

    /// <summary>
    /// Represents the method that handles the iTuner.UsbStateChangedEventArgs.
    /// </summary>
    /// <param name="e">iTuner.UsbStateChangedEventArgs</param>
    public delegate void UsbStateChangedEventHandler(UsbStateChangedEventArgs e);
}
