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

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter == null ? default(T) : (T)parameter);
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>Delivers a message to every action registered for the same message type and token.</summary>
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();
        public static Messenger Default => _default;

        /// <summary>
        /// Registrations hold recipient and action by strong reference, unlike MVVM Light, whose
        /// Messenger keeps them through weak references.
        /// </summary>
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
