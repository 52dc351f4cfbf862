/*
 * Edits one report template in a docked dialog. The template is either passed in or loaded by id
 * and type key when the form is first shown. All constructors chain through the protected one,
 * which builds the controls and listens for item changes in the editor control. SetReportTemplate
 * keeps Id, Key, the bound business object and the editor control in step. Statically registered
 * helpers adjust each instance on load. Save as builds a new template from the current one and
 * saves it through the same rebind path used by OK/Apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Base;
using Dravidor.Windows;
using Dravidor.Windows.Csla;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormReportTemplateEdit : FormDockBaseEdit
    {
        private FormReportTemplateBase m_formReportTemplateBase;

        private BtnButton btnCreateReport;
        private Panel pnlEdit;
        private CtlReportTemplateEdit ctlReportTemplateEdit;
        private BtnButton btnSaveAs;
        private Panel pnlSaveAsCreateReport;
        private LblLabel lblSpacerSaveAs;
        private LblLabel lblSpacerCreateReport;

        private IContainer components = null;

        /// <summary>
        /// Shared by all instances; each registered helper is run against every form in OnLoad, in
        /// registration order.
        /// </summary>
        private static List<IReportTemplateHelper> s_reportTemplateHelpers = new List<IReportTemplateHelper>();

        /// <summary>
        /// Set by the id/key constructor or by SetReportTemplate; TryLoadAsync reads Id and Key to
        /// pick the type and fetch the template.
        /// </summary>
        public Guid Id
        {
            get;
            private set;
        }

        public int Key
        {
            get;
            private set;
        }

        protected FormReportTemplateEdit()
        {
            InitializeComponent();

            ApplyVisible = true;

            ctlReportTemplateEdit.CurrentItemChanged += OnCurrentItemChanged;
        }

        /// <summary>
        /// Records only id and key; the editor control keeps a null template, so OnShown fetches
        /// it.
        /// </summary>
        public FormReportTemplateEdit(Guid id, int key) : this()
        {
            Id = id;
            Key = key;
        }

        public FormReportTemplateEdit(ReportTemplate reportTemplate) : this()
        {
            SetReportTemplate(reportTemplate);
        }

        public FormReportTemplateEdit(FormReportTemplateBase formReportTemplateBase, ReportTemplate reportTemplate) : this(reportTemplate)
        {
            m_formReportTemplateBase = formReportTemplateBase;
        }

        /// <summary>
        /// In read-only mode Cancel becomes Close and OK/Apply are hidden; SaveAs reverses this
        /// once a copy has been saved.
        /// </summary>
        public FormReportTemplateEdit(FormReportTemplateBase formReportTemplateBase, ReportTemplate reportTemplate, bool isReadOnly) : this(formReportTemplateBase, reportTemplate)
        {
            if (isReadOnly) SetCancelTextToCloseAndHideOKApply();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // With no owning base form CreateReport has nothing to call, so its button is removed.
            if (m_formReportTemplateBase is null) btnCreateReport.Hide();

            SetUpFormReportTemplateEdit(this);
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (DesignMode) return;

            BeforeLoading();

            // A fetch happens only when no template came through a constructor.
            if (ctlReportTemplateEdit.ReportTemplate is null)
                await TryLoadAsync();

            AfterLoading();

            ctlReportTemplateEdit.OnShown();
        }

        public override string HelpKeyword => "report-templates";

        /// <summary>
        /// Failures are shown to the user instead of being rethrown, which leaves the editor
        /// without a template.
        /// </summary>
        private async Task TryLoadAsync()
        {
            try
            {
                ReportTemplateType type =
                    ReportInterfaceConsumer.Instance.ReportTemplateTypes.GetReportTemplateType(Key);
                ReportTemplate reportTemplate = await ReportTemplate.GetReportTemplateAsync(Id, type);

                SetReportTemplate(reportTemplate);
            }
            catch (Exception ex)
            {
                UIHelper.ShowLoadFailedMessage(StringsScb.ReportTemplate, ex);
            }
        }

        /// <summary>
        /// Dereferences reportTemplate at once, so a null argument throws here.
        /// </summary>
        private void SetReportTemplate(ReportTemplate reportTemplate)
        {
            Id = reportTemplate.Id;
            Key = reportTemplate.ReportTemplateType.Key;

            BusinessObject = reportTemplate;
            ctlReportTemplateEdit.ReportTemplate = reportTemplate;
        }

        public ReportTemplate ReportTemplate => ctlReportTemplateEdit.ReportTemplate;

        public ContextMenuStrip MenuMore => ctlReportTemplateEdit.menuMore;

        public void RefreshFieldsFilter()
        {
            ctlReportTemplateEdit.RefreshFieldsFilter();
        }

        /// <summary>
        /// The editor control does the actual save and rebind. Only when it reports completion is
        /// BusinessObject re-pointed to the template the control now holds and the current-item
        /// change raised.
        /// </summary>
        protected override async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            BeforeRebindUI(saveObject);

            bool operationCompleted = await ctlReportTemplateEdit.RebindUIAsync(saveObject, rebind);

            if (operationCompleted)
            {
                BusinessObject = ReportTemplate;

                OnCurrentItemChanged(bindObject, new EventArgs());
            }

            AfterRebindUI(saveObject, operationCompleted);

            return operationCompleted;
        }

        /// <summary>
        /// Cancelling the name prompt leaves the form untouched. Example: on a read-only form, Save
        /// as saves the new named template and then restores Cancel and OK/Apply, so the copy can
        /// be edited.
        /// </summary>
        private async void SaveAs(object sender, EventArgs e)
        {
            using FormStringEdit form = new FormStringEdit(StringsWin.SaveAsCaption, string.Empty);
            form.StartPosition = FormStartPosition.CenterParent;
            if (form.ShowDialog(this) != DialogResult.OK) return;

            ReportTemplate reportTemplate = ReportTemplate.NewReportTemplate(ReportTemplate);

            reportTemplate.Name = form.Value;

            SetReportTemplate(reportTemplate);

            await RebindUIAsync(saveObject: true, rebind: true);

            SetCancelTextToCancelAndShowOKApply();
        }

        private void CreateReport(object sender, EventArgs e)
        {
            // The returned task is discarded, so the click handler returns immediately.
            _ = m_formReportTemplateBase.CreateReportAsync(ReportTemplate, showSaveFileDialog: false);
        }

        public static void RegisterReportTemplateHelper(IReportTemplateHelper reportTemplateHelper)
        {
            s_reportTemplateHelpers.Add(reportTemplateHelper);
        }

        private static void SetUpFormReportTemplateEdit(FormReportTemplateEdit form)
        {
            foreach (var reportTemplateHelper in s_reportTemplateHelpers) reportTemplateHelper.SetUpFormReportTemplateEdit(form);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnCreateReport = new BtnButton();
            pnlEdit = new Panel();
            ctlReportTemplateEdit = new CtlReportTemplateEdit();
            btnSaveAs = new BtnButton();
            lblSpacerCreateReport = new LblLabel();
            lblSpacerSaveAs = new LblLabel();
            pnlSaveAsCreateReport = new Panel();
            ((ISupportInitialize) bindObject).BeginInit();
            ((ISupportInitialize) ewiProvider).BeginInit();
            pnlMain.SuspendLayout();
            pnlBottomBaseDialog.SuspendLayout();
            pnlEdit.SuspendLayout();
            pnlSaveAsCreateReport.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(pnlEdit);
            pnlMain.Size = new Size(964, 646);
            // 
            // pnlBottomBaseDialog
            // 
            pnlBottomBaseDialog.Controls.Add(pnlSaveAsCreateReport);
            pnlBottomBaseDialog.Location = new Point(0, 646);
            pnlBottomBaseDialog.Size = new Size(964, 35);
            pnlBottomBaseDialog.Controls.SetChildIndex(pnlSaveAsCreateReport, 0);
            // 
            // btnCreateReport
            // 
            btnCreateReport.Dock = DockStyle.Right;
            btnCreateReport.Location = new Point(94, 0);
            btnCreateReport.Name = "btnCreateReport";
            btnCreateReport.Size = new Size(100, 23);
            btnCreateReport.TabIndex = 2;
            btnCreateReport.Text = "Create report";
            btnCreateReport.Click += CreateReport;
            // 
            // pnlEdit
            // 
            pnlEdit.Controls.Add(ctlReportTemplateEdit);
            pnlEdit.Dock = DockStyle.Fill;
            pnlEdit.Location = new Point(0, 0);
            pnlEdit.Name = "pnlEdit";
            pnlEdit.Padding = new Padding(9, 9, 9, 3);
            pnlEdit.Size = new Size(964, 646);
            pnlEdit.TabIndex = 0;
            // 
            // ctlReportTemplateEdit
            // 
            ctlReportTemplateEdit.Dock = DockStyle.Fill;
            ctlReportTemplateEdit.Location = new Point(9, 9);
            ctlReportTemplateEdit.Name = "ctlReportTemplateEdit";
            ctlReportTemplateEdit.Padding = new Padding(0, 0, 0, 3);
            ctlReportTemplateEdit.ReportTemplate = null;
            ctlReportTemplateEdit.Size = new Size(946, 634);
            ctlReportTemplateEdit.TabIndex = 0;
            // 
            // btnSaveAs
            // 
            btnSaveAs.Dock = DockStyle.Right;
            btnSaveAs.Location = new Point(13, 0);
            btnSaveAs.Name = "btnSaveAs";
            btnSaveAs.Size = new Size(75, 23);
            btnSaveAs.TabIndex = 0;
            btnSaveAs.Text = "Save as...";
            btnSaveAs.Click += SaveAs;
            // 
            // lblSpacerCreateReport
            // 
            lblSpacerCreateReport.Dock = DockStyle.Right;
            lblSpacerCreateReport.Location = new Point(194, 0);
            lblSpacerCreateReport.Name = "lblSpacerCreateReport";
            lblSpacerCreateReport.Size = new Size(6, 23);
            lblSpacerCreateReport.TabIndex = 101;
            // 
            // lblSpacerSaveAs
            // 
            lblSpacerSaveAs.Dock = DockStyle.Right;
            lblSpacerSaveAs.Location = new Point(88, 0);
            lblSpacerSaveAs.Name = "lblSpacerSaveAs";
            lblSpacerSaveAs.Size = new Size(6, 23);
            lblSpacerSaveAs.TabIndex = 1;
            // 
            // pnlSaveAsCreateReport
            // 
            pnlSaveAsCreateReport.Controls.Add(btnSaveAs);
            pnlSaveAsCreateReport.Controls.Add(lblSpacerSaveAs);
            pnlSaveAsCreateReport.Controls.Add(btnCreateReport);
            pnlSaveAsCreateReport.Controls.Add(lblSpacerCreateReport);
            pnlSaveAsCreateReport.Dock = DockStyle.Right;
            pnlSaveAsCreateReport.Location = new Point(515, 0);
            pnlSaveAsCreateReport.Name = "pnlSaveAsCreateReport";
            pnlSaveAsCreateReport.Padding = new Padding(0, 0, 0, 12);
            pnlSaveAsCreateReport.Size = new Size(200, 35);
            pnlSaveAsCreateReport.TabIndex = 0;
            // 
            // FormReportTemplateEdit
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(964, 681);
            MinimumSize = new Size(800, 600);
            Name = "FormReportTemplateEdit";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Edit Report Template";
            ((ISupportInitialize) bindObject).EndInit();
            ((ISupportInitialize) ewiProvider).EndInit();
            pnlMain.ResumeLayout(false);
            pnlBottomBaseDialog.ResumeLayout(false);
            pnlBottomBaseDialog.PerformLayout();
            pnlEdit.ResumeLayout(false);
            pnlSaveAsCreateReport.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
