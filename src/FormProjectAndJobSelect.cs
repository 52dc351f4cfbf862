/*
 * A dialog that lets the user pick a project in the upper grid and one of its jobs in the lower
 * grid. On load it fetches both lists, wraps each in a sortable list and then a filterable list,
 * binds them to the grids and sorts both by number. Each change of the current project re-filters
 * the jobs to that project's id, so the lower grid follows the upper one. Ids passed to the second
 * constructor pick and scroll to a starting project and job. Callers read the current rows through
 * ProjectInfo and JobInfo.
 */
using Csla.Core;
using Csla.Data;
using Dravidor.Business;
using Dravidor.Business.Csla.Core;
using Dravidor.Cooperative.Business;
using Dravidor.Cooperative.WindowsUI.Properties;
using Dravidor.Windows;
using Dravidor.Windows.Base;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dravidor.Cooperative.WindowsUI
{
    public class FormProjectAndJobSelect : FormBaseDialog
    {
        #region Fields

        /// <summary>
        /// Stays null until TryLoad builds it, and OnBindProjectsCurrentChanged uses that null to
        /// skip filtering before the jobs are bound.
        /// </summary>
        private FilterableBindingList<JobInfo> filteredJobs;
        private DataGridViewTextBoxColumn colPrNumber;
        private DataGridViewTextBoxColumn colPrName;
        private DataGridViewTextBoxColumn colPrInternalName;
        private DataGridViewTextBoxColumn colJoNumber;
        private DataGridViewTextBoxColumn colJoName;
        private DataGridViewTextBoxColumn colJoInternalName;
        protected BindingSource bindProjects;
        private Panel pnlProjectTop;
        private Panel pnlSearch;
        private Windows.SearchBox searchBox;
        private SpltContainer splitContainer;
        private Windows.Grid gridProjects;
        protected BindingSource bindJobs;
        private LblHeadingMed lblSelectProject;
        private Panel pnlJobGrid;
        private Windows.Grid gridJobs;
        private Panel pnlJobTop;
        private LblHeadingMed lblJob;
        private Panel pnlProjectGrid;
        /// <summary>
        /// Guid.Empty means nothing is picked in advance; TryLoad checks these with IsNotEmpty.
        /// </summary>
        private Guid m_projectIdToSelect = Guid.Empty;
        private Guid m_jobIdToSelect = Guid.Empty;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor/Destructor/Dispose

        public FormProjectAndJobSelect()
        {
            InitializeComponent();
            // Needs the grids and binding sources that InitializeComponent creates, and sets the
            // column fields that TryLoad later sorts by.
            SetUpGridColumns();
        }

        /// <summary>
        /// Optional constructor to directly focus on a project and job
        /// </summary>
        /// <param name="projectIdToSelect"></param>
        /// <param name="jobIdToSelect"></param>
        public FormProjectAndJobSelect(Guid projectIdToSelect, Guid jobIdToSelect) : this()
        {
            // These ids are only stored here; TryLoad reads them when the form loads.
            m_projectIdToSelect = projectIdToSelect;
            m_jobIdToSelect = jobIdToSelect;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// <see cref="Csla.Windows.CslaForm.OnLoad(EventArgs)"/>
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Loading runs after the base OnLoad, so the form is fully set up before the data is
            // bound.
            TryLoad();
        }

        public override bool UseFormTextSuffix
        {
            get 
            { 
                return false; 
            }
        }

        protected override void SetIcon()
        {
            base.SetIcon(Resources.Job16);
        }

        #endregion

        #region Implementation

        private void TryLoad()
        {
            try
            {
                CoProjectList list = CoProjectList.GetList(false); //false = load list quickly (no Jobs)
                JobList jobs = JobList.GetList();
                SortableBindingList<CoProjectInfo> sortedCollection = 
                    new SortableBindingList<CoProjectInfo>(list);
                FilterableBindingList<CoProjectInfo> filteredCollection = 
                    new FilterableBindingList<CoProjectInfo>(sortedCollection);
                // Binding the projects can raise CurrentChanged, but on first load filteredJobs is
                // still null, so the handler returns without filtering.
                bindProjects.DataSource = filteredCollection;
                filteredCollection.FilterMethod = PrefixFilter.Filter;
                SortableBindingList<JobInfo> sortedCollectionJobs =
                    new SortableBindingList<JobInfo>(jobs);
                filteredJobs = 
                    new FilterableBindingList<JobInfo>(sortedCollectionJobs);
                bindJobs.DataSource = filteredJobs;
                filteredJobs.FilterMethod = PrefixFilter.Filter;
                searchBox.AddSearchOptions(gridProjects);
                searchBox.Filter = filteredCollection;
                // Sorts the list the filter wraps, using the number column's property name, so the
                // rows come out in ascending number order.
                sortedCollection.ApplySort(colPrNumber.DataPropertyName, ListSortDirection.Ascending);
                sortedCollectionJobs.ApplySort(colJoNumber.DataPropertyName, ListSortDirection.Ascending);
                //If a ProjectId was specified, focus on that one
                if (m_projectIdToSelect.IsNotEmpty())
                {
                    //Try to find project
                    CoProjectInfo project = list.GetCoProjectInfo(m_projectIdToSelect);
                    if (project != null)
                    {
                        // IndexOf searches the bound, filtered list. Changing Position raises
                        // CurrentChanged, which narrows the jobs to this project before the job
                        // step below.
                        bindProjects.Position = bindProjects.IndexOf(project);
                        //Now scroll the grid to the correct location
                        foreach (DataGridViewRow row in gridProjects.Rows)
                        {
                            // Rows are matched by reference to the same list object, and the loop
                            // stops at the first match.
                            if (row.DataBoundItem != project) continue;
                            // Position alone does not scroll, so the grid is scrolled to make the
                            // row the first one shown.
                            gridProjects.FirstDisplayedScrollingRowIndex = row.Index;
                            break;
                        }
                    }
                }
                //If JobId was specified, focus on that one
                if (m_jobIdToSelect.IsNotEmpty())
                {
                    //Try to find Job
                    JobInfo job = jobs.GetJobInfo(m_jobIdToSelect);
                    if (job != null)
                    {
                        // Runs after the project step, so the job list may already be filtered to
                        // the chosen project.
                        bindJobs.Position = bindJobs.IndexOf(job);
                        //Now scroll the grid to the correct location
                        foreach (DataGridViewRow row in gridJobs.Rows)
                        {
                            if (row.DataBoundItem != job) continue;
                            gridJobs.FirstDisplayedScrollingRowIndex = row.Index;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading shows the error and closes the dialog rather than
                // leaving empty grids.
                FormMessage.ShowError(ex);
                Close();
            }
        }

        /// <summary>
        /// Returns null when the projects list has no current item.
        /// </summary>
        public CoProjectInfo ProjectInfo
        {
            get { return bindProjects.Current as CoProjectInfo; }
        }

        public JobInfo JobInfo
        {
            get { return bindJobs.Current as JobInfo; }
        }

        private void OnGridProjectsCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1 || e.Button != MouseButtons.Left) return; //ignore header clicks
            // With more than one job, a double-click on a project only changes the job list; with
            // zero or one job it confirms at once. For example, 3 jobs returns here, while 1 job
            // goes to OKAsync.
            if (bindJobs.Count > 1) return; //Focus on jobs, allowing user to select a job
            OKAsync();
        }

        private void OnGridJobsCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1 || e.Button != MouseButtons.Left) return; //ignore header clicks
            OKAsync();
        }

        private void OnBindProjectsCurrentChanged(object sender, EventArgs e)
        {
            //If jobs was not yet displayed, skip
            if (filteredJobs == null) return;
            //Filters the bindJobs for the current Project
            CoProjectInfo selectedProject = bindProjects.Current as CoProjectInfo;
            if (selectedProject == null) return;
            // Filters the jobs by their project id property, matched against the selected
            // project's Id.
            filteredJobs.ApplyFilter(JobInfo.ProjectIdProperty.Name, selectedProject.Id);
            // With more than one match the first job is selected, so the job grid starts at the
            // top.
            if (bindJobs.Count > 1) bindJobs.Position = 0;
        }

        private void SetUpGridColumns()
        {
            SetUpGridProjectsColumns();
            SetUpGridJobsColumns();
        }

        private void SetUpGridProjectsColumns()
        {
            Windows.Grid grid = gridProjects;
            ((ISupportInitialize)grid).BeginInit();
            // Keeps the column objects in fields so TryLoad can sort by colPrNumber's
            // DataPropertyName.
            colPrNumber = grid.AddTextBoxColumn(CoProjectInfo.NumberProperty, true);
            colPrName = grid.AddTextBoxColumn(CoProjectInfo.NameProperty, true);
            colPrInternalName = grid.AddTextBoxColumn(CoProjectInfo.InternalNameProperty, true);
            // Fixed widths of 120, 200 and 200; the blank fill column added next takes the rest of
            // the width.
            colPrNumber.Width = 120;
            colPrName.Width = 200;
            colPrInternalName.Width = 200;
            grid.AddBlankFillColumn();
            // Turning off auto-generation keeps the grid to the three columns added above.
            grid.AutoGenerateColumns = false;
            grid.DataSource = bindProjects;
            ((ISupportInitialize)grid).EndInit();
        }

        private void SetUpGridJobsColumns()
        {
            Windows.Grid grid = gridJobs;
            ((ISupportInitialize)grid).BeginInit();
            // Same layout as the project grid, and colJoNumber is the sort key for the jobs.
            colJoNumber = grid.AddTextBoxColumn(JobInfo.NumberProperty, true);
            colJoName = grid.AddTextBoxColumn(JobInfo.NameProperty, true);
            colJoInternalName = grid.AddTextBoxColumn(JobInfo.InternalNameProperty, true);
            colJoNumber.Width = 120;
            colJoName.Width = 200;
            colJoInternalName.Width = 200;
            grid.AddBlankFillColumn();
            grid.AutoGenerateColumns = false;
            grid.DataSource = bindJobs;
            ((ISupportInitialize)grid).EndInit();
        }
        #endregion 

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindProjects = new System.Windows.Forms.BindingSource(this.components);
            this.pnlProjectTop = new System.Windows.Forms.Panel();
            this.lblSelectProject = new System.Windows.Forms.LblHeadingMed();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.searchBox = new Dravidor.Windows.SearchBox();
            this.splitContainer = new System.Windows.Forms.SpltContainer();
            this.gridProjects = new Dravidor.Windows.Grid();
            this.pnlJobGrid = new System.Windows.Forms.Panel();
            this.gridJobs = new Dravidor.Windows.Grid();
            this.pnlJobTop = new System.Windows.Forms.Panel();
            this.lblJob = new System.Windows.Forms.LblHeadingMed();
            this.bindJobs = new System.Windows.Forms.BindingSource(this.components);
            this.pnlProjectGrid = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindProjects)).BeginInit();
            this.pnlProjectTop.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridProjects)).BeginInit();
            this.pnlJobGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridJobs)).BeginInit();
            this.pnlJobTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindJobs)).BeginInit();
            this.pnlProjectGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.splitContainer);
            this.pnlMain.Size = new System.Drawing.Size(784, 526);
            // 
            // pnlBottomBaseDialog
            // 
            this.pnlBottomBaseDialog.Location = new System.Drawing.Point(0, 526);
            this.pnlBottomBaseDialog.Size = new System.Drawing.Size(784, 35);
            // 
            // bindProjects
            // 
            this.bindProjects.DataSource = typeof(Dravidor.Cooperative.Business.CoProjectList);
            this.bindProjects.CurrentChanged += new System.EventHandler(this.OnBindProjectsCurrentChanged);
            // 
            // pnlProjectTop
            // 
            this.pnlProjectTop.Controls.Add(this.lblSelectProject);
            this.pnlProjectTop.Controls.Add(this.pnlSearch);
            this.pnlProjectTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlProjectTop.Location = new System.Drawing.Point(0, 0);
            this.pnlProjectTop.Name = "pnlProjectTop";
            this.pnlProjectTop.Size = new System.Drawing.Size(784, 38);
            this.pnlProjectTop.TabIndex = 0;
            // 
            // lblSelectProject
            // 
            this.lblSelectProject.AutoSize = true;
            this.lblSelectProject.Location = new System.Drawing.Point(8, 9);
            this.lblSelectProject.Name = "lblSelectProject";
            this.lblSelectProject.Size = new System.Drawing.Size(103, 21);
            this.lblSelectProject.TabIndex = 0;
            this.lblSelectProject.Text = "Select project";
            // 
            // pnlSearch
            // 
            this.pnlSearch.Controls.Add(this.searchBox);
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSearch.Location = new System.Drawing.Point(542, 0);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(242, 38);
            this.pnlSearch.TabIndex = 1;
            // 
            // searchBox
            // 
            this.searchBox.BackColor = System.Drawing.Color.Transparent;
            this.searchBox.Location = new System.Drawing.Point(0, 12);
            this.searchBox.MinimumSize = new System.Drawing.Size(230, 23);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new System.Drawing.Size(230, 23);
            this.searchBox.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.pnlProjectGrid);
            this.splitContainer.Panel1.Controls.Add(this.pnlProjectTop);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.pnlJobGrid);
            this.splitContainer.Panel2.Controls.Add(this.pnlJobTop);
            this.splitContainer.Size = new System.Drawing.Size(784, 526);
            this.splitContainer.SplitterDistance = 312;
            this.splitContainer.TabIndex = 0;
            // 
            // gridProjects
            // 
            this.gridProjects.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridProjects.Location = new System.Drawing.Point(12, 0);
            this.gridProjects.Name = "gridProjects";
            this.gridProjects.Size = new System.Drawing.Size(760, 274);
            this.gridProjects.SuppressEnterKey = true;
            this.gridProjects.TabIndex = 0;
            this.gridProjects.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridProjectsCellMouseDoubleClick);
            // 
            // pnlJobGrid
            // 
            this.pnlJobGrid.Controls.Add(this.gridJobs);
            this.pnlJobGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlJobGrid.Location = new System.Drawing.Point(0, 38);
            this.pnlJobGrid.Name = "pnlJobGrid";
            this.pnlJobGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 6);
            this.pnlJobGrid.Size = new System.Drawing.Size(784, 172);
            this.pnlJobGrid.TabIndex = 2;
            // 
            // gridJobs
            // 
            this.gridJobs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridJobs.Location = new System.Drawing.Point(12, 0);
            this.gridJobs.Name = "gridJobs";
            this.gridJobs.Size = new System.Drawing.Size(760, 166);
            this.gridJobs.SuppressEnterKey = true;
            this.gridJobs.TabIndex = 1;
            this.gridJobs.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OnGridJobsCellMouseDoubleClick);
            // 
            // pnlJobTop
            // 
            this.pnlJobTop.Controls.Add(this.lblJob);
            this.pnlJobTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlJobTop.Location = new System.Drawing.Point(0, 0);
            this.pnlJobTop.Name = "pnlJobTop";
            this.pnlJobTop.Size = new System.Drawing.Size(784, 38);
            this.pnlJobTop.TabIndex = 1;
            // 
            // lblJob
            // 
            this.lblJob.AutoSize = true;
            this.lblJob.Location = new System.Drawing.Point(8, 9);
            this.lblJob.Name = "lblJob";
            this.lblJob.Size = new System.Drawing.Size(77, 21);
            this.lblJob.TabIndex = 0;
            this.lblJob.Text = "Select job";
            // 
            // bindJobs
            // 
            this.bindJobs.DataSource = typeof(Dravidor.Cooperative.Business.JobList);
            // 
            // pnlProjectGrid
            // 
            this.pnlProjectGrid.Controls.Add(this.gridProjects);
            this.pnlProjectGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProjectGrid.Location = new System.Drawing.Point(0, 38);
            this.pnlProjectGrid.Name = "pnlProjectGrid";
            this.pnlProjectGrid.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            this.pnlProjectGrid.Size = new System.Drawing.Size(784, 274);
            this.pnlProjectGrid.TabIndex = 1;
            // 
            // FormProjectAndJobSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "FormProjectAndJobSelect";
            this.OKOnEnterKeyUp = true;
            this.Text = "Select Project and Job";
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindProjects)).EndInit();
            this.pnlProjectTop.ResumeLayout(false);
            this.pnlProjectTop.PerformLayout();
            this.pnlSearch.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridProjects)).EndInit();
            this.pnlJobGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridJobs)).EndInit();
            this.pnlJobTop.ResumeLayout(false);
            this.pnlJobTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindJobs)).EndInit();
            this.pnlProjectGrid.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container owns both binding sources, so they are disposed only on an
            // explicit dispose.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
    }
}
