/*
 * Hosts a WinForms report designer, with its toolbox and report explorer, inside a WPF popup
 * window. The designer's File menu is rebuilt so that Save and Exit act on this window, and the
 * toolstrips are laid out in three rows. A report layout moves through the view model's ReportMS
 * stream. It is loaded into the designer when a DataContext is set, and on save it is written to a
 * fresh stream before the view model's save command runs. The designer's dirty flag, cleared after
 * loading, decides whether saving happens at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Drawing.Design;
using System.Windows.Controls;
using Cinch;
using Infusion.ViewModels;


namespace Infusion.SyneLin
{
     [PopupNameToViewLookupKeyMetadataAttribute("Common.ReportEditorView",
          typeof(ReportEditorView))]
    public partial class ReportEditorView : InfWindowBase
    {
        /// <summary>
        /// Designer and explorer come from the hosted ReportEditorWF control, so this window drives
        /// them directly.
        /// </summary>
        DataDynamics.ActiveReports.Design.Designer arDesigner;
        DataDynamics.ActiveReports.Design.ReportExplorer arReportExplorer;
        ReportEditorViewModel vm;

        public ReportEditorView()
        {
            InitializeComponent();
            //Grab an instance of our winform objects...
            arDesigner = ReportEditorWF.arDesigner;
            arReportExplorer = ReportEditorWF.arReportExplorer;
            //Register to listen for events from WF report editor.
            Mediator.Instance.Register(this);
            arDesigner.EnablePreview = false;
            //attach the toolbox and the report explorer to the designer.
            arDesigner.Toolbox = ReportEditorWF.arToolbox;
            arReportExplorer.ReportDesigner = ReportEditorWF.arDesigner;
            //Setup the buttons we want
            var fileMenu = arDesigner.CreateToolStrips(DataDynamics.ActiveReports.Design.DesignerToolStrips.Menu)[0];
            var saveMenu = (System.Windows.Forms.ToolStripDropDownItem)fileMenu.Items[0];
            //get image.
            var img = saveMenu.DropDownItems[2].Image;

            saveMenu.DropDownItems.Remove(saveMenu.DropDownItems[0]);//save
            saveMenu.DropDownItems.Insert(0, new System.Windows.Forms.ToolStripMenuItem("&Save", img, SaveReport_Click));

            // Indexes shift after each removal: with the new Save at 0, these three removals drop
            // the original items at positions 1, 2 and 4. That leaves original item 3 right after
            // Save, and Exit is then appended at the end.
            saveMenu.DropDownItems.Remove(saveMenu.DropDownItems[1]);//save as
            saveMenu.DropDownItems.Remove(saveMenu.DropDownItems[1]);//seperator
            saveMenu.DropDownItems.Remove(saveMenu.DropDownItems[2]);//exit
            saveMenu.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem("E&xit", null, (s, e) => { Close(); }));

            // Row 0 gets the rebuilt menu, row 1 the edit, undo and zoom strips, and row 2 the
            // format and layout strips.
            AppendToolStrips(0, new[] { fileMenu });
            AppendToolStrips(1, arDesigner.CreateToolStrips(
                    DataDynamics.ActiveReports.Design.DesignerToolStrips.Edit,
                    DataDynamics.ActiveReports.Design.DesignerToolStrips.Undo,
                    DataDynamics.ActiveReports.Design.DesignerToolStrips.Zoom));
            AppendToolStrips(2, arDesigner.CreateToolStrips(
                    DataDynamics.ActiveReports.Design.DesignerToolStrips.Format,
                    DataDynamics.ActiveReports.Design.DesignerToolStrips.Layout));

            LoadTools(ReportEditorWF.arToolbox);

            ReportEditorWF.arToolbox.SelectedCategory = "ActiveReports 6";
            DataContextChanged += new DependencyPropertyChangedEventHandler(ReportViewerView_DataContextChanged);
            Closing += new System.ComponentModel.CancelEventHandler(ReportEditorView_Closing);
        }

        /// <summary>
        /// Offers a save only when there are unsaved edits; e.Cancel is never set, so answering No
        /// closes without writing the layout back.
        /// </summary>
        private void ReportEditorView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (arDesigner.Report.IsDirty)
            {
                //Prompts user to save.
                CustomDialogResults result = InfViewModelBase._messageBoxService.ShowYesNo(String.Format("There are changes which have not been saved.{0}Save now?", Environment.NewLine), CustomDialogIcons.Question);
                if (result == CustomDialogResults.Yes)
                {
                    SaveReport();
                }
            }
        }

        /// <summary>
        /// Saves only when the designer reports changes, then closes the popup through the view
        /// model either way.
        /// </summary>
        private void SaveReport_Click(object sender, EventArgs e)
        {
            {
                if (arDesigner.Report.IsDirty)
                    SaveReport();
                //Close window
                vm.CloseActivePopUpCommand.Execute(true);
            }

        }

        /// <summary>
        /// The old stream is flushed and closed and a new MemoryStream receives the designer's
        /// layout. Only after that does SaveReportCommand run, so vm.ReportMS already holds the
        /// fresh layout when the command executes.
        /// </summary>
        private void SaveReport()
        {
            //First flush and close current stream.
            vm.ReportMS.Flush();
            vm.ReportMS.Close();
            vm.ReportMS = new MemoryStream();
            arDesigner.SaveReport(vm.ReportMS);
            vm.SaveReportCommand.Execute(true);
        }

        /// <summary>
        /// Clearing IsDirty after loading means the closing prompt and Save react only to edits
        /// made after the load.
        /// </summary>
        private void ReportViewerView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                vm = DataContext as ReportEditorViewModel;
                arDesigner.LoadReport(vm.ReportMS);
                //Set to false so we can see changes.
                arDesigner.Report.IsDirty = false;
            }
        }

        private void AppendToolStrips(int row, IList<System.Windows.Forms.ToolStrip> toolStrips)
        {
            System.Windows.Forms.ToolStripPanel panel = ReportEditorWF.toolStripContainer1.TopToolStripPanel;

            for (int i = toolStrips.Count - 1; i >= 0; --i)
                panel.Join(toolStrips[i], row);
        }

        /// <summary>
        /// Adds eight data-access types to the designer toolbox under a "Data" category: DataSet,
        /// DataView, and OleDb, Odbc and SqlClient connections and adapters.
        /// </summary>
        private static void LoadTools(IToolboxService toolbox)
        {

            Type[] tools = new Type[] { 
					typeof(System.Data.DataSet),
					typeof(System.Data.DataView),
					typeof(System.Data.OleDb.OleDbConnection),
					typeof(System.Data.OleDb.OleDbDataAdapter),
					typeof(System.Data.Odbc.OdbcConnection),
					typeof(System.Data.Odbc.OdbcDataAdapter),
					typeof(System.Data.SqlClient.SqlConnection),
					typeof(System.Data.SqlClient.SqlDataAdapter) };

            for (int i = 0; i < tools.Length; ++i)
            {
                Type type = tools[i];
                toolbox.AddToolboxItem(new System.Drawing.Design.ToolboxItem(type), "Data");
            }
        }

        [MediatorMessageSink("LoadReport")]
        public void LoadReport(MemoryStream ms)
        {
            Console.WriteLine("");
        }

    }
}
