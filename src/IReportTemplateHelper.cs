namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// An add-on registered with FormReportTemplateEdit.RegisterReportTemplateHelper; it sets up
    /// each template editor as it loads, e.g. with items in its MenuMore.
    /// </summary>
    public interface IReportTemplateHelper
    {
        void SetUpFormReportTemplateEdit(FormReportTemplateEdit form);
    }
}
