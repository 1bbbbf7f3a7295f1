/*
 * Requires two parameterless methods, refresh and Refresh, whose names differ only in letter case.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using com.callevio.joy.eip;

namespace com.callevio.joy.eipmap {
    public interface IMessageLayoutManager {
        void refresh();

        void Refresh();
    }
}
