namespace Infusion.ViewModels
{
    using System;

    /// <summary>The progress sink handed to work that runs under the progress dialog (see ProgressJob).</summary>
    public interface IProgressContext
    {
        /// <summary>What the work threw, once it has ended.</summary>
        Exception Error { get; set; }

        void UpdateStatus(string status);

        void UpdateIndeterminate(bool isIndeterminate);
    }
}
