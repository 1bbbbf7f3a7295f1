/*
 * IUndoAction pairs Do with Undo, IDelegatedUndo runs a supplied Action, and UndoAbleAction
 * returns an object.
 */
using System;
using System.Runtime.CompilerServices;

namespace EIPmap.undo {
    public interface IDelegatedUndo {
        void Do(Action action);
    }

    public delegate object UndoAbleAction();

    public interface IUndoAction {
        void Do();

        void Undo();
    }
}
