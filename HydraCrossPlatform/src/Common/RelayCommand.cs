/*
 * Wraps delegates as an ICommand for view models. Parameterless delegates are adapted to ignore
 * the parameter. Without a canExecute predicate, the command can always run.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace HydraCrossPlatform.Common
{
    /// <summary>
    /// A command from a delegate. Given an owner, it asks again whether it can run each time a
    /// property of the owner changes.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action execute)
            : this(parameter => execute())
        {
        }

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public RelayCommand(Action execute, Func<bool> canExecute, INotifyPropertyChanged owner)
            : this(parameter => execute(), parameter => canExecute(), owner)
        {
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute, INotifyPropertyChanged owner)
        {
            _execute = execute;
            _canExecute = canExecute;
            // Any property change on the owner, whatever its name, makes bound controls ask
            // CanExecute again. The handler captures this command, so the owner's event keeps the
            // command alive for as long as the owner lives.
            owner.PropertyChanged += (sender, e) => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
