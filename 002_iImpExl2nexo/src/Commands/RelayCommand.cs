/*
 * Adapts two delegates to WPF's ICommand so view-model methods can be bound to buttons and menu
 * items. Execute passes the parameter to the stored action, and CanExecute asks the optional
 * predicate.
 */
using System;
using System.Windows.Input;

namespace i_ImpExl2Nexo.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null) { }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException("execute");
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate, the command can always run.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF's CommandManager raises RequerySuggested and so prompts a new CanExecute query.
            // The command never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Event wywoływany po Triggerze
        /// When linked to button Command event (Recommended)
        /// </summary>
        /// <param name="parameter">Parameter/Obiekt</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
