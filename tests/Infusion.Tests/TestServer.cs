namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using BusinessServer;
    using Cinch;
    using Infusion.ViewModels;
    using Infusion.ViewModels.Helpers;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// Composes the client as App.Main does, with a fresh server stand-in for each test class, and
    /// records the message boxes and popups that view models show.
    /// </summary>
    public abstract class TestServer
    {
        protected readonly List<string> Messages = new List<string>();
        protected readonly List<string> Popups = new List<string>();

        /// <summary>What the user does in a popup, given its key and state: its dialog result. OK unless a test says otherwise.</summary>
        protected Func<string, object, bool?> InPopup = (key, state) => true;

        protected TestServer()
        {
            // The Mediator holds its colleagues weakly: collecting drops the view models of earlier
            // tests, so that they do not answer this test's messages.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ViewModelLocator.LocatorBootstrapper.ApplyComposer(new InfWPFRuntimeComposer());
            InfViewModelBase._messageBoxService = new RecordingMessageBox(Messages);
            InfViewModelBase._uiVisualizerService = new RecordingVisualizer(this);
        }

        protected InProcessServer Server
        {
            get { return (InProcessServer)ViewModelRepository.Instance.Resolver.Container.GetExportedValue<Infusion.DataObjects.IBusinessService>(); }
        }

        protected static T Create<T>(string name)
        {
            return (T)ViewModelRepository.Instance.Resolver.CreateViewModel(name);
        }

        private class RecordingMessageBox : IMessageBoxService
        {
            private readonly List<string> messages;

            public RecordingMessageBox(List<string> messages)
            {
                this.messages = messages;
            }

            public CustomDialogResults Answer = CustomDialogResults.Yes;

            public void ShowError(string message) { messages.Add(message); }

            public void ShowInformation(string message) { messages.Add(message); }

            public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon)
            {
                messages.Add(message);
                return Answer;
            }
        }

        private class RecordingVisualizer : IUIVisualizerService
        {
            private readonly TestServer test;

            public RecordingVisualizer(TestServer test)
            {
                this.test = test;
            }

            public void Register(string key, Type winType) { }

            public bool? ShowDialog(string key, object state)
            {
                test.Popups.Add(key);
                return test.InPopup(key, state);
            }
        }
    }
}
