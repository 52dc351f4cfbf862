using System;
using System.Collections.ObjectModel;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// What a report is made for: the project, the area picked from the template's areas and the
    /// option of the window that asked for it. Hosts create it; the report forms change it in place.
    /// </summary>
    public class ReportContext
    {
        public Guid ProjectId { get; set; }
        public string Area { get; set; } = string.Empty;
        public object Option { get; set; }
    }

    /// <summary>A window or control that reports can be made for.</summary>
    public interface IHasReportContext
    {
        ReportContext ReportContext { get; }
    }

    /// <summary>A window or control that gives a report type an option (ReportContext.Option).</summary>
    public interface IHasReportOption
    {
        object GetReportOption(int reportTemplateTypeKey);
    }

    /// <summary>A report type offered for a context.</summary>
    public class ReportLink
    {
        public ReportLink(ReportTemplateType templateType)
        {
            TemplateType = templateType;
        }

        public ReportTemplateType TemplateType { get; }
    }

    public class ReportLinks : Collection<ReportLink>
    {
    }
}
