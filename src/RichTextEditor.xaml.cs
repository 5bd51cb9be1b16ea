/*
 * Hosts a RichTextBox named rtb whose document is kept in the RtfByteContent dependency property
 * as RTF bytes. Edits restart a one-second DispatcherTimer, and when it fires the whole document
 * is saved to RtfByteContent. An outside change to RtfByteContent loads the bytes back into the
 * editor. The textChanged flag and the unhooking of rtb_TextChanged stop a save from reloading and
 * a load from saving. Pasted or picked images go into the text as resizable inline elements, and
 * Convert and ConvertBack map FlowDocuments to and from XAML strings.
 */
namespace Infusion.SyneLin
{
    using Infusion.SyneLin.Helpers;
    using System;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml;

    /// <summary>
    /// Rich text editor implementation.
    /// </summary>
    public partial class RichTextEditor : InfUserControl
    {
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RichTextEditor), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Using a DependencyProperty as the backing store for RtfByteContent.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty RtfByteContentProperty =
            DependencyProperty.Register("RtfByteContent", typeof(byte[]), typeof(RichTextEditor), new UIPropertyMetadata(new byte[1], RtfByteContentChanged));

        /// <summary>
        /// Using a DependencyProperty as the backing store for IsReadOnly.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RichTextEditor), new UIPropertyMetadata(false, IsReadOnlyChanged));

