// Stand-in for Prism (Prism.Forms), written from this app's calls: commands built from delegates,
// with an optional can-execute check that RaiseCanExecuteChanged re-evaluates.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // Raises the event directly on the calling thread. Prism's own command posts it to the
            // synchronization context that was captured when the command was built.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected abstract bool CanExecuteParameter(object parameter);

        protected abstract void ExecuteParameter(object parameter);

        bool ICommand.CanExecute(object parameter) => CanExecuteParameter(parameter);

        void ICommand.Execute(object parameter) => ExecuteParameter(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        protected override bool CanExecuteParameter(object parameter) => CanExecute();

        protected override void ExecuteParameter(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        /// <summary>
        /// Accepts any T. Prism's own DelegateCommand&lt;T&gt; constructor throws an
        /// InvalidCastException when T is a value type that is not nullable.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => _executeMethod(parameter);

        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        protected override bool CanExecuteParameter(object parameter) => CanExecute(Cast(parameter));

        protected override void ExecuteParameter(object parameter) => Execute(Cast(parameter));

        /// <summary>
        /// XAML hands parameters over as object: a null becomes default(T), and a value of another
        /// type (a string CommandParameter, for instance) is converted to T.
        /// </summary>
        private static T Cast(object parameter)
        {
            if (parameter == null)
                return default;
            if (parameter is T value)
                return value;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)TypeDescriptor.GetConverter(target).ConvertFrom(parameter);
        }
    }
}
