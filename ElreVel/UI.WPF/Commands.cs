using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElreVel.UI.WPF.MVVM;

namespace ElreVel.UI.WPF.Command
{
    /// <summary>
    /// A command that runs a delegate, when its condition allows.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Raises CanExecuteChanged on the UI thread, where the controls that listen to it live,
        /// or at once where there is no application. Nothing is dispatched while none listens.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                new TemplatedInteractionService().Dispatch(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }
    }

    /// <summary>
    /// A command whose parameter is of a known type.
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
            : base(obj => execute((T)obj), canExecute == null ? null : obj => canExecute((T)obj))
        {
        }
    }

    /// <summary>
    /// A command that runs a task.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }

    /// <summary>
    /// Runs a task and cannot run again until it has finished.
    /// </summary>
    public class AwaitableDelegateCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private bool _isExecuting;

        public AwaitableDelegateCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return !_isExecuting && (_canExecute == null || _canExecute());
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            _isExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await _execute();
            }
            finally
            {
                _isExecuting = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public static class CommandExtensions
    {
        /// <summary>
        /// Asks the controls bound to a relay command to check again whether it can run.
        /// </summary>
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            (command as RelayCommand)?.RaiseCanExecuteChanged();
        }
    }
}
