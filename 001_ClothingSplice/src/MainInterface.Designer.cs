namespace ClothingSplice
{
    partial class MainInterface
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainInterface));
            this.Choose_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ResourceTreeView = new System.Windows.Forms.TreeView();
            this.Work_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.LPicBoxContainer = new System.Windows.Forms.SplitContainer();
            this.LWorkPictureBox = new System.Windows.Forms.PictureBox();
            this.LPicBoxTool = new System.Windows.Forms.ToolStrip();
            this.MoveFirstPage = new System.Windows.Forms.ToolStripButton();
            this.MovePreviousPage = new System.Windows.Forms.ToolStripButton();
            this.PositionPage = new System.Windows.Forms.ToolStripTextBox();
            this.TotalPage = new System.Windows.Forms.ToolStripTextBox();
            this.MoveNextPage = new System.Windows.Forms.ToolStripButton();
            this.MoveLastPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.EveryPageShowNum = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel8 = new System.Windows.Forms.ToolStripLabel();
            this.GotoPage = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel9 = new System.Windows.Forms.ToolStripLabel();
            this.RToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.RWorkPictureBox = new System.Windows.Forms.PictureBox();
            this.RButtonMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.复制ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.粘贴ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.翻转ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.水平翻转ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.垂直翻转ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RotateFreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.置于顶层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.置于底层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.上移一层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.下移一层ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MergeLayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PictureToolStrip = new System.Windows.Forms.ToolStrip();
            this.SaveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.移动ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.垂直翻转ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.水平翻转ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.删除ToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.UndoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ReDoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.PaintBucketToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.TextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PictureToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripEraseButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripLineButton = new System.Windows.Forms.ToolStripButton();
            this.FillParamsStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.FillTypeToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.FillSourceToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.PaintBucketToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.ToleranceTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.MaterialTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel12 = new System.Windows.Forms.ToolStripLabel();
            this.AlphaTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.EraseStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel11 = new System.Windows.Forms.ToolStripLabel();
            this.ErasetoolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.TextParamsStrip = new System.Windows.Forms.ToolStrip();
            this.TextParamsStripButton = new System.Windows.Forms.ToolStripButton();
            this.DrawtoolStrip = new System.Windows.Forms.ToolStrip();
            this.StraighttoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DashtoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.CurvetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel10 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBox1 = new System.Windows.Forms.ToolStripComboBox();
            this.PaintBucketColorDialog = new System.Windows.Forms.ColorDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            ((System.ComponentModel.ISupportInitialize)(this.Choose_SplitContainer)).BeginInit();
            this.Choose_SplitContainer.Panel1.SuspendLayout();
            this.Choose_SplitContainer.Panel2.SuspendLayout();
            this.Choose_SplitContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Work_SplitContainer)).BeginInit();
            this.Work_SplitContainer.Panel1.SuspendLayout();
            this.Work_SplitContainer.Panel2.SuspendLayout();
            this.Work_SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LPicBoxContainer)).BeginInit();
            this.LPicBoxContainer.Panel1.SuspendLayout();
            this.LPicBoxContainer.Panel2.SuspendLayout();
            this.LPicBoxContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LWorkPictureBox)).BeginInit();
            this.LPicBoxTool.SuspendLayout();
            this.RToolStripContainer.ContentPanel.SuspendLayout();
            this.RToolStripContainer.LeftToolStripPanel.SuspendLayout();
            this.RToolStripContainer.TopToolStripPanel.SuspendLayout();
            this.RToolStripContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RWorkPictureBox)).BeginInit();
            this.RButtonMenuStrip.SuspendLayout();
            this.PictureToolStrip.SuspendLayout();
            this.FillParamsStrip.SuspendLayout();
            this.EraseStrip.SuspendLayout();
            this.TextParamsStrip.SuspendLayout();
            this.DrawtoolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // Choose_SplitContainer
            // 
            this.Choose_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Choose_SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.Choose_SplitContainer.Name = "Choose_SplitContainer";
            this.Choose_SplitContainer.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.Choose_SplitContainer.Panel2.Controls.Add(this.Work_SplitContainer);
            this.Choose_SplitContainer.Size = new System.Drawing.Size(1025, 531);
            this.Choose_SplitContainer.SplitterDistance = 192;
            this.Choose_SplitContainer.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.ResourceTreeView, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(192, 531);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // ResourceTreeView
            // 
            this.ResourceTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResourceTreeView.Location = new System.Drawing.Point(3, 3);
            this.ResourceTreeView.Name = "ResourceTreeView";
            this.ResourceTreeView.Size = new System.Drawing.Size(186, 525);
            this.ResourceTreeView.TabIndex = 0;
            this.ResourceTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ResourceTreeView_NodeMouseClick);
            // 
            // Work_SplitContainer
            // 
            this.Work_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Work_SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.Work_SplitContainer.Name = "Work_SplitContainer";
            this.Work_SplitContainer.Panel1.BackColor = System.Drawing.Color.DarkGray;
            this.Work_SplitContainer.Panel1.Controls.Add(this.LPicBoxContainer);
            this.Work_SplitContainer.Panel2.AutoScroll = true;
            this.Work_SplitContainer.Panel2.BackColor = System.Drawing.Color.Gray;
            this.Work_SplitContainer.Panel2.Controls.Add(this.RToolStripContainer);
            this.Work_SplitContainer.Size = new System.Drawing.Size(829, 531);
            this.Work_SplitContainer.SplitterDistance = 180;
            this.Work_SplitContainer.TabIndex = 0;
            // 
            // LPicBoxContainer
            // 
            this.LPicBoxContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LPicBoxContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.LPicBoxContainer.Location = new System.Drawing.Point(0, 0);
            this.LPicBoxContainer.Name = "LPicBoxContainer";
            this.LPicBoxContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LPicBoxContainer.Panel1.AutoScroll = true;
            this.LPicBoxContainer.Panel1.AutoScrollMargin = new System.Drawing.Size(10, 0);
            this.LPicBoxContainer.Panel1.BackColor = System.Drawing.Color.White;
            this.LPicBoxContainer.Panel1.Controls.Add(this.LWorkPictureBox);
            this.LPicBoxContainer.Panel1.ClientSizeChanged += new System.EventHandler(this.LPicBoxContainer_Panel1_ClientSizeChanged);
            this.LPicBoxContainer.Panel2.BackColor = System.Drawing.Color.White;
            this.LPicBoxContainer.Panel2.Controls.Add(this.LPicBoxTool);
            this.LPicBoxContainer.Size = new System.Drawing.Size(180, 531);
            this.LPicBoxContainer.SplitterDistance = 500;
            this.LPicBoxContainer.TabIndex = 1;
            // 
            // LWorkPictureBox
            // 
            this.LWorkPictureBox.BackColor = System.Drawing.Color.White;
            this.LWorkPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LWorkPictureBox.Location = new System.Drawing.Point(0, 0);
            this.LWorkPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.LWorkPictureBox.Name = "LWorkPictureBox";
            this.LWorkPictureBox.Size = new System.Drawing.Size(166, 500);
            this.LWorkPictureBox.TabIndex = 0;
            this.LWorkPictureBox.TabStop = false;
            this.LWorkPictureBox.ClientSizeChanged += new System.EventHandler(this.LWorkPicBox_ClientSizeChanged);
            this.LWorkPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LWorkPictureBox_DoubleClick);
            this.LWorkPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LWorkPictureBox_MouseDown);
            this.LWorkPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LWorkPictureBox_MouseMove);
            this.LWorkPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LWorkPictureBox_MouseUp);
            // 
            // LPicBoxTool
            // 
            this.LPicBoxTool.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MoveFirstPage,
            this.MovePreviousPage,
            this.PositionPage,
            this.TotalPage,
            this.MoveNextPage,
            this.MoveLastPage,
            this.toolStripLabel6,
            this.EveryPageShowNum,
            this.toolStripLabel7,
            this.toolStripLabel8,
            this.GotoPage,
            this.toolStripLabel9});
            this.LPicBoxTool.Location = new System.Drawing.Point(0, 0);
            this.LPicBoxTool.Name = "LPicBoxTool";
            this.LPicBoxTool.Size = new System.Drawing.Size(180, 25);
            this.LPicBoxTool.TabIndex = 0;
            this.LPicBoxTool.Text = "页";
            // 
            // MoveFirstPage
            // 
            this.MoveFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveFirstPage.Image = global::ClothingSplice.Properties.Resources.DataContainer_MoveFirstHS;
            this.MoveFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveFirstPage.Name = "MoveFirstPage";
            this.MoveFirstPage.Size = new System.Drawing.Size(23, 22);
            this.MoveFirstPage.Text = "首页";
            this.MoveFirstPage.Click += new System.EventHandler(this.MoveFirstPage_Click);
            // 
            // MovePreviousPage
            // 
            this.MovePreviousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MovePreviousPage.Image = global::ClothingSplice.Properties.Resources.DataContainer_MovePreviousHS;
            this.MovePreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MovePreviousPage.Name = "MovePreviousPage";
            this.MovePreviousPage.Size = new System.Drawing.Size(23, 22);
            this.MovePreviousPage.Text = "前一页";
            this.MovePreviousPage.Click += new System.EventHandler(this.MovePreviousPage_Click);
            // 
            // PositionPage
            // 
            this.PositionPage.Name = "PositionPage";
            this.PositionPage.ReadOnly = true;
            this.PositionPage.Size = new System.Drawing.Size(40, 25);
            // 
            // TotalPage
            // 
            this.TotalPage.Name = "TotalPage";
            this.TotalPage.ReadOnly = true;
            this.TotalPage.Size = new System.Drawing.Size(40, 25);
            // 
            // MoveNextPage
            // 
            this.MoveNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveNextPage.Image = global::ClothingSplice.Properties.Resources.DataContainer_MoveNextHS;
            this.MoveNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveNextPage.Name = "MoveNextPage";
            this.MoveNextPage.Size = new System.Drawing.Size(23, 22);
            this.MoveNextPage.Text = "下一页";
            this.MoveNextPage.Click += new System.EventHandler(this.MoveNextPage_Click);
            // 
            // MoveLastPage
            // 
            this.MoveLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveLastPage.Image = global::ClothingSplice.Properties.Resources.DataContainer_MoveLastHS;
            this.MoveLastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveLastPage.Name = "MoveLastPage";
            this.MoveLastPage.Size = new System.Drawing.Size(23, 20);
            this.MoveLastPage.Text = "尾页";
            this.MoveLastPage.Click += new System.EventHandler(this.MoveLastPage_Click);
            // 
            // toolStripLabel6
            // 
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Size = new System.Drawing.Size(32, 17);
            this.toolStripLabel6.Text = "每页";
            // 
            // EveryPageShowNum
            // 
            this.EveryPageShowNum.Name = "EveryPageShowNum";
            this.EveryPageShowNum.Size = new System.Drawing.Size(30, 23);
            this.EveryPageShowNum.Text = "10";
            this.EveryPageShowNum.TextChanged += new System.EventHandler(this.EveryPageShowNum_TextChanged);
            // 
            // toolStripLabel7
            // 
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Size = new System.Drawing.Size(20, 17);
            this.toolStripLabel7.Text = "张";
            // 
            // toolStripLabel8
            // 
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Size = new System.Drawing.Size(32, 17);
            this.toolStripLabel8.Text = "跳转";
            // 
            // GotoPage
            // 
            this.GotoPage.Name = "GotoPage";
            this.GotoPage.Size = new System.Drawing.Size(30, 23);
            this.GotoPage.Text = "1";
            this.GotoPage.TextChanged += new System.EventHandler(this.GotoPage_TextChanged);
            // 
            // toolStripLabel9
            // 
            this.toolStripLabel9.Name = "toolStripLabel9";
            this.toolStripLabel9.Size = new System.Drawing.Size(20, 17);
            this.toolStripLabel9.Text = "页";
            // 
            // RToolStripContainer
            // 
            this.RToolStripContainer.BottomToolStripPanelVisible = false;
            this.RToolStripContainer.ContentPanel.Controls.Add(this.RWorkPictureBox);
            this.RToolStripContainer.ContentPanel.Size = new System.Drawing.Size(621, 506);
            this.RToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RToolStripContainer.LeftToolStripPanel.BackColor = System.Drawing.Color.NavajoWhite;
            this.RToolStripContainer.LeftToolStripPanel.Controls.Add(this.PictureToolStrip);
            this.RToolStripContainer.LeftToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.RToolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.RToolStripContainer.Name = "RToolStripContainer";
            this.RToolStripContainer.RightToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.RToolStripContainer.Size = new System.Drawing.Size(645, 531);
            this.RToolStripContainer.TabIndex = 1;
            this.RToolStripContainer.Text = "toolStripContainer1";
            this.RToolStripContainer.TopToolStripPanel.AutoSize = false;
            this.RToolStripContainer.TopToolStripPanel.BackColor = System.Drawing.Color.NavajoWhite;
            this.RToolStripContainer.TopToolStripPanel.Controls.Add(this.EraseStrip);
            this.RToolStripContainer.TopToolStripPanel.Controls.Add(this.TextParamsStrip);
            this.RToolStripContainer.TopToolStripPanel.Controls.Add(this.FillParamsStrip);
            this.RToolStripContainer.TopToolStripPanel.Controls.Add(this.DrawtoolStrip);
            this.RToolStripContainer.TopToolStripPanel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // RWorkPictureBox
            // 
            this.RWorkPictureBox.BackColor = System.Drawing.Color.White;
            this.RWorkPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RWorkPictureBox.ContextMenuStrip = this.RButtonMenuStrip;
            this.RWorkPictureBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.RWorkPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RWorkPictureBox.Location = new System.Drawing.Point(0, 0);
            this.RWorkPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.RWorkPictureBox.Name = "RWorkPictureBox";
            this.RWorkPictureBox.Size = new System.Drawing.Size(621, 506);
            this.RWorkPictureBox.TabIndex = 0;
            this.RWorkPictureBox.TabStop = false;
            this.RWorkPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.RWorkPictureBox_Paint);
            this.RWorkPictureBox.DoubleClick += new System.EventHandler(this.RWorkPictureBox_DoubleClick);
            this.RWorkPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RWorkPictureBox_MouseDown);
            this.RWorkPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RWorkPictureBox_MouseMove);
            this.RWorkPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RWorkPictureBox_MouseUp);
            // 
            // RButtonMenuStrip
            // 
            this.RButtonMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.复制ToolStripMenuItem,
            this.粘贴ToolStripMenuItem,
            this.删除ToolStripMenuItem,
            this.翻转ToolStripMenuItem,
            this.置于顶层ToolStripMenuItem,
            this.置于底层ToolStripMenuItem,
            this.上移一层ToolStripMenuItem,
            this.下移一层ToolStripMenuItem,
            this.MergeLayerToolStripMenuItem});
            this.RButtonMenuStrip.Name = "contextMenuStrip1";
            this.RButtonMenuStrip.Size = new System.Drawing.Size(125, 202);
            this.RButtonMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.RButtonMenuStrip_Opening);
            // 
            // 复制ToolStripMenuItem
            // 
            this.复制ToolStripMenuItem.Name = "复制ToolStripMenuItem";
            this.复制ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.复制ToolStripMenuItem.Text = "复制";
            this.复制ToolStripMenuItem.Click += new System.EventHandler(this.复制ToolStripMenuItem_Click);
            // 
            // 粘贴ToolStripMenuItem
            // 
            this.粘贴ToolStripMenuItem.Name = "粘贴ToolStripMenuItem";
            this.粘贴ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.粘贴ToolStripMenuItem.Text = "粘贴";
            this.粘贴ToolStripMenuItem.Click += new System.EventHandler(this.粘贴ToolStripMenuItem_Click);
            // 
            // 删除ToolStripMenuItem
            // 
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.删除ToolStripMenuItem.Text = "删除";
            this.删除ToolStripMenuItem.Click += new System.EventHandler(this.删除ToolStripMenuItem_Click);
            // 
            // 翻转ToolStripMenuItem
            // 
            this.翻转ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.水平翻转ToolStripMenuItem,
            this.垂直翻转ToolStripMenuItem,
            this.RotateFreeToolStripMenuItem,
            this.ScaleToolStripMenuItem});
            this.翻转ToolStripMenuItem.Name = "翻转ToolStripMenuItem";
            this.翻转ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.翻转ToolStripMenuItem.Text = "编辑";
            // 
            // 水平翻转ToolStripMenuItem
            // 
            this.水平翻转ToolStripMenuItem.Name = "水平翻转ToolStripMenuItem";
            this.水平翻转ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.水平翻转ToolStripMenuItem.Text = "水平翻转";
            this.水平翻转ToolStripMenuItem.Click += new System.EventHandler(this.水平翻转ToolStripMenuItem_Click);
            // 
            // 垂直翻转ToolStripMenuItem
            // 
            this.垂直翻转ToolStripMenuItem.Name = "垂直翻转ToolStripMenuItem";
            this.垂直翻转ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.垂直翻转ToolStripMenuItem.Text = "垂直翻转";
            this.垂直翻转ToolStripMenuItem.Click += new System.EventHandler(this.垂直翻转ToolStripMenuItem_Click);
            // 
            // RotateFreeToolStripMenuItem
            // 
            this.RotateFreeToolStripMenuItem.Name = "RotateFreeToolStripMenuItem";
            this.RotateFreeToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.RotateFreeToolStripMenuItem.Text = "旋转";
            this.RotateFreeToolStripMenuItem.Click += new System.EventHandler(this.RotateFreeToolStripMenuItem_Click);
            // 
            // ScaleToolStripMenuItem
            // 
            this.ScaleToolStripMenuItem.Name = "ScaleToolStripMenuItem";
            this.ScaleToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.ScaleToolStripMenuItem.Text = "缩放";
            this.ScaleToolStripMenuItem.Click += new System.EventHandler(this.ScaleToolStripMenuItem_Click);
            // 
            // 置于顶层ToolStripMenuItem
            // 
            this.置于顶层ToolStripMenuItem.Name = "置于顶层ToolStripMenuItem";
            this.置于顶层ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.置于顶层ToolStripMenuItem.Text = "置于顶层";
            this.置于顶层ToolStripMenuItem.Click += new System.EventHandler(this.置于顶层ToolStripMenuItem_Click);
            // 
            // 置于底层ToolStripMenuItem
            // 
            this.置于底层ToolStripMenuItem.Name = "置于底层ToolStripMenuItem";
            this.置于底层ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.置于底层ToolStripMenuItem.Text = "置于底层";
            this.置于底层ToolStripMenuItem.Click += new System.EventHandler(this.置于底层ToolStripMenuItem_Click);
            // 
            // 上移一层ToolStripMenuItem
            // 
            this.上移一层ToolStripMenuItem.Name = "上移一层ToolStripMenuItem";
            this.上移一层ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.上移一层ToolStripMenuItem.Text = "上移一层";
            this.上移一层ToolStripMenuItem.Click += new System.EventHandler(this.上移一层ToolStripMenuItem_Click);
            // 
            // 下移一层ToolStripMenuItem
            // 
            this.下移一层ToolStripMenuItem.Name = "下移一层ToolStripMenuItem";
            this.下移一层ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.下移一层ToolStripMenuItem.Text = "下移一层";
            this.下移一层ToolStripMenuItem.Click += new System.EventHandler(this.下移一层ToolStripMenuItem_Click);
            // 
            // MergeLayerToolStripMenuItem
            // 
            this.MergeLayerToolStripMenuItem.Name = "MergeLayerToolStripMenuItem";
            this.MergeLayerToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.MergeLayerToolStripMenuItem.Text = "合并图层";
            this.MergeLayerToolStripMenuItem.Visible = false;
            this.MergeLayerToolStripMenuItem.Click += new System.EventHandler(this.MergeLayerToolStripMenuItem_Click);
            // 
            // PictureToolStrip
            // 
            this.PictureToolStrip.AllowItemReorder = true;
            this.PictureToolStrip.BackColor = System.Drawing.Color.NavajoWhite;
            this.PictureToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.PictureToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SaveToolStripButton,
            this.移动ToolStripButton,
            this.垂直翻转ToolStripButton,
            this.水平翻转ToolStripButton,
            this.删除ToolStripButton,
            this.UndoToolStripButton,
            this.ReDoToolStripButton,
            this.toolStripSeparator3,
            this.PaintBucketToolStripButton,
            this.toolStripSeparator1,
            this.TextToolStripButton,
            this.PictureToolStripButton,
            this.toolStripEraseButton,
            this.toolStripLineButton});
            this.PictureToolStrip.Location = new System.Drawing.Point(0, 3);
            this.PictureToolStrip.Name = "PictureToolStrip";
            this.PictureToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.PictureToolStrip.Size = new System.Drawing.Size(24, 299);
            this.PictureToolStrip.TabIndex = 1;
            this.PictureToolStrip.Text = "工具栏";
            this.PictureToolStrip.Click += new System.EventHandler(this.PictureToolStrip_Click);
            // 
            // SaveToolStripButton
            // 
            this.SaveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveToolStripButton.Image")));
            this.SaveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveToolStripButton.Name = "SaveToolStripButton";
            this.SaveToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.SaveToolStripButton.Text = "保存";
            this.SaveToolStripButton.Click += new System.EventHandler(this.SaveToolStripButton_Click);
            // 
            // 移动ToolStripButton
            // 
            this.移动ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.移动ToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("移动ToolStripButton.Image")));
            this.移动ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.移动ToolStripButton.Name = "移动ToolStripButton";
            this.移动ToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.移动ToolStripButton.Text = "移动";
            this.移动ToolStripButton.Click += new System.EventHandler(this.移动ToolStripButton_Click);
            // 
            // 垂直翻转ToolStripButton
            // 
            this.垂直翻转ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.垂直翻转ToolStripButton.Image = global::ClothingSplice.Properties.Resources.垂直翻转;
            this.垂直翻转ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.垂直翻转ToolStripButton.Name = "垂直翻转ToolStripButton";
            this.垂直翻转ToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.垂直翻转ToolStripButton.Text = "垂直翻转";
            this.垂直翻转ToolStripButton.Click += new System.EventHandler(this.垂直翻转ToolStripButton_Click);
            // 
            // 水平翻转ToolStripButton
            // 
            this.水平翻转ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.水平翻转ToolStripButton.Image = global::ClothingSplice.Properties.Resources.水平翻转;
            this.水平翻转ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.水平翻转ToolStripButton.Name = "水平翻转ToolStripButton";
            this.水平翻转ToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.水平翻转ToolStripButton.Text = "水平翻转";
            this.水平翻转ToolStripButton.Click += new System.EventHandler(this.水平翻转ToolStripButton_Click);
            // 
            // 删除ToolStripButton
            // 
            this.删除ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.删除ToolStripButton.Image = global::ClothingSplice.Properties.Resources.删除;
            this.删除ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.删除ToolStripButton.Name = "删除ToolStripButton";
            this.删除ToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.删除ToolStripButton.Text = "删除";
            this.删除ToolStripButton.Click += new System.EventHandler(this.删除ToolStripButton_Click);
            // 
            // UndoToolStripButton
            // 
            this.UndoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.UndoToolStripButton.Enabled = false;
            this.UndoToolStripButton.Image = global::ClothingSplice.Properties.Resources.撤销;
            this.UndoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.UndoToolStripButton.Name = "UndoToolStripButton";
            this.UndoToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.UndoToolStripButton.Text = " 撤销";
            this.UndoToolStripButton.Click += new System.EventHandler(this.UndoToolStripButton_Click);
            // 
            // ReDoToolStripButton
            // 
            this.ReDoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ReDoToolStripButton.Enabled = false;
            this.ReDoToolStripButton.Image = global::ClothingSplice.Properties.Resources.重做;
            this.ReDoToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ReDoToolStripButton.Name = "ReDoToolStripButton";
            this.ReDoToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.ReDoToolStripButton.Text = "重做";
            this.ReDoToolStripButton.Click += new System.EventHandler(this.ReDoToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(22, 6);
            // 
            // PaintBucketToolStripButton
            // 
            this.PaintBucketToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PaintBucketToolStripButton.Image = global::ClothingSplice.Properties.Resources.油漆桶;
            this.PaintBucketToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PaintBucketToolStripButton.Name = "PaintBucketToolStripButton";
            this.PaintBucketToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.PaintBucketToolStripButton.Text = "油漆桶";
            this.PaintBucketToolStripButton.Click += new System.EventHandler(this.PaintBucketToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(22, 6);
            // 
            // TextToolStripButton
            // 
            this.TextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TextToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("TextToolStripButton.Image")));
            this.TextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TextToolStripButton.Name = "TextToolStripButton";
            this.TextToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.TextToolStripButton.Text = "文字";
            this.TextToolStripButton.Click += new System.EventHandler(this.TextToolStripButton_Click);
            // 
            // PictureToolStripButton
            // 
            this.PictureToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PictureToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PictureToolStripButton.Image")));
            this.PictureToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PictureToolStripButton.Name = "PictureToolStripButton";
            this.PictureToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.PictureToolStripButton.Text = "图片";
            this.PictureToolStripButton.Click += new System.EventHandler(this.PictureToolStripButton_Click);
            // 
            // toolStripEraseButton
            // 
            this.toolStripEraseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripEraseButton.Image = global::ClothingSplice.Properties.Resources.橡皮擦;
            this.toolStripEraseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripEraseButton.Name = "toolStripEraseButton";
            this.toolStripEraseButton.Size = new System.Drawing.Size(22, 20);
            this.toolStripEraseButton.Text = "橡皮擦";
            this.toolStripEraseButton.Click += new System.EventHandler(this.toolStripEraseButton_Click);
            // 
            // toolStripLineButton
            // 
            this.toolStripLineButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLineButton.Image = global::ClothingSplice.Properties.Resources.自绘图形;
            this.toolStripLineButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripLineButton.Name = "toolStripLineButton";
            this.toolStripLineButton.Size = new System.Drawing.Size(22, 20);
            this.toolStripLineButton.Text = "绘制线";
            this.toolStripLineButton.Click += new System.EventHandler(this.toolStripLineButton_Click);
            // 
            // FillParamsStrip
            // 
            this.FillParamsStrip.BackColor = System.Drawing.Color.NavajoWhite;
            this.FillParamsStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.FillParamsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.FillTypeToolStripComboBox,
            this.FillSourceToolStripComboBox,
            this.toolStripSeparator5,
            this.toolStripLabel3,
            this.PaintBucketToolStripLabel,
            this.toolStripSeparator4,
            this.toolStripSeparator6,
            this.toolStripLabel4,
            this.ToleranceTextBox,
            this.toolStripSeparator7,
            this.toolStripLabel5,
            this.MaterialTextBox,
            this.toolStripLabel12,
            this.AlphaTextBox});
            this.FillParamsStrip.Location = new System.Drawing.Point(3, 0);
            this.FillParamsStrip.Name = "FillParamsStrip";
            this.FillParamsStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.FillParamsStrip.Size = new System.Drawing.Size(595, 25);
            this.FillParamsStrip.TabIndex = 1;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.BackColor = System.Drawing.Color.FloralWhite;
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(84, 22);
            this.toolStripButton1.Text = "清空纹理列表";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(59, 22);
            this.toolStripLabel2.Text = "填充方式:";
            // 
            // FillTypeToolStripComboBox
            // 
            this.FillTypeToolStripComboBox.AutoSize = false;
            this.FillTypeToolStripComboBox.Items.AddRange(new object[] {
            "颜色",
            "纹理"});
            this.FillTypeToolStripComboBox.Name = "FillTypeToolStripComboBox";
            this.FillTypeToolStripComboBox.Size = new System.Drawing.Size(48, 25);
            this.FillTypeToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.FillTypeToolStripComboBox_SelectedIndexChanged);
            // 
            // FillSourceToolStripComboBox: fill from the layer as shown, or from its source image
            // 
            this.FillSourceToolStripComboBox.AutoSize = false;
            this.FillSourceToolStripComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FillSourceToolStripComboBox.Items.AddRange(new object[] {
            "图层",
            "原图"});
            this.FillSourceToolStripComboBox.Name = "FillSourceToolStripComboBox";
            this.FillSourceToolStripComboBox.Size = new System.Drawing.Size(48, 25);
            this.FillSourceToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.FillSourceToolStripComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(0, 22);
            // 
            // PaintBucketToolStripLabel
            // 
            this.PaintBucketToolStripLabel.ActiveLinkColor = System.Drawing.Color.White;
            this.PaintBucketToolStripLabel.AutoSize = false;
            this.PaintBucketToolStripLabel.BackColor = System.Drawing.Color.White;
            this.PaintBucketToolStripLabel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PaintBucketToolStripLabel.Name = "PaintBucketToolStripLabel";
            this.PaintBucketToolStripLabel.Size = new System.Drawing.Size(25, 22);
            this.PaintBucketToolStripLabel.Click += new System.EventHandler(this.PaintBucketToolStripLabel_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(100, 22);
            this.toolStripLabel4.Text = "容差(0-255像素):";
            // 
            // ToleranceTextBox
            // 
            this.ToleranceTextBox.ForeColor = System.Drawing.Color.Black;
            this.ToleranceTextBox.Name = "ToleranceTextBox";
            this.ToleranceTextBox.Size = new System.Drawing.Size(25, 25);
            this.ToleranceTextBox.Text = "20";
            this.ToleranceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToleranceTextBox_KeyPress);
            this.ToleranceTextBox.TextChanged += new System.EventHandler(this.ToleranceTextBox_TextChanged);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(78, 22);
            this.toolStripLabel5.Text = "纹理缩放(%):";
            // 
            // MaterialTextBox
            // 
            this.MaterialTextBox.Name = "MaterialTextBox";
            this.MaterialTextBox.Size = new System.Drawing.Size(30, 25);
            this.MaterialTextBox.Text = "100";
            this.MaterialTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MaterialTextBox_KeyPress);
            this.MaterialTextBox.TextChanged += new System.EventHandler(this.MaterialTextBox_TextChanged);
            // 
            // toolStripLabel12
            // 
            this.toolStripLabel12.Name = "toolStripLabel12";
            this.toolStripLabel12.Size = new System.Drawing.Size(66, 22);
            this.toolStripLabel12.Text = "透明度(%):";
            // 
            // AlphaTextBox
            // 
            this.AlphaTextBox.Name = "AlphaTextBox";
            this.AlphaTextBox.Size = new System.Drawing.Size(30, 25);
            this.AlphaTextBox.Text = "100";
            this.AlphaTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToolStripTextKeyPressOnlyNumber);
            this.AlphaTextBox.TextChanged += new System.EventHandler(this.AlphaTextBox_TextChanged);
            // 
            // EraseStrip
            // 
            this.EraseStrip.BackColor = System.Drawing.Color.NavajoWhite;
            this.EraseStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.EraseStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel11,
            this.ErasetoolStripDropDownButton});
            this.EraseStrip.Location = new System.Drawing.Point(3, 0);
            this.EraseStrip.Name = "EraseStrip";
            this.EraseStrip.Size = new System.Drawing.Size(168, 25);
            this.EraseStrip.TabIndex = 3;
            this.EraseStrip.Text = "２；４";
            this.EraseStrip.Visible = false;
            // 
            // toolStripLabel11
            // 
            this.toolStripLabel11.Name = "toolStripLabel11";
            this.toolStripLabel11.Size = new System.Drawing.Size(128, 22);
            this.toolStripLabel11.Text = "橡皮擦大小（像素）：";
            // 
            // ErasetoolStripDropDownButton
            // 
            this.ErasetoolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ErasetoolStripDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8});
            this.ErasetoolStripDropDownButton.Image = ((System.Drawing.Image)(resources.GetObject("ErasetoolStripDropDownButton.Image")));
            this.ErasetoolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ErasetoolStripDropDownButton.Name = "ErasetoolStripDropDownButton";
            this.ErasetoolStripDropDownButton.Size = new System.Drawing.Size(28, 22);
            this.ErasetoolStripDropDownButton.Text = "8";
            this.ErasetoolStripDropDownButton.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripDropDownButton1_DropDownItemClicked);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem2.Text = "4";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem3.Text = "6";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem4.Text = "8";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem5.Text = "10";
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem6.Text = "12";
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem7.Text = "16";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(90, 22);
            this.toolStripMenuItem8.Text = "24";
            // 
            // TextParamsStrip
            // 
            this.TextParamsStrip.BackColor = System.Drawing.Color.NavajoWhite;
            this.TextParamsStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.TextParamsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TextParamsStripButton});
            this.TextParamsStrip.Location = new System.Drawing.Point(6, 0);
            this.TextParamsStrip.Name = "TextParamsStrip";
            this.TextParamsStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.TextParamsStrip.Size = new System.Drawing.Size(48, 25);
            this.TextParamsStrip.TabIndex = 1;
            this.TextParamsStrip.Text = "toolStrip1";
            this.TextParamsStrip.Visible = false;
            this.TextParamsStrip.Click += new System.EventHandler(this.TextParamsStrip_Click);
            // 
            // TextParamsStripButton
            // 
            this.TextParamsStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TextParamsStripButton.Image = ((System.Drawing.Image)(resources.GetObject("TextParamsStripButton.Image")));
            this.TextParamsStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TextParamsStripButton.Name = "TextParamsStripButton";
            this.TextParamsStripButton.Size = new System.Drawing.Size(36, 22);
            this.TextParamsStripButton.Text = "字体";
            this.TextParamsStripButton.Click += new System.EventHandler(this.TextParamsStripButton_Click);
            // 
            // DrawtoolStrip
            // 
            this.DrawtoolStrip.BackColor = System.Drawing.Color.NavajoWhite;
            this.DrawtoolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.DrawtoolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StraighttoolStripButton,
            this.DashtoolStripButton,
            this.CurvetoolStripButton,
            this.toolStripLabel10,
            this.toolStripComboBox1});
            this.DrawtoolStrip.Location = new System.Drawing.Point(3, 50);
            this.DrawtoolStrip.Name = "DrawtoolStrip";
            this.DrawtoolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.DrawtoolStrip.Size = new System.Drawing.Size(202, 25);
            this.DrawtoolStrip.TabIndex = 2;
            this.DrawtoolStrip.Visible = false;
            // 
            // StraighttoolStripButton
            // 
            this.StraighttoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StraighttoolStripButton.Image = global::ClothingSplice.Properties.Resources.直线;
            this.StraighttoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StraighttoolStripButton.Name = "StraighttoolStripButton";
            this.StraighttoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.StraighttoolStripButton.Text = "直线";
            this.StraighttoolStripButton.Click += new System.EventHandler(this.StraighttoolStripButton_Click);
            // 
            // DashtoolStripButton
            // 
            this.DashtoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DashtoolStripButton.Image = global::ClothingSplice.Properties.Resources.虚线;
            this.DashtoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DashtoolStripButton.Name = "DashtoolStripButton";
            this.DashtoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.DashtoolStripButton.Text = "虚线";
            this.DashtoolStripButton.Click += new System.EventHandler(this.DashtoolStripButton_Click);
            // 
            // CurvetoolStripButton
            // 
            this.CurvetoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CurvetoolStripButton.Image = global::ClothingSplice.Properties.Resources.曲线;
            this.CurvetoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CurvetoolStripButton.Name = "CurvetoolStripButton";
            this.CurvetoolStripButton.Size = new System.Drawing.Size(23, 22);
            this.CurvetoolStripButton.Text = "曲线";
            this.CurvetoolStripButton.Click += new System.EventHandler(this.CurvetoolStripButton_Click);
            // 
            // toolStripLabel10
            // 
            this.toolStripLabel10.Name = "toolStripLabel10";
            this.toolStripLabel10.Size = new System.Drawing.Size(44, 22);
            this.toolStripLabel10.Text = "线宽：";
            // 
            // toolStripComboBox1
            // 
            this.toolStripComboBox1.Name = "toolStripComboBox1";
            this.toolStripComboBox1.Size = new System.Drawing.Size(75, 25);
            this.toolStripComboBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ComboBoxKeyPressOnlyNumber);
            this.toolStripComboBox1.TextChanged += new System.EventHandler(this.toolStripComboBox1_TextChanged);
            // 
            // MainInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Choose_SplitContainer);
            this.Name = "MainInterface";
            this.Size = new System.Drawing.Size(1025, 531);
            this.Choose_SplitContainer.Panel1.ResumeLayout(false);
            this.Choose_SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Choose_SplitContainer)).EndInit();
            this.Choose_SplitContainer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.Work_SplitContainer.Panel1.ResumeLayout(false);
            this.Work_SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Work_SplitContainer)).EndInit();
            this.Work_SplitContainer.ResumeLayout(false);
            this.LPicBoxContainer.Panel1.ResumeLayout(false);
            this.LPicBoxContainer.Panel2.ResumeLayout(false);
            this.LPicBoxContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LPicBoxContainer)).EndInit();
            this.LPicBoxContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LWorkPictureBox)).EndInit();
            this.LPicBoxTool.ResumeLayout(false);
            this.LPicBoxTool.PerformLayout();
            this.RToolStripContainer.ContentPanel.ResumeLayout(false);
            this.RToolStripContainer.LeftToolStripPanel.ResumeLayout(false);
            this.RToolStripContainer.LeftToolStripPanel.PerformLayout();
            this.RToolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.RToolStripContainer.TopToolStripPanel.PerformLayout();
            this.RToolStripContainer.ResumeLayout(false);
            this.RToolStripContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RWorkPictureBox)).EndInit();
            this.RButtonMenuStrip.ResumeLayout(false);
            this.PictureToolStrip.ResumeLayout(false);
            this.PictureToolStrip.PerformLayout();
            this.FillParamsStrip.ResumeLayout(false);
            this.FillParamsStrip.PerformLayout();
            this.EraseStrip.ResumeLayout(false);
            this.EraseStrip.PerformLayout();
            this.TextParamsStrip.ResumeLayout(false);
            this.TextParamsStrip.PerformLayout();
            this.DrawtoolStrip.ResumeLayout(false);
            this.DrawtoolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer Choose_SplitContainer;
        private System.Windows.Forms.SplitContainer Work_SplitContainer;
        private System.Windows.Forms.TreeView ResourceTreeView;
        private System.Windows.Forms.PictureBox LWorkPictureBox;
        private System.Windows.Forms.PictureBox RWorkPictureBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ColorDialog PaintBucketColorDialog;
        private System.Windows.Forms.ContextMenuStrip RButtonMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem 置于顶层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 置于底层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 上移一层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 下移一层ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 复制ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 粘贴ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 删除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 翻转ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 水平翻转ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 垂直翻转ToolStripMenuItem;
        private System.Windows.Forms.ToolStripContainer RToolStripContainer;
        private System.Windows.Forms.ToolStrip FillParamsStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox FillTypeToolStripComboBox;
        private System.Windows.Forms.ToolStripComboBox FillSourceToolStripComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStrip PictureToolStrip;
        private System.Windows.Forms.ToolStripButton SaveToolStripButton;
        private System.Windows.Forms.ToolStripButton 移动ToolStripButton;
        private System.Windows.Forms.ToolStripButton 垂直翻转ToolStripButton;
        private System.Windows.Forms.ToolStripButton 水平翻转ToolStripButton;
        private System.Windows.Forms.ToolStripButton 删除ToolStripButton;
        private System.Windows.Forms.ToolStripButton UndoToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton PaintBucketToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripLabel PaintBucketToolStripLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripLabel toolStripLabel4;
        private System.Windows.Forms.ToolStripTextBox ToleranceTextBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripLabel toolStripLabel5;
        private System.Windows.Forms.ToolStripTextBox MaterialTextBox;
        private System.Windows.Forms.ToolStripButton TextToolStripButton;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.ToolStrip TextParamsStrip;
        private System.Windows.Forms.ToolStripButton TextParamsStripButton;
        private System.Windows.Forms.ToolStripButton PictureToolStripButton;
        private System.Windows.Forms.SplitContainer LPicBoxContainer;
        private System.Windows.Forms.ToolStrip LPicBoxTool;
        private System.Windows.Forms.ToolStripButton MoveFirstPage;
        private System.Windows.Forms.ToolStripButton MovePreviousPage;
        private System.Windows.Forms.ToolStripButton MoveNextPage;
        private System.Windows.Forms.ToolStripButton MoveLastPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel6;
        private System.Windows.Forms.ToolStripTextBox EveryPageShowNum;
        private System.Windows.Forms.ToolStripLabel toolStripLabel7;
        private System.Windows.Forms.ToolStripLabel toolStripLabel8;
        private System.Windows.Forms.ToolStripTextBox GotoPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel9;
        private System.Windows.Forms.ToolStripTextBox PositionPage;
        private System.Windows.Forms.ToolStripTextBox TotalPage;
        private System.Windows.Forms.ToolStripButton toolStripEraseButton;
        private System.Windows.Forms.ToolStripButton toolStripLineButton;
        private System.Windows.Forms.ToolStripMenuItem MergeLayerToolStripMenuItem;
        private System.Windows.Forms.ToolStrip DrawtoolStrip;
        private System.Windows.Forms.ToolStripButton StraighttoolStripButton;
        private System.Windows.Forms.ToolStripButton DashtoolStripButton;
        private System.Windows.Forms.ToolStripButton CurvetoolStripButton;
        private System.Windows.Forms.ToolStripMenuItem RotateFreeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton ReDoToolStripButton;
        private System.Windows.Forms.ToolStripLabel toolStripLabel10;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
        private System.Windows.Forms.ToolStrip EraseStrip;
        private System.Windows.Forms.ToolStripLabel toolStripLabel11;
        private System.Windows.Forms.ToolStripDropDownButton ErasetoolStripDropDownButton;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripLabel toolStripLabel12;
        private System.Windows.Forms.ToolStripTextBox AlphaTextBox;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
    }
}
