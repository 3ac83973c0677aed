/*
 * Hosts a COM-visible Windows Forms editor that shows, edits and saves a question layout of
 * pictures, arrows and topics drawn on one picture box. The host must set WebServer, WebRoot and
 * WebPort before Load, because Load uses them to build the file client that every download and
 * upload goes through. Load then fetches the file named by LayoutFile into the client's ModelPath,
 * parses it as JSON and passes it to the GraphicsManager, which owns the list of graphics. Mouse
 * and paint events on the picture box go to that manager. Saving turns every graphic into
 * LayoutData, uploads the layout and picture files, and raises UpdateSqlData with a JSON summary,
 * while SubmitAnswerResult and WrongAnswerResult exchange answer data for Topic items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace ClothingThemeEditor
{
    /// <summary>
    /// ComSourceInterfaces exposes this class's events to COM clients through the methods of
    /// IComEvents with matching names.
    /// </summary>
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IComEvents))]
    [Guid("2AE49F10-FBF5-456F-964F-2DDBF0FD378E")]
    public class MainEditor : UserControl, ActiveXSafety.IObjectSafety
    {
        /// <summary>
        /// Raised only at the end of SaveButton_Click, with the JSON of an EditorSQLData; with no
        /// subscriber the null-conditional call skips it.
        /// </summary>
        public delegate void UpdateSqlDataHandler(string strEditorSqlData);
        public event UpdateSqlDataHandler UpdateSqlData;

        public delegate void AnswerResultHandler(string strAnswerResultData);
        public event AnswerResultHandler AnswerResultData;

        GraphicsManager m_graphicsManager;
        /// <summary>
        /// Created only in MainEditor_Load when all server settings are present, so it stays null
        /// otherwise, and LayoutLoad, DownLoadFile and saving all depend on Load having got that
        /// far.
        /// </summary>
        public INSTALLLib.InstallCtl m_fileClient;//从服务器下载文件的类

        //编辑器状态
        public enum StudyMode
        {
            TEACH,//教学
            TEACH_EDIT
        }
        StudyMode m_mode;
        public StudyMode mode
        {
            get{ return m_mode; }
            set{ m_mode = value; }
        }

        /// <summary>
        /// These fields are read in MainEditor_Load, so the host must assign the matching
        /// properties before the control loads.
        /// </summary>
        string m_WebServer;
        string m_WebRoot;
        int m_WebPort;
        uint m_EditorNumber;
        string m_LayoutFile;
        public string WebServer
        {
            get { return m_WebServer; }
            set { m_WebServer = value; }
        }
        public string WebRoot
        {
            get { return m_WebRoot; }
            set { m_WebRoot = value; }
        }
        public int WebPort
        {
            get { return m_WebPort; }
            set { m_WebPort = value; }
        }

        public uint EditorNumber
        {
            get { return m_EditorNumber; }
            set { m_EditorNumber = value; }
        }

        public string LayoutFile
        {
            get { return m_LayoutFile; }
            set { m_LayoutFile = value; }
        }

        public MainEditor()
        {
            InitializeComponent();
            // The manager gets this control at construction, before any layout exists; LayoutInit
            // fills it later.
            m_graphicsManager = new GraphicsManager(this);
        }

        #region Events

        private void MainEditor_Load(object sender, System.EventArgs e)
        {
            // Giving the picture box focus lets its KeyDown handler receive the Delete key.
            EditPictureBox.Select();
            // Save starts disabled; only SaveButtonEnable turns it back on.
            SaveButton.Enabled = false;

            // All three settings are required, and a WebPort of 0 counts as unset; on failure the
            // method returns early, so the toolbar stays visible and no layout is loaded.
            if (null != m_WebRoot && null != m_WebServer && 0 != m_WebPort)
            {
                m_fileClient = new INSTALLLib.InstallCtl();
                m_fileClient.WebServer = m_WebServer;//获得服务器IP
                m_fileClient.WebRoot = m_WebRoot;
                m_fileClient.WebPort = m_WebPort;
            }
            else
            {
                MessageBox.Show("未初始化服务器地址，端口等");
                return;
            }

            if (StudyMode.TEACH == mode)
            {
                EditToolStrip.Visible = false;
            }

            // An empty LayoutFile leaves an empty canvas, because LayoutLoad returns at once.
            LayoutLoad(m_EditorNumber, m_LayoutFile);
            

           
        }

        public void LayoutLoad(uint nEditorNumber, string strLayoutFile)
        {
            if (string.IsNullOrEmpty(strLayoutFile))//不存在布局数据
            {
                return;
            }
            //通过文件名字加载布局文件
            bool bDownload = DownLoadFile(strLayoutFile);
            // A failed download shows a message and leaves the canvas unchanged.
            if (!bDownload)
            {
                MessageBox.Show(string.Format("布局文件 {0} 下载失败", strLayoutFile));
                return;
            }

            // Reads the same concatenated path that DownLoadFile checked, so the two must build it
            // the same way.
            string strJson = File.ReadAllText(m_fileClient.ModelPath + strLayoutFile);

            LayoutData layoutData = JsonHelper.parse<LayoutData>(strJson);
            m_graphicsManager.LayoutInit(layoutData, EditPictureBox);

            if (StudyMode.TEACH_EDIT == mode)
            {
                // Only TEACH_EDIT changes the operation state here; TEACH keeps whatever state
                // LayoutInit leaves.
                m_graphicsManager.ChangeGraphicsOpState(new ChooseGraphicsOp());//转变操作状态
            }
            EditPictureBox.Invalidate(false);

        }

        public void EditPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Taking focus back on each press lets Delete work again after a toolbar click has
            // moved focus away.
            EditPictureBox.Select();
            m_graphicsManager.Down(EditPictureBox, new Point(e.X, e.Y));
        }

        public void EditPictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            m_graphicsManager.Move(EditPictureBox, new Point(e.X, e.Y));
            // Repaints on every mouse move, even when no button is held.
            EditPictureBox.Invalidate(false);
        }

        public void EditPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            m_graphicsManager.Up(ArrowButton, EditPictureBox, new Point(e.X, e.Y));
        }
        public void SaveButtonEnable(bool bEnable)
        {
            SaveButton.Enabled = bEnable;
        }

        /// <summary>
        /// Only graphics whose exact runtime type is Topic take part; each writes its answers into
        /// the same AnswerResult tagged with EditorNumber, and the result is returned as JSON.
        /// </summary>
        public string SubmitAnswerResult()//提交答题结果
        {
            AnswerResult answerResult = new AnswerResult();
            answerResult.editorNumber = EditorNumber;
            for (int i = 0; i < m_graphicsManager.ListGraphics.Count; ++i)
            {
                VirtualGraphics virtualGraphics = m_graphicsManager.ListGraphics[i];
                if (virtualGraphics.GetType() == typeof(Topic))
                {
                    Topic topic = (Topic)virtualGraphics;
                    topic.ToAnswerResult(answerResult);
                }
            }
            return JsonHelper.stringify(answerResult);
        }

        //发送错误答题信息
        public void WrongAnswerResult(string strWrongAnswer)
        {
            if (string.IsNullOrEmpty(strWrongAnswer))
            {
                return;
            }
            // The input is a comma-separated list of topic numbers such as "3,7"; every Topic
            // receives every number and decides for itself whether it matches. An empty entry such
            // as "3,,7" or a non-numeric one makes Convert.ToUInt32 throw.
            string[] strArray = strWrongAnswer.Split(',');
            for (int i = 0; i < m_graphicsManager.ListGraphics.Count; ++i)
            {
                VirtualGraphics virtualGraphics = m_graphicsManager.ListGraphics[i];
                for (int j = 0; j < strArray.Length; ++j)
                {
                    uint nTopicNumber = Convert.ToUInt32(strArray[j]);
                    if (virtualGraphics.GetType() == typeof(Topic))
                    {
                        Topic topic = (Topic)virtualGraphics;
                        topic.ChangeAnswerColor(nTopicNumber);
                    }
                }
            }
            EditPictureBox.Invalidate(false);
        }

        private void EditPictureBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes graphics only in TEACH_EDIT, and the manager decides which ones go.
            if (Keys.Delete == e.KeyCode && StudyMode.TEACH_EDIT == mode)
            {
                m_graphicsManager.RemoveGraphics();
                EditPictureBox.Invalidate(false);
            }
        }
        private void EditPictureBox_Paint(object sender, PaintEventArgs e)
        {
            m_graphicsManager.Paint(e.Graphics);
        }
        private void ArrowButton_Click(object sender, EventArgs e)
        {
            m_graphicsManager.ChangeGraphicsOpState(new AddArrowGraphics());//转变操作状态
            ((ToolStripButton)sender).BackColor = Color.Red;
            EditPictureBox.Cursor = Cursors.Cross;
            UpdateToolStrip(sender, EditToolStrip);
        }

        private void PictureButton_Click(object sender, EventArgs e)
        {
            // Unlike the arrow button, the picture button resets the others but does not colour
            // itself.
            UpdateToolStrip(sender, EditToolStrip);

            using OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "所有图片文件|*.jpg;*.png;*.gif;*.bmp|Jpeg图像(*.jpg)|*.jpg|gif图像(*.gif)|*.gif|png图像(*.png)|*.png|位图图像(*.bmp)|*.bmp|所有文件(*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    //逻辑存图片
                    m_graphicsManager.AddGraphics(new Picture(dlg.FileName));
                    m_graphicsManager.ChangeGraphicsOpState(new ChooseGraphicsOp());//转变操作状态
                    EditPictureBox.Invalidate(false);

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error On Opening File:" + ex.Message);
                }
            }
        }

        private void TopicButton_Click(object sender, EventArgs e)
        {
            // The new topic operation gets the manager, so it can add the topic itself.
            m_graphicsManager.ChangeGraphicsOpState(new AddTopicOp(m_graphicsManager));
            EditPictureBox.Cursor = Cursors.Cross;
            UpdateToolStrip(sender, EditToolStrip);
        }

        /// <summary>
        /// Resets the background of every toolbar item except the sender to the toolbar's own
        /// colour.
        /// </summary>
        private void UpdateToolStrip(object sender, ToolStrip toolStrip)
        {
            ToolStripItemCollection toolItemArray = toolStrip.Items;
            for (int i = 0; i < toolItemArray.Count; ++i)
            {
                ToolStripItem toolItem = toolItemArray[i];
                if (toolItem != (ToolStripItem)sender)
                {
                    toolItem.BackColor = Color.CadetBlue;//重置按键背景颜色
                }
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            LayoutData layoutData = new LayoutData();
            //先确保所有图元存在
            for (int i = 0; i < m_graphicsManager.ListGraphics.Count; ++i)
            {
                VirtualGraphics virtualGraphics = m_graphicsManager.ListGraphics[i];
                if (!virtualGraphics.IsToGraphicsData())
                {
                    return;
                }
            }
            //数据顺序转列表
            for (int i = 0; i < m_graphicsManager.ListGraphics.Count; ++i)
            {
                VirtualGraphics virtualGraphics = m_graphicsManager.ListGraphics[i];
                // The list index becomes the stored z-order, so the saved order matches the
                // drawing order.
                virtualGraphics.ToGraphicsData(layoutData, i);
            }
            string strJson = JsonHelper.stringify(layoutData);
            // For example, EditorNumber 12 gives "layout_12.wrl"; it is written to the temp
            // folder, uploaded, then deleted locally.
            string strFilename = "layout_"+EditorNumber.ToString() + ".wrl";
            string strNewFile = Path.Combine(Path.GetTempPath(), strFilename);
            File.WriteAllText(strNewFile, strJson);
            m_fileClient.UploadFile(strNewFile);//存layout的json文件到服务器
            File.Delete(strNewFile);
            //保存该试题布局所包含的所有图片到服务器
            for (int i = 0; i < layoutData.pictureArray.Count; ++i)
            {
                PictureData picture = layoutData.pictureArray[i];
                // A picture's file is missing when it was added in this session or deleted by an
                // earlier save, so the in-memory image is written there as PNG first; because the
                // file is deleted after upload, the next save writes it again.
                if (!File.Exists(picture.file))//每次编辑器里的文件的路径都位于同一个位置，如果存在说明不需要再新生成图片，
                {
                    picture.Image.Save(picture.file,System.Drawing.Imaging.ImageFormat.Png);//将加载的图片复制到该路径下重新命名
                }
                m_fileClient.UploadFile(picture.file);//存图片文件到服务器
                File.Delete(picture.file);
            }
            //将该试题的编辑好的题目信息存为sql数据发给服务器
            EditorSQLData editorSQLData = new EditorSQLData();
            editorSQLData.editorNumber = EditorNumber;
            editorSQLData.layoutFile = strFilename;
            for (int i = 0; i < layoutData.topicArray.Count; ++i)
            {
                TopicData topicData = layoutData.topicArray[i];
                TopicSqlData topicSqlData = new TopicSqlData();
                topicSqlData.number = topicData.number;
                topicSqlData.correctAnswer = topicData.CorrectAnswer;
                topicSqlData.score = topicData.score;
                editorSQLData.topicArray.Add(topicSqlData);
            }
            for (int i = 0; i < layoutData.pictureArray.Count; ++i)
            {
                PictureData picture = layoutData.pictureArray[i];
                PictureSqlData pictureSqlData = new PictureSqlData();
                pictureSqlData.fileName = picture.fileName;
                editorSQLData.pictureArray.Add(pictureSqlData);
            }
            string strEditorSQLDataJson = JsonHelper.stringify(editorSQLData);
            UpdateSqlData?.Invoke(strEditorSQLDataJson);//委托更新sql语句
        }

        #endregion//events

        #region 下载文件
        /// <summary>
        /// Fetches with GetModelFile, or with GetFile when bPicture is set, and returns true only
        /// if a missing file appears afterwards. When the file is already present it asks
        /// IsWrlLastest, fetches again if the answer is no, and still returns true unless that
        /// fetch throws. Exceptions from the first fetch are not caught.
        /// </summary>
        public bool DownLoadFile(string strFileName,bool bPicture = false)
        {
            string strFile = m_fileClient.ModelPath + strFileName;
            if (!File.Exists(strFile))//本地需要下载
            {
                if (!bPicture)
                {
                    m_fileClient.GetModelFile(strFileName);//获取下默认文件
                    
                }
                else
                {

                    m_fileClient.GetFile(strFileName);  //获取下默认文件

                }
                if (File.Exists(strFile))
                {
                    return true;
                }
            }
            else //本地存在依然需要验证版本号是否最新
            {
                FileInfo file=new FileInfo(strFile);
                // The local file length, cast to int, is what is sent for the version check.
                bool result = m_fileClient.IsWrlLastest(strFileName, (int)file.Length);
                if (!result)//不是最新的，需要下载
                {
                    try
                    {
                        if (!bPicture)
                        {
                            m_fileClient.GetModelFile(strFileName);//获取下默认文件

                        }
                        else
                        {

                            m_fileClient.GetFile(strFileName);  //获取下默认文件

                        }
                        
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }      
        #endregion

        #region 新增文件到服务器
        private bool UpLoadFile(string strFileName)
        {
            // An empty name returns false; a null name throws on Length.
            if( 0 == strFileName.Length)
            {
                return false;
            }

            m_fileClient.UploadFile(strFileName);
            return true;
        }
        #endregion


        /// <summary>
        /// Ignores riid and reports fixed option flags for every interface, returning 0.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            pdwSupportedOptions = (int)ActiveXSafety.ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER;
            pdwEnabledOptions = (int)ActiveXSafety.ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            return 0; //S_OK
        }

        /// <summary>
        /// Accepts any requested options without storing them.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return 0; //S_OK
        }

        #region 组件设计器生成的代码

        private IContainer components = null;

        private ToolStrip EditToolStrip;
        private ToolStripButton ArrowButton;
        private ToolStripButton PictureButton;
        private ToolStripButton TopicButton;
        private PictureBox EditPictureBox;
        private ToolStripButton SaveButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a toolbar of four buttons in the order Arrow, Picture, Topic, Save, above a
        /// picture box that fills the rest, and wires up all the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainEditor));
            this.EditToolStrip = new ToolStrip();
            this.ArrowButton = new ToolStripButton();
            this.PictureButton = new ToolStripButton();
            this.TopicButton = new ToolStripButton();
            this.SaveButton = new ToolStripButton();
            this.EditPictureBox = new PictureBox();
            this.EditToolStrip.SuspendLayout();
            ((ISupportInitialize)(this.EditPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // EditToolStrip
            // 
            this.EditToolStrip.BackColor = Color.CadetBlue;
            this.EditToolStrip.Items.AddRange(new ToolStripItem[] {
            this.ArrowButton,
            this.PictureButton,
            this.TopicButton,
            this.SaveButton});
            this.EditToolStrip.Location = new Point(0, 0);
            this.EditToolStrip.Name = "EditToolStrip";
            this.EditToolStrip.Size = new Size(514, 25);
            this.EditToolStrip.TabIndex = 0;
            this.EditToolStrip.Text = "toolStrip1";
            // 
            // ArrowButton
            // 
            this.ArrowButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ArrowButton.Image = ((Image)(resources.GetObject("ArrowButton.Image")));
            this.ArrowButton.ImageTransparentColor = Color.Magenta;
            this.ArrowButton.Name = "ArrowButton";
            this.ArrowButton.Size = new Size(23, 22);
            this.ArrowButton.Text = "添加一个箭头";
            this.ArrowButton.Click += new EventHandler(this.ArrowButton_Click);
            // 
            // PictureButton
            // 
            this.PictureButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.PictureButton.Image = ((Image)(resources.GetObject("PictureButton.Image")));
            this.PictureButton.ImageTransparentColor = Color.Magenta;
            this.PictureButton.Name = "PictureButton";
            this.PictureButton.Size = new Size(23, 22);
            this.PictureButton.Text = "添加一个图片";
            this.PictureButton.Click += new EventHandler(this.PictureButton_Click);
            // 
            // TopicButton
            // 
            this.TopicButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.TopicButton.Image = ((Image)(resources.GetObject("TopicButton.Image")));
            this.TopicButton.ImageTransparentColor = Color.Magenta;
            this.TopicButton.Name = "TopicButton";
            this.TopicButton.Size = new Size(23, 22);
            this.TopicButton.Text = "添加一个题目";
            this.TopicButton.Click += new EventHandler(this.TopicButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.SaveButton.Image = ((Image)(resources.GetObject("SaveButton.Image")));
            this.SaveButton.ImageTransparentColor = Color.Magenta;
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new Size(23, 22);
            this.SaveButton.Text = "保存";
            this.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            // 
            // EditPictureBox
            // 
            this.EditPictureBox.BackColor = SystemColors.InactiveBorder;
            this.EditPictureBox.Dock = DockStyle.Fill;
            this.EditPictureBox.Font = new Font("宋体", 9F);
            this.EditPictureBox.Location = new Point(0, 25);
            this.EditPictureBox.Name = "EditPictureBox";
            this.EditPictureBox.Size = new Size(514, 478);
            this.EditPictureBox.TabIndex = 1;
            this.EditPictureBox.TabStop = false;
            this.EditPictureBox.KeyDown += new KeyEventHandler(this.EditPictureBox_KeyDown);
            this.EditPictureBox.Paint += new PaintEventHandler(this.EditPictureBox_Paint);
            this.EditPictureBox.MouseDown += new MouseEventHandler(this.EditPictureBox_MouseDown);
            this.EditPictureBox.MouseMove += new MouseEventHandler(this.EditPictureBox_MouseMove);
            this.EditPictureBox.MouseUp += new MouseEventHandler(this.EditPictureBox_MouseUp);
            // 
            // MainEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.EditPictureBox);
            this.Controls.Add(this.EditToolStrip);
            this.Name = "MainEditor";
            this.Size = new Size(514, 503);
            this.Load += new EventHandler(this.MainEditor_Load);
            this.EditToolStrip.ResumeLayout(false);
            this.EditToolStrip.PerformLayout();
            ((ISupportInitialize)(this.EditPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
