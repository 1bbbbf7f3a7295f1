// Stands in for Prism.Core 7.2's Prism.Commands (Prism is not served on NuGet): ICommand with an
// execute and a can-execute delegate, re-queried when an observed property of its owner changes.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // Handlers run on the thread that calls this, where Prism posts them to the
            // synchronization context captured when the command was made.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        // () => Prop: listens to the PropertyChanged of the object that holds Prop.
        protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            var member = (MemberExpression)propertyExpression.Body;
            // The owner is evaluated once, when observing starts, so a later replacement of it is
            // not followed, unlike Prism, which tracks each step of a property path.
            object owner = Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            string name = member.Member.Name;
            ((INotifyPropertyChanged)owner).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == name) RaiseCanExecuteChanged();
            };
        }

        protected abstract bool CanExecuteParameter(object parameter);
        protected abstract void ExecuteParameter(object parameter);

        bool ICommand.CanExecute(object parameter) { return CanExecuteParameter(parameter); }
        void ICommand.Execute(object parameter) { ExecuteParameter(parameter); }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action execute;
        readonly Func<bool> can_execute;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            execute = executeMethod;
            can_execute = canExecuteMethod;
        }

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        protected override bool CanExecuteParameter(object parameter) { return can_execute(); }
        protected override void ExecuteParameter(object parameter) { execute(); }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> execute;
        readonly Func<T, bool> can_execute;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            execute = executeMethod;
            can_execute = canExecuteMethod;
        }

        public DelegateCommand<T> ObservesProperty<TP>(Expression<Func<TP>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        protected override bool CanExecuteParameter(object parameter) { return can_execute((T)parameter); }
        protected override void ExecuteParameter(object parameter) { execute((T)parameter); }
    }
}
