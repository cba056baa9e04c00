namespace RennoMex.TellaRia
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuImportAplusFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.programmBeendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.systemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmNewSystem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSearchDevices = new System.Windows.Forms.ToolStripMenuItem();
            this.cmAddDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.cmAddnewCam = new System.Windows.Forms.ToolStripMenuItem();
            this.cmAddnewAplus = new System.Windows.Forms.ToolStripMenuItem();
            this.readSystemFromTheDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmReadAllLoggerData = new System.Windows.Forms.ToolStripMenuItem();
            this.cmStartReadLogger = new System.Windows.Forms.ToolStripMenuItem();
            this.cmStopreadLogger = new System.Windows.Forms.ToolStripMenuItem();
            this.dataBaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDbaseSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDbaseSettingsEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDbaseSettingsLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDbaseSettingsSave = new System.Windows.Forms.ToolStripMenuItem();
            this.analysisOfLoggerData = new System.Windows.Forms.ToolStripMenuItem();
            this.cmAnalyzeSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDbaseManipulation = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDeleteDataBase = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmWindowCascade = new System.Windows.Forms.ToolStripMenuItem();
            this.cmWindowHorizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.cmWindowVertical = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmWindowMaximize = new System.Windows.Forms.ToolStripMenuItem();
            this.cmWindowCloseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.optionenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmInterface = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmSetRS232 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSetUSB = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSetTCP = new System.Windows.Forms.ToolStripMenuItem();
            this.dataServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDataServerSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.timeZoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSetLocalTime = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSetUTC = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuService = new System.Windows.Forms.ToolStripMenuItem();
            this.errorLoggerToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUserRights = new System.Windows.Forms.ToolStripMenuItem();
            this.hilfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.programminfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cvitimer1 = new System.Windows.Forms.Timer(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.treeView1 = new RennoMex.CommonLib.ThreadTreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.progress = new RennoMex.CommonLib.ThreadToolStripProgressBar();
            this.ProgressInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.strDebug = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.interfaceStatus = new RennoMex.Interface.InterfaceStatusToolStrip();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cItem1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cItem2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cItem3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cItem4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cItem5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cviEventHandler = new System.Windows.Forms.Timer(this.components);
            this.Watch = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timerUpdateDataBase = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.systemToolStripMenuItem,
            this.dataBaseToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.optionenToolStripMenuItem,
            this.mnuService,
            this.hilfeToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(925, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // dateiToolStripMenuItem
            // 
            this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuImportAplusFiles,
            this.programmBeendenToolStripMenuItem});
            this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            this.dateiToolStripMenuItem.Size = new System.Drawing.Size(33, 20);
            this.dateiToolStripMenuItem.Text = "file";
            // 
            // menuImportAplusFiles
            // 
            this.menuImportAplusFiles.Name = "menuImportAplusFiles";
            this.menuImportAplusFiles.Size = new System.Drawing.Size(175, 22);
            this.menuImportAplusFiles.Text = "APLUS: import files";
            this.menuImportAplusFiles.Click += new System.EventHandler(this.menuImportAplusFiles_Click);
            // 
            // programmBeendenToolStripMenuItem
            // 
            this.programmBeendenToolStripMenuItem.Name = "programmBeendenToolStripMenuItem";
            this.programmBeendenToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.programmBeendenToolStripMenuItem.Text = "quit program";
            this.programmBeendenToolStripMenuItem.Click += new System.EventHandler(this.ProgrammBeendenToolStripMenuItemClick);
            // 
            // systemToolStripMenuItem
            // 
            this.systemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmNewSystem,
            this.cmSearchDevices,
            this.cmAddDevice,
            this.readSystemFromTheDatabaseToolStripMenuItem,
            this.toolStripSeparator2,
            this.cmReadAllLoggerData});
            this.systemToolStripMenuItem.Name = "systemToolStripMenuItem";
            this.systemToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.systemToolStripMenuItem.Text = "system";
            this.systemToolStripMenuItem.DropDownOpened += new System.EventHandler(this.systemToolStripMenuItem_DropDownOpened);
            // 
            // cmNewSystem
            // 
            this.cmNewSystem.Name = "cmNewSystem";
            this.cmNewSystem.Size = new System.Drawing.Size(260, 22);
            this.cmNewSystem.Text = "new";
            this.cmNewSystem.Click += new System.EventHandler(this.cmNewSystem_Click);
            // 
            // cmSearchDevices
            // 
            this.cmSearchDevices.Name = "cmSearchDevices";
            this.cmSearchDevices.Size = new System.Drawing.Size(260, 22);
            this.cmSearchDevices.Text = "search devices";
            this.cmSearchDevices.Click += new System.EventHandler(this.cmSearchDevices_Click);
            // 
            // cmAddDevice
            // 
            this.cmAddDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmAddnewCam,
            this.cmAddnewAplus});
            this.cmAddDevice.Name = "cmAddDevice";
            this.cmAddDevice.Size = new System.Drawing.Size(260, 22);
            this.cmAddDevice.Text = "add a device";
            // 
            // cmAddnewCam
            // 
            this.cmAddnewCam.Name = "cmAddnewCam";
            this.cmAddnewCam.Size = new System.Drawing.Size(116, 22);
            this.cmAddnewCam.Text = "CAM";
            this.cmAddnewCam.Click += new System.EventHandler(this.cmAddnewCam_Click);
            // 
            // cmAddnewAplus
            // 
            this.cmAddnewAplus.Name = "cmAddnewAplus";
            this.cmAddnewAplus.Size = new System.Drawing.Size(116, 22);
            this.cmAddnewAplus.Text = "APLUS";
            this.cmAddnewAplus.Click += new System.EventHandler(this.cmAddnewAplus_Click);
            // 
            // readSystemFromTheDatabaseToolStripMenuItem
            // 
            this.readSystemFromTheDatabaseToolStripMenuItem.Name = "readSystemFromTheDatabaseToolStripMenuItem";
            this.readSystemFromTheDatabaseToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.readSystemFromTheDatabaseToolStripMenuItem.Text = "reads the system from the database";
            this.readSystemFromTheDatabaseToolStripMenuItem.Click += new System.EventHandler(this.readSystemFromTheDatabaseToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(257, 6);
            // 
            // cmReadAllLoggerData
            // 
            this.cmReadAllLoggerData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmStartReadLogger,
            this.cmStopreadLogger});
            this.cmReadAllLoggerData.Name = "cmReadAllLoggerData";
            this.cmReadAllLoggerData.Size = new System.Drawing.Size(260, 22);
            this.cmReadAllLoggerData.Text = "reads the data of all devices";
            // 
            // cmStartReadLogger
            // 
            this.cmStartReadLogger.Name = "cmStartReadLogger";
            this.cmStartReadLogger.Size = new System.Drawing.Size(108, 22);
            this.cmStartReadLogger.Text = "start";
            this.cmStartReadLogger.Click += new System.EventHandler(this.cmStartReadLogger_Click);
            // 
            // cmStopreadLogger
            // 
            this.cmStopreadLogger.Name = "cmStopreadLogger";
            this.cmStopreadLogger.Size = new System.Drawing.Size(108, 22);
            this.cmStopreadLogger.Text = "stop";
            this.cmStopreadLogger.Click += new System.EventHandler(this.cmStopreadLogger_Click);
            // 
            // dataBaseToolStripMenuItem
            // 
            this.dataBaseToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDbaseSettings,
            this.analysisOfLoggerData,
            this.cmDbaseManipulation});
            this.dataBaseToolStripMenuItem.Name = "dataBaseToolStripMenuItem";
            this.dataBaseToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
            this.dataBaseToolStripMenuItem.Text = "data base";
            this.dataBaseToolStripMenuItem.DropDownOpened += new System.EventHandler(this.dataBaseToolStripMenuItem_DropDownOpened);
            // 
            // cmDbaseSettings
            // 
            this.cmDbaseSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDbaseSettingsEdit,
            this.cmDbaseSettingsLoad,
            this.cmDbaseSettingsSave});
            this.cmDbaseSettings.Name = "cmDbaseSettings";
            this.cmDbaseSettings.Size = new System.Drawing.Size(195, 22);
            this.cmDbaseSettings.Text = "settings";
            // 
            // cmDbaseSettingsEdit
            // 
            this.cmDbaseSettingsEdit.Name = "cmDbaseSettingsEdit";
            this.cmDbaseSettingsEdit.Size = new System.Drawing.Size(125, 22);
            this.cmDbaseSettingsEdit.Text = "edit";
            this.cmDbaseSettingsEdit.Click += new System.EventHandler(this.cmDbaseSettingsEdit_Click);
            // 
            // cmDbaseSettingsLoad
            // 
            this.cmDbaseSettingsLoad.Name = "cmDbaseSettingsLoad";
            this.cmDbaseSettingsLoad.Size = new System.Drawing.Size(125, 22);
            this.cmDbaseSettingsLoad.Text = "read file";
            this.cmDbaseSettingsLoad.Click += new System.EventHandler(this.cmDbaseSettingsLoad_Click);
            // 
            // cmDbaseSettingsSave
            // 
            this.cmDbaseSettingsSave.Name = "cmDbaseSettingsSave";
            this.cmDbaseSettingsSave.Size = new System.Drawing.Size(125, 22);
            this.cmDbaseSettingsSave.Text = "save file";
            this.cmDbaseSettingsSave.Click += new System.EventHandler(this.cmDbaseSettingsSave_Click);
            // 
            // analysisOfLoggerData
            // 
            this.analysisOfLoggerData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmAnalyzeSettings});
            this.analysisOfLoggerData.Name = "analysisOfLoggerData";
            this.analysisOfLoggerData.Size = new System.Drawing.Size(195, 22);
            this.analysisOfLoggerData.Text = "Analysis of logger data";
            // 
            // cmAnalyzeSettings
            // 
            this.cmAnalyzeSettings.Name = "cmAnalyzeSettings";
            this.cmAnalyzeSettings.Size = new System.Drawing.Size(103, 22);
            this.cmAnalyzeSettings.Text = "Edit";
            this.cmAnalyzeSettings.Click += new System.EventHandler(this.cmEditMeterAnalysis_Click);
            // 
            // cmDbaseManipulation
            // 
            this.cmDbaseManipulation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDeleteDataBase});
            this.cmDbaseManipulation.Name = "cmDbaseManipulation";
            this.cmDbaseManipulation.Size = new System.Drawing.Size(195, 22);
            this.cmDbaseManipulation.Text = "manipulations";
            // 
            // cmDeleteDataBase
            // 
            this.cmDeleteDataBase.Name = "cmDeleteDataBase";
            this.cmDeleteDataBase.Size = new System.Drawing.Size(115, 22);
            this.cmDeleteDataBase.Text = "delete";
            this.cmDeleteDataBase.Click += new System.EventHandler(this.cmDeleteDataBase_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmWindowCascade,
            this.cmWindowHorizontal,
            this.cmWindowVertical,
            this.toolStripSeparator3,
            this.cmWindowMaximize,
            this.cmWindowCloseAll});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            this.windowToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.windowToolStripMenuItem.Text = "window";
            // 
            // cmWindowCascade
            // 
            this.cmWindowCascade.Name = "cmWindowCascade";
            this.cmWindowCascade.Size = new System.Drawing.Size(149, 22);
            this.cmWindowCascade.Text = "cascade";
            this.cmWindowCascade.Click += new System.EventHandler(this.cmWindowCascade_Click);
            // 
            // cmWindowHorizontal
            // 
            this.cmWindowHorizontal.Name = "cmWindowHorizontal";
            this.cmWindowHorizontal.Size = new System.Drawing.Size(149, 22);
            this.cmWindowHorizontal.Text = "tile horizontal";
            this.cmWindowHorizontal.Click += new System.EventHandler(this.cmWindowHorizontal_Click);
            // 
            // cmWindowVertical
            // 
            this.cmWindowVertical.Name = "cmWindowVertical";
            this.cmWindowVertical.Size = new System.Drawing.Size(149, 22);
            this.cmWindowVertical.Text = "tile vertical";
            this.cmWindowVertical.Click += new System.EventHandler(this.cmWindowVertical_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(146, 6);
            // 
            // cmWindowMaximize
            // 
            this.cmWindowMaximize.Name = "cmWindowMaximize";
            this.cmWindowMaximize.Size = new System.Drawing.Size(149, 22);
            this.cmWindowMaximize.Text = "maximize";
            this.cmWindowMaximize.Click += new System.EventHandler(this.cmWindowMaximize_Click);
            // 
            // cmWindowCloseAll
            // 
            this.cmWindowCloseAll.Name = "cmWindowCloseAll";
            this.cmWindowCloseAll.Size = new System.Drawing.Size(149, 22);
            this.cmWindowCloseAll.Text = "close all";
            this.cmWindowCloseAll.Click += new System.EventHandler(this.cmWindowCloseAll_Click);
            // 
            // optionenToolStripMenuItem
            // 
            this.optionenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmInterface,
            this.dataServerToolStripMenuItem,
            this.timeZoneToolStripMenuItem});
            this.optionenToolStripMenuItem.Name = "optionenToolStripMenuItem";
            this.optionenToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
            this.optionenToolStripMenuItem.Text = "options";
            // 
            // cmInterface
            // 
            this.cmInterface.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem,
            this.toolStripSeparator1,
            this.cmSetRS232,
            this.cmSetUSB,
            this.cmSetTCP});
            this.cmInterface.Name = "cmInterface";
            this.cmInterface.Size = new System.Drawing.Size(141, 22);
            this.cmInterface.Text = "interface";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            this.settingsToolStripMenuItem.Text = "settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(124, 6);
            // 
            // cmSetRS232
            // 
            this.cmSetRS232.Checked = true;
            this.cmSetRS232.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmSetRS232.Name = "cmSetRS232";
            this.cmSetRS232.Size = new System.Drawing.Size(127, 22);
            this.cmSetRS232.Text = "MODBUS";
            this.cmSetRS232.Click += new System.EventHandler(this.cmSetRS232_Click);
            // 
            // cmSetUSB
            // 
            this.cmSetUSB.Name = "cmSetUSB";
            this.cmSetUSB.Size = new System.Drawing.Size(127, 22);
            this.cmSetUSB.Text = "USB";
            this.cmSetUSB.Click += new System.EventHandler(this.cmSetUSB_Click);
            // 
            // cmSetTCP
            // 
            this.cmSetTCP.Name = "cmSetTCP";
            this.cmSetTCP.Size = new System.Drawing.Size(127, 22);
            this.cmSetTCP.Text = "TCP/IP";
            this.cmSetTCP.Click += new System.EventHandler(this.cmSetTCP_Click);
            // 
            // dataServerToolStripMenuItem
            // 
            this.dataServerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDataServerSettings});
            this.dataServerToolStripMenuItem.Name = "dataServerToolStripMenuItem";
            this.dataServerToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.dataServerToolStripMenuItem.Text = "data server";
            // 
            // cmDataServerSettings
            // 
            this.cmDataServerSettings.Name = "cmDataServerSettings";
            this.cmDataServerSettings.Size = new System.Drawing.Size(123, 22);
            this.cmDataServerSettings.Text = "settings";
            this.cmDataServerSettings.Click += new System.EventHandler(this.cmDataServerSettings_Click);
            // 
            // timeZoneToolStripMenuItem
            // 
            this.timeZoneToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmSetLocalTime,
            this.cmSetUTC});
            this.timeZoneToolStripMenuItem.Name = "timeZoneToolStripMenuItem";
            this.timeZoneToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.timeZoneToolStripMenuItem.Text = "Time zone";
            // 
            // cmSetLocalTime
            // 
            this.cmSetLocalTime.Name = "cmSetLocalTime";
            this.cmSetLocalTime.Size = new System.Drawing.Size(129, 22);
            this.cmSetLocalTime.Text = "local time";
            this.cmSetLocalTime.Click += new System.EventHandler(this.cmSetLocalTime_Click);
            // 
            // cmSetUTC
            // 
            this.cmSetUTC.Checked = true;
            this.cmSetUTC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmSetUTC.Name = "cmSetUTC";
            this.cmSetUTC.Size = new System.Drawing.Size(129, 22);
            this.cmSetUTC.Text = "UTC";
            this.cmSetUTC.Click += new System.EventHandler(this.cmSetUTC_Click);
            // 
            // mnuService
            // 
            this.mnuService.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.errorLoggerToolStripMenuItem1,
            this.mnuUserRights});
            this.mnuService.Name = "mnuService";
            this.mnuService.Size = new System.Drawing.Size(54, 20);
            this.mnuService.Text = "Service";
            // 
            // errorLoggerToolStripMenuItem1
            // 
            this.errorLoggerToolStripMenuItem1.Name = "errorLoggerToolStripMenuItem1";
            this.errorLoggerToolStripMenuItem1.Size = new System.Drawing.Size(145, 22);
            this.errorLoggerToolStripMenuItem1.Text = "Error Logger";
            this.errorLoggerToolStripMenuItem1.Click += new System.EventHandler(this.cmErrorLogger_Click);
            // 
            // mnuUserRights
            // 
            this.mnuUserRights.Name = "mnuUserRights";
            this.mnuUserRights.Size = new System.Drawing.Size(145, 22);
            this.mnuUserRights.Text = "User Rights";
            this.mnuUserRights.Click += new System.EventHandler(this.cmUserRights_Click);
            // 
            // hilfeToolStripMenuItem
            // 
            this.hilfeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programminfoToolStripMenuItem,
            this.contentsToolStripMenuItem});
            this.hilfeToolStripMenuItem.Name = "hilfeToolStripMenuItem";
            this.hilfeToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.hilfeToolStripMenuItem.Text = "help";
            // 
            // programminfoToolStripMenuItem
            // 
            this.programminfoToolStripMenuItem.Name = "programminfoToolStripMenuItem";
            this.programminfoToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.programminfoToolStripMenuItem.Text = "program information";
            this.programminfoToolStripMenuItem.Click += new System.EventHandler(this.ProgramminfoToolStripMenuItemClick);
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.contentsToolStripMenuItem.Text = "contents";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // cvitimer1
            // 
            this.cvitimer1.Tick += new System.EventHandler(this.cvitimer1_Tick);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.Buttons;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.Location = new System.Drawing.Point(0, 24);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(925, 25);
            this.tabControl1.TabIndex = 8;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 49);
            this.treeView1.Name = "treeView1";
            this.treeView1.ParentForm = null;
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(279, 471);
            this.treeView1.TabIndex = 9;
            this.treeView1.Click += new System.EventHandler(this.treeView1_Click);
            this.treeView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView1_KeyDown);
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "NONE.ICO");
            this.imageList1.Images.SetKeyName(1, "IEC61850.ico");
            this.imageList1.Images.SetKeyName(2, "V600.ICO");
            this.imageList1.Images.SetKeyName(3, "A200R.ICO");
            this.imageList1.Images.SetKeyName(4, "Cam.ico");
            this.imageList1.Images.SetKeyName(5, "Aplus.ico");
            this.imageList1.Images.SetKeyName(6, "V604s.ICO");
            // 
            // statusStrip1
            // 
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progress,
            this.ProgressInfo,
            this.strDebug,
            this.toolStripStatusLabel1,
            this.interfaceStatus});
            this.statusStrip1.Location = new System.Drawing.Point(279, 498);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(646, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // progress
            // 
            this.progress.AutoSize = false;
            this.progress.BackColor = System.Drawing.Color.Red;
            this.progress.Closing = false;
            this.progress.EmptyColor = System.Drawing.Color.White;
            this.progress.EmptyTransparent = 255;
            this.progress.Info = null;
            this.progress.Max = 100D;
            this.progress.Min = 0D;
            this.progress.Name = "progress";
            this.progress.ProgressColor = System.Drawing.Color.LawnGreen;
            this.progress.ProgressTransparent = 255;
            this.progress.Running = true;
            this.progress.Size = new System.Drawing.Size(210, 17);
            this.progress.Text = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";
            this.progress.Value = 30D;
            // 
            // ProgressInfo
            // 
            this.ProgressInfo.Name = "ProgressInfo";
            this.ProgressInfo.Size = new System.Drawing.Size(27, 17);
            this.ProgressInfo.Text = "Info";
            // 
            // strDebug
            // 
            this.strDebug.Name = "strDebug";
            this.strDebug.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(295, 17);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.Text = "Status";
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripStatusLabel1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            // 
            // interfaceStatus
            // 
            this.interfaceStatus.DirectUpdate = false;
            this.interfaceStatus.Exception = null;
            this.interfaceStatus.Image = ((System.Drawing.Image)(resources.GetObject("interfaceStatus.Image")));
            this.interfaceStatus.ImageTransparentColor = System.Drawing.Color.White;
            this.interfaceStatus.Name = "interfaceStatus";
            this.interfaceStatus.OnStatus = RennoMex.CommonLib.StatusLabelEnum.Stopped;
            this.interfaceStatus.Size = new System.Drawing.Size(68, 17);
            this.interfaceStatus.Text = "Interface";
            this.interfaceStatus.ToolTipText = "ABCDEF";
            this.interfaceStatus.Click += new System.EventHandler(this.interfaceStatus_Click);
            // 
            // splitter1
            // 
            this.splitter1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.splitter1.Location = new System.Drawing.Point(279, 49);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(10, 449);
            this.splitter1.TabIndex = 12;
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cItem1ToolStripMenuItem,
            this.cItem2ToolStripMenuItem,
            this.cItem3ToolStripMenuItem,
            this.cItem4ToolStripMenuItem,
            this.cItem5ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(119, 114);
            // 
            // cItem1ToolStripMenuItem
            // 
            this.cItem1ToolStripMenuItem.Name = "cItem1ToolStripMenuItem";
            this.cItem1ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.cItem1ToolStripMenuItem.Text = "cItem1";
            // 
            // cItem2ToolStripMenuItem
            // 
            this.cItem2ToolStripMenuItem.Name = "cItem2ToolStripMenuItem";
            this.cItem2ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.cItem2ToolStripMenuItem.Text = "cItem2";
            // 
            // cItem3ToolStripMenuItem
            // 
            this.cItem3ToolStripMenuItem.Name = "cItem3ToolStripMenuItem";
            this.cItem3ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.cItem3ToolStripMenuItem.Text = "cItem3";
            // 
            // cItem4ToolStripMenuItem
            // 
            this.cItem4ToolStripMenuItem.Name = "cItem4ToolStripMenuItem";
            this.cItem4ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.cItem4ToolStripMenuItem.Text = "cItem4";
            // 
            // cItem5ToolStripMenuItem
            // 
            this.cItem5ToolStripMenuItem.Name = "cItem5ToolStripMenuItem";
            this.cItem5ToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.cItem5ToolStripMenuItem.Text = "cItem5";
            // 
            // cviEventHandler
            // 
            this.cviEventHandler.Enabled = true;
            this.cviEventHandler.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Watch
            // 
            this.Watch.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Watch.Location = new System.Drawing.Point(295, 55);
            this.Watch.Multiline = true;
            this.Watch.Name = "Watch";
            this.Watch.Size = new System.Drawing.Size(395, 245);
            this.Watch.TabIndex = 13;
            this.Watch.Visible = false;
            // 
            // timerUpdateDataBase
            // 
            this.timerUpdateDataBase.Tick += new System.EventHandler(this.timerUpdateDataBase_Tick);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackgroundImage = global::RennoMex.TellaRia.Properties.Resources.Kopf;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(925, 520);
            this.Controls.Add(this.Watch);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TellaRia";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainFormLoad);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.Controls.SetChildIndex(this.menuStrip1, 0);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.treeView1, 0);
            this.Controls.SetChildIndex(this.statusStrip1, 0);
            this.Controls.SetChildIndex(this.splitter1, 0);
            this.Controls.SetChildIndex(this.Watch, 0);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStripMenuItem programminfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hilfeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem programmBeendenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateiToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmWindowCascade;
        private System.Windows.Forms.ToolStripMenuItem cmWindowHorizontal;
        private System.Windows.Forms.ToolStripMenuItem cmWindowVertical;
        private System.Windows.Forms.Timer cvitimer1;
        private System.Windows.Forms.ToolStripMenuItem systemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmSearchDevices;
        private System.Windows.Forms.ToolStripMenuItem dataBaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmDbaseSettings;
        private System.Windows.Forms.ToolStripMenuItem cmDbaseSettingsEdit;
        private System.Windows.Forms.ToolStripMenuItem cmDbaseSettingsLoad;
        private System.Windows.Forms.ToolStripMenuItem cmDbaseSettingsSave;
        private System.Windows.Forms.ToolStripMenuItem analysisOfLoggerData;
        private System.Windows.Forms.ToolStripMenuItem cmReadAllLoggerData;
        private System.Windows.Forms.ToolStripMenuItem cmStartReadLogger;
        private System.Windows.Forms.ToolStripMenuItem cmStopreadLogger;
        private System.Windows.Forms.ToolStripMenuItem cmAddDevice;
        private System.Windows.Forms.ToolStripMenuItem cmAddnewCam;
        private System.Windows.Forms.ToolStripMenuItem cmNewSystem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.TabControl tabControl1;
        private RennoMex.CommonLib.ThreadTreeView treeView1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private RennoMex.CommonLib.ThreadToolStripProgressBar progress;
        private System.Windows.Forms.ToolStripStatusLabel ProgressInfo;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private RennoMex.Interface.InterfaceStatusToolStrip interfaceStatus;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ToolStripMenuItem cmWindowMaximize;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cmWindowCloseAll;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem cItem1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cItem2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cItem3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cItem4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cItem5ToolStripMenuItem;
        private System.Windows.Forms.Timer cviEventHandler;
        private System.Windows.Forms.ToolStripMenuItem cmDbaseManipulation;
        private System.Windows.Forms.ToolStripMenuItem cmDeleteDataBase;
        private System.Windows.Forms.ToolStripMenuItem cmAnalyzeSettings;
        private System.Windows.Forms.ToolStripMenuItem readSystemFromTheDatabaseToolStripMenuItem;
        private System.Windows.Forms.TextBox Watch;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripStatusLabel strDebug;
        private System.Windows.Forms.ToolStripMenuItem cmAddnewAplus;
        private System.Windows.Forms.Timer timerUpdateDataBase;
        private System.Windows.Forms.ToolStripMenuItem menuImportAplusFiles;
        private System.Windows.Forms.ToolStripMenuItem mnuService;
        private System.Windows.Forms.ToolStripMenuItem errorLoggerToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem optionenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmInterface;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem cmSetRS232;
        private System.Windows.Forms.ToolStripMenuItem cmSetUSB;
        private System.Windows.Forms.ToolStripMenuItem cmSetTCP;
        private System.Windows.Forms.ToolStripMenuItem dataServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmDataServerSettings;
        private System.Windows.Forms.ToolStripMenuItem timeZoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cmSetLocalTime;
        private System.Windows.Forms.ToolStripMenuItem cmSetUTC;
        private System.Windows.Forms.ToolStripMenuItem mnuUserRights;
    }
}
