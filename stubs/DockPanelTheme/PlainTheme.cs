// Stands in for the DockPanelSuite theme packages (ThemeVS2005/2012/2015, not served): DockPanelSuite 3.x
// shows no DockContent while a panel's theme is its internal DefaultTheme, so this theme takes over
// the default theme's own factories and hides the auto-hide strip (Mono ignores Control.Region on it,
// so it would cover the left dock area).
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockPanelTheme
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            DockPanelExtender source;
            using (DockPanel panel = new DockPanel())
                source = panel.Theme.Extender;
            foreach (PropertyInfo p in typeof(DockPanelExtender).GetProperties())
                if (p.Name.EndsWith("Factory") && p.CanWrite)
                    p.SetValue(Extender, p.GetValue(source, null), null);
            Extender.AutoHideStripFactory = new HiddenAutoHideStripFactory(source.AutoHideStripFactory);
        }

        class HiddenAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            readonly DockPanelExtender.IAutoHideStripFactory inner;

            public HiddenAutoHideStripFactory(DockPanelExtender.IAutoHideStripFactory inner)
            {
                this.inner = inner;
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                AutoHideStripBase strip = inner.CreateAutoHideStrip(panel);
                strip.VisibleChanged += (s, e) => { if (strip.Visible) strip.Visible = false; };
                strip.Visible = false;
                return strip;
            }
        }
    }
}
