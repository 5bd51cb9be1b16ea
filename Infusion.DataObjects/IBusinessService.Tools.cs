namespace Infusion.DataObjects
{
    using System.Collections.Generic;
    using Infusion.CommonUtilities;
    using Infusion.DataObjects.Reporting;

    /// <summary>The server members of the tools: report layouts, templates, notes, mail settings, auto numbers.</summary>
    public partial interface IBusinessService
    {
        List<DOReportLayout> GetReportLayouts();

        void SaveReportLayout(int reportId, byte[] layout);

        /// <summary>The report's date-range parameters, each with the preset ranges worked out for today.</summary>
        List<DOParameterBase> GetReportParameters(int reportId);

        List<DOTemplateField> GetTemplateFields();

        List<DOSmsTemplate> GetSmsTemplates();

        /// <summary>Stores the template (a new one gets its id).</summary>
        void SaveSmsTemplate(DOSmsTemplate template);

        List<DOStandardNote> GetStandardNotes();

        /// <summary>Stores the note (a new one gets its id).</summary>
        void SaveStandardNote(DOStandardNote note);

        DOSystemMailSettings GetMailSettings();

        void SaveMailSettings(DOSystemMailSettings settings);

        int GetNextAuditNumber(AuditNumType numType);

        void SetNextAuditNumber(AuditNumType numType, int nextNumber);
    }
}
