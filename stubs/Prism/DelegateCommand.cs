// Stand-in for Prism's DelegateCommand (Prism is not served here): an ICommand over delegates that
// can re-query CanExecute when observed properties change.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises CanExecuteChanged on the synchronization context the command was made on, posting to it from other threads.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if(handler == null)
                return;
            if(_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
                _synchronizationContext.Post(state => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => CanExecuteInternal(parameter);

        void ICommand.Execute(object parameter) => ExecuteInternal(parameter);

        protected abstract bool CanExecuteInternal(object parameter);

        protected abstract void ExecuteInternal(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever the owner of the property (the expression's target) reports it changed.
        /// </summary>
        protected void Observe<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a single-level property path works here, and a repeated property subscribes
            // twice. Prism follows nested paths and throws on a repeat.
            var member = (MemberExpression)propertyExpression.Body;
            var owner = Expression.Lambda<Func<object>>(Expression.Convert(member.Expression, typeof(object))).Compile()();
            if(owner is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged += (sender, args) =>
                {
                    if(args.PropertyName == member.Member.Name)
                        RaiseCanExecuteChanged();
                };
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action execute)
            : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public bool CanExecute() => _canExecute();

        public void Execute() => _execute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            Observe(propertyExpression);
            return this;
        }

        protected override bool CanExecuteInternal(object parameter) => CanExecute();

        protected override void ExecuteInternal(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute)
            : this(execute, parameter => true)
        {
        }

        /// <summary>
        /// This stub takes any T. Prism throws here when T is a value type that is not Nullable.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public bool CanExecute(T parameter) => _canExecute(parameter);

        public void Execute(T parameter) => _execute(parameter);

        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            Observe(propertyExpression);
            return this;
        }

        protected override bool CanExecuteInternal(object parameter) => CanExecute((T)parameter);

        protected override void ExecuteInternal(object parameter) => Execute((T)parameter);
    }
}
