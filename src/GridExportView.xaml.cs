/*
 * A drop-down of export and print commands for a Telerik grid view that it receives as its
 * DataContext. A menu click is routed by the item's header text to one of two paths. A file export
 * asks for a file name through the save-file service, writes the grid in the chosen format and
 * then opens the result. Printing goes through a print model instead. During a file export a
 * temporary handler swaps TextBlock cell values for their text. Three dependency properties
 * control which items are visible, and the separator between the export and print groups shows
 * only when both groups do.
 */
namespace Infusion.SyneLin
{
	using System;
    using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media.Animation;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Data;
	using Infusion.SyneLin.Helpers;
	using MEFedMVVM.ViewModelLocator;
	using Cinch;
	using Infusion.SyneLin.ValueConverters;
    using Telerik.Windows.Controls.GridView;
    using System.ComponentModel;
    using System.Diagnostics;

    /// <summary>
	/// Interaction logic for GridExportView.xaml
	/// </summary>
	public partial class GridExportView : InfUserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// The grid that exports and prints act on; it is set only when the DataContext becomes a
		/// GridViewDataControl.
		/// </summary>
		GridViewDataControl grid;
		/// <summary>
		/// Resolved once from the MEF container in the constructor; its FileName and Filter are
		/// overwritten before every export.
		/// </summary>
		ISaveFileService _saveFileService;
        /// <summary>
        /// Stored by the ShowSeparator setter; the getter does not read it.
        /// </summary>
        bool _showSeparator;

		public GridExportView()
		{
			this.InitializeComponent();

			this.DataContextChanged += GridExportView_DataContextChanged;
			this._saveFileService =
				ViewModelRepository.Instance.Resolver.Container.GetExport<ISaveFileService>().Value;

            var converter = new FileToIconConverter();
            Image icon = new Image();
            // Looks up a 16-pixel image for a sample name ending in .xls; ex1 and ex3 share that
            // source, and ex2 gets the .doc one below.
            icon.Source = converter.GetImage("dummy.xls", 16);
            this.ex1.Icon = icon;
            // An element shows in one place only, so the second item gets an image of its own.
            this.ex3.Icon = new Image { Source = icon.Source };

            // A fresh Image is needed here because the first one is already the icon of ex1.
            icon = new Image();
            icon.Source = converter.GetImage("dummy.doc", 16);
            this.ex2.Icon = icon;
		}

