/*
 * Asks the user to update the database and runs the update. The dialog shows the connection, the
 * current version and the required version. Update starts DatabaseUpdater.ExecuteUpdateScript on a
 * BackgroundWorker, while a Timer polls the progress and the current version onto the UI thread.
 * When the worker finishes, the dialog result is OK unless the script threw or returned false.
 * Cancel asks the updater to stop. It closes the dialog at once only when no update is running;
 * otherwise the completion handler sets the result.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Dravidor.Cooperative.Business;

namespace Dravidor.Cooperative.WindowsUI
{
	public class FormDatabaseUpdater : Dravidor.Windows.Base.FormBase
	{
		private DatabaseUpdater m_databaseUpdater;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
		private System.Windows.Forms.Timer timer;
		private ProgressBar progressBar;
		private System.Windows.Forms.LblHeadingMed lblDescription;
		private System.Windows.Forms.LblLabel lblDatabaseVersion;
		private System.Windows.Forms.LblLabel lblRequiredVersion;
		private System.Windows.Forms.BtnButton btnCancel;
		private System.Windows.Forms.BtnButton btnUpdateDatabase;
		private System.Windows.Forms.LblLabel lblRequiredVersionValue;
		private System.Windows.Forms.LblLabel lblDatabaseVersionValue;
		private System.Windows.Forms.LblLabel lblDatabaseConnectionValue;
		private System.Windows.Forms.LblLabel lblDatabaseConnection;
		protected System.Windows.Forms.Panel pnlOKCancelApply;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.LblLabel lblWouldYouLike;
		private System.Windows.Forms.LblLabel lblIfYouCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormDatabaseUpdater( DatabaseUpdater databaseUpdater )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_databaseUpdater = databaseUpdater;

			// The designer text holds a {0} placeholder, so each label is formatted exactly once,
			// here.
			lblDescription.Text = string.Format( lblDescription.Text, m_databaseUpdater.ProductFriendlyName );
			lblDatabaseConnectionValue.Text = ConnectionStringHelper.CurrentConnectionStringInstance.MachineInstanceDatabase;
			lblDatabaseVersionValue.Text = m_databaseUpdater.DatabaseVersion.ToString();
			lblRequiredVersionValue.Text = m_databaseUpdater.ScriptVersion.ToString();

			lblIfYouCancel.Text = string.Format( lblIfYouCancel.Text, m_databaseUpdater.ProductFriendlyName );
		}

		/// <summary>
		/// suffix is not used
		/// </summary>
		public override bool UseFormTextSuffix
		{
			get { return false; }
		}

		protected void OK()
		{
			lblDescription.Text = string.Format( StringsScw.UpdatingDatabase0, m_databaseUpdater.ProductFriendlyName );
			lblWouldYouLike.Visible = false;
			lblIfYouCancel.Visible = false;
			progressBar.Visible = true;
			backgroundWorker.RunWorkerAsync();
			timer.Start();
			// Disabling Update prevents a second RunWorkerAsync call, which throws
			// InvalidOperationException while the worker is busy.
			btnUpdateDatabase.Enabled = false;
		}

		protected void Cancel()
		{
			// Setting DialogResult closes a modal form, so an idle dialog closes now, while a busy
			// one stays open until RunWorkerCompleted sets the result.
			if( !backgroundWorker.IsBusy )
				DialogResult = DialogResult.Cancel;

			// CancelUpdate is called whether or not an update is running.
			m_databaseUpdater.CancelUpdate();

			btnCancel.Enabled = false;
			Text = StringsScw.CancellingPleaseWaitCaption;
		}

		private void OnBackgroundWorkerDoWork( object sender, System.ComponentModel.DoWorkEventArgs e )
		{
			// This runs on a thread-pool thread, so it must not touch controls; its return value
			// reaches the completion handler as e.Result.
			e.Result = m_databaseUpdater.ExecuteUpdateScript();
		}

		private void OnBackgroundWorkerRunWorkerCompleted( object sender,System.ComponentModel.RunWorkerCompletedEventArgs e )
		{
			// An exception from ExecuteUpdateScript arrives as e.Error, and reading e.Result would
			// rethrow it, so the handler returns before that.
			if( e.Error != null )
			{
				Dravidor.Windows.FormMessage.ShowError( e.Error );
				DialogResult = DialogResult.Cancel;
				return;
			}

			// Only a boxed false counts as failure; any other result, such as true, gives OK.
			if( e.Result.Equals( false ) )
				this.DialogResult = DialogResult.Cancel;
			else
				this.DialogResult = DialogResult.OK;
		}

		private void OnTimerTick( object sender, System.EventArgs e )
		{
			// ProgressPercentage must stay within the bar's default range of 0 to 100, or the
			// Value setter throws.
			progressBar.Value = m_databaseUpdater.ProgressPercentage;
			lblDatabaseVersionValue.Text = m_databaseUpdater.DatabaseVersion.ToString();
		}

		private void OK( object sender, System.EventArgs e )
		{
			OK();
		}

		private void Cancel( object sender, System.EventArgs e )
		{
			Cancel();
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp (e);

			// Escape takes the same path as the Cancel button.
			if( e.KeyData == Keys.Escape )
				Cancel();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            backgroundWorker = new BackgroundWorker();
            timer = new Timer(components);
            progressBar = new ProgressBar();
            lblDescription = new LblHeadingMed();
            lblDatabaseVersion = new LblLabel();
            lblRequiredVersion = new LblLabel();
            btnCancel = new BtnButton();
            btnUpdateDatabase = new BtnButton();
            lblRequiredVersionValue = new LblLabel();
            lblDatabaseVersionValue = new LblLabel();
            lblDatabaseConnectionValue = new LblLabel();
            lblDatabaseConnection = new LblLabel();
            pnlOKCancelApply = new Panel();
            pnlTop = new Panel();
            lblIfYouCancel = new LblLabel();
            lblWouldYouLike = new LblLabel();
            LblLabel lblSpacerOK = new LblLabel();
            pnlOKCancelApply.SuspendLayout();
            pnlTop.SuspendLayout();
            SuspendLayout();
            // 
            // lblSpacerOK
            // 
            lblSpacerOK.Dock = System.Windows.Forms.DockStyle.Right;
            lblSpacerOK.Location = new System.Drawing.Point(445, 6);
            lblSpacerOK.MaximumSize = new System.Drawing.Size(6, 0);
            lblSpacerOK.Name = "lblSpacerOK";
            lblSpacerOK.Size = new System.Drawing.Size(6, 23);
            lblSpacerOK.TabIndex = 11;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnBackgroundWorkerDoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnBackgroundWorkerRunWorkerCompleted);
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.OnTimerTick);
            // 
            // progressBar
            // 
            progressBar.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            progressBar.Location = new System.Drawing.Point(12, 156);
            progressBar.Margin = new Padding(3, 18, 3, 9);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(514, 23);
            progressBar.TabIndex = 9;
            progressBar.Visible = false;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(8, 9);
            this.lblDescription.MaximumSize = new System.Drawing.Size(524, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(340, 21);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Would you like to update the {0} database now?";
            // 
            // lblDatabaseVersion
            // 
            this.lblDatabaseVersion.AutoSize = true;
            this.lblDatabaseVersion.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblDatabaseVersion.Location = new System.Drawing.Point(9, 102);
            this.lblDatabaseVersion.Margin = new Padding(3, 6, 3, 0);
            this.lblDatabaseVersion.Name = "lblDatabaseVersion";
            this.lblDatabaseVersion.Size = new System.Drawing.Size(91, 15);
            this.lblDatabaseVersion.TabIndex = 5;
            this.lblDatabaseVersion.Text = "Current version:";
            // 
            // lblRequiredVersion
            // 
            this.lblRequiredVersion.AutoSize = true;
            this.lblRequiredVersion.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblRequiredVersion.Location = new System.Drawing.Point(9, 123);
            this.lblRequiredVersion.Margin = new Padding(3, 6, 3, 0);
            this.lblRequiredVersion.Name = "lblRequiredVersion";
            this.lblRequiredVersion.Size = new System.Drawing.Size(75, 15);
            this.lblRequiredVersion.TabIndex = 7;
            this.lblRequiredVersion.Text = "New version:";
            // 
            // btnCancel
            // 
            btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.Location = new System.Drawing.Point(451, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler( this.Cancel );
            // 
            // btnUpdateDatabase
            // 
            btnUpdateDatabase.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnUpdateDatabase.Location = new System.Drawing.Point(315, 6);
            this.btnUpdateDatabase.Name = "btnUpdateDatabase";
            this.btnUpdateDatabase.Size = new System.Drawing.Size(130, 23);
            this.btnUpdateDatabase.TabIndex = 0;
            this.btnUpdateDatabase.Text = "&Update database";
            this.btnUpdateDatabase.UseVisualStyleBackColor = true;
            this.btnUpdateDatabase.Click += new System.EventHandler( this.OK );
            // 
            // lblRequiredVersionValue
            // 
            this.lblRequiredVersionValue.AutoSize = true;
            this.lblRequiredVersionValue.Location = new System.Drawing.Point(150, 123);
            this.lblRequiredVersionValue.Name = "lblRequiredVersionValue";
            this.lblRequiredVersionValue.Size = new System.Drawing.Size(40, 15);
            this.lblRequiredVersionValue.TabIndex = 8;
            this.lblRequiredVersionValue.Text = "1.0.0.0";
            // 
            // lblDatabaseVersionValue
            // 
            this.lblDatabaseVersionValue.AutoSize = true;
            this.lblDatabaseVersionValue.Location = new System.Drawing.Point(150, 102);
            this.lblDatabaseVersionValue.Name = "lblDatabaseVersionValue";
            this.lblDatabaseVersionValue.Size = new System.Drawing.Size(40, 15);
            this.lblDatabaseVersionValue.TabIndex = 6;
            this.lblDatabaseVersionValue.Text = "0.0.0.0";
            // 
            // lblDatabaseConnectionValue
            // 
            this.lblDatabaseConnectionValue.AutoSize = true;
            this.lblDatabaseConnectionValue.Location = new System.Drawing.Point(150, 81);
            this.lblDatabaseConnectionValue.Name = "lblDatabaseConnectionValue";
            this.lblDatabaseConnectionValue.Size = new System.Drawing.Size(173, 15);
            this.lblDatabaseConnectionValue.TabIndex = 4;
            this.lblDatabaseConnectionValue.Text = ".\\RalnoVel\\CadTracker";
            // 
            // lblDatabaseConnection
            // 
            this.lblDatabaseConnection.AutoSize = true;
            this.lblDatabaseConnection.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblDatabaseConnection.Location = new System.Drawing.Point(9, 81);
            this.lblDatabaseConnection.Margin = new Padding(3, 18, 3, 0);
            this.lblDatabaseConnection.Name = "lblDatabaseConnection";
            this.lblDatabaseConnection.Size = new System.Drawing.Size(82, 15);
            this.lblDatabaseConnection.TabIndex = 3;
            this.lblDatabaseConnection.Text = "Connected to:";
            // 
            // pnlOKCancelApply
            // 
            this.pnlOKCancelApply.Controls.Add(this.btnUpdateDatabase);
            this.pnlOKCancelApply.Controls.Add(lblSpacerOK);
            this.pnlOKCancelApply.Controls.Add(this.btnCancel);
            this.pnlOKCancelApply.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlOKCancelApply.Location = new System.Drawing.Point(0, 191);
            this.pnlOKCancelApply.Name = "pnlOKCancelApply";
            this.pnlOKCancelApply.Padding = new Padding(0, 6, 12, 12);
            this.pnlOKCancelApply.Size = new System.Drawing.Size(538, 41);
            this.pnlOKCancelApply.TabIndex = 102;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.SystemColors.Window;
            this.pnlTop.Controls.Add(this.lblIfYouCancel);
            this.pnlTop.Controls.Add(this.lblWouldYouLike);
            this.pnlTop.Controls.Add(this.lblDescription);
            this.pnlTop.Controls.Add(this.lblRequiredVersion);
            this.pnlTop.Controls.Add(this.lblDatabaseConnectionValue);
            this.pnlTop.Controls.Add(this.lblDatabaseVersion);
            this.pnlTop.Controls.Add(this.lblDatabaseConnection);
            this.pnlTop.Controls.Add(this.lblRequiredVersionValue);
            this.pnlTop.Controls.Add(progressBar);
            this.pnlTop.Controls.Add(this.lblDatabaseVersionValue);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(538, 191);
            this.pnlTop.TabIndex = 103;
            // 
            // lblIfYouCancel
            // 
            this.lblIfYouCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblIfYouCancel.AutoSize = true;
            this.lblIfYouCancel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblIfYouCancel.Location = new System.Drawing.Point(9, 156);
            this.lblIfYouCancel.Margin = new Padding(3, 12, 3, 0);
            this.lblIfYouCancel.MaximumSize = new System.Drawing.Size(456, 0);
            this.lblIfYouCancel.Name = "lblIfYouCancel";
            this.lblIfYouCancel.Size = new System.Drawing.Size(335, 15);
            this.lblIfYouCancel.TabIndex = 11;
            this.lblIfYouCancel.Text = "If you cancel the update {0} will disconnect from the database.";
            // 
            // lblWouldYouLike
            // 
            this.lblWouldYouLike.AutoSize = true;
            this.lblWouldYouLike.Location = new System.Drawing.Point(9, 48);
            this.lblWouldYouLike.Margin = new Padding(3, 18, 3, 0);
            this.lblWouldYouLike.MaximumSize = new System.Drawing.Size(454, 0);
            this.lblWouldYouLike.Name = "lblWouldYouLike";
            this.lblWouldYouLike.Size = new System.Drawing.Size(286, 15);
            this.lblWouldYouLike.TabIndex = 10;
            this.lblWouldYouLike.Text = "The database must be updated before it can be used.";
            // 
            // FormDatabaseUpdater
            // 
            this.AcceptButton = this.btnUpdateDatabase;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.ClientSize = new System.Drawing.Size(538, 232);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlOKCancelApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDatabaseUpdater";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Database Update";
            this.pnlOKCancelApply.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
