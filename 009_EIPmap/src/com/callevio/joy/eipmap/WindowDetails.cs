/*
 * Describes where one dockable window sits: docked or floating, its position and size, its dock
 * side, its docked width and whether it is visible. It is stored in ConfigData and written to XML
 * with it. DockStyle uses the docking library's DockState, so its values follow that enum.
 */
namespace com.callevio.joy.eipmap
{
    using WeifenLuo.WinFormsUI.Docking;

    public class WindowDetails
    {
        public enum eWindowState
        {
            DOCKED,
            FLOATING,
        };

        public eWindowState WindowState
        {
            get;
            set;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public int WindowWidth
        {
            get;
            set;
        }

        public int WindowHeight
        {
            get;
            set;
        }
        
        public DockState DockStyle
        {
            get;
            set;
        }

        public int DockedWidth
        {
            get;
            set;
        }

        public bool Visible
        {
            get;
            set;
        }

    }
}
