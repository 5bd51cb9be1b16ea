/*
 * Exposes three dependency properties that a host can set in XAML. DisplayText defaults to "Next
 * number" and, when given non-blank text, sets a margin on the inner txt element. AutoNumType and
 * AllowAutoNumReduction are copied into the AutoGenerateNumberViewModel held in DataContext each
 * time they change, so that view model sees the values set on the control. A value that changes
 * while DataContext does not hold that view model is not copied by these callbacks.
 */
using Infusion.CommonUtilities;
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    public partial class AutoGenerateNumberView : InfUserControl
    {
        /// <summary>
        /// Because the default is "Next number", the change callback only runs once a different
        /// value is assigned.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
            DependencyProperty.Register("DisplayText", typeof(string), typeof(AutoGenerateNumberView), new UIPropertyMetadata("Next number", new PropertyChangedCallback(TextChangedCallBack)));

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        /// <summary>
        /// Only non-blank text sets the margin; clearing the text leaves the earlier margin as it
        /// was.
        /// </summary>
        private static void TextChangedCallBack(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            AutoGenerateNumberView control = property as AutoGenerateNumberView;
            if (!string.IsNullOrWhiteSpace(control.DisplayText))
            {
                control.txt.Margin = new Thickness(4, 0, 2, 0);
            }

        }


        /// <summary>
        /// Defaults to default(AuditNumType), so the callback only runs once a different value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty AutoNumTypeProperty =
      DependencyProperty.Register("AutoNumType", typeof(AuditNumType), typeof(AutoGenerateNumberView), new UIPropertyMetadata(default(AuditNumType), new PropertyChangedCallback(AutoNumTypePropertyChanged)));
        public AuditNumType AutoNumType
        {
            get { return (AuditNumType)GetValue(AutoNumTypeProperty); }
            set { SetValue(AutoNumTypeProperty, value); }
        }
        
        private static void AutoNumTypePropertyChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            AutoGenerateNumberView control = property as AutoGenerateNumberView;
            // If DataContext is null or another type, vm is null and the new value is dropped.
            ViewModels.AutoGenerateNumberViewModel vm = control.DataContext as ViewModels.AutoGenerateNumberViewModel;
            if (vm != null)
            {
                vm.AutoNumType = (AuditNumType)args.NewValue;
            }
        }

        /// <summary>
        /// Defaults to false; setting it to true triggers the callback, which passes true on to the
        /// view model.
        /// </summary>
        public static readonly DependencyProperty AllowAutoNumReductionProperty =
     DependencyProperty.Register("AllowAutoNumReduction", typeof(bool), typeof(AutoGenerateNumberView), new UIPropertyMetadata(false, new PropertyChangedCallback(AllowAutoNumReductionPropertyChanged)));
        public bool AllowAutoNumReduction
        {
            get { return (bool)GetValue(AllowAutoNumReductionProperty); }
            set { SetValue(AllowAutoNumReductionProperty, value); }
        }

        private static void AllowAutoNumReductionPropertyChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            AutoGenerateNumberView control = property as AutoGenerateNumberView;
            ViewModels.AutoGenerateNumberViewModel vm = control.DataContext as ViewModels.AutoGenerateNumberViewModel;
            if (vm != null)
            {
                vm.AllowAutoNumReduction = (bool)args.NewValue;
            }
        }
        
        public AutoGenerateNumberView()
        {
            InitializeComponent();
        }
    }
}
