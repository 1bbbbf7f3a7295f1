using System.Windows.Forms;

namespace EIPmap.editor
{
    /// <summary>
    /// Script editor panel the mapping form keeps hidden and disabled; the form edits scripts in
    /// its own text box.
    /// </summary>
    public class EditorControl : UserControl
    {
    }
}
