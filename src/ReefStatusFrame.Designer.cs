namespace PelneRex.ReefStatus {
	partial class ReefStatusFrame {
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			if (disposing && commands != null) {
				commands.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.MenuStrip menuStrip1;
			System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
			System.Windows.Forms.ToolStripSeparator toolStripSeparator40;
			System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
			System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReefStatusFrame));
			this.graphsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.profiluxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fromAccessDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.comToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.thunderstormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.connectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.showAllSocketsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.remoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.errorLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.profiLuxControlIIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.arrangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cascadeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tileHorizontalToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tileVerticalToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.arrangeIconsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.statusText = new System.Windows.Forms.Label();
			this.dataLog = new System.Windows.Forms.ListView();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.connectionState = new System.Windows.Forms.ToolStripStatusLabel();
			this.connectionText = new System.Windows.Forms.ToolStripStatusLabel();
			this.lastUpdate = new System.Windows.Forms.ToolStripStatusLabel();
			this.errorText = new System.Windows.Forms.ToolStripStatusLabel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.treeView1 = new System.Windows.Forms.TreeListView();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.dataMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.statsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.graphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.allToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.weekToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.monthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.yearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.noneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.updateValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userDataMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addDataItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataTableLayout = new System.Windows.Forms.TableLayoutPanel();
			this.panel2 = new System.Windows.Forms.Panel();
			menuStrip1 = new System.Windows.Forms.MenuStrip();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			toolStripSeparator40 = new System.Windows.Forms.ToolStripSeparator();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			menuStrip1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.dataMenu.SuspendLayout();
			this.userDataMenu.SuspendLayout();
			this.dataTableLayout.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.graphsToolStripMenuItem,
            this.comToolStripMenuItem,
            this.connectionToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.helpToolStripMenuItem});
			menuStrip1.Location = new System.Drawing.Point(0, 0);
			menuStrip1.MdiWindowListItem = this.windowToolStripMenuItem;
			menuStrip1.Name = "menuStrip1";
			menuStrip1.Size = new System.Drawing.Size(787, 24);
			menuStrip1.TabIndex = 10;
			menuStrip1.Text = "menuStrip1";
			// 
			// graphsToolStripMenuItem
			// 
			this.graphsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadDataToolStripMenuItem,
            this.exportDataToolStripMenuItem,
            toolStripSeparator2,
            this.exitToolStripMenuItem});
			this.graphsToolStripMenuItem.Name = "graphsToolStripMenuItem";
			this.graphsToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
			this.graphsToolStripMenuItem.Text = "&File";
			// 
			// loadDataToolStripMenuItem
			// 
			this.loadDataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.profiluxToolStripMenuItem,
            this.fromAccessDatabaseToolStripMenuItem});
			this.loadDataToolStripMenuItem.Name = "loadDataToolStripMenuItem";
			this.loadDataToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
			this.loadDataToolStripMenuItem.Text = "Import Data";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
			this.fileToolStripMenuItem.Text = "From File...";
			this.fileToolStripMenuItem.Click += new System.EventHandler(this.LoadDataToolStripMenuItem_Click);
			// 
			// profiluxToolStripMenuItem
			// 
			this.profiluxToolStripMenuItem.Name = "profiluxToolStripMenuItem";
			this.profiluxToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
			this.profiluxToolStripMenuItem.Text = "From Profilux";
			this.profiluxToolStripMenuItem.Click += new System.EventHandler(this.ProfiluxToolStripMenuItem_Click);
			// 
			// fromAccessDatabaseToolStripMenuItem
			// 
			this.fromAccessDatabaseToolStripMenuItem.Name = "fromAccessDatabaseToolStripMenuItem";
			this.fromAccessDatabaseToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
			this.fromAccessDatabaseToolStripMenuItem.Text = "From Access Database...";
			this.fromAccessDatabaseToolStripMenuItem.Click += new System.EventHandler(this.FromAccessDatabaseToolStripMenuItem_Click);
			// 
			// exportDataToolStripMenuItem
			// 
			this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
			this.exportDataToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
			this.exportDataToolStripMenuItem.Text = "Export Data...";
			this.exportDataToolStripMenuItem.Click += new System.EventHandler(this.ExportDataToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new System.Drawing.Size(152, 6);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
			// 
			// comToolStripMenuItem
			// 
			this.comToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem,
            this.logToolStripMenuItem,
            this.thunderstormToolStripMenuItem});
			this.comToolStripMenuItem.Name = "comToolStripMenuItem";
			this.comToolStripMenuItem.Size = new System.Drawing.Size(71, 20);
			this.comToolStripMenuItem.Text = "&Commands";
			// 
			// refreshToolStripMenuItem
			// 
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			this.refreshToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
			this.refreshToolStripMenuItem.Text = "Refresh";
			this.refreshToolStripMenuItem.Click += new System.EventHandler(this.RefreshToolStripMenuItem_Click);
			// 
			// logToolStripMenuItem
			// 
			this.logToolStripMenuItem.Name = "logToolStripMenuItem";
			this.logToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
			this.logToolStripMenuItem.Text = "Log Now";
			this.logToolStripMenuItem.Click += new System.EventHandler(this.LogToolStripMenuItem_Click);
			// 
			// thunderstormToolStripMenuItem
			// 
			this.thunderstormToolStripMenuItem.Name = "thunderstormToolStripMenuItem";
			this.thunderstormToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
			this.thunderstormToolStripMenuItem.Text = "Thunderstorm...";
			this.thunderstormToolStripMenuItem.Click += new System.EventHandler(this.ThunderstormToolStripMenuItem_Click);
			// 
			// connectionToolStripMenuItem
			// 
			this.connectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem,
            this.toolStripSeparator4,
            this.showAllSocketsToolStripMenuItem,
            this.toolStripSeparator6,
            this.dataLogToolStripMenuItem,
            this.remoteToolStripMenuItem,
            this.errorLogToolStripMenuItem,
            this.toolStripSeparator5,
            this.profiLuxControlIIToolStripMenuItem,
            toolStripSeparator40,
            this.logSettingsToolStripMenuItem});
			this.connectionToolStripMenuItem.Name = "connectionToolStripMenuItem";
			this.connectionToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.connectionToolStripMenuItem.Text = "&Tools";
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.settingsToolStripMenuItem.Text = "Connect";
			this.settingsToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(179, 6);
			// 
			// showAllSocketsToolStripMenuItem
			// 
			this.showAllSocketsToolStripMenuItem.Name = "showAllSocketsToolStripMenuItem";
			this.showAllSocketsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.showAllSocketsToolStripMenuItem.Text = "Show All Sockets";
			this.showAllSocketsToolStripMenuItem.Click += new System.EventHandler(this.ShowAllSocketsToolStripMenuItem_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(179, 6);
			// 
			// remoteToolStripMenuItem
			// 
			this.remoteToolStripMenuItem.Name = "remoteToolStripMenuItem";
			this.remoteToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.remoteToolStripMenuItem.Text = "Remote";
			this.remoteToolStripMenuItem.Click += new System.EventHandler(this.RemoteToolStripMenuItem_Click);
			// 
			// dataLogToolStripMenuItem
			// 
			this.dataLogToolStripMenuItem.Name = "dataLogToolStripMenuItem";
			this.dataLogToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.dataLogToolStripMenuItem.Text = "Data Log";
			this.dataLogToolStripMenuItem.Click += new System.EventHandler(this.dataLogToolStripMenuItem_Click);
			// 
			// errorLogToolStripMenuItem
			// 
			this.errorLogToolStripMenuItem.Name = "errorLogToolStripMenuItem";
			this.errorLogToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.errorLogToolStripMenuItem.Text = "Error Log";
			this.errorLogToolStripMenuItem.Click += new System.EventHandler(this.ErrorLogToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(179, 6);
			// 
			// profiLuxControlIIToolStripMenuItem
			// 
			this.profiLuxControlIIToolStripMenuItem.Name = "profiLuxControlIIToolStripMenuItem";
			this.profiLuxControlIIToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.profiLuxControlIIToolStripMenuItem.Text = "ProfiLuxControl II...";
			this.profiLuxControlIIToolStripMenuItem.Click += new System.EventHandler(this.ProfiLuxControlIIToolStripMenuItem_Click);
			// 
			// toolStripSeparator40
			// 
			toolStripSeparator40.Name = "toolStripSeparator3";
			toolStripSeparator40.Size = new System.Drawing.Size(179, 6);
			// 
			// logSettingsToolStripMenuItem
			// 
			this.logSettingsToolStripMenuItem.Name = "logSettingsToolStripMenuItem";
			this.logSettingsToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
			this.logSettingsToolStripMenuItem.Text = "Options...";
			this.logSettingsToolStripMenuItem.Click += new System.EventHandler(this.OptionsToolStripMenuItem_Click);
			// 
			// windowToolStripMenuItem
			// 
			this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arrangeToolStripMenuItem,
            toolStripSeparator1});
			this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
			this.windowToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
			this.windowToolStripMenuItem.Text = "&Window";
			// 
			// arrangeToolStripMenuItem
			// 
			this.arrangeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cascadeToolStripMenuItem1,
            this.tileHorizontalToolStripMenuItem1,
            this.tileVerticalToolStripMenuItem1,
            this.arrangeIconsToolStripMenuItem1});
			this.arrangeToolStripMenuItem.Name = "arrangeToolStripMenuItem";
			this.arrangeToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
			this.arrangeToolStripMenuItem.Text = "Arrange";
			// 
			// cascadeToolStripMenuItem1
			// 
			this.cascadeToolStripMenuItem1.Name = "cascadeToolStripMenuItem1";
			this.cascadeToolStripMenuItem1.Size = new System.Drawing.Size(153, 22);
			this.cascadeToolStripMenuItem1.Text = "Cascade";
			this.cascadeToolStripMenuItem1.Click += new System.EventHandler(this.CascadeToolStripMenuItem1_Click);
			// 
			// tileHorizontalToolStripMenuItem1
			// 
			this.tileHorizontalToolStripMenuItem1.Name = "tileHorizontalToolStripMenuItem1";
			this.tileHorizontalToolStripMenuItem1.Size = new System.Drawing.Size(153, 22);
			this.tileHorizontalToolStripMenuItem1.Text = "Tile Horizontal";
			this.tileHorizontalToolStripMenuItem1.Click += new System.EventHandler(this.TileHorizontalToolStripMenuItem1_Click);
			// 
			// tileVerticalToolStripMenuItem1
			// 
			this.tileVerticalToolStripMenuItem1.Name = "tileVerticalToolStripMenuItem1";
			this.tileVerticalToolStripMenuItem1.Size = new System.Drawing.Size(153, 22);
			this.tileVerticalToolStripMenuItem1.Text = "Tile Vertical";
			this.tileVerticalToolStripMenuItem1.Click += new System.EventHandler(this.TileVerticalToolStripMenuItem1_Click);
			// 
			// arrangeIconsToolStripMenuItem1
			// 
			this.arrangeIconsToolStripMenuItem1.Name = "arrangeIconsToolStripMenuItem1";
			this.arrangeIconsToolStripMenuItem1.Size = new System.Drawing.Size(153, 22);
			this.arrangeIconsToolStripMenuItem1.Text = "Arrange Icons";
			this.arrangeIconsToolStripMenuItem1.Click += new System.EventHandler(this.ArrangeIconsToolStripMenuItem1_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new System.Drawing.Size(121, 6);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
			this.aboutToolStripMenuItem.Text = "About...";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.AutoSize = true;
			this.groupBox2.Controls.Add(this.statusText);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Location = new System.Drawing.Point(3, 3);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(236, 405);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Info";
			// 
			// statusText
			// 
			this.statusText.AutoSize = true;
			this.statusText.Location = new System.Drawing.Point(9, 16);
			this.statusText.Name = "statusText";
			this.statusText.Size = new System.Drawing.Size(61, 13);
			this.statusText.TabIndex = 0;
			this.statusText.Text = "Status Text";
			// 
			// dataLog
			// 
			this.dataLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataLog.FullRowSelect = true;
			this.dataLog.GridLines = true;
			this.dataLog.Location = new System.Drawing.Point(3, 3);
			this.dataLog.Name = "dataLog";
			this.dataLog.Size = new System.Drawing.Size(781, 134);
			this.dataLog.TabIndex = 7;
			this.dataLog.UseCompatibleStateImageBehavior = false;
			this.dataLog.View = System.Windows.Forms.View.Details;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionState,
            this.connectionText,
            this.lastUpdate,
            this.errorText});
			this.statusStrip1.Location = new System.Drawing.Point(0, 601);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(787, 22);
			this.statusStrip1.TabIndex = 8;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// connectionState
			// 
			this.connectionState.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.connectionState.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.connectionState.Name = "connectionState";
			this.connectionState.Size = new System.Drawing.Size(113, 17);
			this.connectionState.Text = "toolStripStatusLabel1";
			// 
			// connectionText
			// 
			this.connectionText.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.connectionText.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.connectionText.Name = "connectionText";
			this.connectionText.Size = new System.Drawing.Size(113, 17);
			this.connectionText.Text = "toolStripStatusLabel2";
			// 
			// lastUpdate
			// 
			this.lastUpdate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.lastUpdate.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.lastUpdate.Name = "lastUpdate";
			this.lastUpdate.Size = new System.Drawing.Size(113, 17);
			this.lastUpdate.Text = "toolStripStatusLabel3";
			// 
			// errorText
			// 
			this.errorText.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.errorText.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.errorText.ForeColor = System.Drawing.Color.Red;
			this.errorText.Name = "errorText";
			this.errorText.Size = new System.Drawing.Size(433, 17);
			this.errorText.Spring = true;
			this.errorText.Text = "errorText";
			this.errorText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Multiline = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(250, 437);
			this.tabControl1.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.treeView1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(242, 411);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Status";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// treeView1
			// 
			this.treeView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
			treeListViewItemCollectionComparer1.Column = 0;
			treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.None;
			this.treeView1.Comparer = treeListViewItemCollectionComparer1;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.treeView1.Location = new System.Drawing.Point(3, 3);
			this.treeView1.MultiSelect = false;
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(236, 405);
			this.treeView1.SmallImageList = this.imageList1;
			this.treeView1.Sorting = System.Windows.Forms.SortOrder.None;
			this.treeView1.TabIndex = 15;
			this.treeView1.UseCompatibleStateImageBehavior = false;
			this.treeView1.DoubleClick += new System.EventHandler(this.TreeView1_DoubleClick);
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView1_MouseDown);
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Name";
			this.columnHeader6.Width = 95;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Mode";
			this.columnHeader7.Width = 73;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Value";
			this.columnHeader8.Width = 46;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(10, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.groupBox2);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(242, 411);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Info";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// dataMenu
			// 
			this.dataMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statsToolStripMenuItem,
            this.dataPointsToolStripMenuItem,
            this.graphToolStripMenuItem,
            this.settingsToolStripMenuItem1,
            this.updateValueToolStripMenuItem,
            this.deleteToolStripMenuItem});
			this.dataMenu.Name = "dataMenu";
			this.dataMenu.Size = new System.Drawing.Size(141, 136);
			// 
			// statsToolStripMenuItem
			// 
			this.statsToolStripMenuItem.Name = "statsToolStripMenuItem";
			this.statsToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.statsToolStripMenuItem.Text = "Report";
			this.statsToolStripMenuItem.Click += new System.EventHandler(this.StatsToolStripMenuItem_Click);
			// 
			// dataPointsToolStripMenuItem
			// 
			this.dataPointsToolStripMenuItem.Name = "dataPointsToolStripMenuItem";
			this.dataPointsToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.dataPointsToolStripMenuItem.Text = "Data Points";
			this.dataPointsToolStripMenuItem.Click += new System.EventHandler(this.DataPointsToolStripMenuItem_Click);
			// 
			// graphToolStripMenuItem
			// 
			this.graphToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.allToolStripMenuItem,
            this.dayToolStripMenuItem,
            this.weekToolStripMenuItem,
            this.monthToolStripMenuItem,
            this.yearToolStripMenuItem,
            this.noneToolStripMenuItem});
			this.graphToolStripMenuItem.Name = "graphToolStripMenuItem";
			this.graphToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.graphToolStripMenuItem.Text = "Graph";
			// 
			// allToolStripMenuItem
			// 
			this.allToolStripMenuItem.Name = "allToolStripMenuItem";
			this.allToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.allToolStripMenuItem.Text = "All";
			this.allToolStripMenuItem.Click += new System.EventHandler(this.AllToolStripMenuItem_Click);
			// 
			// dayToolStripMenuItem
			// 
			this.dayToolStripMenuItem.Name = "dayToolStripMenuItem";
			this.dayToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.dayToolStripMenuItem.Text = "Day";
			this.dayToolStripMenuItem.Click += new System.EventHandler(this.DayToolStripMenuItem_Click);
			// 
			// weekToolStripMenuItem
			// 
			this.weekToolStripMenuItem.Name = "weekToolStripMenuItem";
			this.weekToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.weekToolStripMenuItem.Text = "Week";
			this.weekToolStripMenuItem.Click += new System.EventHandler(this.WeekToolStripMenuItem_Click);
			// 
			// monthToolStripMenuItem
			// 
			this.monthToolStripMenuItem.Name = "monthToolStripMenuItem";
			this.monthToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.monthToolStripMenuItem.Text = "Month";
			this.monthToolStripMenuItem.Click += new System.EventHandler(this.MonthToolStripMenuItem_Click);
			// 
			// yearToolStripMenuItem
			// 
			this.yearToolStripMenuItem.Name = "yearToolStripMenuItem";
			this.yearToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.yearToolStripMenuItem.Text = "Year";
			this.yearToolStripMenuItem.Click += new System.EventHandler(this.YearToolStripMenuItem_Click);
			// 
			// noneToolStripMenuItem
			// 
			this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
			this.noneToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.noneToolStripMenuItem.Text = "None";
			this.noneToolStripMenuItem.Click += new System.EventHandler(this.NoneToolStripMenuItem_Click);
			// 
			// settingsToolStripMenuItem1
			// 
			this.settingsToolStripMenuItem1.Name = "settingsToolStripMenuItem1";
			this.settingsToolStripMenuItem1.Size = new System.Drawing.Size(140, 22);
			this.settingsToolStripMenuItem1.Text = "Settings";
			this.settingsToolStripMenuItem1.Click += new System.EventHandler(this.SettingsToolStripMenuItem1_Click);
			// 
			// updateValueToolStripMenuItem
			// 
			this.updateValueToolStripMenuItem.Name = "updateValueToolStripMenuItem";
			this.updateValueToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.updateValueToolStripMenuItem.Text = "Update";
			this.updateValueToolStripMenuItem.Click += new System.EventHandler(this.UpdateValueToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
			// 
			// userDataMenu
			// 
			this.userDataMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDataItemToolStripMenuItem});
			this.userDataMenu.Name = "userDataMenu";
			this.userDataMenu.Size = new System.Drawing.Size(168, 26);
			// 
			// addDataItemToolStripMenuItem
			// 
			this.addDataItemToolStripMenuItem.Name = "addDataItemToolStripMenuItem";
			this.addDataItemToolStripMenuItem.Size = new System.Drawing.Size(167, 22);
			this.addDataItemToolStripMenuItem.Text = "Add Data Item...";
			this.addDataItemToolStripMenuItem.Click += new System.EventHandler(this.AddDataItemToolStripMenuItem_Click);
			// 
			// dataTableLayout
			// 
			this.dataTableLayout.ColumnCount = 1;
			this.dataTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.dataTableLayout.Controls.Add(this.dataLog, 0, 0);
			this.dataTableLayout.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dataTableLayout.Location = new System.Drawing.Point(0, 461);
			this.dataTableLayout.Name = "dataTableLayout";
			this.dataTableLayout.RowCount = 1;
			this.dataTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.dataTableLayout.Size = new System.Drawing.Size(787, 140);
			this.dataTableLayout.TabIndex = 17;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tabControl1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 24);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(250, 437);
			this.panel2.TabIndex = 18;
			// 
			// ReefStatusFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(787, 623);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.dataTableLayout);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.MainMenuStrip = menuStrip1;
			this.Name = "ReefStatusFrame";
			this.Text = "Reef Status";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReefStatusControl_FormClosing);
			menuStrip1.ResumeLayout(false);
			menuStrip1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.dataMenu.ResumeLayout(false);
			this.userDataMenu.ResumeLayout(false);
			this.dataTableLayout.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView dataLog;
		private System.Windows.Forms.Label statusText;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem remoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem errorLogToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem profiLuxControlIIToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem exportDataToolStripMenuItem;
		private ErrorLog errorLog;
		private CommandThread commands;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel connectionState;
		private System.Windows.Forms.ToolStripStatusLabel connectionText;
		private System.Windows.Forms.ToolStripStatusLabel lastUpdate;
		private System.Windows.Forms.ToolStripStatusLabel errorText;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem profiluxToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip dataMenu;
		private System.Windows.Forms.ToolStripMenuItem statsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataPointsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem graphToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem allToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dayToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem weekToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem monthToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem yearToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem noneToolStripMenuItem;
		private WebInterface webServer;
		private System.Windows.Forms.TreeListView treeView1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ToolStripMenuItem graphsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadDataToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem comToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem thunderstormToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem connectionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem logSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem arrangeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cascadeToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem tileHorizontalToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem tileVerticalToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem arrangeIconsToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.Timer timerDisplayText = new System.Windows.Forms.Timer();
		private System.Windows.Forms.Timer timerLog = new System.Windows.Forms.Timer();
		private bool inAlarm;
		private System.Collections.Generic.Dictionary<string, GraphForm> graphs = new System.Collections.Generic.Dictionary<string, GraphForm>();
		private Remote remote = new Remote();
		private System.Windows.Forms.Timer timerStorm = new System.Windows.Forms.Timer();
		private bool calculatedTodaysStorm;
		private System.Random generator = new System.Random((int)System.DateTime.Now.Ticks);
		private System.DateTime nextStorm;
		private bool nextStormCalculated;
		private System.Windows.Forms.ToolStripMenuItem showAllSocketsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private ReefStatusItem selectedItem;
		private System.Windows.Forms.ContextMenuStrip userDataMenu;
		private System.Windows.Forms.ToolStripMenuItem addDataItemToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem updateValueToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fromAccessDatabaseToolStripMenuItem;
		private System.Collections.Generic.Dictionary<string, DataPointsView> dataPiontViews = new System.Collections.Generic.Dictionary<string, DataPointsView>();
		private System.Collections.Generic.Dictionary<string, Report> reportViews= new System.Collections.Generic.Dictionary<string, Report>();
		private System.Windows.Forms.TableLayoutPanel dataTableLayout;
		private System.Windows.Forms.ToolStripMenuItem dataLogToolStripMenuItem;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TreeListViewItem probeItem;
		private System.Windows.Forms.TreeListViewItem levelSensorItem;
		private System.Windows.Forms.TreeListViewItem sportItem;
		private System.Windows.Forms.TreeListViewItem lportItem;
		private System.Windows.Forms.TreeListViewItem userItem;
	}
}
