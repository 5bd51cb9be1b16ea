// Stand-in for the DataDynamics ActiveReports report designer (DataDynamics.ActiveReports.Design):
// a plain WinForms editor of a report layout's text. It loads and saves the layout through streams,
// keeps the report's dirty flag (set by an edit, cleared by a load or a save), and makes the tool
// strips that the client arranges: a File menu (New, Open, Save, separator, Exit; its items do
// nothing, as the client puts its own Save and Exit in their place) and plain Edit, Undo, Zoom,
// Format and Layout strips.
namespace DataDynamics.ActiveReports.Design
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public enum DesignerToolStrips
    {
        Menu,
        Edit,
        Undo,
        Zoom,
        Format,
        Layout
    }

    /// <summary>The report being designed.</summary>
    public sealed class ReportLayout
    {
        internal ReportLayout()
        {
        }

        public bool IsDirty { get; set; }
    }

    public class Designer : UserControl
    {
        private readonly TextBox editor = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, WordWrap = false };
        private readonly ReportLayout report = new ReportLayout();
        private bool loading;

        public Designer()
        {
            Controls.Add(editor);
            editor.TextChanged += (s, e) => report.IsDirty |= !loading;
        }

        public bool EnablePreview { get; set; }

        public Toolbox.Toolbox Toolbox { get; set; }

        public ReportLayout Report
        {
            get { return report; }
        }

        public void LoadReport(Stream stream)
        {
            stream.Position = 0;
            loading = true;
            editor.Text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            loading = false;
            report.IsDirty = false;
        }

        public void SaveReport(Stream stream)
        {
            byte[] layout = Encoding.UTF8.GetBytes(editor.Text);
            stream.Write(layout, 0, layout.Length);
            stream.Flush();
            stream.Position = 0;
            report.IsDirty = false;
        }

        public ToolStrip[] CreateToolStrips(params DesignerToolStrips[] toolStrips)
        {
            var strips = new List<ToolStrip>();
            foreach (DesignerToolStrips kind in toolStrips)
            {
                strips.Add(kind == DesignerToolStrips.Menu ? CreateMenu() : CreateStrip(kind));
            }

            return strips.ToArray();
        }

        private ToolStrip CreateMenu()
        {
            var file = new ToolStripMenuItem("&File");
            var saveImage = new Bitmap(16, 16);
            file.DropDownItems.Add(new ToolStripMenuItem("&New"));
            file.DropDownItems.Add(new ToolStripMenuItem("&Open..."));
            file.DropDownItems.Add(new ToolStripMenuItem("&Save...", saveImage));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit"));
            var menu = new MenuStrip();
            menu.Items.Add(file);
            return menu;
        }

        private ToolStrip CreateStrip(DesignerToolStrips kind)
        {
            var strip = new ToolStrip();
            if (kind == DesignerToolStrips.Edit)
            {
                strip.Items.Add(new ToolStripButton("Cut", null, (s, e) => editor.Cut()));
                strip.Items.Add(new ToolStripButton("Copy", null, (s, e) => editor.Copy()));
                strip.Items.Add(new ToolStripButton("Paste", null, (s, e) => editor.Paste()));
            }
            else if (kind == DesignerToolStrips.Undo)
            {
                strip.Items.Add(new ToolStripButton("Undo", null, (s, e) => editor.Undo()));
            }
            else
            {
                strip.Items.Add(new ToolStripLabel(kind.ToString()));
            }

            return strip;
        }
    }

    /// <summary>Holds the designer it is attached to; the stand-in shows nothing.</summary>
    public class ReportExplorer : UserControl
    {
        public Designer ReportDesigner { get; set; }
    }
}
