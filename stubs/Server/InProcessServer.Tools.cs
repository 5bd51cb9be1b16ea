// The server stand-in's tools: report layouts and their date-range parameters, SMS templates and
// their merge fields, standard notes, the mail settings and the auto-number sequences (Data/Tools.xml).
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Infusion.CommonUtilities;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Reporting;

    public partial class InProcessServer
    {
        private List<XElement> toolRows;
        private List<DOReportLayout> reportLayouts;
        private List<DOSmsTemplate> smsTemplates;
        private List<DOStandardNote> standardNotes;
        private DOSystemMailSettings mailSettings;
        private Dictionary<AuditNumType, int> nextAuditNumbers;

        private IEnumerable<XElement> ToolRows(string name)
        {
            if (toolRows == null)
            {
                toolRows = LoadRows("Tools").ToList();
            }

            return toolRows.Where(x => x.Name.LocalName == name);
        }

        public List<DOReportLayout> GetReportLayouts()
        {
            if (reportLayouts == null)
            {
                reportLayouts = ToolRows("Report").Select(x => new DOReportLayout
                {
                    ReportId = (int)x.Attribute("Id"),
                    Name = (string)x.Attribute("Name"),
                    Layout = Encoding.UTF8.GetBytes(x.Elements().First().ToString())
                }).ToList();
            }

            return reportLayouts.Select(x => new DOReportLayout { ReportId = x.ReportId, Name = x.Name, Layout = (byte[])x.Layout.Clone() }).ToList();
        }

        public void SaveReportLayout(int reportId, byte[] layout)
        {
            GetReportLayouts();
            DOReportLayout report = reportLayouts.FirstOrDefault(x => x.ReportId == reportId);
            if (report == null)
            {
                throw new ValidationException(string.Format("There is no report {0}.", reportId));
            }

            report.Layout = (byte[])layout.Clone();
        }

        public List<DOParameterBase> GetReportParameters(int reportId)
        {
            return ToolRows("ReportParameter").Where(x => (int)x.Attribute("Report") == reportId).Select(x =>
            {
                var options = new List<object> { "Custom range" };
                options.AddRange(ToolRows("DateRange").Select(r => DateRange((string)r.Attribute("Name"), (string)r.Attribute("Unit"), (int)r.Attribute("Offset"), DateTime.Today)));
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
                case "Year":
                    from = new DateTime(today.Year + offset, 1, 1);
                    to = from.AddYears(1).AddDays(-1);
                    break;
                default:
                    throw new ArgumentException(string.Format("Unknown date range unit '{0}'.", unit));
            }

            return new DOReportParameterValue { Name = name, DateTimeValue = from, DateTimeValueTo = to };
        }

        public List<DOTemplateField> GetTemplateFields()
        {
            return ToolRows("TemplateField").Select(x => new DOTemplateField { DisplayName = (string)x.Attribute("DisplayName") }).ToList();
        }

        public List<DOSmsTemplate> GetSmsTemplates()
        {
            if (smsTemplates == null)
            {
                smsTemplates = ToolRows("SmsTemplate").Select(x => new DOSmsTemplate
                {
                    TemplateId = (int)x.Attribute("Id"),
                    Name = (string)x.Attribute("Name"),
                    Message = (string)x.Attribute("Message")
                }).ToList();
            }

            return smsTemplates.Select(x => new DOSmsTemplate { TemplateId = x.TemplateId, Name = x.Name, Message = x.Message }).ToList();
        }

        public void SaveSmsTemplate(DOSmsTemplate template)
        {
            if (string.IsNullOrWhiteSpace(template.Name))
            {
                throw new ValidationException("A template needs a name.");
            }

            HashSet<string> fields = new HashSet<string>(GetTemplateFields().Select(x => x.DisplayName));
            string[] unknown = Regex.Matches(template.Message ?? string.Empty, @"\[\[(.*?)\]\]").Cast<Match>()
                .Select(x => x.Groups[1].Value).Where(x => !fields.Contains(x)).Distinct().ToArray();
            if (unknown.Length > 0)
            {
                throw new ValidationException("The message names fields that do not exist: " + string.Join(", ", unknown) + ".");
            }

            GetSmsTemplates();
            DOSmsTemplate stored = smsTemplates.FirstOrDefault(x => x.TemplateId == template.TemplateId);
            if (stored == null)
            {
                template.TemplateId = smsTemplates.Select(x => x.TemplateId).DefaultIfEmpty().Max() + 1;
                stored = new DOSmsTemplate { TemplateId = template.TemplateId };
                smsTemplates.Add(stored);
            }

            stored.Name = template.Name;
            stored.Message = template.Message;
        }

        public List<DOStandardNote> GetStandardNotes()
        {
            if (standardNotes == null)
            {
                standardNotes = ToolRows("StandardNote").Select(x => new DOStandardNote
                {
                    NoteId = (int)x.Attribute("Id"),
                    Title = (string)x.Attribute("Title"),
                    NoteRtf = Rtf((string)x.Attribute("Text"))
                }).ToList();
            }

            return standardNotes.Select(x => new DOStandardNote { NoteId = x.NoteId, Title = x.Title, NoteRtf = x.NoteRtf }).ToList();
        }

        public void SaveStandardNote(DOStandardNote note)
        {
            if (string.IsNullOrWhiteSpace(note.Title))
            {
                throw new ValidationException("A note needs a title.");
            }

            GetStandardNotes();
            DOStandardNote stored = standardNotes.FirstOrDefault(x => x.NoteId == note.NoteId);
            if (stored == null)
            {
                note.NoteId = standardNotes.Select(x => x.NoteId).DefaultIfEmpty().Max() + 1;
                stored = new DOStandardNote { NoteId = note.NoteId };
                standardNotes.Add(stored);
            }

            stored.Title = note.Title;
            stored.NoteRtf = note.NoteRtf == null ? null : (byte[])note.NoteRtf.Clone();
        }

        /// <summary>A plain text as a one-paragraph RTF document.</summary>
        private static byte[] Rtf(string text)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0 ");
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    rtf.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    rtf.Append(@"\u").Append((int)c).Append('?');
                }
                else
                {
                    rtf.Append(c);
                }
            }

            return Encoding.ASCII.GetBytes(rtf.Append(@"\par}").ToString());
        }

        public DOSystemMailSettings GetMailSettings()
        {
            if (mailSettings == null)
            {
                mailSettings = new DOSystemMailSettings { AttachmentFolder = (string)ToolRows("MailSettings").First().Attribute("AttachmentFolder") };
            }

            return new DOSystemMailSettings { AttachmentFolder = mailSettings.AttachmentFolder };
        }

        public void SaveMailSettings(DOSystemMailSettings settings)
        {
            GetMailSettings();
            mailSettings.AttachmentFolder = settings.AttachmentFolder;
        }

        public int GetNextAuditNumber(AuditNumType numType)
        {
            if (nextAuditNumbers == null)
            {
                nextAuditNumbers = ToolRows("AuditNumber").ToDictionary(x => (AuditNumType)Enum.Parse(typeof(AuditNumType), (string)x.Attribute("Type")), x => (int)x.Attribute("Next"));
            }

            return nextAuditNumbers[numType];
        }

        public void SetNextAuditNumber(AuditNumType numType, int nextNumber)
        {
            int lastUsed = (int)ToolRows("AuditNumber").First(x => (string)x.Attribute("Type") == numType.ToString()).Attribute("LastUsed");
            if (nextNumber <= lastUsed)
            {
                throw new ValidationException(string.Format("Number {0} has been used already: the next number must be above it.", lastUsed));
            }

            GetNextAuditNumber(numType);
            nextAuditNumbers[numType] = nextNumber;
        }
    }
}
