/*
 * Runs the given action at once and keeps nothing for undoing it.
 */
using System;

namespace EIPmap.undo
{
    public class AddDelegatedEIPAssembly : IDelegatedUndo
    {
        public void Do(Action action)
        {
            action();
        }
    }
}
