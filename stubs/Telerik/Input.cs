// Stand-in for the Telerik RadControls for WPF inputs: RadComboBox, RadDateTimePicker (a DatePicker whose typed
// text a ParseDateTimeValue handler may parse), RadMaskedTextBox (a TextBox with a Value) and RadColorPicker (a
// colour button with a drop-down palette).
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.Input;

namespace Telerik.Windows.Controls.Input
{
    /// <summary>
    /// Only None and Numeric exist here, and there is no Mask: Numeric just filters typed
    /// characters and parses the text as a decimal. Telerik's masked input applies a Mask of the
    /// chosen MaskType.
    /// </summary>
    public enum MaskType
    {
        None,
        Numeric,
    }
}

namespace Telerik.Windows.Controls
{
    public class RadComboBox : ComboBox
    {
    }

    /// <summary>
    /// Only DatePicker is defined here, whereas Telerik's picker also has time and date-and-time
    /// modes.
    /// </summary>
    public enum InputMode
    {
        DatePicker,
    }

    public class ParseDateTimeEventArgs : EventArgs
    {
        public string TextToParse { get; internal set; }

        public bool IsParsingSuccessful { get; set; }

        public DateTime? Result { get; set; }
    }

    /// <summary>
    /// A date picker; SelectedValue is SelectedDate. Text typed is parsed on Enter or when the focus leaves: by a
    /// ParseDateTimeValue handler, or else in Culture. A date after SelectableDateEnd is refused.
    /// </summary>
    public class RadDateTimePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDateTimePicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DatePicker)d).SelectedDate = (DateTime?)e.NewValue));

        private CultureInfo culture;

        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;

        public DateTime? SelectedValue
        {
            get { return (DateTime?)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// Stored but never read, so this stub always behaves as a date-only picker whatever
        /// InputMode is set to.
        /// </summary>
        public InputMode InputMode { get; set; }

        public CultureInfo Culture
        {
            get
            {
                return culture;
            }

            set
            {
                culture = value;
                Language = XmlLanguage.GetLanguage((value ?? CultureInfo.CurrentCulture).IetfLanguageTag);
            }
        }

        public DateTime? SelectableDateEnd { get; set; }

        /// <summary>The text in the input box.</summary>
        public string CurrentDateTimeText
        {
            get
            {
                return (GetTemplateChild("PART_TextBox") as TextBox)?.Text ?? Text;
            }

            set
            {
                TextBox box = GetTemplateChild("PART_TextBox") as TextBox;
                if (box != null)
                {
                    box.Text = value;
                }
                else
                {
                    Text = value;
                }
            }
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            SelectedValue = SelectedDate;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ParseText();
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);
            if ((e.NewFocus as DependencyObject).ParentOfType<RadDateTimePicker>() != this)
            {
                ParseText();
            }
        }

        /// <summary>A parsed date is selected and shown as the picker formats it.</summary>
        private void ParseText()
        {
            ParseDateTimeEventArgs args = new ParseDateTimeEventArgs { TextToParse = CurrentDateTimeText };
            DateTime parsed;
            if (!string.IsNullOrWhiteSpace(args.TextToParse))
            {
                ParseDateTimeValue?.Invoke(this, args);
                if (!args.IsParsingSuccessful && DateTime.TryParse(args.TextToParse, culture ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                {
                    args.Result = parsed;
                    args.IsParsingSuccessful = true;
                }
            }

            if (args.IsParsingSuccessful && args.Result.HasValue && !(args.Result > SelectableDateEnd))
            {
                SelectedDate = args.Result;
                CurrentDateTimeText = args.Result.Value.ToString("d", Language.GetSpecificCulture());
            }
        }
    }

    /// <summary>A text box holding a Value: its text, or with MaskType Numeric its number (and only number keys are taken).</summary>
    public class RadMaskedTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(RadMaskedTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool syncing;

        public event EventHandler<RadRoutedEventArgs> ValueChanged;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public MaskType MaskType { get; set; }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            decimal number;
            if (!syncing)
            {
                syncing = true;
                Value = MaskType != MaskType.Numeric ? Text : Text.Length == 0 ? null : decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number) ? number : Value;
                syncing = false;
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
            e.Handled = MaskType == MaskType.Numeric && !e.Text.All(c => char.IsDigit(c) || (format.NumberDecimalSeparator + format.NegativeSign + format.NumberGroupSeparator).Contains(c));
            base.OnPreviewTextInput(e);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadMaskedTextBox box = (RadMaskedTextBox)d;
            if (!box.syncing)
            {
                box.syncing = true;
                box.Text = Convert.ToString(e.NewValue, CultureInfo.CurrentCulture);
                box.syncing = false;
            }

            box.ValueChanged?.Invoke(box, new RadRoutedEventArgs { Source = box });
        }
    }

    /// <summary>
    /// A button showing SelectedColor (Click, to apply it) and a drop-down of the named colours (picking one sets
    /// SelectedColor, raising SelectedColorChanged).
    /// </summary>
    public class RadColorPicker : ContentControl
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(RadColorPicker), new PropertyMetadata(Colors.Black, OnSelectedColorChanged));

        private readonly Button button = new Button { Width = 22, Height = 22, Background = Brushes.Black };

        public RadColorPicker()
        {
            WrapPanel palette = new WrapPanel { Width = 224, Background = Brushes.White };
            Popup popup = new Popup { Child = palette, StaysOpen = false, PlacementTarget = this };
            ToggleButton open = new ToggleButton { Content = "\u25BE", Width = 14 };
            open.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { Source = popup, Mode = BindingMode.TwoWay });
            foreach (var property in typeof(Colors).GetProperties())
            {
                Color color = (Color)property.GetValue(null);
                Button swatch = new Button { Width = 16, Height = 16, Background = new SolidColorBrush(color), ToolTip = property.Name };
                swatch.Click += (s, e) =>
                {
                    popup.IsOpen = false;
                    SelectedColor = color;
                };
                palette.Children.Add(swatch);
            }

            button.Click += (s, e) => Click?.Invoke(this, EventArgs.Empty);
            Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { button, open, popup } };
        }

        public event EventHandler SelectedColorChanged;

        public event EventHandler Click;

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadColorPicker picker = (RadColorPicker)d;
            picker.button.Background = new SolidColorBrush(picker.SelectedColor);
            picker.SelectedColorChanged?.Invoke(picker, EventArgs.Empty);
        }
    }
}
