/*
 * Hosts the application's main window: it builds the menus, tool strip, tabbed editor and status
 * bar, then at load replaces the visible layout with a docking panel that holds a start page, a
 * project list and a bottom explorer pane. A single open project, held in currentProject, drives
 * which menu items, tabs and save prompts are enabled. Loading runs license validation through the
 * LicenseManager and the provider named in the class attribute, and the project tabs stay disabled
 * until a valid license or the license dialog enables them. Other code reaches the window through
 * IMainView to swap document content, report progress and pass newly opened projects back in.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using WeifenLuo.WinFormsUI.Docking;

using PeltaLin.Core;

namespace PeltaLin
{
  /// <summary>
  /// LicenseManager.Validate(typeof(MainForm), this), called in MainForm_Load and
  /// ProceedWithNewProduct, uses ActivationLicenseProvider because of this attribute.
  /// </summary>
  [LicenseProvider(typeof(ActivationLicenseProvider))]
  public class MainForm : Form, IMainView
  {
    private IContainer components;
    private MenuStrip mainMenuStrip;
    private ToolStripMenuItem fileMenuItem;
    private ToolStripMenuItem exitMenuItem;
    private ToolStripMenuItem helpMenuItem;
    private ToolStripMenuItem aboutMenuItem;
    private ToolStripContainer toolStripContainer;
    private ToolStrip mainToolStrip;
    private StatusStrip statusStrip;
    private SplitContainer skinSplitter;
    private ToolStripMenuItem newMenuItem;
    private ToolStripMenuItem saveMenuItem;
    private ToolStripMenuItem openMenuItem;
    private SaveFileDialog saveDialog;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripComboBox modeComboBox;
    private ToolStripButton saveToolStripButton;
    private ToolStripButton newToolStripButton;
    private ToolStripButton openToolStripButton;
    private ToolStripButton buildToolStripButton;
    private ToolStripStatusLabel destinationPathStatusLabel;
    private ToolStripProgressBar projectViewProgressBar;
    private ToolStripLabel projectNameLabel;
    private ToolStripTextBox projectNameTextBox;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSeparator fileMenuSeparator1;
    private ToolStripMenuItem recentProjectsMenuItem;
    private ToolStripSeparator fileMenuSeparator2;
    private ImageList imageList;
    private ToolStripMenuItem toolsMenuItem;
    private ToolStripMenuItem optionsMenuItem;
    private TabControl mainTabControl;
    private TabPage startTabPage;
    private TabPage filesTabPage;
    private Button doneButton;
    private Button editButton;
    private GroupBox filesGroupBox;
    private Button referencesButton;
    private Button buildButton;
    private Button deleteButton;
    private Button addButton;
    private DataGridView sourceFilesDataGridView;
    private TabPage referencesTabPage;
    private GroupBox referencesGroupBox;
    private DataGridView fileReferenceDataGridView1;
    private TabPage logTabPage;
    private Button browseSourceFilesButton;
    private Label logLabel;
    private DataGridView logDataGridView;
    private ToolStripMenuItem licenseMenuItem;
    private ToolStripMenuItem manualMenuItem;
    private ToolStripSeparator helpMenuSeparator1;
    private ToolStripMenuItem updateMenuItem;
    private ToolStripSeparator helpMenuSeparator2;
    private DataGridViewTextBoxColumn fileColumn;
    private DataGridViewTextBoxColumn pathColumn;
    private DataGridViewTextBoxColumn targetColumn;
    private Label emptyListLabel;
    private Label filesHintLabel;
    private DataGridViewTextBoxColumn logMessageColumn;
    private DataGridViewTextBoxColumn logTimeColumn;
    private DataGridViewTextBoxColumn referenceNameColumn;
    private DataGridViewTextBoxColumn referencePathColumn;
    private DataGridViewTextBoxColumn referenceTypeColumn;
    private DataGridViewLinkColumn referenceRemoveColumn;
    private ToolStripStatusLabel secondaryStatusLabel;
    private Label trialLabel;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripLabel logoToolStripLabel;
    private ToolStripLabel licenseStatusLabel;

    /// <summary>
    /// Null means no project is open. UpdateMenuItems, CheckCurrentTabEnabled, SaveCurrentProject
    /// and SafeProjectFileClosed all branch on this field.
    /// </summary>
    private IProject currentProject;

    /// <summary>
    /// Win32 WM_VSCROLL (0x0115), sent by SetScrollBar together with SB_BOTTOM.
    /// </summary>
    const int WM_VSCROLL = 277;

    /// <summary>
    /// Used only in the constructor, to attach trialLabel's native window directly to the form's
    /// window.
    /// </summary>
    [DllImport("user32.dll")] static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndNewParent);

    /// <summary>
    /// Native export called once in MainForm_Load with the form handle, a null buffer and a length
    /// of 0.
    /// </summary>
    [DllImport("packagemanager.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    static extern bool InitializeApp(IntPtr handle, byte[] data, int length);

    /// <summary>
    /// Opens no default project at load. Only this constructor turns on the double-buffered
    /// user-paint styles.
    /// </summary>
    public MainForm() : this(string.Empty)
    {
      SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				 | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true );
    }
     
    /// <summary>
    /// When non-empty, MainForm_Load opens this project in a ProjectEditor after the license
    /// checks.
    /// </summary>
    private String defaultProjectFile = String.Empty;
    public MainForm(String defaultProjectFilePath)
    {
      defaultProjectFile = defaultProjectFilePath;
      			
			InitializeComponent();
      try
      {
        // Creating the handle here, before the form is shown, gives SetParent real window handles
        // for both the form and the label.
        if (!this.IsHandleCreated)
        {
          this.CreateHandle();
          // Detaching the label before CreateControl gives it a window of its own, which SetParent
          // then moves under the form. Any failure here is swallowed, and the managed re-parenting
          // below still runs.
          this.trialLabel.Parent = null;
          this.trialLabel.CreateControl();

          SetParent(
            this.trialLabel.Handle,
            this.Handle);
        }
      }
      catch(System.Exception){}

      // After Parent = null the label is no longer in startTabPage, so it is normally added to the
      // form's own Controls here.
      if (!this.Controls.Contains(this.trialLabel))
      {
        this.Controls.Add(this.trialLabel);
      }
      this.trialLabel.Parent = this;
      // The designer gives this label a 1x1 size and a transparent fore color. The machine
      // fingerprint is appended to its text.
      this.trialLabel.Text += ActivationLicenseProvider.GetMachineFingerprint();
      CreateRecentProjectsMenu();
		}

    /// <summary>
    /// The image list is created with components as its container, so disposing components also
    /// disposes it.
    /// </summary>
    protected override void Dispose( bool disposing )
		{
			if( disposing ) 
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
			base.Dispose( disposing );
		}

    /// <summary>
    /// Builds the whole control tree. Every control name, text and resource key comes from
    /// StringTable.Get by numeric id. toolStripContainer starts hidden, so the tabs inside it are
    /// not on screen once the DockPanel from CreateDefaultLayout fills the form.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      DataGridViewCellStyle filesHeaderStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle filesCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle removeLinkStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle logHeaderStyle = new DataGridViewCellStyle();
      this.mainMenuStrip = new MenuStrip();
      this.fileMenuItem = new ToolStripMenuItem();
      this.newMenuItem = new ToolStripMenuItem();
      this.openMenuItem = new ToolStripMenuItem();
      this.saveMenuItem = new ToolStripMenuItem();
      this.fileMenuSeparator1 = new ToolStripSeparator();
      this.recentProjectsMenuItem = new ToolStripMenuItem();
      this.fileMenuSeparator2 = new ToolStripSeparator();
      this.exitMenuItem = new ToolStripMenuItem();
      this.toolsMenuItem = new ToolStripMenuItem();
      this.optionsMenuItem = new ToolStripMenuItem();
      this.helpMenuItem = new ToolStripMenuItem();
      this.manualMenuItem = new ToolStripMenuItem();
      this.helpMenuSeparator1 = new ToolStripSeparator();
      this.licenseMenuItem = new ToolStripMenuItem();
      this.updateMenuItem = new ToolStripMenuItem();
      this.helpMenuSeparator2 = new ToolStripSeparator();
      this.aboutMenuItem = new ToolStripMenuItem();
      this.toolStripContainer = new ToolStripContainer();
      this.skinSplitter = new SplitContainer();
      this.mainTabControl = new TabControl();
      this.startTabPage = new TabPage();
      this.trialLabel = new Label();
      this.filesTabPage = new TabPage();
      this.filesHintLabel = new Label();
      this.emptyListLabel = new Label();
      this.filesGroupBox = new GroupBox();
      this.sourceFilesDataGridView = new DataGridView();
      this.fileColumn = new DataGridViewTextBoxColumn();
      this.pathColumn = new DataGridViewTextBoxColumn();
      this.targetColumn = new DataGridViewTextBoxColumn();
      this.doneButton = new Button();
      this.imageList = new ImageList(this.components);
      this.editButton = new Button();
      this.referencesButton = new Button();
      this.buildButton = new Button();
      this.deleteButton = new Button();
      this.addButton = new Button();
      this.referencesTabPage = new TabPage();
      this.referencesGroupBox = new GroupBox();
      this.fileReferenceDataGridView1 = new DataGridView();
      this.referenceNameColumn = new DataGridViewTextBoxColumn();
      this.referencePathColumn = new DataGridViewTextBoxColumn();
      this.referenceTypeColumn = new DataGridViewTextBoxColumn();
      this.referenceRemoveColumn = new DataGridViewLinkColumn();
      this.logTabPage = new TabPage();
      this.logLabel = new Label();
      this.logDataGridView = new DataGridView();
      this.logMessageColumn = new DataGridViewTextBoxColumn();
      this.logTimeColumn = new DataGridViewTextBoxColumn();
      this.browseSourceFilesButton = new Button();
      this.statusStrip = new StatusStrip();
      this.destinationPathStatusLabel = new ToolStripStatusLabel();
      this.secondaryStatusLabel = new ToolStripStatusLabel();
      this.projectViewProgressBar = new ToolStripProgressBar();
      this.mainToolStrip = new ToolStrip();
      this.newToolStripButton = new ToolStripButton();
      this.openToolStripButton = new ToolStripButton();
      this.saveToolStripButton = new ToolStripButton();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.projectNameLabel = new ToolStripLabel();
      this.projectNameTextBox = new ToolStripTextBox();
      this.toolStripSeparator2 = new ToolStripSeparator();
      this.buildToolStripButton = new ToolStripButton();
      this.modeComboBox = new ToolStripComboBox();
      this.toolStripSeparator3 = new ToolStripSeparator();
      this.logoToolStripLabel = new ToolStripLabel();
      this.licenseStatusLabel = new ToolStripLabel();
      this.saveDialog = new SaveFileDialog();
      this.mainMenuStrip.SuspendLayout();
      this.toolStripContainer.ContentPanel.SuspendLayout();
      this.toolStripContainer.SuspendLayout();
      this.skinSplitter.Panel1.SuspendLayout();
      this.skinSplitter.SuspendLayout();
      this.mainTabControl.SuspendLayout();
      this.startTabPage.SuspendLayout();
      this.filesTabPage.SuspendLayout();
      ((ISupportInitialize)(this.sourceFilesDataGridView)).BeginInit();
      this.referencesTabPage.SuspendLayout();
      this.referencesGroupBox.SuspendLayout();
      ((ISupportInitialize)(this.fileReferenceDataGridView1)).BeginInit();
      this.logTabPage.SuspendLayout();
      ((ISupportInitialize)(this.logDataGridView)).BeginInit();
      this.statusStrip.SuspendLayout();
      this.mainToolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenuStrip
      // 
      this.mainMenuStrip.Items.AddRange(new ToolStripItem[] {
        this.fileMenuItem,
        this.toolsMenuItem,
        this.helpMenuItem});
      this.mainMenuStrip.Location = new Point(0, 0);
      this.mainMenuStrip.Name = StringTable.Get(468035847);
      this.mainMenuStrip.Size = new Size(753, 24);
      this.mainMenuStrip.TabIndex = 1;
      this.mainMenuStrip.Text = StringTable.Get(468035867);
      // 
      // fileMenuItem
      // 
      this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
        this.newMenuItem,
        this.openMenuItem,
        this.saveMenuItem,
        this.fileMenuSeparator1,
        this.recentProjectsMenuItem,
        this.fileMenuSeparator2,
        this.exitMenuItem});
      this.fileMenuItem.Name = StringTable.Get(468035884);
      this.fileMenuItem.Size = new Size(37, 20);
      this.fileMenuItem.Text = StringTable.Get(468035912);
      // 
      // newMenuItem
      // 
      this.newMenuItem.Image = ((Image)(resources.GetObject(StringTable.Get(468035924))));
      this.newMenuItem.Name = StringTable.Get(468035964);
      this.newMenuItem.Size = new Size(155, 22);
      this.newMenuItem.Text = StringTable.Get(468035998);
      this.newMenuItem.Click += new EventHandler(this.CreateNewDocumentClick);
      // 
      // openMenuItem
      // 
      this.openMenuItem.Image = ((Image)(resources.GetObject(StringTable.Get(468036009))));
      this.openMenuItem.Name = StringTable.Get(468036050);
      this.openMenuItem.Size = new Size(155, 22);
      this.openMenuItem.Text = StringTable.Get(468036085);
      this.openMenuItem.Click += new EventHandler(this.OpenDocumentFileClick);
      // 
      // saveMenuItem
      // 
      this.saveMenuItem.Image = ((Image)(resources.GetObject(StringTable.Get(468039169))));
      this.saveMenuItem.Name = StringTable.Get(468039210);
      this.saveMenuItem.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
      this.saveMenuItem.Size = new Size(155, 22);
      this.saveMenuItem.Text = StringTable.Get(468039245);
      this.saveMenuItem.Click += new EventHandler(this.SaveFileClick);
      // 
      // fileMenuSeparator1
      // 
      this.fileMenuSeparator1.Name = StringTable.Get(468039257);
      this.fileMenuSeparator1.Size = new Size(152, 6);
      // 
      // recentProjectsMenuItem
      // 
      this.recentProjectsMenuItem.Name = StringTable.Get(468039283);
      this.recentProjectsMenuItem.Size = new Size(155, 22);
      this.recentProjectsMenuItem.Text = StringTable.Get(468039321);
      // 
      // fileMenuSeparator2
      // 
      this.fileMenuSeparator2.Name = StringTable.Get(468039344);
      this.fileMenuSeparator2.Size = new Size(152, 6);
      // 
      // exitMenuItem
      // 
      this.exitMenuItem.Name = StringTable.Get(468039370);
      this.exitMenuItem.Size = new Size(155, 22);
      this.exitMenuItem.Text = StringTable.Get(468039398);
      this.exitMenuItem.Click += new EventHandler(this.ExitLinkClick);
      // 
      // toolsMenuItem
      // 
      this.toolsMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
        this.optionsMenuItem});
      this.toolsMenuItem.Name = StringTable.Get(468039410);
      this.toolsMenuItem.Size = new Size(44, 20);
      this.toolsMenuItem.Text = StringTable.Get(468039438);
      // 
      // optionsMenuItem
      // 
      this.optionsMenuItem.Name = StringTable.Get(468039450);
      this.optionsMenuItem.Size = new Size(116, 22);
      this.optionsMenuItem.Text = StringTable.Get(468039481);
      this.optionsMenuItem.Click += new EventHandler(this.OptionsLinkClick);
      // 
      // helpMenuItem
      // 
      this.helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
        this.manualMenuItem,
        this.helpMenuSeparator1,
        this.licenseMenuItem,
        this.updateMenuItem,
        this.helpMenuSeparator2,
        this.aboutMenuItem});
      this.helpMenuItem.Name = StringTable.Get(468039496);
      this.helpMenuItem.Size = new Size(44, 20);
      this.helpMenuItem.Text = StringTable.Get(468039524);
      // 
      // manualMenuItem
      // 
      this.manualMenuItem.Name = StringTable.Get(468039536);
      this.manualMenuItem.Size = new Size(180, 22);
      this.manualMenuItem.Text = StringTable.Get(468039576);
      this.manualMenuItem.Click += new EventHandler(this.HelpLinkClick);
      // 
      // helpMenuSeparator1
      // 
      this.helpMenuSeparator1.Name = StringTable.Get(468033372);
      this.helpMenuSeparator1.Size = new Size(177, 6);
      // 
      // licenseMenuItem
      // 
      this.licenseMenuItem.Name = StringTable.Get(468039601);
      this.licenseMenuItem.Size = new Size(180, 22);
      this.licenseMenuItem.Text = StringTable.Get(468039633);
      this.licenseMenuItem.Click += new EventHandler(this.LicenseLinkClick);
      // 
      // updateMenuItem
      // 
      this.updateMenuItem.Name = StringTable.Get(468039649);
      this.updateMenuItem.Size = new Size(180, 22);
      this.updateMenuItem.Text = StringTable.Get(468038663);
      this.updateMenuItem.Click += new EventHandler(this.UpdateLinkClick);
      // 
      // helpMenuSeparator2
      // 
      this.helpMenuSeparator2.Name = StringTable.Get(468038690);
      this.helpMenuSeparator2.Size = new Size(177, 6);
      // 
      // aboutMenuItem
      // 
      this.aboutMenuItem.Name = StringTable.Get(468038716);
      this.aboutMenuItem.Size = new Size(180, 22);
      this.aboutMenuItem.Text = StringTable.Get(468038745);
      this.aboutMenuItem.Click += new EventHandler(this.AboutUsLinkClick);
      // 
      // toolStripContainer
      // 
      this.toolStripContainer.ContentPanel.BackColor = SystemColors.Info;
      this.toolStripContainer.ContentPanel.Controls.Add(this.skinSplitter);
      this.toolStripContainer.ContentPanel.Size = new Size(602, 530);
      this.toolStripContainer.Location = new Point(35, 70);
      this.toolStripContainer.Name = StringTable.Get(468038758);
      this.toolStripContainer.Size = new Size(602, 555);
      this.toolStripContainer.TabIndex = 2;
      this.toolStripContainer.Text = StringTable.Get(468038787);
      this.toolStripContainer.Visible = false;
      // 
      // skinSplitter
      // 
      this.skinSplitter.BackColor = SystemColors.InactiveCaptionText;
      this.skinSplitter.Dock = DockStyle.Left;
      this.skinSplitter.FixedPanel = FixedPanel.Panel2;
      this.skinSplitter.Location = new Point(0, 0);
      this.skinSplitter.Name = StringTable.Get(468038813);
      this.skinSplitter.Orientation = Orientation.Horizontal;
      this.skinSplitter.Panel1.Controls.Add(this.mainTabControl);
      this.skinSplitter.Panel1MinSize = 150;
      this.skinSplitter.Panel2.BackColor = SystemColors.ActiveCaptionText;
      this.skinSplitter.Panel2.Enabled = false;
      this.skinSplitter.Panel2Collapsed = true;
      this.skinSplitter.Size = new Size(680, 530);
      this.skinSplitter.SplitterDistance = 414;
      this.skinSplitter.TabIndex = 1;
      // 
      // mainTabControl
      // 
      this.mainTabControl.Controls.Add(this.startTabPage);
      this.mainTabControl.Controls.Add(this.filesTabPage);
      this.mainTabControl.Controls.Add(this.referencesTabPage);
      this.mainTabControl.Controls.Add(this.logTabPage);
      this.mainTabControl.Dock = DockStyle.Left;
      this.mainTabControl.HotTrack = true;
      this.mainTabControl.Location = new Point(0, 0);
      this.mainTabControl.Name = StringTable.Get(468038842);
      this.mainTabControl.Padding = new Point(15, 5);
      this.mainTabControl.SelectedIndex = 0;
      this.mainTabControl.Size = new Size(680, 530);
      this.mainTabControl.TabIndex = 0;
      this.mainTabControl.Selecting += new TabControlCancelEventHandler(this.MainTabControlSelecting);
      // 
      // startTabPage
      // 
      this.startTabPage.AutoScroll = true;
      this.startTabPage.Controls.Add(this.trialLabel);
      this.startTabPage.Location = new Point(4, 26);
      this.startTabPage.Name = StringTable.Get(468038863);
      this.startTabPage.Padding = new Padding(3);
      this.startTabPage.Size = new Size(672, 500);
      this.startTabPage.TabIndex = 0;
      this.startTabPage.Text = StringTable.Get(468038882);
      this.startTabPage.UseVisualStyleBackColor = true;
      // 
      // trialLabel
      // 
      this.trialLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.trialLabel.ForeColor = Color.Transparent;
      this.trialLabel.Location = new Point(342, 294);
      this.trialLabel.Name = StringTable.Get(468038894);
      this.trialLabel.Size = new Size(1, 1);
      this.trialLabel.TabIndex = 26;
      this.trialLabel.Text = StringTable.Get(468044398);
      this.trialLabel.TextAlign = ContentAlignment.TopRight;
      // 
      // filesTabPage
      // 
      this.filesTabPage.Controls.Add(this.filesHintLabel);
      this.filesTabPage.Controls.Add(this.emptyListLabel);
      this.filesTabPage.Controls.Add(this.filesGroupBox);
      this.filesTabPage.Controls.Add(this.sourceFilesDataGridView);
      this.filesTabPage.Controls.Add(this.doneButton);
      this.filesTabPage.Controls.Add(this.editButton);
      this.filesTabPage.Controls.Add(this.referencesButton);
      this.filesTabPage.Controls.Add(this.buildButton);
      this.filesTabPage.Controls.Add(this.deleteButton);
      this.filesTabPage.Controls.Add(this.addButton);
      this.filesTabPage.Location = new Point(4, 26);
      this.filesTabPage.Name = StringTable.Get(468038908);
      this.filesTabPage.Padding = new Padding(3);
      this.filesTabPage.Size = new Size(672, 500);
      this.filesTabPage.TabIndex = 1;
      this.filesTabPage.Text = StringTable.Get(468038929);
      this.filesTabPage.UseVisualStyleBackColor = true;
      // 
      // filesHintLabel
      // 
      this.filesHintLabel.AutoSize = true;
      this.filesHintLabel.Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.filesHintLabel.Location = new Point(8, 17);
      this.filesHintLabel.Name = StringTable.Get(468038951);
      this.filesHintLabel.Size = new Size(264, 13);
      this.filesHintLabel.TabIndex = 9;
      this.filesHintLabel.Text = StringTable.Get(468038979);
      // 
      // emptyListLabel
      // 
      this.emptyListLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
      this.emptyListLabel.BackColor = Color.Ivory;
      this.emptyListLabel.Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.emptyListLabel.Location = new Point(128, 212);
      this.emptyListLabel.Name = StringTable.Get(468039040);
      this.emptyListLabel.Size = new Size(381, 49);
      this.emptyListLabel.TabIndex = 8;
      this.emptyListLabel.Text = StringTable.Get(468039070);
      this.emptyListLabel.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // filesGroupBox
      // 
      this.filesGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
      this.filesGroupBox.FlatStyle = FlatStyle.Flat;
      this.filesGroupBox.Location = new Point(9, 366);
      this.filesGroupBox.Name = StringTable.Get(468038175);
      this.filesGroupBox.Size = new Size(667, 128);
      this.filesGroupBox.TabIndex = 5;
      this.filesGroupBox.TabStop = false;
      this.filesGroupBox.Text = StringTable.Get(468038202);
      // 
      // sourceFilesDataGridView
      // 
      this.sourceFilesDataGridView.AllowDrop = true;
      this.sourceFilesDataGridView.AllowUserToAddRows = false;
      this.sourceFilesDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.sourceFilesDataGridView.BackgroundColor = Color.Ivory;
      filesHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      filesHeaderStyle.BackColor = SystemColors.Control;
      filesHeaderStyle.Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      filesHeaderStyle.ForeColor = SystemColors.WindowText;
      filesHeaderStyle.SelectionBackColor = Color.Silver;
      filesHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
      filesHeaderStyle.WrapMode = DataGridViewTriState.True;
      this.sourceFilesDataGridView.ColumnHeadersDefaultCellStyle = filesHeaderStyle;
      this.sourceFilesDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.sourceFilesDataGridView.Columns.AddRange(new DataGridViewColumn[] {
        this.fileColumn,
        this.pathColumn,
        this.targetColumn});
      filesCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      filesCellStyle.BackColor = SystemColors.Window;
      filesCellStyle.Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      filesCellStyle.ForeColor = SystemColors.ControlText;
      filesCellStyle.SelectionBackColor = Color.AliceBlue;
      filesCellStyle.SelectionForeColor = SystemColors.ControlText;
      filesCellStyle.WrapMode = DataGridViewTriState.False;
      this.sourceFilesDataGridView.DefaultCellStyle = filesCellStyle;
      this.sourceFilesDataGridView.Location = new Point(8, 41);
      this.sourceFilesDataGridView.Name = StringTable.Get(468038229);
      this.sourceFilesDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.sourceFilesDataGridView.Size = new Size(668, 291);
      this.sourceFilesDataGridView.TabIndex = 0;
      this.sourceFilesDataGridView.RowsAdded += new DataGridViewRowsAddedEventHandler(this.SourceFilesRowsAdded);
      this.sourceFilesDataGridView.DragEnter += new DragEventHandler(this.SourceFilesDragEnter);
      this.sourceFilesDataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.SourceFilesRowsRemoved);
      this.sourceFilesDataGridView.SelectionChanged += new EventHandler(this.SourceFilesSelectionChanged);
      this.sourceFilesDataGridView.DragDrop += new DragEventHandler(this.SourceFilesDragDrop);
      // 
      // fileColumn
      // 
      this.fileColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
      this.fileColumn.DataPropertyName = StringTable.Get(468038255);
      this.fileColumn.HeaderText = StringTable.Get(468038276);
      this.fileColumn.MinimumWidth = 100;
      this.fileColumn.Name = StringTable.Get(468038292);
      this.fileColumn.ReadOnly = true;
      // 
      // pathColumn
      // 
      this.pathColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
      this.pathColumn.DataPropertyName = StringTable.Get(468038319);
      this.pathColumn.HeaderText = StringTable.Get(468038337);
      this.pathColumn.MinimumWidth = 150;
      this.pathColumn.Name = StringTable.Get(468038348);
      this.pathColumn.Width = 150;
      // 
      // targetColumn
      // 
      this.targetColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
      this.targetColumn.DataPropertyName = StringTable.Get(468038373);
      this.targetColumn.HeaderText = StringTable.Get(468035430);
      this.targetColumn.MinimumWidth = 250;
      this.targetColumn.Name = StringTable.Get(468038396);
      this.targetColumn.Width = 250;
      // 
      // doneButton
      // 
      this.doneButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.doneButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.doneButton.ImageIndex = 11;
      this.doneButton.ImageList = this.imageList;
      this.doneButton.Location = new Point(582, 12);
      this.doneButton.Name = StringTable.Get(468038417);
      this.doneButton.Size = new Size(94, 23);
      this.doneButton.TabIndex = 7;
      this.doneButton.Text = StringTable.Get(468038438);
      this.doneButton.TextAlign = ContentAlignment.MiddleRight;
      this.doneButton.UseVisualStyleBackColor = true;
      this.doneButton.Click += new EventHandler(this.DoneLinkClick);
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject(StringTable.Get(468038454))));
      this.imageList.TransparentColor = Color.Transparent;
      this.imageList.Images.SetKeyName(0, StringTable.Get(468038494));
      this.imageList.Images.SetKeyName(1, StringTable.Get(468038507));
      this.imageList.Images.SetKeyName(2, StringTable.Get(468025934));
      this.imageList.Images.SetKeyName(3, StringTable.Get(468038522));
      this.imageList.Images.SetKeyName(4, StringTable.Get(468031908));
      this.imageList.Images.SetKeyName(5, StringTable.Get(468025615));
      this.imageList.Images.SetKeyName(6, StringTable.Get(468038539));
      this.imageList.Images.SetKeyName(7, StringTable.Get(468038554));
      this.imageList.Images.SetKeyName(8, StringTable.Get(468030216));
      this.imageList.Images.SetKeyName(9, StringTable.Get(468030194));
      this.imageList.Images.SetKeyName(10, StringTable.Get(468030147));
      this.imageList.Images.SetKeyName(11, StringTable.Get(468038570));
      this.imageList.Images.SetKeyName(12, StringTable.Get(468038590));
      this.imageList.Images.SetKeyName(13, StringTable.Get(468038608));
      this.imageList.Images.SetKeyName(14, StringTable.Get(468029105));
      this.imageList.Images.SetKeyName(15, StringTable.Get(468029047));
      this.imageList.Images.SetKeyName(16, StringTable.Get(468025646));
      this.imageList.Images.SetKeyName(17, StringTable.Get(468025669));
      this.imageList.Images.SetKeyName(18, StringTable.Get(468025989));
      this.imageList.Images.SetKeyName(19, StringTable.Get(468038628));
      this.imageList.Images.SetKeyName(20, StringTable.Get(468038642));
      this.imageList.Images.SetKeyName(21, StringTable.Get(468037637));
      this.imageList.Images.SetKeyName(22, StringTable.Get(468037652));
      this.imageList.Images.SetKeyName(23, StringTable.Get(468029929));
      this.imageList.Images.SetKeyName(24, StringTable.Get(468037667));
      this.imageList.Images.SetKeyName(25, StringTable.Get(468037683));
      this.imageList.Images.SetKeyName(26, StringTable.Get(468037702));
      this.imageList.Images.SetKeyName(27, StringTable.Get(468037722));
      this.imageList.Images.SetKeyName(28, StringTable.Get(468037744));
      this.imageList.Images.SetKeyName(29, StringTable.Get(468037761));
      this.imageList.Images.SetKeyName(30, StringTable.Get(468037776));
      this.imageList.Images.SetKeyName(31, StringTable.Get(468037795));
      this.imageList.Images.SetKeyName(32, StringTable.Get(468037814));
      this.imageList.Images.SetKeyName(33, StringTable.Get(468037837));
      // 
      // editButton
      // 
      this.editButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.editButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.editButton.ImageIndex = 12;
      this.editButton.ImageList = this.imageList;
      this.editButton.Location = new Point(490, 12);
      this.editButton.Name = StringTable.Get(468037859);
      this.editButton.Size = new Size(86, 23);
      this.editButton.TabIndex = 6;
      this.editButton.Text = StringTable.Get(468037878);
      this.editButton.TextAlign = ContentAlignment.MiddleRight;
      this.editButton.UseVisualStyleBackColor = true;
      this.editButton.Click += new EventHandler(this.EditLinkClick);
      // 
      // referencesButton
      // 
      this.referencesButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.referencesButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.referencesButton.ImageKey = StringTable.Get(468038608);
      this.referencesButton.ImageList = this.imageList;
      this.referencesButton.Location = new Point(575, 336);
      this.referencesButton.Name = StringTable.Get(468037892);
      this.referencesButton.Size = new Size(101, 31);
      this.referencesButton.TabIndex = 4;
      this.referencesButton.Text = StringTable.Get(468037914);
      this.referencesButton.TextAlign = ContentAlignment.MiddleRight;
      this.referencesButton.UseVisualStyleBackColor = true;
      this.referencesButton.Click += new EventHandler(this.ReferencesLinkClick);
      // 
      // buildButton
      // 
      this.buildButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.buildButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.buildButton.ImageKey = StringTable.Get(468037667);
      this.buildButton.ImageList = this.imageList;
      this.buildButton.Location = new Point(469, 336);
      this.buildButton.Name = StringTable.Get(468037933);
      this.buildButton.Size = new Size(101, 31);
      this.buildButton.TabIndex = 3;
      this.buildButton.Text = StringTable.Get(468037951);
      this.buildButton.UseVisualStyleBackColor = true;
      this.buildButton.Click += new EventHandler(this.BuildButtonClick);
      // 
      // deleteButton
      // 
      this.deleteButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.deleteButton.Enabled = false;
      this.deleteButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.deleteButton.ImageKey = StringTable.Get(468025989);
      this.deleteButton.ImageList = this.imageList;
      this.deleteButton.Location = new Point(398, 12);
      this.deleteButton.Name = StringTable.Get(468031268);
      this.deleteButton.Size = new Size(86, 23);
      this.deleteButton.TabIndex = 2;
      this.deleteButton.Text = StringTable.Get(468026043);
      this.deleteButton.TextAlign = ContentAlignment.MiddleRight;
      this.deleteButton.UseVisualStyleBackColor = true;
      this.deleteButton.Click += new EventHandler(this.DeleteLinkClick);
      // 
      // addButton
      // 
      this.addButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.addButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.addButton.ImageIndex = 2;
      this.addButton.ImageList = this.imageList;
      this.addButton.Location = new Point(306, 12);
      this.addButton.Name = StringTable.Get(468037963);
      this.addButton.Size = new Size(86, 23);
      this.addButton.TabIndex = 1;
      this.addButton.Text = StringTable.Get(468037984);
      this.addButton.TextAlign = ContentAlignment.MiddleRight;
      this.addButton.UseVisualStyleBackColor = true;
      this.addButton.Click += new EventHandler(this.AddLinkClick);
      // 
      // referencesTabPage
      // 
      this.referencesTabPage.Controls.Add(this.referencesGroupBox);
      this.referencesTabPage.Location = new Point(4, 26);
      this.referencesTabPage.Name = StringTable.Get(468038004);
      this.referencesTabPage.Size = new Size(672, 500);
      this.referencesTabPage.TabIndex = 2;
      this.referencesTabPage.Text = StringTable.Get(468038027);
      this.referencesTabPage.UseVisualStyleBackColor = true;
      // 
      // referencesGroupBox
      // 
      this.referencesGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.referencesGroupBox.Controls.Add(this.fileReferenceDataGridView1);
      this.referencesGroupBox.Location = new Point(8, 487);
      this.referencesGroupBox.Name = StringTable.Get(468038043);
      this.referencesGroupBox.Size = new Size(668, 4);
      this.referencesGroupBox.TabIndex = 1;
      this.referencesGroupBox.TabStop = false;
      this.referencesGroupBox.Text = StringTable.Get(468038072);
      // 
      // fileReferenceDataGridView1
      // 
      this.fileReferenceDataGridView1.AllowUserToResizeRows = false;
      this.fileReferenceDataGridView1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.fileReferenceDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.fileReferenceDataGridView1.Columns.AddRange(new DataGridViewColumn[] {
        this.referenceNameColumn,
        this.referencePathColumn,
        this.referenceTypeColumn,
        this.referenceRemoveColumn});
      this.fileReferenceDataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
      this.fileReferenceDataGridView1.Location = new Point(7, 17);
      this.fileReferenceDataGridView1.Name = StringTable.Get(468038095);
      this.fileReferenceDataGridView1.RowHeadersVisible = false;
      this.fileReferenceDataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.fileReferenceDataGridView1.Size = new Size(655, 0);
      this.fileReferenceDataGridView1.TabIndex = 0;
      this.fileReferenceDataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.DataGridViewFileReferenceCellValueChanged);
      this.fileReferenceDataGridView1.CellClick += new DataGridViewCellEventHandler(this.DataGridViewFileReferenceCellClick);
      // 
      // referenceNameColumn
      // 
      this.referenceNameColumn.DataPropertyName = StringTable.Get(468038129);
      this.referenceNameColumn.HeaderText = StringTable.Get(468041220);
      this.referenceNameColumn.Name = StringTable.Get(468041276);
      this.referenceNameColumn.Width = 275;
      // 
      // referencePathColumn
      // 
      this.referencePathColumn.DataPropertyName = StringTable.Get(468041301);
      this.referencePathColumn.HeaderText = StringTable.Get(468041318);
      this.referencePathColumn.Name = StringTable.Get(468041361);
      this.referencePathColumn.Width = 250;
      // 
      // referenceTypeColumn
      // 
      this.referenceTypeColumn.DataPropertyName = StringTable.Get(468041384);
      this.referenceTypeColumn.HeaderText = StringTable.Get(468041406);
      this.referenceTypeColumn.Name = StringTable.Get(468041384);
      this.referenceTypeColumn.Width = 150;
      // 
      // referenceRemoveColumn
      // 
      this.referenceRemoveColumn.ActiveLinkColor = Color.Brown;
      this.referenceRemoveColumn.DataPropertyName = StringTable.Get(468041301);
      removeLinkStyle.BackColor = Color.White;
      removeLinkStyle.ForeColor = Color.Red;
      removeLinkStyle.SelectionBackColor = Color.White;
      removeLinkStyle.SelectionForeColor = Color.Red;
      this.referenceRemoveColumn.DefaultCellStyle = removeLinkStyle;
      this.referenceRemoveColumn.HeaderText = "";
      this.referenceRemoveColumn.LinkColor = Color.Red;
      this.referenceRemoveColumn.Name = StringTable.Get(468041429);
      this.referenceRemoveColumn.Resizable = DataGridViewTriState.True;
      this.referenceRemoveColumn.Text = StringTable.Get(468029771);
      this.referenceRemoveColumn.UseColumnTextForLinkValue = true;
      this.referenceRemoveColumn.VisitedLinkColor = Color.Red;
      this.referenceRemoveColumn.Width = 50;
      // 
      // logTabPage
      // 
      this.logTabPage.Controls.Add(this.logLabel);
      this.logTabPage.Controls.Add(this.logDataGridView);
      this.logTabPage.Controls.Add(this.browseSourceFilesButton);
      this.logTabPage.Location = new Point(4, 26);
      this.logTabPage.Name = StringTable.Get(468041456);
      this.logTabPage.Size = new Size(672, 500);
      this.logTabPage.TabIndex = 3;
      this.logTabPage.Text = StringTable.Get(468037951);
      this.logTabPage.UseVisualStyleBackColor = true;
      // 
      // logLabel
      // 
      this.logLabel.AutoSize = true;
      this.logLabel.Location = new Point(4, 7);
      this.logLabel.Name = StringTable.Get(468041475);
      this.logLabel.Size = new Size(65, 13);
      this.logLabel.TabIndex = 3;
      this.logLabel.Text = StringTable.Get(468041498);
      // 
      // logDataGridView
      // 
      this.logDataGridView.AllowUserToAddRows = false;
      this.logDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.logDataGridView.BackgroundColor = Color.White;
      logHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      logHeaderStyle.BackColor = SystemColors.Control;
      logHeaderStyle.Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      logHeaderStyle.ForeColor = SystemColors.WindowText;
      logHeaderStyle.SelectionBackColor = Color.WhiteSmoke;
      logHeaderStyle.SelectionForeColor = SystemColors.WindowText;
      logHeaderStyle.WrapMode = DataGridViewTriState.True;
      this.logDataGridView.ColumnHeadersDefaultCellStyle = logHeaderStyle;
      this.logDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.logDataGridView.Columns.AddRange(new DataGridViewColumn[] {
        this.logMessageColumn,
        this.logTimeColumn});
      this.logDataGridView.Location = new Point(7, 22);
      this.logDataGridView.MinimumSize = new Size(0, 100);
      this.logDataGridView.MultiSelect = false;
      this.logDataGridView.Name = StringTable.Get(468041517);
      this.logDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.logDataGridView.Size = new Size(670, 218);
      this.logDataGridView.TabIndex = 2;
      // 
      // logMessageColumn
      // 
      this.logMessageColumn.HeaderText = StringTable.Get(468041543);
      this.logMessageColumn.MinimumWidth = 100;
      this.logMessageColumn.Name = StringTable.Get(468041564);
      this.logMessageColumn.ReadOnly = true;
      this.logMessageColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.logMessageColumn.Width = 400;
      // 
      // logTimeColumn
      // 
      this.logTimeColumn.HeaderText = StringTable.Get(468041590);
      this.logTimeColumn.MinimumWidth = 100;
      this.logTimeColumn.Name = StringTable.Get(468041610);
      this.logTimeColumn.ReadOnly = true;
      this.logTimeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.logTimeColumn.Width = 150;
      // 
      // browseSourceFilesButton
      // 
      this.browseSourceFilesButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.browseSourceFilesButton.Image = ((Image)(resources.GetObject(StringTable.Get(468041635))));
      this.browseSourceFilesButton.ImageAlign = ContentAlignment.MiddleLeft;
      this.browseSourceFilesButton.Location = new Point(7, 246);
      this.browseSourceFilesButton.Name = StringTable.Get(468041661);
      this.browseSourceFilesButton.Size = new Size(75, 23);
      this.browseSourceFilesButton.TabIndex = 5;
      this.browseSourceFilesButton.Text = StringTable.Get(468041681);
      this.browseSourceFilesButton.UseVisualStyleBackColor = true;
      this.browseSourceFilesButton.Click += new EventHandler(this.BrowseSourceFilesClick);
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new ToolStripItem[] {
        this.destinationPathStatusLabel,
        this.secondaryStatusLabel,
        this.projectViewProgressBar});
      this.statusStrip.Location = new Point(0, 668);
      this.statusStrip.Name = StringTable.Get(468041695);
      this.statusStrip.Size = new Size(753, 22);
      this.statusStrip.TabIndex = 0;
      this.statusStrip.Text = StringTable.Get(468041717);
      // 
      // destinationPathStatusLabel
      // 
      this.destinationPathStatusLabel.Name = StringTable.Get(468040712);
      this.destinationPathStatusLabel.Size = new Size(738, 17);
      this.destinationPathStatusLabel.Spring = true;
      this.destinationPathStatusLabel.Text = StringTable.Get(468040743);
      this.destinationPathStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // secondaryStatusLabel
      // 
      this.secondaryStatusLabel.Name = StringTable.Get(468040755);
      this.secondaryStatusLabel.Size = new Size(0, 17);
      // 
      // projectViewProgressBar
      // 
      this.projectViewProgressBar.Alignment = ToolStripItemAlignment.Right;
      this.projectViewProgressBar.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
      this.projectViewProgressBar.Name = StringTable.Get(468040796);
      this.projectViewProgressBar.Size = new Size(100, 16);
      this.projectViewProgressBar.Visible = false;
      // 
      // mainToolStrip
      // 
      this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
        this.newToolStripButton,
        this.openToolStripButton,
        this.saveToolStripButton,
        this.toolStripSeparator1,
        this.projectNameLabel,
        this.projectNameTextBox,
        this.toolStripSeparator2,
        this.buildToolStripButton,
        this.modeComboBox,
        this.toolStripSeparator3,
        this.logoToolStripLabel,
        this.licenseStatusLabel});
      this.mainToolStrip.Location = new Point(0, 24);
      this.mainToolStrip.Name = StringTable.Get(468040827);
      this.mainToolStrip.Size = new Size(753, 35);
      this.mainToolStrip.TabIndex = 0;
      // 
      // newToolStripButton
      // 
      this.newToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.newToolStripButton.Image = ((Image)(resources.GetObject(StringTable.Get(468040848))));
      this.newToolStripButton.ImageTransparentColor = Color.Magenta;
      this.newToolStripButton.Name = StringTable.Get(468040879);
      this.newToolStripButton.Size = new Size(23, 32);
      this.newToolStripButton.Text = StringTable.Get(468040904);
      this.newToolStripButton.Click += new EventHandler(this.NewLinkClick);
      // 
      // openToolStripButton
      // 
      this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.openToolStripButton.Image = ((Image)(resources.GetObject(StringTable.Get(468040914))));
      this.openToolStripButton.ImageTransparentColor = Color.Magenta;
      this.openToolStripButton.Name = StringTable.Get(468040946);
      this.openToolStripButton.Size = new Size(23, 32);
      this.openToolStripButton.Text = StringTable.Get(468040972);
      this.openToolStripButton.Click += new EventHandler(this.OpenLinkClick);
      // 
      // saveToolStripButton
      // 
      this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.saveToolStripButton.Image = ((Image)(resources.GetObject(StringTable.Get(468040983))));
      this.saveToolStripButton.ImageTransparentColor = Color.Magenta;
      this.saveToolStripButton.Name = StringTable.Get(468041015);
      this.saveToolStripButton.Size = new Size(23, 32);
      this.saveToolStripButton.Text = StringTable.Get(468041041);
      this.saveToolStripButton.Click += new EventHandler(this.SaveProjectLinkClick);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = StringTable.Get(468033247);
      this.toolStripSeparator1.Size = new Size(6, 35);
      // 
      // projectNameLabel
      // 
      this.projectNameLabel.Name = StringTable.Get(468041052);
      this.projectNameLabel.Size = new Size(107, 32);
      this.projectNameLabel.Text = StringTable.Get(468041084);
      // 
      // projectNameTextBox
      // 
      this.projectNameTextBox.Font = new Font(StringTable.Get(468025888), 8.25F, FontStyle.Bold);
      this.projectNameTextBox.MaxLength = 260;
      this.projectNameTextBox.Name = StringTable.Get(468041109);
      this.projectNameTextBox.Size = new Size(200, 35);
      // Mono sizes a tool strip text box to its text; the minimum keeps the designed width.
      this.projectNameTextBox.TextBox.MinimumSize = new Size(200, 0);
      this.projectNameTextBox.Validating += new CancelEventHandler(this.ProjectNameValidating);
      this.projectNameTextBox.KeyPress += new KeyPressEventHandler(this.ProjectNameKeyPress);
      this.projectNameTextBox.TextChanged += new EventHandler(this.ProjectNameTextChanged);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = StringTable.Get(468041143);
      this.toolStripSeparator2.Size = new Size(6, 35);
      // 
      // buildToolStripButton
      // 
      this.buildToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.buildToolStripButton.Image = ((Image)(resources.GetObject(StringTable.Get(468041169))));
      this.buildToolStripButton.ImageTransparentColor = Color.Magenta;
      this.buildToolStripButton.Name = StringTable.Get(468041202);
      this.buildToolStripButton.Size = new Size(23, 32);
      this.buildToolStripButton.Text = StringTable.Get(468037951);
      this.buildToolStripButton.Click += new EventHandler(this.BuildLinkClick);
      // 
      // modeComboBox
      // 
      this.modeComboBox.FlatStyle = FlatStyle.Flat;
      this.modeComboBox.Items.AddRange(new object[] {
        StringTable.Get(468040205),
        StringTable.Get(468040215),
        StringTable.Get(468042680),
        StringTable.Get(468042669),
        StringTable.Get(468042658)});
      this.modeComboBox.Name = StringTable.Get(468040228);
      this.modeComboBox.Size = new Size(121, 35);
      this.modeComboBox.Text = StringTable.Get(468040205);
      this.modeComboBox.Visible = false;
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = StringTable.Get(468040272);
      this.toolStripSeparator3.Size = new Size(6, 35);
      // 
      // logoToolStripLabel
      // 
      this.logoToolStripLabel.Alignment = ToolStripItemAlignment.Right;
      this.logoToolStripLabel.BackgroundImageLayout = ImageLayout.Center;
      this.logoToolStripLabel.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.logoToolStripLabel.Image = ResourceImages.GetLogo();
      this.logoToolStripLabel.ImageScaling = ToolStripItemImageScaling.None;
      this.logoToolStripLabel.Name = StringTable.Get(468040298);
      this.logoToolStripLabel.Padding = new Padding(0, 0, 5, 0);
      this.logoToolStripLabel.Size = new Size(180, 32);
      this.logoToolStripLabel.TextImageRelation = TextImageRelation.ImageAboveText;
      // 
      // licenseStatusLabel
      // 
      this.licenseStatusLabel.Alignment = ToolStripItemAlignment.Right;
      this.licenseStatusLabel.Name = StringTable.Get(468040328);
      this.licenseStatusLabel.Size = new Size(112, 15);
      this.licenseStatusLabel.Text = StringTable.Get(468040356);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(753, 690);
      this.Controls.Add(this.mainToolStrip);
      this.Controls.Add(this.statusStrip);
      this.Controls.Add(this.toolStripContainer);
      this.Controls.Add(this.mainMenuStrip);
      this.Icon = ((Icon)(resources.GetObject(StringTable.Get(468043658))));
      this.IsMdiContainer = true;
      this.MainMenuStrip = this.mainMenuStrip;
      this.MinimumSize = new Size(720, 600);
      this.Name = StringTable.Get(468040383);
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = StringTable.Get(468043704);
      this.WindowState = FormWindowState.Maximized;
      this.Load += new EventHandler(this.MainForm_Load);
      this.FormClosing += new FormClosingEventHandler(this.MainFormClosing);
      this.mainMenuStrip.ResumeLayout(false);
      this.mainMenuStrip.PerformLayout();
      this.toolStripContainer.ContentPanel.ResumeLayout(false);
      this.toolStripContainer.ResumeLayout(false);
      this.toolStripContainer.PerformLayout();
      this.skinSplitter.Panel1.ResumeLayout(false);
      this.skinSplitter.ResumeLayout(false);
      this.mainTabControl.ResumeLayout(false);
      this.startTabPage.ResumeLayout(false);
      this.filesTabPage.ResumeLayout(false);
      this.filesTabPage.PerformLayout();
      ((ISupportInitialize)(this.sourceFilesDataGridView)).EndInit();
      this.referencesTabPage.ResumeLayout(false);
      this.referencesGroupBox.ResumeLayout(false);
      ((ISupportInitialize)(this.fileReferenceDataGridView1)).EndInit();
      this.logTabPage.ResumeLayout(false);
      this.logTabPage.PerformLayout();
      ((ISupportInitialize)(this.logDataGridView)).EndInit();
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.mainToolStrip.ResumeLayout(false);
      this.mainToolStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
		
    /// <summary>
    /// Rebuilds the Recent Projects submenu from RecentFiles, so it also runs after each project is
    /// opened.
    /// </summary>
    void CreateRecentProjectsMenu()
    {
      int maxIndex = recentProjectsMenuItem.DropDownItems.Count;
      ToolStripItem item = null;
      for (int i = 0; i < maxIndex; i++)
      {
        // Index 0 is always taken because each removal shifts the remaining items down. Looping
        // the original count empties the list.
        item = recentProjectsMenuItem.DropDownItems[0];
        recentProjectsMenuItem.DropDownItems.Remove(item);
        // Unhooking before Dispose leaves no handler bound to a discarded item.
        item.Click -= RecentProjectClick;
        item.Dispose();
      }
      foreach (string[] val in RecentFiles.GetAll())
      {
        ToolStripMenuItem recentProjectMenuItem = new ToolStripMenuItem();
        // The item shows the second element of each entry. RecentProjectClick later reads back the
        // part of this text before any '?'.
        recentProjectMenuItem.Text = val[1];
        this.recentProjectsMenuItem.DropDownItems.Add(recentProjectMenuItem);
        recentProjectMenuItem.Click += this.RecentProjectClick;
      }
      // An empty history leaves the submenu disabled rather than opening an empty drop-down.
      recentProjectsMenuItem.Enabled = (recentProjectsMenuItem.DropDownItems.Count > 0);
    }

    void RecentProjectClick(object sender, EventArgs e)
    {
      ToolStripMenuItem mi = sender as ToolStripMenuItem;
      if (mi != null)
      {
        string s = mi.Text;
        // Split always returns at least one element, so split[0] is the whole text when there is
        // no '?'. For "a?b" it is "a".
        string[] split = s.Split(new char[] { '?' });
        if (split.Length > 0)
        {
          ((IViewLauncher)new ProjectEditor(split[0])).Launch();
        }
      }
    }

    public Form Instance
    {
      get {return this;}
    }

    /// <summary>
    /// Set in CreateDefaultLayout: a StartPage, an ExplorerContent and a ListContent. ShowHelp and
    /// ProcessOpenProject cast these fields back to those types. browserDockContent is whatever
    /// ShowDockContent last received.
    /// </summary>
    DockContent helpViewContent;
    DockContent currentProjectViewContent;
    DockContent browserDockContent;
    DockContent sideProjectViewContent;

    /// <summary>
    /// Null until CreateDefaultLayout runs in MainForm_Load, so ShowDockContent and UpdateView must
    /// not be called earlier.
    /// </summary>
    DockPanel MainDockPanel;
    /// <summary>
    /// The new content is shown as a document before the old one is closed and disposed. Layout is
    /// suspended around the swap so the panel re-lays out once.
    /// </summary>
    public void ShowDockContent(DockContent content)
    {
      MainDockPanel.SuspendLayout();
      DockContent oldContent = browserDockContent;
      browserDockContent = content;
      browserDockContent.DockAreas = DockAreas.Document;      
      browserDockContent.Show(MainDockPanel);
      if (oldContent != null)
      {
        oldContent.Close();
        oldContent.Dispose();
      }
      MainDockPanel.ResumeLayout();
    }

    /// <summary>
    /// Does nothing before the layout exists. Otherwise it brings the start page forward and loads
    /// the preview into it.
    /// </summary>
    public void ShowHelp(string helpFilePath, string helpContentURI)
    {
      if (helpViewContent != null)
      {
        helpViewContent.Activate();
        ((StartPage)helpViewContent).ShowPreview(helpFilePath, helpContentURI);
      }
    }

    /// <summary>
    /// Null only updates the menu state. A project switches the side list to its main view,
    /// refreshes the title and name box, records the project in the recent list and rebuilds that
    /// menu.
    /// </summary>
    public void ProcessOpenProject(IProject project)
    {
      currentProject = project;
      UpdateMenuItems(currentProject);
      if (currentProject != null)
      {
        ((ListContent)sideProjectViewContent).SwitchToMainView();
        RefreshForm(currentProject);
        RecentFiles.Add(currentProject);
				CreateRecentProjectsMenu();
      }
    }

    public ImageList Images
    {
      get {return this.imageList;}
    }

    /// <summary>
    /// Called once from MainForm_Load. The panel is brought to the front so it covers the designer
    /// controls. The document, left and auto-hide contents are shown in that order. The explorer
    /// pane ends hidden.
    /// </summary>
    void CreateDefaultLayout()
    {
      MainDockPanel = new DockPanel();
      MainDockPanel.Dock = DockStyle.Fill;
      MainDockPanel.Theme = new PlainDockTheme();
      MainDockPanel.BackColor = Color.Beige;
      MainDockPanel.AllowEndUserDocking = false;
      MainDockPanel.AllowEndUserNestedDocking = false;
      this.Controls.Add(MainDockPanel);
      MainDockPanel.BringToFront();      

      helpViewContent = CreateDockContent(new StartPage(), StringTable.Get(468035566), DockState.Document, Color.SteelBlue);
      helpViewContent.Show(MainDockPanel);
      helpViewContent.CloseButtonVisible = false;
      helpViewContent.DockAreas = DockAreas.Document;      

      currentProjectViewContent = CreateDockContent(new ExplorerContent(), StringTable.Get(468030092), DockState.DockBottomAutoHide, Color.PaleGoldenrod);
      currentProjectViewContent.Show(MainDockPanel);
      currentProjectViewContent.DockAreas = DockAreas.DockBottom;      
      currentProjectViewContent.CloseButtonVisible = false;

      ListContent listContent = new ListContent();
      listContent.SetImageList(Images);
      listContent.SetProjectImageKey(StringTable.Get(468037744));
      listContent.SetFolderImageKey(StringTable.Get(468025669));
      listContent.AddFileImageKey(StringTable.Get(468040398));
      listContent.SetOpenFolderImageKey(StringTable.Get(468037683));
      listContent.SetReferenceImageKey(StringTable.Get(468037761));
      listContent.SetDocumentImageKey(StringTable.Get(468037776));
      listContent.SetSettingsImageKey(StringTable.Get(468037702));
      listContent.SetScriptImageKey(StringTable.Get(468037722));
      listContent.SetOutputImageKey(StringTable.Get(468037683));
      listContent.AddFileImageKey(StringTable.Get(468037837));
      listContent.SetBuildImageKey(StringTable.Get(468037814));
      sideProjectViewContent = CreateDockContent(
        listContent,
        StringTable.Get(468040417), DockState.DockLeft, Color.DarkSeaGreen);
      sideProjectViewContent.CloseButtonVisible = false;
      sideProjectViewContent.DockAreas = DockAreas.DockLeft;      

      // Set before the list content is shown on the panel.
      listContent.DockPanel = MainDockPanel;
      sideProjectViewContent.Show(MainDockPanel);
      currentProjectViewContent.DockState = DockState.DockBottomAutoHide;
      currentProjectViewContent.Hide();
    }

    /// <summary>
    /// Common part of dock content creation
    /// </summary>
    /// <param name="contentToConfigure">content to configure for docking</param>
    /// <param name="name">name</param>
    /// <param name="initialState">state initial</param>
    /// <param name="backgroundColour">color of the content</param>
    /// <returns></returns>
    DockContent CreateDockContent(DockContent contentToConfigure, string name, DockState initialState, Color backgroundColour)
    {
      if (contentToConfigure != null)
      {
        contentToConfigure.Name = name;
        contentToConfigure.TabText = name;
        contentToConfigure.Text = name;
        contentToConfigure.ShowHint = initialState;
        contentToConfigure.AllowEndUserDocking = false;
      }
      return contentToConfigure;
    }

    /// <summary>
    /// Starts a ManualPage, the same as the tool strip's New button.
    /// </summary>
    void CreateNewDocumentClick(object sender, EventArgs e)
    {
      Pages.Get<ManualPage>().Launch();
    }

    /// <summary>
    /// Tag holds the base title stored in MainForm_Load, so this must run after Load. With Tag
    /// "App" and project name "Demo" the title becomes "App - Demo".
    /// </summary>
    void RefreshForm(IProject project)
    {
      this.Text = this.Tag.ToString() + " - " + project.Name;
      destinationPathStatusLabel.Text = project.DestinationPath;
      projectNameTextBox.Enabled = true;
      projectNameTextBox.Text = project.Name;
      UpdateMenuItems(project);
    }

    void AddLinkClick(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Manage a set of files as a result of an event
    /// </summary>
    /// <param name="files"></param>
    void ManageFileSet(String[] files)
    {
    }

    private void SaveFileClick(object sender, EventArgs e)
    {
      SaveCurrentProject();
    }

    /// <summary>
    /// Copies the name box into the project first, so the saved name matches the tool strip.
    /// Returns true when no project is open. The only false result is a cancelled save dialog,
    /// which SafeProjectFileClosed treats as cancelling the close.
    /// </summary>
    bool SaveCurrentProject()
    {
      if (currentProject != null)
      {
        SetProjectName();
        // An empty or blank destination path asks for a file name. If the dialog is cancelled,
        // nothing is saved and false is returned.
        if (currentProject.DestinationPath.Trim().Length == 0)
        {
          if (saveDialog.ShowDialog() == DialogResult.OK)
          {
            currentProject.Save(saveDialog.FileName);
          }
          else
          {
            return false;
          }
        }
        else
        {
          // A project with a destination path is saved over it without a prompt.
          currentProject.Save(currentProject.DestinationPath);
        }
      }
      return true;
    }

    void SetProjectName()
    {
      if (currentProject != null)
      {
        currentProject.Name = projectNameTextBox.Text;
      }
    }

    void OpenDocumentFileClick(object sender, EventArgs e)
    {
      Pages.Get<ProjectEditor>().Launch();
    }
    
    void SourceFilesSelectionChanged(object sender, EventArgs e)
    {
      ProcessToolStripClick();
    }

    void ProcessToolStripClick()
    {
    }

    void DeleteLinkClick(object sender, EventArgs e)
    {
    }

	/// <summary>
	/// Selecting the tab raises MainTabControlSelecting, which cancels the switch when no project
	/// is open.
	/// </summary>
	void ReferencesLinkClick(object sender, EventArgs e)
	{
    mainTabControl.SelectedTab = referencesTabPage;
	}

    void BuildButtonClick(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Toggles the build controls, menu, tool strip and dock panel. Each dock content is also
    /// toggled individually. MainDockPanel must already exist.
    /// </summary>
    public void UpdateView(bool enable)
    {
      buildButton.Enabled = enable;
      browseSourceFilesButton.Enabled = enable;
      buildToolStripButton.Enabled = enable;
      MainMenuStrip.Enabled = enable;
      MainDockPanel.Enabled = enable;
      mainToolStrip.Enabled = enable;
      foreach (IDockContent dockContent in MainDockPanel.Contents)
      {
        DockContent content = (DockContent)dockContent;
        content.Enabled = enable;
      }
    }

    public void SetProgressBarVisibility(bool visible)
    {
      projectViewProgressBar.Visible = visible;
    }

    /// <summary>
    /// Invoke runs UpdateProgressBar on the thread that owns the bar's control and waits for it, so
    /// worker threads may call this. The bar's handle must already exist.
    /// </summary>
    public void SetProgressBarValue(int value)
    {
      ProgressUpdateDelegate d = new ProgressUpdateDelegate(UpdateProgressBar);
      projectViewProgressBar.Control.Invoke(
        d, new object[] { this.projectViewProgressBar, value });
    }

    delegate void ProgressUpdateDelegate(object progressBar, object value);

    /// <summary>
    /// Values above Maximum are clamped. With Maximum 100, a value of 130 sets 100.
    /// </summary>
    void UpdateProgressBar(object progressBar, object value)
    {
      ToolStripProgressBar bar = (ToolStripProgressBar)progressBar;
      int progress = (int)value;
      if (progress > bar.Maximum)
      {
        progress = bar.Maximum;
      }
      bar.Value = progress;
      // Forces an immediate repaint so progress shows even while the UI thread is busy.
      bar.ProgressBar.Refresh();
    }

	/// <summary>
	/// provide a way to change the source list of files of the project.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
    void EditLinkClick(object sender, EventArgs e)
    {
    }

	void DoneLinkClick(object sender, EventArgs e)
	{
	}

    void DataGridViewFileReferenceCellClick(object sender, DataGridViewCellEventArgs e)
    {
      // Column 3 is referenceRemoveColumn, the fourth column added to this grid. Header clicks
      // give RowIndex -1 and are ignored.
      if (e.ColumnIndex == 3 && e.RowIndex >= 0)
      {
        BindingSource bs = fileReferenceDataGridView1.DataSource as BindingSource;
        if (bs != null)
        {
          // Only rows backed by an item in the binding source are removed. The new-row placeholder
          // has no item to remove.
          if (e.RowIndex < bs.Count && (!fileReferenceDataGridView1.Rows[e.RowIndex].IsNewRow))
          {
            bs.RemoveAt(e.RowIndex);
          }
          // Clicking the link on the new row cancels its pending edit, so no half-entered
          // reference is committed.
          if (fileReferenceDataGridView1.Rows[e.RowIndex].IsNewRow)
          {
            bs.CancelEdit();
            bs.ResetCurrentItem();
            fileReferenceDataGridView1.Focus();
          }
        }
      }
    }

    /// <summary>
    /// Column 1, the path, must pass both path checks. Column 0, the name, must be a bare file
    /// name. Other columns leave message empty, which clears the cell's error icon.
    /// </summary>
    void DataGridViewFileReferenceCellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.RowIndex >= fileReferenceDataGridView1.Rows.Count) return;
      string t = fileReferenceDataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;
      string message = String.Empty;
      if (e.ColumnIndex == 1)
      {
        if (!AppPaths.ValidateRelativePath(t) || !AppPaths.ValidateNetPath(t))
        {
          message = "Should be a real or relative path";
        }
        else
        {
          message = string.Empty;
        }
      }
      else if (e.ColumnIndex == 0)
      {
        if (!AppPaths.ValidateFileNameOnly(t))
        {
          message = "Has an invalid file name";
        }
        else
        {
          message = string.Empty;
        }
      }
      fileReferenceDataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = message;
    }

    /// <summary>
    /// Scrolls the grid to its last row by sending SB_BOTTOM for the first vertical scroll bar
    /// found. It stops when that bar is hidden, and any failure of the message is ignored.
    /// </summary>
    void SetScrollBar(DataGridView dataGridView)
		{
			for(int j = 0; j < dataGridView.Controls.Count; j++)
			{
				if (dataGridView.Controls[j] is VScrollBar)
				{
					if (!dataGridView.Controls[j].Visible)
					{
						break;
					}
					try
					{
						NativeMessaging.SendMessage(dataGridView.Handle, WM_VSCROLL, NativeMessaging.SB_BOTTOM, 
							          dataGridView.Controls[j].Handle);
					}
					catch
					{
					}
					break;
				}
			}
		}

    /// <summary>
    /// Order matters: the exception hook and native init come first, the tabs are locked, the base
    /// title is stored in Tag for RefreshForm, and the dock layout is built before the form is
    /// shown. License validation runs only after that, then the default project opens and the
    /// update check runs.
    /// </summary>
    void MainForm_Load(object sender, EventArgs e)
    {
      SplashForm.StatusText = "Setting license ...";
      AppDomain.CurrentDomain.UnhandledException +=
          new UnhandledExceptionEventHandler(ProcessLoadExceptions);
      InitializeApp(this.Handle, null, 0);
      mainTabControl.Enabled = false;
      // An empty caption falls back to the application title string.
      if (this.Text.Trim().Length == 0)
      {
        this.Text = StringTable.Get(468043704);
      }
      this.Tag = this.Text;
      // Panel2 stays collapsed. Only its minimum size is lowered.
      skinSplitter.Panel2MinSize = 1;
      ((IViewLauncher)new ItemPage(StringTable.Get(468032640))).Launch();
      SplashForm.StatusText = "Loading document types ...";
      CreateDefaultLayout();
      UpdateMenuItems(currentProject);
      // The form is already on screen when the license message boxes and dialogs appear.
      base.Show();
      try
      {
        ActivationLicense license =
          (ActivationLicense)LicenseManager.Validate(typeof(MainForm), this);
        UpdateLicenseStatus(license);
        // A revoked contact ends in either the license dialog or closing the form. Close raises
        // FormClosing, which only prompts when a project is open.
        if (!ActivationLicenseProvider.IsNotRevoked(license.GetContactEmail()))
        {
          CloseSplash();
          DialogResult upgrade = MessageBox.Show(
            StringTable.Get(468039752),
            StringTable.Get(468043704), MessageBoxButtons.YesNo);
          if (upgrade == DialogResult.Yes)
          {
            ProceedWithNewProduct();
          }
          else
          {
            this.Close();
          }
        }
        else if (license.GetStatus() != LicenseFault.None) 
        {
          CloseSplash();
          if (license.GetStatus() == LicenseFault.UserLevelVersionError)
          {
            MessageBox.Show(this, "The software has encountered an error while the current license was being assessed. Activation is required to resolve this problem.", StringTable.Get(468043704));
          }
          mainTabControl.Enabled = false;
          ProceedWithNewProduct();
        }
        else if (license.GetLicenseType() != LicenseKind.None) 
        {
          ActivationLicenseProvider provider = new ActivationLicenseProvider();
          // A valid licensed type is saved back through the provider, and the tabs are unlocked.
          provider.SaveLicense(license, true);
          mainTabControl.Enabled = true;
        }
        else
        {
          ProceedWithNewProduct();
        }
      }
      catch (System.ComponentModel.LicenseException)
      {
        mainTabControl.Enabled = false;
        CloseSplash();
        ProceedWithNewProduct();
      }
      catch (System.TypeLoadException)
      {
        mainTabControl.Enabled = false;
        CloseSplash();
        ProceedWithNewProduct();
      }
      // CloseSplash can run twice on the fault paths. It closes the splash and then activates this
      // form.
      CloseSplash();
      if (!string.IsNullOrEmpty(defaultProjectFile))
      {
        ((IViewLauncher)new ProjectEditor(defaultProjectFile)).Launch();
      }
      // The && short-circuits, so the update server is queried only when the setting is on.
      if (new ApplicationSettings().CheckForUpdates && UpdateChecker.IsUpdateAvailable())
      {
        secondaryStatusLabel.Text = "A newer version is available: Help > Check for updates.";
      }
    }

    /// <summary>
    /// Shared by every license path, so it can run more than once during one load.
    /// </summary>
    private void CloseSplash()
    {
      SplashForm.CloseSplashAsync();
      this.Activate();
    }

    /// <summary>
    /// Registered for the whole AppDomain in MainForm_Load and never removed, so it reports every
    /// unhandled exception for the life of the process.
    /// </summary>
    void ProcessLoadExceptions(object sender, UnhandledExceptionEventArgs args)
    {
      ErrorReporter.Report(args.ExceptionObject as Exception, true, this);
    }

    /// <summary>
    /// Only the save, build and name controls depend on an open project. Open and New stay enabled.
    /// </summary>
    void UpdateMenuItems(IProject project)
    {
      bool hasProject = project != null;
      saveMenuItem.Enabled = hasProject;
      buildToolStripButton.Enabled = hasProject;
      saveToolStripButton.Enabled = hasProject;
      projectNameTextBox.Enabled = hasProject;
    }

    /// <summary>
    /// Tab 0 is the start page and can always be selected. Any other tab is refused, with a
    /// message, while no project is open.
    /// </summary>
    void MainTabControlSelecting(object sender, TabControlCancelEventArgs e)
    {
      if (e.TabPageIndex > 0)
      {
        e.Cancel = !CheckCurrentTabEnabled();
      }
    }

    bool CheckCurrentTabEnabled()
    {
      bool enabled = true;
      if (currentProject == null)
      {
        MessageBox.Show(StringTable.Get(468039974), StringTable.Get(468043704));
        enabled = false;
      }
      return enabled;
    }

    void NewLinkClick(object sender, EventArgs e)
    {
      Pages.Get<ManualPage>().Launch();
    }

    void SaveProjectLinkClick(object sender, EventArgs e)
    {
      SaveCurrentProject();     
    }

    void OpenLinkClick(object sender, EventArgs e)
    {
      Pages.Get<ProjectEditor>().Launch();
    }

    void ExitLinkClick(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// handling closing event, ask the user if changes should be effected according to current file save state.
    /// </summary>
    /// <returns></returns>
    bool SafeProjectFileClosed()
    {
      bool success = true;
      if (currentProject != null)
      {
        string message = StringTable.Get(468040036);
        DialogResult check = MessageBox.Show(
          message,
          StringTable.Get(468043704), MessageBoxButtons.YesNoCancel);
        switch (check)
        {
          case DialogResult.Cancel:
            success = false;
            break;
          case DialogResult.Yes:
            success = SaveCurrentProject();
            break;
        }
      }
      return success;
    }

    void MainFormClosing(object sender, FormClosingEventArgs e)
    {
      e.Cancel = !SafeProjectFileClosed();
    }

    void BuildLinkClick(object sender, EventArgs e)
    {
      Pages.Get<BuildView>().Launch();
    }

    void BrowseSourceFilesClick(object sender, EventArgs e)
    {
    }

    void SourceFilesDragDrop(object sender, DragEventArgs e)
    {
      string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
      ManageFileSet(files);
    }

    /// <summary>
    /// Only file drops get an effect. Other data leaves the effect at None, so the grid refuses the
    /// drop.
    /// </summary>
    void SourceFilesDragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
      {
        e.Effect = DragDropEffects.All;
      }
    }

    void AboutUsLinkClick(object sender, EventArgs e)
    {
      using (AboutForm aboutDialog = new AboutForm())
      {
        aboutDialog.ShowDialog();
      }
    }

    void LicenseLinkClick(object sender, EventArgs e)
    {
      ProceedWithNewProduct();
    }

    /// <summary>
    /// Modal license dialog, followed by a fresh validation. Tabs are enabled only for a Standard,
    /// Professional or Site license with no fault. A Trial result leaves them as they were, and
    /// this method never disables them.
    /// </summary>
    void ProceedWithNewProduct()
    {
      using (LicenseDialog dialog = new LicenseDialog())
      {
        dialog.Owner = this;
        dialog.ShowDialog();
        ActivationLicense license =
          (ActivationLicense)LicenseManager.Validate(typeof(MainForm), this);
        if (license.GetLicenseType() == LicenseKind.Standard ||
          license.GetLicenseType() == LicenseKind.Professional ||
          license.GetLicenseType() == LicenseKind.Site)
        {
          if (license.GetStatus() == LicenseFault.None)
          {
            mainTabControl.Enabled = true;
          }
        }
      }
    }

    void UpdateLinkClick(object sender, EventArgs e)
    {
      Pages.Get<UpdatePage>().Launch();
    }

    void OptionsLinkClick(object sender, EventArgs e)
    {
      using (OptionsDialog dialog = new OptionsDialog())
      {
        dialog.StartPosition = FormStartPosition.CenterParent;
        dialog.ShowDialog();
      }
    }

    /// <summary>
    /// Opens the manual through its shell file association. Nothing happens when the file is
    /// absent.
    /// </summary>
    private void HelpLinkClick(object sender, EventArgs e)
    {
      string manualPath = AppPaths.GetManualPath();
      if (File.Exists(manualPath))
      {
        Process.Start(manualPath);
      }
    }

    void SourceFilesRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
      emptyListLabel.Visible = false;
    }

    void SourceFilesRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
    {
      // The placeholder label reappears only once the last row is gone.
      emptyListLabel.Visible = sourceFilesDataGridView.Rows.Count == 0;
    }

    /// <summary>
    /// A blank name offers to use the destination file's name. For destination "C:\p\Demo.ext" that
    /// gives "Demo". The event is never cancelled. Focus is moved back to the box instead.
    /// </summary>
    void ProjectNameValidating(object sender, CancelEventArgs e)
    {
      if (string.IsNullOrEmpty(projectNameTextBox.Text.Trim()))
      {
        if (MessageBox.Show(StringTable.Get(468040169), StringTable.Get(468043704), MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
          projectNameTextBox.Text = Path.GetFileNameWithoutExtension(currentProject.DestinationPath);
          return;
        }
        projectNameTextBox.Focus();
        return;
      }
      if (!ValidateProjectName())
      {
        projectNameTextBox.Focus();
      }
    }

    /// <summary>
    /// Raised on every edit, including RefreshForm setting the text. Valid names go straight into
    /// the project. Invalid ones keep focus and are not copied.
    /// </summary>
    void ProjectNameTextChanged(object sender, EventArgs e)
    {
      if (currentProject != null)
      {
        if (!ValidateProjectName())
        {
          projectNameTextBox.Focus();
          return;
        }
        currentProject.Name = projectNameTextBox.Text;
      }
    }

    /// <summary>
    /// Reports only the first invalid character found, with one message box, then returns false.
    /// </summary>
    bool ValidateProjectName()
    {
      bool valid = true;
      foreach (char invalidChar in Path.GetInvalidFileNameChars())
      {
        if (projectNameTextBox.Text.IndexOf(invalidChar) >= 0)
        {
          MessageBox.Show(string.Format(StringTable.Get(468010579), invalidChar.ToString()), StringTable.Get(468043704), MessageBoxButtons.OK);
          valid = false;
          break;
        }
      }
      return valid;
    }

    internal void UpdateLicenseStatus(ActivationLicense license)
    {
      if (license.GetLicenseType() == LicenseKind.Trial)
      {
        if (license.GetStatus() == LicenseFault.None)
        {
          // Negative remaining days show as 0.
          int days = 0;
          if (license.DaysRemaining() > 0)
          {
            days = license.DaysRemaining();
          }
          // Removes any earlier "(...)" suffix plus the character before it. For "Label (3)", '('
          // is at index 6, so the prefix is "Label". The new day count is then appended.
          int bracketIndex = licenseStatusLabel.Text.IndexOf('(');
          string prefix = string.Empty;
          if (bracketIndex > 0)
          {
            prefix = licenseStatusLabel.Text.Substring(0, bracketIndex - 1);
          }
          else
          {
            prefix = licenseStatusLabel.Text;
          }
          licenseStatusLabel.Text = prefix + StringTable.Get(468010650) + days.ToString() + StringTable.Get(468010660);
          return;
        }
        if (license.GetStatus() == LicenseFault.UserLevelVersionError)
        {
          licenseStatusLabel.Text = StringTable.Get(468010681);
          return;
        }
        licenseStatusLabel.Text = StringTable.Get(468010714);
        return;
      }
      if (license.GetLicenseType() == LicenseKind.Standard)
      {
        licenseStatusLabel.Text = StringTable.Get(468010731);
        return;
      }
      if (license.GetLicenseType() == LicenseKind.Professional)
      {
        licenseStatusLabel.Text = StringTable.Get(468010754);
        return;
      }
      if (license.GetLicenseType() == LicenseKind.Site)
      {
        licenseStatusLabel.Text = StringTable.Get(468010772);
        return;
      }
      // Any other license type gets the same text as a faulted trial.
      licenseStatusLabel.Text = StringTable.Get(468010714);
    }

    void ProjectNameKeyPress(object sender, KeyPressEventArgs e)
    {
      foreach (char invalidChar in Path.GetInvalidFileNameChars())
      {
        // Control characters such as backspace always pass. Pasted text is not filtered here but
        // is checked in ProjectNameTextChanged.
        if (e.KeyChar == invalidChar && !char.IsControl(e.KeyChar))
        {
          MessageBox.Show(string.Format(StringTable.Get(468010579), invalidChar.ToString()), StringTable.Get(468043704), MessageBoxButtons.OK);
          e.Handled = true;
          return;
        }
      }
    }
  }
}
