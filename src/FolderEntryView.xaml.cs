/*
 * A folder-entry control that holds a folder path in Text, which is two-way bindable by default,
 * and a Description string. Its browse handler lets the user pick a folder. It uses the Windows
 * API Code Pack folder picker where that is supported and falls back to the WinForms
 * FolderBrowserDialog otherwise. The chosen path goes through ResourceManagementHelper.GetUNCPath
 * before being stored in Text. The Text binding is then pushed to its source explicitly.
 */
using System;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Data;
using Infusion.CommonUtilities.Helpers;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Forms;



namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for FolderEntryView.xaml
    /// </summary>
    public partial class FolderEntryView : InfUserControl
    {
        /// <summary>
        /// BindsTwoWayByDefault means a plain XAML binding on Text writes the picked path back to
        /// its source without needing Mode=TwoWay.
        /// </summary>
        public static DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                        typeof (string),
                                        typeof (FolderEntryView),
                                        new FrameworkPropertyMetadata((string) null,
                                             FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Description is read only by the fallback FolderBrowserDialog; the Code Pack picker
        /// branch never uses it.
        /// </summary>
        public static DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description",
                                        typeof (string),
                                        typeof (FolderEntryView),
                                        new PropertyMetadata((string) null));


        public string Text
        {
            get { return GetValue(TextProperty) as string; }
            set { SetValue(TextProperty, value); }
        }

        public string Description
        {
            get { return GetValue(DescriptionProperty) as string; }
            set { SetValue(DescriptionProperty, value); }
        }

        public FolderEntryView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Browse click handler. Cancelling either dialog leaves Text as it was.
        /// </summary>
        private void BrowseFolder(object sender, RoutedEventArgs e)
        {
            if (CommonFileDialog.IsPlatformSupported)
            {
                CommonOpenFileDialog dialog = new CommonOpenFileDialog();
                dialog.IsFolderPicker = true;
                // Starts the picker at the folder already held in Text.
                dialog.InitialDirectory = Text;

                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    // The picked path is stored only after it passes through GetUNCPath, so Text
                    // holds that helper's result rather than the raw dialog value.
                    Text = ResourceManagementHelper.GetUNCPath(dialog.FileName);
                }
            }
            else
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = Description;
                    dialog.SelectedPath = Text;
                    dialog.ShowNewFolderButton = true;
                    // The fallback dialog is rooted at the Desktop, and its initial selection is
                    // the current Text.
                    dialog.RootFolder = Environment.SpecialFolder.Desktop;

                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        Text = ResourceManagementHelper.GetUNCPath(dialog.SelectedPath);
                    }
                }
            }
            // This runs after either dialog whatever its result, so the source is pushed even on
            // cancel. With no binding on Text the expression is null and nothing is pushed.
            BindingExpression expression = GetBindingExpression(TextProperty);
            if (expression != null)
            {
                expression.UpdateSource();
            }
        }
    }
}
