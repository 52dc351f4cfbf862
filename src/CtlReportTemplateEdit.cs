/*
 * A WinForms panel for editing a report template. Its name, title, areas, paper size and
 * orientation are bound through bindObject. Its fields appear in a reorderable grid bound through
 * bindFields, over a sorted, filterable wrapper of the template's Fields. Each template option
 * gets a child control, and those controls are created once. Assigning a non-null ReportTemplate
 * calls BeginEdit and rebinds everything; RebindUIAsync later ends that edit by saving or
 * cancelling. Ctrl+U and Ctrl+D are caught in key preview to move the selected fields. Changes
 * from every binding source surface as one CurrentItemChanged event.
 */
using Dravidor.Business;
using Dravidor.Business.Csla;
using Dravidor.Cooperative.Business;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using Dravidor.Windows.Csla;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    /// <summary>
    /// Report template panel.
    /// </summary>
    public class CtlReportTemplateEdit : UserControlBase
    {
        #region Private Instance Variables

        /// <summary>
        /// Replaced by the instance returned from SaveAsync after a successful save.
        /// </summary>
        private ReportTemplate m_reportTemplate;
        /// <summary>
        /// Kept so its FilterChanging and SortChanging handlers can be detached before a new
        /// wrapper is built on rebind.
        /// </summary>
        private FilterableBindingList<ReportTemplateField> m_filterGrid;
        /// <summary>
        /// Keyed by each option's Option value and filled only from the first template bound. Every
        /// later template's options must use keys already present, or the dictionary indexer in
        /// CreateOptionsControls throws.
        /// </summary>
        private Dictionary<int, CtlReportTemplateOption> m_optionControls;

        #endregion

        #region Native Methods

        /// <summary>
        /// Win32 message identifiers, used by ProcessKeyPreview to tell key-down messages from
        /// character messages.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CHAR = 0x0102;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSCHAR = 0x0106;
        private const int WM_IME_CHAR = 0x0286;
        /// <summary>
        /// Makes PeekMessage take the matched message off the queue instead of only inspecting it.
        /// </summary>
        private const int PM_REMOVE = 0x0001;

        /// <summary>
        /// Mirrors the Win32 MSG layout, with the point split into two ints; the field order must
        /// match for marshalling.
        /// </summary>
        private struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int pt_x;
            public int pt_y;
        }

        /// <summary>
        /// Used only by RemovePendingMessages to drain queued character messages.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto)]
        private static extern bool PeekMessage([In, Out] ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CtlReportTemplateEdit()
        {
            // Must run first, since everything below uses the designer-created controls.
            InitializeComponent();

            // In the designer only the layout is built; bindings, combo data sources and event
            // hooks are set up at run time.
            if (IsDesignMode)
                return;

            // Set up the data bindings
            SetUpBindings();

            // Set up the grid and grid toolstrip
            SetGrid(grid);
            // Links the toolbar checkbox to the grid's show-selected-only filtering.
            grid.SetChkShowSelectedItemsOnly(chkShowSelectedItemsOnly, true, null);

            // Set up data sources
            cboPaperSize.SetDataSource(PaperSizeEnumExtensions.GetList());
            cboPageOrientation.SetDataSource(PageOrientationEnumExtensions.GetList());
            cboAlignmentHorizontal.SetDataSource(AlignmentHorizontalExtensions.GetList());

            // Register events
            bindObject.CurrentItemChanged += OnCurrentItemChanged;
            // List changes in the fields grid also raise CurrentItemChanged, not only changes of
            // the template object.
            bindFields.ListChanged += OnCurrentItemChanged;
        }
        #endregion

        #region Private Data Bindings

        /// <summary>
        /// Only the template-level controls are bound here; txtHeader and cboAlignmentHorizontal
        /// are bound to bindFields in InitializeComponent.
        /// </summary>
        private void SetUpBindings()
        {
            txtName.Bind(bindObject, ReportTemplate.NameProperty);
            txtTitle.Bind(bindObject, ReportTemplate.TitleProperty);
            txtAreas.Bind(bindObject, ReportTemplate.AreasProperty);
            cboPaperSize.Bind(bindObject, ReportTemplate.PaperSizeProperty);
            cboPageOrientation.Bind(bindObject, ReportTemplate.PageOrientationProperty);
        }

        #endregion

        #region Public Load/Create/Save Methods

        public override void OnShown()
        {
            base.OnShown();

            // menuMore is public, so the more button appears only if items were added to it before
            // the panel was shown.
            if (menuMore.Items.Count > 0)
                btnMenuMore.Visible = true;

            // Auto size DataGridView cells
            grid.SetAutoSizeModeNotSetAndWidthPlusMarginAllCells(DataGridViewAutoSizeOption.MinimizeFirst);
        }

        /// <summary>
        /// Gets and sets report template.
        /// </summary>
        public ReportTemplate ReportTemplate
        {
            get => m_reportTemplate;
            // Every assignment rebinds, including null, which clears the bindings.
            set
            {
                m_reportTemplate = value;
                BindUI();
            }
        }

        /// <summary>
        /// Binds user interface to business object.
        /// </summary>
        private void BindUI()
        {
            if (m_reportTemplate == null)
            {
                // With a type as DataSource the binding sources keep their schema but hold no
                // item.
                bindObject.DataSource = typeof(ReportTemplate);
                bindFields.DataSource = typeof(ReportTemplateFields);
            }
            else
            {
                // Opens an edit level that RebindUIAsync closes with ApplyEdit or CancelEdit, so
                // each BindUI call with a template starts a new one.
                m_reportTemplate.BeginEdit();

                bindObject.DataSource = m_reportTemplate;

                // Fields grid
                if (m_filterGrid != null)
                    m_filterGrid.FilterChanging -= OnFilterOrSortChanging;
                // Detaches from the previous wrapper so its events no longer end edits on this
                // grid.
                if (m_filterGrid != null)
                    m_filterGrid.SortChanging -= OnFilterOrSortChanging;
                // Sorted ascending by SortOrder, so after a move the row order follows the new
                // SortOrder values once the sort is refreshed.
                var sortableFields = new SortableBindingList<ReportTemplateField>(m_reportTemplate.Fields);
                sortableFields.ApplySort(ReportTemplateField.SortOrderProperty.Name, ListSortDirection.Ascending);
                m_filterGrid = grid.CreateFilter(sortableFields);
                bindFields.BindUI(m_filterGrid, grid, null, null, null, null);
                m_filterGrid.FilterChanging += OnFilterOrSortChanging;
                m_filterGrid.SortChanging += OnFilterOrSortChanging;
                grid.UpdateShowSelectedItemsOnlyText();

                // Options
                CreateOptionsControls();
            }
        }

        /// <summary>
        /// Ends grid edit before filter or sort changing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFilterOrSortChanging(object sender, EventArgs e)
        {
            // Commits a pending cell edit before the filter or sort reshuffles the rows underneath
            // it.
            bindFields.EndEdit();
        }

        /// <summary>
        /// Refreshes the fields filter.
        /// </summary>
        public void RefreshFieldsFilter()
        {
            grid.RefreshFilter();
        }

        /// <summary>
        /// The custom option controls, conditionally shown depending on report template.
        /// </summary>
        /// <remarks>
        /// Custom option controls are initialized only once when required, and they bind through child binding
        /// source <see cref="CtlReportTemplateOption.bindOption" />.
        /// </remarks>
        private void CreateOptionsControls()
        {
            var options = m_reportTemplate.Options;

            // Create controls (first time init only)
            if (m_optionControls == null)
            {
                // Dictionary.Add throws if two options in the first template share an Option
                // value.
                m_optionControls = new Dictionary<int, CtlReportTemplateOption>();
                foreach (var o in options)
                {
                    var control = new CtlReportTemplateOption();
                    m_optionControls.Add(o.Option, control);
                    // Edits inside any option control also raise this panel's CurrentItemChanged.
                    control.bindOption.CurrentItemChanged += OnCurrentItemChanged;
                    pnlOptions.Controls.Add(control);
                }
            }
            
            // Rebind controls
            foreach (var o in options)
                m_optionControls[o.Option].BindUI(o);

            // Labels
            pnlOptionsLabel.Visible = options.Count > 0;
        }

        /// <summary>
        /// Rebinds user interface to business object by refreshing the object
        /// </summary>
        internal async Task<bool> RebindUIAsync(bool saveObject, bool rebind)
        {
            // Set to true only after a successful save or a cancel; a failed save leaves it false.
            var operationCompleted = false;

            // Turn off list change notifications to prevent unnecessary currency manager errors and fire events,
            // because binding will be refreshed again after "Cancel" or "Save" - a side effect of default factory save methods
            bindObject.RaiseListChangedEvents = false;
            bindFields.RaiseListChangedEvents = false;
            // m_optionControls is null until a non-null template has been bound, so this method
            // requires that.
            foreach (var ctl in m_optionControls.Values)
                ctl.bindOption.RaiseListChangedEvents = false;

            try
            {
                // Unbind before save to get transient data
                bindFields.Unbind(saveObject);
                bindObject.Unbind(saveObject);
                foreach (var ctl in m_optionControls.Values)
                    ctl.bindOption.Unbind(saveObject);

                // Save or cancel
                if (saveObject)
                {
                    // Commits the edit level opened by BeginEdit in BindUI before saving.
                    m_reportTemplate.ApplyEdit();
                    try
                    {
                        // The save returns a new object, which replaces the field. On an exception
                        // the error is shown and operationCompleted stays false, so the finally
                        // block rebinds.
                        m_reportTemplate = await m_reportTemplate.SaveAsync();
                        operationCompleted = true;
                        ObjectEventHelper.Instance.OnObjectSaved(this, m_reportTemplate);
                    }
                    catch (Exception ex)
                    {
                        FormMessage.ShowError(ex);
                    }
                }
                else
                {
                    // Restores the template to its state at the matching BeginEdit.
                    m_reportTemplate.CancelEdit();
                    operationCompleted = true;
                }
            }
            finally
            {
                // Rebind after cancel or if forcing rebind after save, which
                // is necessary after changed or errors occur on the client side.
                // We do not rebind bindingsource because it does not refresh object properties,
                // and this prevents objects (e.g. checkboxes, children objects) from refreshing
                if (rebind || !operationCompleted)
                    BindUI();

                // Turn on list change notifications
                bindObject.RaiseListChangedEvents = true;
                // Notifications are turned back on after any BindUI call, so rebinding does not
                // raise list events midway.
                bindFields.RaiseListChangedEvents = true;
                foreach (var ctl in m_optionControls.Values)
                    ctl.bindOption.RaiseListChangedEvents = true;

                // Update bindingsource currency manager
                if (rebind || !operationCompleted)
                {
                    // Cases: save succeeds with rebind false, so nothing is rebound or reset.
                    // Cancel with rebind false is the same. A failed save, or any call with rebind
                    // true, rebinds and resets.
                    bindObject.ResetBindings(false);
                    bindFields.ResetBindings(false);
                    foreach (var ctl in m_optionControls.Values)
                        ctl.bindOption.ResetBindings(false);
                }
            }
            // Callers can use false to tell that the save failed and the edit is still open on a
            // rebound object.
            return operationCompleted;
        }
        #endregion

        #region Sorting

        /// <summary>
        /// Gets the current item.
        /// </summary>
        private ISortOrder Current => bindFields.Current as ISortOrder;

        /// <summary>
        /// Move report template fields selected up the list, and keeps focus on grid.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Instance containing event data.</param>
        private void MoveUp(object sender, EventArgs e)
        {
            MoveUp();
        }

        /// <summary>
        /// Move fields selected up the list.
        /// </summary>
        private void MoveUp()
        {
            // The selection is read as bound objects, not row indexes, so it survives the re-sort
            // and can be reselected at the end.
            var fields = m_reportTemplate.Fields;

            // Move selections to top
            if (chkShowSelectedItemsOnly.Checked)
                fields.MoveSelectedItemsToTop();
            var selected = grid.GetSelectedDataBoundItems<ReportTemplateField>();
            if (selected.Length == 0)
                return;
            // Captured before moving so the binding position can be restored to the same object
            // afterwards.
            var current = Current;

            // Move up
            var ordered = selected.OrderBy(s => s.SortOrder).ToArray();
            // Item i, in SortOrder order, moves only if its SortOrder exceeds i, so a block
            // already at the top stays put. Example: selected SortOrders 0, 1, 4 give 0>0 false,
            // 1>1 false, and 4>2 true, so only the last moves up once.
            for (var i = 0; i < ordered.Length; i++)
                if (ordered[i].SortOrder > i)
                    fields.MoveUp(ordered[i]);

            // Reposition
            if (current != null)
                SortAndReposition(current);

            // Select rows
            grid.SetRowsSelected(selected);
        }

        /// <summary>
        /// Move report template fields selected down the list, and keeps focus on grid.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Instance containing event data.</param>
        private void MoveDown(object sender, EventArgs e)
        {
            MoveDown();
        }

        /// <summary>
        /// Move fields selected down the list.
        /// </summary>
        private void MoveDown()
        {
            // Mirrors MoveUp, but walks the selection from the bottom so lower items move first.
            var fields = m_reportTemplate.Fields;

            // Move selections to top
            if (chkShowSelectedItemsOnly.Checked)
                fields.MoveSelectedItemsToTop();
            var selected = grid.GetSelectedDataBoundItems<ReportTemplateField>();
            if (selected.Length == 0)
                return;
            var current = Current;

            // Move down
            var ordered = selected.OrderByDescending(s => s.SortOrder).ToArray();
            // Item i, highest SortOrder first, moves only if its SortOrder is below RowCount-1-i.
            // Example: 5 rows with selected 4, 3, 1 give 4<4 false, 3<3 false, and 1<2 true, so
            // only the item at 1 moves down. RowCount is the grid's shown row count.
            for (var i = 0; i < ordered.Length; i++)
                if (ordered[i].SortOrder < grid.RowCount - 1)
                    if (ordered[i].SortOrder < grid.RowCount - 1 - i)
                        fields.MoveDown(ordered[i]);

            // Reposition
            if (current != null)
                SortAndReposition(current);

            // Select rows
            grid.SetRowsSelected(selected);
        }

        /// <summary>
        /// Re-sort the grid with the current sort column and re-position on the current object.
        /// </summary>
        /// <param name="current">Current item.</param>
        private void SortAndReposition(ISortOrder current)
        {
            // Reapplies the SortOrder sort so changed values appear as new row positions, then
            // finds the remembered object's new index.
            m_filterGrid.RefreshSort();
            bindFields.Position = bindFields.IndexOf(current);
        }
        #endregion

        #region Keyboard Shortcuts

        /// <summary>
        /// Command shortcuts.
        /// </summary>
        /// <param name="m">Message.</param>
        /// <returns>True if the keystroke was processed and consumed by the control, false otherwise.</returns>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs e = null;
            // Character messages pass straight to the base class; all others become a KeyEventArgs
            // that includes the current modifier keys.
            switch (m.Msg)
            {
                case WM_CHAR:
                case WM_SYSCHAR:
                case WM_IME_CHAR:
                    break;
                default:
                    // WParam is read through long so the cast works for both 32-bit and 64-bit
                    // pointer sizes.
                    e = new KeyEventArgs((Keys)((int)(long)m.WParam) | ModifierKeys);
                    switch (m.Msg)
                    {
                        case WM_KEYDOWN:
                        case WM_SYSKEYDOWN:
                            TrappedKeyDown(e);
                            break;
                    }
                    // After a handled shortcut, queued character messages are removed so Ctrl+U or
                    // Ctrl+D does not also reach the focused control as a typed character.
                    if (e.SuppressKeyPress)
                    {
                        RemovePendingMessages(WM_CHAR, WM_CHAR);
                        RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                        RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                    }
                    // Returning true stops further key processing; other keys, and key-up messages
                    // that never reach TrappedKeyDown, fall through to the base class.
                    if (e.Handled)
                        return true;
                    break;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Calls PeekMessage with PM_REMOVE until no message in the range remains for this
        /// control's window handle.
        /// </summary>
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            // Reading Handle on a disposed control would throw, so draining is skipped.
            if (IsDisposed)
                return;
            var msg = default(MSG);
            for (var hwnd = Handle; PeekMessage(ref msg, new HandleRef(this, hwnd), msgMin, msgMax, PM_REMOVE); )
                ;
        }

        /// <summary>
        /// Called when key pressed down.
        /// </summary>
        /// <param name="e">Key down event args.</param>
        private void TrappedKeyDown(KeyEventArgs e)
        {
            // Exact KeyData match, so Ctrl+Shift+U or Ctrl+Alt+U is not treated as the shortcut.
            if (e.KeyData == (Keys.U | Keys.Control))
            {
                MoveUp();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }

            else if (e.KeyData == (Keys.D | Keys.Control))
            {
                MoveDown();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
        #endregion

        #region Current Object Changed

        /// <summary>
        /// Event handler for current object changed
        /// </summary>
        public event EventHandler CurrentItemChanged;

        /// <summary>
        /// Handles current item changes for all binding sources.
        /// </summary>
        private void OnCurrentItemChanged(object sender, EventArgs e)
        {
            OnCurrentItemChanged();
        }

        /// <summary>
        /// Raises the current object changed event
        /// </summary>
        private void OnCurrentItemChanged()
        {
            // No subscribers means nothing is raised.
            if (CurrentItemChanged != null)
                CurrentItemChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        /// <summary>
        /// Internal, unlike most designer fields.
        /// </summary>
        internal BindingSource bindObject;
        private ErrorWarningInformationProvider ewiObject;
        private Panel pnlTop;
        private TxtTextBox txtName;
        private LblLabel lblName;
        private Panel pnlGrid;
        private GridSelectable grid;
        internal BindingSource bindFields;
        private BtnLightweight btnMoveUp;
        private BtnLightweight btnMoveDown;
        private ToolTip toolTip;
        private FlowLayoutPanel pnlOptions;
        private DataGridViewCheckBoxColumn colIsVisible;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colHeader;
        private DataGridViewTextBoxColumn colAlignmentHorizontalDisplay;
        private Panel pnlEdit;
        private LblLabel lblAlignmentHorizontal;
        private CboComboBox cboAlignmentHorizontal;
        private TxtTextBox txtHeader;
        private LblLabel lblHeader;
        private ErrorWarningInformationProvider ewiFields;
        private Panel pnlOptionsLabel;
        private LblHeadingSml lblOptions;
        private CtlTextBoxCaseChanger ctlTextBoxCaseChanger;
        private Panel pnlToolStrip;
        /// <summary>
        /// Public so a host can add menu items; OnShown shows btnMenuMore only when items exist.
        /// </summary>
        public ContextMenuStrip menuMore;
        private BtnDropDown btnMenuMore;
        private ChkLightweight chkShowSelectedItemsOnly;
        private TxtTextBox txtTitle;
        private LblLabel lblTitle;
        private TxtCue txtAreas;
        private LblLabel lblAreas;
        private LblLabel lblPageOrientation;
        private CboComboBox cboPageOrientation;
        private LblLabel lblPaperSize;
        private CboComboBox cboPaperSize;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container (binding sources, providers, tooltip, menu) is
            // disposed here; child controls are disposed by the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. txtHeader and cboAlignmentHorizontal bind to bindFields with
        /// OnPropertyChanged, so edits below the grid write to the current field row as typed. Each
        /// BeginInit or SuspendLayout is paired with EndInit or ResumeLayout at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ewiObject = new ErrorWarningInformationProvider(components);
            bindObject = new BindingSource(components);
            txtTitle = new TxtTextBox();
            txtAreas = new TxtCue();
            txtName = new TxtTextBox();
            txtHeader = new TxtTextBox();
            bindFields = new BindingSource(components);
            lblName = new LblLabel();
            pnlTop = new Panel();
            lblPageOrientation = new LblLabel();
            cboPageOrientation = new CboComboBox();
            lblPaperSize = new LblLabel();
            cboPaperSize = new CboComboBox();
            lblAreas = new LblLabel();
            lblTitle = new LblLabel();
            pnlToolStrip = new Panel();
            chkShowSelectedItemsOnly = new ChkLightweight();
            btnMenuMore = new BtnDropDown();
            menuMore = new ContextMenuStrip(components);
            btnMoveUp = new BtnLightweight();
            btnMoveDown = new BtnLightweight();
            pnlGrid = new Panel();
            grid = new GridSelectable();
            colIsVisible = new DataGridViewCheckBoxColumn();
            colName = new DataGridViewTextBoxColumn();
            colHeader = new DataGridViewTextBoxColumn();
            colAlignmentHorizontalDisplay = new DataGridViewTextBoxColumn();
            toolTip = new ToolTip(components);
            pnlOptions = new FlowLayoutPanel();
            pnlEdit = new Panel();
            ctlTextBoxCaseChanger = new CtlTextBoxCaseChanger();
            lblAlignmentHorizontal = new LblLabel();
            cboAlignmentHorizontal = new CboComboBox();
            lblHeader = new LblLabel();
            ewiFields = new ErrorWarningInformationProvider(components);
            pnlOptionsLabel = new Panel();
            lblOptions = new LblHeadingSml();
            ((ISupportInitialize)ewiObject).BeginInit();
            ((ISupportInitialize)bindObject).BeginInit();
            ((ISupportInitialize)bindFields).BeginInit();
            pnlTop.SuspendLayout();
            pnlToolStrip.SuspendLayout();
            pnlGrid.SuspendLayout();
            ((ISupportInitialize)grid).BeginInit();
            pnlEdit.SuspendLayout();
            ((ISupportInitialize)ewiFields).BeginInit();
            pnlOptionsLabel.SuspendLayout();
            SuspendLayout();
            // 
            // ewiObject
            // 
            ewiObject.ContainerControl = this;
            ewiObject.DataSource = bindObject;
            // 
            // bindObject
            // 
            bindObject.DataSource = typeof(ReportTemplate);
            // 
            // txtTitle
            // 
            ewiObject.SetIconPadding(txtTitle, 23);
            txtTitle.Location = new Point(200, 32);
            txtTitle.Margin = new Padding(3, 3, 0, 3);
            txtTitle.MaxLength = 100;
            txtTitle.Name = "txtTitle";
            txtTitle.Size = new Size(400, 23);
            txtTitle.TabIndex = 4;
            // 
            // txtAreas
            // 
            txtAreas.Cue = "Enter one area per line";
            txtAreas.Font = new Font("Segoe UI", 9F);
            txtAreas.ForeColor = SystemColors.GrayText;
            ewiObject.SetIconPadding(txtAreas, 23);
            txtAreas.Location = new Point(200, 61);
            txtAreas.Margin = new Padding(3, 3, 0, 3);
            txtAreas.Multiline = true;
            txtAreas.Name = "txtAreas";
            txtAreas.ScrollBars = ScrollBars.Vertical;
            txtAreas.Size = new Size(400, 68);
            txtAreas.TabIndex = 6;
            // 
            // txtName
            // 
            txtName.Location = new Point(200, 3);
            txtName.Margin = new Padding(3, 3, 0, 3);
            txtName.MaxLength = 50;
            txtName.Name = "txtName";
            txtName.Size = new Size(400, 23);
            txtName.TabIndex = 1;
            // 
            // txtHeader
            // 
            txtHeader.DataBindings.Add(new Binding("Text", bindFields, "Header", true, DataSourceUpdateMode.OnPropertyChanged));
            ewiFields.SetIconPadding(txtHeader, 23);
            txtHeader.Location = new Point(200, 3);
            txtHeader.Margin = new Padding(3, 3, 0, 3);
            txtHeader.MaxLength = 50;
            txtHeader.Name = "txtHeader";
            txtHeader.Size = new Size(230, 23);
            txtHeader.TabIndex = 1;
            // 
            // bindFields
            // 
            bindFields.DataSource = typeof(ReportTemplateFields);
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new Point(0, 6);
            lblName.Name = "lblName";
            lblName.Size = new Size(42, 15);
            lblName.TabIndex = 0;
            lblName.Text = "Name:";
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(lblPageOrientation);
            pnlTop.Controls.Add(cboPageOrientation);
            pnlTop.Controls.Add(lblPaperSize);
            pnlTop.Controls.Add(cboPaperSize);
            pnlTop.Controls.Add(txtAreas);
            pnlTop.Controls.Add(lblAreas);
            pnlTop.Controls.Add(txtTitle);
            pnlTop.Controls.Add(lblTitle);
            pnlTop.Controls.Add(pnlToolStrip);
            pnlTop.Controls.Add(txtName);
            pnlTop.Controls.Add(lblName);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(616, 219);
            pnlTop.TabIndex = 0;
            // 
            // lblPageOrientation
            // 
            lblPageOrientation.AutoSize = true;
            lblPageOrientation.Location = new Point(0, 167);
            lblPageOrientation.Name = "lblPageOrientation";
            lblPageOrientation.Size = new Size(97, 15);
            lblPageOrientation.TabIndex = 9;
            lblPageOrientation.Text = "Page orientation:";
            // 
            // cboPageOrientation
            // 
            cboPageOrientation.DropDownStyle = ComboBoxStyle.DropDownList;
            cboPageOrientation.FormattingEnabled = true;
            cboPageOrientation.Location = new Point(200, 164);
            cboPageOrientation.Name = "cboPageOrientation";
            cboPageOrientation.Size = new Size(230, 23);
            cboPageOrientation.TabIndex = 10;
            // 
            // lblPaperSize
            // 
            lblPaperSize.AutoSize = true;
            lblPaperSize.Location = new Point(0, 138);
            lblPaperSize.Name = "lblPaperSize";
            lblPaperSize.Size = new Size(62, 15);
            lblPaperSize.TabIndex = 7;
            lblPaperSize.Text = "Paper size:";
            // 
            // cboPaperSize
            // 
            cboPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cboPaperSize.FormattingEnabled = true;
            cboPaperSize.Location = new Point(200, 135);
            cboPaperSize.Name = "cboPaperSize";
            cboPaperSize.Size = new Size(230, 23);
            cboPaperSize.TabIndex = 8;
            // 
            // lblAreas
            // 
            lblAreas.AutoSize = true;
            lblAreas.Location = new Point(0, 64);
            lblAreas.Name = "lblAreas";
            lblAreas.Size = new Size(94, 15);
            lblAreas.TabIndex = 5;
            lblAreas.Text = "Areas (optional):";
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Location = new Point(0, 35);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(88, 15);
            lblTitle.TabIndex = 3;
            lblTitle.Text = "Title (optional):";
            // 
            // pnlToolStrip
            // 
            pnlToolStrip.Controls.Add(chkShowSelectedItemsOnly);
            pnlToolStrip.Controls.Add(btnMenuMore);
            pnlToolStrip.Controls.Add(btnMoveUp);
            pnlToolStrip.Controls.Add(btnMoveDown);
            pnlToolStrip.Dock = DockStyle.Bottom;
            pnlToolStrip.Location = new Point(0, 193);
            pnlToolStrip.Name = "pnlToolStrip";
            pnlToolStrip.Padding = new Padding(0, 0, 3, 3);
            pnlToolStrip.Size = new Size(616, 26);
            pnlToolStrip.TabIndex = 2;
            // 
            // chkShowSelectedItemsOnly
            // 
            chkShowSelectedItemsOnly.Appearance = Appearance.Button;
            chkShowSelectedItemsOnly.AutoSize = true;
            chkShowSelectedItemsOnly.Dock = DockStyle.Right;
            chkShowSelectedItemsOnly.Image = Properties.Resources.View16;
            chkShowSelectedItemsOnly.Location = new Point(567, 0);
            chkShowSelectedItemsOnly.MinimumSize = new Size(23, 23);
            chkShowSelectedItemsOnly.Name = "chkShowSelectedItemsOnly";
            chkShowSelectedItemsOnly.Size = new Size(23, 23);
            chkShowSelectedItemsOnly.TabIndex = 9;
            chkShowSelectedItemsOnly.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(chkShowSelectedItemsOnly, "Show selected fields only");
            chkShowSelectedItemsOnly.UseVisualStyleBackColor = false;
            // 
            // btnMenuMore
            // 
            btnMenuMore.Dock = DockStyle.Right;
            btnMenuMore.DropDownMenu = menuMore;
            btnMenuMore.DropDownMenuAlignRight = true;
            btnMenuMore.Image = Properties.Resources.Menu16;
            btnMenuMore.IsLightweight = true;
            btnMenuMore.Location = new Point(590, 0);
            btnMenuMore.Margin = new Padding(3, 3, 3, 0);
            btnMenuMore.Name = "btnMenuMore";
            btnMenuMore.Size = new Size(23, 23);
            btnMenuMore.TabIndex = 10;
            toolTip.SetToolTip(btnMenuMore, "Open menu");
            btnMenuMore.Visible = false;
            // 
            // menuMore
            // 
            menuMore.Name = "menuMore";
            menuMore.Size = new Size(61, 4);
            // 
            // btnMoveUp
            // 
            btnMoveUp.Image = Properties.Resources.ArrowUp16;
            btnMoveUp.IsLightweight = true;
            btnMoveUp.Location = new Point(3, 0);
            btnMoveUp.Margin = new Padding(3, 3, 0, 0);
            btnMoveUp.Name = "btnMoveUp";
            btnMoveUp.Size = new Size(23, 23);
            btnMoveUp.TabIndex = 0;
            toolTip.SetToolTip(btnMoveUp, "Move up (Ctrl + U)");
            btnMoveUp.Click += new EventHandler(MoveUp);
            // 
            // btnMoveDown
            // 
            btnMoveDown.Image = Properties.Resources.ArrowDown16;
            btnMoveDown.IsLightweight = true;
            btnMoveDown.Location = new Point(26, 0);
            btnMoveDown.Margin = new Padding(0, 3, 3, 0);
            btnMoveDown.Name = "btnMoveDown";
            btnMoveDown.Size = new Size(23, 23);
            btnMoveDown.TabIndex = 1;
            toolTip.SetToolTip(btnMoveDown, "Move down (Ctrl + D)");
            btnMoveDown.Click += new EventHandler(MoveDown);
            // 
            // pnlGrid
            // 
            pnlGrid.Controls.Add(grid);
            pnlGrid.Dock = DockStyle.Fill;
            pnlGrid.Location = new Point(0, 219);
            pnlGrid.Name = "pnlGrid";
            pnlGrid.Padding = new Padding(3, 0, 3, 3);
            pnlGrid.Size = new Size(616, 87);
            pnlGrid.TabIndex = 1;
            // 
            // grid
            // 
            grid.AutoGenerateColumns = false;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.Columns.AddRange(new DataGridViewColumn[] {
                colIsVisible,
                colName,
                colHeader,
                colAlignmentHorizontalDisplay});
            grid.DataPropertyName = "IsVisible";
            grid.DataSource = bindFields;
            grid.Dock = DockStyle.Fill;
            grid.Location = new Point(3, 0);
            grid.MultiSelect = true;
            grid.Name = "grid";
            grid.ReadOnly = false;
            grid.Size = new Size(610, 84);
            grid.TabIndex = 0;
            // 
            // colIsVisible
            // 
            colIsVisible.DataPropertyName = "IsVisible";
            colIsVisible.HeaderText = "";
            colIsVisible.Name = "colIsVisible";
            colIsVisible.ToolTipText = "Click for more options";
            colIsVisible.Width = 40;
            // 
            // colName
            // 
            colName.DataPropertyName = "Name";
            colName.HeaderText = "Name";
            colName.Name = "colName";
            colName.ReadOnly = true;
            colName.SortMode = DataGridViewColumnSortMode.NotSortable;
            colName.Width = 200;
            // 
            // colHeader
            // 
            colHeader.DataPropertyName = "Header";
            colHeader.HeaderText = "Header";
            colHeader.Name = "colHeader";
            colHeader.Width = 200;
            // 
            // colAlignmentHorizontalDisplay
            // 
            colAlignmentHorizontalDisplay.DataPropertyName = "AlignmentHorizontalDisplay";
            colAlignmentHorizontalDisplay.HeaderText = "Horizontal alignment";
            colAlignmentHorizontalDisplay.Name = "colAlignmentHorizontalDisplay";
            colAlignmentHorizontalDisplay.ReadOnly = true;
            colAlignmentHorizontalDisplay.Width = 150;
            // 
            // pnlOptions
            // 
            pnlOptions.AutoSize = true;
            pnlOptions.Dock = DockStyle.Bottom;
            pnlOptions.FlowDirection = FlowDirection.TopDown;
            pnlOptions.Location = new Point(0, 397);
            pnlOptions.Margin = new Padding(0, 3, 3, 3);
            pnlOptions.Name = "pnlOptions";
            pnlOptions.Size = new Size(616, 0);
            pnlOptions.TabIndex = 4;
            pnlOptions.WrapContents = false;
            // 
            // pnlEdit
            // 
            pnlEdit.Controls.Add(ctlTextBoxCaseChanger);
            pnlEdit.Controls.Add(lblAlignmentHorizontal);
            pnlEdit.Controls.Add(cboAlignmentHorizontal);
            pnlEdit.Controls.Add(txtHeader);
            pnlEdit.Controls.Add(lblHeader);
            pnlEdit.Dock = DockStyle.Bottom;
            pnlEdit.Location = new Point(0, 306);
            pnlEdit.Name = "pnlEdit";
            pnlEdit.Size = new Size(616, 61);
            pnlEdit.TabIndex = 2;
            // 
            // ctlTextBoxCaseChanger
            // 
            ctlTextBoxCaseChanger.Location = new Point(430, 3);
            ctlTextBoxCaseChanger.Margin = new Padding(0, 3, 3, 3);
            ctlTextBoxCaseChanger.Name = "ctlTextBoxCaseChanger";
            ctlTextBoxCaseChanger.Size = new Size(23, 23);
            ctlTextBoxCaseChanger.TabIndex = 2;
            ctlTextBoxCaseChanger.TextBox = txtHeader;
            // 
            // lblAlignmentHorizontal
            // 
            lblAlignmentHorizontal.AutoSize = true;
            lblAlignmentHorizontal.Location = new Point(0, 35);
            lblAlignmentHorizontal.Name = "lblAlignmentHorizontal";
            lblAlignmentHorizontal.Size = new Size(122, 15);
            lblAlignmentHorizontal.TabIndex = 2;
            lblAlignmentHorizontal.Text = "Horizontal alignment:";
            // 
            // cboAlignmentHorizontal
            // 
            cboAlignmentHorizontal.DataBindings.Add(new Binding("SelectedValue", bindFields, "AlignmentHorizontal", true, DataSourceUpdateMode.OnPropertyChanged));
            cboAlignmentHorizontal.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAlignmentHorizontal.FormattingEnabled = true;
            cboAlignmentHorizontal.Location = new Point(200, 32);
            cboAlignmentHorizontal.Name = "cboAlignmentHorizontal";
            cboAlignmentHorizontal.Size = new Size(230, 23);
            cboAlignmentHorizontal.TabIndex = 3;
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Location = new Point(0, 6);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(48, 15);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header:";
            // 
            // ewiFields
            // 
            ewiFields.ContainerControl = this;
            ewiFields.DataSource = bindFields;
            // 
            // pnlOptionsLabel
            // 
            pnlOptionsLabel.Controls.Add(lblOptions);
            pnlOptionsLabel.Dock = DockStyle.Bottom;
            pnlOptionsLabel.Location = new Point(0, 367);
            pnlOptionsLabel.Name = "pnlOptionsLabel";
            pnlOptionsLabel.Size = new Size(616, 30);
            pnlOptionsLabel.TabIndex = 3;
            pnlOptionsLabel.Visible = false;
            // 
            // lblOptions
            // 
            lblOptions.AutoSize = true;
            lblOptions.Location = new Point(0, 12);
            lblOptions.Margin = new Padding(3, 0, 0, 0);
            lblOptions.Name = "lblOptions";
            lblOptions.Size = new Size(49, 15);
            lblOptions.TabIndex = 1;
            lblOptions.Text = "Options";
            // 
            // CtlReportTemplateEdit
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlGrid);
            Controls.Add(pnlEdit);
            Controls.Add(pnlTop);
            Controls.Add(pnlOptionsLabel);
            Controls.Add(pnlOptions);
            Name = "CtlReportTemplateEdit";
            Padding = new Padding(0, 0, 0, 3);
            Size = new Size(616, 400);
            ((ISupportInitialize)ewiObject).EndInit();
            ((ISupportInitialize)bindObject).EndInit();
            ((ISupportInitialize)bindFields).EndInit();
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            pnlToolStrip.ResumeLayout(false);
            pnlToolStrip.PerformLayout();
            pnlGrid.ResumeLayout(false);
            ((ISupportInitialize)grid).EndInit();
            pnlEdit.ResumeLayout(false);
            pnlEdit.PerformLayout();
            ((ISupportInitialize)ewiFields).EndInit();
            pnlOptionsLabel.ResumeLayout(false);
            pnlOptionsLabel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
