/*
 * Provides an attached bool property that lets arrow keys pressed inside an element of a
 * RadGridView move through the grid. Enabling the property hooks PreviewKeyDown and Unloaded.
 * Unloading removes both and waits for Loaded, which hooks them again only if the property is
 * still true. On an arrow key, the key handler finds the parent grid and decides whether the
 * focused TextBox or RadComboBox should keep the key. If not, it runs the grid's keyboard commands
 * for that key, except CommitCellEdit, and marks the event handled.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Cinch;
using System.Windows.Input;
using Telerik.Windows.Data;

using Telerik.Windows;
using System.Windows.Threading;
namespace Infusion.SyneLin.AttachedProperties
{
    /// <summary>
    /// How to use it in xaml:
    /// For a Grid:
    ///     Helpers:RadGridViewMoveFocus.IsEnabled="True"
    /// </summary>
    public class RadGridViewMoveFocus
    {
        /// <summary>
        /// The default is false, and IsEnabledChanged runs only when the value really changes.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
       typeof(bool),

       typeof(RadGridViewMoveFocus), new UIPropertyMetadata(false, new PropertyChangedCallback(IsEnabledChanged)));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void ue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // OriginalSource is the element where the key arose, such as a TextBox inside a cell,
            // not necessarily the element carrying the property.
            FrameworkElement ue = e.OriginalSource as FrameworkElement;
            bool move = true;
            RadGridView grid = TreeHelper.TryFindParent<RadGridView>(ue);
            // Keys pressed outside any RadGridView pass through untouched.
            if (grid == null) return;

            if (e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Up
               || e.Key == Key.Down)
            {
                if (e.Key == Key.Right)
                {
                    TextBox ueTextBox = ue as TextBox;
                    // Right moves only when the caret is at the end of the text. For example, with
                    // "abc" and the caret at 3 the grid moves; with the caret at 1 the key stays
                    // in the TextBox.
                    if (ueTextBox != null && ueTextBox.CaretIndex != ueTextBox.Text.Length)
                    {
                        move = false;
                    }
                }
                else if (e.Key == Key.Left)
                {
                    TextBox ueTextBox = ue as TextBox;
                    // Left moves only when the caret is at position 0.
                    if (ueTextBox != null && ueTextBox.CaretIndex != 0)
                    {
                        move = false;
                    }
                }
                else if (e.Key == Key.Down && ue is RadComboBox)
                {
                    RadComboBox ueCombo = ue as RadComboBox;
                    // Down and Up on a RadComboBox never navigate the grid, whether or not its
                    // drop-down is open.
                    move = false;
                    if (ueCombo.IsDropDownOpen == true)
                    {
                    }

                }
                else if (e.Key == Key.Up && ue is RadComboBox)
                {
                    RadComboBox ueCombo = ue as RadComboBox;
                    move = false;
                    if (ueCombo.IsDropDownOpen == true)
                    {
                    }

                }
                if (move)
                {
                    KeyboardNavigate(e, grid);
                }

            }

            if (!move)
            {
                // A kept key is left unhandled so it goes on routing to the focused control.
                e.Handled = false;
            }
        }
        private static void KeyboardNavigate(KeyEventArgs e, RadGridView grid)
        {
            // The grid's KeyboardCommandProvider supplies the commands the grid itself would run
            // for this key.
            IEnumerable<ICommand> commands = grid.KeyboardCommandProvider.ProvideCommandsForKey(e.Key);

            // Each supplied command must be a RoutedUICommand, since the loop casts to that type.
            foreach (RoutedUICommand command in commands)
            {
                // Commands are compared by their Text. The one matching CommitCellEdit's Text is
                // skipped, and all others execute against the grid.
                if ((RadGridViewCommands.CommitCellEdit as RoutedUICommand).Text != command.Text)
                {
                    command.Execute(null, grid);
                }

            }
            // Marking the event handled stops the key from also reaching the focused element.
            e.Handled = true;

        }

        private static void ue_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement ue = sender as FrameworkElement;
            if (ue == null) return;
            // Detaching both handlers on unload means an unloaded element holds no key handling
            // until it loads again.
            ue.Unloaded -= new RoutedEventHandler(ue_Unloaded);
            ue.PreviewKeyDown -= new KeyEventHandler(ue_PreviewKeyDown);
            // Loaded again, as on a switch back to its tab, the element gets its handlers back.
            ue.Loaded += new RoutedEventHandler(ue_Loaded);
        }

        private static void ue_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement ue = (FrameworkElement)sender;
            // The Loaded handler is one-shot; it removes itself before deciding whether to
            // re-hook.
            ue.Loaded -= new RoutedEventHandler(ue_Loaded);
            // If the property was set to false while the element was unloaded, nothing is hooked
            // again.
            if (GetIsEnabled(ue))
            {
                // Remove-then-add keeps exactly one copy of each handler, even if one was somehow
                // still attached.
                ue.Unloaded -= new RoutedEventHandler(ue_Unloaded);
                ue.Unloaded += new RoutedEventHandler(ue_Unloaded);
                ue.PreviewKeyDown -= new KeyEventHandler(ue_PreviewKeyDown);
                ue.PreviewKeyDown += new KeyEventHandler(ue_PreviewKeyDown);
            }
        }


        /// <summary>
        /// Enabling hooks both PreviewKeyDown and Unloaded, and Unloaded hooks them again on the next
        /// Loaded; disabling removes only the key handler.
        /// </summary>
        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Non-FrameworkElement targets are ignored.
            FrameworkElement ue = d as FrameworkElement;
            if (ue != null)
            {
                if ((bool)e.NewValue == true)
                {
                    ue.Unloaded += new RoutedEventHandler(ue_Unloaded);
                    ue.PreviewKeyDown += new KeyEventHandler(ue_PreviewKeyDown);
                }
                else
                {
                    ue.PreviewKeyDown -= new KeyEventHandler(ue_PreviewKeyDown);
                }
            }
        }
    }
}
