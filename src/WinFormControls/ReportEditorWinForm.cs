namespace Infusion.SyneLin.WinFormControls
{
    using System.Drawing;
    using System.Windows.Forms;
    using DataDynamics.ActiveReports.Design;
    using DataDynamics.ActiveReports.Design.Toolbox;

    /// <summary>
    /// The WinForms surface of the report layout designer (ReportEditorView): the tool strips on
    /// top, the designer, and beside it the report explorer above the toolbox.
    /// </summary>
    public class ReportEditorWinForm : UserControl
    {
        public readonly ToolStripContainer toolStripContainer1 = new ToolStripContainer { Dock = DockStyle.Fill };
        public readonly Designer arDesigner = new Designer { Dock = DockStyle.Fill };
        public readonly ReportExplorer arReportExplorer = new ReportExplorer { Dock = DockStyle.Fill };
        public readonly Toolbox arToolbox = new Toolbox { Dock = DockStyle.Fill };

        public ReportEditorWinForm()
        {
            var side = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            side.Panel1.Controls.Add(arReportExplorer);
            side.Panel2.Controls.Add(arToolbox);

            // The side panel keeps the width it starts with (about 220 pixels) as the window resizes.
            var main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel2, Size = new Size(800, 600), SplitterDistance = 576 };
            main.Panel1.Controls.Add(arDesigner);
            main.Panel2.Controls.Add(side);

            toolStripContainer1.ContentPanel.Controls.Add(main);
            Controls.Add(toolStripContainer1);
        }
    }
}
