namespace Infusion.ViewModels
{
    using System.IO;
    using Cinch;
    using Infusion.DataObjects.Reporting;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The designer popup's report: its layout as a stream for the designer, saved back to the server.</summary>
    [ExportViewModel("ReportEditorViewModel")]
    public class ReportEditorViewModel : InfViewModelBase
    {
        private DOReportLayout report;

        public ReportEditorViewModel()
        {
            SaveReportCommand = new SimpleCommand<object, bool>(x => SaveReport());
        }

        /// <summary>The report edited; setting it puts its layout in ReportMS.</summary>
        public DOReportLayout Report
        {
            get { return report; }
            set
            {
                report = value;
                ReportMS = new MemoryStream(value.Layout);
            }
        }

        /// <summary>The layout the designer loads, and the stream it saves into.</summary>
        public MemoryStream ReportMS { get; set; }

        /// <summary>Stores the layout in ReportMS as the report's.</summary>
        public SimpleCommand<object, bool> SaveReportCommand { get; private set; }

        private void SaveReport()
        {
            // ToArray reads the whole stream, closed or not.
            byte[] layout = ReportMS.ToArray();
            Server.SaveReportLayout(Report.ReportId, layout);
            Report.Layout = layout;
        }
    }
}
