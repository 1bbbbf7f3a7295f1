/*
 * Declares a project callback signature taking one bool, named save.
 */
using System.Windows.Forms;

namespace com.callevio.joy.project
{
    public delegate void ProjectSaveRequired_Handler(bool save);
}
