/*
 * Exposes three read-only values: a description string, an Assembly and an EIPVariable.
 */
using System.Runtime.CompilerServices;
using com.callevio.joy.eip;

namespace EIPmap {
    public interface INotify {
        string Description { get; }

        Assembly Assembly { get; }

        EIPVariable Variable { get; }
    }
}
