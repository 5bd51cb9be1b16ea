namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// The queued e-mails: ticking Send (then Save) stores which ones go out, ticking Tag (then
    /// Delete) removes them from the queue. The view enables Save and Delete as boxes are ticked.
    /// </summary>
    [ExportViewModel("EmailQueueViewModel")]
    public class EmailQueueViewModel : InfViewModelBase
    {
        private bool isBusy;
        private bool saveEnabled;
        private bool deleteEnabled;

        public EmailQueueViewModel()
        {
            DisplayName = "E-mail queue";
            SaveCommand = new SimpleCommand<object, object>(x => SaveEnabled, x => Save());
            DeleteCommand = new SimpleCommand<object, object>(x => DeleteEnabled, x => Delete());
            IsBusy = true;
            Emails = new ObservableCollection<DOEmailQueue>(Server.GetEmailQueue());
            IsBusy = false;
        }

        public ObservableCollection<DOEmailQueue> Emails { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        public SimpleCommand<object, object> DeleteCommand { get; private set; }

        /// <summary>True while the queue loads from the server; the view's tick boxes enable nothing meanwhile.</summary>
        public bool IsBusy
        {
            get { return isBusy; }
            private set
            {
                isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        public bool SaveEnabled
        {
            get { return saveEnabled; }
            set
            {
                saveEnabled = value;
                NotifyPropertyChanged("SaveEnabled");
            }
        }

        public bool DeleteEnabled
        {
            get { return deleteEnabled; }
            set
            {
                deleteEnabled = value;
                NotifyPropertyChanged("DeleteEnabled");
            }
        }

        /// <summary>
        /// Stores the Send flags, one e-mail at a time, under the progress dialog, which shows the
        /// server's progress; a cancel there stops it before the next e-mail and leaves Save on.
        /// </summary>
        private void Save()
        {
            var emails = Emails.ToList();
            var callBack = new ClientCallBack();
            IProgressContext progress = null;
            _uiVisualizerService.ShowDialog("Common.ProgressDialog", new ProgressJob(
                context =>
                {
                    progress = context;
                    context.UpdateIndeterminate(true);
                    context.UpdateStatus("Saving the e-mail queue");
                    foreach (DOEmailQueue email in emails.TakeWhile(x => !context.Canceled))
                    {
                        Server.SaveEmailQueueSendFlags(new List<DOEmailQueue> { email }, callBack);
                    }
                },
                callBack,
                true));
            if (progress != null && progress.Error != null)
            {
                _messageBoxService.ShowError(progress.Error.Message);
                return;
            }

            if (progress != null && progress.Canceled)
            {
                return;
            }

            SaveEnabled = false;
        }

        private void Delete()
        {
            var tagged = Emails.Where(x => x.Tagged).ToList();
            Server.DeleteEmailQueue(tagged.Select(x => x.Id));
            foreach (DOEmailQueue email in tagged)
            {
                Emails.Remove(email);
            }

            DeleteEnabled = false;
        }
    }
}
