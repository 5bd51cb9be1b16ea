/*
 * Progress window that implements IProgressContext: a work delegate receives the dialog and
 * reports progress, status, range and indeterminate state through its Update methods, each of
 * which posts the change to the UI dispatcher so it may be called from any thread. Work starts
 * either from a constructor given a delegate or, when the window is opened as a popup with a
 * ProgressJob DataContext, from the Loaded handler through StartJob on a BackgroundWorker. When
 * that worker completes, the dialog waits out MinDisplayTime, closes through Finish and records
 * any exception in Error. The cancel button sets Canceled and requests cancellation on the current
 * worker, which CancelEnabled can swap for one the caller supplies.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Cinch;
using Infusion.DataObjects;
using Infusion.ViewModels;

namespace Infusion.SyneLin
{
    [PopupNameToViewLookupKeyMetadata("Common.ProgressDialog", typeof(ProgressDialog))] 
    public partial class ProgressDialog : InfWindowBase, IProgressContext
    {
        /// <summary>
        /// Source of status messages; when it is set before StartJob, its ProgressUpdate events are
        /// shown in StatusText, and they are unsubscribed when the window closes.
        /// </summary>
        public ClientCallBack ClientCallBack { get; set; }

        /// <summary>
        /// Set only by the cancel button and read through Canceled; nothing resets it.
        /// </summary>
        private bool canceled;
        private ProgressWorkerDelegate workDelegate;
        private readonly DispatcherTimer progressTimer;

        /// <summary>
        /// Zero by default, so unless MinDisplayTime is set, the dialog closes as soon as the
        /// worker completes.
        /// </summary>
        private TimeSpan _minDisplayTime;

        /// <summary>
        /// Runs the delegate when StartJob starts in the background; the cancel button cancels
        /// whichever worker this field holds, so CancelEnabled can point it at another.
        /// </summary>
        private BackgroundWorker _bgWorker = new BackgroundWorker();

        public bool Canceled
        {
            get { return canceled; }
        }

        /// <summary>
        /// Set after a background run completes: the exception caught from the delegate if there
        /// was one, otherwise the worker's own Error.
        /// </summary>
        public Exception Error { get; set; }

        private int progressBarIncrement = 2;

        private int? autoIncrementInterval = 100;
        public int? AutoIncrementInterval
        {
            get { return autoIncrementInterval; }
            set
            {
                // Null is allowed; a value below 100, such as 50, throws, while 100 or more is
                // stored.
                if (value != null && value < 100)
                    throw new ArgumentOutOfRangeException("value");
                else
                    autoIncrementInterval = value;
            }
        }

        public TimeSpan MinDisplayTime
        {
            get { return _minDisplayTime; }
            set { _minDisplayTime = value; }
        }


        public int ProgressBarIncrement
        {
            get
            {
                return progressBarIncrement;
            }
            set
            {
                progressBarIncrement = value;
            }
        }

        /// <summary>
        /// Chains to the delegate constructor with null, so no work starts here; a job arrives
        /// later through the Loaded handler or StartJob.
        /// </summary>
        public ProgressDialog()
            : this(null)
        {
            this.InitializeComponent();
            _bgWorker.WorkerSupportsCancellation = true;
            // The cancel panel stays hidden until Loaded finds a ProgressJob whose CanCancel is
            // true.
            IsCancellingEnabled = false;
            this.Loaded += ProgressDialog_Loaded;

            this.ShowInTaskbar = false;
        }

        public ProgressDialog(ProgressWorkerDelegate workDelegate)
            : this(workDelegate, false)
        {
        }

        /// <summary>
        /// If startInBackground is true, the delegate runs on a new plain thread without the
        /// BackgroundWorker, so closing is left to the delegate, for example through Finish; if
        /// false, it runs synchronously inside the constructor, before the window can be shown.
        /// </summary>
        public ProgressDialog(ProgressWorkerDelegate workDelegate, bool startInBackground)
        {
            this.Closed += new System.EventHandler(ProgressDialog_Closed);
            this.workDelegate = workDelegate;
            this.InitializeComponent();
            this.CancelButton.Click += CancelButton_Click;

            // At SystemIdle priority, ticks run only when the dispatcher has nothing else queued.
            progressTimer = new DispatcherTimer(DispatcherPriority.SystemIdle, Dispatcher);
            // Removing the handler before adding it keeps it attached only once.
            progressTimer.Tick -= OnProgressTimer_Tick;
            progressTimer.Tick += OnProgressTimer_Tick;
            if (workDelegate != null)
            {
                if (startInBackground)
                    new System.Threading.Thread(new System.Threading.ThreadStart(StartWork)).Start();
                else
                    StartWork();
            }
        }

        /// <summary>
        /// Opened as popup "Common.ProgressDialog" with a view model's ProgressJob as DataContext:
        /// runs its work in the background, showing its ClientCallBack's messages, with the cancel
        /// panel where the job can stop.
        /// </summary>
        void ProgressDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ProgressJob job = DataContext as ProgressJob;
            if (job != null)
            {
                ClientCallBack = job.ClientCallBack;
                // The cancel panel is shown only for jobs that allow cancelling.
                IsCancellingEnabled = job.CanCancel;
                StartJob(new ProgressWorkerDelegate(job.Work), true);
            }
        }

        void ProgressDialog_Closed(object sender, EventArgs e)
        {
            // Detaches the handler that StartJob attached, so later messages are no longer posted
            // to this window.
            if (ClientCallBack != null)
                ClientCallBack.ProgressUpdate -= ClientCallBack_ProgressUpdate;
        }

        void ClientCallBack_ProgressUpdate(object sender, ClientCallBack.CallBackMessageEventArgs e)
        {
            UpdateStatus(e.Message);
        }

        /// <summary>
        /// Subscribes to ClientCallBack before storing the delegate, so a null delegate returns
        /// early but keeps the subscription. A background start runs StartWork in the worker and
        /// keeps any thrown exception as the result; a foreground start runs it on the calling
        /// thread and neither waits nor closes.
        /// </summary>
        public void StartJob(ProgressWorkerDelegate wkDelegate, bool startInBackground)
        {
            if (ClientCallBack != null)
                ClientCallBack.ProgressUpdate += ClientCallBack_ProgressUpdate;

            workDelegate = wkDelegate;

            // Timing starts here, so MinDisplayTime covers the whole run, including worker
            // startup.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            if (workDelegate == null)
                return;

            if (startInBackground)
            {
                _bgWorker.DoWork += (s, args) =>
                {
                    try
                    {
                        StartWork();
                    }
                    catch (Exception e)
                    {
                        // Stored as Result so the completion handler can tell a delegate failure
                        // apart from the worker's own Error.
                        args.Result = e;
                    }
                };
                _bgWorker.RunWorkerAsync();
                _bgWorker.RunWorkerCompleted += async (s, args) =>
                {
                    sw.Stop();
                    // Keeps the dialog up for at least MinDisplayTime: with 1 s set and 0.3 s
                    // elapsed, it waits 0.7 s before closing, while the dialog goes on rendering.
                    if (sw.Elapsed < MinDisplayTime)
                    {
                        await System.Threading.Tasks.Task.Delay(MinDisplayTime.Subtract(sw.Elapsed));
                    }
                    Finish();
                    // A caught exception arrives in Result with Error null; in every other case,
                    // the worker's Error is taken as it is.
                    if (args.Result is Exception && args.Error == null)
                        Error = args.Result as Exception;
                    else
                        Error = args.Error;
                };
            }
            else
            {
                StartWork();
            }

        }

        /// <summary>
        /// Runs the stored delegate, with this dialog as its IProgressContext, on whichever thread
        /// calls it: the constructor's, the plain thread or the worker's.
        /// </summary>
        private void StartWork()
        {
            //used for async via thread
            workDelegate.Invoke(this);
        }

        public void AutoIncrement()
        {
        }

        public void AutoIncrement(double interval)
        {
        }

        void OnProgressTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the internal worker with the caller's, so the cancel button then calls
        /// CancelAsync on that worker; the ref parameter is only read.
        /// </summary>
        public void CancelEnabled(ref BackgroundWorker bgWorker)
        {
            _bgWorker = bgWorker;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            canceled = true;
            // Disabling the button means cancellation is requested only once.
            this.CancelButton.IsEnabled = false;

            _bgWorker.CancelAsync(); 
        }

        public void UpdateProgress(double progress)
        {
            // BeginInvoke at Background priority lets any thread report progress without blocking;
            // the value is applied later on the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate {
                    Progress.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, progress);
                }), null);
        }

        public void UpdateStatus(string status)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate {
                    StatusText.SetValue(System.Windows.Controls.TextBlock.TextProperty, status);
                }), null);
        }

        public void UpdateMinimum(double minimum)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate
                {
                    Progress.SetValue(System.Windows.Controls.Primitives.RangeBase.MinimumProperty, minimum);
                }), null);
        }

        public void UpdateMaximum(double maximum)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate
                {
                    Progress.SetValue(System.Windows.Controls.Primitives.RangeBase.MaximumProperty, maximum);
                }), null);

            // Setting the maximum also stops the progress timer.
            progressTimer.IsEnabled = false;
            progressTimer.Stop();
        }

        public void UpdateIndeterminate(bool isIndeterminate)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate
                {
                    Progress.SetValue(ProgressBar.IsIndeterminateProperty, isIndeterminate);
                }), null);
        }

        public bool IsCancellingEnabled
        {
            // Reads IsVisible, so it returns false while the window isn't shown, even when the
            // panel's Visibility is Visible.
            get { return cancelPanel.IsVisible; }
            set
            {
                cancelPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Unlike the Update methods, this sets the controls directly, so it must be called on the
        /// UI thread.
        /// </summary>
        public void SetMax()
        {
            progressTimer.Stop();
            Progress.Value = Progress.Maximum;
            CancelButton.IsEnabled = false;
        }

        public void Finish()
        {
            // Posts Close to the dispatcher so Finish can be called from the worker or any thread;
            // it returns before the window actually closes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback(delegate { Close(); }), null);

        }
    }
}
