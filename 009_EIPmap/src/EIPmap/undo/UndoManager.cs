/*
 * Runs undoable actions and keeps them on a stack, so that Undo reverses the most recent action
 * first. After every push or pop, it asks the shared supervisor to recompute whether the project
 * needs saving.
 */
using System.Collections.Generic;

namespace EIPmap.undo
{
    public class UndoManager
    {
        Stack<IUndoAction> _ActionsPerformed = new Stack<IUndoAction>();
        UndoSupervisor _Supervisor;


        public UndoManager(UndoSupervisor supervisor)
        {
            _Supervisor = supervisor;
        }

        public int TaksCount 
        { get { return  _ActionsPerformed.Count; } }
        public void Do(IUndoAction action)
        {
            if (action != null)
            {
                action.Do();
                _ActionsPerformed.Push(action);
                // The supervisor is called after the push, so the count it reads already includes
                // this action.
                _Supervisor.UpdateSaveStatus();
            }
        }

        public void Undo()
        {
            if (_ActionsPerformed.Count > 0)
            {
                IUndoAction undoAction = _ActionsPerformed.Pop();
                undoAction.Undo();
                _Supervisor.UpdateSaveStatus();
            }
        }
    }
}
