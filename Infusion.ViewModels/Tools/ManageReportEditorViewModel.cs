/*
 * Lists the report layouts, loads the parameters of whichever one is chosen, and opens the chosen
 * layout in a modal designer popup. The popup's view model gets the same layout object, so a
 * layout saved there also shows in Reports without reloading.
 */
namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Cinch;
    using Infusion.DataObjects.Reporting;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The report layouts: the parameters of the one chosen, and its layout opened in the designer popup.</summary>
    [ExportViewModel("ManageReportEditorViewModel")]
    public class ManageReportEditorViewModel : InfViewModelBase
    {
        private DOReportLayout selectedReport;
        /// <summary>
        /// Starts empty so the parameter list has an empty list to bind to before any report is
        /// chosen.
        /// </summary>
        private List<DOParameterBase> parameters = new List<DOParameterBase>();

        public ManageReportEditorViewModel()
        {
            DisplayName = "Report layouts";
            Reports = new ObservableCollection<DOReportLayout>(Server.GetReportLayouts());
            EditReportCommand = new SimpleCommand<object, object>(x => SelectedReport != null, x => EditReport());
        }

        public ObservableCollection<DOReportLayout> Reports { get; private set; }

        /// <summary>The report chosen; choosing one loads its parameters.</summary>
        public DOReportLayout SelectedReport
        {
            get { return selectedReport; }
            set
            {
                selectedReport = value;
                NotifyPropertyChanged("SelectedReport");
                // Each choice asks the server again; clearing the choice gives an empty list
                // instead of a call with no report.
                Parameters = value == null ? new List<DOParameterBase>() : Server.GetReportParameters(value.ReportId);
            }
        }

        public List<DOParameterBase> Parameters
        {
            get { return parameters; }
            private set
            {
                parameters = value;
                NotifyPropertyChanged("Parameters");
            }
        }

        /// <summary>Opens the chosen report's layout in the designer popup.</summary>
        public SimpleCommand<object, object> EditReportCommand { get; private set; }

        private void EditReport()
        {
            // The editor is made through the view model locator. Setting its Report fills its
            // layout stream before the dialog shows it.
            var editor = (ReportEditorViewModel)ViewModelRepository.Instance.Resolver.CreateViewModel("ReportEditorViewModel");
            editor.Report = SelectedReport;
            _uiVisualizerService.ShowDialog("Common.ReportEditorView", editor);
        }
    }
}
