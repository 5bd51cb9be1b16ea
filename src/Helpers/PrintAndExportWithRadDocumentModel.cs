/*
 * Prints a grid by exporting it to CSV in memory, reading that CSV back into rows of strings, and
 * laying the rows out as a bordered table in a flow document. The document is then sized to the
 * chosen printer's printable area. Nothing is built or printed if the user cancels the dialog.
 */
namespace Infusion.SyneLin.Helpers
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Prints a grid as a document: a table of its visible columns and rows as its export writes
    /// them (so ElementExporting handlers apply), headers in bold, paged to the printer's paper.
    /// </summary>
    public class PrintAndExportWithRadDocumentModel
    {
        /// <summary>Prints after the user confirms the print dialog.</summary>
        public void Print(GridViewDataControl grid)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            FlowDocument document = CreateDocument(grid);
            document.PageWidth = dialog.PrintableAreaWidth;
            document.PageHeight = dialog.PrintableAreaHeight;
            // Setting the column width to the full page width keeps the flow document from
            // splitting each page into several text columns.
            document.ColumnWidth = dialog.PrintableAreaWidth;
            document.PagePadding = new Thickness(40);
            dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "Infusion");
        }

        private static FlowDocument CreateDocument(GridViewDataControl grid)
        {
            List<List<string>> rows;
            using (var stream = new MemoryStream())
            {
                grid.Export(stream, new GridViewExportOptions { Format = ExportFormat.Csv, ShowColumnHeaders = true });
                // Writing the export leaves the stream positioned at its end, so it is rewound
                // before reading.
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                {
                    rows = ReadCsv(reader.ReadToEnd());
                }
            }

            var body = new TableRowGroup();
            for (int i = 0; i < rows.Count; i++)
            {
                var row = new TableRow();
                // The export is asked for column headers, so the first row is the header row and
                // is set in bold.
                if (i == 0)
                {
                    row.FontWeight = FontWeights.Bold;
                }

                foreach (string value in rows[i])
                {
                    // Each value becomes its own cell with a thin grey border, and a row has as
                    // many cells as its CSV line had fields.
                    row.Cells.Add(new TableCell(new Paragraph(new Run(value))) { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5), Padding = new Thickness(2) });
                }

                body.Rows.Add(row);
            }

            var table = new Table { CellSpacing = 0 };
            table.RowGroups.Add(body);
            return new FlowDocument(table) { FontFamily = new FontFamily("Segoe UI"), FontSize = 10 };
        }

        /// <summary>The fields of each line of a CSV text (quoted fields may hold commas, quotes as "" and line breaks).</summary>
        private static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            // For example, the line a,"b,""c""" followed by CR LF gives the fields a and b,"c".
            // The quoted comma is kept, each doubled quote becomes one quote, the closing quote
            // ends quoting, and the CR is dropped.
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',' || c == '\n')
                {
                    // An unquoted comma or line feed ends the field, and a line feed also ends the
                    // row. A line feed inside quotes stays in the field.
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else if (c != '\r')
                {
                    field.Append(c);
                }
            }

            return rows;
        }
    }
}
