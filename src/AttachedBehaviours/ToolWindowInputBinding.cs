namespace Infusion.SyneLin.AttachedBehaviours
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telerik.Windows.Controls;

    /// <summary>
    /// class to add and removed input bindings from a toolwindow so it will respond to escape key.
    /// </summary>
    public class ToolWindowInputBinding
    {
        /// <summary>
        /// Identifies the IsEnabled attached property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ToolWindowInputBinding), new PropertyMetadata(OnIsEnabledPropertyChanged));


        /// <summary>
        /// The close tool window command
        /// </summary>
        public static RoutedCommand CloseToolWindowCommand = new RoutedCommand();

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
            // Each change to true adds a command binding and an Escape key binding to the element.
            if ((bool)e.NewValue)
            {
                FrameworkElement element = dependencyObject as FrameworkElement;
                // Closes through WindowCommands.Close with the element as its target. CanExecute
                // is always true, so Escape is never blocked.
                element.CommandBindings.Add(new CommandBinding(CloseToolWindowCommand, (s, x) => WindowCommands.Close.Execute(true, element), (s, x) => x.CanExecute = true));
                KeyGesture gesture = new KeyGesture(Key.Escape);
                InputBinding binding = new InputBinding(CloseToolWindowCommand, gesture);
                // The gesture fires only while keyboard focus is within the element.
                element.InputBindings.Add(binding);
            }
            else
            {
                // A change to false takes off the bindings that the change to true added.
                FrameworkElement element = dependencyObject as FrameworkElement;
                foreach (CommandBinding commandBinding in element.CommandBindings.OfType<CommandBinding>().Where(x => x.Command == CloseToolWindowCommand).ToList())
                    element.CommandBindings.Remove(commandBinding);
                foreach (InputBinding inputBinding in element.InputBindings.OfType<InputBinding>().Where(x => x.Command == CloseToolWindowCommand).ToList())
                    element.InputBindings.Remove(inputBinding);
            }
        }
    }
}
