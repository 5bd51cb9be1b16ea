/*
 * Lets the user build an SMS message by moving template fields from the lbAvailable list into the
 * txtMessage text box, either by dragging or by double-clicking. Dragging uses the Telerik
 * RadDragAndDropManager: OnDragQuery starts a drag from a ListBox with its selected field as
 * payload, OnDropQuery accepts the target, and OnDropInfo colours the target's border and, for a
 * list target, inserts the field. A drop on the text box and a double-click both insert the
 * field's DisplayName wrapped as [[...]] into the message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls.DragDrop;
using Infusion;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditSmsTemplateView.xaml
    /// </summary>
    public partial class AddEditSmsTemplateView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Border brush for a drop target while a drop is possible; OnDropInfo sets gray in every
        /// other status.
        /// </summary>
        Brush listBoxDragPossible = new SolidColorBrush(Colors.Orange);

        public AddEditSmsTemplateView()
        {
            // Set before InitializeComponent, so the mode is already in place when the XAML
            // controls are created and the handlers below are attached.
            Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.ExecutionMode = Telerik.Windows.Controls.DragDrop.DragExecutionMode.Programmatic;
            InitializeComponent();
            // lbAvailable acts as the drag source.
            lbAvailable.AddHandler(Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDragQuery));
            lbAvailable.AddHandler(Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.DragInfoEvent, new EventHandler<DragDropEventArgs>(OnDragInfo));

            // txtMessage is registered as a drop target for the Telerik events as well.
            txtMessage.AddHandler(Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDropQuery));
            txtMessage.AddHandler(Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(OnDropInfo));
        }


        /// <summary>
        /// Runs on each drop status update, so the destination's border follows the pointer's
        /// state; the destination is cast to Control, so it must be one.
        /// </summary>
        void OnDropInfo(object sender, DragDropEventArgs e)
        {
            ItemsControl icon = e.Options.Destination as ItemsControl;
            // A TextBox is not an ItemsControl, so list stays null for the message box and only
            // the border is changed.
            System.Collections.IList list = icon?.ItemsSource as System.Collections.IList;

            Infusion.DataObjects.DOTemplateField item = e.Options.Payload as Infusion.DataObjects.DOTemplateField;
            if (e.Options.Status == DragStatus.DropPossible)
                ((Control)e.Options.Destination).BorderBrush = listBoxDragPossible;
            else
                ((Control)e.Options.Destination).BorderBrush = new SolidColorBrush(Colors.Gray);

            // The field is inserted before the item under the pointer, or appended when the
            // pointer is over no item. For example, dropping on the item at index 2 puts the field
            // at 2 and shifts that item to 3. Only a list destination takes the field so; the
            // message TextBox takes it through txtMessage_PreviewDrop.
            if (e.Options.Status == DragStatus.DropComplete && list != null)
            {
                object itemPointed = GetObjectDataFromPoint(e.Options.Destination as System.Windows.Controls.ListBox, e.Options.RelativeDragPoint);

                int index = 0;
                if (itemPointed != null)
                {
                    index = list.IndexOf(itemPointed);
                    list.Insert(index, item);
                }
                else
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// Accepts every destination and payload by answering true.
        /// </summary>
        void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {            
            object destination = e.Options.Destination;
            object payload = e.Options.Payload;

            e.QueryResult = true;

            if (!e.QueryResult.HasValue || !e.QueryResult.Value)
            {
                ContentControl contentControl = e.Options.DragCue as ContentControl;
                if (contentControl != null)
                {
                    contentControl.ContentTemplate = this.Resources["ApplicationNoDragTemplate"] as DataTemplate;
                    e.Options.DragCue = contentControl;
                }
            }            
        }

        void OnDragInfo(object sender, DragDropEventArgs e)
        {
            System.Windows.Controls.ListBox icon = e.Options.Source as System.Windows.Controls.ListBox;
            if (icon != null)
            {
                System.Collections.IList list = icon.ItemsSource as System.Collections.IList;

                Infusion.DataObjects.DOTemplateField item = e.Options.Payload as Infusion.DataObjects.DOTemplateField;
                if (e.Options.Status == DragStatus.DragComplete && item != null)
                {
                    list.Contains(item);
                }
            }
        }

        /// <summary>
        /// For a drag that starts on a ListBox, the payload is its SelectedItem and the cue is a
        /// ContentControl showing that item through the ApplicationDragTemplate resource. The query
        /// is answered true and marked handled for every source. Being protected virtual, a derived
        /// view can override it.
        /// </summary>
        protected virtual void OnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            System.Windows.Controls.ListBox listBox = e.Options.Source as System.Windows.Controls.ListBox;

            if (e.Options.Status == DragStatus.DragQuery && listBox != null)
            {
                e.Options.Payload = listBox.SelectedItem;
                ContentControl contentControl = new ContentControl();
                contentControl.ContentTemplate = this.Resources["ApplicationDragTemplate"] as DataTemplate;
                contentControl.Content = listBox.SelectedItem;
                e.Options.DragCue = contentControl;
                e.Options.DragCueDisplayBehavior = VisualCueBehavior.Hide;
                e.Options.ArrowCue = RadDragAndDropManager.GenerateArrowCue();
            }

            e.QueryResult = true;
            e.Handled = true;
        }

        /// <summary>
        /// Maps a point inside a ListBox to the data item under it. The hit element is walked up
        /// the visual tree until ItemContainerGenerator recognises one as an item container;
        /// reaching the ListBox itself means the point is over no item, so null is returned, as it
        /// is when nothing is hit.
        /// </summary>
        private static object GetObjectDataFromPoint(System.Windows.Controls.ListBox source, Point point)
        {
            System.Windows.UIElement element = source.InputHitTest(point)
                as System.Windows.UIElement;

            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;

                while (data == DependencyProperty.UnsetValue)
                {
                    data = source.ItemContainerGenerator.
                        ItemFromContainer(element);

                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = VisualTreeHelper.GetParent(element)
                            as System.Windows.UIElement;
                    }

                    if (element == source)
                    {
                        return null;
                    }
                }

                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }
            }

            return null;
        }
        #region TextBox 
        /// <summary>
        /// Moves the caret to the character under the pointer while dragging, so the user sees
        /// where the field will land; focusing the box lets the moved caret be seen.
        /// </summary>
        private void txtMessage_PreviewDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
            TextBox textBox = sender as TextBox;
            Point pt = e.GetPosition(textBox);
            textBox.SelectionStart = GetCaretIndexFromPoint(textBox, pt);
            
            textBox.SelectionLength = 0;
            textBox.Focus();
        }

        private void txtMessage_PreviewDragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy; //What happens to the cursor on entering textbox
            // Marking the enter event handled keeps the Copy effect set above.
            e.Handled = true;
        }

        private void txtMessage_PreviewDrop(object sender, DragEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Point pt = e.GetPosition(textBox);

            // Only a DOTemplateField payload is inserted; for any other data the event is left
            // unhandled and keeps routing.
            Infusion.DataObjects.DOTemplateField item = e.Data.GetData(typeof(Infusion.DataObjects.DOTemplateField)) as Infusion.DataObjects.DOTemplateField;

            if (item != null)
            {
                int index = GetCaretIndexFromPoint(textBox, pt);
                // For example, with text "Hi " and caret index 3, a field whose DisplayName is X
                // yields "Hi [[X]]".
                textBox.Text = textBox.Text.Insert(index, string.Format("[[{0}]]", item.DisplayName));
                textBox.SelectionLength = 0;
                // The caret goes to the end of the text, not to the end of the inserted field.
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Turns a pointer position into an insertion index, snapping to the nearest character. A
        /// pointer over the last character gives its index, one short of the end, so it is raised
        /// by one: for "Hi" the index 1 becomes 2 and the field is appended.
        /// </summary>
        private int GetCaretIndexFromPoint(TextBox box, Point realPoint)
        {
            int caretIndex = box.GetCharacterIndexFromPoint(realPoint, true);

            if (caretIndex == box.Text.Length - 1)
            { //Add one more character to caret so you can paste after the last character
                caretIndex++;
            }
            return caretIndex;
        }
        #endregion
        /// <summary>
        /// Double-clicking a field inserts it at the current caret position; any selected text
        /// stays in place, and nothing happens when no field is selected.
        /// </summary>
        private void lbAvailable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            Infusion.DataObjects.DOTemplateField item = listBox.SelectedItem as Infusion.DataObjects.DOTemplateField;
            if (item == null)
                return;

            //Insert content of selected field into Message
            txtMessage.Text = txtMessage.Text.Insert(txtMessage.SelectionStart, string.Format("[[{0}]]", item.DisplayName));
            txtMessage.SelectionLength = 0;
            txtMessage.SelectionStart = txtMessage.Text.Length;
        }
    }
}
