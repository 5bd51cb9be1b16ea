namespace Infusion.ViewModels
{
    using System;
    using System.ComponentModel;
    using Infusion.DataObjects;

    /// <summary>The progress sink handed to work that runs under the progress dialog.</summary>
    public interface IProgressContext
    {
        bool Canceled { get; }

        Exception Error { get; set; }

        ClientCallBack ClientCallBack { get; set; }

        bool IsCancellingEnabled { get; set; }

        void CancelEnabled(ref BackgroundWorker worker);

        void UpdateProgress(double value);

        void UpdateStatus(string status);

        void UpdateMinimum(double value);

        void UpdateMaximum(double value);

        void UpdateIndeterminate(bool isIndeterminate);

        void Finish();
    }
}
