namespace Infusion.ViewModels.ViewModels.Setup.System
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The system setup screen, where the document numbers are set up.</summary>
    [ExportViewModel("SystemMainViewModel")]
    public class SystemMainViewModel : InfViewModelBase
    {
        public SystemMainViewModel()
        {
            DisplayName = "System setup";
        }
    }
}
