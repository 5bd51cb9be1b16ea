namespace Infusion.WpfCustomControls
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// An editable combo box that, as text is typed, shows in its drop-down only the items that
    /// contain the text, so what will match is seen while typing; a value not in the list is kept.
    /// </summary>
    public class LivePreviewComboBox : ComboBox
    {
        public LivePreviewComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            Items.Filter = null;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = Text ?? string.Empty;
            if (!IsKeyboardFocusWithin || (SelectedItem != null && SelectedItem.ToString() == text))
            {
                return;
            }

            Items.Filter = x => x != null && x.ToString().IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
            IsDropDownOpen = text.Length > 0 && !Items.IsEmpty;

            // Opening the drop-down selects the whole text; typing goes on after it instead.
            var box = GetTemplateChild("PART_EditableTextBox") as TextBox;
            if (box != null)
            {
                box.SelectionStart = box.Text.Length;
                box.SelectionLength = 0;
            }
        }
    }
}
