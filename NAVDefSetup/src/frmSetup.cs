/*
 * Edits the settings held by a RegiInfo object for the NAVDefUpdateService Windows service, and
 * starts, stops or restarts that service. The constructor reads the stored values into the
 * controls. Input handlers keep one unsaved-edits flag, which enables the Setup button and menu
 * item. Setup validates the fields, copies the values back into the same RegiInfo instance, and
 * then starts the service through ChangeServiceStatus, stopping it first if it is not already
 * stopped. A 15-second timer refreshes the shared ServiceController so the start and stop controls
 * follow the real service state, and a tray icon with its own menu restores or minimizes the
 * window. Main allows one running instance through a named mutex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceProcess;
using lansavo.NAVDefUpdater.Utility;
using System.ComponentModel;
using System.IO;
using System.Threading;


namespace NAVDefSetup
{
	/// <summary>
	/// frmSetup の概要の説明です。
	/// </summary>
	public class frmSetup : System.Windows.Forms.Form
	{
		/// <summary>
		/// Starts disabled in the designer and is enabled only through SetEditStatus, so it shows
		/// whether there are unsaved edits.
		/// </summary>
		private System.Windows.Forms.Button btnSetup;
		private System.Windows.Forms.Button btnClose;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		//定義ファイルアップデータ情報
		private RegiInfo m_objRegiInfo;

		/// <summary>
		/// Holds the error text that the Validating handlers set on a box. TextBox_Validated clears
		/// it once the box passes.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.Button btnStatus;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage pageNW;
		private System.Windows.Forms.TabPage pageMail;
		private System.Windows.Forms.TabPage pagePreference;
		private System.Windows.Forms.CheckBox chkMailSetting;
		private System.Windows.Forms.TextBox txtMailSubject;
		private System.Windows.Forms.Label lblMailSubject;
		private System.Windows.Forms.TextBox txtMailTo;
		private System.Windows.Forms.Label lblMailTo;
		private System.Windows.Forms.TextBox txtMailFrom;
		private System.Windows.Forms.Label lblMailFrom;
		private System.Windows.Forms.GroupBox grpProxy;
		private System.Windows.Forms.GroupBox grpCredential;
		private System.Windows.Forms.TextBox txtCredentialPassword;
		private System.Windows.Forms.Label lblCredentialPassword;
		private System.Windows.Forms.TextBox txtCredentialUser;
		private System.Windows.Forms.Label lblCredentialUser;
		private System.Windows.Forms.CheckBox chkCredentialSetting;
		private System.Windows.Forms.TextBox txtProxyPort;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.TextBox txtProxyAddress;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.CheckBox chkIsConnect;
		private System.Windows.Forms.GroupBox grpOther;
		private System.Windows.Forms.Label lblCheckSequenceUnit;
		private System.Windows.Forms.TextBox txtCheckSequence;
		private System.Windows.Forms.Label lblCheckSequence;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.TextBox txtSMTPServer;
		private System.Windows.Forms.Label lblSMTPServer;
		private System.Windows.Forms.Label lblRetryLimitUnit;
		private System.Windows.Forms.TextBox txtRetryLimit;
		private System.Windows.Forms.Label lblRetryLimit;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtSMTPPassword;
		private System.Windows.Forms.TextBox txtSMTPUserID;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.GroupBox grpRetry;
		private System.Windows.Forms.TextBox txtRetrySequence;
		private System.Windows.Forms.Label lblRetrySequence;
		private System.Windows.Forms.GroupBox grpSMTP;
		private System.Windows.Forms.Label lblSMTPPassword;
		private System.Windows.Forms.Label lblSMTPUserID;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.GroupBox grpDefInfo;
		private System.Windows.Forms.Label lblVerNumber;
		private System.Windows.Forms.Label lblDefInfo;
		private System.Windows.Forms.GroupBox grpAutoDeploy;
		private System.Windows.Forms.Button btnSelectFolder;
		private System.Windows.Forms.GroupBox grpSMTPAuth;
		private System.Windows.Forms.CheckBox chkSMTPAuth;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.TextBox txtSaveFolderPath;
		private System.Windows.Forms.CheckBox chkNoAutoDeploy;
		private System.Windows.Forms.MenuItem mnItemQuit;
		private System.Windows.Forms.MenuItem mnItemHelp;
		private System.Windows.Forms.MenuItem mnItemVerInfo;
		private System.Windows.Forms.MenuItem mnItemSetup;
		private System.Windows.Forms.HelpProvider helpProvider;
		/// <summary>
		/// Tray icon that stays available while the form is hidden from the taskbar.
		/// Double-clicking it restores the window, and its context menu offers start, stop,
		/// restore, minimize and exit.
		/// </summary>
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnItemStart;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem mnItemEnd;
		private System.Windows.Forms.MenuItem ctMnItemMinimize;
		private System.Windows.Forms.MenuItem ctMnItemStart;
		private System.Windows.Forms.MenuItem ctMnItemStop;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem ctMnItemClose;
		private System.Windows.Forms.MenuItem mnItemMinimize;
		private System.Messaging.MessageQueue messageQueue;
		//２重起動チェック用
		static System.Threading.Mutex _mutex = null;
		//入力項目変更フラグ
		private bool m_blnIsChanged;
		//サービスコントローラ
		private System.ServiceProcess.ServiceController serviceController;
		/// <summary>
		/// Enabled only while the window is minimized. It swaps enabled state with the minimize
		/// items in MinimizeWindowSize, NormalizeWindowSize and frmSetup_Resize.
		/// </summary>
		private System.Windows.Forms.MenuItem ctMnItemNormal;
		//ステータス監視用タイマー
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public frmSetup()
		{
			// Windows フォーム デザイナ サポートに必要です。

			m_objRegiInfo = null;
			// 変数の初期化
			InitializeComponent();

			// Assigning control values here raises TextChanged and CheckedChanged, and their
			// handlers mark the form as edited. The SetEditStatus(false) call at the end of this
			// block clears that, so the form opens with nothing to save. Any failure propagates
			// out of the constructor, for example when RegiInfo cannot read or the service is not
			// installed.
			try
			{
				//登録情報の取り出し
				m_objRegiInfo = new RegiInfo();
				// Reader fills the RegiInfo properties, so it has to run before any of them is
				// copied into the controls below.
				m_objRegiInfo.Reader();
				// 入力項目の初期化

				//自動デプロイ方法確認
				chkNoAutoDeploy.Checked = m_objRegiInfo.NoAutoDeploySetting;
				txtSaveFolderPath.Text = m_objRegiInfo.SaveFolderPath;
				// The folder box and its browse button can be edited only while automatic
				// deployment is turned off. The explicit call covers the case where Checked keeps
				// its default false, because no CheckedChanged event fires then.
				SetAutoDeployStatus(m_objRegiInfo.NoAutoDeploySetting);

				//最後に展開した定義ファイル
				if(!m_objRegiInfo.LastDefFile.Equals(""))
				{
					// LastDefFile must be at least 12 characters long. Characters 0-3, 4-5 and 6-7
					// are shown as a date, character 8 is skipped, and 9-11 become the revision. A
					// shorter non-empty value throws ArgumentOutOfRangeException. For example,
					// "20240131.005" is displayed as "2024/01/31 rev.005".
					lblVerNumber.Text = m_objRegiInfo.LastDefFile.Substring(0,4) + "/" + m_objRegiInfo.LastDefFile.Substring(4,2) + "/" + m_objRegiInfo.LastDefFile.Substring(6,2) + " rev." + m_objRegiInfo.LastDefFile.Substring(9,3);
				}
				else
				{
					// A dash shows that no deployed definition file is recorded, and it matches
					// the designer default.
					lblVerNumber.Text = "-";
				}

				//プロキシ情報
				txtProxyAddress.Text = m_objRegiInfo.ProxyAddress;
				// The integer port is shown as text. Setup converts it back and stores an empty
				// box as 80.
				txtProxyPort.Text = Convert.ToString(m_objRegiInfo.ProxyPort);
				txtCredentialUser.Text = m_objRegiInfo.CredentialUser;
				txtCredentialPassword.Text = m_objRegiInfo.CredentialPassword;
				chkCredentialSetting.Checked = m_objRegiInfo.CredentialSetting;
				// As with the deploy setting, this call disables the proxy user and password boxes
				// when the stored flag is false, because assigning false to an unchecked box
				// raises no event.
				SetCredentialStatus(m_objRegiInfo.CredentialSetting);

				//メール情報
				txtSMTPServer.Text = m_objRegiInfo.SMTPServer;
				txtMailFrom.Text = m_objRegiInfo.MailFrom;
				txtMailTo.Text = m_objRegiInfo.MailTo;
				txtMailSubject.Text = m_objRegiInfo.MailSubject;

				//自動実行設定情報
				txtCheckSequence.Text = Convert.ToString(m_objRegiInfo.CheckSequence);
				txtRetryLimit.Text = Convert.ToString(m_objRegiInfo.RetryLimit);
				txtRetrySequence.Text = Convert.ToString(m_objRegiInfo.RetrySequence);

				//出力メール設定
				chkMailSetting.Checked = m_objRegiInfo.MailSetting;
				// When mail is off, this also disables chkSMTPAuth and unchecks it if it is
				// checked. chkSMTPAuth itself is loaded only afterwards, below.
				SetMailSettingStatus(m_objRegiInfo.MailSetting);

				//SMTP認証情報
				chkSMTPAuth.Checked = m_objRegiInfo.SMTPAuthSetting;
				txtSMTPUserID.Text = m_objRegiInfo.SMTPUser;
				txtSMTPPassword.Text = m_objRegiInfo.SMTPPassword;
				// Enables the SMTP user and password boxes from the stored flag alone, whether or
				// not mail notification enabled chkSMTPAuth above.
				SetSMTPAuthStatus(m_objRegiInfo.SMTPAuthSetting);


				//ネットワークチェック設定
				chkIsConnect.Checked = m_objRegiInfo.IsConnectCheck;

				//サービス状態の監視
				SetServiceStatus(serviceController.Status.Equals(ServiceControllerStatus.Running));
				// 変更フラグ
				SetEditStatus(false);
			}
			catch(Exception ex)
			{
				// Using "throw ex" resets the stack trace. Main catches this and shows only
				// ex.Message.
				throw ex;
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns notifyIcon and timer, which were created with it, so disposing
				// it stops the timer and removes the tray icon.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSetup));
			this.btnSetup = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.btnStatus = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.pagePreference = new System.Windows.Forms.TabPage();
			this.grpDefInfo = new System.Windows.Forms.GroupBox();
			this.lblVerNumber = new System.Windows.Forms.Label();
			this.lblDefInfo = new System.Windows.Forms.Label();
			this.grpAutoDeploy = new System.Windows.Forms.GroupBox();
			this.btnSelectFolder = new System.Windows.Forms.Button();
			this.txtSaveFolderPath = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.chkNoAutoDeploy = new System.Windows.Forms.CheckBox();
			this.grpOther = new System.Windows.Forms.GroupBox();
			this.grpRetry = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtRetrySequence = new System.Windows.Forms.TextBox();
			this.lblRetrySequence = new System.Windows.Forms.Label();
			this.lblRetryLimitUnit = new System.Windows.Forms.Label();
			this.txtRetryLimit = new System.Windows.Forms.TextBox();
			this.lblRetryLimit = new System.Windows.Forms.Label();
			this.lblCheckSequenceUnit = new System.Windows.Forms.Label();
			this.txtCheckSequence = new System.Windows.Forms.TextBox();
			this.lblCheckSequence = new System.Windows.Forms.Label();
			this.pageNW = new System.Windows.Forms.TabPage();
			this.chkIsConnect = new System.Windows.Forms.CheckBox();
			this.grpProxy = new System.Windows.Forms.GroupBox();
			this.grpCredential = new System.Windows.Forms.GroupBox();
			this.txtCredentialPassword = new System.Windows.Forms.TextBox();
			this.lblCredentialPassword = new System.Windows.Forms.Label();
			this.txtCredentialUser = new System.Windows.Forms.TextBox();
			this.lblCredentialUser = new System.Windows.Forms.Label();
			this.chkCredentialSetting = new System.Windows.Forms.CheckBox();
			this.txtProxyPort = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.txtProxyAddress = new System.Windows.Forms.TextBox();
			this.lblAddress = new System.Windows.Forms.Label();
			this.pageMail = new System.Windows.Forms.TabPage();
			this.grpSMTP = new System.Windows.Forms.GroupBox();
			this.grpSMTPAuth = new System.Windows.Forms.GroupBox();
			this.chkSMTPAuth = new System.Windows.Forms.CheckBox();
			this.txtSMTPPassword = new System.Windows.Forms.TextBox();
			this.lblSMTPPassword = new System.Windows.Forms.Label();
			this.txtSMTPUserID = new System.Windows.Forms.TextBox();
			this.lblSMTPUserID = new System.Windows.Forms.Label();
			this.txtSMTPServer = new System.Windows.Forms.TextBox();
			this.lblSMTPServer = new System.Windows.Forms.Label();
			this.chkMailSetting = new System.Windows.Forms.CheckBox();
			this.txtMailSubject = new System.Windows.Forms.TextBox();
			this.lblMailSubject = new System.Windows.Forms.Label();
			this.txtMailTo = new System.Windows.Forms.TextBox();
			this.lblMailTo = new System.Windows.Forms.Label();
			this.txtMailFrom = new System.Windows.Forms.TextBox();
			this.lblMailFrom = new System.Windows.Forms.Label();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.mnItemMinimize = new System.Windows.Forms.MenuItem();
			this.mnItemQuit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnItemStart = new System.Windows.Forms.MenuItem();
			this.mnItemEnd = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnItemSetup = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnItemVerInfo = new System.Windows.Forms.MenuItem();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.ctMnItemStart = new System.Windows.Forms.MenuItem();
			this.ctMnItemStop = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.ctMnItemNormal = new System.Windows.Forms.MenuItem();
			this.ctMnItemMinimize = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.ctMnItemClose = new System.Windows.Forms.MenuItem();
			this.messageQueue = new System.Messaging.MessageQueue();
			this.serviceController = new System.ServiceProcess.ServiceController();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.tabControl1.SuspendLayout();
			this.pagePreference.SuspendLayout();
			this.grpDefInfo.SuspendLayout();
			this.grpAutoDeploy.SuspendLayout();
			this.grpOther.SuspendLayout();
			this.grpRetry.SuspendLayout();
			this.pageNW.SuspendLayout();
			this.grpProxy.SuspendLayout();
			this.grpCredential.SuspendLayout();
			this.pageMail.SuspendLayout();
			this.grpSMTP.SuspendLayout();
			this.grpSMTPAuth.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnSetup
			// 
			this.btnSetup.Enabled = false;
			this.btnSetup.Location = new System.Drawing.Point(264, 352);
			this.btnSetup.Name = "btnSetup";
			this.btnSetup.TabIndex = 16;
			this.btnSetup.Text = "設定";
			this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(352, 352);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 14;
			this.btnClose.Text = "閉じる";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// btnStatus
			// 
			this.btnStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnStatus.Location = new System.Drawing.Point(176, 352);
			this.btnStatus.Name = "btnStatus";
			this.btnStatus.TabIndex = 15;
			this.btnStatus.Text = "開始";
			this.btnStatus.Click += new System.EventHandler(this.btnStatus_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.pagePreference);
			this.tabControl1.Controls.Add(this.pageNW);
			this.tabControl1.Controls.Add(this.pageMail);
			this.tabControl1.Location = new System.Drawing.Point(8, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(432, 336);
			this.tabControl1.TabIndex = 17;
			// 
			// pagePreference
			// 
			this.pagePreference.Controls.Add(this.grpDefInfo);
			this.pagePreference.Controls.Add(this.grpAutoDeploy);
			this.pagePreference.Controls.Add(this.grpOther);
			this.pagePreference.Location = new System.Drawing.Point(4, 21);
			this.pagePreference.Name = "pagePreference";
			this.pagePreference.Size = new System.Drawing.Size(424, 311);
			this.pagePreference.TabIndex = 2;
			this.pagePreference.Text = "全般";
			// 
			// grpDefInfo
			// 
			this.grpDefInfo.Controls.Add(this.lblVerNumber);
			this.grpDefInfo.Controls.Add(this.lblDefInfo);
			this.grpDefInfo.Location = new System.Drawing.Point(8, 232);
			this.grpDefInfo.Name = "grpDefInfo";
			this.grpDefInfo.Size = new System.Drawing.Size(408, 56);
			this.grpDefInfo.TabIndex = 5;
			this.grpDefInfo.TabStop = false;
			this.grpDefInfo.Text = "自動展開済み定義ファイル";
			// 
			// lblVerNumber
			// 
			this.lblVerNumber.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblVerNumber.Location = new System.Drawing.Point(128, 24);
			this.lblVerNumber.Name = "lblVerNumber";
			this.lblVerNumber.Size = new System.Drawing.Size(264, 20);
			this.lblVerNumber.TabIndex = 1;
			this.lblVerNumber.Text = "-";
			this.lblVerNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDefInfo
			// 
			this.lblDefInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDefInfo.Location = new System.Drawing.Point(8, 24);
			this.lblDefInfo.Name = "lblDefInfo";
			this.lblDefInfo.Size = new System.Drawing.Size(100, 20);
			this.lblDefInfo.TabIndex = 0;
			this.lblDefInfo.Text = "拡張バージョン番号";
			this.lblDefInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpAutoDeploy
			// 
			this.grpAutoDeploy.Controls.Add(this.btnSelectFolder);
			this.grpAutoDeploy.Controls.Add(this.txtSaveFolderPath);
			this.grpAutoDeploy.Controls.Add(this.label5);
			this.grpAutoDeploy.Controls.Add(this.chkNoAutoDeploy);
			this.grpAutoDeploy.Location = new System.Drawing.Point(8, 136);
			this.grpAutoDeploy.Name = "grpAutoDeploy";
			this.grpAutoDeploy.Size = new System.Drawing.Size(408, 80);
			this.grpAutoDeploy.TabIndex = 4;
			this.grpAutoDeploy.TabStop = false;
			this.grpAutoDeploy.Text = "自動展開";
			// 
			// btnSelectFolder
			// 
			this.btnSelectFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelectFolder.Location = new System.Drawing.Point(336, 48);
			this.btnSelectFolder.Name = "btnSelectFolder";
			this.btnSelectFolder.Size = new System.Drawing.Size(64, 23);
			this.btnSelectFolder.TabIndex = 16;
			this.btnSelectFolder.Text = "選択";
			this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
			// 
			// txtSaveFolderPath
			// 
			this.txtSaveFolderPath.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtSaveFolderPath.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtSaveFolderPath.Location = new System.Drawing.Point(79, 48);
			this.txtSaveFolderPath.MaxLength = 100;
			this.txtSaveFolderPath.Name = "txtSaveFolderPath";
			this.txtSaveFolderPath.Size = new System.Drawing.Size(250, 20);
			this.txtSaveFolderPath.TabIndex = 6;
			this.txtSaveFolderPath.Text = "";
			this.txtSaveFolderPath.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label5.Location = new System.Drawing.Point(8, 48);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 20);
			this.label5.TabIndex = 5;
			this.label5.Text = "保存先";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// chkNoAutoDeploy
			// 
			this.chkNoAutoDeploy.Location = new System.Drawing.Point(8, 16);
			this.chkNoAutoDeploy.Name = "chkNoAutoDeploy";
			this.chkNoAutoDeploy.Size = new System.Drawing.Size(216, 24);
			this.chkNoAutoDeploy.TabIndex = 4;
			this.chkNoAutoDeploy.Text = "取得した定義ファイルを自動展開しない";
			this.chkNoAutoDeploy.CheckedChanged += new System.EventHandler(this.chkNoAutoDeploy_CheckedChanged);
			// 
			// grpOther
			// 
			this.grpOther.Controls.Add(this.grpRetry);
			this.grpOther.Controls.Add(this.lblCheckSequenceUnit);
			this.grpOther.Controls.Add(this.txtCheckSequence);
			this.grpOther.Controls.Add(this.lblCheckSequence);
			this.grpOther.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.grpOther.Location = new System.Drawing.Point(8, 8);
			this.grpOther.Name = "grpOther";
			this.grpOther.Size = new System.Drawing.Size(408, 112);
			this.grpOther.TabIndex = 3;
			this.grpOther.TabStop = false;
			this.grpOther.Text = "定義ファイル取得設定";
			// 
			// grpRetry
			// 
			this.grpRetry.Controls.Add(this.label3);
			this.grpRetry.Controls.Add(this.txtRetrySequence);
			this.grpRetry.Controls.Add(this.lblRetrySequence);
			this.grpRetry.Controls.Add(this.lblRetryLimitUnit);
			this.grpRetry.Controls.Add(this.txtRetryLimit);
			this.grpRetry.Controls.Add(this.lblRetryLimit);
			this.grpRetry.Location = new System.Drawing.Point(8, 48);
			this.grpRetry.Name = "grpRetry";
			this.grpRetry.Size = new System.Drawing.Size(392, 56);
			this.grpRetry.TabIndex = 8;
			this.grpRetry.TabStop = false;
			this.grpRetry.Text = "リトライ設定";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label3.Location = new System.Drawing.Point(360, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(16, 20);
			this.label3.TabIndex = 13;
			this.label3.Text = "秒";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtRetrySequence
			// 
			this.txtRetrySequence.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtRetrySequence.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtRetrySequence.Location = new System.Drawing.Point(312, 22);
			this.txtRetrySequence.MaxLength = 2;
			this.txtRetrySequence.Name = "txtRetrySequence";
			this.txtRetrySequence.Size = new System.Drawing.Size(40, 20);
			this.txtRetrySequence.TabIndex = 12;
			this.txtRetrySequence.Text = "";
			this.txtRetrySequence.Validating += new System.ComponentModel.CancelEventHandler(this.PositiveInteger_Validating);
			this.txtRetrySequence.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtRetrySequence.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblRetrySequence
			// 
			this.lblRetrySequence.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblRetrySequence.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblRetrySequence.Location = new System.Drawing.Point(200, 22);
			this.lblRetrySequence.Name = "lblRetrySequence";
			this.lblRetrySequence.Size = new System.Drawing.Size(100, 20);
			this.lblRetrySequence.TabIndex = 11;
			this.lblRetrySequence.Text = "リトライ周期";
			this.lblRetrySequence.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblRetryLimitUnit
			// 
			this.lblRetryLimitUnit.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblRetryLimitUnit.Location = new System.Drawing.Point(168, 22);
			this.lblRetryLimitUnit.Name = "lblRetryLimitUnit";
			this.lblRetryLimitUnit.Size = new System.Drawing.Size(16, 20);
			this.lblRetryLimitUnit.TabIndex = 10;
			this.lblRetryLimitUnit.Text = "回";
			this.lblRetryLimitUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtRetryLimit
			// 
			this.txtRetryLimit.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtRetryLimit.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtRetryLimit.Location = new System.Drawing.Point(120, 22);
			this.txtRetryLimit.MaxLength = 2;
			this.txtRetryLimit.Name = "txtRetryLimit";
			this.txtRetryLimit.Size = new System.Drawing.Size(40, 20);
			this.txtRetryLimit.TabIndex = 9;
			this.txtRetryLimit.Text = "";
			this.txtRetryLimit.Validating += new System.ComponentModel.CancelEventHandler(this.PositiveInteger_Validating);
			this.txtRetryLimit.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtRetryLimit.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblRetryLimit
			// 
			this.lblRetryLimit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblRetryLimit.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblRetryLimit.Location = new System.Drawing.Point(8, 22);
			this.lblRetryLimit.Name = "lblRetryLimit";
			this.lblRetryLimit.Size = new System.Drawing.Size(100, 20);
			this.lblRetryLimit.TabIndex = 8;
			this.lblRetryLimit.Text = "リトライ回数";
			this.lblRetryLimit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblCheckSequenceUnit
			// 
			this.lblCheckSequenceUnit.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblCheckSequenceUnit.Location = new System.Drawing.Point(168, 16);
			this.lblCheckSequenceUnit.Name = "lblCheckSequenceUnit";
			this.lblCheckSequenceUnit.Size = new System.Drawing.Size(16, 20);
			this.lblCheckSequenceUnit.TabIndex = 6;
			this.lblCheckSequenceUnit.Text = "分";
			this.lblCheckSequenceUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCheckSequence
			// 
			this.txtCheckSequence.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtCheckSequence.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtCheckSequence.Location = new System.Drawing.Point(120, 16);
			this.txtCheckSequence.MaxLength = 4;
			this.txtCheckSequence.Name = "txtCheckSequence";
			this.txtCheckSequence.Size = new System.Drawing.Size(40, 20);
			this.txtCheckSequence.TabIndex = 6;
			this.txtCheckSequence.Text = "";
			this.txtCheckSequence.Validating += new System.ComponentModel.CancelEventHandler(this.PositiveInteger_Validating);
			this.txtCheckSequence.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtCheckSequence.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblCheckSequence
			// 
			this.lblCheckSequence.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCheckSequence.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblCheckSequence.Location = new System.Drawing.Point(8, 16);
			this.lblCheckSequence.Name = "lblCheckSequence";
			this.lblCheckSequence.Size = new System.Drawing.Size(100, 20);
			this.lblCheckSequence.TabIndex = 0;
			this.lblCheckSequence.Text = "チェック周期";
			this.lblCheckSequence.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pageNW
			// 
			this.pageNW.Controls.Add(this.chkIsConnect);
			this.pageNW.Controls.Add(this.grpProxy);
			this.pageNW.Location = new System.Drawing.Point(4, 21);
			this.pageNW.Name = "pageNW";
			this.pageNW.Size = new System.Drawing.Size(424, 311);
			this.pageNW.TabIndex = 0;
			this.pageNW.Text = "ネットワーク";
			// 
			// chkIsConnect
			// 
			this.chkIsConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIsConnect.Location = new System.Drawing.Point(8, 8);
			this.chkIsConnect.Name = "chkIsConnect";
			this.chkIsConnect.Size = new System.Drawing.Size(336, 24);
			this.chkIsConnect.TabIndex = 9;
			this.chkIsConnect.Text = "処理開始時にpingによるネットワーク接続状態のチェックを行う";
			this.chkIsConnect.CheckedChanged += new System.EventHandler(this.chkIsConnect_CheckedChanged);
			// 
			// grpProxy
			// 
			this.grpProxy.Controls.Add(this.grpCredential);
			this.grpProxy.Controls.Add(this.txtProxyPort);
			this.grpProxy.Controls.Add(this.lblPort);
			this.grpProxy.Controls.Add(this.txtProxyAddress);
			this.grpProxy.Controls.Add(this.lblAddress);
			this.grpProxy.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.grpProxy.Location = new System.Drawing.Point(8, 40);
			this.grpProxy.Name = "grpProxy";
			this.grpProxy.Size = new System.Drawing.Size(408, 168);
			this.grpProxy.TabIndex = 2;
			this.grpProxy.TabStop = false;
			this.grpProxy.Text = "プロキシサーバ";
			// 
			// grpCredential
			// 
			this.grpCredential.Controls.Add(this.txtCredentialPassword);
			this.grpCredential.Controls.Add(this.lblCredentialPassword);
			this.grpCredential.Controls.Add(this.txtCredentialUser);
			this.grpCredential.Controls.Add(this.lblCredentialUser);
			this.grpCredential.Controls.Add(this.chkCredentialSetting);
			this.grpCredential.Location = new System.Drawing.Point(8, 48);
			this.grpCredential.Name = "grpCredential";
			this.grpCredential.Size = new System.Drawing.Size(392, 112);
			this.grpCredential.TabIndex = 3;
			this.grpCredential.TabStop = false;
			this.grpCredential.Text = "認証";
			// 
			// txtCredentialPassword
			// 
			this.txtCredentialPassword.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtCredentialPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtCredentialPassword.Location = new System.Drawing.Point(110, 80);
			this.txtCredentialPassword.MaxLength = 100;
			this.txtCredentialPassword.Name = "txtCredentialPassword";
			this.txtCredentialPassword.PasswordChar = '*';
			this.txtCredentialPassword.Size = new System.Drawing.Size(250, 20);
			this.txtCredentialPassword.TabIndex = 5;
			this.txtCredentialPassword.Text = "";
			this.txtCredentialPassword.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblCredentialPassword
			// 
			this.lblCredentialPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCredentialPassword.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblCredentialPassword.Location = new System.Drawing.Point(8, 80);
			this.lblCredentialPassword.Name = "lblCredentialPassword";
			this.lblCredentialPassword.Size = new System.Drawing.Size(90, 20);
			this.lblCredentialPassword.TabIndex = 0;
			this.lblCredentialPassword.Text = "パスワード";
			this.lblCredentialPassword.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtCredentialUser
			// 
			this.txtCredentialUser.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtCredentialUser.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtCredentialUser.Location = new System.Drawing.Point(110, 48);
			this.txtCredentialUser.MaxLength = 100;
			this.txtCredentialUser.Name = "txtCredentialUser";
			this.txtCredentialUser.Size = new System.Drawing.Size(250, 20);
			this.txtCredentialUser.TabIndex = 4;
			this.txtCredentialUser.Text = "";
			this.txtCredentialUser.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblCredentialUser
			// 
			this.lblCredentialUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCredentialUser.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblCredentialUser.Location = new System.Drawing.Point(8, 48);
			this.lblCredentialUser.Name = "lblCredentialUser";
			this.lblCredentialUser.Size = new System.Drawing.Size(90, 20);
			this.lblCredentialUser.TabIndex = 0;
			this.lblCredentialUser.Text = "ユーザID";
			this.lblCredentialUser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// chkCredentialSetting
			// 
			this.chkCredentialSetting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCredentialSetting.Location = new System.Drawing.Point(8, 16);
			this.chkCredentialSetting.Name = "chkCredentialSetting";
			this.chkCredentialSetting.Size = new System.Drawing.Size(280, 24);
			this.chkCredentialSetting.TabIndex = 3;
			this.chkCredentialSetting.Text = "プロキシサーバ使用時にユーザ認証を必要とする";
			this.chkCredentialSetting.CheckedChanged += new System.EventHandler(this.chkCredentialSetting_CheckedChanged);
			// 
			// txtProxyPort
			// 
			this.txtProxyPort.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtProxyPort.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtProxyPort.Location = new System.Drawing.Point(352, 16);
			this.txtProxyPort.MaxLength = 6;
			this.txtProxyPort.Name = "txtProxyPort";
			this.txtProxyPort.Size = new System.Drawing.Size(40, 20);
			this.txtProxyPort.TabIndex = 2;
			this.txtProxyPort.Text = "";
			this.txtProxyPort.Validating += new System.ComponentModel.CancelEventHandler(this.PositiveInteger_Validating);
			this.txtProxyPort.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtProxyPort.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblPort
			// 
			this.lblPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPort.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblPort.Location = new System.Drawing.Point(288, 16);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(55, 20);
			this.lblPort.TabIndex = 0;
			this.lblPort.Text = "ポート";
			this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtProxyAddress
			// 
			this.txtProxyAddress.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtProxyAddress.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtProxyAddress.Location = new System.Drawing.Point(72, 16);
			this.txtProxyAddress.MaxLength = 100;
			this.txtProxyAddress.Name = "txtProxyAddress";
			this.txtProxyAddress.Size = new System.Drawing.Size(200, 20);
			this.txtProxyAddress.TabIndex = 1;
			this.txtProxyAddress.Text = "";
			this.txtProxyAddress.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblAddress
			// 
			this.lblAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAddress.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblAddress.Location = new System.Drawing.Point(8, 16);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(55, 20);
			this.lblAddress.TabIndex = 0;
			this.lblAddress.Text = "アドレス";
			this.lblAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pageMail
			// 
			this.pageMail.Controls.Add(this.grpSMTP);
			this.pageMail.Controls.Add(this.chkMailSetting);
			this.pageMail.Controls.Add(this.txtMailSubject);
			this.pageMail.Controls.Add(this.lblMailSubject);
			this.pageMail.Controls.Add(this.txtMailTo);
			this.pageMail.Controls.Add(this.lblMailTo);
			this.pageMail.Controls.Add(this.txtMailFrom);
			this.pageMail.Controls.Add(this.lblMailFrom);
			this.pageMail.Location = new System.Drawing.Point(4, 21);
			this.pageMail.Name = "pageMail";
			this.pageMail.Size = new System.Drawing.Size(424, 311);
			this.pageMail.TabIndex = 1;
			this.pageMail.Text = "メール通知設定";
			// 
			// grpSMTP
			// 
			this.grpSMTP.Controls.Add(this.grpSMTPAuth);
			this.grpSMTP.Controls.Add(this.txtSMTPServer);
			this.grpSMTP.Controls.Add(this.lblSMTPServer);
			this.grpSMTP.Location = new System.Drawing.Point(8, 40);
			this.grpSMTP.Name = "grpSMTP";
			this.grpSMTP.Size = new System.Drawing.Size(408, 168);
			this.grpSMTP.TabIndex = 23;
			this.grpSMTP.TabStop = false;
			this.grpSMTP.Text = "サーバ情報";
			// 
			// grpSMTPAuth
			// 
			this.grpSMTPAuth.Controls.Add(this.chkSMTPAuth);
			this.grpSMTPAuth.Controls.Add(this.txtSMTPPassword);
			this.grpSMTPAuth.Controls.Add(this.lblSMTPPassword);
			this.grpSMTPAuth.Controls.Add(this.txtSMTPUserID);
			this.grpSMTPAuth.Controls.Add(this.lblSMTPUserID);
			this.grpSMTPAuth.Location = new System.Drawing.Point(8, 48);
			this.grpSMTPAuth.Name = "grpSMTPAuth";
			this.grpSMTPAuth.Size = new System.Drawing.Size(392, 112);
			this.grpSMTPAuth.TabIndex = 22;
			this.grpSMTPAuth.TabStop = false;
			this.grpSMTPAuth.Text = "SMTP認証";
			// 
			// chkSMTPAuth
			// 
			this.chkSMTPAuth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSMTPAuth.Location = new System.Drawing.Point(8, 16);
			this.chkSMTPAuth.Name = "chkSMTPAuth";
			this.chkSMTPAuth.Size = new System.Drawing.Size(152, 24);
			this.chkSMTPAuth.TabIndex = 10;
			this.chkSMTPAuth.Text = "SMTP認証を必要とする";
			this.chkSMTPAuth.CheckedChanged += new System.EventHandler(this.chkSMTPAuth_CheckedChanged);
			// 
			// txtSMTPPassword
			// 
			this.txtSMTPPassword.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtSMTPPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtSMTPPassword.Location = new System.Drawing.Point(110, 80);
			this.txtSMTPPassword.MaxLength = 100;
			this.txtSMTPPassword.Name = "txtSMTPPassword";
			this.txtSMTPPassword.PasswordChar = '*';
			this.txtSMTPPassword.Size = new System.Drawing.Size(250, 20);
			this.txtSMTPPassword.TabIndex = 9;
			this.txtSMTPPassword.Text = "";
			this.txtSMTPPassword.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblSMTPPassword
			// 
			this.lblSMTPPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSMTPPassword.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblSMTPPassword.Location = new System.Drawing.Point(8, 80);
			this.lblSMTPPassword.Name = "lblSMTPPassword";
			this.lblSMTPPassword.Size = new System.Drawing.Size(90, 20);
			this.lblSMTPPassword.TabIndex = 7;
			this.lblSMTPPassword.Text = "パスワード";
			this.lblSMTPPassword.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtSMTPUserID
			// 
			this.txtSMTPUserID.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtSMTPUserID.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtSMTPUserID.Location = new System.Drawing.Point(110, 48);
			this.txtSMTPUserID.MaxLength = 100;
			this.txtSMTPUserID.Name = "txtSMTPUserID";
			this.txtSMTPUserID.Size = new System.Drawing.Size(250, 20);
			this.txtSMTPUserID.TabIndex = 8;
			this.txtSMTPUserID.Text = "";
			this.txtSMTPUserID.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblSMTPUserID
			// 
			this.lblSMTPUserID.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSMTPUserID.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblSMTPUserID.Location = new System.Drawing.Point(8, 48);
			this.lblSMTPUserID.Name = "lblSMTPUserID";
			this.lblSMTPUserID.Size = new System.Drawing.Size(90, 20);
			this.lblSMTPUserID.TabIndex = 6;
			this.lblSMTPUserID.Text = "ユーザID";
			this.lblSMTPUserID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtSMTPServer
			// 
			this.txtSMTPServer.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtSMTPServer.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtSMTPServer.Location = new System.Drawing.Point(120, 16);
			this.txtSMTPServer.MaxLength = 100;
			this.txtSMTPServer.Name = "txtSMTPServer";
			this.txtSMTPServer.Size = new System.Drawing.Size(250, 20);
			this.txtSMTPServer.TabIndex = 21;
			this.txtSMTPServer.Text = "";
			this.txtSMTPServer.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblSMTPServer
			// 
			this.lblSMTPServer.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblSMTPServer.Location = new System.Drawing.Point(8, 16);
			this.lblSMTPServer.Name = "lblSMTPServer";
			this.lblSMTPServer.Size = new System.Drawing.Size(100, 20);
			this.lblSMTPServer.TabIndex = 20;
			this.lblSMTPServer.Text = "SMTPサーバ";
			this.lblSMTPServer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// chkMailSetting
			// 
			this.chkMailSetting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkMailSetting.Location = new System.Drawing.Point(8, 8);
			this.chkMailSetting.Name = "chkMailSetting";
			this.chkMailSetting.Size = new System.Drawing.Size(208, 24);
			this.chkMailSetting.TabIndex = 18;
			this.chkMailSetting.Text = "処理終了時にメール通知を行う";
			this.chkMailSetting.CheckedChanged += new System.EventHandler(this.chkMailSetting_CheckedChanged);
			// 
			// txtMailSubject
			// 
			this.txtMailSubject.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtMailSubject.ImeMode = System.Windows.Forms.ImeMode.Alpha;
			this.txtMailSubject.Location = new System.Drawing.Point(128, 280);
			this.txtMailSubject.MaxLength = 100;
			this.txtMailSubject.Name = "txtMailSubject";
			this.txtMailSubject.Size = new System.Drawing.Size(250, 20);
			this.txtMailSubject.TabIndex = 22;
			this.txtMailSubject.Text = "";
			this.txtMailSubject.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblMailSubject
			// 
			this.lblMailSubject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblMailSubject.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMailSubject.Location = new System.Drawing.Point(16, 280);
			this.lblMailSubject.Name = "lblMailSubject";
			this.lblMailSubject.Size = new System.Drawing.Size(100, 20);
			this.lblMailSubject.TabIndex = 17;
			this.lblMailSubject.Text = "送信タイトル";
			this.lblMailSubject.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtMailTo
			// 
			this.txtMailTo.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtMailTo.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtMailTo.Location = new System.Drawing.Point(128, 248);
			this.txtMailTo.MaxLength = 100;
			this.txtMailTo.Name = "txtMailTo";
			this.txtMailTo.Size = new System.Drawing.Size(250, 20);
			this.txtMailTo.TabIndex = 21;
			this.txtMailTo.Text = "";
			this.txtMailTo.Validating += new System.ComponentModel.CancelEventHandler(this.MailAddress_Validating);
			this.txtMailTo.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtMailTo.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblMailTo
			// 
			this.lblMailTo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblMailTo.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMailTo.Location = new System.Drawing.Point(16, 248);
			this.lblMailTo.Name = "lblMailTo";
			this.lblMailTo.Size = new System.Drawing.Size(100, 20);
			this.lblMailTo.TabIndex = 14;
			this.lblMailTo.Text = "送信先アドレス";
			this.lblMailTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtMailFrom
			// 
			this.txtMailFrom.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtMailFrom.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtMailFrom.Location = new System.Drawing.Point(128, 216);
			this.txtMailFrom.MaxLength = 100;
			this.txtMailFrom.Name = "txtMailFrom";
			this.txtMailFrom.Size = new System.Drawing.Size(250, 20);
			this.txtMailFrom.TabIndex = 20;
			this.txtMailFrom.Text = "";
			this.txtMailFrom.Validating += new System.ComponentModel.CancelEventHandler(this.MailAddress_Validating);
			this.txtMailFrom.Validated += new System.EventHandler(this.TextBox_Validated);
			this.txtMailFrom.TextChanged += new System.EventHandler(this.textbox_TextChanged);
			// 
			// lblMailFrom
			// 
			this.lblMailFrom.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblMailFrom.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMailFrom.Location = new System.Drawing.Point(16, 216);
			this.lblMailFrom.Name = "lblMailFrom";
			this.lblMailFrom.Size = new System.Drawing.Size(100, 20);
			this.lblMailFrom.TabIndex = 15;
			this.lblMailFrom.Text = "送信元アドレス";
			this.lblMailFrom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.fileMenuItem,
																					 this.menuItem2,
																					 this.menuItem3});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnItemMinimize,
																						 this.mnItemQuit});
			this.fileMenuItem.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.fileMenuItem.Text = "ファイル(&F)";
			// 
			// mnItemMinimize
			// 
			this.mnItemMinimize.Index = 0;
			this.mnItemMinimize.Text = "最小化(&N)";
			this.mnItemMinimize.Click += new System.EventHandler(this.mnItemMinimize_Click);
			// 
			// mnItemQuit
			// 
			this.mnItemQuit.Index = 1;
			this.mnItemQuit.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
			this.mnItemQuit.Text = "閉じる(&Q)";
			this.mnItemQuit.Click += new System.EventHandler(this.mnItemQuit_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnItemStart,
																					  this.mnItemEnd,
																					  this.menuItem8,
																					  this.mnItemSetup});
			this.menuItem2.Text = "設定";
			// 
			// mnItemStart
			// 
			this.mnItemStart.Enabled = false;
			this.mnItemStart.Index = 0;
			this.mnItemStart.Text = "サービスの開始";
			this.mnItemStart.Click += new System.EventHandler(this.mnItemStart_Click);
			// 
			// mnItemEnd
			// 
			this.mnItemEnd.Index = 1;
			this.mnItemEnd.Text = "サービスの停止";
			this.mnItemEnd.Click += new System.EventHandler(this.mnItemEnd_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "-";
			// 
			// mnItemSetup
			// 
			this.mnItemSetup.Index = 3;
			this.mnItemSetup.Text = "入力条件を設定";
			this.mnItemSetup.Click += new System.EventHandler(this.mnItemSetup_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnItemHelp,
																					  this.menuItem6,
																					  this.mnItemVerInfo});
			this.menuItem3.Text = "ヘルプ(&H)";
			// 
			// mnItemHelp
			// 
			this.mnItemHelp.Index = 0;
			this.mnItemHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.mnItemHelp.Text = "ヘルプ目次";
			this.mnItemHelp.Click += new System.EventHandler(this.mnItemHelp_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// mnItemVerInfo
			// 
			this.mnItemVerInfo.Index = 2;
			this.mnItemVerInfo.Text = "バージョン情報(&A)...";
			this.mnItemVerInfo.Click += new System.EventHandler(this.mnItemVerInfo_Click);
			// 
			// helpProvider
			// 
			this.helpProvider.HelpNamespace = "NAVDefUpdateServiceHelp.chm";
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.contextMenu;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "NAVDefSetup";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.ctMnItemStart,
																						this.ctMnItemStop,
																						this.menuItem1,
																						this.ctMnItemNormal,
																						this.ctMnItemMinimize,
																						this.menuItem4,
																						this.ctMnItemClose});
			// 
			// ctMnItemStart
			// 
			this.ctMnItemStart.Index = 0;
			this.ctMnItemStart.Text = "サービスの開始";
			this.ctMnItemStart.Click += new System.EventHandler(this.ctMnItemStart_Click);
			// 
			// ctMnItemStop
			// 
			this.ctMnItemStop.Index = 1;
			this.ctMnItemStop.Text = "サービスの停止";
			this.ctMnItemStop.Click += new System.EventHandler(this.ctMnItemStop_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// ctMnItemNormal
			// 
			this.ctMnItemNormal.Enabled = false;
			this.ctMnItemNormal.Index = 3;
			this.ctMnItemNormal.Text = "元のサイズに戻す(&R)";
			this.ctMnItemNormal.Click += new System.EventHandler(this.ctMnItemNormal_Click);
			// 
			// ctMnItemMinimize
			// 
			this.ctMnItemMinimize.Index = 4;
			this.ctMnItemMinimize.Text = "最小化(&N)";
			this.ctMnItemMinimize.Click += new System.EventHandler(this.ctMnItemMinimize_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "-";
			// 
			// ctMnItemClose
			// 
			this.ctMnItemClose.Index = 6;
			this.ctMnItemClose.Text = "閉じる(&Q)";
			this.ctMnItemClose.Click += new System.EventHandler(this.OnExit);
			// 
			// serviceController
			// 
			this.serviceController.ServiceName = "NAVDefUpdateService";
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 15000;
			this.timer.Tick += new System.EventHandler(this.OnCheckService);
            // 
            // frmSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(448, 405);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnStatus);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSetup);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(456, 432);
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(456, 432);
            this.Name = "frmSetup";
            this.Text = "NAVDefSetup";
            this.Resize += new System.EventHandler(this.frmSetup_Resize);
            this.tabControl1.ResumeLayout(false);
            this.pagePreference.ResumeLayout(false);
            this.grpDefInfo.ResumeLayout(false);
            this.grpAutoDeploy.ResumeLayout(false);
            this.grpOther.ResumeLayout(false);
            this.grpRetry.ResumeLayout(false);
            this.pageNW.ResumeLayout(false);
            this.grpProxy.ResumeLayout(false);
            this.grpCredential.ResumeLayout(false);
            this.pageMail.ResumeLayout(false);
            this.grpSMTP.ResumeLayout(false);
            this.grpSMTPAuth.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Exceptions from the mutex or from building the form, including the rethrow in the
			// constructor, reach the catch below. It shows a dialog, and Main returns without
			// running the form.
			try
			{
				//Windows NT/2000以上か
				OperatingSystem os = Environment.OSVersion;
				// The Global\ prefix in a mutex name is understood only on NT 5 and later. It
				// makes the single-instance check span all sessions rather than just the current
				// one.
				if ((os.Platform.Equals(PlatformID.Win32NT))&&(os.Version.Major >= 5))
				{
					//新しい排他制御
					_mutex = new System.Threading.Mutex(false, @"Global\NAVDefSetup");
				}
				else
				{
					//古い排他制御
					_mutex = new System.Threading.Mutex(false, "NAVDefSetup");
				}

				//すでに起動アプリケーションが存在する場合，終了
				if (!_mutex.WaitOne(0, false))
				{
					// No message loop is running yet, so after this dialog Main goes on to close
					// the mutex and return.
					System.Windows.Forms.MessageBox.Show("NAVDefSetupは既に起動済みです。", "起動エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					System.Windows.Forms.Application.Exit();
				}
				else
				{
					System.Windows.Forms.Application.EnableVisualStyles();
					// Run blocks until the message loop ends, either through Application.Exit or
					// by closing this form.
					System.Windows.Forms.Application.Run(new frmSetup());
					// The mutex is released only after Run returns, so a second instance stays
					// blocked for the whole life of the form.
					_mutex.ReleaseMutex();
				}

				// Close runs on both paths, including when this process never owned the mutex.
				_mutex.Close();
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("アプリケーション初期化中にエラーが発生しました。" + System.Environment.NewLine + "エラー：" + ex.Message, "初期化エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Handler for the close item in the tray menu. Ending the message loop makes Run return in
		/// Main, which then releases the mutex.
		/// </summary>
		private void OnExit(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Application.Exit() ;
		}

		/// <summary>
		/// The Setup button and the settings menu item (mnItemSetup_Click) both run the same Setup
		/// routine.
		/// </summary>
		private void btnSetup_Click(object sender, System.EventArgs e)
		{
			//値のチェック
			Setup();
		}

		/// <summary>
		/// 変更された値の登録
		/// </summary>
		private void Setup()
		{
			// Every check comes before any assignment, so the first failing check throws
			// InvalidException and leaves m_objRegiInfo unchanged, and only that first problem is
			// reported. The three interval boxes are always checked. The remaining checks depend
			// on a checkbox or on the box being non-empty.
			try
			{
				//整数でない場合
				if (!ValueChecker.IsPositiveInteger(this.txtCheckSequence.Text))
				{
					throw new InvalidException("チェック周期の値が数値ではありません。");
				}

				if (!ValueChecker.IsPositiveInteger(this.txtRetryLimit.Text))
				{
					throw new InvalidException("リトライ回数の値が数値ではありません。");
				}

				if (!ValueChecker.IsPositiveInteger(this.txtRetrySequence.Text))
				{
					throw new InvalidException("リトライ周期の値が数値ではありません。");
				}

				//自動展開しない時
				if (this.chkNoAutoDeploy.Checked)
				{
					//保存先情報のチェック
					if (this.txtSaveFolderPath.Text.Equals(""))
					{
						throw new InvalidException("定義ファイル保存先が入力されていません。");
					}
					// Directory.Exists returns false both for a missing path and for a path that
					// names a file, so both are rejected.
					if (!System.IO.Directory.Exists(this.txtSaveFolderPath.Text))
					{
						throw new InvalidException("定義ファイル保存先がフォルダではありません。");
					}
				}

				// An empty proxy address skips validation and is still saved as empty by the code
				// below. An empty port is saved as 80.
				if (!this.txtProxyAddress.Text.Equals(""))
				{
					//プロキシ情報のチェック
					if (!ValueChecker.IsExistsHost(this.txtProxyAddress.Text))
					{
						// This check resolves the host through DNS, so Setup can pause on the UI
						// thread until the lookup returns or fails.
						throw new InvalidException("プロキシサーバのアドレスがDNSに存在しません。");
					}
				}

				// The port is validated only when something was typed. An empty box passes here
				// and is stored as 80 further down.
				if (!this.txtProxyPort.Text.Equals(""))
				{
					if (!ValueChecker.IsPositiveInteger(this.txtProxyPort.Text))
					{
						throw new InvalidException("ポート番号の値が数値ではありません。");
					}
				}

				// User and password are required only while proxy authentication is checked, but
				// both boxes are saved below either way.
				if (this.chkCredentialSetting.Checked)
				{
					//認証情報のチェック
					if (this.txtCredentialUser.Text.Equals(""))
					{
						throw new InvalidException("プロキシ認証ユーザIDが入力されていません。");
					}
					if (this.txtCredentialPassword.Text.Equals(""))
					{
						throw new InvalidException("プロキシ認証パスワードが入力されていません。");
					}
				}

				if (this.chkMailSetting.Checked)
				{
					//メール情報のチェック
					if (this.txtSMTPServer.Text.Equals(""))
					{
						throw new InvalidException("SMTPサーバが指定されていません。");
					}

					// SMTP credentials are checked only while mail notification is on. Otherwise
					// whatever the boxes hold is saved unchecked.
					if (this.chkSMTPAuth.Checked)
					{
						if (this.txtSMTPUserID.Text.Equals(""))
						{
							throw new InvalidException("SMTP認証ユーザIDが入力されていません。");
						}
						if (this.txtSMTPPassword.Text.Equals(""))
						{
							throw new InvalidException("SMTP認証パスワードが入力されていません。");
						}
					}


					// These two format checks apply only while notification is on. The box-level
					// Validating handlers separately hold focus on a malformed non-empty address.
					if (!ValueChecker.IsMailAddress(this.txtMailFrom.Text))
					{
						throw new InvalidException("送信元アドレスの値がメールアドレス形式ではありません。");
					}
					if (!ValueChecker.IsMailAddress(this.txtMailTo.Text))
					{
						throw new InvalidException("送信先アドレスの値がメールアドレス形式ではありません。");
					}
				}

				//チェック周期
				if (this.txtCheckSequence.Text != "")
				{
					// Convert.ToInt32 throws OverflowException once a value passes int.MaxValue.
					// The four-character limit on this box keeps typed input well below that, and
					// an overflow would fall to the general Exception handler.
					m_objRegiInfo.CheckSequence = Convert.ToInt32(this.txtCheckSequence.Text);
				}
				else
				{
					// An empty box cannot reach this point, because of the positive-integer check
					// above, unless ValueChecker.IsPositiveInteger accepts an empty string. These
					// fallback defaults depend on that.
					m_objRegiInfo.CheckSequence = 30;
				}

				//リトライ回数
				if (this.txtRetryLimit.Text != "")
				{
					m_objRegiInfo.RetryLimit = Convert.ToInt32(this.txtRetryLimit.Text);
				}
				else
				{
					m_objRegiInfo.RetryLimit = 1;
				}

				//リトライ周期
				if (this.txtRetrySequence.Text != "")
				{
					m_objRegiInfo.RetrySequence = Convert.ToInt32(this.txtRetrySequence.Text);
				}
				else
				{
					m_objRegiInfo.RetrySequence = 15;
				}

				//全般
				m_objRegiInfo.NoAutoDeploySetting = this.chkNoAutoDeploy.Checked;
				//末尾に「\」が付いている場合、削除して設定する
				if(!this.txtSaveFolderPath.Text.EndsWith("\\"))
				{
					m_objRegiInfo.SaveFolderPath = this.txtSaveFolderPath.Text;
				}
				else
				{
					// For example, C:\Defs\ is stored as C:\Defs. Only a single trailing backslash
					// is removed.
					m_objRegiInfo.SaveFolderPath = this.txtSaveFolderPath.Text.Substring(0, this.txtSaveFolderPath.Text.Length - 1);
				}

				//ネットワーク情報
				m_objRegiInfo.ProxyAddress = this.txtProxyAddress.Text;
				if (this.txtProxyPort.Text != "")
				{
					m_objRegiInfo.ProxyPort = Convert.ToInt32(this.txtProxyPort.Text);
				}
				else
				{
					m_objRegiInfo.ProxyPort = 80;
				}

				// Proxy credentials are stored whether or not authentication is checked, so
				// turning it off keeps what the boxes hold.
				m_objRegiInfo.CredentialUser = this.txtCredentialUser.Text;
				m_objRegiInfo.CredentialPassword = this.txtCredentialPassword.Text;
				m_objRegiInfo.CredentialSetting = this.chkCredentialSetting.Checked;

				//メール情報
				m_objRegiInfo.SMTPServer = this.txtSMTPServer.Text;
				// SMTP settings are likewise stored whatever chkMailSetting is, so values typed
				// while notification was on survive switching it off.
				m_objRegiInfo.SMTPAuthSetting = this.chkSMTPAuth.Checked;
				m_objRegiInfo.SMTPUser = this.txtSMTPUserID.Text;
				m_objRegiInfo.SMTPPassword = this.txtSMTPPassword.Text;
				m_objRegiInfo.MailFrom = this.txtMailFrom.Text;
				m_objRegiInfo.MailTo = this.txtMailTo.Text;
				m_objRegiInfo.MailSubject = this.txtMailSubject.Text;
				m_objRegiInfo.MailSetting = this.chkMailSetting.Checked;

				//ネットワークチェック
				m_objRegiInfo.IsConnectCheck = this.chkIsConnect.Checked;

				//サービス操作
				ChangeServiceStatus(true);
				// 変更不可
				SetEditStatus(false);
			}
			catch(ServiceControllException ex)
			{
				// This arrives after every value has been assigned to m_objRegiInfo. The
				// SetEditStatus(false) call is skipped, so the Setup button stays enabled for
				// another attempt.
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "サービスの操作に失敗しました。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			catch(InvalidException ex)
			{
				// Nothing has been assigned when this is reached, and the edit flag stays set, so
				// the user can correct the field and press Setup again.
				System.Windows.Forms.MessageBox.Show(this, "入力値に問題があります。" + System.Environment.NewLine + "エラー：" + ex.Message, "入力値エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				// Catches anything else, such as an overflow from Convert.ToInt32, and shows only
				// its message.
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "エラーが発生しました。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// 処理終了
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close() ;
			// Application.Exit ends the message loop even if closing the form is cancelled, so
			// Main then releases the mutex.
			System.Windows.Forms.Application.Exit();
		}

		/// <summary>
		/// Shared by every editable text box. It also fires when code assigns Text, as the
		/// constructor and btnSelectFolder_Click do.
		/// </summary>
		private void textbox_TextChanged(object sender, System.EventArgs e)
		{
			//変更あり
			SetEditStatus(true);
		}

		/// <summary>
		/// ロック/アンロック
		/// </summary>
		private void SetEditStatus(bool Status)
		{
			// The Setup button and menu item are enabled exactly while there are unsaved edits.
			this.m_blnIsChanged = Status;
			this.btnSetup.Enabled = Status;
			this.mnItemSetup.Enabled = Status;
		}

		/// <summary>
		/// Empty input passes here. Setup decides whether an address is required, and it checks
		/// both addresses only when notification is on.
		/// </summary>
		private void MailAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//未入力の場合
			if (((TextBox)sender).Text.Equals(""))
			{
				return;
			}

			//電子メールアドレス形式でない
			if (!ValueChecker.IsMailAddress(((TextBox)sender).Text))
			{
				errorProvider.SetError((TextBox)sender, "メールアドレス形式");
				// Cancelling keeps focus in this box until the value is valid or emptied.
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Runs only when Validating was not cancelled, so it removes the error icon once the box
		/// holds an acceptable value.
		/// </summary>
		private void TextBox_Validated(object sender, System.EventArgs e)
		{
			errorProvider.SetError((TextBox)sender, null);
		}

		/// <summary>
		/// Attached to the check interval, retry count, retry interval and proxy port boxes. An
		/// empty box is accepted here, and Setup decides what an empty value means.
		/// </summary>
		private void PositiveInteger_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//未入力の場合
			if (((TextBox)sender).Text.Equals(""))
			{
				return;
			}

			//整数でない場合
			if (!ValueChecker.IsPositiveInteger(((TextBox)sender).Text))
			{
				errorProvider.SetError((TextBox)sender, "正の整数型");
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The mail, proxy-credential, SMTP-auth and auto-deploy checkboxes follow the same
		/// pattern: they enable or disable the boxes that depend on them, then mark the form as
		/// edited.
		/// </summary>
		private void chkMailSetting_CheckedChanged(object sender, System.EventArgs e)
		{
			SetMailSettingStatus(chkMailSetting.Checked);
			SetEditStatus(true);
		}

		private void chkIsConnect_CheckedChanged(object sender, System.EventArgs e)
		{
			SetEditStatus(true);
		}

		private void chkCredentialSetting_CheckedChanged(object sender, System.EventArgs e)
		{
			SetCredentialStatus(chkCredentialSetting.Checked);
			SetEditStatus(true);
		}

		/// <summary>
		/// 認証入力可能状態セット
		/// </summary>
		/// <param name="status">入力可能状態</param>
		private void SetCredentialStatus(bool status)
		{
			this.txtCredentialUser.Enabled = status;
			this.txtCredentialPassword.Enabled = status;
		}

		/// <summary>
		/// メール入力可能状態セット
		/// </summary>
		/// <param name="status">入力可能状態</param>
		private void SetMailSettingStatus(bool status)
		{
			// Disabling changes only whether the boxes can be edited. They keep their text, and
			// Setup still saves it.
			this.txtSMTPServer.Enabled = status;
			this.txtMailTo.Enabled = status;
			this.txtMailFrom.Enabled = status;
			this.txtMailSubject.Enabled = status;
			this.chkSMTPAuth.Enabled = status;
			// Unchecking chkSMTPAuth raises its CheckedChanged, which sets the edit flag.
			// SetSMTPAuthStatus is then called directly so the credential boxes are disabled even
			// when the box was already unchecked.
			if (!status)
			{
				if (this.chkSMTPAuth.Checked)
				{
					this.chkSMTPAuth.Checked = status;
				}
				//入力不可
				SetSMTPAuthStatus(status);
			}
		}

		private void chkSMTPAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			SetSMTPAuthStatus(chkSMTPAuth.Checked);
			SetEditStatus(true);
		}

		/// <summary>
		/// 認証入力可能状態セット
		/// </summary>
		/// <param name="status">入力可能状態</param>
		private void SetSMTPAuthStatus(bool status)
		{
			this.txtSMTPUserID.Enabled = status;
			this.txtSMTPPassword.Enabled = status;
		}

		private void btnStatus_Click(object sender, System.EventArgs e)
		{
			ChangeStatus();
		}

		/// <summary>
		/// ステータス切り替え
		/// </summary>
		private void ChangeStatus()
		{
			// Only Stopped counts as stopped. StartPending and StopPending both lead to a stop
			// request.
			if (this.serviceController.Status.Equals(ServiceControllerStatus.Stopped))
			{
				this.OperateService(true);
			}
			else
			{
				this.OperateService(false);
			}
		}

		/// <summary>
		/// サービスステータスの切り替え
		/// </summary>
		/// <param name="status">起動/停止</param>
		private void ChangeServiceStatus(bool status)
		{
			// Called with false, this only stops the service. Called with true, it stops a service
			// that is not already stopped and then starts it. SetServiceStatus is reached only
			// when every call succeeded, so on failure the buttons keep their previous state.
			try
			{
				// サービスが起動していたら停止する（つまり再起動になる）
				if (!this.serviceController.Status.Equals(ServiceControllerStatus.Stopped))
				{
					// A running service is always stopped first, even when status is true. So
					// calling this with true on a running service restarts it, and that restart is
					// what makes saved settings take effect.
					this.serviceController.Stop();
					// Blocks the UI thread until the service reports Stopped, with no timeout,
					// like the start wait below.
					this.serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
				}

				//指定ステータスが起動だったら。
				if (status)
				{
					this.serviceController.Start();
					// WaitForStatus is called without a timeout, so if the service never reaches
					// Running or Stopped the UI thread blocks and the form stops responding, timer
					// ticks included.
					this.serviceController.WaitForStatus(ServiceControllerStatus.Running);
				}
				//ボタンの状態を変更する（ここまで正常に処理してきたということは、指定のステータスになっているはず）
				SetServiceStatus(status);
			}
			catch
			{
				// Every failure here, whether a missing service, an access refusal or a stop or
				// start that fails, is replaced by ServiceControllException and the original
				// message is lost. Setup and OperateService catch this type.
				throw new ServiceControllException();
			}
		}

		/// <summary>
		/// サービスの開始/停止（失敗したらメッセージを表示する）
		/// </summary>
		/// <param name="status">起動/停止</param>
		private void OperateService(bool status)
		{
			try
			{
				// Used by the status button and by the start and stop menu items. Unlike Setup's
				// path, it shows service failures itself instead of passing them to a caller.
				ChangeServiceStatus(status);
			}
			catch(ServiceControllException ex)
			{
				System.Windows.Forms.MessageBox.Show(this, ex.Message, "サービスの操作に失敗しました。", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// サービスステータスをセット
		/// </summary>
		/// <param name="status">起動/停止</param>
		private void SetServiceStatus(bool status)
		{
			//ボタンの状態を変更
			if (!status)
			{
				// The button text names the next action: 開始 (start) while the service is stopped
				// and 停止 (stop) while it runs.
				btnStatus.Text = "開始";
			}
			else
			{
				btnStatus.Text = "停止";
			}

			// In both the main and tray menus, the start items are enabled only when the service
			// is not running and the stop items only when it is.
			mnItemStart.Enabled = !status;
			ctMnItemStart.Enabled = !status;
			mnItemEnd.Enabled = status;
			ctMnItemStop.Enabled = status;
		}

		private void chkNoAutoDeploy_CheckedChanged(object sender, System.EventArgs e)
		{
			SetAutoDeployStatus(chkNoAutoDeploy.Checked);
			SetEditStatus(true);
		}

		/// <summary>
		/// A chosen folder changes the text and raises TextChanged, which marks the form edited.
		/// Cancelling the dialog leaves the text unchanged.
		/// </summary>
		private void btnSelectFolder_Click(object sender, System.EventArgs e)
		{
			// ShowDialog blocks until the user picks a folder or cancels.
			System.Windows.Forms.DialogResult result = this.folderBrowserDialog.ShowDialog();
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				txtSaveFolderPath.Text = this.folderBrowserDialog.SelectedPath;
			}
		}

		/// <summary>
		/// 自動デプロイ入力可能状態セット
		/// </summary>
		/// <param name="status">入力可能状態</param>
		private void SetAutoDeployStatus(bool status)
		{
			this.txtSaveFolderPath.Enabled = status;
			this.btnSelectFolder.Enabled = status;
		}

		private void mnItemSetup_Click(object sender, System.EventArgs e)
		{
			//値のチェック
			Setup();
		}

		/// <summary>
		/// Closing the form passed to Application.Run ends the message loop, so Main releases the
		/// mutex, as with the close button.
		/// </summary>
		private void mnItemQuit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void mnItemStatus_Click(object sender, System.EventArgs e)
		{
			ChangeStatus();
		}

		private void mnItemHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the help file named in helpProvider.HelpNamespace.
			System.Windows.Forms.Help.ShowHelp(this, this.helpProvider.HelpNamespace, System.Windows.Forms.HelpNavigator.Topic);
		}

		private void mnItemVerInfo_Click(object sender, System.EventArgs e)
		{
			// Shown modally with this form as owner, so the settings window is blocked until the
			// dialog closes.
			ShowAppVersionForm showAppVersionForm = new ShowAppVersionForm();
			showAppVersionForm.ShowDialog(this);
		}

		private void frmSetup_Resize(object sender, System.EventArgs e)
		{
			// This handles a minimize from the title bar, which hides the form from the taskbar,
			// unlike MinimizeWindowSize. It does not disable mnItemMinimize.
			if (this.WindowState.Equals(System.Windows.Forms.FormWindowState.Minimized))
			{
				ctMnItemNormal.Enabled = true;
				this.ShowInTaskbar = false;
				ctMnItemMinimize.Enabled = false;
			}
		}

		/// <summary>
		/// The menu items are updated only when the state actually changes, so repeated calls do
		/// nothing.
		/// </summary>
		private void MinimizeWindowSize()
		{
			if (!this.WindowState.Equals(System.Windows.Forms.FormWindowState.Minimized))
			{
				ctMnItemNormal.Enabled = true;
				this.ShowInTaskbar = false;
				this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				ctMnItemMinimize.Enabled = false;
				// Also disables the main-menu minimize item, which frmSetup_Resize leaves alone.
				mnItemMinimize.Enabled = false;
			}
		}

		private void NormalizeWindowSize()
		{
			// Reverses MinimizeWindowSize, and does nothing when the window is already normal.
			if (!this.WindowState.Equals(System.Windows.Forms.FormWindowState.Normal))
			{
				ctMnItemNormal.Enabled = false;
				this.ShowInTaskbar = true;
				this.WindowState = System.Windows.Forms.FormWindowState.Normal;
				ctMnItemMinimize.Enabled = true;
				mnItemMinimize.Enabled = true;
			}
		}

		private void ctMnItemNormal_Click(object sender, System.EventArgs e)
		{
			NormalizeWindowSize();
		}

		/// <summary>
		/// Start and stop from either menu go through OperateService, which shows a message if the
		/// service call fails.
		/// </summary>
		private void mnItemStart_Click(object sender, System.EventArgs e)
		{
			OperateService(true);
		}

		private void mnItemEnd_Click(object sender, System.EventArgs e)
		{
			OperateService(false);
		}

		private void ctMnItemStart_Click(object sender, System.EventArgs e)
		{
			OperateService(true);
		}

		private void ctMnItemStop_Click(object sender, System.EventArgs e)
		{
			OperateService(false);
		}

		private void ctMnItemMinimize_Click(object sender, System.EventArgs e)
		{
			MinimizeWindowSize();
		}

		private void mnItemMinimize_Click(object sender, System.EventArgs e)
		{
			MinimizeWindowSize();
		}

		/// <summary>
		/// Double-clicking the tray icon restores a minimized window and puts it back in the
		/// taskbar.
		/// </summary>
		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			NormalizeWindowSize();
		}

		/// <summary>
		/// Refresh is needed because ServiceController keeps the last Status it read. Without it,
		/// the buttons would not follow changes made by other tools.
		/// </summary>
		private void OnCheckService(object sender, System.EventArgs e)
		{
			// This runs every 15 seconds, as set in InitializeComponent, so changes made outside
			// this tool show up in the buttons. Any state other than Running, including
			// StartPending, displays as stopped.
			serviceController.Refresh();
			SetServiceStatus(serviceController.Status.Equals(ServiceControllerStatus.Running));
		}

		public void ExposeBaloon(string message)
		{
			// Public so other code can post a message to the tray. The balloon uses the service
			// name as its title and asks for a 15000 ms timeout.
			notifyIcon.ShowBalloonTip(15000, "NAVDefUpdateService", message, ToolTipIcon.Info);
		}

		public void ExposeVersion(string message)
		{
			// Replaces the date and revision text built by the constructor with the given string
			// as it is.
			this.lblVerNumber.Text = message;
		}

	}
}
