// Stand-in for the Cinch MVVM framework's ViewModelBase and SimpleCommand: property change
// notification, the workspace close and popup close requests, and a delegate command.
namespace Cinch
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? result)
        {
            Result = result;
        }

        public bool? Result { get; private set; }
    }

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private string displayName;

        protected ViewModelBase()
        {
            IsCloseable = true;
            // Every view model receives the messages its [MediatorMessageSink] methods name.
            Mediator.Instance.Register(this);
            CloseWorkSpaceCommand = new SimpleCommand<object, object>(x => OnCloseWorkSpace());
            CloseActivePopUpCommand = new SimpleCommand<object, bool>(result => OnCloseActivePopUp(result));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the workspace asks its host to close it.</summary>
        public event EventHandler<EventArgs> CloseWorkSpace;

        /// <summary>Raised when a popup's view model asks its window to close.</summary>
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        public SimpleCommand<object, object> CloseWorkSpaceCommand { get; private set; }

        public SimpleCommand<object, bool> CloseActivePopUpCommand { get; private set; }

        public bool IsCloseable { get; set; }

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyPropertyChanged("DisplayName");
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnCloseWorkSpace()
        {
            EventHandler<EventArgs> handler = CloseWorkSpace;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void OnCloseActivePopUp(bool? result)
        {
            EventHandler<CloseRequestEventArgs> handler = CloseRequest;
            if (handler != null)
            {
                handler(this, new CloseRequestEventArgs(result));
            }
        }
    }

    /// <summary>A command whose CanExecute takes a T1 and whose Execute takes a T2.</summary>
    public class SimpleCommand<T1, T2> : ICommand
    {
        private readonly Func<T1, bool> canExecuteMethod;
        private readonly Action<T2> executeMethod;

        public SimpleCommand(Action<T2> executeMethod)
            : this(null, executeMethod)
        {
        }

        public SimpleCommand(Func<T1, bool> canExecuteMethod, Action<T2> executeMethod)
        {
            this.canExecuteMethod = canExecuteMethod;
            this.executeMethod = executeMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(T1 parameter)
        {
            return canExecuteMethod == null || canExecuteMethod(parameter);
        }

        /// <summary>
        /// This stub only runs the execute delegate, unlike Cinch's SimpleCommand, which then also
        /// raises its CommandCompleted event with the parameter.
        /// </summary>
        public void Execute(T2 parameter)
        {
            if (executeMethod != null)
            {
                executeMethod(parameter);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter == null ? default(T1) : (T1)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter == null ? default(T2) : (T2)parameter);
        }
    }
}
