/*
 * Declares a read-only contract that exposes a description string, a CAN message and a CAN
 * variable.
 */
namespace com.callevio.joy.candef
{
    using com.callevio.joy.can;
    using System.Runtime.CompilerServices;

    public interface INotify
    {
        string Description { get; }

        CANMessage Message { get; }

        CANVariable Variable { get; }
    }
}
