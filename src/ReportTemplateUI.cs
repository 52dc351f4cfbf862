/*
 * Holds one shared report template UI implementation, publicly settable.
 */
using System.Windows.Forms;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
    public static class ReportTemplateUI
    {
        public static IReportTemplateUI Instance { get; set; }
    }
}
