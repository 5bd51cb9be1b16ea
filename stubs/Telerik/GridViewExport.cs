// Stand-in for the Telerik RadControls for WPF grid export: GridViewDataControl.Export writes the visible columns
// of the rows shown as CSV, an HTML table or Excel XML (SpreadsheetML), raising ElementExporting per element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Data;
using static System.FormattableString;

namespace Telerik.Windows.Controls.GridView
{
    public abstract partial class GridViewDataControl
    {
        /// <summary>Raised for each element Export writes; a handler may change its Value and font.</summary>
        public event EventHandler<GridViewElementExportingEventArgs> ElementExporting;

        /// <summary>
        /// This stub's Export never reads ShowGroupFooters and raises no GroupFooterCell element,
        /// unlike Telerik, which writes group footer rows when that option is set.
        /// </summary>
        public void Export(Stream stream, GridViewExportOptions options)
        {
            List<GridViewColumn> columns = base.Columns.OfType<GridViewColumn>().Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
            List<List<GridViewElementExportingEventArgs>> table = new List<List<GridViewElementExportingEventArgs>>();
            if (options.ShowColumnHeaders)
            {
                GridViewElementExportingEventArgs headerRow = Exporting(ExportElement.HeaderRow, null, this, null);
                table.Add(columns.Select(c => Exporting(ExportElement.HeaderCell, c.Header, c, headerRow)).ToList());
            }

            foreach (object item in Items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder))
            {
                table.Add(columns.Select(c => Exporting(ExportElement.Cell, Eval(c.ValueBinding, item), c, null)).ToList());
            }

            Func<GridViewElementExportingEventArgs, string> text = e => WebUtility.HtmlEncode(Convert.ToString(e.Value, CultureInfo.CurrentCulture));
            Func<GridViewElementExportingEventArgs, bool> bold = e => e.FontWeight.HasValue && e.FontWeight.Value.ToOpenTypeWeight() >= 600;
            Func<GridViewElementExportingEventArgs, string> font = e => (e.FontSize.HasValue ? Invariant($" ss:Size=\"{e.FontSize}\"") : string.Empty) + (bold(e) ? " ss:Bold=\"1\"" : string.Empty);
            List<string> fonts = table.SelectMany(r => r).Select(font).Distinct().ToList();
            using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                if (options.Format == ExportFormat.Csv)
                {
                    table.ForEach(row => writer.Write(string.Join(",", row.Select(e => Quote(Convert.ToString(e.Value, CultureInfo.CurrentCulture)))) + "\r\n"));
                }
                else if (options.Format == ExportFormat.Html)
                {
                    writer.Write("<table>");
                    for (int r = 0; r < table.Count; r++)
                    {
                        string tag = r == 0 && options.ShowColumnHeaders ? "th" : "td";
                        writer.Write("<tr>" + string.Concat(table[r].Select(e => "<" + tag + (e.FontSize.HasValue ? Invariant($" style=\"font-size:{e.FontSize}pt\"") : string.Empty) + ">" + (bold(e) ? "<b>" + text(e) + "</b>" : text(e)) + "</" + tag + ">")) + "</tr>");
                    }

                    writer.Write("</table>");
                }
                else
                {
                    writer.Write("<?xml version=\"1.0\"?><?mso-application progid=\"Excel.Sheet\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Styles>");
                    writer.Write(string.Concat(fonts.Select((f, i) => "<Style ss:ID=\"s" + i + "\"><Font" + f + "/></Style>")));
                    writer.Write("</Styles><Worksheet ss:Name=\"Sheet1\"><Table>");
                    foreach (var row in table)
                    {
                        writer.Write("<Row>" + string.Concat(row.Select(e =>
                        {
                            bool number = e.Value is double || e.Value is decimal || e.Value is int || e.Value is long || e.Value is float || e.Value is short;
                            return Invariant($"<Cell ss:StyleID=\"s{fonts.IndexOf(font(e))}\"><Data ss:Type=\"{(number ? "Number" : "String")}\">{(number ? Convert.ToString(e.Value, CultureInfo.InvariantCulture) : text(e))}</Data></Cell>");
                        })) + "</Row>");
                    }

                    writer.Write("</Table></Worksheet></Workbook>");
                }
            }
        }

        private static string Quote(string value) => value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";

        /// <summary>Raises ElementExporting; a cell takes the font of its row unless a handler set its own.</summary>
        private GridViewElementExportingEventArgs Exporting(ExportElement element, object value, object context, GridViewElementExportingEventArgs row)
        {
            GridViewElementExportingEventArgs e = new GridViewElementExportingEventArgs { Source = this, Element = element, Value = value, Context = context };
            ElementExporting?.Invoke(this, e);
            e.FontSize = e.FontSize ?? row?.FontSize;
            e.FontWeight = e.FontWeight ?? row?.FontWeight;
            return e;
        }
    }
}
