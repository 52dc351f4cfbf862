/*
 * Opens a report template editor window, either for a new template of a given type or for an
 * existing template by id and type key.
 */
using System;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI;

namespace Dravidor.Cooperative
{
    /// <summary>
    /// Opens the report template editor as a window.
    /// </summary>
    public class ProgramReportTemplateUI : IReportTemplateUI
    {
        public void NewReportTemplate(ReportTemplateType reportTemplateType)
        {
            new FormReportTemplateEdit(ReportTemplate.NewReportTemplate(reportTemplateType)).Show();
        }

        public void EditReportTemplate(Guid id, int reportTemplateTypeKey)
        {
            // Nothing tracks these windows, so each call opens another one, even for the same id.
            new FormReportTemplateEdit(id, reportTemplateTypeKey).Show();
        }
    }
}
