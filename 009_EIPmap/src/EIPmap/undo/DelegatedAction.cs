/*
 * Wraps a pair of delegates as an undoable action. Do runs the first delegate and keeps its
 * result, and Undo hands that result to the second, so the doing code can return whatever the undo
 * needs to restore the earlier state. The subclasses only fix the type of that result.
 */
using System;
using com.callevio.joy.eip;

namespace EIPmap.undo
{
    public abstract class DelegatedAction<T> : IUndoAction
    {
        protected UndoAbleAction _Do;
        protected Action<T> _Undo;
        protected T _Value;

        public DelegatedAction(UndoAbleAction Do, Action<T> Undo)
        {
            this._Do = Do;
            this._Undo = Undo;
        }

        /// <summary>
        /// The stored value is replaced on each call, so Undo always sees the result of the latest
        /// Do.
        /// </summary>
        public void Do()
        {
            this._Value = (T)_Do();
        }

        /// <summary>
        /// If Undo runs before any Do, the delegate receives default(T), which is null for class
        /// types.
        /// </summary>
        public void Undo()
        {
            this._Undo(_Value);
        }
    }

    public class RemoveEIPVariable : DelegatedAction<EIPVariable>
    {
        public RemoveEIPVariable(UndoAbleAction Do, Action<EIPVariable> Undo)
            : base(Do, Undo)
        {
        }
    }

    public class UndoRemoveEIPVariable : DelegatedAction<EIPMapForm.EIPVariableRemoval>
    {
        public UndoRemoveEIPVariable(UndoAbleAction Do, Action<EIPMapForm.EIPVariableRemoval> Undo)
            : base(Do, Undo)
        {
        }
    }

    public class UndoRemoveAssembly : DelegatedAction<EIPMapForm.AssemblyRemoved>
    {
        public UndoRemoveAssembly(UndoAbleAction Do, Action<EIPMapForm.AssemblyRemoved> Undo)
            : base(Do, Undo)
        {
        }
    }

    public class RedoEIPVariableScript : DelegatedAction<EIPMapForm.ScriptRevert>
    {
        public RedoEIPVariableScript(UndoAbleAction Do, Action<EIPMapForm.ScriptRevert> Undo)
            : base(Do, Undo)
        {
        }
    }

    public class ConvertEIPVariable : DelegatedAction<EIPMapForm.EIPVariableConversion>
    {
        public ConvertEIPVariable(UndoAbleAction Do, Action<EIPMapForm.EIPVariableConversion> Undo)
            : base(Do, Undo)
        {
        }
    }
}
