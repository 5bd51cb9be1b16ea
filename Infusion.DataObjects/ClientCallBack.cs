namespace Infusion.DataObjects
{
    using System;

    /// <summary>Carries the server's progress messages for a long job back to the client.</summary>
    public class ClientCallBack
    {
        public event EventHandler<CallBackMessageEventArgs> ProgressUpdate;

        /// <summary>Called by the server as its job goes on.</summary>
        public void ReportProgress(string message)
        {
            EventHandler<CallBackMessageEventArgs> handler = ProgressUpdate;
            if (handler != null)
            {
                handler(this, new CallBackMessageEventArgs(message));
            }
        }

        public class CallBackMessageEventArgs : EventArgs
        {
            public CallBackMessageEventArgs(string message)
            {
                Message = message;
            }

            public string Message { get; private set; }
        }
    }
}
