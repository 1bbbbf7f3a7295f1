/*
 * Two plain property bags with no logic of their own; every value is stored exactly as set.
 * WindowDetails records a window's docked or floating state, position, size, DockPanel dock state,
 * docked width and visibility. WindowSettings records only position and size.
 */
using WeifenLuo.WinFormsUI.Docking;

namespace com.callevio.joy.candef {
  public class WindowDetails {
    /// <summary>
    /// Docked or floating; DockStyle and DockedWidth sit beside it and describe the docked layout.
    /// </summary>
    public enum eWindowState {
      DOCKED,
      FLOATING
    }
    private eWindowState windowstate;
    private int x, y, width, height;
    /// <summary>
    /// DockState comes from the WeifenLuo docking library, so this field records the dock position
    /// in that library's own terms.
    /// </summary>
    private DockState dockstyle;
    private int dockedwidth;
    private bool visible;

    public eWindowState WindowState {
      get {
        return windowstate;
      }
      set {
        windowstate = value;
      }
    }

    public int X {
      get {
        return x;
      }
      set {
        x = value;
      }
    }
    public int Y {
      get {
        return y;
      }
      set {
        y = value;
      }
    }
    public int WindowWidth {
      get {
        return width;
      }
      set {
        width = value;
      }
    }
    public int WindowHeight {
      get {
        return height;
      }
      set {
        height = value;
      }
    }
    public DockState DockStyle {
      get {
        return dockstyle;
      }
      set {
        dockstyle = value;
      }
    }
    public int DockedWidth {
      get {
        return dockedwidth;
      }
      set {
        dockedwidth = value;
      }
    }
    public bool Visible {
      get {
        return visible;
      }
      set {
        visible = value;
      }
    }
  }
  /// <summary>
  /// Position and size only, with no docking or visibility data.
  /// </summary>
  public class WindowSettings {
    int x, y, width, height;

    public int X {
      get {
        return x;
      }
      set {
        x = value;
      }
    }
    public int Y {
      get {
        return y;
      }
      set {
        y = value;
      }
    }
    public int Width {
      get {
        return width;
      }
      set {
        width = value;
      }
    }
    public int Height {
      get {
        return height;
      }
      set {
        height = value;
      }
    }
  }
}
