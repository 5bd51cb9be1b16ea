/*
 * Exercises the tools screens: report layouts and their date parameters, SMS templates, standard
 * notes, mail settings and auto numbers. Every popup is accepted and its state recorded, so
 * OpenEditor can take the report editor view model a command handed to its popup. Most tests
 * change a value, run the save command, then create a fresh view model to check that the server
 * returns the saved value.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Cinch;
    using Infusion.CommonUtilities;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Reporting;
    using Infusion.ViewModels;
    using Xunit;

    /// <summary>The tools: report layouts and parameters, SMS templates, standard notes, mail settings, auto numbers.</summary>
    public class ToolsTests : TestServer
    {
        /// <summary>
        /// Each popup's state, in the order the popups opened.
        /// </summary>
        private readonly List<object> popupStates = new List<object>();

        public ToolsTests()
        {
            // Confirms every popup and keeps its state so a test can work on the view model behind
            // it.
            InPopup = (key, state) =>
            {
                popupStates.Add(state);
                return true;
            };
        }

        private static string Text(MemoryStream stream)
        {
            // ToArray copies the whole buffer whatever the stream's position, which after a Write
            // is at the end.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private ReportEditorViewModel OpenEditor(ManageReportEditorViewModel reports, string name)
        {
            reports.SelectedReport = reports.Reports.Single(x => x.Name == name);
            reports.EditReportCommand.Execute(null);
            // The editor is the state of the popup the edit command just opened, so this expects
            // that command to open exactly one popup.
            return (ReportEditorViewModel)popupStates.Last();
        }

        [Fact]
        public void AReportLayoutSavedInTheDesignerPopupLoadsAgain()
        {
            var reports = Create<ManageReportEditorViewModel>("ManageReportEditorViewModel");
            ReportEditorViewModel editor = OpenEditor(reports, "Daily banking");

            Assert.Equal("Common.ReportEditorView", Popups.Single());
            Assert.Contains("Name=\"PageHeader\"", Text(editor.ReportMS));

            // As the popup saves: the designer writes into a new stream, then the command runs.
            string layout = Text(editor.ReportMS).Replace("Height=\"540\"", "Height=\"720\"");
            editor.ReportMS = new MemoryStream();
            byte[] bytes = Encoding.UTF8.GetBytes(layout);
            editor.ReportMS.Write(bytes, 0, bytes.Length);
            editor.SaveReportCommand.Execute(true);

            // A fresh manager and the original one both load the saved layout, while another
            // report keeps its own layout.
            ReportEditorViewModel reopened = OpenEditor(Create<ManageReportEditorViewModel>("ManageReportEditorViewModel"), "Daily banking");
            Assert.Equal(layout, Text(reopened.ReportMS));
            Assert.Equal(layout, Text(OpenEditor(reports, "Daily banking").ReportMS));
            Assert.DoesNotContain("720", Text(OpenEditor(reports, "Asset register").ReportMS));
        }

        [Fact]
        public void TheChosenReportsParametersOfferACustomRangeThenPresetsWorkedOutFromToday()
        {
            var reports = Create<ManageReportEditorViewModel>("ManageReportEditorViewModel");
            reports.SelectedReport = reports.Reports.Single(x => x.Name == "Asset register");

            DOParameterBase parameter = reports.Parameters.Single();
            Assert.Equal("Purchase date", parameter.Name);
            // The first option is a string for a custom range, and only the options after it are
            // presets, picked out by type.
            Assert.IsType<string>(parameter.DateRangeOptions[0]);
            Dictionary<string, DOReportParameterValue> presets = parameter.DateRangeOptions.OfType<DOReportParameterValue>().ToDictionary(x => x.Name);

            DateTime today = DateTime.Today;
            DateTime firstOfLastMonth = new DateTime(today.Year, today.Month, 1).AddMonths(-1);
            Assert.Equal(today, presets["Today"].DateTimeValue);
            Assert.Equal(today, presets["Today"].DateTimeValueTo);
            Assert.Equal(firstOfLastMonth, presets["Last month"].DateTimeValue);
            // Last month ends on its last day: the first of the month plus its day count less one,
            // so 29 days are added for a 30-day month.
            Assert.Equal(firstOfLastMonth.AddDays(DateTime.DaysInMonth(firstOfLastMonth.Year, firstOfLastMonth.Month) - 1), presets["Last month"].DateTimeValueTo);
            Assert.Equal(new DateTime(today.Year - 1, 1, 1), presets["Last year"].DateTimeValue);
            Assert.Equal(new DateTime(today.Year - 1, 12, 31), presets["Last year"].DateTimeValueTo);

            // Clearing the selection also clears the parameters.
            reports.SelectedReport = null;
            Assert.Empty(reports.Parameters);
        }

        [Fact]
        public void ATemplateMessageWithAFieldInsertedIsSaved()
        {
            var templates = Create<AddEditSmsTemplateViewModel>("AddEditSmsTemplateViewModel");
            Assert.Contains(templates.TemplateFields, x => x.DisplayName == "Last name");

            // As the view inserts a dropped or double-clicked field at the caret.
            templates.SelectedTemplate = templates.Templates.Single(x => x.Name == "Thank you");
            // Position 42 falls just after "[[First name]]" in the stored message and before its
            // final full stop, giving the asserted text.
            templates.SelectedTemplate.Message = templates.SelectedTemplate.Message.Insert(42, " [[Last name]]");
            templates.SaveTemplateCommand.Execute(null);

            var reopened = Create<AddEditSmsTemplateViewModel>("AddEditSmsTemplateViewModel");
            Assert.Equal("Thank you for your payment, [[First name]] [[Last name]].", reopened.Templates.Single(x => x.Name == "Thank you").Message);
            Assert.Empty(Messages);
        }

        [Fact]
        public void ANewTemplateIsStoredUnderANewId()
        {
            var templates = Create<AddEditSmsTemplateViewModel>("AddEditSmsTemplateViewModel");
            templates.NewTemplateCommand.Execute(null);
            templates.SelectedTemplate.Name = "Overdue";
            templates.SelectedTemplate.Message = "[[First name]], please call us.";
            templates.SaveTemplateCommand.Execute(null);

            // Two templates exist, so the new one gets ID 3 and is listed after them.
            Assert.Equal(3, templates.SelectedTemplate.TemplateId);
            var reopened = Create<AddEditSmsTemplateViewModel>("AddEditSmsTemplateViewModel");
            Assert.Equal(new[] { "Payment reminder", "Thank you", "Overdue" }, reopened.Templates.Select(x => x.Name));
            Assert.Equal("[[First name]], please call us.", reopened.Templates[2].Message);
        }

        [Fact]
        public void AStandardNotesRichTextIsSaved()
        {
            var notes = Create<ManageStandardNotesViewModel>("ManageStandardNotesViewModel");
            // The seeded note already holds RTF bytes.
            Assert.StartsWith(@"{\rtf1", Encoding.UTF8.GetString(notes.SelectedNote.NoteRtf));

            byte[] rtf = Encoding.UTF8.GetBytes(@"{\rtf1\ansi Payment is due in \b 7\b0  days.\par}");
            notes.SelectedNote.NoteRtf = rtf;
            notes.SaveNoteCommand.Execute(null);

            var reopened = Create<ManageStandardNotesViewModel>("ManageStandardNotesViewModel");
            // The saved bytes come back unchanged from a fresh view model.
            Assert.Equal(rtf, reopened.Notes.Single(x => x.Title == "Payment terms").NoteRtf);
        }

        [Fact]
        public void ANewNoteWithNoTextYetIsStoredUnderANewId()
        {
            var notes = Create<ManageStandardNotesViewModel>("ManageStandardNotesViewModel");
            notes.NewNoteCommand.Execute(null);
            notes.SaveNoteCommand.Execute(null);

            // A new note saves even with no text, under ID 3, titled "New note" with an empty RTF
            // array.
            Assert.Equal(3, notes.SelectedNote.NoteId);
            DOStandardNote stored = Create<ManageStandardNotesViewModel>("ManageStandardNotesViewModel").Notes.Last();
            Assert.Equal("New note", stored.Title);
            Assert.Empty(stored.NoteRtf);
        }

        [Fact]
        public void TheMailAttachmentFolderIsSaved()
        {
            var settings = Create<SystemMailSettingsViewModel>("SystemMailSettingsViewModel");
            Assert.Equal(@"C:\Infusion\Mail", settings.Settings.AttachmentFolder);

            settings.Settings.AttachmentFolder = @"\\files\mail";
            settings.SaveCommand.Execute(null);

            Assert.Equal(@"\\files\mail", Create<SystemMailSettingsViewModel>("SystemMailSettingsViewModel").Settings.AttachmentFolder);
        }

        [Fact]
        public void TheNextAutoNumberIsSetForItsSequence()
        {
            var number = Create<AutoGenerateNumberViewModel>("AutoGenerateNumberViewModel");
            // The default sequence's next number is 1045, and the quote sequence's is 310.
            Assert.Equal(1045, number.NextNumber);

            number.AutoNumType = AuditNumType.Quote;
            Assert.Equal(310, number.NextNumber);
            number.NextNumber = 400;
            // Setting 400 for quotes raises the number, so it saves with no message.
            number.SaveCommand.Execute(null);

            var reopened = Create<AutoGenerateNumberViewModel>("AutoGenerateNumberViewModel");
            reopened.AutoNumType = AuditNumType.Quote;
            Assert.Equal(400, reopened.NextNumber);
            Assert.Empty(Messages);
        }

        [Fact]
        public void ANumberIsReducedOnlyWhenAllowed()
        {
            var number = Create<AutoGenerateNumberViewModel>("AutoGenerateNumberViewModel");
            number.AutoNumType = AuditNumType.Quote;

            number.NextNumber = 306;
            // Going below 310 is refused with a message, and the number reverts to 310.
            number.SaveCommand.Execute(null);
            Assert.Equal("The next number cannot be set below 310.", Messages.Single());
            Assert.Equal(310, number.NextNumber);

            number.AllowAutoNumReduction = true;
            number.NextNumber = 306;
            // Once reduction is allowed, 306 saves with no new message and the server hands out
            // 306 next.
            number.SaveCommand.Execute(null);
            Assert.Single(Messages);
            Assert.Equal(306, Server.GetNextAuditNumber(AuditNumType.Quote));
        }
    }
}
