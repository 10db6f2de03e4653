// Stand-in for MVVM Light (GalaSoft.MvvmLight), which NuGet does not serve for this target:
// only the members that MiniJi calls, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Cast(parameter));

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }

        private static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>Delivers a message to every action registered for the same message type and token.</summary>
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();
        public static Messenger Default => _default;

        private readonly List<(Type Type, object Token, object Recipient, Delegate Action)> _registrations = new List<(Type, object, object, Delegate)>();

        public void Register<T>(object recipient, object token, Action<T> action)
        {
            lock (_registrations)
                _registrations.Add((typeof(T), token, recipient, action));
        }

        public void Send<T>(T message, object token)
        {
            List<Delegate> targets = new List<Delegate>();
            lock (_registrations)
                foreach (var r in _registrations)
                    if (r.Type == typeof(T) && Equals(r.Token, token))
                        targets.Add(r.Action);
            foreach (Action<T> action in targets)
                action(message);
        }
    }
}
