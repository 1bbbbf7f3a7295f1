/*
 * Defines the CAN variable contracts. A base contract carries name, description and size, a
 * generic extension adds a typed value, and a separate contract carries the CANVariableType.
 */
using System;
using com.callevio.joy.project;

namespace com.callevio.joy.can
{
    public interface ICANVariableBase
    {
        String VariableName { get; set; }

        String VariableDescription { get; set; }

        int VariableSize { get; set; }
    }

    public interface ICANVariableValue<T> : ICANVariableBase
    {
        T VariableValue { get; set; }
    }

    public interface IVariableDataType
    {
        CANVariableType VariableType { get; set; }
    }
}
