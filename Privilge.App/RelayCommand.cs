/*
 * ICommand that wraps an execute delegate and an optional predicate, so view-models can bind plain
 * methods to WPF commands.
 */
namespace Privilge.App
{
    using Privilge.App.Model;
    using Microsoft.Win32;
    using Privilge.IntegrateEvritraID;
    using System;
    using System.Security.Permissions;
    using System.Windows.Input;

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // The execute delegate is required. Without it, Execute would have nothing to call.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command can always run.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF re-checks CanExecute
        /// on its own requery cycles and nothing needs to raise the event by hand.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
