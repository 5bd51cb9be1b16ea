/*
 * Startup window that closes itself when its view model raises CloseRequest. On a successful login
 * it opens the main window before it finishes closing. If showing that window fails, it reports
 * the error and shuts the application down.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Cinch;
using Infusion.ViewModels;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for StartupView.xaml
    /// </summary>
    public partial class StartupView : Window
    {
        public StartupView()
        {
            // Subscribed before InitializeComponent so that a DataContext assigned from the XAML
            // still reaches the handler.
            DataContextChanged += OnDataContextChanged;
            InitializeComponent();
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((StartupViewModel)DataContext).CloseRequest += (s, x) => Close();
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {

            if (((StartupViewModel)DataContext).LoginSuccess)
            {
                var mainWindowView = new MainWindowView();

                // The main window is set and shown before base.OnClosing runs, so another window
                // is already open when this one closes.
                Application.Current.MainWindow = mainWindowView;

                try
                {
                    Application.Current.MainWindow.Show();
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                catch (Exception ex)
                {
                    // An inner exception's message is shown in place of the outer one when
                    // present.
                    if(ex.InnerException!=null)
                        MessageBox.Show(ex.InnerException.Message + Environment.NewLine + "Infusion will now close.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    else
                        MessageBox.Show(ex.Message + Environment.NewLine + "Infusion will now close.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown();
                }
            }
            base.OnClosing(e);
        }
    }
}
