/*
 * Wraps a delegate as a WPF command that can always execute; the binding's parameter goes straight
 * to the delegate.
 */
using System;
using System.Windows.Input;

namespace DlaNexo_WPF.ViewModels.Commands
{
    /// <summary>
    /// ICommand wykonujący podaną akcję; zawsze dostępny.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            // A null action is rejected here, so Execute never calls null.
            _execute = execute ?? throw new ArgumentNullException("execute");
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribers are forwarded to CommandManager.RequerySuggested, which holds them
            // weakly, so this command does not keep them alive.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