		void GridExportView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Any other DataContext, including null, leaves the previously captured grid in place.
			if (e.NewValue is GridViewDataControl)
			{
				this.grid = e.NewValue as GridViewDataControl;
			}
		}

		private void RadGridView1_ElementExporting(object sender, GridViewElementExportingEventArgs e)
		{
			// Header rows, header cells and data cells are exported in 20-point bold.
			if (e.Element == ExportElement.HeaderRow || e.Element == ExportElement.HeaderCell ||
				e.Element == ExportElement.Cell)
			{
				e.FontSize = 20;
				e.FontWeight = FontWeights.Bold;
			}
			else if (e.Element == ExportElement.GroupFooterCell)
			{
				GridViewDataColumn column = e.Context as GridViewDataColumn;
				QueryableCollectionViewGroup group = e.Value as QueryableCollectionViewGroup;
				// A group footer value is replaced only when the context is a data column with at
				// least one aggregate function and the value is a group; anything else is exported
				// unchanged.
				if (column != null && group != null && column.AggregateFunctions.Count() > 0)
				{
					e.Value = this.GetAggregates(group, column);
				}
			}
		}

        /// <summary>
        /// Collects the group's formatted results whose function name matches one of the column's
        /// aggregate functions, in the column's function order, and joins them with commas. For
        /// example, functions Sum and Count with group results Sum "150" and Count "3" give
        /// "150,3". Results with a null formatted value are skipped.
        /// </summary>
        private string GetAggregates(QueryableCollectionViewGroup group, GridViewDataColumn column)
        {
            List<string> list = new List<string>();

            foreach (AggregateFunction aggregateFunction in column.AggregateFunctions)
            {
                foreach (AggregateResult aggregateResult in group.AggregateResults)
                {
                    if (aggregateFunction.FunctionName == aggregateResult.FunctionName)
                    {
                        if (aggregateResult.FormattedValue != null)
                            list.Add(aggregateResult.FormattedValue.ToString());
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }


        private void RadContextMenu_ItemClick(object sender, RoutedEventArgs e)
        {
        }


        private void RadContextMenu_ItemClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            string extension = "";
            ExportFormat format = ExportFormat.Html;

            // The header text of the clicked item decides the action; it is compared upper-cased,
            // so "Excel" and "EXCEL" both match, but the text as written names the file type in
            // the filter.
            string exporttType = ((e.Source as RadMenuItem).Header).ToString();

            // Closes the drop-down before the save dialog or printing starts.
            RadDropDownButton parent = (sender as RadContextMenu).ParentOfType<RadDropDownButton>();
            parent.IsOpen = false;

            switch (exporttType.ToUpper())
            {
                // Excel and Word exports both write HTML and differ only in the file extension.
                case "EXCEL":
                    extension = "xls";
                    format = ExportFormat.Html;
                    ExportToFile(extension, format, exporttType);
                    break;
                case "EXCELML":
                    extension = "xml";
                    format = ExportFormat.ExcelML;
                    ExportToFile(extension, format, exporttType);
                    break;
                case "WORD":
                    extension = "doc";
                    format = ExportFormat.Html;
                    ExportToFile(extension, format, exporttType);
                    break;
                case "CSV":
                    extension = "csv";
                    format = ExportFormat.Csv;
                    ExportToFile(extension, format, exporttType);
                    break;
                case "PRINT":
                    Print();
                    break;
                // Headers other than the five listed do nothing.
                default:
                    break;
            }
        }


        

        /// <summary>
        /// Builds a file name, shows the save dialog, exports the grid to the chosen path and opens
        /// the written file; cancelling the dialog returns without writing anything.
        /// </summary>
        private void ExportToFile(string extension, ExportFormat format, string exportType)
		{
			this._saveFileService.FileName = this.DefaultFilename;
            // Spaces become hyphens and slashes are removed, so "Sales Q1/Q2" becomes
            // "Sales-Q1Q2".
            this._saveFileService.FileName = this._saveFileService.FileName.Replace(" ", "-").Replace("/", "");
			// An empty or blank default name falls back to "MyExport".
			if (String.IsNullOrWhiteSpace(this._saveFileService.FileName))
			{
				this._saveFileService.FileName = "MyExport";
			}
			// For extension "csv" and header "CSV" this gives "CSV files (*.csv)|*.csv".
			this._saveFileService.Filter = String.Format("{1} files (*.{0})|*.{0}", extension, exportType);

			try
			{
				// Show save file dialog box
				bool? result = this._saveFileService.ShowDialog(null);

				// Process save file dialog box results
				if (!result.GetValueOrDefault() || result == false)
					return;

				// Removing first keeps the handler attached only once, even if an earlier export
				// stopped before it was detached.
				this.grid.ElementExporting -= this.grid_ElementExporting;
				this.grid.ElementExporting += this.grid_ElementExporting;
				using (Stream stream = new FileStream(this._saveFileService.FileName, FileMode.Create))
				{
						// Column headers are written; column footers and group footers are not.
						GridViewExportOptions options = new GridViewExportOptions();
						options.Format = format;
						options.ShowColumnFooters = false;
						options.ShowColumnHeaders = true;
						options.ShowGroupFooters = false;

						this.grid.Export(stream, options);

				}
				// Detached again so the TextBlock conversion applies only to exports started here.
				this.grid.ElementExporting -= this.grid_ElementExporting;

				// The file is opened with the application the system associates with its
				// extension; a failure here only shows a message and leaves the written file in
				// place.
				try
				{
					// Open file
					Process.Start(this._saveFileService.FileName);
				}
				catch (Exception)
				{
					_messageBoxService.ShowError(String.Format("There was a problem trying to run the exported file." + Environment.NewLine +
						"Please ensure there is an application installed to run the file."));
				}
			}
			catch (IOException ex)
			{
				// I/O failures while writing, such as a file held open by another program, are
				// reported to the user; any other exception is rethrown.
				_messageBoxService.ShowError(ex.Message);
			}
			catch (Exception)
			{
				throw;
			}
		}

		void grid_ElementExporting(object sender, GridViewElementExportingEventArgs e)
		{
			// Only values whose type is exactly TextBlock are converted, so the export gets the
			// block's text rather than the element; subclasses pass through unchanged.
			if (e.Value != null && e.Value.GetType() == typeof(TextBlock))
			{
				e.Value = (e.Value as TextBlock).Text;
			}
		}

		#region Print
		void Print()
		{
			// A new print model is created for each print and given the current grid.
			var _printModel = new PrintAndExportWithRadDocumentModel();
			_printModel.Print(this.grid);
		}
        #endregion


        public bool ShowSeparator
        {
            get
            {
                // True only when the print item and the export items are both shown, since the
                // separator sits between them.
                if (ShowPrint && ShowExports)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (this._showSeparator == value)
                {
                    return;
                }
                this._showSeparator = value;
                this.OnPropertyChanged("ShowSeparator");
            }
        }


        public static readonly DependencyProperty ShowExportsProperty =
            DependencyProperty.Register("ShowExports", typeof(Boolean), typeof(GridExportView), new UIPropertyMetadata(true, IsShowExportsChanged));

        /// <summary>
        /// Runs after the new value is stored, so ShowSeparator already sees it; each of the three
        /// export items takes its visibility from the new value, then the separator is recomputed
        /// from both properties.
        /// </summary>
        private static void IsShowExportsChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            GridExportView userControl = property as GridExportView;
            var converter = new BoolToVisibilityConverter();

            userControl.ex1.Visibility = (Visibility)converter.Convert((bool)args.NewValue, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);
            userControl.ex2.Visibility = (Visibility)converter.Convert((bool)args.NewValue, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);
            userControl.ex3.Visibility = (Visibility)converter.Convert((bool)args.NewValue, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);

            userControl.separator.Visibility = (Visibility)converter.Convert(userControl.ShowSeparator, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);
        }

        public bool ShowExports
        {
            get { return (Boolean)GetValue(ShowExportsProperty); }
            set { SetValue(ShowExportsProperty, value); }
        }


        public static readonly DependencyProperty ShowPrintProperty =
            DependencyProperty.Register("ShowPrint", typeof(object), typeof(GridExportView), new UIPropertyMetadata(true, IsShowPrintChanged));

        /// <summary>
        /// Raises a change for ShowSeparator so bindings to it re-read, then sets the print item's
        /// and the separator's visibility the same way the exports callback does.
        /// </summary>
        private static void IsShowPrintChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            GridExportView userControl = property as GridExportView;
            userControl.OnPropertyChanged("ShowSeparator");
            var converter = new BoolToVisibilityConverter();

            userControl.print.Visibility = (Visibility)converter.Convert((bool)args.NewValue, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);
            userControl.separator.Visibility = (Visibility)converter.Convert(userControl.ShowSeparator, typeof(bool), true, System.Threading.Thread.CurrentThread.CurrentCulture);
        }

        public bool ShowPrint
        {
            get { return (bool)GetValue(ShowPrintProperty); }
            set { SetValue(ShowPrintProperty, value); }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there is at least one subscriber.
        /// </summary>
        protected virtual void OnPropertyChanged(string strPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        #endregion


        #region DefaultFilename
        /// <summary>
        /// The name proposed in the save dialog, backed by TextProperty; its empty default makes
        /// exports fall back to "MyExport" until a value is set.
        /// </summary>
        public string DefaultFilename
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("DefaultFilename", typeof(string), typeof(GridExportView), new UIPropertyMetadata(string.Empty));
        #endregion
    }
}
