namespace Infusion.SyneLin.AttachedBehaviours
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Telerik.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Input;
    using CommonUtilities;

    /// <summary>
    /// Attached behaviour for RadDateTimePicker. With IsEnabled true, typed digit-only dates are
    /// parsed in the user's short-date order; CustomDateFormat forces a pattern and caps dates at
    /// the current time.
    /// </summary>
    public static class RadDatePickerParsingBehaviour
    {
        #region properties

        /// <summary>
        /// Identifies the IsEnabled attached property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(RadDatePickerParsingBehaviour),
            new UIPropertyMetadata(false, OnEnabledStateChanged));

        /// <summary>
        /// Defaults to an empty string; the change handler sets the culture, the pattern and the
        /// date limits.
        /// </summary>
        public static readonly DependencyProperty CustomDateFormatProperty =
            DependencyProperty.RegisterAttached("CustomDateFormat", typeof(string), typeof(RadDatePickerParsingBehaviour),
            new UIPropertyMetadata("", OnCustomDateFormat));

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="source"> </param>
        /// <returns>
        /// 	<c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </returns>
        public static bool GetIsEnabled(DependencyObject source)
        {
            return (bool)source.GetValue(IsEnabledProperty);
        }

        /// <summary>
        /// Sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="source"> </param>
        /// <param name="value"> </param>
        public static void SetIsEnabled(DependencyObject source, bool value)
        {
            source.SetValue(IsEnabledProperty, value);
        }

        #endregion

        /// <summary>
        /// Called when [control enabled state changed].
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        private static void OnEnabledStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var rdp = sender as RadDateTimePicker;
            if (rdp == null) return;

            // Always detach first, so setting IsEnabled true twice never adds the handler twice,
            // and false leaves it detached.
            rdp.ParseDateTimeValue -= rdp_ParseDateTimeValue;
            rdp.DataContextChanged -= rdp_DataContextChanged;
            rdp.PreviewLostKeyboardFocus -= rdp_PreviewLostKeyboardFocus;

            var controlEnabled = e.NewValue != null && e.NewValue.GetType() == typeof(bool) && (bool)e.NewValue;

            if (controlEnabled)
            {
                rdp.ParseDateTimeValue += rdp_ParseDateTimeValue;
                rdp.DataContextChanged += rdp_DataContextChanged;
                rdp.PreviewLostKeyboardFocus += rdp_PreviewLostKeyboardFocus;
            }
        }

        /// <summary>
        /// Handles the DataContextChanged event of the rdp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void rdp_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //// Set the Grid binding to validate data and exceptions when updating ///
            var dataBinding = BindingOperations.GetBinding(sender as RadDateTimePicker, RadDateTimePicker.SelectedDateProperty);
            // Needs an existing SelectedDate binding; without one, nothing is changed. A binding in
            // use cannot be changed, so a copy that validates replaces it, once.
            if (dataBinding != null && !dataBinding.ValidationRules.OfType<DateTimeValidator>().Any())
            {
                var validating = new Binding { Path = dataBinding.Path, Mode = dataBinding.Mode, UpdateSourceTrigger = dataBinding.UpdateSourceTrigger, Converter = dataBinding.Converter, ConverterParameter = dataBinding.ConverterParameter };
                if (dataBinding.ElementName != null) validating.ElementName = dataBinding.ElementName;
                if (dataBinding.RelativeSource != null) validating.RelativeSource = dataBinding.RelativeSource;
                if (dataBinding.Source != null) validating.Source = dataBinding.Source;
                validating.ValidatesOnDataErrors = true;
                validating.ValidatesOnExceptions = true;
                validating.ValidationRules.Add(new DateTimeValidator());
                BindingOperations.SetBinding((DependencyObject)sender, RadDateTimePicker.SelectedDateProperty, validating);
            }
        }

        /// <summary>
        /// Marks the input control as invalid.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="property">The property.</param>
        private static void MarkInputControlAsInvalid(DependencyObject control, DependencyProperty property)
        {
            // Skipped when the control already has an error, so an existing error is not replaced.
            // Every failing rule adds its own error.
            if (!Validation.GetHasError(control))
            {
                var b = BindingOperations.GetBinding(control, property);
                foreach (var rule in b.ValidationRules)
                {
                    var result = rule.Validate(control.GetValue(property), System.Threading.Thread.CurrentThread.CurrentCulture);
                    if (!result.IsValid)
                        Validation.MarkInvalid(BindingOperations.GetBindingExpression(control, property), new ValidationError(rule, b, result.ErrorContent, null));
                }
            }
        }
        
        /// <summary>
        /// Rdp_s the preview lost key board focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
        private static void rdp_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var dtp = sender as RadDateTimePicker;

            DateTime dtim;
            // Blank text is accepted. Any other text that neither DateTime.TryParse in the picker's
            // culture nor the digit rule of ParseDigits accepts is flagged.
            if (!string.IsNullOrWhiteSpace(dtp.CurrentDateTimeText) && !DateTime.TryParse(dtp.CurrentDateTimeText, dtp.Culture ?? System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dtim)
                && ParseDigits(dtp.CurrentDateTimeText, out dtim) != true)
            {
                var dataBinding = BindingOperations.GetBinding(dtp, RadDateTimePicker.SelectedDateProperty);
                if (dataBinding != null)
                {
                    foreach (var rule in dataBinding.ValidationRules)
                    {
                        // The DateTimeValidator rule serves as a marker: the error is attached
                        // under it, with its own message.
                        if (rule is DateTimeValidator)
                        {
                            Validation.MarkInvalid(BindingOperations.GetBindingExpression(dtp, RadDateTimePicker.SelectedDateProperty), new ValidationError(rule, dataBinding, "Please enter a valid date", null));
                            // Handling PreviewLostKeyboardFocus keeps focus in the picker until
                            // the text is corrected.
                            e.Handled = true;

                            string oldtext = dtp.CurrentDateTimeText;
                            //// To prevent the grid from deleting what was typed - re assign the date value after the validation error has bubbled up so the user can see what was entered. ////
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { dtp.CurrentDateTimeText = oldtext; }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// Rdp_s the parse date time value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Telerik.Windows.Controls.ParseDateTimeEventArgs"/> instance containing the event data.</param>
        private static void rdp_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            DateTime parsedDate;
            bool? parsed = ParseDigits(args.TextToParse, out parsedDate);
            // Text that is not digits is left as the picker parsed it.
            if (parsed.HasValue)
            {
                args.IsParsingSuccessful = parsed.Value;
                if (parsed.Value)
                    args.Result = parsedDate;
            }
        }

        /// <summary>
        /// Parses digit-only text: true with the date, false for digits that make no date, null
        /// for other text.
        /// </summary>
        private static bool? ParseDigits(string textToParse, out DateTime result)
        {
            result = CommonUtilities.GlobalConstants.MinimumDate;
            // Only whether this pattern starts with 'd' is used. Day-first patterns take ddMM
            // order; all others, including year-first ones, take MMdd.
            var shortDateUserFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
            //// Format the string text in preperation for the next operation
            var format = textToParse;
            // A single slash is dropped, so "12/04" becomes "1204". With two or more slashes, the
            // text is not parsed here.
            if (format.Count(x => x == '/') == 1)
                format = format.Replace("/", "");

            if (!format.Contains('/'))
            {
                try
                {
                    // Digit counts other than 4, 6 or 8 keep this MinimumDate and parse nothing.
                    DateTime parsedDate = CommonUtilities.GlobalConstants.MinimumDate;
                    // Only all-digit text longer than two characters that fits in an int is
                    // handled here.
                    int thisnr;
                    //// 12041996, 040816 ////
                    if (format.Length > 2 &&  int.TryParse(format, out thisnr))
                    {
                        /// Date Format dd/MM/yyyy ///
                        if (shortDateUserFormat.IndexOf('d') == 0)
                        {
                            //// Day and Month only, so append current year
                            if (format.Length == 4)
                            {
                                try
                                {
                                    // ddMM order: "1204" gives 12 April of the current year.
                                    parsedDate = new DateTime(DateTime.Now.Year,
                                                             Convert.ToInt32(format.Substring(2, 2)),
                                                             Convert.ToInt32(format.Substring(0, 2)));
                                }
                                catch (Exception)
                                {
                                    // If ddMM is not a valid date, the four digits are taken as a
                                    // year with today's month and day, so "2024" gives today's
                                    // date in 2024. This can still throw, for example on 29
                                    // February; the outer catch handles that.
                                    parsedDate = new DateTime(Convert.ToInt32(format),
                                                             DateTime.Now.Month,
                                                             DateTime.Now.Day);
                                }

                            } 
                                //// Two digit year, so prefix the current century ////
                            else if (format.Length == 6)
                            {
                                // The century comes from the current year. In 2024, "040816" gives
                                // 4 August 2016, and "120496" gives 12 April 2096, not 1996.
                                var thisYear = DateTime.Now.Year.ToString();
                                parsedDate = new DateTime(Convert.ToInt32(thisYear.Substring(0, 2) + format.Substring(4, 2)),
                                    Convert.ToInt32(format.Substring(2, 2)),
                                    Convert.ToInt32(format.Substring(0, 2)));
                            }
                            else if (format.Length == 8)
                            {
                                // "12041996" gives 12 April 1996.
                                parsedDate = new DateTime(Convert.ToInt32(format.Substring(4, 4)),
                                                          Convert.ToInt32(format.Substring(2, 2)),
                                                          Convert.ToInt32(format.Substring(0, 2)));
                            }

                        }
                        /// Date Format "MM/dd/yyyy" ///
                        else
                        {
                            //// Day and Month only, so append current year
                            if (format.Length == 4)
                            {
                                try
                                {
                                    // MMdd order: "0412" gives 12 April of the current year.
                                    parsedDate = new DateTime(DateTime.Now.Year,
                                                            Convert.ToInt32(format.Substring(0, 2)),
                                                            Convert.ToInt32(format.Substring(2, 2)));
                                }
                                catch (Exception)
                                {
                                    // An invalid MMdd falls back to treating the digits as a year,
                                    // as in the day-first branch.
                                    parsedDate = new DateTime(Convert.ToInt32(format),
                                                             DateTime.Now.Month,
                                                             DateTime.Now.Day);
                                }
                            }
                                //// Two digit year, so prefix the current century ////
                            else if (format.Length == 6)
                            {
                                var thisYear = DateTime.Now.Year.ToString();
                                // Same century rule: in 2024, "041296" gives 12 April 2096.
                                parsedDate = new DateTime(Convert.ToInt32(thisYear.Substring(0, 2) + format.Substring(4, 2)),
                                    Convert.ToInt32(format.Substring(0, 2)),
                                    Convert.ToInt32(format.Substring(2, 2)));
                            }
                            else if (format.Length == 8)
                            {
                                // "04121996" gives 12 April 1996.
                                parsedDate = new DateTime(Convert.ToInt32(format.Substring(4, 4)),
                                                          Convert.ToInt32(format.Substring(0, 2)),
                                                          Convert.ToInt32(format.Substring(2, 2)));
                            }
                        }

                        //// Set the result variables to the custom formatted date //// 
                        result = parsedDate;
                        return format.Length == 4 || format.Length == 6 || format.Length == 8;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An impossible day or month, such as "310224" in day-first order, throws in
                    // DateTime and is reported as a failed parse.
                    return false;
                }
            }

            return null;
        }


        /// <summary>
        /// Gets the custom date format.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public static string GetCustomDateFormat(DependencyObject source)
        {
            return (string)source.GetValue(CustomDateFormatProperty);
        }

        /// <summary>
        /// Sets the custom date format.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="value">The value.</param>
        public static void SetCustomDateFormat(DependencyObject source, string value)
        {
            source.SetValue(CustomDateFormatProperty, value);
        }

        /// <summary>
        /// Called when [custom date format].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnCustomDateFormat(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dtp = sender as RadDateTimePicker;
            // A newly created en-US CultureInfo is writable, which lets the next line replace its
            // ShortDatePattern. Each picker gets its own instance.
            dtp.Culture = new System.Globalization.CultureInfo("en-US");
            dtp.Culture.DateTimeFormat.ShortDatePattern = e.NewValue.ToString();

            // Dates later than the moment the format is set cannot be selected; the limit is not
            // moved forward afterwards.
            dtp.SelectableDateEnd = DateTime.Now;
            dtp.DisplayDateEnd = dtp.SelectableDateEnd;
        }
    }

    /// <summary>
    /// Accepts every value. Its presence in a binding's rules marks where the focus handler
    /// attaches the invalid-date error.
    /// </summary>
    public class DateTimeValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureinfo)
        {
            return new ValidationResult(true, null);
        }
    }
}
