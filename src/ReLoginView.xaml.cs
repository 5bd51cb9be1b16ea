namespace Infusion.SyneLin
{
    using Cinch;

    /// <summary>
    /// The sign-in popup shown when the session has timed out; it closes when its StartupViewModel
    /// has signed the user in.
    /// </summary>
    [PopupNameToViewLookupKeyMetadata("Security.ReLoginView", typeof(ReLoginView))]
    public partial class ReLoginView : InfWindowBase
    {
        public ReLoginView()
        {
            this.InitializeComponent();
        }
    }
}
