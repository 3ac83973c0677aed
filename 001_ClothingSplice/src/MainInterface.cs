/*
 * Runs a COM-visible image-composition control with a paged resource library on the left and a
 * layered editing canvas on the right. The host sets m_strWebServer, m_strWebRoot and m_lWebPort,
 * then calls InitResLibrary, which runs Init to create the download client and builds the resource
 * tree from JSON. Clicking a leaf tree node puts that node's file list in m_FileList. ShowLPicture
 * then queues the current page's files on FileQueue, and the completion callback reloads the left
 * box through PictureMgr. Every mouse event on both picture boxes goes to the PictureMgr state
 * machine (main state plus child state), which acts according to the tool chosen on the toolbars.
 * InitProjectByJsonData downloads and loads a saved project, and the save button serialises the
 * canvas and raises SaveGraphicsData; both rely on Init having created m_fileClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClothingSplice.States;
using System.Drawing;
using INSTALLLib;
using ClothingSplice.RES;
namespace ClothingSplice
{
    [ComSourceInterfaces(typeof(IComEvents))]
    [ComVisible(true)]
    [Guid("7CB2D7FE-5F7E-4AF9-B245-114167B53382")]
    public partial class MainInterface : UserControl, IObjectSafety
    {
        #region 参数

        /// <summary>
        /// Handler signature for SaveGraphicsData; it receives the JSON string that
        /// PictureMgr.ToJsonData builds when the save button is clicked.
        /// </summary>
        public delegate void SaveGraphicsDataHandler(string strEditorSqlData);
        public event SaveGraphicsDataHandler SaveGraphicsData;

        /// <summary>
        /// Holds the canvas state that every handler shares. The constructor creates it through
        /// InitUI, and the null checks in the handlers guard the paths that could otherwise run
        /// first.
        /// </summary>
        private PictureMgr m_picMgr = null;
        /// <summary>
        /// Top-level tree text of the last clicked leaf. LWorkPictureBox_DoubleClick refuses to
        /// take a fill texture when this equals "款式".
        /// </summary>
        private string m_curTreeRootName = "";
        /// <summary>
        /// Fill colour shown in PaintBucketToolStripLabel while the fill-type combo is on index 0.
        /// Init sets it to white, and ChooseFillColor updates it.
        /// </summary>
        private Color m_curFillColor;
        /// <summary>
        /// Preview bitmap shown in the label while the fill-type combo is on index 1. Init creates
        /// a white one, and ChooseFillTexture replaces it.
        /// </summary>
        private Bitmap m_curFillTexture;
        /// <summary>
        /// Created only by Init, and only when all three server fields are set. It stays null
        /// otherwise, which the tree click handler checks for.
        /// </summary>
        InstallCtl m_fileClient = null;
        /// <summary>
        /// m_strWebServer, m_strWebRoot and m_lWebPort must all be set, with a non-zero port,
        /// before InitResLibrary; otherwise Init shows a message and creates no client.
        /// </summary>
        public string m_strWebServer;
        public string m_strWebRoot;
        public int m_lWebPort;
        /// <summary>
        /// After a tree click this refers to the List held in the clicked node's Tag, so it is the
        /// tree's own list object, not a separate list.
        /// </summary>
        List<FileDataNode> m_FileList = new List<FileDataNode>(); //加载所有图片
        /// <summary>
        /// Files on the page now shown. ShowLPicture rebuilds it, and FileQueue_OnComplate reads it
        /// again each time a download finishes.
        /// </summary>
        List<FileDataNode> m_CurFileList = new List<FileDataNode>(); //加载当前页即将要加载的图片
        public int ShowNumEvePage
        {
            get { return m_ShowNumEvePage; }
            set { m_ShowNumEvePage = value; }
        }

        public List<FileDataNode> FileList
        {
            get { return m_FileList; }
            set { m_FileList = value; }
        }

        /// <summary>
        /// Page size used by every page calculation. It starts at 10, matching the initial
        /// EveryPageShowNum text, and changes only through EveryPageShowNum_TextChanged.
        /// </summary>
        int m_ShowNumEvePage = 10;

        /// <summary>
        /// One pen shared by every DrawState the control creates, so a width change from
        /// toolStripComboBox1 reaches the drawing in progress as well as later ones.
        /// </summary>
        private Pen m_pen = new Pen(Color.FromArgb(255, 0, 0, 0), 4);
        string m_strProjectName;
        /// <summary>
        /// Count of downloads queued by ShowLPicture and not yet reported back. The OnComplate and
        /// OnFail callbacks decrement it, and a tree click resets it to 0; each change happens
        /// under lockobj.
        /// </summary>
        private int nDownloadFile;
        /// <summary>
        /// One-based index of the page shown in the left box.
        /// </summary>
        int m_ShowCurPage = 1;
        public string ProjectName
        {
            get { return m_strProjectName;}
            set { m_strProjectName = value;}
        }
        string m_strPicFileName;
        public string PicFileName
        {
            get { return m_strPicFileName;}
            set { m_strPicFileName = value;}
        }
        /// <summary>
        /// Serialises changes to nDownloadFile between the UI thread and FileQueue callbacks. It
        /// also covers the pause of FileQueue on a tree click.
        /// </summary>
        private object lockobj = new object();
        #endregion      
        #region 文字参数
        /// <summary>
        /// Font and colour passed to SetTextAreaState when the text tool places text. The defaults
        /// are 宋体 at size 12 in black.
        /// </summary>
        class TextParam
        {
            public Font font = new Font("宋体", 12);
            public Color color = Color.Black;
        }
        /// <summary>
        /// Stays null until the text tool button is clicked. That button creates a fresh TextParam
        /// each time, so earlier font choices are reset.
        /// </summary>
        TextParam m_textParam;
        #endregion
        #region 初始化函数
        public MainInterface()
        {
            InitializeComponent();
            InitUI();
        }
        #endregion
        /// <summary>
        /// Creates the picture manager once and hands it the paint-bucket label and the undo, redo
        /// and save buttons. A second call does nothing because m_picMgr is no longer null.
        /// </summary>
        public void InitUI()
        {
            if (m_picMgr == null)
            {
                m_picMgr = new PictureMgr(LWorkPictureBox, RWorkPictureBox);
                m_picMgr.SetPaintBucketLabel(PaintBucketToolStripLabel);
                // Both command lists are emptied right after construction, so undo and redo start
                // with no history.
                m_picMgr.m_redoCmdList.Clear();
                m_picMgr.m_undoCmdList.Clear();
                m_picMgr.SetUndoButton(UndoToolStripButton);
                m_picMgr.SetRedoButton(ReDoToolStripButton); //关联按钮与图片管理器
                m_picMgr.SaveButton = SaveToolStripButton;
            }
        }
        /// <summary>
        /// Prepares the download client and resets the editor UI. With any server field missing it
        /// shows a message and returns at once, leaving the tree, fill settings and strips as they
        /// were.
        /// </summary>
        private void Init()
        {
            if (this.m_strWebRoot !=null && this.m_strWebServer != null && this.m_lWebPort != 0)
            {
                m_fileClient = new InstallCtl();
                m_fileClient.WebServer = this.m_strWebServer;
                m_fileClient.WebRoot = this.m_strWebRoot;
                m_fileClient.WebPort = this.m_lWebPort;
                // FileQueue is static, so the client and the two handlers below are shared through
                // the class, not through this instance.
                FileQueue.m_fileClient = m_fileClient;
                // The handlers are added on each successful Init, and each InitResLibrary call
                // runs Init.
                FileQueue.OnComplate += FileQueue_OnComplate;
                FileQueue.OnFail += FileQueue_OnFail;
            }
            else
            {
                MessageBox.Show("未初始化服务器地址，端口等");
                return;
            }
            m_curFillColor = Color.White;
            // The texture preview starts as a white bitmap the size of the paint-bucket label, so
            // texture mode has something to show before a texture is picked.
            m_curFillTexture = new Bitmap(PaintBucketToolStripLabel.Width, PaintBucketToolStripLabel.Height);
            using Graphics formGraphics = Graphics.FromImage(m_curFillTexture);
            formGraphics.FillRectangle(Brushes.White, new Rectangle(0, 0, m_curFillTexture.Width, m_curFillTexture.Height));
            // The label's Tag carries the fill image. ChooseFillTexture later replaces it with the
            // full-size render image of the picked picture.
            PaintBucketToolStripLabel.Tag = m_curFillTexture;
            ResourceTreeView.Nodes.Clear();
            // Setting index 0 fires FillTypeToolStripComboBox_SelectedIndexChanged, which paints
            // the label with m_curFillColor. That is why the colour is assigned above first.
            FillTypeToolStripComboBox.SelectedIndex = 0;
            m_curTreeRootName = "";
            UndoToolStripButton.Enabled = false;
            SaveToolStripButton.Enabled = false;
            FillParamsStrip.Visible = false;
            TextParamsStrip.Visible = false;
        }
        #region 关键函数
        /// <summary>
        /// 加载素材库资源
        /// </summary>
        public void InitResLibrary(string strJsonData)
        {
            // Parsing and tree building go on even when Init returned early for missing server
            // settings. In that case the old tree nodes are not cleared and m_fileClient stays
            // null.
            Init();

            // The parsed root itself gets no tree node; each of its children becomes a top-level
            // node.
            ResDataNode nodes = ClothingThemeEditor.JsonHelper.parse<ResDataNode>(strJsonData);
            for (int i = 0; i < nodes.childs.Length; ++i)
            {
                ResDataNode resDataNodes = nodes.childs[i];
                InitTreeViewEx(null, resDataNodes);
            }
        }
        /// <summary>
        /// Builds one tree node per named data node and groups files under the node above them. A
        /// child with picArray becomes no tree node; its files are added to this node's Tag list. A
        /// child without picArray is recursed into as a sub-node. Example: A with children B (three
        /// files) and C (no picArray) gives node A with Tag holding B's three files and a sub-node
        /// C.
        /// </summary>
        private void InitTreeViewEx(TreeNode treeNode, ResDataNode resDataNodes)
        {
            // A node with an empty name is skipped together with its whole subtree.
            if (resDataNodes.name.Length != 0)
            {
                TreeNode subTreeNode = new TreeNode();
                subTreeNode.Text = resDataNodes.name;
                if (treeNode != null)
                    treeNode.Nodes.Add(subTreeNode);
                else
                    ResourceTreeView.Nodes.Add(subTreeNode);

                // A node whose childs is null gets no Tag, so ResourceTreeView_NodeMouseClick
                // ignores clicks on it.
                if (resDataNodes.childs != null)
                {
                    List<FileDataNode> subNodes = new List<FileDataNode>();
                    for (int i = 0; i <= resDataNodes.childs.Length - 1; i++)
                    {
                        if (resDataNodes.childs[i].picArray != null)
                        {
                            for (int j = 0; j < resDataNodes.childs[i].picArray.Count; j++)
                            {
                                subNodes.Add(resDataNodes.childs[i].picArray[j]);
                            }
                        }
                        else
                        {
                            InitTreeViewEx(subTreeNode, resDataNodes.childs[i]);
                        }            
                    }
                    // The Tag is set even when no child had files, so a leaf built here holds an
                    // empty list, not null.
                    subTreeNode.Tag = subNodes;
                }
            }

        }

        /// <summary>
        /// Builds the same tree but reads picArray from the data node itself, and only when that
        /// node has no childs. Unlike InitTreeViewEx, each child becomes its own tree node.
        /// </summary>
        private void InitTreeView(TreeNode treeNode, ResDataNode resDataNodes)
        {
            if (resDataNodes.name.Length != 0)
            {
                TreeNode subTreeNode = new TreeNode();
                subTreeNode.Text = resDataNodes.name;
                if (treeNode != null)
                    treeNode.Nodes.Add(subTreeNode);
                else
                    ResourceTreeView.Nodes.Add(subTreeNode);

                if (resDataNodes.childs != null)
                {
                    for (int i = 0; i <= resDataNodes.childs.Length - 1; i++)
                        InitTreeView(subTreeNode, resDataNodes.childs[i]);

                }
                else
                {
                    if (resDataNodes.picArray != null)
                        subTreeNode.Tag = resDataNodes.picArray;
                }

            }
        }
        /// <summary>
        /// Replaces the canvas with a saved project. It creates the manager if needed and clears
        /// the list the manager returns for the canvas. It then downloads each graphic's source and
        /// render files and finally hands the project to InitProjectGraphics. DownLoadFile and
        /// ModelPath both use m_fileClient, so Init must have succeeded first.
        /// </summary>
        public void InitProjectByJsonData(string strJsonData)
        {
            if (m_picMgr == null)
            {
                m_picMgr = new PictureMgr(LWorkPictureBox, RWorkPictureBox);
                m_picMgr.SetPaintBucketLabel(PaintBucketToolStripLabel);
                m_picMgr.m_redoCmdList.Clear();
                m_picMgr.m_undoCmdList.Clear();
                m_picMgr.SetUndoButton(UndoToolStripButton);
                m_picMgr.SetRedoButton(ReDoToolStripButton); //关联按钮与图片管理器
                m_picMgr.SaveButton = SaveToolStripButton;
            }
            //清空列表，释放缓存
            List<Object> picArray = m_picMgr.GetPicturesList(RWorkPictureBox);
            // The list is cleared before any parsing, so an empty string or a failed download
            // below leaves the canvas empty, not in its old state.
            picArray.Clear();

            // An empty string just repaints the now cleared canvas.
            if (strJsonData.Length == 0)
            {
                RWorkPictureBox.Refresh();
                return;
            }

            ProjectData projectData = ClothingThemeEditor.JsonHelper.parse<ProjectData>(strJsonData);
            for (int i = 0; i < projectData.graphicsList.Count; ++i)
            {
                GraphicsData graphicsData = projectData.graphicsList[i];
                // The first graphic that lacks either file name stops the whole load with a
                // message, and InitProjectGraphics is not called.
                if (graphicsData.srcFile == null || graphicsData.renderFile == null)
                {
                    MessageBox.Show("错误的加载数据");
                    return;
                }

                ImgType imgType = ImgType.Picture;
                // The rect string is '@'-separated. When it has exactly six fields, the sixth is
                // read as the ImgType integer, so "a@b@c@d@e@n" gives (ImgType)n. Any other field
                // count keeps ImgType.Picture.
                string[] childStr = graphicsData.rect.Split('@');
                if (childStr.Length == 6)
                {
                    imgType = (ImgType)Convert.ToInt32(childStr[5]);
                }
                // A NewPicture source is fetched through GetFile (bFromImg true), other sources
                // through GetModelFile. The render file below always uses GetFile.
                bool isDownLoadModel = false;
                if (imgType == ImgType.NewPicture)
                    isDownLoadModel = true;

                if (!DownLoadFile(graphicsData.srcFile, isDownLoadModel))
                {
                    MessageBox.Show("图片 " + graphicsData.srcFile + " 下载失败"); return;

                }
                // The first failed download, of either file, ends the method with a message.
                if (!DownLoadFile(graphicsData.renderFile, true))
                {
                    MessageBox.Show("图片 " + graphicsData.renderFile + " 下载失败");
                    return;
                }
            }

            // Runs only after every graphic's files were confirmed local under ModelPath.
            m_picMgr.InitProjectGraphics(projectData, m_fileClient.ModelPath);
            RWorkPictureBox.Refresh();
        }

        /// <summary>
        /// Opens a library category. Only nodes with no children and a non-null Tag react, which
        /// InitTreeViewEx produces for file-holding leaves.
        /// </summary>
        private void ResourceTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode tNode = e.Node;
            if (tNode.FirstNode == null && tNode.Tag != null)
            {
                if (m_fileClient == null)
                {
                    MessageBox.Show("文件下载客户端未准备好");
                    return;
                }
                // FullPath joins node texts with the tree's path separator, "\\" by default. The
                // text before the first separator is the top-level category, so "款式\\衬衫" gives
                // "款式" and a top-level leaf gives its own text.
                string strPath = tNode.FullPath;
                if (strPath.IndexOf("\\") != -1)
                    m_curTreeRootName = strPath.Substring(0, strPath.IndexOf("\\"));
                else
                    m_curTreeRootName = strPath;

                m_FileList = (List<FileDataNode>)tNode.Tag;

                // The counter is reset and the queue paused under the lock before the new page is
                // queued. Callbacks from the previous category then decrement from the reset
                // value, not the old one.
                lock (lockobj)
                {
                    nDownloadFile = 0;
                    FileQueue.Pause();
                }
                m_CurFileList = new List<FileDataNode>();
                // Page 1 is set and the total recomputed before ShowLPicture slices and queues
                // that page.
                initShowPage();
                ShowLPicture();
            }
        }
        /// <summary>
        /// Reports whether ModelPath + file name resolves to a path inside ModelPath. Both paths go
        /// through GetFullPath, so ".." segments are resolved before the prefix test. Example:
        /// ModelPath "C:\\m\\" with "a\\b.png" gives "C:\\m\\a\\b.png" and true; "..\\x.png" gives
        /// "C:\\x.png" and false.
        /// </summary>
        private bool IsInModelPath(string strFileName)
        {
            try
            {
                string strBase = m_fileClient.ModelPath;
                // When ModelPath is empty, the root becomes the current directory, and file names
                // are resolved relative to it.
                string strRoot = System.IO.Path.GetFullPath(string.IsNullOrEmpty(strBase) ? "." + System.IO.Path.DirectorySeparatorChar : strBase);
                // The name is appended with no separator, so this works as intended when ModelPath
                // ends with one.
                string strFull = System.IO.Path.GetFullPath(strBase + strFileName);
                return strFull.StartsWith(strRoot, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e1)
            {
                System.Diagnostics.Debug.WriteLine(e1.ToString());
                return false;
            }
        }
        /// <summary>
        /// Makes sure a file is present under ModelPath and returns true when it ends up on disk. A
        /// missing file is fetched and then checked again. An existing file is fetched again when
        /// IsWrlLastest says it is not current. bFromImg picks GetFile over GetModelFile.
        /// </summary>
        private bool DownLoadFile(string strFileName, bool bFromImg = false)
        {
            // Names that resolve outside ModelPath are refused before any download or disk access.
            if (!IsInModelPath(strFileName))
                return false;
            string strFullName = m_fileClient.ModelPath + strFileName;
            if (!System.IO.File.Exists(strFullName))
            {
                if (!bFromImg)
                {
                    m_fileClient.GetModelFile(strFileName);
                }
                else
                {
                    m_fileClient.GetFile(strFileName);
                }

                // The return value depends only on the file being on disk after the call returns.
                if (System.IO.File.Exists(strFullName))
                {
                    return true;
                }
            }
            else
            {
                // The current length, truncated to int, is passed to IsWrlLastest along with the
                // name.
                System.IO.FileInfo fi = new System.IO.FileInfo(strFullName);
                if (!m_fileClient.IsWrlLastest(strFileName, (int)fi.Length))
                {
                    try
                    {
                        if (!bFromImg)
                        {
                            m_fileClient.GetModelFile(strFileName);
                        }
                        else
                        {
                            m_fileClient.GetFile(strFileName);
                        }
                    }
                    catch (Exception e1)
                    {
                        System.Diagnostics.Debug.WriteLine(e1.ToString());
                        return false;
                    }
                }
                // An existing file counts as success whether or not a refresh was needed. Only an
                // exception during the refresh gives false.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Re-lays out the left box's pictures when its client size changes.
        /// </summary>
        private void LWorkPicBox_ClientSizeChanged(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.AdjustAndUpdatePicBox((PictureBox)sender, m_picMgr.GetPicturesList((PictureBox)sender));
            }
        }

        /// <summary>
        /// Starts a drag from the library only when a picture is already the hit picture. The hit
        /// picture comes from the manager's earlier hit-testing, such as Execute on mouse move or
        /// ChoosePicture on double click.
        /// </summary>
        private void LWorkPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_picMgr == null)
                return;
            BasePicture hitObj = m_picMgr.GetHitPicture();
            if (hitObj != null)
            {
                m_picMgr.ChangeState(new LMovePictureState(), e, (PictureBox)sender);
            }
        }

        private void LWorkPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            //left mouse move
            if (m_picMgr != null)
                m_picMgr.Execute(e, (PictureBox)sender);
        }

        /// <summary>
        /// The drag ends by switching to ChoosePictureState aimed at RWorkPictureBox, not the left
        /// box, which hands the dragged picture to the canvas.
        /// </summary>
        private void LWorkPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.ChangeState(new ChoosePictureState(), e, RWorkPictureBox);
            }
        }

        /// <summary>
        /// Routes a canvas mouse press by tool. The draw tool handles both buttons and always
        /// returns. The other tools ignore the right button so the context menu can open. Text
        /// starts a text area. A press inside the current multi-selection keeps moving it. A hit
        /// picture is moved or adjusted under the move tool, or handed to ExecuteChild for
        /// non-eraser tools. Under the move tool a miss starts a rubber-band selection, and the
        /// eraser always picks a picture and starts erasing.
        /// </summary>
        private void RWorkPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_picMgr == null)
                return;
            //mouse down in the area of pictureBox
            if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.DRAW)
            {
                // A right click finishes the current drawing and installs a fresh DrawState with
                // type NONE and an empty child state. The checks below then see that new state, so
                // its Enter still runs for this click.
                if (e.Button == MouseButtons.Right && m_picMgr.GetState().GetType() == typeof(DrawState))
                {
                    ((DrawState)m_picMgr.GetState()).Completed(true);
                    m_picMgr.ChangeState(new DrawState(PictureMgr.DrawType.NONE, m_pen), e, RWorkPictureBox);
                    m_picMgr.SetChildState(new NullState());
                }
                // A point-editing child state, set by a double click on a graph, gets the press
                // first so it can begin dragging a control point.
                if (m_picMgr.GetChildState().GetType() == typeof(MovePointState))
                {
                    MovePointState movePointState = (MovePointState)m_picMgr.GetChildState();
                    movePointState.Enter(m_picMgr, e, m_picMgr.GetRWorkPictureBox());
                }
                if (m_picMgr.GetState().GetType() == typeof(DrawState))
                {
                    m_picMgr.GetState().Enter(m_picMgr, e, m_picMgr.GetRWorkPictureBox());
                }

                return;
            }
            // Everything below applies only to left (and other non-right) presses with tools other
            // than DRAW.
            if (e.Button == MouseButtons.Right || m_picMgr == null)
                return;
            if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.TEXT)
            {
                m_picMgr.ChangeState(new SetTextAreaState(m_textParam.font, m_textParam.color), e, (PictureBox)sender);
                return;
            }


            // A press inside any picture of the current group selection re-enters
            // MultiMovePictureState, which keeps the group moving together, instead of starting a
            // new selection.
            State curState = m_picMgr.GetState();
            if (curState.GetType() == typeof(MultiMovePictureState) && m_picMgr.IsInAreaByPicList(e.X, e.Y, ((MultiMovePictureState)curState).GetMovePicList()))
            {
                curState.Enter(m_picMgr, e, RWorkPictureBox);
                return;
            }

            if (m_picMgr.GetHitPicture() != null)
            {
                if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.MOVE)
                {
                    // Canvas pictures are treated as LayerPicture. A non-None m_adjustType means
                    // the press landed on a resize handle, so AdjustPictureState takes it;
                    // otherwise a child MovePictureState moves the picture.
                    LayerPicture temp = (LayerPicture)m_picMgr.GetHitPicture();
                    if (temp.m_adjustType != AdjustType.None)
                        m_picMgr.ChangeState(new AdjustPictureState(temp), e, (PictureBox)sender);
                    else
                        m_picMgr.ChangeChildStateEx(new MovePictureState(), e, (PictureBox)sender);
                }
                else
                    if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.ERASER)
                    { }
                    else
                    {
                        m_picMgr.ExecuteChild(e, (PictureBox)sender);
                    }
            }
            else if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.MOVE)
                m_picMgr.ChangeState(new MultiChoosePictureState(), e, (PictureBox)sender);
            // This runs whether or not a picture was already hit; ChoosePicture first sets the hit
            // picture at the press point for ErasePictureState.
            if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.ERASER)
            {
                m_picMgr.ChoosePicture(e.X, e.Y, m_picMgr.GetRWorkPictureBox());
                m_picMgr.ChangeState(new ErasePictureState(m_picMgr.EraseSize), e, (PictureBox)sender);
            }
        }

        /// <summary>
        /// Passes canvas mouse moves to the manager. While drawing, a pressed point-drag child
        /// moves its point first. A curve then records each move position relative to the state's
        /// m_lp and returns without Execute. Other draw types and all non-draw states go through
        /// Execute.
        /// </summary>
        private void RWorkPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_picMgr != null)
            {
                //处理绘制的消息格式
                if (m_picMgr.GetState().GetType() == typeof(DrawState))
                {
                    if (m_picMgr.GetChildState().GetType() == typeof(MovePointState))
                    {
                        MovePointState movePointState = (MovePointState)m_picMgr.GetChildState();
                        if (movePointState.BMouseDown)
                            movePointState.Execute(m_picMgr, e, m_picMgr.GetRWorkPictureBox());
                    }
                    DrawState drawState = (DrawState)m_picMgr.GetState();
                    // Curves are sampled on every mouse move, so the curve gets one point per move
                    // event.
                    if (drawState.GetDrawType() == PictureMgr.DrawType.CURVE)
                    {
                        drawState.PushNextPoint(drawState.GetRelativePoint(new PointF(e.X, e.Y), drawState.m_lp));
                        return;
                    }
                    m_picMgr.Execute(e, (PictureBox)sender);
                    return;
                }
                m_picMgr.Execute(e, (PictureBox)sender);
            }
        }

        /// <summary>
        /// Ends a canvas press. Right-button releases are ignored to match MouseDown. Drawing
        /// finishes any point drag and, once the shape reports Completed, starts a fresh DrawState
        /// with type NONE. The eraser and a rubber-band selection get End on their current state
        /// and keep it. Every other case returns to ChoosePictureState and drops a MovePictureState
        /// child.
        /// </summary>
        private void RWorkPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right || m_picMgr == null)
                return;

            if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.DRAW && m_picMgr.GetState().GetType() == typeof(DrawState))
            {
                if (m_picMgr.GetChildState().GetType() == typeof(MovePointState))
                {
                    MovePointState movePointState = (MovePointState)m_picMgr.GetChildState();
                    if (movePointState.BMouseDown)
                        movePointState.End(m_picMgr, e, m_picMgr.GetRWorkPictureBox());
                }
                DrawState temp = (DrawState)m_picMgr.GetState();
                PictureMgr.DrawType drawType = temp.GetDrawType();
                // Completed() with no argument only reports, unlike the Completed(true) call on a
                // right click; the state is replaced only when it returns true.
                if (temp.Completed())
                {
                    m_picMgr.ChangeState(new DrawState(PictureMgr.DrawType.NONE, m_pen), e, RWorkPictureBox);
                }
                return;
            }
            else if (m_picMgr.GetCurToolType() == PictureMgr.ToolsType.ERASER)
            {
                // The eraser state ends its stroke but stays active, so the next press starts
                // another stroke.
                m_picMgr.GetState().End(m_picMgr, e, (PictureBox)sender);
                return;
            }
            else if (m_picMgr.GetState().GetType() == typeof(MultiChoosePictureState))
            {
                // The rubber-band state finishes its selection in End and is not replaced here. A
                // following press inside the selection reaches the MultiMovePictureState branch of
                // MouseDown.
                m_picMgr.GetState().End(m_picMgr, e, (PictureBox)sender);
                return;
            }
            // Main state and child state are reset in that order.
            m_picMgr.ChangeState(new ChoosePictureState(), e, (PictureBox)sender);
            if (m_picMgr.GetChildState().GetType() == typeof(MovePictureState))
                m_picMgr.ChangeChildStateEx(new NullState(), e, (PictureBox)sender);
        }

        /// <summary>
        /// Double-clicking while drawing selects the graph under the cursor for point editing.
        /// Every graph on every layer is deselected first, then the picture under the cursor is
        /// hit-tested. The first graph in that layer containing the point is selected, and a
        /// MovePointState is installed for the layer; with no graph under the cursor the child
        /// state becomes NullState.
        /// </summary>
        private void RWorkPictureBox_DoubleClick(object sender, EventArgs e)
        {
            // The cast relies on WinForms raising DoubleClick with a MouseEventArgs.
            MouseEventArgs mouse = (MouseEventArgs)e;
            if (mouse.Button == MouseButtons.Left && m_picMgr.GetState().GetType() == typeof(DrawState))
            {
                //remove graphic first
                List<Object> picList = m_picMgr.GetPicturesList(m_picMgr.GetRWorkPictureBox());
                // Graphs on all layers are cleared here, so at most one graph ends up selected
                // after the double click.
                for (int n = 0; n < picList.Count; n++)
                {
                    LayerPicture item = (LayerPicture)picList[n];
                    foreach (Draw.Graph gra in item.m_drawGraphs)
                    {
                        gra.Select = false;
                    }
                }
                //to reset every draw graphic
                m_picMgr.ChoosePicture(mouse.X, mouse.Y, m_picMgr.GetRWorkPictureBox());
                // ChoosePicture above sets the hit picture at the double-click point. A miss
                // leaves the selection cleared and the child state unchanged.
                LayerPicture hitLayer = (LayerPicture)m_picMgr.GetHitPicture();
                bool isInGraphic = false;
                if (hitLayer != null)
                {
                    int i;
                    // The loop stops right after the first match, leaving i one past it. Example:
                    // four graphs where graph 2 contains the point ends with i = 3. With no match,
                    // i equals Count.
                    for (i = 0; i < hitLayer.m_drawGraphs.Count && !isInGraphic; i++)
                    {
                        if (hitLayer.m_drawGraphs[i].Contain(new PointF(mouse.X, mouse.Y), hitLayer))
                        {
                            isInGraphic = true;
                        }
                    }
                    int j;
                    // Only index i - 1 is selected, and only when a match was found; in the
                    // example graph 2 is selected and 0, 1 and 3 are cleared.
                    for (j = 0; j < hitLayer.m_drawGraphs.Count; j++)
                    {
                        if (j == i - 1 && isInGraphic)
                        {
                            hitLayer.m_drawGraphs[i - 1].Select = true;
                        }
                        else
                        {
                            hitLayer.m_drawGraphs[j].Select = false;
                        }
                    }
                    if (isInGraphic)
                        m_picMgr.SetChildState(new MovePointState(hitLayer));
                    else
                        m_picMgr.SetChildState(new NullState());
                    m_picMgr.GetRWorkPictureBox().Invalidate();
                }
            }


        }
        /// <summary>
        /// All canvas painting is done by the manager over its canvas list, so any code that
        /// changes pictures must Invalidate or Refresh RWorkPictureBox for the change to show.
        /// </summary>
        private void RWorkPictureBox_Paint(object sender, PaintEventArgs e)
        {
            //paint info inside picturebox
            if (m_picMgr != null)
            {
                m_picMgr.DrawRWorkPictures(e.Graphics, m_picMgr.GetPicturesList((PictureBox)sender));
            }
        }
        #endregion

        #region ToolStrip按钮响应

        /// <summary>
        /// Marks the clicked tool by painting its item Aqua and returns every other item to the
        /// strip's own back colour. Labels and combo boxes keep their colours. GraphToImage then
        /// runs on every tool switch that passes through here, and the save button calls it too.
        /// </summary>
        private void UpdateToolStrip(Object sender, ToolStrip toolStrip)
        {
            ToolStripItemCollection tsc = toolStrip.Items;
            foreach (ToolStripItem item in tsc)
            {
                // The exact-type comparison skips only plain ToolStripLabel and ToolStripComboBox
                // items.
                if (item.GetType() == typeof(ToolStripLabel) || item.GetType() == typeof(ToolStripComboBox))
                    continue;

                if (item == (ToolStripItem)sender)
                {
                    item.BackColor = Color.Aqua;
                }
                else
                {
                    item.BackColor = toolStrip.BackColor;
                }
            }

            // Uses m_picMgr without a null check, so callers test it first.
            m_picMgr.GraphToImage();
        }
        /// <summary>
        /// Hides all four parameter strips. Each tool handler calls this first and then shows only
        /// the strip its tool needs.
        /// </summary>
        private void HideStrip()
        {
            FillParamsStrip.Visible = false;
            TextParamsStrip.Visible = false;
            DrawtoolStrip.Visible = false;
            EraseStrip.Visible = false;
        }
        // 左侧工具栏
        private void 移动ToolStripButton_Click(object sender, EventArgs e)
        {
            // The move tool also replaces the main state with NullState, which ends any drawing,
            // erasing or group move before switching tools.
            if (m_picMgr != null)
            {
                // The main state is reset before the tool type changes, and the child state after
                // it.
                if (m_picMgr.GetState() != null)
                    m_picMgr.ChangeState(new NullState(), null, RWorkPictureBox);
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.MOVE);
                m_picMgr.ChangeChildStateEx(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
            }
        }

        /// <summary>
        /// The flip tools set only the tool type and clear the child state; the main state is left
        /// as it was. The flip itself happens when a hit picture is pressed and MouseDown calls
        /// ExecuteChild.
        /// </summary>
        private void 垂直翻转ToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.FILP_VERTICAL);
                m_picMgr.ChangeChildStateEx(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
            }
        }

        private void 水平翻转ToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.FILP_HORIZ);
                m_picMgr.ChangeChildStateEx(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
            }
        }

        private void 删除ToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.DELETE);
                m_picMgr.ChangeChildStateEx(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
            }
        }

        /// <summary>
        /// Selects the paint bucket and shows the fill strip.
        /// </summary>
        private void PaintBucketToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.PAINTBUCKET_FILL);
                m_picMgr.ChangeChildStateEx(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
                FillParamsStrip.Visible = true;
                // Writing the text fires AlphaTextBox_TextChanged, which parses it back into
                // m_picMgr.Alpha. For example, Alpha 100 becomes "100" and then 100 again.
                AlphaTextBox.Text = m_picMgr.Alpha.ToString();
            }
        }

        private void PaintBucketToolStripLabel_Click(object sender, EventArgs e)
        {
            ChooseFillColor((ToolStripLabel)sender);
        }

        /// <summary>
        /// Undoes one command and disables the button when Undo reports none left. Enabling it
        /// again is not done here; the manager received this button through SetUndoButton.
        /// </summary>
        private void UndoToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                int undoSize = m_picMgr.Undo();
                // A count of 0 means the stack is now empty; any other count leaves the button
                // enabled.
                if (0 == undoSize)
                {
                    ToolStripButton btn = (ToolStripButton)sender;
                    btn.Enabled = false;
                }
                RWorkPictureBox.Invalidate(false);
            }
        }

        /// <summary>
        /// Mirrors the undo handler for the redo stack, using the button given to the manager by
        /// SetRedoButton.
        /// </summary>
        private void ReDoToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                int redoSize = m_picMgr.Redo();
                if (0 == redoSize)
                {
                    ToolStripButton btn = (ToolStripButton)sender;
                    btn.Enabled = false;
                }
                RWorkPictureBox.Invalidate(false);
            }
        }

        /// <summary>
        /// The text tool starts each selection with default font settings.
        /// </summary>
        private void TextToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                // Replaces any font picked earlier through TextParamsStripButton.
                m_textParam = new TextParam();
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.TEXT);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
                TextParamsStrip.Visible = true;
            }
        }

        /// <summary>
        /// With ShowColor on, the dialog also offers a colour. Both font and colour are copied into
        /// m_textParam, which the next canvas click passes to SetTextAreaState.
        /// </summary>
        private void TextParamsStripButton_Click(object sender, EventArgs e)
        {
            fontDialog.ShowColor = true;
            fontDialog.ShowDialog();
            m_textParam.font = fontDialog.Font;
            m_textParam.color = fontDialog.Color;
        }

        /// <summary>
        /// Adds a picture file from disk as a new layer at the canvas origin, at its natural size,
        /// and records an undo command for it.
        /// </summary>
        private void PictureToolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Multiselect = false;
                dlg.Filter = "所有图片文件|*.jpg;*.png;*.gif;*.bmp|Jpeg图像(*.jpg)|*.jpg|gif图像(*.gif)|*.gif|png图像(*.png)|*.png|位图图像(*.bmp)|*.bmp|所有文件(*.*)|*.*";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The image is copied into a new Bitmap and the original disposed, so the
                        // copy no longer depends on the file (GDI+ keeps a file opened with
                        // FromFile locked while its Image lives).
                        Image img = Image.FromFile(dlg.FileName);
                        Bitmap temp_img = new Bitmap(img);
                        img.Dispose();
                        // The layer reports changes back to the manager through
                        // m_picMgr.SetUpdate.
                        LayerPicture layerPic = new LayerPicture(m_picMgr.SetUpdate);
                        layerPic.SrcImage = temp_img;
                        layerPic.m_renderImg = (Image)layerPic.SrcImage.Clone();
                        layerPic.NewImage = (Image)layerPic.SrcImage.Clone();   //new picture,don't need original one
                        layerPic.m_imgType = ImgType.NewPicture;
                        layerPic.m_srcFileName = "AnyWay";
                        int width = layerPic.m_renderImg.Width;
                        int height = layerPic.m_renderImg.Height;
                        // The layer's rectangle starts at (0,0) and matches the bitmap, so a
                        // 640x480 file covers (0,0)-(640,480).
                        layerPic.LpRect = new Rectangle(0, 0, width, height);
                        m_picMgr.AddPicture(layerPic, m_picMgr.GetRWorkPictureBox());
                        // The command is recorded only after AddPicture succeeds. A failure above
                        // is caught below, shown to the user, and adds nothing.
                        AddPictureCommand cmd = new AddPictureCommand(m_picMgr, layerPic);
                        m_picMgr.AddUndoCmd(cmd);
                    }
                    catch (Exception exp)
                    {
                        MessageBox.Show("Error On Opening File:" + exp.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 (颜色) shows the colour stored in m_curFillColor. Index 1 (纹理) shows the texture
        /// preview as the label's background image.
        /// </summary>
        private void FillTypeToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox cmb = (ToolStripComboBox)sender;
            if (cmb.SelectedIndex == 0)
            {
                PaintBucketToolStripLabel.BackgroundImage = null;
                PaintBucketToolStripLabel.BackColor = m_curFillColor;
            }
            else
            {
                PaintBucketToolStripLabel.BackgroundImage = m_curFillTexture;
            }
        }

        /// <summary>
        /// Index 0 (图层) passes false to SetFillSource and index 1 (原图) passes true.
        /// </summary>
        private void FillSourceToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                ToolStripComboBox cmb = (ToolStripComboBox)sender;
                if (cmb.SelectedIndex == 0)
                {
                    m_picMgr.SetFillSource(false);
                }
                else
                {
                    m_picMgr.SetFillSource(true);
                }
            }
        }

        /// <summary>
        /// The eraser replaces the main state with NullState; each press then starts an
        /// ErasePictureState in MouseDown.
        /// </summary>
        private void toolStripEraseButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                m_picMgr.SetCurToolType(PictureMgr.ToolsType.ERASER);
                m_picMgr.ChangeState(new NullState(), null, RWorkPictureBox);
                UpdateToolStrip(sender, PictureToolStrip);
                HideStrip();
                EraseStrip.Visible = true;
                // The drop-down text is a size from its menu items ("4" to "24"), so "8" gives an
                // EraseSize of 8.
                m_picMgr.EraseSize = int.Parse(ErasetoolStripDropDownButton.Text);

            }
        }

        /// <summary>
        /// Enters drawing mode with no shape type yet. A repeat click while a DrawState is active
        /// does nothing, so a shape in progress is not reset.
        /// </summary>
        private void toolStripLineButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                // GetState is called without a null check, so the manager is expected to hold a
                // state here.
                if (m_picMgr.GetState().GetType() != typeof(DrawState))
                {
                    m_picMgr.SetCurToolType(PictureMgr.ToolsType.DRAW);
                    m_picMgr.ChangeState(new DrawState(PictureMgr.DrawType.NONE, m_pen), null, RWorkPictureBox);
                    UpdateToolStrip(sender, PictureToolStrip);
                    HideStrip();
                    DrawtoolStrip.Visible = true;
                    // Writing the width into the combo fires toolStripComboBox1_TextChanged, which
                    // sets the same width back on m_pen.
                    toolStripComboBox1.Text = m_pen.Width.ToString();
                }
            }

        }
        #endregion


        #region DrawToolStrip响应
        /// <summary>
        /// The shape buttons work only after the line tool is active. SetState installs a DrawState
        /// of the chosen type directly, unlike ChangeState, and each instance shares m_pen.
        /// </summary>
        private void StraighttoolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr == null)
                return;
            if (m_picMgr.GetState().GetType() == typeof(DrawState))
            {
                m_picMgr.SetState(new DrawState(PictureMgr.DrawType.STRAIGHT, m_pen));
            }
        }

        private void CurvetoolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr == null)
                return;
            if (m_picMgr.GetState().GetType() == typeof(DrawState))
            {
                m_picMgr.SetState(new DrawState(PictureMgr.DrawType.CURVE, m_pen));
            }
        }

        private void DashtoolStripButton_Click(object sender, EventArgs e)
        {
            if (m_picMgr == null)
                return;
            if (m_picMgr.GetState().GetType() == typeof(DrawState))
            {
                m_picMgr.SetState(new DrawState(PictureMgr.DrawType.DASH, m_pen));
            }
        }
        #endregion

        #region 一些功能

        /// <summary>
        /// Picks a fill colour only in colour mode. The choice goes both to the label and to
        /// m_curFillColor, so switching the fill type away and back restores it.
        /// </summary>
        private void ChooseFillColor(ToolStripLabel label)
        {
            if (FillTypeToolStripComboBox.SelectedIndex == 0)
            {
                PaintBucketColorDialog.ShowDialog();
                // Nothing is stored when the dialog's colour is Color.Empty.
                if (!PaintBucketColorDialog.Color.IsEmpty)
                {
                    label.BackgroundImage = null;
                    label.BackColor = PaintBucketColorDialog.Color;
                    m_curFillColor = label.BackColor;
                }
            }
        }
        /// <summary>
        /// Makes a picked picture the fill texture. Its render image is scaled into a label-sized
        /// preview, the full-size image goes into the label's Tag, and the image is added to the
        /// manager's texture list, which toolStripButton1 clears.
        /// </summary>
        private void ChooseFillTexture(ToolStripLabel label, BasePicture basicPic)
        {
            //initialize PaintBucketToolStripLabel area
            Bitmap bb = new Bitmap(label.Width, label.Height);
            using Graphics gr = Graphics.FromImage(bb);
            // Scales the whole render image to the label size, so a 400x300 image is squeezed to
            // 25x22 with its aspect ratio changed.
            gr.DrawImage(basicPic.m_renderImg, new Rectangle(0, 0, bb.Width, bb.Height));
            // The preview also becomes m_curFillTexture, which FillTypeToolStripComboBox shows
            // when texture mode is chosen again.
            label.BackgroundImage = bb;
            m_curFillTexture = bb;
            //bind the map with PaintBucketToolStripLabel
            label.Tag = basicPic.m_renderImg;
            //add list
            m_picMgr.CreateNewTexture(basicPic.m_renderImg);
        }

        /// <summary>
        /// Lets through only backspace (character 8) and the digits, so typed text stays a
        /// non-negative integer.
        /// </summary>
        private void ToleranceTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 8 && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Passes the typed tolerance to the manager. An empty box is skipped, so clearing the
        /// field keeps the last value.
        /// </summary>
        private void ToleranceTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                ToolStripTextBox textBox = (ToolStripTextBox)sender;
                // The KeyPress filter leaves only digits, which Convert.ToInt32 accepts.
                if (textBox.Text == "")
                    return;
                m_picMgr.SetTolerance(Convert.ToInt32(textBox.Text));
            }
        }

        private void MaterialTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 8 && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Passes the texture scale percentage to the manager. For example, "150" gives
        /// SetMaterialRatio(150).
        /// </summary>
        private void MaterialTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                ToolStripTextBox textBox = (ToolStripTextBox)sender;
                // Empty text and "0" are skipped, so this box never sets a ratio of zero.
                if (textBox.Text == "" || textBox.Text == "0")
                    return;
                m_picMgr.SetMaterialRatio(Convert.ToInt32(textBox.Text));
            }

        }

        #endregion

        #region 右键菜单响应函数

        /// <summary>
        /// The four layer-order items act on the current hit picture. RButtonMenuStrip_Opening
        /// enables them only when a picture is hit under the move tool.
        /// </summary>
        private void 置于顶层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayerPicture picture = (LayerPicture)m_picMgr.GetHitPicture();
            m_picMgr.ChangeLayer(picture, PictureMgr.AdjustLayerType.TOP);

        }

        private void 置于底层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayerPicture picture = (LayerPicture)m_picMgr.GetHitPicture();
            m_picMgr.ChangeLayer(picture, PictureMgr.AdjustLayerType.BOTTOM);
        }

        private void 上移一层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayerPicture picture = (LayerPicture)m_picMgr.GetHitPicture();
            m_picMgr.ChangeLayer(picture, PictureMgr.AdjustLayerType.UP);
        }

        private void 下移一层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayerPicture picture = (LayerPicture)m_picMgr.GetHitPicture();
            m_picMgr.ChangeLayer(picture, PictureMgr.AdjustLayerType.DOWN);
        }

        /// <summary>
        /// Copy stores the hit picture in the manager. The Paste item is enabled only once ClonePic
        /// is set.
        /// </summary>
        private void 复制ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayerPicture picture = (LayerPicture)m_picMgr.GetHitPicture();
            m_picMgr.Copy(picture);
        }

        /// <summary>
        /// Paste adds the manager's copied picture; the manager decides where it goes and whether
        /// undo records it.
        /// </summary>
        private void 粘贴ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_picMgr.Paste();
        }

        /// <summary>
        /// Redo() on the new command performs the flip now. The same command is then pushed so Undo
        /// can reverse it.
        /// </summary>
        private void 水平翻转ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FlipPictureCommand cmd = new FlipPictureCommand((LayerPicture)m_picMgr.GetHitPicture(), PictureMgr.ToolsType.FILP_HORIZ);
            // The flip is applied to the hit picture before the undo push.
            cmd.Redo();
            m_picMgr.AddUndoCmd(cmd);
        }

        private void 垂直翻转ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FlipPictureCommand cmd = new FlipPictureCommand((LayerPicture)m_picMgr.GetHitPicture(), PictureMgr.ToolsType.FILP_VERTICAL);
            cmd.Redo();
            m_picMgr.AddUndoCmd(cmd);
        }

        /// <summary>
        /// Rotates the hit picture to the angle entered in the dialog. The dialog opens showing the
        /// current m_fAngle, and the angle it returns goes into a ROTATEFREE command, which is
        /// applied and recorded like a flip.
        /// </summary>
        private void RotateFreeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_picMgr.GetHitPicture() != null)
            {
                // EShowType.ROTATE and EShowType.SCALE pick the dialog's mode.
                ShowData data = new ShowData(EShowType.ROTATE);
                data.SetData(((LayerPicture)m_picMgr.GetHitPicture()).m_fAngle);
                data.ShowDialog();
                FlipPictureCommand cmd = new FlipPictureCommand((LayerPicture)m_picMgr.GetHitPicture(), PictureMgr.ToolsType.ROTATEFREE,data.GetData());
                cmd.Redo();
                m_picMgr.AddUndoCmd(cmd);
            }
        }

        private void 调节比例ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the hit picture at once, then records a command holding that same picture object
        /// so Undo can put it back.
        /// </summary>
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BasePicture picture = m_picMgr.GetHitPicture();
            // The removal goes through the manager's canvas list, so the picture disappears from
            // what the canvas paints.
            m_picMgr.DeletePicture(picture, m_picMgr.GetPicturesList(RWorkPictureBox));
            DeletePictureCommand cmd = new DeletePictureCommand(m_picMgr, (LayerPicture)picture);
            m_picMgr.AddUndoCmd(cmd);
        }

        /// <summary>
        /// Does nothing unless the host has subscribed to SaveGraphicsData.
        /// </summary>
        private void SaveToolStripButton_Click(object sender, EventArgs e)
        {
            if (SaveGraphicsData != null)
            {
                // Calls GraphToImage before serialising, as on every tool switch.
                m_picMgr.GraphToImage();
                string strEditorJson = m_picMgr.ToJsonData(m_fileClient, RWorkPictureBox,
                   m_strProjectName, m_strPicFileName);
                this.SaveGraphicsData(strEditorJson);
            }
        }
        /// <summary>
        /// Merges the pictures of the current multi-selection. A temporary MergeLayerState does the
        /// work in one Execute call with null arguments. The control then returns to
        /// ChoosePictureState and repaints.
        /// </summary>
        private void MergeLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_picMgr.GetState().GetType() == typeof(MultiMovePictureState))
            {
                MultiMovePictureState multiMoveState = (MultiMovePictureState)m_picMgr.GetState();
                // A selection of one picture or none is left untouched.
                if (multiMoveState.MovePicList.Count > 1)
                {
                    m_picMgr.ChangeState(new MergeLayerState(multiMoveState.MovePicList), null, m_picMgr.GetRWorkPictureBox());
                    // MergeLayerState gets null event arguments because the merge needs no mouse
                    // position.
                    m_picMgr.GetState().Execute(m_picMgr, null, null); //执行合并
                    m_picMgr.ChangeState(new ChoosePictureState(), null, m_picMgr.GetRWorkPictureBox());
                    m_picMgr.GetRWorkPictureBox().Invalidate();
                }
            }
        }

        /// <summary>
        /// Prepares the canvas context menu for the current tool, or cancels it. Under the move
        /// tool with no hit picture, every item is shown disabled. Paste is then enabled when
        /// something was copied, and Merge is shown when the canvas has any picture. With a hit
        /// picture, every item is enabled except Paste when nothing was copied. The draw tool
        /// cancels the menu while drawing and otherwise hides every item; other tools cancel it.
        /// </summary>
        private void RButtonMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The move tool is the only tool that offers the picture commands.
            if (m_picMgr !=null && m_picMgr.GetCurToolType() == PictureMgr.ToolsType.MOVE)
            {
                LayerPicture obj = (LayerPicture)m_picMgr.GetHitPicture();
                if (obj == null)
                {
                    for (int n = 0; n < RButtonMenuStrip.Items.Count; n++)
                    {
                        ToolStripItem item = RButtonMenuStrip.Items[n];
                        item.Visible = true;
                        item.Enabled = false;
                    }
                    // Index 1 is the Paste item, by the item order given to RButtonMenuStrip.
                    if (m_picMgr.ClonePic != null)
                    {
                        RButtonMenuStrip.Items[1].Enabled = true;
                    }
                    if (m_picMgr.GetPicturesList(m_picMgr.GetRWorkPictureBox()).Count > 0)
                    {
                        // The item is looked up by its Name string, so renaming
                        // MergeLayerToolStripMenuItem breaks this lookup.
                        RButtonMenuStrip.Items["MergeLayerToolStripMenuItem"].Visible = true;
                        RButtonMenuStrip.Items["MergeLayerToolStripMenuItem"].Enabled = true;
                    }
                }
                else
                {
                    for (int n = 0; n < RButtonMenuStrip.Items.Count; n++)
                    {
                        ToolStripItem item = RButtonMenuStrip.Items[n];
                        item.Visible = true;
                        item.Enabled = true;
                    }
                    // With a hit picture, Paste still depends on a copied picture existing.
                    if (m_picMgr.ClonePic == null)
                        RButtonMenuStrip.Items[1].Enabled = false;
                }
            }
            else if (m_picMgr != null && m_picMgr.GetCurToolType() == PictureMgr.ToolsType.DRAW) //draw
            {
                // While a DrawState is active, the right button finishes the shape in
                // RWorkPictureBox_MouseDown, so the menu must not open.
                if (m_picMgr.GetState().GetType() == typeof(DrawState))
                {
                    e.Cancel = true;
                    return;
                }
                for (int n = 0; n < RButtonMenuStrip.Items.Count; n++)
                {
                    ToolStripItem item = RButtonMenuStrip.Items[n];
                    item.Visible = false;
                }
            }
            else
            {
                // Tools other than move and draw never show the menu.
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Scales the hit picture by a percentage by simulating a drag of its bottom-right resize
        /// handle. The new size is percent × size / 100, truncated. Example: LpRect 200x100 at
        /// (10,20) at 150% gives 300x150, so the handle target is (310,170). An
        /// AdjustPictureCommand applies this and is recorded for undo.
        /// </summary>
        private void ScaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_picMgr.GetHitPicture() != null)
            {
                ShowData data = new ShowData(EShowType.SCALE);
                // The dialog opens at 100, meaning unchanged size.
                data.SetData(100);
                data.ShowDialog();
                AdjustPictureCommand cmd = new AdjustPictureCommand((LayerPicture)m_picMgr.GetHitPicture());
                float dataScale = data.GetData();
                LayerPicture pic = (LayerPicture)m_picMgr.GetHitPicture();
                AdjustType type = pic.m_adjustType;
                pic.m_adjustType = AdjustType.RightBottom;
                // Integer truncation means 33% of a 100-pixel width gives 33.
                int newWidth = (int)(dataScale * pic.LpRect.Width / 100);
                int newHeight = (int)(dataScale * pic.LpRect.Height / 100);
                int newRightBottomX = pic.LpRect.X + newWidth;
                int newRightBottomY = pic.LpRect.Y + newHeight;
                Point bottomRightAfter = new Point(newRightBottomX, newRightBottomY);
                Point bottomRightBefore = new Point(newRightBottomX, newRightBottomY);
                // For a rotated picture, the unrotated corner is turned by m_fAngle around
                // m_centerPt. The command then gets the point where the rotated handle actually
                // is; with angle 0 both points are equal.
                if (pic.m_fAngle != 0.0f)
                {
                    bottomRightBefore = Helper.AngleHelper.CalcRotateCoord(Helper.AngleHelper.AngleToRadian(pic.m_fAngle), bottomRightAfter, pic.m_centerPt);
                }
                // The command is given the handle's target position as if the mouse had released
                // there, and Redo() applies it.
                cmd.SetCurXY(bottomRightBefore.X, bottomRightBefore.Y);
                cmd.Redo();
                m_picMgr.AddUndoCmd(cmd);
                // The adjust type was forced to RightBottom only for this command; restoring it
                // keeps later mouse handling on its own handle detection.
                pic.m_adjustType = type;
            }
        }
        #endregion
        #region com口支持
        #region IObjectSafety Members

        private const string _IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        private const string _IID_IDispatchEx = "{a6ef9860-c720-11d0-9337-00a0c90dcaa9}";
        private const string _IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        private const string _IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        private const string _IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";

        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;

        /// <summary>
        /// pdwSupportedOptions is written before the switch, so it is set on every path, including
        /// the E_NOINTERFACE default. riid is compared as its braces-format string.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            int Rslt = E_FAIL;

            string strGUID = riid.ToString("B");
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
            switch (strGUID)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    Rslt = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForScripting)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    Rslt = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForInitializing)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;
                default:
                    Rslt = E_NOINTERFACE;
                    break;
            }
            return Rslt;
        }

        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return S_OK;
        }
        #endregion
        #endregion
        #region 点击后继续支持操作快捷键
        /// <summary>
        /// Gives the strip keyboard focus after a click on it.
        /// </summary>
        private void PictureToolStrip_Click(object sender, EventArgs e)
        {
            PictureToolStrip.Focus();
        }

        #endregion
        #region 文字顺序问题 after PictureToolStrip
        /// <summary>
        /// Gives the text parameter strip keyboard focus when it is clicked, as
        /// PictureToolStrip_Click does for its strip.
        /// </summary>
        private void TextParamsStrip_Click(object sender, EventArgs e)
        {
            TextParamsStrip.Focus();
        }
        #endregion
        /// <summary>
        /// Handles a double click on a library picture. The current mouse position is turned into
        /// left-box coordinates and the picture there becomes the hit picture. If the cursor is
        /// then over the canvas, the event is redirected there. After Execute, in texture fill mode
        /// and outside the "款式" category, the hit picture also becomes the fill texture.
        /// </summary>
        private void LWorkPictureBox_DoubleClick(object sender, EventArgs e)
        {
            if (m_picMgr != null)
            {
                PictureBox pbx = (PictureBox)sender;

                // The position is read from the screen at handling time, not from the event
                // arguments.
                System.Drawing.Point point = Control.MousePosition;
                Point Pos = new Point(point.X, Control.MousePosition.Y);  //计算picturebox中的坐标
                Point clientPos = LWorkPictureBox.PointToClient(Pos);
                m_picMgr.ChoosePicture(clientPos.X, clientPos.Y, pbx);
                BasePicture picture = m_picMgr.GetHitPicture();
                if (null != picture)
                {
                    //re-choose
                    Rectangle RWorkPictureBoxRectangle = this.RWorkPictureBox.RectangleToScreen(this.RWorkPictureBox.ClientRectangle);
                    System.Drawing.Point curPoint = Control.MousePosition;
                    Point curPos = new Point(curPoint.X, Control.MousePosition.Y);  //计算picturebox中的坐标
                    // The canvas test uses the canvas client rectangle in screen coordinates. A
                    // cursor over the canvas switches the target box to RWorkPictureBox and tells
                    // the manager through IsInRWorkPicBox.
                    if (RWorkPictureBoxRectangle.Contains(curPos))
                    {
                        pbx = RWorkPictureBox;
                        Point curClientPos = RWorkPictureBox.PointToClient(curPos);
                        // New arguments in canvas client coordinates with no button replace e, so
                        // Execute below receives canvas coordinates. Otherwise the original
                        // MouseDoubleClick arguments pass through unchanged.
                        e = new MouseEventArgs(MouseButtons.None, 0, curClientPos.X, curClientPos.Y, 0);
                        m_picMgr.IsInRWorkPicBox = true;
                    }
                    else
                    {
                        m_picMgr.IsInRWorkPicBox = false;
                        RWorkPictureBox.Invalidate(false);
                    }
                }
                // Execute runs with or without a hit, so the manager sees every double click.
                m_picMgr.Execute((MouseEventArgs)e, pbx);
                BasePicture hitPicture = m_picMgr.GetHitPicture();
                if (hitPicture != null)
                {
                    // Index 1 is texture mode; in colour mode or in the "款式" category only Execute
                    // runs.
                    if (FillTypeToolStripComboBox.SelectedIndex == 1 && m_curTreeRootName != "款式")
                    {
                        ChooseFillTexture(PaintBucketToolStripLabel, hitPicture);
                    }
                }
            }
        }

        /// <summary>
        /// Balances one queued download that failed. Only the counter changes, under the lock, so
        /// no marshalling to the UI thread is needed. Empty file names are not counted.
        /// </summary>
        private void FileQueue_OnFail(string fileName, string url)
        {
            try
            {
                // ShowLPicture never queues empty names, so a failure reported with an empty name
                // has no count to undo.
                if (fileName != "")
                {
                    lock (lockobj)
                    {
                        nDownloadFile--;
                    }
                }
            }
            catch (Exception e1)
            {
                System.Diagnostics.Debug.WriteLine(e1.ToString());
            }
        }
        /// <summary>
        /// Reacts to a finished download. When the control has a window handle, it decrements the
        /// counter and reloads the left box on the UI thread. Each completion reloads the whole
        /// current page from m_CurFileList as it is at that moment, so a page change before the
        /// callback runs shows the new page.
        /// </summary>
        private void FileQueue_OnComplate(string file, string url)
        {
            // Without a handle, BeginInvoke cannot marshal, so the completion is dropped and the
            // counter is not decremented.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke((Action)(() =>
                {
                    lock (lockobj)
                    {
                        nDownloadFile--;
                    }
                    // PictureMgr and LWorkPictureBox are touched only inside BeginInvoke, on the
                    // UI thread.
                    m_picMgr.InitSrcImageList(m_CurFileList, m_fileClient.ModelPath, LWorkPictureBox);
                }));
            }
                       
        }
        /// <summary>
        /// Resets to page 1 and shows the page count for the current file list and page size.
        /// </summary>
        public void initShowPage()
        {
            m_ShowCurPage = 1;
            // (Count - 1) / size + 1 rounds the page count up: 25 files at 10 per page gives 24/10
            // + 1 = 3. With 0 files, C# integer division of -1 by 10 truncates to 0, giving 1
            // page.
            TotalPage.Text = ((m_FileList.Count - 1) / m_ShowNumEvePage + 1).ToString();
            PositionPage.Text = m_ShowCurPage.ToString();
        }

        /// <summary>
        /// Shows the current page. It slices m_FileList into m_CurFileList and queues a download
        /// for each usable name. It then reloads the left box at once with whatever is already
        /// local, and each completion callback reloads it again.
        /// </summary>
        public void ShowLPicture()
        {
            m_CurFileList.Clear();
            // The page covers indices (page - 1) × size up to page × size - 1, capped by Count.
            // Page 3 of 10 with 25 files takes indices 20 to 24.
            for(int j=(m_ShowCurPage-1)*m_ShowNumEvePage;j<m_FileList.Count && j<m_ShowCurPage*m_ShowNumEvePage;j++)
            {
                FileDataNode item = m_FileList[j];
                m_CurFileList.Add(item);
            }
            // Counting and queueing happen together under the lock, so a callback cannot decrement
            // before the matching increment.
            lock(lockobj)
            {
                for (int i = 0; i < m_CurFileList.Count; ++i)
                {
                    if (m_CurFileList[i].fileName.Length != 0 && IsInModelPath(m_CurFileList[i].fileName))
                    {
                        nDownloadFile++;
                        FileQueue.Queue(m_CurFileList[i].fileName);
                    }
                }
            }
            // The manager is created here if it is still null; in that branch nothing is loaded
            // into the left box.
            if (m_picMgr == null)
            {
                m_picMgr = new PictureMgr(LWorkPictureBox, RWorkPictureBox);
                m_picMgr.SetPaintBucketLabel(PaintBucketToolStripLabel);
                m_picMgr.SetUndoButton(UndoToolStripButton);
                m_picMgr.SetRedoButton(ReDoToolStripButton); //关联按钮与图片管理器
                m_picMgr.SaveButton = SaveToolStripButton;
            }
            else
            {
                // Reads ModelPath from m_fileClient, so a tree click must have found the client
                // set up first.
                m_picMgr.InitSrcImageList(m_CurFileList, m_fileClient.ModelPath, LWorkPictureBox);
            }
           
        }

        /// <summary>
        /// Jumps to a typed page number. Values outside 1 to the page count are ignored, as is
        /// non-numeric text, whose parse exception is swallowed.
        /// </summary>
        private void GotoPage_TextChanged(object sender, EventArgs e)
        {
            try
            {
                int num = Convert.ToInt32(GotoPage.Text);
                // The upper bound uses the same rounded-up page count as initShowPage.
                if (num >= 1 && num <= (m_FileList.Count - 1) / m_ShowNumEvePage + 1)
                {
                    m_ShowCurPage = num;
                    PositionPage.Text = m_ShowCurPage.ToString();
                    ShowLPicture();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changes the page size and returns to page 1. Values of zero or less, or above the file
        /// count, are ignored. With an empty file list every value is ignored. Example: 25 files at
        /// 8 per page gives 24/8 + 1 = 4 pages.
        /// </summary>
        private void EveryPageShowNum_TextChanged(object sender, EventArgs e)
        {
            try
            {
                int num = Convert.ToInt32(EveryPageShowNum.Text);
                // Non-numeric text throws inside Convert.ToInt32 and is silently ignored by the
                // catch.
                if (num <= 0 || num > m_FileList.Count)
                    return;
                m_ShowCurPage = 1;
                PositionPage.Text = m_ShowCurPage.ToString();
                m_ShowNumEvePage = num;
                TotalPage.Text = ((m_FileList.Count - 1) / m_ShowNumEvePage + 1).ToString();
                ShowLPicture();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves back one page only from page 2 or later, so page 1 is a floor.
        /// </summary>
        private void MovePreviousPage_Click(object sender, EventArgs e)
        {
            if(m_ShowCurPage -1 >= 1)
            {
                m_ShowCurPage = m_ShowCurPage -1;
            PositionPage.Text = m_ShowCurPage.ToString();
            ShowLPicture();
            }
        }

        /// <summary>
        /// Moves forward only while a later page exists under the rounded-up page count.
        /// </summary>
        private void MoveNextPage_Click(object sender, EventArgs e)
        {
            if (m_ShowCurPage < (m_FileList.Count - 1) / m_ShowNumEvePage + 1)
            {
                m_ShowCurPage = m_ShowCurPage + 1;
                PositionPage.Text = m_ShowCurPage.ToString();
                ShowLPicture();
            }
        }

        /// <summary>
        /// With an empty list the last page is 1, so this shows an empty page.
        /// </summary>
        private void MoveLastPage_Click(object sender, EventArgs e)
        {
            m_ShowCurPage = (m_FileList.Count - 1) / m_ShowNumEvePage + 1;
            PositionPage.Text = m_ShowCurPage.ToString();
            ShowLPicture();
        }

        /// <summary>
        /// Always returns to page 1 and reloads it, even when already there.
        /// </summary>
        private void MoveFirstPage_Click(object sender, EventArgs e)
        {
            m_ShowCurPage = 1;
            PositionPage.Text = m_ShowCurPage.ToString();
            ShowLPicture();
        }

        /// <summary>
        /// Sets the shared pen width from the combo text; empty text and widths of zero or less
        /// leave the pen as it was.
        /// </summary>
        private void toolStripComboBox1_TextChanged(object sender, EventArgs e)
        {
            ToolStripComboBox combo = (ToolStripComboBox)sender;
            if (combo.Text != null && combo.Text != "")
            {
                // The KeyPress filter limits typed input to digits and decimal points.
                float width = float.Parse(combo.Text);
                if (width > 0)
                    m_pen.Width = width;
            }
        }
        //only number in tandomtextbox
        private void ComboBoxKeyPressOnlyNumber(object sender, KeyPressEventArgs e)	//检测是否为数字键
        {
            // Filters typing in the line-width combo so the text stays a decimal number. Only
            // digits, backspace and '.' get through. A '.' is refused when the box is empty. It is
            // also refused when adding it to the current text would stop the text from parsing as
            // a float.
            ToolStripComboBox combo = (ToolStripComboBox)sender;
            if ((e.KeyChar < '0' || e.KeyChar > '9'))
            {
                if (e.KeyChar != 8 && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }

            // The test always appends '.' at the end, wherever the caret is. "12" + "." = "12."
            // parses, so the point is allowed. "2.5" + "." fails while "2.5" parses, so a second
            // point is refused.
            if (e.KeyChar == '.')
            {
                if (combo.Text.Length <= 0)
                {
                    e.Handled = true;
                    return;
                }
                float f;
                float f2;
                // If the current text itself does not parse, the point is let through, so this
                // check never blocks input that is already invalid.
                bool result = float.TryParse(combo.Text, out f2);
                bool result2 = float.TryParse((combo.Text + e.KeyChar.ToString()), out f);
                if (!result2)
                {
                    if (result)
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        e.Handled = false;
                        return;
                    }
                }
            }
        }
        private void ToolStripTextKeyPressOnlyNumber(object sender, KeyPressEventArgs e)	//检测是否为数字键
        {
            // Applies the same digit and single-decimal-point filter to the alpha text box, wired
            // through its KeyPress event.
            ToolStripTextBox text = (ToolStripTextBox)sender;
            if ((e.KeyChar < '0' || e.KeyChar > '9'))
            {
                if (e.KeyChar != 8 && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }

            if (e.KeyChar == '.')
            {
                if (text.Text.Length <= 0)
                {
                    e.Handled = true;
                    return;
                }
                float f;
                float f2;
                bool result = float.TryParse(text.Text, out f2);
                bool result2 = float.TryParse((text.Text + e.KeyChar.ToString()), out f);
                if (!result2)
                {
                    if (result)
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        e.Handled = false;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// When the left panel resizes, the left picture box takes the panel's width and keeps its
        /// own height, and the manager re-lays out its pictures. The panel scrolls vertically, so
        /// the box may be taller than the panel.
        /// </summary>
        private void LPicBoxContainer_Panel1_ClientSizeChanged(object sender, EventArgs e)
        {
            SplitterPanel splitPanel1 = (SplitterPanel)sender;

            if (m_picMgr != null)
            {
                PictureBox pbx = m_picMgr.GetLWorkPictureBox();
                // Only the width follows the panel; the height stays as the manager's layout set
                // it.
                pbx.Size = new Size(splitPanel1.Size.Width, pbx.Size.Height);
                m_picMgr.AdjustAndUpdatePicBox(pbx, m_picMgr.GetPicturesList(pbx));
            }
        }

        /// <summary>
        /// Shows the picked eraser size on the drop-down and passes it to the manager. Each menu
        /// item's text is a whole number, so int.Parse receives only those values.
        /// </summary>
        private void toolStripDropDownButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            sender.GetType().ToString();
            ErasetoolStripDropDownButton.Text = e.ClickedItem.Text;
            // Takes effect at once, even while an erase stroke is set up, because
            // ErasePictureState gets the size when each press starts.
            m_picMgr.EraseSize = int.Parse(ErasetoolStripDropDownButton.Text);
        }

        /// <summary>
        /// Sets the manager's fill alpha from the box, read as a percentage per its label. Empty
        /// text gives 0, and "50.5" gives 50.5 because the key filter allows one decimal point.
        /// </summary>
        private void AlphaTextBox_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box sets alpha to 0 at once, not the last value typed.
            if (AlphaTextBox.Text == "")
                m_picMgr.Alpha = 0;
            else
                m_picMgr.Alpha = float.Parse(AlphaTextBox.Text);
        }

        /// <summary>
        /// Empties the manager's texture list that ChooseFillTexture adds to.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            m_picMgr.ClearFillTextureList();
        }
    }
}
