namespace Infusion.SyneLin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Windows.Markup;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using CommonUtilities;
    using CommonUtilities.Exceptions;
    using CommonUtilities.Helpers;
    using ViewModels.Helpers;
    using Cinch;
    using MEFedMVVM.ViewModelLocator;
    using Helpers;
    using System.IO;
    using System.Windows.Media.Animation;
    using Infusion.SyneLin.Enums;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Data

        /// <summary>
        /// Created once in InitializeViews and held in static fields, so these views live for the
        /// whole process.
        /// </summary>
        private static SearchStaffView staffView;
        private static AddEditStaffView addEditStaffView;

        #endregion

        #region Main

        /// <summary>
        /// WPF needs the UI thread to be a single-threaded apartment; with a hand-written Main,
        /// this attribute is what sets it.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Create the startup window containing a splash screen
            SplashScreen splashScreen = new SplashScreen("Resources/Images/Common/SplashScreen.png");
            // With autoClose true, the splash also closes itself once the application has loaded.
            splashScreen.Show(true);
            App app = new App();
            // Composition and messaging are set up before InitializeComponent and before any view
            // exists, so view models resolved through the locator find the composer already in
            // place.
            try
            {
                // Bootstrap the MEFedMVVM ViewModelLocator.
                ViewModelLocator.LocatorBootstrapper.ApplyComposer(new InfWPFRuntimeComposer());
               
                // Bootstrap the Cinch Messaging framework so our views can send and recieve events.
                InfCinchBootStrapper.Initialise(new List<Assembly> { typeof(App).Assembly });
            }
            catch (Exception ex)
            {
                ex.HelpLink = "Some expected referenced dll's were not present.";
                // Logged twice: once as the exception was caught, then as the
                // FileNotFoundException looked up within it.
                WindowsLogHelper.LogEvent(ex, //// windows log category for cinch bootstrapper assembly collection errors
                               (EventCategory)EventCategories.MEFBootstrapperError);
                WindowsLogHelper.LogEvent(ExceptionHelper.GetException(ex, typeof(FileNotFoundException)), //// windows log category for cinch bootstrapper assembly collection errors
                    (EventCategory)EventCategories.MEFBootstrapperError);
                // Rethrowing ends startup: the dispatcher is not running yet, so
                // App_DispatcherUnhandledException cannot catch this.
                throw;
            }

            app.InitializeComponent();

            // WPF elements format with en-US by default; this makes bindings format dates and
            // numbers in the user's culture. A second OverrideMetadata for the same type throws.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            // Lowers the default animation frame rate from 60 to 20 frames per second for every
            // Timeline that does not set its own.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 20 });

            //Load views for usage by viewmodels (as the views are inaccessible from the viewmodels)
            InitializeViews();

            // close the splash and pmpt the main window to display
            splashScreen.Close(TimeSpan.FromMilliseconds(1));
            // Run the application.
            app.Run();

        }

        /// <summary>
        /// Initializes the views.
        /// Provides the ability to call views from view models
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeViews()
        {
            // NoInlining keeps this method separate from Main, so the view types and their
            // assemblies are only resolved when it runs, after bootstrapping has succeeded.
            staffView = new SearchStaffView();
            addEditStaffView = new AddEditStaffView();
        }
        #endregion

        #region OnExit

        /// <summary>
        /// Closes the application.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Colleagues must register with this call variable to receive this message to clean their resources up. 
            Mediator.Instance.NotifyColleagues<bool>("Admin.OnExit", true);
            // Colleagues are notified before base.OnExit, so their cleanup runs before the Exit
            // event is raised.
            base.OnExit(e);
        }
        #endregion

        #region Application Events

        /// <summary>
        /// Last-chance handler for exceptions on the UI dispatcher: it maps the error to a message
        /// box, requests logging, then marks the exception handled.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            // Looks for a GlobalException within the thrown one, since the actual error may arrive
            // wrapped.
            Exception gblException = ExceptionHelper.GetException(e.Exception, typeof(GlobalException));

            if (gblException != null)
            {
                // Order matters. The GetType() == checks match only that exact type, while the
                // 'is' checks also catch subclasses; a subclass of SessionTimeoutException, for
                // example, falls through to later branches.
                if (gblException.GetType() == typeof(SessionTimeoutException))
                {
                    SessionTimedOut();
                }
                else if (gblException.GetType() == typeof(SecurityException))
                {
                    MessageBox.Show(gblException.Message, "Security Exception", MessageBoxButton.OK,MessageBoxImage.Exclamation);
                }
                else if(gblException is ValidationException)
                {
                    MessageBox.Show(gblException.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (gblException is RecordLockException)
                {
                    MessageBox.Show(gblException.Message, "Record Locked", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else if (gblException.GetType() == typeof(LicenceGraceException))
                {
                    //// incase of readonly mode show 'readonly' message box ///
                    MessageBox.Show(gblException.Message, "Read Only Mode", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (gblException.GetType() == typeof(LicenceReadOnlyException))
                {
                    //// incase of readonly mode show 'readonly' message box ///
                    MessageBox.Show(gblException.Message, "Read Only Mode", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (gblException is System.ServiceModel.CommunicationException)
                {
                    MessageBox.Show(string.Format("There was a problem connecting to the Infusion Service.{0}Please try again.", Environment.NewLine), "Communication Problem", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    MessageBox.Show(gblException.Message, "Unhandled Global Infusion Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else if (e.Exception is System.ServiceModel.CommunicationException)
            {
                MessageBox.Show(string.Format("There was a problem connecting to the Infusion Service.{0}Please try again.", Environment.NewLine), "Communication Problem", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                MessageBox.Show(e.Exception.Message, "Unhandled General Exception Caught", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            try
            {
                // Logging failures are swallowed so they cannot raise a second unhandled exception
                // from inside this handler.
                Mediator.Instance.NotifyColleaguesAsync<Exception>("Admin.LogUnhandledException", gblException ?? e.Exception);
            }
            catch
            {
                ////if the logger failed we really don't care.
            }

            // Marks the exception handled so the application keeps running instead of terminating
            // after the message.
            e.Handled = true;
        }

        /// <summary>
        /// Requests a re-login instead of showing a message; the key "Security.ReLoginMessage" must
        /// match the registration exactly.
        /// </summary>
        private void SessionTimedOut()
        {
            // Communicate to the core system that a session has died and we need to try and log back in
            Mediator.Instance.NotifyColleagues<bool>("Security.ReLoginMessage", true);
        }

        #endregion
    }
}
