using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EIPmap
{
    /// <summary>
    /// Settings of the CAN to EtherNet/IP converter device.
    /// </summary>
    public class DeviceConfiguration
    {
    }

    /// <summary>
    /// Docked property grid of the converter's DeviceConfiguration.
    /// </summary>
    public class ConverterConfigurationForm : DockContent
    {
        public ConverterConfigurationForm(DeviceConfiguration configuration)
        {
            Text = "Converter Configuration";
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = configuration;
            Controls.Add(grid);
        }
    }
}
