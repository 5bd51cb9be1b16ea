namespace Infusion.SyneLin.AttachedBehaviours
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Infusion.SyneLin.Helpers;
    using Telerik.Windows.Controls;

    /// <summary>
    /// class to add an input binding to an element so it will print itself on Ctrl+P.
    /// </summary>
    public class PrintElement
    {
        /// <summary>
        /// Identifies the IsEnabled attached property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(PrintElement), new PropertyMetadata(OnIsEnabledPropertyChanged));


        /// <summary>
        /// The print screen command
        /// </summary>
        public static RoutedCommand PrintScreenCommand = new RoutedCommand();

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</returns>
        public static bool GetIsEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsEnabledProperty);
        }

        /// <summary>
        /// Sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public static void SetIsEnabled(DependencyObject dependencyObject, bool enabled)
        {
            dependencyObject.SetValue(IsEnabledProperty, enabled);
        }

        /// <summary>
        /// Called when [is enabled property changed].
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // A change to true adds a command binding and a Ctrl+P key binding to this element.
            if ((bool)e.NewValue)
            {
                FrameworkElement element = dependencyObject as FrameworkElement;
                // Prints the element itself through PrintExtensions.PrintScreen. CanExecute is
                // always true, so Ctrl+P is never blocked.
                element.CommandBindings.Add(new CommandBinding(PrintScreenCommand, (s, x) => PrintExtensions.PrintScreen(element), (s, x) => x.CanExecute = true));
                KeyGesture gesture = new KeyGesture(Key.P, ModifierKeys.Control);
                InputBinding binding = new InputBinding(PrintScreenCommand, gesture);
                // Ctrl+P reaches this binding only while keyboard focus is within the element.
                element.InputBindings.Add(binding);
            }
            else
            {
                // A change to false takes off the bindings that the change to true added.
                FrameworkElement element = dependencyObject as FrameworkElement;
                foreach (CommandBinding commandBinding in element.CommandBindings.OfType<CommandBinding>().Where(x => x.Command == PrintScreenCommand).ToList())
                    element.CommandBindings.Remove(commandBinding);
                foreach (InputBinding inputBinding in element.InputBindings.OfType<InputBinding>().Where(x => x.Command == PrintScreenCommand).ToList())
                    element.InputBindings.Remove(inputBinding);
            }
        }
    }
}
