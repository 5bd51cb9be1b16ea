namespace Infusion.ViewModels
{
    using System;

    /// <summary>The progress sink handed to work that runs under the progress dialog (see ProgressJob).</summary>
    public interface IProgressContext
    {
        /// <summary>What the work threw, once it has ended.</summary>
        Exception Error { get; set; }

        /// <summary>Whether the user has asked the work to stop; work that can stop reads it as it goes.</summary>
        bool Canceled { get; }

        void UpdateStatus(string status);

        void UpdateIndeterminate(bool isIndeterminate);
    }
}
