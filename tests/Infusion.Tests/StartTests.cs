/*
 * Checks sign-in, the main window's workspaces and its replies to Mediator messages for closing,
 * exiting, re-login and unhandled exceptions. SignedInMainWindow signs in first and only then
 * creates the main window, so the window is created after a session exists. Server exposes the
 * server object to check whether a user's company lock is held. Exception logging happens off the
 * test's thread, so a trace listener signals when the text arrives and the test waits on it.
 */
namespace Infusion.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using Cinch;
    using Infusion.CommonUtilities.Helpers;
    using Infusion.ViewModels;
    using Infusion.ViewModels.ViewModels.Setup.System;
    using Xunit;

    public class StartTests : TestServer
    {
        [Fact]
        public void SigningInWithAUserNameSucceedsAndAsksTheWindowToClose()
        {
            var startup = Create<StartupViewModel>("StartupViewModel");
            bool closed = false;
            // Sign-in raises CloseRequest on success; the flag records whether it was raised.
            startup.CloseRequest += (s, e) => closed = true;

            startup.UserName = "anna";
            startup.LoginCommand.Execute(null);

            Assert.True(startup.LoginSuccess);
            Assert.True(closed);
            Assert.Equal("anna", startup.CurrentUserSession.UserName);
            // A successful sign-in takes the company lock for that user on the server.
            Assert.True(Server.HoldsCompanyLock("anna"));
        }

        [Fact]
        public void AnEmptyUserNameIsRefusedWithAMessage()
        {
            var startup = Create<StartupViewModel>("StartupViewModel");
            bool closed = false;
            startup.CloseRequest += (s, e) => closed = true;

            // A name of only whitespace counts as empty: no sign-in, no close, one message.
            startup.UserName = " ";
            startup.LoginCommand.Execute(null);

            Assert.False(startup.LoginSuccess);
            Assert.False(closed);
            Assert.Single(Messages);
        }

        [Fact]
        public void TheMainWindowOpensReactivatesAndClosesWorkspaces()
        {
            var main = Create<MainWindowViewModel>("MainWindowViewModel");

            main.OpenWorkspaceCommand.Execute("SystemMainViewModel");
            main.OpenWorkspaceCommand.Execute("ManageStandardNotesViewModel");
            // Captured before the third open, which shows that opening an already-open workspace
            // activates the existing one rather than adding another.
            ViewModelBase setup = main.Workspaces[0];
            main.OpenWorkspaceCommand.Execute("SystemMainViewModel");

            Assert.Equal(2, main.Workspaces.Count);
            Assert.IsType<SystemMainViewModel>(setup);
            Assert.Same(setup, main.ActiveWorkspace);

            ((IViewModelBase)setup).CloseWorkSpaceCommand.Execute(true);

            Assert.Single(main.Workspaces);
            Assert.DoesNotContain(setup, main.Workspaces);
            // Closing the active workspace removes it and makes the remaining one active.
            Assert.Same(main.Workspaces[0], main.ActiveWorkspace);
        }

        [Fact]
        public void ClosingTheMainWindowReleasesTheCompanyLock()
        {
            var main = SignedInMainWindow();

            // The main window releases the company lock on this message but keeps the session.
            Mediator.Instance.NotifyColleagues<bool>("Common.CheckLockedCompanyOnClosing", true);

            Assert.False(Server.HoldsCompanyLock("anna"));
            Assert.NotNull(main.CurrentUserSession);
        }

        [Fact]
        public void OnExitClosesTheWorkspacesAndEndsTheSession()
        {
            var main = SignedInMainWindow();
            main.OpenWorkspaceCommand.Execute("SystemMainViewModel");

            // Unlike the closing check, exit also closes every workspace and clears the session as
            // well as releasing the lock.
            Mediator.Instance.NotifyColleagues<bool>("Admin.OnExit", true);

            Assert.Empty(main.Workspaces);
            Assert.Null(main.CurrentUserSession);
            Assert.False(Server.HoldsCompanyLock("anna"));
        }

        [Fact]
        public void ASessionTimeoutAsksTheUserToSignInAgain()
        {
            SignedInMainWindow();

            // Re-login both opens the re-login popup and shows a message asking the user to sign
            // in again.
            Mediator.Instance.NotifyColleagues<bool>("Security.ReLoginMessage", true);

            Assert.Contains("Security.ReLoginView", Popups);
            Assert.Contains(Messages, x => x.Contains("sign in again"));
        }

        [Fact]
        public void AnUnhandledExceptionIsLogged()
        {
            SignedInMainWindow();
            var listener = new RecordingListener();
            Trace.Listeners.Add(listener);
            try
            {
                // Sent asynchronously, so the log line may be written after this returns; the test
                // waits up to 10 seconds for the listener to see the exception's text.
                Mediator.Instance.NotifyColleaguesAsync<Exception>("Admin.LogUnhandledException", new InvalidOperationException("lost the ledger"));
                Assert.True(listener.Logged.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                // Trace.Listeners is process-wide, so the listener is removed even when the wait
                // fails.
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void AMissingAssemblyFoundWhileLoadingTypesIsFoundForTheLog()
        {
            var missing = new FileNotFoundException("BusinessServer.dll");
            // The null type stands for a type that failed to load, and its loader exception is the
            // missing assembly.
            var loading = new ReflectionTypeLoadException(new Type[] { null }, new Exception[] { missing });

            // GetException returns the same FileNotFoundException instance found among the loader
            // exceptions.
            Assert.Same(missing, ExceptionHelper.GetException(loading, typeof(FileNotFoundException)));
        }

        private MainWindowViewModel SignedInMainWindow()
        {
            var startup = Create<StartupViewModel>("StartupViewModel");
            startup.UserName = "anna";
            startup.LoginCommand.Execute(null);
            return Create<MainWindowViewModel>("MainWindowViewModel");
        }

        private class RecordingListener : TraceListener
        {
            /// <summary>
            /// Set when a written line contains the exception's text; the test blocks on it.
            /// </summary>
            public readonly ManualResetEventSlim Logged = new ManualResetEventSlim();

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                // Only complete lines are checked; Write is ignored.
                if (message.Contains("lost the ledger"))
                {
                    Logged.Set();
                }
            }
        }
    }
}
