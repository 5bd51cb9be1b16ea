// Stand-in for the Cinch MVVM framework's UI services: the message box, open-file and save-file
// dialogs, and the UI visualizer that opens a popup window registered under a key. Each is a MEF
// export, reached through the composition container.
namespace Cinch
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Microsoft.Win32;

    /// <summary>
    /// This stub has only None and Question, while Cinch's CustomDialogIcons also has Information,
    /// Exclamation, Stop and Warning.
    /// </summary>
    public enum CustomDialogIcons
    {
        None,
        Question
    }

    /// <summary>
    /// This stub has only Yes and No, while Cinch's CustomDialogResults also has None, OK and
    /// Cancel.
    /// </summary>
    public enum CustomDialogResults
    {
        Yes,
        No
    }

    /// <summary>
    /// This stub declares three methods, while Cinch's IMessageBoxService also has ShowWarning,
    /// ShowYesNoCancel and ShowOkCancel.
    /// </summary>
    public interface IMessageBoxService
    {
        void ShowError(string message);

        void ShowInformation(string message);

        CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon);
    }

    public interface IFileDialogService
    {
        string FileName { get; set; }

        string Filter { get; set; }

        bool? ShowDialog(Window owner);
    }

    public interface IOpenFileService : IFileDialogService
    {
    }

    public interface ISaveFileService : IFileDialogService
    {
    }

    public interface IUIVisualizerService
    {
        void Register(string key, Type winType);

        /// <summary>Shows the window registered under the key, modal, with the state as DataContext.</summary>
        bool? ShowDialog(string key, object state);
    }

    [Export(typeof(IMessageBoxService))]
    public class MessageBoxService : IMessageBoxService
    {
        public void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowInformation(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon)
        {
            MessageBoxImage image = icon == CustomDialogIcons.Question ? MessageBoxImage.Question : MessageBoxImage.None;
            return MessageBox.Show(message, "Please confirm", MessageBoxButton.YesNo, image) == MessageBoxResult.Yes
                ? CustomDialogResults.Yes
                : CustomDialogResults.No;
        }
    }

    [Export(typeof(IOpenFileService))]
    public class OpenFileService : IOpenFileService
    {
        public string FileName { get; set; }

        public string Filter { get; set; }

        public bool? ShowDialog(Window owner)
        {
            var dialog = new OpenFileDialog { FileName = FileName, Filter = Filter };
            bool? result = dialog.ShowDialog(owner);
            FileName = dialog.FileName;
            return result;
        }
    }

    [Export(typeof(ISaveFileService))]
    public class SaveFileService : ISaveFileService
    {
        public string FileName { get; set; }

        public string Filter { get; set; }

        public bool? ShowDialog(Window owner)
        {
            var dialog = new SaveFileDialog { FileName = FileName, Filter = Filter };
            bool? result = dialog.ShowDialog(owner);
            FileName = dialog.FileName;
            return result;
        }
    }

    [Export(typeof(IUIVisualizerService))]
    public class UIVisualizerService : IUIVisualizerService
    {
        private static readonly Dictionary<string, Type> popups = new Dictionary<string, Type>();

        public void Register(string key, Type winType)
        {
            lock (popups)
            {
                popups[key] = winType;
            }
        }

        public bool? ShowDialog(string key, object state)
        {
            Type winType;
            lock (popups)
            {
                if (!popups.TryGetValue(key, out winType))
                {
                    throw new ArgumentException(string.Format("No popup is registered under '{0}'.", key));
                }
            }

            var window = (Window)Activator.CreateInstance(winType);
            window.DataContext = state;
            if (Application.Current != null && Application.Current.MainWindow != window && Application.Current.MainWindow.IsLoaded)
            {
                window.Owner = Application.Current.MainWindow;
            }

            // A popup's view model closes its window through CloseActivePopUpCommand.
            var viewModel = state as ViewModelBase;
            EventHandler<CloseRequestEventArgs> close = (s, e) => window.DialogResult = e.Result;
            if (viewModel != null)
            {
                viewModel.CloseRequest += close;
            }

            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (viewModel != null)
                {
                    viewModel.CloseRequest -= close;
                }
            }
        }
    }
}