        /// <summary>
        /// The text changed timer.
        /// </summary>
        private DispatcherTimer _textChangedTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1), IsEnabled = false };
        /// <summary>
        /// True only while the timer tick is saving, so that RtfByteContentChanged can tell the
        /// editor's own save from a value set from outside and skip reloading it.
        /// </summary>
        private bool textChanged = false;


        /// <summary>
        /// Static, so all editors share the cursor that was overridden when the mouse entered an
        /// image container; it is restored when the mouse leaves.
        /// </summary>
        private static Cursor oldCursor;

        /// <summary>
        /// Initializes a new instance of the RichTextEditor class.
        /// </summary>
        public RichTextEditor() 
        {
            this.InitializeComponent();
            // The tick performs the delayed save that rtb_TextChanged schedules.
            this._textChangedTimer.Tick += this._textChangedTimer_Tick;

            // Bound on rtb itself so that Paste is handled here before the RichTextBox's own
            // handling, letting clipboard images be inserted as Image elements.
            var pasteCmd = new CommandBinding(ApplicationCommands.Paste, OnPaste, OnCanExecutePaste);
            this.rtb.CommandBindings.Add(pasteCmd);
        }


        private static void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            var richTextBox = sender as RichTextBox;

            if (richTextBox == null)
            {
                return;
            }

            // Returns without setting Handled when the clipboard has no data object.
            var dataObject = Clipboard.GetDataObject();

            if (dataObject == null)
            {
                return;
            }

            if (Clipboard.ContainsImage())
            {
                // BeginChange and EndChange group the insertion into one change block, so the
                // image and the caret move form a single edit.
                richTextBox.BeginChange();
                var img = new Image();

                // The adorner layer can only be found once the image is loaded into the visual
                // tree, so the ResizingAdorner is attached in Loaded rather than here.
                img.Loaded += (o, args) =>
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(img);
                    if (layer != null)
                    {
                        layer.Add(new ResizingAdorner(img));
                    }
                };

                TextPointer position = richTextBox.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);

                BitmapSource img2 = Clipboard.GetImage();
                // The clipboard bitmap is converted to Bgr32 and shown 20 units wide; the user can
                // then resize it through the adorner.
                img.Source = new FormatConvertedBitmap(img2, PixelFormats.Bgr32, null, 0);
                img.Width = 20;
                var container = new InlineUIContainer(img, position);
                // Moves the caret past the new container so further typing follows the image.
                richTextBox.CaretPosition = container.ElementEnd;

                richTextBox.EndChange();
            }
            else
            {
                richTextBox.Paste();
            }

            // Marks the command handled so the default paste does not run as well.
            e.Handled = true;
        }

        private static void OnCanExecutePaste(object target, CanExecuteRoutedEventArgs args)
        {
            var richTextBox = target as RichTextBox;

            // Starts false so that a target that is not a RichTextBox can never paste; otherwise
            // pasting follows the box's IsEnabled.
            args.CanExecute = false;

            if (richTextBox != null)
            {
                args.CanExecute = richTextBox.IsEnabled;
            }
        }

        /// <summary>
        /// Text Changed Timer Tick
        /// </summary>
        /// <param name="sender"> sender object
        /// </param><param name="e"> Instance containing Event Data
        /// </param>
        private void _textChangedTimer_Tick(object sender, System.EventArgs e)
        {
            // Setting the flag before saving makes the RtfByteContent change that the save raises
            // skip the reload.
            this.textChanged = true;
            this.SaveRtfToBytes();
            this.textChanged = false;
            // Stopping leaves the timer idle until the next text change starts it again.
            this._textChangedTimer.Stop();
        }

        /// <summary>
        /// RTB Text Changed
        /// </summary>
        /// <param name="sender"> sender object
        /// </param><param name="e"> Instance containing Event Data
        /// </param>
        private void rtb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start resets the one-second countdown on each change, so a save
            // happens one second after the last edit: changes at 0.0, 0.5 and 0.9 seconds give a
            // single save at 1.9 seconds.
            this._textChangedTimer.IsEnabled = true;
            this._textChangedTimer.Stop();
            this._textChangedTimer.Start();
        }

        /// <summary>
        /// Gets or sets text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return GetValue(TextProperty) as string; }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Rtf Byte Content Changed.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="args">The args.</param>
        private static void RtfByteContentChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            RichTextEditor self = (RichTextEditor)property;

            // A save by the editor itself already matches the document, so only values set from
            // outside are loaded.
            if (!self.textChanged)
            {
                // Unhooked while loading so that replacing the document does not start the timer
                // and write the same content straight back.
                self.rtb.TextChanged -= self.rtb_TextChanged;
                self.RtfByteContent = (byte[])args.NewValue;
                self.LoadRtfFromBytes();
                self.rtb.TextChanged += self.rtb_TextChanged;
            }
        }

        /// <summary>
        /// Gets or sets RtfByteContent - The text.
        /// </summary>
        /// <value> returns Rtf Byte Content.
        /// </value>
        public byte[] RtfByteContent
        {
            get { return (byte[])GetValue(RtfByteContentProperty); }
            set { SetValue(RtfByteContentProperty, value); }
        }

        /// <summary>
        /// Is Read Only Changed.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="args">The args.</param>
        private static void IsReadOnlyChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            RichTextEditor self = (RichTextEditor)property;

            // When the value becomes false the editor takes focus so typing can start at once.
            if (args.NewValue != null)
            {
                self.rtb.IsReadOnly = (bool)args.NewValue;
                if (!self.rtb.IsReadOnly)
                {
                    self.rtb.Focus();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is read only.
        /// </summary>
        /// <value> value stating if the control is readonly.
        /// </value>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        private void Insert_ImageClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The open-file service is resolved from the MEF container behind the view-model
            // locator.
            Cinch.IOpenFileService dialog = MEFedMVVM.ViewModelLocator.ViewModelRepository.Instance.Resolver.Container.GetExport<Cinch.IOpenFileService>().Value;

            if (dialog != null)
            {
                dialog.FileName = string.Empty;
                dialog.Filter = @"Picture Files (*.jpg,*.jpeg,*.bmp,*.png)|*.jpg;*.jpeg;*.bmp;*.png";

                // Nothing is inserted unless the dialog returns true.
                if (dialog.ShowDialog(null) == true)
                {
                    this.rtb.BeginChange();
                    TextPointer position = this.rtb.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);
                    // The chosen path becomes a file Uri, and the BitmapImage is loaded from it.
                    var uri = new Uri(dialog.FileName);
            
                    var originalImg = new BitmapImage(uri);

                    var img = new Image();

                    img.Loaded += (o, args) =>
                                      {
                                          AdornerLayer layer = AdornerLayer.GetAdornerLayer(img);
                                          if (layer != null)
                                          {
                                              layer.Add(new ResizingAdorner(img));
                                          }
                                      };

                    img.Source = originalImg;
                    // Picked images start 40 units wide, and the adorner added in Loaded allows
                    // resizing.
                    img.Width = 40;

                    var container = new InlineUIContainer(img, position);
                    this.rtb.CaretPosition = container.ElementEnd;

                    this.rtb.EndChange();
                    this.rtb.Focus();
                }
            }
        }

        private void imageContainer_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                //Mouse has moved over the Grid
            {
                // The current override is kept so it can be put back when the mouse leaves; this
                // depends on each enter being followed by a leave.
                oldCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Arrow;

            }
            else //has left the grid
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        private void rtb_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Walks only the top-level paragraphs and their direct inlines, finding image
            // containers whose start lies inside the current selection.
            foreach (var block in this.rtb.Document.Blocks)
            {
                var para = block as Paragraph;

                if (para != null)
                {
                    foreach (var inline in para.Inlines)
                    {
                        var container = inline as InlineUIContainer;

                        if (container != null)
                        {
                            if (this.rtb.Selection.Contains(container.ContentStart))
                            {
                                if (container.Child is Image)
                                {
                                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(container.Child);
                                    // GetAdorners returns null when the element has none, so an
                                    // image gets a ResizingAdorner only once, however often it is
                                    // selected.
                                    if (layer != null && layer.GetAdorners(container.Child) == null)
                                    {
                                        layer.Add(new ResizingAdorner(container.Child));
                                    }
                                }

                                Console.WriteLine("YES");
                            }
                        }
                    }    
                }
            }
        }

        /// <summary>
        /// Parses a XAML string into a FlowDocument, giving null for a null or empty string, for
        /// markup that fails to parse, and for a root element that is not a FlowDocument.
        /// </summary>
        public FlowDocument Convert(string note)
        {
            if (string.IsNullOrEmpty(note))
            {
                return null;
            }
            try
            {
                using (var xmlReader = XmlReader.Create(new StringReader(note)))
                {
                    var document = XamlReader.Load(xmlReader) as FlowDocument;
                    return document;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Serializes a FlowDocument to a XAML string; a null document gives an empty string.
        /// </summary>
        public string ConvertBack(FlowDocument doc)
        {
            if (doc == null)
            {
                return string.Empty;
            }
            using (var s = new StringWriter())
            {
                XamlWriter.Save(doc, s);
                return s.ToString();
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With load set to false only the save branch runs, so the click writes the current
            // document into RtfByteContent.
            var load = false;

            if (!load)
            {
                this.SaveRtfToBytes();
            }

            if (load)
            {
                this.LoadRtfFromBytes();
            }
        }

        private void SaveRtfToBytes()
        {
            // The range covers the whole document, from ContentStart to ContentEnd, so all of the
            // content is saved as RTF.
            FlowDocument flow = this.rtb.Document;

            // save content to TextRange object 
            // NOTE: NOT A TEMPORALY THING, RTF FORMAT SAVED INTO TEXT RANGE
            var range = new TextRange(flow.ContentStart, flow.ContentEnd);
            // attach TextRange rtf to memory stream, hold to a byte
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                // Rewinds the stream after writing so that the reader starts at the first RTF
                // byte.
                stream.Position = 0;

                long tempLength = stream.Length;

                using (var br = new BinaryReader(stream, Encoding.Unicode))
                {
                    // ReadBytes copies the raw bytes, and the Encoding passed to BinaryReader
                    // plays no part here. Setting the property raises RtfByteContentChanged.
                    this.RtfByteContent = br.ReadBytes((int)tempLength);
                }
            }
        }

        private void LoadRtfFromBytes()
        {
            // No content (a new text) empties the editor.
            if (this.RtfByteContent == null || this.RtfByteContent.Length == 0)
            {
                // A null or empty array clears the document instead of parsing, so a new record
                // starts with a blank editor.
                this.rtb.Document.Blocks.Clear();
                return;
            }

            // create stream
            using (var stream = new MemoryStream())
            {
                // BinaryWriter.Write(byte[]) writes the bytes as they are, with no length prefix,
                // so the stream holds exactly the stored RTF.
                using (var bw = new BinaryWriter(stream, Encoding.Unicode))
                {
                    // write values to stream; stream will contain Rtf content in bytes 
                    bw.Write(this.RtfByteContent);
                    // Rewound so that TextRange.Load reads from the beginning.
                    stream.Position = 0;

                        // will be used to cotain rtf content
                        FlowDocument flow = this.rtb.Document;

                        // Loading into a range that spans the whole document replaces all existing
                        // content instead of inserting at the caret.
                        var range = new TextRange(flow.ContentStart, flow.ContentEnd);

                        // load Rtf content loaded into stream into flowdocument so it could be passed to RichTextBox           
                        range.Load(stream, DataFormats.Rtf);
                }
            }
        }


        private void RadColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            Telerik.Windows.Controls.RadColorPicker colorPicker = sender as Telerik.Windows.Controls.RadColorPicker;

            // Both the color-changed and click events apply the picker's current color to the
            // selection.
            ChangeTextColor(colorPicker.SelectedColor);
        }

        private void RadColorPicker_Click(object sender, EventArgs e)
        {
            Telerik.Windows.Controls.RadColorPicker colorPicker = sender as Telerik.Windows.Controls.RadColorPicker;

            ChangeTextColor(colorPicker.SelectedColor);
        }

        private void ChangeTextColor(Color selectedColor)
        {
            // Only the selected text is recolored, and an empty selection leaves the existing text
            // unchanged.
            TextRange range = new TextRange(this.rtb.Selection.Start, this.rtb.Selection.End);
            range.ApplyPropertyValue(FlowDocument.ForegroundProperty, new SolidColorBrush(selectedColor));
            // Focus goes back to the editor so the selection stays active after the picker is
            // used.
            this.rtb.Focus();
        }
    }
}
