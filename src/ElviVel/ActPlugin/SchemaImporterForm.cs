/*
 * A five-page wizard form that runs inside the host application. It checks that the current user
 * has the administrator role and that the database is not a subscriber, writes schema text to a
 * temp file and runs an application command. On the last page it starts an external process and
 * closes the host. Each Next click moves forward one page and then runs that page's work once,
 * with processedTabs recording which pages are done. _actApp must be set before the link, the
 * checks, the import or Finish are used. Texts and control names are read from a resource string
 * table by numeric ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Act.Framework.Roles;
using Act.Framework.Synchronization;
using Act.UI;

namespace ElviVel.ActPlugin
{
	public partial class SchemaImporterForm : Form
	{
		#region Private Fields
		/// <summary>
		/// Indices of wizard pages whose work has already run; ProcessSchema skips them, so going
		/// Back and then Next again does not repeat the checks or the import.
		/// </summary>
		HashSet<int> processedTabs;
		private BackgroundWorker _backgroundWorker;
		private IContainer components = null;
		private Panel panelHeader;
		private PictureBox pictureBoxLogo;
		private Label lblDescription;
		private Label lblTitle;
		private Button btnBack;
		private Button btnNext;
		private Button btnCancel;
		private Button btnFinish;
		private TablessControl tabControlWizard;
		private TabPage tabPageWelcome;
		private LinkLabel linkLoadCTM;
		private Label lblLinkSuffix;
		private Label lblLinkPrefix;
		private Label lblWelcomeNote;
		private Label lblWelcomeText;
		private TabPage tabPageChecks;
		private Label lblResult;
		private Label lblChecksHeader;
		private PictureBox pbResult2;
		private PictureBox pbResult1;
		private Label lblSubscriberCheck;
		private Label lblAdminCheck;
		private TabPage tabPageReady;
		private Label lblReadyInfo;
		private Label lblReadyTitle;
		private TabPage tabPageImport;
		private GroupBox groupBoxStatus;
		private TextBox tbSchemaImportStatus;
		private ProgressBar progressBar1;
		private TabPage tabPageFinish;
		private Label lblFinish;
		#endregion

		#region Constructors
		public SchemaImporterForm()
		{
			processedTabs = new HashSet<int>();
			_backgroundWorker = new BackgroundWorker();
			InitializeForm( this );
			InitializeComponent();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Host application used by every check, command and close call in this form; it is never
		/// assigned here, so the caller must set it.
		/// </summary>
		public ActApplication _actApp { get; set; }
		#endregion

		#region Event Handlers
		private void HyperLink_LoadCTM_Click( object sender, LinkLabelLinkClickedEventArgs e )
		{
			_actApp.ExecuteCommand("Tools_CTMConfigure");
		}

		private void SchemaImporterForm_Load(object sender, EventArgs e)
		{
			// The worker is only configured and hooked up here, when the form loads.
			_backgroundWorker.WorkerReportsProgress = true;
			_backgroundWorker.WorkerSupportsCancellation = true;

			_backgroundWorker.DoWork += new DoWorkEventHandler( backgroundWorker_DoWork );
			_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
		}
	
		/// <summary>
		/// Background worker function.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{

		}

		/// <summary>
		/// Progress changed event for import schema operations.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			//  setting progress bar value
			progressBar1.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Check whether the current db is subscriber db
		/// </summary>
		/// <returns>
		/// True - if the current db is subscriber db
		/// False - otherwise
		/// </returns>
		private bool IsSubscriberDB() {
			bool bIsSubscriber = false;
			SynchronizationManager syncManager = _actApp.ActFramework.SynchronizationManager;
			if (syncManager.IsSubscriberDB)
				bIsSubscriber = true;

			return bIsSubscriber;
		}

		private bool IsValidSchemaImporter()
		{
			RoleManager roles = _actApp.ActFramework.Roles;
			// Returns false unless the role looked up from the current user's role ID equals the
			// administrator role object.
			if( roles.GetRole( _actApp.ActFramework.CurrentUser.Role.RoleID ) != roles.Role_Administrator )
				return false;

			return true;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			// NextTab runs first so that ProcessSchema and MarkTabProcessed both see the new page
			// index. Marking after processing lets a page's work run on its first arrival and
			// never again.
			NextTab();
			ProcessSchema();
			MarkTabProcessed();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			PreviousTab();
		}

		string GetAppName( string filename )
		{
			if ( String.IsNullOrEmpty( filename ) )
				return "";

			// Keeps the text after the last backslash and drops the last four characters, so
			// "C:\Data\Sales.pad" gives "Sales". With no backslash the whole string is kept. The
			// name must have at least four characters after the backslash.
			string temp = filename.Substring( filename.LastIndexOf( '\\' ) + 1, filename.Length - filename.LastIndexOf( '\\' ) - 1 );
			temp = temp.Substring( 0, temp.Length - 4 );
			return temp;
		}

		private void btnFinish_Click( object sender, EventArgs e )
		{
			// Only the finish page (index 4) launches the external process; on any other page
			// Finish just closes the form.
			if ( tabControlWizard.SelectedIndex != 4 )
			{
				Close();
				return;
			}

			string separator = GetString( 3516 );
			// The argument string joins four fields with the resource separator: the application
			// name, an empty field, this executable's path and one more resource string.
			string arguments = string.Concat( new string[] { GetAppName( _actApp.PADFileToOpen ), separator, "", separator, Application.ExecutablePath, separator, GetString( 3414 ) } );
			Process.Start( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, GetString( 3428 ) ), arguments );
			_actApp.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The form closes only if the user answers Yes.
			if ( MessageBox.Show( GetString( 3522 ), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
				Close();
		}
		#endregion

		#region Helper Methods
		private void MarkTabProcessed()
		{
			processedTabs.Add( tabControlWizard.SelectedIndex );
		}

		/// <summary>
		/// Runs the work for the tab just entered. Indices follow the order pages are added: 0
		/// welcome, 1 checks, 2 ready, 3 import, 4 finish. A tab already in processedTabs is ignored,
		/// so checks and import run only on the first arrival.
		/// </summary>
		private void ProcessSchema() {
			if ( processedTabs.Contains( tabControlWizard.SelectedIndex ) )
				return;

			switch ( tabControlWizard.SelectedIndex )
			{
				case 1:
					if ( CheckPrerequisites() )
					{
						lblResult.Text = GetString( 4094 );
					}
					else
					{
						lblResult.Text = GetString( 4224 );
						// Next stays disabled from here on: page 1 is now marked processed, and
						// PreviousTab only changes Back, so the user can leave only through Back
						// or Cancel.
						btnNext.Enabled = false;
					}
					break;
				case 3:
					ImportSchema();
					break;
				case 4:
					// Back and Next are disabled on the last page, so Finish or Cancel is the only
					// way out.
					btnFinish.Enabled = true;
					btnNext.Enabled = false;
					btnBack.Enabled = false;
					break;
			}
		}

		private bool CheckPrerequisites()
		{
			// The admin check runs first. If it fails, the subscriber check never runs and
			// pbResult2 keeps no image.
			if ( !IsValidSchemaImporter() )
			{
				pbResult1.Image = ButtonImages.GetErrorImage();
				return false;
			}
			pbResult1.Image = ButtonImages.GetSuccessImage();

			if ( IsSubscriberDB() )
			{
				pbResult2.Image = ButtonImages.GetErrorImage();
				return false;
			}
			pbResult2.Image = ButtonImages.GetSuccessImage();
			return true;
		}

		private void ImportSchema() {
			DisableButtons();
			LogMessage( GetString( 3632 ) );

			// The file name is the current database plus a resource suffix, in the temp folder; an
			// existing file of that name is overwritten.
			string schemaFile = Path.Combine( Path.GetTempPath(), _actApp.ActFramework.CurrentDatabase + GetString( 3682 ) );
			File.WriteAllText( schemaFile, ButtonImages.GetSchemaText() );
			_actApp.ExecuteCommand( GetString( 3724 ) );

			LogMessage( GetString( 3848 ) );
			MessageBox.Show( GetString( 3924 ), GetString( 4056 ), MessageBoxButtons.OK, MessageBoxIcon.Information );
			// Back and Next stay disabled until the information box is closed, because the whole
			// import runs on the UI thread.
			EnableButtons();
		}

		private void NextTab()
		{
			int count = tabControlWizard.TabCount;
			if ( tabControlWizard.SelectedIndex == count - 1 )
				return;

			tabControlWizard.SelectedIndex++;
			// Reaching the finish page turns Back off.
			btnBack.Enabled = tabControlWizard.SelectedIndex != 4;
		}

		private void PreviousTab()
		{
			if ( tabControlWizard.SelectedIndex == 0 )
				return;

			tabControlWizard.SelectedIndex--;
			btnBack.Enabled = tabControlWizard.SelectedIndex != 0;
		}

		private void LogMessage( string s ) {
			// Each log line is the current time, a resource separator, the message and CRLF.
			tbSchemaImportStatus.AppendText( DateTime.Now.ToString() + GetString( 4086 ) + s + "\r\n" );
		}

		private void EnableButtons()
		{
			btnBack.Enabled = true;
			btnNext.Enabled = true;
		}

		private void DisableButtons()
		{
			btnBack.Enabled = false;
			btnNext.Enabled = false;
		}

		private static string GetString( int id )
		{
			return ResourceStrings.StringTable.Get( id );
		}
		#endregion

		#region Designer
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Adds the pages in the order welcome, checks, ready, import, finish. That order fixes the
		/// indices 0 to 4 that ProcessSchema, NextTab and btnFinish_Click depend on. Back and
		/// Finish start disabled.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SchemaImporterForm ) );
			this.panelHeader = new Panel();
			this.pictureBoxLogo = new PictureBox();
			this.lblDescription = new Label();
			this.lblTitle = new Label();
			this.btnBack = new Button();
			this.btnNext = new Button();
			this.btnCancel = new Button();
			this.btnFinish = new Button();
			this.tabControlWizard = new TablessControl();
			this.tabPageWelcome = new TabPage();
			this.linkLoadCTM = new LinkLabel();
			this.lblLinkSuffix = new Label();
			this.lblLinkPrefix = new Label();
			this.lblWelcomeNote = new Label();
			this.lblWelcomeText = new Label();
			this.tabPageChecks = new TabPage();
			this.lblResult = new Label();
			this.lblChecksHeader = new Label();
			this.pbResult2 = new PictureBox();
			this.pbResult1 = new PictureBox();
			this.lblSubscriberCheck = new Label();
			this.lblAdminCheck = new Label();
			this.tabPageReady = new TabPage();
			this.lblReadyInfo = new Label();
			this.lblReadyTitle = new Label();
			this.tabPageImport = new TabPage();
			this.groupBoxStatus = new GroupBox();
			this.tbSchemaImportStatus = new TextBox();
			this.progressBar1 = new ProgressBar();
			this.tabPageFinish = new TabPage();
			this.lblFinish = new Label();
			this.panelHeader.SuspendLayout();
			( (ISupportInitialize)( this.pictureBoxLogo ) ).BeginInit();
			this.tabControlWizard.SuspendLayout();
			this.tabPageWelcome.SuspendLayout();
			this.tabPageChecks.SuspendLayout();
			( (ISupportInitialize)( this.pbResult2 ) ).BeginInit();
			( (ISupportInitialize)( this.pbResult1 ) ).BeginInit();
			this.tabPageReady.SuspendLayout();
			this.tabPageImport.SuspendLayout();
			this.groupBoxStatus.SuspendLayout();
			this.tabPageFinish.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = Color.White;
			this.panelHeader.Controls.Add( this.pictureBoxLogo );
			this.panelHeader.Controls.Add( this.lblDescription );
			this.panelHeader.Controls.Add( this.lblTitle );
			this.panelHeader.Location = new Point( -1, 0 );
			this.panelHeader.Name = GetString( 5072 );
			this.panelHeader.Size = new Size( 626, 88 );
			this.panelHeader.TabIndex = 14;
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Image = (Image)resources.GetObject( GetString( 5088 ) );
			this.pictureBoxLogo.Location = new Point( 411, 12 );
			this.pictureBoxLogo.Name = GetString( 5126 );
			this.pictureBoxLogo.Size = new Size( 211, 59 );
			this.pictureBoxLogo.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBoxLogo.TabIndex = 2;
			this.pictureBoxLogo.TabStop = false;
			// 
			// lblDescription
			// 
			this.lblDescription.BackColor = Color.Transparent;
			this.lblDescription.Location = new Point( 15, 42 );
			this.lblDescription.Name = GetString( 5152 );
			this.lblDescription.Size = new Size( 390, 42 );
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = GetString( 5184 );
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new Font( GetString( 5240 ), 9F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblTitle.Location = new Point( 15, 22 );
			this.lblTitle.Name = GetString( 5284 );
			this.lblTitle.Size = new Size( 66, 15 );
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = GetString( 4322 );
			// 
			// btnBack
			// 
			this.btnBack.Enabled = false;
			this.btnBack.Location = new Point( 292, 414 );
			this.btnBack.Name = GetString( 5306 );
			this.btnBack.Size = new Size( 75, 23 );
			this.btnBack.TabIndex = 10;
			this.btnBack.Text = GetString( 5332 );
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new EventHandler( this.btnBack_Click );
			// 
			// btnNext
			// 
			this.btnNext.Location = new Point( 373, 414 );
			this.btnNext.Name = GetString( 5346 );
			this.btnNext.Size = new Size( 75, 23 );
			this.btnNext.TabIndex = 11;
			this.btnNext.Text = GetString( 5364 );
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new EventHandler( this.btnNext_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new Point( 535, 414 );
			this.btnCancel.Name = GetString( 5378 );
			this.btnCancel.Size = new Size( 75, 23 );
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = GetString( 5400 );
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler( this.btnCancel_Click );
			// 
			// btnFinish
			// 
			this.btnFinish.Enabled = false;
			this.btnFinish.Location = new Point( 454, 414 );
			this.btnFinish.Name = GetString( 5418 );
			this.btnFinish.Size = new Size( 75, 23 );
			this.btnFinish.TabIndex = 12;
			this.btnFinish.Text = GetString( 5440 );
			this.btnFinish.UseVisualStyleBackColor = true;
			this.btnFinish.Click += new EventHandler( this.btnFinish_Click );
			// 
			// tabControlWizard
			// 
			this.tabControlWizard.Controls.Add( this.tabPageWelcome );
			this.tabControlWizard.Controls.Add( this.tabPageChecks );
			this.tabControlWizard.Controls.Add( this.tabPageReady );
			this.tabControlWizard.Controls.Add( this.tabPageImport );
			this.tabControlWizard.Controls.Add( this.tabPageFinish );
			this.tabControlWizard.Location = new Point( -1, 94 );
			this.tabControlWizard.Name = GetString( 5458 );
			this.tabControlWizard.SelectedIndex = 0;
			this.tabControlWizard.Size = new Size( 626, 309 );
			this.tabControlWizard.TabIndex = 15;
			this.tabControlWizard.TabStop = false;
			// 
			// tabPageWelcome
			// 
			this.tabPageWelcome.BackColor = SystemColors.Control;
			this.tabPageWelcome.Controls.Add( this.linkLoadCTM );
			this.tabPageWelcome.Controls.Add( this.lblLinkSuffix );
			this.tabPageWelcome.Controls.Add( this.lblLinkPrefix );
			this.tabPageWelcome.Controls.Add( this.lblWelcomeNote );
			this.tabPageWelcome.Controls.Add( this.lblWelcomeText );
			this.tabPageWelcome.Location = new Point( 4, 22 );
			this.tabPageWelcome.Name = GetString( 5488 );
			this.tabPageWelcome.Padding = new Padding( 3 );
			this.tabPageWelcome.Size = new Size( 618, 283 );
			this.tabPageWelcome.TabIndex = 0;
			this.tabPageWelcome.Text = GetString( 4322 );
			// 
			// linkLoadCTM
			// 
			this.linkLoadCTM.AutoSize = true;
			this.linkLoadCTM.Location = new Point( 39, 252 );
			this.linkLoadCTM.Name = GetString( 5510 );
			this.linkLoadCTM.Size = new Size( 28, 13 );
			this.linkLoadCTM.TabIndex = 3;
			this.linkLoadCTM.TabStop = true;
			this.linkLoadCTM.Text = GetString( 5534 );
			this.linkLoadCTM.LinkClicked += new LinkLabelLinkClickedEventHandler( this.HyperLink_LoadCTM_Click );
			// 
			// lblLinkSuffix
			// 
			this.lblLinkSuffix.AutoSize = true;
			this.lblLinkSuffix.Location = new Point( 64, 252 );
			this.lblLinkSuffix.Name = GetString( 5546 );
			this.lblLinkSuffix.Size = new Size( 131, 13 );
			this.lblLinkSuffix.TabIndex = 4;
			this.lblLinkSuffix.Text = GetString( 5564 );
			// 
			// lblLinkPrefix
			// 
			this.lblLinkPrefix.AutoSize = true;
			this.lblLinkPrefix.Location = new Point( 11, 252 );
			this.lblLinkPrefix.Name = GetString( 5618 );
			this.lblLinkPrefix.Size = new Size( 30, 13 );
			this.lblLinkPrefix.TabIndex = 2;
			this.lblLinkPrefix.Text = GetString( 5634 );
			// 
			// lblWelcomeNote
			// 
			this.lblWelcomeNote.Location = new Point( 11, 218 );
			this.lblWelcomeNote.Name = GetString( 2122 );
			this.lblWelcomeNote.Size = new Size( 591, 34 );
			this.lblWelcomeNote.TabIndex = 1;
			this.lblWelcomeNote.Text = GetString( 5648 );
			// 
			// lblWelcomeText
			// 
			this.lblWelcomeText.Location = new Point( 11, 26 );
			this.lblWelcomeText.Name = GetString( 2494 );
			this.lblWelcomeText.Size = new Size( 529, 57 );
			this.lblWelcomeText.TabIndex = 0;
			this.lblWelcomeText.Text = GetString( 6014 );
			// 
			// tabPageChecks
			// 
			this.tabPageChecks.BackColor = SystemColors.Control;
			this.tabPageChecks.Controls.Add( this.lblResult );
			this.tabPageChecks.Controls.Add( this.lblChecksHeader );
			this.tabPageChecks.Controls.Add( this.pbResult2 );
			this.tabPageChecks.Controls.Add( this.pbResult1 );
			this.tabPageChecks.Controls.Add( this.lblSubscriberCheck );
			this.tabPageChecks.Controls.Add( this.lblAdminCheck );
			this.tabPageChecks.Location = new Point( 4, 22 );
			this.tabPageChecks.Name = GetString( 6374 );
			this.tabPageChecks.Padding = new Padding( 3 );
			this.tabPageChecks.Size = new Size( 618, 283 );
			this.tabPageChecks.TabIndex = 1;
			this.tabPageChecks.Text = GetString( 4398 );
			// 
			// lblResult
			// 
			this.lblResult.AutoSize = true;
			this.lblResult.Location = new Point( 69, 245 );
			this.lblResult.Name = GetString( 6412 );
			this.lblResult.Size = new Size( 0, 13 );
			this.lblResult.TabIndex = 3;
			// 
			// lblChecksHeader
			// 
			this.lblChecksHeader.AutoSize = true;
			this.lblChecksHeader.Location = new Point( 6, 19 );
			this.lblChecksHeader.Name = GetString( 6434 );
			this.lblChecksHeader.Size = new Size( 118, 13 );
			this.lblChecksHeader.TabIndex = 2;
			this.lblChecksHeader.Text = GetString( 6452 );
			// 
			// pbResult2
			// 
			this.pbResult2.Location = new Point( 15, 95 );
			this.pbResult2.Name = GetString( 6502 );
			this.pbResult2.Size = new Size( 41, 33 );
			this.pbResult2.TabIndex = 1;
			this.pbResult2.TabStop = false;
			// 
			// pbResult1
			// 
			this.pbResult1.Location = new Point( 15, 50 );
			this.pbResult1.Name = GetString( 6516 );
			this.pbResult1.Size = new Size( 41, 33 );
			this.pbResult1.TabIndex = 1;
			this.pbResult1.TabStop = false;
			// 
			// lblSubscriberCheck
			// 
			this.lblSubscriberCheck.AutoSize = true;
			this.lblSubscriberCheck.Location = new Point( 62, 106 );
			this.lblSubscriberCheck.Name = GetString( 6534 );
			this.lblSubscriberCheck.Size = new Size( 237, 13 );
			this.lblSubscriberCheck.TabIndex = 0;
			this.lblSubscriberCheck.Text = GetString( 6552 );
			// 
			// lblAdminCheck
			// 
			this.lblAdminCheck.AutoSize = true;
			this.lblAdminCheck.Location = new Point( 62, 61 );
			this.lblAdminCheck.Name = GetString( 680 );
			this.lblAdminCheck.Size = new Size( 182, 13 );
			this.lblAdminCheck.TabIndex = 0;
			this.lblAdminCheck.Text = GetString( 6648 );
			// 
			// tabPageReady
			// 
			this.tabPageReady.BackColor = SystemColors.Control;
			this.tabPageReady.Controls.Add( this.lblReadyInfo );
			this.tabPageReady.Controls.Add( this.lblReadyTitle );
			this.tabPageReady.Location = new Point( 4, 22 );
			this.tabPageReady.Name = GetString( 6726 );
			this.tabPageReady.Padding = new Padding( 3 );
			this.tabPageReady.Size = new Size( 618, 283 );
			this.tabPageReady.TabIndex = 2;
			this.tabPageReady.Text = GetString( 4626 );
			// 
			// lblReadyInfo
			// 
			this.lblReadyInfo.AutoSize = true;
			this.lblReadyInfo.Location = new Point( 27, 46 );
			this.lblReadyInfo.Name = GetString( 6758 );
			this.lblReadyInfo.Size = new Size( 470, 13 );
			this.lblReadyInfo.TabIndex = 2;
			this.lblReadyInfo.Text = GetString( 6776 );
			// 
			// lblReadyTitle
			// 
			this.lblReadyTitle.Location = new Point( 25, 23 );
			this.lblReadyTitle.Name = GetString( 990 );
			this.lblReadyTitle.Size = new Size( 522, 18 );
			this.lblReadyTitle.TabIndex = 0;
			this.lblReadyTitle.Text = GetString( 6972 );
			// 
			// tabPageImport
			// 
			this.tabPageImport.BackColor = SystemColors.Control;
			this.tabPageImport.Controls.Add( this.groupBoxStatus );
			this.tabPageImport.Controls.Add( this.progressBar1 );
			this.tabPageImport.Location = new Point( 4, 22 );
			this.tabPageImport.Name = GetString( 7076 );
			this.tabPageImport.Size = new Size( 618, 283 );
			this.tabPageImport.TabIndex = 4;
			this.tabPageImport.Text = GetString( 7100 );
			// 
			// groupBoxStatus
			// 
			this.groupBoxStatus.Controls.Add( this.tbSchemaImportStatus );
			this.groupBoxStatus.Location = new Point( 8, 3 );
			this.groupBoxStatus.Name = GetString( 2024 );
			this.groupBoxStatus.Size = new Size( 597, 203 );
			this.groupBoxStatus.TabIndex = 1;
			this.groupBoxStatus.TabStop = false;
			this.groupBoxStatus.Text = GetString( 7120 );
			// 
			// tbSchemaImportStatus
			// 
			this.tbSchemaImportStatus.Dock = DockStyle.Fill;
			this.tbSchemaImportStatus.Location = new Point( 3, 16 );
			this.tbSchemaImportStatus.Multiline = true;
			this.tbSchemaImportStatus.Name = GetString( 7154 );
			this.tbSchemaImportStatus.ReadOnly = true;
			this.tbSchemaImportStatus.ScrollBars = ScrollBars.Vertical;
			this.tbSchemaImportStatus.Size = new Size( 591, 184 );
			this.tbSchemaImportStatus.TabIndex = 0;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new Point( 8, 222 );
			this.progressBar1.Name = GetString( 7168 );
			this.progressBar1.Size = new Size( 597, 23 );
			this.progressBar1.TabIndex = 0;
			// 
			// tabPageFinish
			// 
			this.tabPageFinish.BackColor = SystemColors.Control;
			this.tabPageFinish.Controls.Add( this.lblFinish );
			this.tabPageFinish.Location = new Point( 4, 22 );
			this.tabPageFinish.Name = GetString( 7196 );
			this.tabPageFinish.Size = new Size( 618, 283 );
			this.tabPageFinish.TabIndex = 5;
			this.tabPageFinish.Text = GetString( 7214 );
			// 
			// lblFinish
			// 
			this.lblFinish.Font = new Font( GetString( 5240 ), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.lblFinish.Location = new Point( 11, 15 );
			this.lblFinish.Name = GetString( 7238 );
			this.lblFinish.Size = new Size( 529, 47 );
			this.lblFinish.TabIndex = 2;
			this.lblFinish.Text = GetString( 7254 );
			// 
			// SchemaImporterForm
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size( 621, 447 );
			this.Controls.Add( this.tabControlWizard );
			this.Controls.Add( this.panelHeader );
			this.Controls.Add( this.btnBack );
			this.Controls.Add( this.btnNext );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnFinish );
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject( GetString( 1072 ) );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = GetString( 7502 );
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = GetString( 7542 );
			this.Load += new EventHandler( this.SchemaImporterForm_Load );
			this.panelHeader.ResumeLayout( false );
			this.panelHeader.PerformLayout();
			( (ISupportInitialize)( this.pictureBoxLogo ) ).EndInit();
			this.tabControlWizard.ResumeLayout( false );
			this.tabPageWelcome.ResumeLayout( false );
			this.tabPageWelcome.PerformLayout();
			this.tabPageChecks.ResumeLayout( false );
			this.tabPageChecks.PerformLayout();
			( (ISupportInitialize)( this.pbResult2 ) ).EndInit();
			( (ISupportInitialize)( this.pbResult1 ) ).EndInit();
			this.tabPageReady.ResumeLayout( false );
			this.tabPageReady.PerformLayout();
			this.tabPageImport.ResumeLayout( false );
			this.groupBoxStatus.ResumeLayout( false );
			this.groupBoxStatus.PerformLayout();
			this.tabPageFinish.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion
	}
}
