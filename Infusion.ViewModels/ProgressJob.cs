namespace Infusion.ViewModels
{
    using System;
    using Infusion.DataObjects;

    /// <summary>
    /// Work that a view model runs under the progress dialog: it opens popup
    /// "Common.ProgressDialog" with the job as state; the dialog runs Work in the background,
    /// handing itself in as the IProgressContext, and shows the messages of ClientCallBack. It
    /// offers Cancel when CanCancel is set.
    /// </summary>
    public class ProgressJob
    {
        public ProgressJob(Action<IProgressContext> work, ClientCallBack clientCallBack, bool canCancel)
        {
            Work = work;
            ClientCallBack = clientCallBack;
            CanCancel = canCancel;
        }

        public Action<IProgressContext> Work { get; private set; }

        public ClientCallBack ClientCallBack { get; private set; }

        public bool CanCancel { get; private set; }
    }
}
