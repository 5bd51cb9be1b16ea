// The server stand-in's tools: report layouts and their date-range parameters, SMS templates and
// their merge fields, standard notes, the mail settings and the auto-number sequences (Data/Tools.xml).
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Infusion.CommonUtilities;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Reporting;

    public partial class InProcessServer
    {
        public List<DOReportLayout> GetReportLayouts()
        {
            return KeptRows("Tools", "Report").Select(x => new DOReportLayout
            {
                ReportId = (int)x.Attribute("Id"),
                Name = (string)x.Attribute("Name"),
                Layout = Encoding.UTF8.GetBytes(x.Value)
            }).ToList();
        }

        public void SaveReportLayout(int reportId, byte[] layout)
        {
            KeptRow("Tools", "Report", reportId).Value = Encoding.UTF8.GetString(layout);
        }

        public List<DOParameterBase> GetReportParameters(int reportId)
        {
            return KeptRows("Tools", "ReportParameter").Where(x => (int)x.Attribute("Report") == reportId).Select(x =>
            {
                var options = new List<object> { "Custom range" };
                options.AddRange(KeptRows("Tools", "DateRange").Select(r => DateRange((string)r.Attribute("Name"), (string)r.Attribute("Unit"), (int)r.Attribute("Offset"), DateTime.Today)));
                return new DOParameterBase { Name = (string)x.Attribute("Name"), DateTimeValue = DateTime.Today, DateTimeValueTo = DateTime.Today, DateRangeOptions = options };
            }).ToList();
        }

        /// <summary>The whole day, month or year that lies offset units from today's.</summary>
        private static DOReportParameterValue DateRange(string name, string unit, int offset, DateTime today)
        {
            DateTime from;
            DateTime to;
            switch (unit)
            {
                case "Day":
                    from = today.AddDays(offset);
                    to = from;
                    break;
                case "Month":
                    from = new DateTime(today.Year, today.Month, 1).AddMonths(offset);
                    to = from.AddMonths(1).AddDays(-1);
                    break;
                default:
                    from = new DateTime(today.Year + offset, 1, 1);
                    to = from.AddYears(1).AddDays(-1);
                    break;
            }

            return new DOReportParameterValue { Name = name, DateTimeValue = from, DateTimeValueTo = to };
        }

        public List<DOTemplateField> GetTemplateFields()
        {
            return KeptRows("Tools", "TemplateField").Select(x => new DOTemplateField { DisplayName = (string)x.Attribute("DisplayName") }).ToList();
        }

        public List<DOSmsTemplate> GetSmsTemplates()
        {
            return KeptRows("Tools", "SmsTemplate").Select(x => new DOSmsTemplate
            {
                TemplateId = (int)x.Attribute("Id"),
                Name = (string)x.Attribute("Name"),
                Message = (string)x.Attribute("Message")
            }).ToList();
        }

        public void SaveSmsTemplate(DOSmsTemplate template)
        {
            XElement row = SavedRow("Tools", "SmsTemplate", template.TemplateId);
            template.TemplateId = (int)row.Attribute("Id");
            row.SetAttributeValue("Name", template.Name);
            row.SetAttributeValue("Message", template.Message);
        }

        public List<DOStandardNote> GetStandardNotes()
        {
            return KeptRows("Tools", "StandardNote").Select(x => new DOStandardNote
            {
                NoteId = (int)x.Attribute("Id"),
                Title = (string)x.Attribute("Title"),
                NoteRtf = Encoding.UTF8.GetBytes((string)x.Attribute("Rtf") ?? string.Empty)
            }).ToList();
        }

        public void SaveStandardNote(DOStandardNote note)
        {
            XElement row = SavedRow("Tools", "StandardNote", note.NoteId);
            note.NoteId = (int)row.Attribute("Id");
            row.SetAttributeValue("Title", note.Title);
            row.SetAttributeValue("Rtf", note.NoteRtf == null ? null : Encoding.UTF8.GetString(note.NoteRtf));
        }

        public DOSystemMailSettings GetMailSettings()
        {
            return new DOSystemMailSettings { AttachmentFolder = (string)KeptRows("Tools", "MailSettings").Single().Attribute("AttachmentFolder") };
        }

        public void SaveMailSettings(DOSystemMailSettings settings)
        {
            KeptRows("Tools", "MailSettings").Single().SetAttributeValue("AttachmentFolder", settings.AttachmentFolder);
        }

        public int GetNextAuditNumber(AuditNumType numType)
        {
            return (int)AuditNumberRow(numType).Attribute("Next");
        }

        public void SetNextAuditNumber(AuditNumType numType, int nextNumber)
        {
            AuditNumberRow(numType).SetAttributeValue("Next", nextNumber);
        }

        private XElement AuditNumberRow(AuditNumType numType)
        {
            return KeptRows("Tools", "AuditNumber").Single(x => (string)x.Attribute("Type") == numType.ToString());
        }
    }
}
