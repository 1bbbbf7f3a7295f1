/*
 * Declares callback signatures for CAN changes. Three take no arguments, one passes a typed
 * CANVariable<T>, and one passes an old and a new CANVariable.
 */
using com.callevio.joy.project;

namespace com.callevio.joy.can
{
    public delegate void VariableChanged();
    public delegate void MessageChangedHandler();
    public delegate void MessageIdChanged();
    public delegate void VarialbeValue_EventHandler<T>(CANVariable<T> variable);
    public delegate void MessageVariableChanged(CANVariable oldVar, CANVariable newVar);
}
