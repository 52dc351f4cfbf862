using System;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Opens the report template editor; the program sets ReportTemplateUI.Instance.
    /// </summary>
    public interface IReportTemplateUI
    {
        void NewReportTemplate(ReportTemplateType reportTemplateType);
        void EditReportTemplate(Guid id, int reportTemplateTypeKey);
    }
}
