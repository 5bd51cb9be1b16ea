/*
 * Provides an attached bool property for TabPanels, plus private helpers that turn an
 * InfusionModules value and the user's colour preference strings into a Color or a new
 * SolidColorBrush. A change of the property on a TabPanel sets the panel's Background to
 * SteelBlue, and a change on any other element does nothing. The helpers are static and keep no
 * state; each brush call builds a fresh brush.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Infusion.DataObjects;

namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// Module Colour - How to use it in xaml:
    /// For a TabPanel:
    ///     Helpers:ModuleColour.IsEnabled="{Binding Module}"
    /// </summary>
    public class ModuleColour
    {
        public ModuleColour()
        {
        }

        #region Private Properties

        static private Color NoModuleColor { get { return Color.FromArgb(90, 232, 239, 248); } }
        /// <summary>
        /// Each read creates a new brush around NoModuleColor rather than reusing one.
        /// </summary>
        static private Brush NoModuleBrush { get { return new SolidColorBrush(NoModuleColor); } }

        /// <summary>
        /// Five modules map to preference strings parsed by ColorConverter. For example, EMPLOYEES
        /// reads Staff_ModuleColour and SERVICES reads Products_ModuleColour. Every other module
        /// gets NoModuleColor.
        /// </summary>
        static private Color GetModuleColor(Infusion.CommonUtilities.InfusionModules module,
                                            DOUserPreferenceContext userPreferenceContext)
        {
            switch (module)
            {
                case CommonUtilities.InfusionModules.EMPLOYEES:
                    return (Color)ColorConverter.ConvertFromString(userPreferenceContext.Staff_ModuleColour);

                case CommonUtilities.InfusionModules.SERVICES:
                    return (Color)ColorConverter.ConvertFromString(userPreferenceContext.Products_ModuleColour);

                case CommonUtilities.InfusionModules.FIXEDASSET:
                    return (Color)ColorConverter.ConvertFromString(userPreferenceContext.FixedAsset_ModuleColour);

                case CommonUtilities.InfusionModules.ACCOUNTING:
                    return (Color)ColorConverter.ConvertFromString(userPreferenceContext.Financials_ModuleColour);

                case CommonUtilities.InfusionModules.CASHBOOK:
                    return (Color)ColorConverter.ConvertFromString(userPreferenceContext.Cashbook_ModuleColour);

                default:
                    return NoModuleColor;
            }
        }

        /// <summary>
        /// Combines the module-to-colour lookup with a new SolidColorBrush on each call.
        /// </summary>
        static private Brush GetModuleBrush(Infusion.CommonUtilities.InfusionModules module,
                                            DOUserPreferenceContext userPreferenceContext)
        {
            return new SolidColorBrush(GetModuleColor(module, userPreferenceContext));
        }

        #endregion

        #region Public Properties
        //Create the attached property
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool),
            typeof(ModuleColour), new PropertyMetadata(OnIsEnabledPropertyChanged));

        private static bool IsEnabled { get; set; }

        //Get the attached property
        public static bool GetIsEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsEnabledProperty);
        }

        //Set the attached property
        public static void SetIsEnabled(DependencyObject dependencyObject, bool enabled)
        {
            dependencyObject.SetValue(IsEnabledProperty, enabled);
        }

        //Called when the attached property is changed
        static private void OnIsEnabledPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            //Check to see if the dependencyObject is actully a TabPanel
            var tabPanel = dependencyObject as TabPanel;

            // Elements that are not TabPanels are ignored.
            if (tabPanel != null)
            {
                object o = tabPanel.DataContext;

                // The brush is fixed and does not depend on the DataContext read above.
                tabPanel.Background = System.Windows.Media.Brushes.SteelBlue;
            }
        }
        #endregion
    }
}
