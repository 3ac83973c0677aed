/*
 * Manages two picture boxes: a left list of source pictures laid out in rows, and a right canvas
 * of layered pictures kept sorted by NLayer, with a main state and a child state object handling
 * mouse input on the canvas. The left box is rendered into an offscreen bitmap assigned to the
 * box; the right box is only invalidated, and its paint handler is expected to call
 * DrawRWorkPictures. Paste, layer moves, region fills, erasing and merging are recorded as Command
 * objects in an undo list capped at 30 entries, and any new command clears the redo list.
 * Paint-bucket fills run a scanline flood fill over 32bpp ARGB locked bitmaps, sometimes over a
 * composite of the clicked layer and overlapping higher layers. ToJsonData uploads the rendered
 * layers and serialises their layout, and InitProjectGraphics rebuilds the canvas from that
 * layout. The undo, redo and save buttons and the paint-bucket label are dereferenced without null
 * checks, so their setters must run before the methods that use them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Drawing2D;
using System.Security;
using System.Runtime.Serialization.Json;
using INSTALLLib;
using ClothingSplice.Helper;
using ClothingSplice.Commands;


namespace ClothingSplice
{
    /// <summary>
    /// Owns both picture lists, the undo and redo stacks, the tool settings (tolerance, material
    /// ratio, alpha, fill source) and the current state objects; the fill, draw and erase methods
    /// all operate on the picture most recently hit-tested into m_HitPicture.
    /// </summary>
    public class PictureMgr
    {
        /// <summary>
        /// Texture scale as a percentage, backed by the same field as SetMaterialRatio;
        /// RegionFillAlpha divides it by 100, so 100 keeps the material size and 50 halves both
        /// sides.
        /// </summary>
        public int NMaterialRatio
        {
            get { return m_nMaterialRatio; }
            set { m_nMaterialRatio = value; }
        }
        /// <summary>
        /// Eraser radius value with a default of 8; RegionErase receives its radius as a parameter,
        /// so this property only holds the value for callers to pass in.
        /// </summary>
        public int EraseSize
        {
            get { return m_EraseSize; }
            set { m_EraseSize = value; }
        }
        /// <summary>
        /// Fill opacity as a percentage; RegionFillByColor passes m_Alpha / 100 to MixColor, so 100
        /// replaces the pixel colour outright and 50 blends the old colour and the fill colour half
        /// and half.
        /// </summary>
        public float Alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public ToolStripButton SaveButton
        {
            get { return m_saveButton; }
            set { m_saveButton = value; }
        }
        private int m_EraseSize = 8;
        private float m_Alpha = 100;
        /// <summary>
        /// Currently selected tool; ChangeChildState maps the flip, delete and paint-bucket values
        /// to child states, and RWorkPicBoxChoosePicture tests adjust handles first only when the
        /// value is MOVE.
        /// </summary>
        public enum ToolsType
        {
            NONE = 0,		// 无
            MOVE = 1,		// 移动
            DELETE = 2,		// 删除
            FILP_VERTICAL = 3,	// 处理垂直翻转
            FILP_HORIZ = 4,	// 处理水平翻转
            PAINTBUCKET_FILL = 5,	// 颜料桶填充
            TEXT = 6,               //文字
            ERASER = 7,             //橡皮擦
            DRAW = 8,               // 画线
            ROTATEFREE = 9,         //任意角度自由旋转
        }
        /// <summary>
        /// Direction for ChangeLayer: UP and DOWN swap layer values with the neighbouring picture,
        /// while TOP and BOTTOM give the picture a value just past the current highest or lowest
        /// layer.
        /// </summary>
        public enum AdjustLayerType
        {
            UP = 0,	// 上移
            DOWN = 1,		// 下移
            TOP = 2,		// 顶层
            BOTTOM = 3,	// 底层
        }

        public enum DrawType
        {
            NONE = 0, //非画图模式
            STRAIGHT = 1, //画实线
            DASH = 2, //画虚线
            CURVE = 3, //画曲线
            BRUSH = 4, //笔刷
        }

        /// <summary>
        /// FillTexture entries appended by CreateNewTexture; RegionFillAlpha always fills with the
        /// last entry in the list.
        /// </summary>
        private List<FillTexture> m_listFillTexture = new List<PictureMgr.FillTexture>();	// 纹理列表
        /// <summary>
        /// Newest command at the end; commands enter through AddUndoCmd (which enforces the cap)
        /// and move between this list and the redo list in Undo and Redo.
        /// </summary>
        public List<Command> m_undoCmdList = new List<Command>();
        public List<Command> m_redoCmdList = new List<Command>();
        /// <summary>
        /// Held by DrawRWorkPictures while it walks the right-side list; any code that changes that
        /// list from another thread needs to take the same lock to keep the iteration consistent.
        /// </summary>
        public object m_locker = new object();

        /// <summary>
        /// Both picture lists start empty, the main state starts as ChoosePictureState with a
        /// NullState child, tolerance is 20, material ratio 100 and the undo cap 30; the buttons
        /// and paint-bucket label stay null until their setters are called.
        /// </summary>
        public PictureMgr(PictureBox LWorkPicBox, PictureBox RWorkPicBox)
        {
            m_LPicturesList = new List<object>();
            m_RPictureList = new List<object>();

            m_LWorkPicBox = LWorkPicBox;
            m_RWorkPicBox = RWorkPicBox;
            m_pCurState = new ChoosePictureState();
            m_pCurStateChild = new NullState();

            m_bUpdate = false;
            m_HitPicture = null;
            m_curToolType = ToolsType.NONE;
            m_bInRWorkPicBox = false;
            m_nTolerance = 20;
            m_nMaterialRatio = 100;
            m_bFillSource = false;
            m_nMaxUndoCounts = 30;
            // Replaces the list created by the field initializer; the capacity of 30 only
            // preallocates space, and the actual cap is enforced in AddUndoCmd.
            m_undoCmdList = new List<Command>(m_nMaxUndoCounts);
            m_listFillTexture = new List<PictureMgr.FillTexture>();
        }

        // 初始化源图片
        public void InitSrcImageList(List<FileDataNode> fileDataArray, string strLocalPath, PictureBox picBox)
        {

            // Clears the target list and rebuilds it from the nodes; nodes with an empty file name
            // are skipped entirely. Layout and redraw afterwards always work on the left list,
            // whichever box is passed.
            GetPicturesList(picBox).Clear();
            foreach (FileDataNode node in fileDataArray)
            {
                // Each picture receives SetUpdate as its callback, which is how a picture raises
                // m_bUpdate so that ChoosePicture knows to repaint.
                BasePicture picture = new BasePicture(new SetUpdateCallback(SetUpdate));
                if (node.fileName.Length != 0)
                {
                    // The path is plain string concatenation, so strLocalPath must already end
                    // with a directory separator. A file not yet on disk shows the Downloading
                    // resource until UpdatePicBoxByFile replaces it.
                    if (File.Exists(strLocalPath + node.fileName))
                    {
                        // Image.FromFile keeps the file open for as long as the image lives.
                        picture.m_renderImg = Image.FromFile(strLocalPath + node.fileName);
                    }
                    else
                    {
                        picture.m_renderImg = ClothingSpliceRes.Downloading;
                    }
                    picture.m_srcFileName = node.fileName;
                    AddPicture(picture, picBox);
                }
            }
            AdjustAndUpdatePicBox(picBox, m_LPicturesList);
        }
        //重新刷新新下载的图片
        public void UpdatePicBoxByFile(string fileName, PictureBox picBox,string strLocalPath)
        {
            // Swaps in the freshly downloaded file for every picture whose source name matches; it
            // does not redraw, so the caller has to refresh the box afterwards.
            List<Object> pictureList = GetPicturesList(picBox);
            foreach(Object ob in pictureList)
            {
                BasePicture picture = ob as BasePicture;
                if (picture.m_srcFileName == fileName && File.Exists(strLocalPath + fileName))
                {

                    picture.m_renderImg = Image.FromFile(strLocalPath + fileName);
                }
            }
        }

        // 初始化方案图片
        public void InitProjectGraphics(ProjectData projectData, string strModelPath)
        {
            // Clearing both histories here means Undo cannot step back into the previously loaded
            // project.
            this.m_RPictureList.Clear();
            this.m_undoCmdList.Clear();
            this.m_redoCmdList.Clear();
            for (int i = 0; i < projectData.graphicsList.Count; i++)
            {
                GraphicsData graphicsData = projectData.graphicsList[i];

                LayerPicture RPic = new LayerPicture(new SetUpdateCallback(SetUpdate));
                RPic.NLayer = graphicsData.layer;
                RPic.m_fAngle = graphicsData.angle;

                // The rect string is "X@Y@W@H", optionally followed by "@flip" and "@imgType",
                // matching what ToJsonData writes; for example "10@20@300@400@1@2" gives a
                // rectangle at (10,20) sized 300x400, flip value 1 and image type 2.
                string[] rect = graphicsData.rect.Split('@');

                RPic.LpRect = new Rectangle(Convert.ToInt32(rect[0]), Convert.ToInt32(rect[1]), Convert.ToInt32(rect[2]), Convert.ToInt32(rect[3]));
                // The handle points are recomputed from LpRect right after it is set, so hit
                // testing and the collision checks use the loaded position.
                RPic.RecountAdjustAreaPts();
                RPic.m_srcFileName = graphicsData.srcFile;
                // The file image is copied into a new Bitmap and then disposed, so the file on
                // disk is not kept open.
                Image image = Image.FromFile(strModelPath + graphicsData.srcFile);
                RPic.SrcImage = new Bitmap(image);
                image.Dispose();
                RPic.m_flipType = LPFlipType.None;
                // A stored flip is reapplied to SrcImage: Horiz maps to FlipX, Vertical to FlipY,
                // and any other non-None value to a 180 degree rotation, which equals flipping on
                // both axes.
                if (rect.Length >= 5)
                {
                    RPic.m_flipType = (LPFlipType)Convert.ToInt32(rect[4]);

                    if (RPic.m_flipType != LPFlipType.None)
                    {
                        System.Drawing.RotateFlipType flipType;
                        if (RPic.m_flipType == LPFlipType.Horiz)
                        {
                            flipType = System.Drawing.RotateFlipType.RotateNoneFlipX;
                        }
                        else if (RPic.m_flipType == LPFlipType.Vertical)
                        {
                            flipType = System.Drawing.RotateFlipType.RotateNoneFlipY;
                        }
                        else
                        {
                            flipType = System.Drawing.RotateFlipType.Rotate180FlipNone;
                        }
                        // The flip is applied to a copy, and the copy replaces SrcImage.
                        Bitmap tmpBitmap = new Bitmap(RPic.SrcImage);
                        tmpBitmap.RotateFlip(flipType);
                        RPic.SrcImage = tmpBitmap;
                    }
                }

                if (rect.Length >= 6)
                {
                    RPic.m_imgType = (ImgType)Convert.ToInt32(rect[5]);
                }

                // The render image is loaded from its own file and copied into a Bitmap for the
                // same file-release reason; it becomes what the canvas draws.
                Image rimage = Image.FromFile(strModelPath + graphicsData.renderFile);
                Bitmap bitmapRender = new Bitmap(rimage);
                rimage.Dispose();
                RPic.m_renderImg = bitmapRender;
                // NewImage is regenerated from SrcImage at the saved rectangle size, so it matches
                // LpRect in pixel dimensions.
                RPic.NewImage = RPic.GetNewImage(RPic.SrcImage, RPic.LpRect.Width, RPic.LpRect.Height);

                // AddRPicture re-sorts after each addition, so the list is in layer order before
                // the final renumbering.
                AddRPicture(RPic);
            }

            // 调整 m_RPictureList 层次
            ReadjustPictureListLayer();
        }

        /// <summary>
        /// Left box: the picture is simply appended. Right box: the picture gets its handle points,
        /// a layer one above the last entry, and is appended without re-sorting; this keeps order
        /// only because the new value is the largest. The save button must already be set.
        /// </summary>
        public void AddPicture(object picture, PictureBox picBox)
        {
            if (m_LWorkPicBox == picBox)
            {
                m_LPicturesList.Add(picture);
            }
            else
            {
                LayerPicture lyPic = (LayerPicture)picture;
                lyPic.CalcAdjustAreaPts();
                // 添加图层
                if (m_RPictureList.Count == 0)
                {
                    lyPic.NLayer = 0;
                }
                else
                {
                    // The right list is sorted ascending by layer, so the last entry is the
                    // topmost; with layers 0, 1 and 5 the new picture gets 6.
                    LayerPicture preLyPic = (LayerPicture)m_RPictureList[m_RPictureList.Count - 1];
                    lyPic.NLayer = preLyPic.NLayer + 1;
                }
                m_RPictureList.Add(lyPic);

                m_saveButton.Enabled = true;
            }

        }

        /// <summary>
        /// Keeps a clone as the clipboard; Paste clones it again, so the same copy can be pasted
        /// any number of times and each paste is a separate instance.
        /// </summary>
        public void Copy(LayerPicture lyPic)
        {
            m_clonePic = lyPic.Clone();
        }

        public void Paste()
        {
            if (m_clonePic != null)
            {
                // A null clipboard makes Paste do nothing. The pasted picture goes one layer above
                // the current top, or 0 on an empty canvas.
                LayerPicture pastePic = m_clonePic.Clone();
                if (m_RPictureList.Count != 0)
                {
                    LayerPicture preLyPic = (LayerPicture)m_RPictureList[m_RPictureList.Count - 1];
                    pastePic.NLayer = preLyPic.NLayer + 1;
                }
                else
                {
                    pastePic.NLayer = 0;
                }
                AddRPicture(pastePic);
                // The picture is already on the canvas when the command is recorded, so it is only
                // added to the history; ChangeLayer, by contrast, calls Redo to apply its command.
                ClothingSplice.RES.AddPictureCommand addGrapCmd = new RES.AddPictureCommand(this, pastePic);
                AddUndoCmd(addGrapCmd);
            }
        }

        // 调整 m_RPictureList 的层次
        private void ReadjustPictureListLayer()
        {
            // Layer values follow list positions, so this is only meaningful when the list is
            // already sorted by layer.
            for (int i = 0; i < m_RPictureList.Count; i++)
            {
                LayerPicture lyPic = (LayerPicture)m_RPictureList[i];
                lyPic.NLayer = i;
            }
        }

        // 调整图层顺序
        public void ChangeLayer(LayerPicture lyPic, AdjustLayerType type)
        {
            // 获取选中图片的索引
            int curIndex = -1;
            // The picture is searched for by reference, and its index decides whether it is
            // already at the top or bottom.
            for (int index = 0; index < m_RPictureList.Count; index++)
            {
                LayerPicture curLyPic = (LayerPicture)m_RPictureList[index];
                if (lyPic == curLyPic)
                {
                    curIndex = index;
                    break;
                }
            }

            // A picture that is not in the right list produces no command at all.
            if (curIndex == -1)
            {
                return;
            }

            switch (type)
            {
                case AdjustLayerType.TOP:
                    {
                        if (curIndex == (m_RPictureList.Count - 1))
                        {
                            // 当前图层位于顶层,无需调整
                            return;
                        }
                        // One above the current maximum, so with layers 0, 1 and 2 the picture
                        // becomes 3 and sorts to the end; the command is recorded first and then
                        // Redo applies it.
                        int maxLayerValue = ((LayerPicture)m_RPictureList[m_RPictureList.Count - 1]).NLayer + 1;
                        TransformLayerCommand undoCmd = new TransformLayerCommand(lyPic, maxLayerValue);
                        this.AddUndoCmd(undoCmd);
                        undoCmd.Redo();
                        break;
                    }
                case AdjustLayerType.BOTTOM:
                    {
                        if (curIndex == 0)
                        {
                            // 当前图层位于底层,无需调整
                            return;
                        }
                        // One below the current minimum, so with layers 0, 1 and 2 the picture
                        // becomes -1; the value can go negative until ReadjustPictureListLayer
                        // runs.
                        int minLayerValue = ((LayerPicture)m_RPictureList[0]).NLayer - 1;
                        TransformLayerCommand undoCmd = new TransformLayerCommand(lyPic, minLayerValue);
                        this.AddUndoCmd(undoCmd);
                        undoCmd.Redo();
                        break;
                    }
                case AdjustLayerType.UP:
                    {
                        if (curIndex == (m_RPictureList.Count - 1))
                        {
                            // 当前图层位于顶层,无需调整
                            return;
                        }
                        // 与上一个图层交换
                        SwapLayerCommand undoCmd = new SwapLayerCommand(lyPic,(LayerPicture)m_RPictureList[curIndex+1]);
                        // The swap partner is the next index, which is the picture directly above
                        // because the list is sorted by layer.
                        this.AddUndoCmd(undoCmd);
                        undoCmd.Redo();
                        break;
                    }
                case AdjustLayerType.DOWN:
                    {
                        if (curIndex == 0)
                        {
                            // 当前图层位于底层,无需调整
                            return;
                        }
                        // 与下一个图层交换
                        SwapLayerCommand undoCmd = new SwapLayerCommand(lyPic, (LayerPicture)m_RPictureList[curIndex - 1]);
                        // The swap partner is the previous index, the picture directly below.
                        this.AddUndoCmd(undoCmd);
                        undoCmd.Redo();
                        break;
                    }
                default:
                    break;
            }

            // Re-sorting makes list order match the new layer values again; the early returns skip
            // it because nothing changed.
            m_RPictureList.Sort(new ICompareLayer());
        }

        public void AddRPicture(LayerPicture lyPic)
        {

            // List order is drawing order, index 0 first, so sorting after each add keeps higher
            // layers painted over lower ones.
            m_RPictureList.Add(lyPic);
            m_RPictureList.Sort(new ICompareLayer());
            m_saveButton.Enabled = true;
        }

        public void DelRPicture(LayerPicture lyPic)
        {

            // Removal is by reference; unlike DeletePicture, this does not touch the save button.
            m_RPictureList.Remove(lyPic);
            m_RPictureList.Sort(new ICompareLayer());
        }

        /// <summary>
        /// The hit picture is reset first, so a click on empty space leaves nothing selected. The
        /// box repaints only if a picture's callback set m_bUpdate, and the flag is not cleared
        /// here.
        /// </summary>
        public void ChoosePicture(int nX, int nY, PictureBox picBox)
        {
            m_HitPicture = null;
            if (m_LWorkPicBox == picBox)
            {
                LWorkPicBoxChoosePicture(nX, nY, m_LPicturesList);
            }
            else
            {
                RWorkPicBoxChoosePicture(nX, nY, m_RPictureList);
            }
            if (m_bUpdate)
            {
                UpdatePicBoxImage(picBox, GetPicturesList(picBox));
            }
        }

        private void LWorkPicBoxChoosePicture(int nX, int nY, List<object> picturesList)
        {

            // Every picture's OnHit is updated; if rectangles overlap, the last matching picture
            // in the list becomes the hit picture.
            foreach (BasePicture picture in picturesList)
            {
                if (picture.Rect.Contains(nX, nY))
                {
                    picture.OnHit = true;
                    m_HitPicture = picture;
                }
                else
                {
                    picture.OnHit = false;
                }
            }
        }

        public int GetFillTextureCount()
        {
            return m_listFillTexture.Count;
        }

        /// <summary>
        /// Returns null for any index at or past the end; for example, with 3 textures, index 3
        /// returns null.
        /// </summary>
        public FillTexture GetFillTexture(uint index)
        {
            if (index >= m_listFillTexture.Count || m_listFillTexture.Count == 0)
            {
                return null;
            }
            return m_listFillTexture[(int)index];
        }

        /// <summary>
        /// All OnHit flags are cleared, then pictures are tested from the topmost (last) down, so
        /// only the first picture that contains the point is hit. With the MOVE tool, the adjust
        /// area is checked before the picture body, and a miss resets the cursor.
        /// </summary>
        public void RWorkPicBoxChoosePicture(int nX, int nY, List<object> picturesList)
        {
            foreach (BasePicture picture in picturesList)
            {
                picture.OnHit = false;
            }

            for (int i = picturesList.Count - 1; i >= 0; i--)
            {
                LayerPicture curLyPic = (LayerPicture)picturesList[i];
                if (m_curToolType == ToolsType.MOVE)
                {
                    if (curLyPic.IsInAdjustArea(new Point(nX, nY), m_RWorkPicBox))
                    {

                        m_HitPicture = curLyPic;

                        curLyPic.OnHit = true;
                        return;
                    }
                    else
                    {
                        // 当前状态为移动,光标改为默认状态(下一步操作可能是缩放和旋转,此时图片一般会处于选中状态)
                        m_RWorkPicBox.Cursor = Cursors.Default;

                    }
                }

                // 测试鼠标按下的坐标处于哪个图元区域
                if (curLyPic.IsInArea(new Point(nX, nY)))
                {
                    curLyPic.OnHit = true;
                    m_HitPicture = curLyPic;
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the topmost picture whose layer is strictly below nExceptLayer and whose unrotated
        /// LpRect contains the point; rotation is ignored in this test.
        /// </summary>
        private LayerPicture GetRWorkPicBoxChoosePicture(int nX, int nY, int nExceptLayer)
        {

            for (int i = m_RPictureList.Count - 1; i >= 0; i--)
            {
                LayerPicture curLyPic = (LayerPicture)m_RPictureList[i];
                if (curLyPic.NLayer < nExceptLayer)
                {
                    if (curLyPic.LpRect.Contains(nX, nY))
                    {
                        return curLyPic;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as any picture in the list contains the point; the order of the list does
        /// not change the result.
        /// </summary>
        public bool IsInAreaByPicList(int nX, int nY, List<LayerPicture> picList)
        {
            for (int i = 0; i < picList.Count; i++)
            {
                LayerPicture curLyPic = picList[i];
                if (curLyPic.IsInArea(new Point(nX, nY)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Callback target handed to every picture; it only stores the flag.
        /// </summary>
        public void SetUpdate(bool bUpdate)
        {
            m_bUpdate = bUpdate;
        }

        /// <summary>
        /// A null hit picture leaves the list untouched and returns false. The save button is
        /// disabled when the passed list becomes empty, whichever list it is.
        /// </summary>
        public bool DeletePicture(BasePicture hitPicture, List<object> picturesList)
        {
            if (hitPicture != null)
            {
                picturesList.Remove(hitPicture);

                if (picturesList.Count == 0)
                {
                    m_saveButton.Enabled = false;
                }
                return true;
            }
            return false;
        }

        // 对图元进行光栅化
        public void GraphToImage()
        {
            // Each layer rasterises its own graphics, and then the whole right box is invalidated
            // once.
            for (int i = 0; i < m_RPictureList.Count; i++)
            {
                LayerPicture lyPic = (LayerPicture)m_RPictureList[i];
                lyPic.GraphToImage();
            }
            GetRWorkPictureBox().Invalidate();
        }


        /***********************撤消与恢复操作************************/
        // 撤消操作
        public int Undo()
        {
            // Moves the newest command to the redo list after undoing it and enables the redo
            // button. It returns the number of undo entries left, and 0 when nothing was
            // available.
            if (m_undoCmdList.Count < 1)
            {
                return 0;
            }
            Command undoCmd = m_undoCmdList[m_undoCmdList.Count - 1];
            // A null entry is not undone but is still moved to the redo list.
            if (undoCmd != null) undoCmd.Undo();
            m_redoCmdList.Add(undoCmd);
            m_redoButton.Enabled = true;
            m_undoCmdList.Remove(undoCmd);



            return m_undoCmdList.Count;
        }

        // 还原
        public int Redo()
        {
            // Mirror of Undo: the newest redo entry is reapplied and moved back to the undo list,
            // and the remaining redo count is returned.
            if (m_redoCmdList.Count < 1)
            {
                return 0;
            }
            Command redoCmd = m_redoCmdList[m_redoCmdList.Count - 1];
            if (redoCmd != null) redoCmd.Redo();
            m_undoCmdList.Add(redoCmd);
            m_redoCmdList.Remove(redoCmd);

            m_undoButton.Enabled = true;

            return m_redoCmdList.Count;
        }

        /// <summary>
        /// Caps history at m_nMaxUndoCounts (30) by dropping the oldest command. A new command
        /// clears the redo list.
        /// </summary>
        public void AddUndoCmd(Command cmd)
        {
            // For example, when 30 commands are already stored, adding one makes 31 and the oldest
            // at index 0 is dropped, leaving 30. The undo and redo buttons must both be set before
            // this runs.
            m_undoCmdList.Add(cmd);
            m_redoCmdList.Clear();
            m_redoButton.Enabled = false;

            if (m_undoCmdList.Count > m_nMaxUndoCounts)
            {
                m_undoCmdList.RemoveAt(0);
            }
            m_undoButton.Enabled = true;
        }

        /********************图片显示***************************/

        #region 源图片刷新

        public void AdjustAndUpdatePicBox(PictureBox picBox, List<object> picturesList)
        {
            CalcPicturesPos(picBox); // 图元位置调整
            UpdatePicBoxImage(picBox, picturesList);		// 刷新
        }
        /// <summary>
        /// Kept as a separate entry point, but it only forwards to UpdatePicBox.
        /// </summary>
        public void UpdatePicBoxImage(PictureBox picBox, List<object> picturesList)
        {
            UpdatePicBox(picBox, picturesList);
        }

        /// <summary>
        /// The left box gets a freshly drawn bitmap sized to the box. The right box is only
        /// invalidated, because its painting goes through DrawRWorkPictures and the state objects.
        /// </summary>
        public void UpdatePicBox(PictureBox picBox, List<object> picturesList)
        {
            if (m_LWorkPicBox == picBox)
            {
                Bitmap memImg = new Bitmap(picBox.Width, picBox.Height);
                Graphics graphics = Graphics.FromImage(memImg);
                DrawLWorkPictures(graphics, picturesList);
                if (picBox.Image != null)
                {
                    // Each refresh allocates a new bitmap, so the previous one is disposed before
                    // it is replaced.
                    picBox.Image.Dispose();
                }
                picBox.Image = memImg;
                graphics.Dispose();
                picBox.Invalidate(false);
            }
            else
            {
                // m_RWorkPicBox 的消息过程分散到各自的状态对象之中, 此处只更新图片视图
                picBox.Invalidate(false);

            }
        }

        public void DrawLWorkPictures(Graphics graphics, List<object> picturesList)
        {
            // Pictures are drawn in list order, stretched to their Rect, and the hit picture gets
            // a red outline on top.
            foreach (BasePicture picture in picturesList)
            {
                graphics.DrawImage(picture.m_renderImg, picture.Rect);

                if (picture.OnHit)
                {
                    graphics.DrawRectangle(Pens.Red, picture.Rect);
                }
            }
        }

        public void DrawRWorkPictures(Graphics graphics, List<object> picturesList)
        {
            // The lock covers only the walk over the list. Anti-aliasing and bicubic interpolation
            // smooth rotated and scaled layers, which are drawn from index 0 upward so higher
            // layers cover lower ones.
            lock (m_locker)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                for (int i = 0; i < picturesList.Count; i++)
                {
                    ((LayerPicture)picturesList[i]).DrawGrap(graphics, m_curToolType);
                }
            }

            // 绘制当前状态
            if (m_bInRWorkPicBox)
            {
                // The state's overlay is painted last, after all layers, and only while the mouse
                // is inside the right box.
                m_pCurState.Paint(graphics);
            }

        }
        #endregion // 源图片刷新

        #region 纹理图片刷新
        /// <summary>
        /// Lays out the left list in rows: the column width is (box width - 20) /
        /// PictureCountPreLine. A row continues while the column fits before the right margin and
        /// each following file name contains the row's first name up to its first '.'. Each row
        /// advances by its tallest picture plus 1 pixel, and finally the box height is set to the
        /// total plus 10.
        /// </summary>
        public void CalcPicturesPos(PictureBox picBox)
        {
            int nX = 0;
            int nY = 0;
            int nW = picBox.Width;
            int nH = picBox.ClientRectangle.Height;
            // With a 300-pixel-wide box this gives (300 - 20) / 2 = 140 pixels per column.
            int iImgCurRowWidth = (nW - 10 * 2) / PictureCountPreLine;
            int iImgCurRowMaxHeight = 0;
            for (int i = 0; i < m_LPicturesList.Count;)
            {
                int tmpH = 0;
                iImgCurRowMaxHeight = 0;
                string firstFileName = "";   //判断是否换新的一排
                int num = 0;           //计算每列图片的高度
                // nX starts one column to the left, so the first step of the inner loop places the
                // first picture at x = 0.
                nX = -iImgCurRowWidth;
                for (int j = i; nX + iImgCurRowWidth < nW - 10 && j < m_LPicturesList.Count; j++)
                {
                    nX += iImgCurRowWidth;
                    // The height is scaled to keep the aspect ratio, using integer division; a
                    // 600x800 image in a 140-pixel column gets 800 * 140 / 600 = 186.
                    tmpH = ((BasePicture)m_LPicturesList[j]).m_renderImg.Height * iImgCurRowWidth / ((BasePicture)m_LPicturesList[j]).m_renderImg.Width;
                    if (num == 0)
                    {
                        firstFileName = ((BasePicture)m_LPicturesList[j]).m_srcFileName;
                        ((BasePicture)m_LPicturesList[j]).Rect = new System.Drawing.Rectangle(
                                                    nX,
                                                    nY,
                                                    iImgCurRowWidth,
                                                    tmpH);
                        iImgCurRowMaxHeight = Math.Max(tmpH, iImgCurRowMaxHeight);
                        num++;
                        continue;
                    }
                    else if (((BasePicture)m_LPicturesList[j]).m_srcFileName.IndexOf(firstFileName.Substring(0, firstFileName.IndexOf("."))) == -1)
                    {
                        break;
                    }
                    ((BasePicture)m_LPicturesList[j]).Rect = new System.Drawing.Rectangle(
                                                                nX,
                                                                nY,
                                                                iImgCurRowWidth,
                                                                tmpH);
                    iImgCurRowMaxHeight = Math.Max(tmpH, iImgCurRowMaxHeight);
                    num++;
                }
                nY += iImgCurRowMaxHeight;
                nY += 1;
                // i advances by the number placed, so a picture that broke the row is not skipped;
                // it starts the next row.
                i += num;
            }
            picBox.Height = nY + 10;
        }




        #endregion // 纹理图片刷新

        /// <summary>
        /// The material is cloned so the stored texture does not depend on the label's image
        /// afterwards; the current fill-source flag and material ratio are captured along with it.
        /// </summary>
        public void CreateNewTexture(Image material)
        {
            // 根据纹理 创建FillTexture结构体保存到m_listFillTexture数组里面
            // 然后进入填充窗体的填充逻辑触发input的消息响应函数，显示或重新
            // 填充Image

            FillTexture texture = new FillTexture();
            texture.image = (Image)material.Clone();
            texture.LastImage = null;
            texture.bSource = m_bFillSource;
            texture.nMaterialRatio = m_nMaterialRatio;
            texture.hitLayerPic = null;
            m_listFillTexture.Add(texture);
        }

        /// <summary>
        /// After clearing, the list is reseeded with the label's Tag image, so the label must be
        /// set and its Tag must hold an Image.
        /// </summary>
        public void ClearFillTextureList()
        {
            m_listFillTexture.Clear();
            CreateNewTexture((Image)m_curPaintBucketLabel.Tag);
        }

        /// <summary>
        /// A hit picture is required; otherwise nothing is created or recorded. A copy of the hit
        /// picture becomes a new top layer, and the clicked colour on it is flood-filled either
        /// with the label's colour or with the current texture. The fill command is recorded after
        /// either branch, once any texture dialog has closed.
        /// </summary>
        public void RegionFillAlpha(int nX, int nY, RegionFillCommand regionFillCmd)
        {
            int nPickColor = 0;
            if (m_HitPicture == null)
            { return; }
            //先建立一个新图层
            LayerPicture newLayerPicture = new LayerPicture(new SetUpdateCallback(SetUpdate));
            // Adding first gives the new layer its number one above the current top and enables
            // saving, before any of its images exist.
            AddPicture(newLayerPicture, m_RWorkPicBox);
            // The hit picture's render image is resampled to its Rect size, so pixel offsets
            // inside the layer equal screen offsets from Rect's corner.
            newLayerPicture.SrcImage = new Bitmap(m_HitPicture.m_renderImg, m_HitPicture.Rect.Width, m_HitPicture.Rect.Height);
            newLayerPicture.Rect = m_HitPicture.Rect;
            newLayerPicture.m_fAngle = ((LayerPicture)m_HitPicture).m_fAngle;
            newLayerPicture.m_centerPt = ((LayerPicture)m_HitPicture).m_centerPt;
            // Update Layer
            newLayerPicture.CalcAdjustAreaPts();
            newLayerPicture.m_renderImg = (Image)newLayerPicture.SrcImage.Clone();
            newLayerPicture.NewImage = (Image)newLayerPicture.SrcImage.Clone();
            newLayerPicture.m_imgType = ImgType.NewPicture;
            // NewPicture layers get a fixed placeholder name here; ToJsonData replaces it with a
            // generated file name when the project is saved.
            newLayerPicture.m_srcFileName = "AnyWay";

            // 贴花的处理问题
            int iNewLayerWidth = newLayerPicture.m_renderImg.Width;
            int iNewLayerHeight = newLayerPicture.m_renderImg.Height;
            // 此处重置新图层的真实坐标是为了后面计算该图层绘制的像素点是否带Alpha值
            newLayerPicture.LpRect = new Rectangle(m_HitPicture.Rect.X, m_HitPicture.Rect.Y, iNewLayerWidth, iNewLayerHeight);
            // nPickColor becomes the reference colour that the flood fill compares every pixel
            // against, within the tolerance.
            bool isPixelAvailable = GetPickPointColor(nX, nY, ref newLayerPicture, ref nPickColor);
            regionFillCmd.SetLayerPicture(newLayerPicture);
            // With no background image on the label, the plain colour fill runs using the label's
            // BackColor.
            if (m_curPaintBucketLabel.BackgroundImage == null)
            {
                RegionFillByColor(nX, nY, m_curPaintBucketLabel.BackColor.ToArgb(),
                    Color.FromArgb(nPickColor), newLayerPicture);
            }
            else
            {
                // 质地填充
                Image material = (Image)m_curPaintBucketLabel.Tag;
                // 如果进入了填充界面，点击了质地之后，又关闭了窗体，此时
                // 填充列表为空，但是控件图片显示的依旧是上一次设置好的
                // 所以如果产生了这种情况，创建一个纹理填充就够了
                if (m_listFillTexture.Count == 0)
                {
                    // Covers the case where the texture list is empty but the label still holds a
                    // material, by creating a single texture from it.
                    CreateNewTexture(material);
                }

                FillTexture texture = m_listFillTexture[m_listFillTexture.Count - 1];

                // 根据 image size 调整对应的纹理大小
                float fRate = m_nMaterialRatio / 100.0f;
                // For example, ratio 50 with a 200x100 material gives a 100x50 scaled material;
                // ratio 150 gives 300x150.
                int nNewWidth = (int)(material.Width * fRate);
                int nNewHeight = (int)(material.Height * fRate);
                using Bitmap scaledMaterial = new Bitmap(nNewWidth, nNewHeight);
                // The material is drawn stretched into the scaled bitmap, which then serves as the
                // tile for RegionFillByImage.
                Graphics g = Graphics.FromImage(scaledMaterial);
                g.DrawImage(material, 0, 0, scaledMaterial.Width, scaledMaterial.Height);
                g.Dispose();
                using Bitmap textureArea = RegionFillByImage(nX, nY, scaledMaterial, Color.FromArgb(nPickColor),
                    newLayerPicture, m_bFillSource, texture);
                // A clone is handed to the dialog because textureArea is disposed when the
                // enclosing block ends.
                Bitmap bmp = (Bitmap)textureArea.Clone();


                // The filled layer is repainted before the modal dialog opens.
                m_RWorkPicBox.Invalidate();
                // A material image with no metadata property items shows a message instead of
                // opening the adjust dialog.
                if (material.PropertyItems.Length == 0)
                {
                    MessageBox.Show("请选择图案");
                }
                else
                {
                    // ShowDialog blocks, so the command below is only recorded after the dialog
                    // closes.
                    TextureAdjustForm myTextureFrm = new TextureAdjustForm(this, newLayerPicture, 100, 100, bmp);
                    myTextureFrm.ShowDialog();
                }
            }
            // regionFillCmd already received the new layer through SetLayerPicture before any
            // pixels were changed.
            AddUndoCmd(regionFillCmd);
        }

        /// <summary>
        ///  根据窗口坐标 获取 图元上对应点的颜色
        /// </summary>
        private bool GetPickPointColor(int nX, int nY, ref LayerPicture layerPic, ref int pickColor)
        {
            // A rotated layer first has the click rotated back into the layer's unrotated frame
            // around its centre point.
            if (layerPic.m_fAngle != 0)
            {
                //       旋转坐标变换
                Point relativeCoord = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(layerPic.m_fAngle),
                    new Point(nX, nY), layerPic.m_centerPt);

                nX = relativeCoord.X;
                nY = relativeCoord.Y;
            }

            Rectangle imgArea = layerPic.LpRect;
            // For example, a click at (130,150) on a layer whose LpRect starts at (100,100) reads
            // pixel (30,50). The point must land inside LpRect, because GetPixel throws for
            // coordinates outside the bitmap.
            int nRelativelyX = nX - imgArea.X;  // 计算鼠标点 与 图元 的坐标系的 x 绝对偏移量
            int nRelativelyY = nY - imgArea.Y;  // 计算鼠标点 与 图元 的坐标系的 y 绝对偏移量
            // 当前 图元的 image 对象坐标系为(原点为每个图元的 m_renderImg 的左上角点)

            // 根据 坐标偏移量 及 宽高 从结构中取出对应的像素 点
            Bitmap curBitmap = null;
            // The fill-source flag chooses which image is sampled, NewImage or the render image,
            // resampled to the LpRect size.
            if (m_bFillSource)
            {
                curBitmap = new Bitmap(layerPic.NewImage, imgArea.Width, imgArea.Height);
            }
            else
            {
                curBitmap = new Bitmap(layerPic.m_renderImg, imgArea.Width, imgArea.Height);
            }

            // ToArgb packs A, R, G and B into one int, so the result is 0 only for fully
            // transparent black, which makes the method return false.
            pickColor = curBitmap.GetPixel(nRelativelyX, nRelativelyY).ToArgb();
            curBitmap.Dispose();
            if (pickColor != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Composite image of overlapping layers, together with its top-left corner in the selected
        /// layer's unrotated coordinates.
        /// </summary>
        private class FillNewImage
        {
            public Image image;
            public int nLeftX;
            public int nLeftY;
        }

        /// <summary>
        /// 获取用于填充混合的新图
        /// </summary>
        private FillNewImage GetFillImage(LayerPicture layerPic)
        {
            // Collects the selected layer plus every other layer at the same or a higher layer
            // whose handle quad intersects it. With no such layer the result is null and callers
            // fill the layer alone. Otherwise all corners are rotated back by the selected layer's
            // angle, and their bounding box sizes a bitmap into which each image is drawn in layer
            // order.
            List<LayerPicture> newPictureList = new List<LayerPicture>();
            List<Point> vertexList = new List<Point>();
            newPictureList.Add(layerPic);

            // 依次进行碰撞检测 判断树否填充到图框 碰撞检测函数
            for (int i = 0; i < m_RPictureList.Count; i++)
            {
                LayerPicture tPic = (LayerPicture)m_RPictureList[i];
                if (tPic == layerPic)
                {
                    continue;
                }
                // Lower layers are ignored, and a layer with an equal layer value is included.
                if (tPic.NLayer >= layerPic.NLayer)
                {
                    if (IsRectIntersect(layerPic, tPic))
                    {
                        newPictureList.Add(tPic);
                    }
                }
            }

            // Only the selected layer itself was collected, so there is nothing to composite.
            if (newPictureList.Count == 1)
            {
                return null;
            }

            // 按照 Layer 来排序
            newPictureList.Sort(new ICompareLayer());
            // 开始计算判断每个图框的坐标最大最小值
            float nAngle = AngleHelper.AngleToRadian(layerPic.m_fAngle);
            // Each corner is rotated by the selected layer's angle around its centre, so the
            // selected layer becomes axis-aligned and the other layers are expressed in its frame.
            for (int i = 0; i < newPictureList.Count; i++)
            {
                LayerPicture curPic = newPictureList[i];
                Point NewLeftTop = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.leftTop, layerPic.m_centerPt);
                vertexList.Add(NewLeftTop);

                Point NewRightTop = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.rightTop, layerPic.m_centerPt);
                vertexList.Add(NewRightTop);

                Point NewLeftBottom = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.leftBottom, layerPic.m_centerPt);
                vertexList.Add(NewLeftBottom);

                Point NewRightBottom = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.rightBottom, layerPic.m_centerPt);
                vertexList.Add(NewRightBottom);
            }

            // Sorting by X and then by Y gives the extremes; only the X of the first and last
            // points, and then the Y of the first and last, are used.
            vertexList.Sort(new ICompareX());
            Point minXPt = vertexList[0];
            int minX = minXPt.X;
            Point maxXPt = vertexList[vertexList.Count - 1];
            int maxX = maxXPt.X;
            vertexList.Sort(new ICompareY());
            Point minYPt = vertexList[0];
            int minY = minYPt.Y;
            int maxY = vertexList[vertexList.Count - 1].Y;

            // For example, corners spanning x 50..250 and y 30..180 give a 200x150 bitmap with its
            // origin at (50,30).
            int nWidth = maxX - minX;
            int nHeight = maxY - minY;

            // 构造用于绘制新图的 位图
            Bitmap newImage = new Bitmap(nWidth, nHeight);
            Graphics newGraphics = Graphics.FromImage(newImage);
            for (int i = 0; i < newPictureList.Count; i++)
            {
                LayerPicture curPic = newPictureList[i];
                // m_adjustAreaPts 存的是绝对坐标 经下面的 旋转 转换成 相对于数组元素索引 0 作为坐标中心的坐标
                Point NewLeftTop = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.leftTop, layerPic.m_centerPt);
                Point NewRightTop = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.rightTop, layerPic.m_centerPt);
                Point NewLeftBottom = AngleHelper.CalcRotateCoordBefore(nAngle, curPic.m_adjustAreaPts.leftBottom, layerPic.m_centerPt);
                // 调整相对坐标系统
                Point[] destination = {
                                            new Point(NewLeftTop.X - minX, NewLeftTop.Y - minY) ,
                                            new Point(NewRightTop.X - minX, NewRightTop.Y - minY) ,
                                            new Point(NewLeftBottom.X - minX, NewLeftBottom.Y - minY)
                                      };
                // 填充纹理区域
                Image picImg = curPic.m_renderImg;
                // The fill-source flag decides whether NewImage or the render image goes into the
                // composite.
                if (m_bFillSource)
                {
                    picImg = curPic.NewImage;
                }
                // The three points map the image onto a parallelogram (upper-left, upper-right,
                // lower-left), so rotated layers keep their relative angle. Because the list is
                // sorted, higher layers cover lower ones.
                newGraphics.DrawImage(picImg, destination);
            }
            // nLeftX and nLeftY let callers convert between composite pixel coordinates and the
            // unrotated frame.
            return new FillNewImage { nLeftX = minX, nLeftY = minY, image = newImage };
        }

        /// <summary>
        /// 判断碰撞
        /// </summary>
        private bool IsRectIntersect(LayerPicture layerPic, LayerPicture tPic)
        {
            // 图形顶点坐标采用逆时针方向
            Point[] A = {
                    layerPic.m_adjustAreaPts.rightTop,
                    layerPic.m_adjustAreaPts.leftTop,
                    layerPic.m_adjustAreaPts.leftBottom,
                    layerPic.m_adjustAreaPts.rightBottom
                        };
            Point[] B = {
                    tPic.m_adjustAreaPts.rightTop,
                    tPic.m_adjustAreaPts.leftTop,
                    tPic.m_adjustAreaPts.leftBottom,
                    tPic.m_adjustAreaPts.rightBottom
                        };
            // The vertex order rightTop, leftTop, leftBottom, rightBottom makes [0]-[1] the top
            // edge and [0]-[3] the right edge, and IsIntersect relies on this order.
            if (IsIntersect(A, B))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a plain screen rectangle into the same four-vertex order so it can go through the
        /// same separating-axis test as a layer's quad.
        /// </summary>
        private bool IsRectIntersect(LayerPicture layerPic, Rectangle rect)
        {
            // 图形顶点坐标采用逆时针方向
            Point[] A = {
                    layerPic.m_adjustAreaPts.rightTop,
                    layerPic.m_adjustAreaPts.leftTop,
                    layerPic.m_adjustAreaPts.leftBottom,
                    layerPic.m_adjustAreaPts.rightBottom
                        };
            Point[] B = {
                       new Point(rect.Right, rect.Top),
                       new Point(rect.Left, rect.Top),
                       new Point(rect.Left, rect.Bottom),
                       new Point(rect.Right, rect.Bottom)
                        };
            if (IsIntersect(A, B))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Separating-axis test for two rectangles: because opposite edges are parallel, and each
        /// edge is perpendicular to its neighbour, one top edge and one right edge per shape cover
        /// all four needed axes. For squares (0,0)-(10,10) and (20,0)-(30,10), the first axis
        /// (10,0) projects them to 0..100 and 200..300, which is a gap, so the result is false.
        /// Shapes that only touch count as intersecting.
        /// </summary>
        public static bool IsIntersect(Point[] A, Point[] B)
        {
            // 依次试过利于 2 顶点构建的 4条 直线
            // 点A[0],A[1]组成一条直线：(y-Ay[0])/(Ax[0]-Ax[1]) = (x-Ax[0])/(Ay[0]-Ay[1])
            Point AA = new Point();
            AA.X = A[0].X - A[1].X;
            AA.Y = A[0].Y - A[1].Y;

            Point BB = new Point();
            BB.X = A[0].X - A[3].X;
            BB.Y = A[0].Y - A[3].Y;

            Point CC = new Point();
            CC.X = B[0].X - B[1].X;
            CC.Y = B[0].Y - B[1].Y;

            Point DD = new Point();
            DD.X = B[0].X - B[3].X;
            DD.Y = B[0].Y - B[3].Y;


            if (IsSeparatingAxis(AA, A, B))
            {
                return false;
            }
            if (IsSeparatingAxis(BB, A, B))
            {
                return false;
            }
            if (IsSeparatingAxis(CC, A, B))
            {
                return false;
            }
            if (IsSeparatingAxis(DD, A, B))
            {
                return false;
            }
            // 如果每条直线都依次循环测试了2个多边形的4个顶点
            // 每个顶点都通过叉积运算 判断上面 是否满足穿越条件
            // 并且 每个顶点在直线上的投影向量都相交 则判定为碰撞
            return true;
        }

        /// <summary>
        /// Returns true when the projections of A and B onto axis do not overlap, meaning axis
        /// separates the two shapes.
        /// </summary>
        private static bool IsSeparatingAxis(Point axis, Point[] A, Point[] B)
        {
            //点A_trans[0]，A_trans[1]构成的直线_trans：
            //(y-Ay[0]) / (Ax[0] - Ax[1]) = (x-Ax[0]) / (Ay[0]-Ay[1])
            //投影向量

            float[] a = new float[4];
            for (int i = 0; i < 4; i++)
            {
                // Projects each vertex onto axis and then scales by |axis|², so a[i] equals
                // the dot product axis·A[i]. Only the order of these values matters for the overlap
                // test, so dropping the division changes nothing. A zero-length axis divides by
                // zero and yields NaN, and every NaN comparison is false.
                float par = ((float)(axis.X * A[i].X + axis.Y * A[i].Y)) / ((float)(axis.X * axis.X + axis.Y * axis.Y));
                a[i] = par * axis.X * axis.X + par * axis.Y * axis.Y;
            }

            float[] b = new float[4];
            for (int i = 0; i < 4; i++)
            {
                float par = ((float)(axis.X * B[i].X + axis.Y * B[i].Y)) / ((float)(axis.X * axis.X + axis.Y * axis.Y));
                b[i] = par * axis.X * axis.X + par * axis.Y * axis.Y;
            }

            // 求最大最小处理 
            if (Math.Max(Math.Max(a[0], a[1]), Math.Max(a[2], a[3])) >=
                 Math.Min(Math.Min(b[0], b[1]), Math.Min(b[2], b[3]))
                && Math.Min(Math.Min(a[0], a[1]), Math.Min(a[2], a[3])) <=
                 Math.Max(Math.Max(b[0], b[1]), Math.Max(b[2], b[3])))
            {
                // The ranges overlap, or touch at an end because the comparisons are inclusive, so
                // this axis does not separate the shapes.
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Recolours the four direct neighbours of a pixel when they match PicColor within the
        /// tolerance, writing the full 32-bit value including alpha. The neighbour addresses are
        /// not bounds-checked, so the pixel passed must be an interior one.
        /// </summary>
        private unsafe void FillAroundFourPts(byte* pCurImageData, int nRelativelyX, int nRelativelyY, int nStride,
            int nOffset, Color PicColor, int nNewColor)
        {
            byte*[] aroundFourPtAdds = {
                (pCurImageData + nRelativelyY * nStride + (nRelativelyX - 1) * nOffset),
                (pCurImageData + nRelativelyY * nStride + (nRelativelyX + 1) * nOffset),
                (pCurImageData + (nRelativelyY - 1) * nStride + (nRelativelyX) * nOffset),
                (pCurImageData + (nRelativelyY + 1) * nStride + (nRelativelyX) * nOffset),
                                        };

            for (int i = 0; i < aroundFourPtAdds.Length; i++)
            {
                byte* pCur = aroundFourPtAdds[i];

                //颜色容差提取
                if (ColorComp(m_nTolerance, PicColor, GetPixelRgb(pCur)))
                    *(int*)pCur = nNewColor;
            }
        }

        /// <summary>
        /// Linear blend, with rate as the weight of b. The result is always opaque because the
        /// three-argument FromArgb sets alpha to 255. For example a = (200,100,0), b = (0,0,255),
        /// rate 0.5 gives (100,50,127).
        /// </summary>
        private Color MixColor(Color a, Color b, float rate)
        {
            int nR = (int)(b.R * rate + a.R * (1 - rate));
            int nG = (int)(b.G * rate + a.G * (1 - rate));
            int nB = (int)(b.B * rate + a.B * (1 - rate));
            return Color.FromArgb(nR, nG, nB);
        }

        /// <summary>
        /// 区域填充
        /// </summary>
        /// <param name="nNewColor">背景颜色</param>
        /// <param name="PicColor">点选的原图片颜色</param>
        private unsafe void RegionFillByColor(int nX, int nY, int nNewColor, Color PicColor, LayerPicture layerPic)
        {
            // 需要注意 新图片绑定的矩形 要操作的区域 是在这个新图片的基础上进行处理 所以坐标都要做修改
            FillNewImage fillImg = this.GetFillImage(layerPic);
            // The fill-source flag chooses NewImage instead of the render image as the base
            // picture.
            Image newImage = layerPic.m_renderImg;
            if (m_bFillSource)
            {
                newImage = layerPic.NewImage;
            }

            int nLeftX = 0; // 保存新图像的最小X值 绝对坐标
            int nLeftY = 0; // 保存新图像的最小Y值 绝对坐标
            // 根据源图像是否旋转 对点选的坐标进行 坐标旋转变换；
            int nNewImgWidth = layerPic.NewImage.Width;
            int nNewImgHeight = layerPic.NewImage.Height;
            Point fillPt = new Point(nX, nY);
            // A rotated layer has the click rotated back into its unrotated frame before any
            // offsets are taken.
            if (layerPic.m_fAngle != 0)
            {
                fillPt = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(layerPic.m_fAngle),
                     new Point(nX, nY), layerPic.m_centerPt);
            }
            // 如果碰撞处理后，计算出的合并图框不为空时，需要做数据重置 如填充颜色时，要重置用于进行像素比较的颜色
            if (fillImg != null && m_bFillSource == false)
            {
                // When a composite exists, it replaces the base image, and the layer's NewImage
                // and LpRect take the composite's size and origin. For example, an unrotated click
                // at (180,120) with the composite origin at (50,30) seeds the fill at (130,90).
                newImage = fillImg.image;
                nNewImgWidth = newImage.Width;
                nNewImgHeight = newImage.Height;
                layerPic.NewImage = newImage;
                nLeftX = fillImg.nLeftX;
                nLeftY = fillImg.nLeftY;

                layerPic.LpRect = new Rectangle(nLeftX, nLeftY, nNewImgWidth, nNewImgHeight);
                // 对点击的坐标系进行转换
                nX = fillPt.X - nLeftX;
                nY = fillPt.Y - nLeftY;
            }
            else
            {
                // Without a composite, the seed is simply offset from the layer's LpRect corner.
                nX = fillPt.X - (layerPic.LpRect.X);
                nY = fillPt.Y - (layerPic.LpRect.Y);
            }
            // 主要是 先获得 transformedBmp  位图像素的 readonly 数据，
            // 直接去读 然后修改完 在 lock 的其中一个 readwrite 的数据指针作为 win属性的 读写数据源
            Bitmap transformedBmp = new Bitmap(newImage, nNewImgWidth, nNewImgHeight);
            // Locking as 32bppArgb gives 4 bytes per pixel in B, G, R, A byte order; Stride /
            // Width recovers those 4 bytes per pixel.
            BitmapData srcImageData = transformedBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                                  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // 取得每行的字节数 值为正说明图片的像素按行是自上向下捆绑存储数值
            int srcrowBytes = srcImageData.Stride;
            // 取得每个象素的字节数
            int srcpixBytes = srcrowBytes / srcImageData.Width;
            // 取得要修改的原始bmp穿透点
            byte* pCurImageData = (byte*)(void*)(srcImageData.Scan0);

            // The render image is resized to the fill area; its pixels are both the ones tested
            // against PicColor and the ones overwritten, so the region grows on this image.
            Bitmap pictureBmp = new Bitmap(layerPic.m_renderImg, nNewImgWidth, nNewImgHeight);
            BitmapData pictureImageData = pictureBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int pictureRowBytes = pictureImageData.Stride;
            int picturePixBytes = pictureRowBytes / pictureImageData.Width;
            byte* pCurpictureData = (byte*)(void*)(pictureImageData.Scan0);

            // One flag per pixel, indexed y * width + x; in a 200-pixel-wide image, pixel (5,3)
            // uses index 605.
            int nPictureCount = pictureImageData.Width * pictureImageData.Height;
            List<bool> pixelFillList = new List<bool>();
            for (int i = 0; i <= nPictureCount - 1; i++)
            {
                pixelFillList.Add(false);
            }

            // An explicit stack of seeds replaces recursion, so large regions do not deepen the
            // call stack.
            Stack<Point> pixelStack = new Stack<Point>();
            Point seedPoint = new Point(nX, nY);
            pixelStack.Push(seedPoint);

            while (pixelStack.Count != 0)
            {
                Point curSeedPoint = pixelStack.Pop();

                byte* pTarget = (byte*)0, pTarget2 = (byte*)0;
                byte* pTargetPic = (byte*)0;

                // 向左寻找边界颜色像素 (每次循环调整扫描的行纵坐标)
                int nXLeft = curSeedPoint.X;
                pTargetPic = pCurpictureData + curSeedPoint.Y * pictureRowBytes + nXLeft * picturePixBytes;
                while (nXLeft >= 0 && ColorComp(m_nTolerance, PicColor, GetPixelRgb(pTargetPic)))    // 颜色容差 ～ [m_nTolerance
                {
                    // Without a composite, both bitmaps share coordinates. With one, the composite
                    // coordinate is shifted by its origin and then made relative to the layer; a
                    // negative result leaves the pointer null so that pixel is skipped.
                    if (fillImg == null || m_bFillSource)
                    {
                        pTarget = pCurImageData + curSeedPoint.Y * srcrowBytes + nXLeft * srcpixBytes;
                    }
                    else
                    {
                        // 转换到新图框的坐标系 并减去该图元左上角对应的偏移值 才是相对于图元的偏移值
                        int nX1 = nXLeft + fillImg.nLeftX;
                        int nY1 = curSeedPoint.Y + fillImg.nLeftY;
                        Point curPoint = new Point(nX1, nY1);
                        int relaX = curPoint.X - layerPic.LpRect.X;
                        int relaY = curPoint.Y - layerPic.LpRect.Y;
                        if (relaX < 0)
                        {
                            pTarget = (byte*)0;
                        }
                        else if (relaY < 0)
                        {
                            pTarget = (byte*)0;
                        }
                        else
                        {
                            pTarget = pCurImageData + relaY * srcrowBytes + relaX * srcpixBytes;
                        }
                    }

                    // 更改填充区域图像相应的点的颜色值
                    *(int*)(pTargetPic) = MixColor(Color.FromArgb(*(int*)(pTargetPic)), Color.FromArgb(nNewColor), m_Alpha / 100).ToArgb();
                    // Only pixels that map into the layer are blended here, while the scanned
                    // picture pixel is blended in every case.
                    if (pTarget != (byte*)0)
                    {
                        *(int*)(pTarget) = MixColor(Color.FromArgb(*(int*)(pTarget)), Color.FromArgb(nNewColor), m_Alpha / 100).ToArgb();
                    }
                    // 将该像素点填充入填充队列 判定重复
                    pixelFillList[curSeedPoint.Y * pictureImageData.Width + nXLeft] = true;
                    // Moving one pixel left, with the byte pointer kept in step.
                    nXLeft--;		  // 生长点处理左边的伸张方向
                    pTargetPic -= picturePixBytes;	// 往左走一个宽度
                }
                // The left loop ends one step past the last matching pixel, so this steps back to
                // it. nXLeft then holds the leftmost filled column.
                nXLeft++;

                // The right scan starts one past the seed because the left scan already handled
                // the seed itself.
                int nXRight = curSeedPoint.X + 1; // 补充生长点 处理右边的伸张方向
                pTargetPic = pCurpictureData + curSeedPoint.Y * pictureRowBytes + nXRight * picturePixBytes;
                // Bounded by the image width; the left scan is bounded by column 0.
                while (nXRight < pictureImageData.Width && ColorComp(m_nTolerance, PicColor, GetPixelRgb(pTargetPic)))	// 此时剔除掉边界颜色
                {
                    if (fillImg == null || m_bFillSource)
                    {
                        pTarget = pCurImageData + curSeedPoint.Y * srcrowBytes + nXRight * srcpixBytes;
                    }
                    else
                    {
                        // 转换到新图框的坐标系 并减去该图元左上角对应的偏移值 才是相对于图元的偏移值
                        int nX1 = nXRight + fillImg.nLeftX;
                        int nY1 = curSeedPoint.Y + fillImg.nLeftY;
                        Point curPoint = new Point(nX1, nY1);
                        int relaX = curPoint.X - layerPic.LpRect.X;
                        int relaY = curPoint.Y - layerPic.LpRect.Y;
                        if (relaX < 0)
                        {
                            pTarget = (byte*)0;
                        }
                        else if (relaY < 0)
                        {
                            pTarget = (byte*)0;
                        }
                        else
                        {
                            pTarget = pCurImageData + (relaY) * srcrowBytes + (relaX) * srcpixBytes;
                        }
                    }

                    // 更改填充区域图像相应的点的颜色值
                    *(int*)(pTargetPic) = MixColor(Color.FromArgb(*(int*)(pTargetPic)), Color.FromArgb(nNewColor), m_Alpha / 100).ToArgb();
                    if (pTarget != (byte*)0)
                    {
                        *(int*)(pTarget) = MixColor(Color.FromArgb(*(int*)(pTarget)), Color.FromArgb(nNewColor), m_Alpha / 100).ToArgb();
                    }
                    pixelFillList[curSeedPoint.Y * pictureImageData.Width + nXRight] = true;
                    nXRight++;							// 生长点处理右边的伸张方向
                    pTargetPic += picturePixBytes;		// 往右走一个宽度
                }

                // nXRight likewise overshoots by one, and after this line it is the rightmost
                // filled column.
                nXRight -= 1;
                // 处理当前行上下两侧的线段扫描
                for (int col = nXLeft, pCol = (curSeedPoint.Y - 1 >= 0 ? curSeedPoint.Y - 1 : 0); col <= nXRight; col++)
                {
                    // On the top row the row above is clamped to row 0, the current row, whose
                    // pixels are already flagged, so no seed is pushed. Each run of matching,
                    // unfilled pixels pushes its rightmost pixel: for a span 10..20 with matches
                    // at 12..15 and 18..20 above, the seeds are (15,y-1) and (20,y-1).
                    bool bUp = false;
                    pTargetPic = pCurpictureData + pCol * pictureRowBytes + col * picturePixBytes;

                    // 排除重复填充的点
                    while (col <= nXRight && ColorComp(m_nTolerance, PicColor,
                            GetPixelRgb(pTargetPic)) && IsSeedPixelFilled(col, pCol, pictureImageData.Width, pixelFillList))
                    {
                        bUp = true;
                        col++;
                        pTargetPic += picturePixBytes;
                    }

                    if (bUp)
                    {
                        int nKeepSeed = col - 1;
                        pixelStack.Push(new Point(nKeepSeed, pCol));
                    }
                }
                // The row below is clamped to the last row in the same way.
                for (int col = nXLeft, pCol = (curSeedPoint.Y + 1 < pictureImageData.Height ? curSeedPoint.Y + 1 : pictureImageData.Height - 1); col <= nXRight; col++)
                {
                    bool bDown = false;
                    pTargetPic = pCurpictureData + pCol * pictureRowBytes + col * picturePixBytes;

                    while (col <= nXRight && ColorComp(m_nTolerance, PicColor,
                            GetPixelRgb(pTargetPic)) && IsSeedPixelFilled(col, pCol, pictureImageData.Width, pixelFillList))
                    {
                        bDown = true;
                        col++;
                        pTargetPic += picturePixBytes;
                    }

                    if (bDown)
                    {
                        int nKeepSeed = col - 1;
                        pixelStack.Push(new Point(nKeepSeed, pCol));
                    }
                }
            }
            // The working copy is unlocked and released.
            transformedBmp.UnlockBits(srcImageData);
            transformedBmp.Dispose();

            // The picture bitmap is unlocked but not disposed, because it becomes the layer's
            // render image.
            pictureBmp.UnlockBits(pictureImageData);
            // 此处释放pictureImageData 会导致在运用锁定函数对 pictureImageData进行读写锁定时不能工作
            // 提示 读写功能无效
            layerPic.m_renderImg = pictureBmp;
        }


        /// <summary>
        /// 纹理填充
        /// </summary>
        public unsafe Bitmap RegionFillByImage(int nX, int nY, Image newImage, Color PicColor, LayerPicture layerPic,
            bool bFillSource, FillTexture fillTexture, Image lastImg = null)
        {
            // Same scanline fill as RegionFillByColor, but matching pixels are overwritten with
            // pixels of a tiled texture instead of being blended. Every filled pixel is also
            // marked opaque white in a mask bitmap that starts fully transparent, and the mask is
            // returned for the caller to own and dispose.
            FillNewImage fillImg = this.GetFillImage(layerPic);

            Image srcImage = layerPic.m_renderImg;
            if (bFillSource)
            {
                srcImage = layerPic.NewImage;
            }
            int nLeftX = 0; // 保存新图像的最小X值 绝对坐标
            int nLeftY = 0; // 保存新图像的最小Y值 绝对坐标
            // 根据源图像是否旋转 对点选的坐标进行 坐标旋转变换；
            int nNewImgWidth = 0;
            int nNewImgHeight = 0;
            Point fillPt = new Point(nX, nY);
            if (layerPic.m_fAngle != 0)
            {
                fillPt = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(layerPic.m_fAngle),
                     new Point(nX, nY), layerPic.m_centerPt);
            }
            // 如果碰撞处理后，计算出的合并图框不为空时，需要做数据重置 如填充颜色时，要重置用于进行像素比较的颜色

            if (lastImg == null && fillTexture != null)
            {
                // Without a lastImg, the texture's LastImage is cleared. A lastImg replaces the
                // source image only when no texture object is given.
                fillTexture.LastImage = null;
            }
            else if (lastImg != null && fillTexture == null)
            {
                srcImage = lastImg;
            }

            if (fillImg != null && bFillSource == false)
            {
                srcImage = fillImg.image;
                nNewImgWidth = srcImage.Width;
                nNewImgHeight = srcImage.Height;
                nLeftX = fillImg.nLeftX;
                nLeftY = fillImg.nLeftY;
                // 对点击的坐标系进行转换
                nX = fillPt.X - nLeftX;
                nY = fillPt.Y - nLeftY;
            }
            else
            {
                // Without a composite, the fill area takes the size of the layer's NewImage, and
                // the seed is offset from LpRect.
                nNewImgWidth = layerPic.NewImage.Width;
                nNewImgHeight = layerPic.NewImage.Height;
                nX = fillPt.X - (layerPic.LpRect.X);
                nY = fillPt.Y - (layerPic.LpRect.Y);
            }
            // 主要是 先获得 transformedBmp  位图像素的 readonly 数据，
            // 直接去读 然后修改完 在 lock 的其中一个 readwrite 的数据指针作为 win属性的 读写数据源
            Bitmap transformedBmp = new Bitmap(srcImage, nNewImgWidth, nNewImgHeight);
            BitmapData srcImageData = transformedBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                                  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // 取得每行的字节数 值为正说明图片的像素按行是自上向下捆绑存储数值
            int srcrowBytes = srcImageData.Stride;
            // 取得每个象素的字节数
            int srcpixBytes = srcrowBytes / srcImageData.Width;
            // 取得要修改的原始bmp穿透点
            byte* pCurImageData = (byte*)(void*)(srcImageData.Scan0);

            Bitmap pictureBmp = new Bitmap(layerPic.m_renderImg, nNewImgWidth, nNewImgHeight);
            BitmapData pictureImageData = pictureBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                  ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int pictureRowBytes = pictureImageData.Stride;
            int picturePixBytes = pictureRowBytes / pictureImageData.Width;
            byte* pCurpictureData = (byte*)(void*)(pictureImageData.Scan0);

            //****************修改不透明度*****************************//

            Bitmap textureBmp = new Bitmap(newImage, nNewImgWidth, nNewImgHeight);
            // The texture is tiled from (0,0) across the whole fill area; a 100x50 tile over
            // 300x120 gives 3 columns and 3 rows, with the last row cut off.
            Graphics texturegraphics = Graphics.FromImage(textureBmp);

            TextureBrush tBrush = new System.Drawing.TextureBrush(newImage, System.Drawing.Drawing2D.WrapMode.Tile);
            texturegraphics.FillRectangle(tBrush, 0, 0, textureBmp.Width, textureBmp.Height);
            texturegraphics.Dispose();

            BitmapData textureImageData = textureBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // The mask has the same size and format as the texture bitmap, and each pixel starts
            // transparent, so only filled pixels end up with non-zero alpha.
            Bitmap textureAreaBmp = new Bitmap(newImage, nNewImgWidth, nNewImgHeight);
            for (int i = 0; i < textureAreaBmp.Width; i++)
            {
                for (int j = 0; j < textureAreaBmp.Height; j++)
                { textureAreaBmp.SetPixel(i, j, Color.FromArgb(0, 0, 0, 0)); }
            }
            BitmapData textureAreaImageData = textureAreaBmp.LockBits(new Rectangle(0, 0, nNewImgWidth, nNewImgHeight),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            byte* ptextureImageData = (byte*)(void*)(textureImageData.Scan0);
            byte* pTextureAreaData = (byte*)(void*)(textureAreaImageData.Scan0);

            //**********************修改不透明度结束********************//

            int nPictureCount = pictureImageData.Width * pictureImageData.Height;
            // One visited flag per pixel, indexed y * width + x as in the colour fill.
            List<bool> pixelFillList = new List<bool>();
            for (int i = 0; i <= nPictureCount - 1; i++)
            {
                pixelFillList.Add(false);
            }

            Stack<Point> pixelStack = new Stack<Point>();
            Point seedPoint = new Point(nX, nY);
            pixelStack.Push(seedPoint);

            while (pixelStack.Count != 0)
            {
                Point curSeedPoint = pixelStack.Pop();

                byte* pTarget = (byte*)0, pTarget2 = (byte*)0;
                byte* pTargetPic = (byte*)0;

                // 向左寻找边界颜色像素 (每次循环调整扫描的行纵坐标)
                int nXLeft = curSeedPoint.X;
                pTargetPic = pCurpictureData + curSeedPoint.Y * pictureRowBytes + nXLeft * picturePixBytes;
                while (nXLeft >= 0 && ColorComp(m_nTolerance, PicColor, GetPixelRgb(pTargetPic)))    // 颜色容差 ～ [m_nTolerance
                {
                    if (fillImg == null || bFillSource)
                    {
                        pTarget = pCurImageData + curSeedPoint.Y * srcrowBytes + nXLeft * srcpixBytes;
                        // The texture pixel is taken from the same coordinates as the source
                        // pixel, using the texture bitmap's own stride.
                        pTarget2 = ptextureImageData + curSeedPoint.Y * textureImageData.Stride + nXLeft * textureImageData.Stride / textureBmp.Width;
                    }
                    else
                    {
                        // 转换到新图框的坐标系 并减去该图元左上角对应的偏移值 才是相对于图元的偏移值
                        int nX1 = nXLeft + nLeftX;
                        int nY1 = curSeedPoint.Y + nLeftY;
                        Point curPoint = new Point(nX1, nY1);
                        int relaX = curPoint.X - layerPic.LpRect.X;
                        int relaY = curPoint.Y - layerPic.LpRect.Y;
                        if (relaX < 0)
                        {
                            pTarget = (byte*)0;
                            pTarget2 = (byte*)0;
                        }
                        else if (relaY < 0)
                        {
                            pTarget = (byte*)0;
                            pTarget2 = (byte*)0;
                        }
                        else
                        {
                            pTarget = pCurImageData + relaY * srcrowBytes + relaX * srcpixBytes;
                            pTarget2 = ptextureImageData + relaY * textureImageData.Stride + relaX * textureImageData.Stride / textureBmp.Width;
                        }
                    }

                    // 更改填充区域图像相应的点的颜色值
                    try
                    {
                        // The scanned picture pixel takes the texture pixel's value. The mask is
                        // written at the same byte offset as the texture pixel, which lines up
                        // because both bitmaps share size and format. Any exception in these
                        // writes is swallowed and the scan continues.
                        if (pTarget2 != (byte*)0)
                            *(int*)(pTargetPic) = *(int*)(pTarget2);
                        if (pTarget != (byte*)0)
                        {
                            *(int*)(pTextureAreaData + (pTarget2 - ptextureImageData)) = Color.FromArgb(255, 255, 255, 255).ToArgb();
                        }

                        // 将该像素点填充入填充队列 判定重复
                        pixelFillList[curSeedPoint.Y * pictureImageData.Width + nXLeft] = true;
                    }
                    catch (Exception)
                    { }
                    // Moving one pixel left, with the byte pointer kept in step.
                    nXLeft--;		  // 生长点处理左边的伸张方向
                    pTargetPic -= picturePixBytes;	// 往左走一个宽度
                }
                // The left loop stops one pixel past the last match, so this steps back to the
                // leftmost filled column.
                nXLeft++;

                int nXRight = curSeedPoint.X + 1; // 补充生长点 处理右边的伸张方向
                pTargetPic = pCurpictureData + curSeedPoint.Y * pictureRowBytes + nXRight * picturePixBytes;
                while (nXRight < pictureImageData.Width && ColorComp(m_nTolerance, PicColor, GetPixelRgb(pTargetPic)))	// 此时剔除掉边界颜色
                {
                    if (fillImg == null || bFillSource)
                    {
                        pTarget = pCurImageData + curSeedPoint.Y * srcrowBytes + nXRight * srcpixBytes;
                        pTarget2 = ptextureImageData + curSeedPoint.Y * textureImageData.Stride + nXRight * textureImageData.Stride / textureBmp.Width;
                    }
                    else
                    {
                        // 转换到新图框的坐标系 并减去该图元左上角对应的偏移值 才是相对于图元的偏移值
                        int nX1 = nXRight + nLeftX;
                        int nY1 = curSeedPoint.Y + nLeftY;
                        Point curPoint = new Point(nX1, nY1);
                        int relaX = curPoint.X - layerPic.LpRect.X;
                        int relaY = curPoint.Y - layerPic.LpRect.Y;
                        if (relaX < 0)
                        {
                            pTarget = (byte*)0;
                            pTarget2 = (byte*)0;
                        }
                        else if (relaY < 0)
                        {
                            pTarget = (byte*)0;
                            pTarget2 = (byte*)0;
                        }
                        else
                        {
                            pTarget = pCurImageData + (relaY) * srcrowBytes + (relaX) * srcpixBytes;
                            pTarget2 = ptextureImageData + relaY * textureImageData.Stride + relaX * textureImageData.Stride / textureBmp.Width;
                        }
                    }

                    // 更改填充区域图像相应的点的颜色值(textureImageData)
                    try
                    {
                        // Same replacement and mask marking as in the left scan, for pixels to the
                        // right of the seed.
                        if (pTarget2 != (byte*)0)
                            *(int*)(pTargetPic) = *(int*)(pTarget2);
                        if (pTarget != (byte*)0)
                        {
                            *(int*)(pTextureAreaData + (pTarget2 - ptextureImageData)) = Color.FromArgb(255, 255, 255, 255).ToArgb();
                        }

                        pixelFillList[curSeedPoint.Y * pictureImageData.Width + nXRight] = true;
                    }
                    catch (Exception)
                    { }

                    nXRight++;							// 生长点处理右边的伸张方向
                    pTargetPic += picturePixBytes;		// 往右走一个宽度
                }

                // The right loop also overshoots by one pixel, so this steps back to the rightmost
                // filled column.
                nXRight -= 1;
                // 处理当前行上下两侧的线段扫描
                for (int col = nXLeft, pCol = (curSeedPoint.Y - 1 >= 0 ? curSeedPoint.Y - 1 : 0); col <= nXRight; col++)
                {
                    // Seeds for the row above are pushed exactly as in the colour fill, one at the
                    // right end of each run of matching, unfilled pixels.
                    bool bUp = false;
                    pTargetPic = pCurpictureData + pCol * pictureRowBytes + col * picturePixBytes;

                    // 排除重复填充的点
                    while (col <= nXRight && ColorComp(m_nTolerance, PicColor,
                            GetPixelRgb(pTargetPic)) && IsSeedPixelFilled(col, pCol, pictureImageData.Width, pixelFillList))
                    {
                        bUp = true;
                        col++;
                        pTargetPic += picturePixBytes;
                    }

                    if (bUp)
                    {
                        int nKeepSeed = col - 1;
                        pixelStack.Push(new Point(nKeepSeed, pCol));
                    }
                }
                for (int col = nXLeft, pCol = (curSeedPoint.Y + 1 < pictureImageData.Height ? curSeedPoint.Y + 1 : pictureImageData.Height - 1); col <= nXRight; col++)
                {
                    // Seeds for the row below, with the row clamped to the last row of the image.
                    bool bDown = false;
                    pTargetPic = pCurpictureData + pCol * pictureRowBytes + col * picturePixBytes;

                    while (col <= nXRight && ColorComp(m_nTolerance, PicColor,
                            GetPixelRgb(pTargetPic)) && IsSeedPixelFilled(col, pCol, pictureImageData.Width, pixelFillList))
                    {
                        bDown = true;
                        col++;
                        pTargetPic += picturePixBytes;
                    }

                    if (bDown)
                    {
                        int nKeepSeed = col - 1;
                        pixelStack.Push(new Point(nKeepSeed, pCol));
                    }
                }
            }
            // The texture and working copies are released; the picture bitmap becomes the render
            // image, and the mask is unlocked and handed back.
            textureBmp.UnlockBits(textureImageData);
            textureBmp.Dispose();

            transformedBmp.UnlockBits(srcImageData);
            transformedBmp.Dispose();

            pictureBmp.UnlockBits(pictureImageData);
            textureAreaBmp.UnlockBits(textureAreaImageData);
            // 此处释放pictureImageData 会导致在运用锁定函数对 pictureImageData进行读写锁定时不能工作
            // 提示 读写功能无效
            layerPic.m_renderImg = pictureBmp;
            return textureAreaBmp;
        }


        /// <summary>
        /// 上一个填充生成的 Image 对象作为数据源由 textureAreaImage 标记的区域更新
        /// </summary>
        public void RegionFillByImage(FillTexture fillTexture, LayerPicture layerPic, Bitmap textureAreaImage)
        {
            // Restores pixels from the texture's LastImage wherever the mask alpha is non-zero,
            // copying coordinate for coordinate. LastImage must be set and both images must be at
            // least the mask's size, because GetPixel and SetPixel throw outside the bitmap.
            Bitmap lastBmp = new Bitmap(fillTexture.LastImage);
            Bitmap renderBmp = new Bitmap(layerPic.m_renderImg);
            for (int i = 0; i < textureAreaImage.Width; i++)
            {
                for (int j = 0; j < textureAreaImage.Height; j++)
                {
                    if (textureAreaImage.GetPixel(i, j).A != 0)
                    {
                        renderBmp.SetPixel(i, j, lastBmp.GetPixel(i, j));
                    }
                }
            }
            // The render image is replaced by the edited copy rather than changed in place.
            layerPic.m_renderImg = renderBmp;
            // Called from the texture window's fill thread, so the repaint is asked for on the UI
            // thread.
            m_RWorkPicBox.BeginInvoke(new MethodInvoker(m_RWorkPicBox.Invalidate));
        }

        /// <summary>
        /// Returns true when the pixel is not yet flagged, meaning it may still become a seed. An
        /// index outside the list throws, which is caught and returns false, so such a position
        /// never becomes a seed.
        /// </summary>
        private bool IsSeedPixelFilled(int nSeedX, int nSeedY, int nWidth, List<bool> pixelFillList)
        {
            try
            {
                return !pixelFillList[nSeedY * nWidth + nSeedX];
            }
            catch (Exception)
            {
                return false;
            }
        }

        // mergeLayerCommand 为合并图层里面预留的接口，用于撤消合并操作
        // 并没有用到系统原生的合并功能，采取的是用各类纹理绘制新图替换原图方式
        // 因为要触发系统原定合并操作，需要把图层移至临时图层
        // 但是，图层对象本身是一个Image对象，不建议修改，否则会发生未知错误
        // 所以 换了个思路，清除被用于合并的对象的其它图层锚信息，将新图片作为新增图元加入
        // 此外，额外添加well mergeLayercommand做预留撤消接口
        public void MergeLayer(PictureMgr pm, MergeLayerCommand mlc, List<LayerPicture> layers)
        {
            // Needs at least two layers. The layers are sorted, their handle points recomputed,
            // and their combined bounding box drawn into a new bitmap. The originals are then
            // taken off the canvas and replaced by one unrotated layer on top, and the command
            // receives both the originals and the result.
            if (layers != null && layers.Count > 1)
            {
                layers.Sort(new ICompareLayer());
                foreach (LayerPicture item in layers)
                {
                    item.RecountAdjustAreaPts();
                }
                // 图层在一起的面积大小，一定是最大边的点之间的跨度
                Point minPoint = new Point(
                    Math.Min(Math.Min(Math.Min(layers[0].m_adjustAreaPts.leftBottom.X, layers[0].m_adjustAreaPts.rightBottom.X), layers[0].m_adjustAreaPts.rightTop.X), layers[0].m_adjustAreaPts.leftTop.X),
                    Math.Min(Math.Min(Math.Min(layers[0].m_adjustAreaPts.leftBottom.Y, layers[0].m_adjustAreaPts.rightBottom.Y), layers[0].m_adjustAreaPts.rightTop.Y), layers[0].m_adjustAreaPts.leftTop.Y));
                Point maxPoint = new Point(
                    Math.Max(Math.Max(Math.Max(layers[0].m_adjustAreaPts.leftBottom.X, layers[0].m_adjustAreaPts.rightBottom.X), layers[0].m_adjustAreaPts.rightTop.X), layers[0].m_adjustAreaPts.leftTop.X),
                    Math.Max(Math.Max(Math.Max(layers[0].m_adjustAreaPts.leftBottom.Y, layers[0].m_adjustAreaPts.rightBottom.Y), layers[0].m_adjustAreaPts.rightTop.Y), layers[0].m_adjustAreaPts.leftTop.Y));
                // The loop includes layers[0] again, which does not change the result. For
                // example, layers spanning (10,20)-(110,80) and (60,50)-(200,150) give drawRect
                // (10,20,190,130).
                for (int i = 0; i < layers.Count; i++)
                {
                    Point curMinP = new Point(
                        Math.Min(Math.Min(Math.Min(layers[i].m_adjustAreaPts.leftBottom.X, layers[i].m_adjustAreaPts.rightBottom.X), layers[i].m_adjustAreaPts.rightTop.X), layers[i].m_adjustAreaPts.leftTop.X),
                        Math.Min(Math.Min(Math.Min(layers[i].m_adjustAreaPts.leftBottom.Y, layers[i].m_adjustAreaPts.rightBottom.Y), layers[i].m_adjustAreaPts.rightTop.Y), layers[i].m_adjustAreaPts.leftTop.Y));
                    Point curMaxP = new Point(
                        Math.Max(Math.Max(Math.Max(layers[i].m_adjustAreaPts.leftBottom.X, layers[i].m_adjustAreaPts.rightBottom.X), layers[i].m_adjustAreaPts.rightTop.X), layers[i].m_adjustAreaPts.leftTop.X),
                        Math.Max(Math.Max(Math.Max(layers[i].m_adjustAreaPts.leftBottom.Y, layers[i].m_adjustAreaPts.rightBottom.Y), layers[i].m_adjustAreaPts.rightTop.Y), layers[i].m_adjustAreaPts.leftTop.Y));
                    minPoint.X = Math.Min(minPoint.X, curMinP.X);
                    minPoint.Y = Math.Min(minPoint.Y, curMinP.Y);
                    maxPoint.X = Math.Max(maxPoint.X, curMaxP.X);
                    maxPoint.Y = Math.Max(maxPoint.Y, curMaxP.Y);
                }
                Rectangle drawRect = new Rectangle(minPoint.X, minPoint.Y, maxPoint.X - minPoint.X, maxPoint.Y - minPoint.Y);
                // The merged bitmap covers the full extent, including any rotated corners.
                Bitmap bimg = new Bitmap(drawRect.Width, drawRect.Height);
                // 根据rect内的 Layer 对象重新绘制一张新的合并图片
                List<object> pictureList = pm.GetPicturesList(pm.GetRWorkPictureBox());
                System.Drawing.Graphics graphics0 = System.Drawing.Graphics.FromImage(bimg);
                graphics0.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                foreach (LayerPicture picture in layers)
                {
                    // The layers are drawn lowest first because of the sort, so higher layers
                    // cover lower ones in the merged image.
                    picture.DrawGrap(graphics0, drawRect);
                }
                graphics0.Dispose();
                // The command receives the originals before they leave the canvas list.
                mlc.SetMergeLayerPictures(layers);
                // 移动图层，再对选中图层操作的过程中，总会发生诡异的错误
                // 清除原有图层的移动锚，而换做是一个新增的图层的方式可以尝试解决
                // 值得一提的是，剪切，移动，复制，拖动过程中的图片只是起到提供操作相应的标记作用，
                // 换句话说通常不会作为新添加的图元，作为该图元的生成规范
                for (int i = 0; i < layers.Count; i++)
                {
                    // Removal is by reference, stopping at the first match for each layer.
                    for (int j = 0; j < pictureList.Count; j++)
                    {
                        if (layers[i] == pictureList[j])
                        {
                            pictureList.Remove(pictureList[j]);
                            break;
                        }
                    }
                }
                // 改为 添加合并图层
                LayerPicture newLayerPicture = new LayerPicture(new SetUpdateCallback(pm.SetUpdate));
                // A single bitmap instance serves as render, New and Src image of the merged
                // layer.
                newLayerPicture.m_renderImg = bimg;
                newLayerPicture.NewImage = bimg;
                newLayerPicture.SrcImage = bimg;
                newLayerPicture.LpRect = drawRect;
                newLayerPicture.m_fAngle = 0; // 默认为 不旋转 
                newLayerPicture.m_imgType = ImgType.NewPicture;
                newLayerPicture.m_srcFileName = "AnyWay";
                newLayerPicture.m_drawGraphs.Clear();
                // AddPicture places the merged layer one above the remaining top layer and enables
                // saving.
                pm.AddPicture(newLayerPicture, pm.GetRWorkPictureBox());
                mlc.MergeLayer = newLayerPicture;
            }
        }
        /// <summary>
        /// 求点到线段的距离，只能是直线，不能是射线
        /// </summary>
        /// <param name="p1">线段直线一端</param>
        /// <param name="p2">线段直线另一端</param>
        private double DistancePointToSegment(Point p1, Point p2, Point pt)
        {
            // Computes the distance to the infinite line through p1 and p2, using cross product
            // divided by length, not clamped at the ends. For p1 (0,0), p2 (10,0) and pt (5,3), a
            // is 10 and the result is 3. Equal endpoints give 0/0 = NaN, and every comparison with
            // NaN is false.
            double a = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            double b = ((p1.Y - pt.Y) * (p2.X - p1.X) - (p1.X - pt.X) * (p2.Y - p1.Y)) / (a * a);
            return Math.Abs(b * a);
        }
        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="drawLineCommand">画命令</param>
        public void DrawLine(DrawCommand drawLineCommand)
        {
            // Uses the command's own layer and only its first two points. Drawing starts from a
            // copy of LastRenderImg each time, so repeated calls during a drag show only the
            // latest segment.
            LayerPicture newLayerPicture = drawLineCommand.LyPic;

            if (newLayerPicture == null || drawLineCommand.Points.Count < 2)
            {
                return;
            }
            Point startPoint = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(newLayerPicture.m_fAngle),
                new Point(drawLineCommand.Points[0].X, drawLineCommand.Points[0].Y), newLayerPicture.m_centerPt);
            Point endPoint = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(newLayerPicture.m_fAngle),
                new Point(drawLineCommand.Points[1].X, drawLineCommand.Points[1].Y), newLayerPicture.m_centerPt);


            // Points are rotated back into the layer's frame and made relative to Rect, so they
            // land at the right place on the layer image.
            startPoint = new Point(startPoint.X - newLayerPicture.Rect.X, startPoint.Y - newLayerPicture.Rect.Y);
            endPoint = new Point(endPoint.X - newLayerPicture.Rect.X, endPoint.Y - newLayerPicture.Rect.Y);

            Bitmap newImg = new Bitmap(drawLineCommand.LastRenderImg, newLayerPicture.Rect.Width, newLayerPicture.Rect.Height);
            Graphics gra = Graphics.FromImage(newImg);

            gra.DrawLine(drawLineCommand.Pen, startPoint, endPoint);
            gra.Dispose();
            newLayerPicture.m_renderImg = newImg;
            m_RWorkPicBox.Invalidate();
        }

        /// <summary>
        /// 画曲线
        /// </summary>
        /// <param name="drawLineCommand">画曲线命令</param>
        public void DrawCurve(DrawCommand drawLineCommand)
        {
            // Unlike DrawLine, the target layer is the current hit picture rather than the
            // command's layer, and all recorded points form the curve.
            LayerPicture newLayerPicture = (LayerPicture)m_HitPicture;

            if (newLayerPicture == null || drawLineCommand.Points.Count == 0)
            {
                return;
            }
            Point[] newPoints = new Point[drawLineCommand.Points.Count];
            for (int i = 0; i < drawLineCommand.Points.Count; i++)
            {
                Point tmPoint = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(newLayerPicture.m_fAngle),
                            new Point(drawLineCommand.Points[i].X, drawLineCommand.Points[i].Y), newLayerPicture.m_centerPt);
                newPoints[i] = new Point(tmPoint.X - newLayerPicture.Rect.X, tmPoint.Y - newLayerPicture.Rect.Y);
            }


            Bitmap newImg = new Bitmap(drawLineCommand.LastRenderImg, newLayerPicture.Rect.Width, newLayerPicture.Rect.Height);
            Graphics gra = Graphics.FromImage(newImg);
            // The curve is drawn with tension 1 onto a fresh copy of LastRenderImg, so each call
            // replaces the previous preview.
            gra.DrawCurve(drawLineCommand.Pen, newPoints, 1);
            gra.Dispose();
            newLayerPicture.m_renderImg = newImg;
            m_RWorkPicBox.Invalidate();
        }

        /// <summary>
        /// 橡皮擦擦除
        /// </summary>
        /// <param name="nX">起始处的X坐标（绝对坐标）</param>
        /// <param name="nY">起始处的Y坐标（绝对坐标）</param>
        /// <param name="erasePictureCommand">擦除命令(目标图层为当前选中的图层)</param>
        /// <param name="ieraseSize">要擦除的像素邻域半径</param>
        public unsafe void RegionErase(int nX, int nY, ErasePictureCommand erasePictureCommand, int ieraseSize)
        {
            // Clears pixels to transparent white on the hit layer. If the pointer moved more than
            // the radius on either axis since the last recorded point, a band along the segment is
            // cleared; otherwise a square around the current point is cleared. The point and the
            // resulting image are stored on the command, and only the touched screen area is
            // invalidated.
            LayerPicture layerPic = (LayerPicture)m_HitPicture;
            if (layerPic == null) { return; }

            Point fillPt = new Point(nX, nY);
            if (layerPic.m_fAngle != 0)
            {
                fillPt = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(layerPic.m_fAngle),
                    new Point(nX, nY), layerPic.m_centerPt);
            }

            // The render image is resampled to the LpRect size, so pixel coordinates equal offsets
            // from LpRect's corner.
            Rectangle srcArea = new Rectangle(0, 0, layerPic.LpRect.Width, layerPic.LpRect.Height);
            // 锁定
            Bitmap srcBitmap = new Bitmap(layerPic.m_renderImg, srcArea.Width, srcArea.Height);
            BitmapData srcImageData = srcBitmap.LockBits(srcArea, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int srcrowBytes = srcImageData.Stride;
            int srcWidthBytes = srcImageData.Stride / srcImageData.Width;

            List<Point> needPointList = new List<Point>();
            List<Point> allPointList = erasePictureCommand.GetPoints();
            Rectangle invalidRect = new Rectangle();
            Point prePoint = new Point();
            Point moveVector = new Point();
            Point curPoint = new Point();
            if (allPointList.Count > 0)
            {
                // The last stored point is a raw screen point; moveVector is the same point
                // rotated back into the layer frame.
                prePoint = allPointList[allPointList.Count - 1];
                moveVector = AngleHelper.CalcRotateCoordBefore(AngleHelper.AngleToRadian(layerPic.m_fAngle), prePoint, layerPic.m_centerPt);
            }

            // 1.获取之前记录下来的所有触点
            // 2.对比当前触点和最后前一个存储的触点
            if (allPointList.Count > 0 &&
                (Math.Abs(nX - prePoint.X) > ieraseSize || Math.Abs(nY - prePoint.Y) > ieraseSize))
            {
                // Both ends are converted to layer pixel coordinates, and the box around them
                // grows by the radius; with radius 8, points (20,30) and (60,35) give the box
                // (12,22)-(68,43).
                moveVector = new Point(moveVector.X - layerPic.LpRect.X, moveVector.Y - layerPic.LpRect.Y);
                curPoint = new Point(fillPt.X - layerPic.LpRect.X, fillPt.Y - layerPic.LpRect.Y);

                Point leftTop = new Point(Math.Min(moveVector.X - ieraseSize, curPoint.X - ieraseSize), Math.Min(moveVector.Y - ieraseSize, curPoint.Y - ieraseSize));
                Point rightBottom = new Point(Math.Max(moveVector.X + ieraseSize, curPoint.X + ieraseSize), Math.Max(moveVector.Y + ieraseSize, curPoint.Y + ieraseSize));

                // 3.大于某个距离的点绘制一条直线
                for (int i = leftTop.X; i <= rightBottom.X; i++)
                {
                    for (int j = leftTop.Y; j <= rightBottom.Y; j++)
                    {
                        // A pixel is cleared when its distance to the line is within the radius
                        // and it lies inside the render image.
                        Point tp = new Point(i, j);
                        // 计算出的距离小于画笔大小时擦除该点
                        if (DistancePointToSegment(moveVector, curPoint, tp) <= ieraseSize &&
                            (tp.X > -1 && tp.Y > -1 && tp.X < layerPic.m_renderImg.Width && tp.Y < layerPic.m_renderImg.Height))
                        {
                            needPointList.Add(tp);
                        }
                    }
                }

                // The repaint area uses screen coordinates padded by twice the radius; radius 8
                // with points (100,100) and (130,110) gives (84,84,62,42).
                invalidRect.X = Math.Min(prePoint.X, nX) - ieraseSize * 2;
                invalidRect.Y = Math.Min(prePoint.Y, nY) - ieraseSize * 2;
                invalidRect.Width = Math.Abs(prePoint.X - nX) + ieraseSize * 4;
                invalidRect.Height = Math.Abs(prePoint.Y - nY) + ieraseSize * 4;
            }
            else
            {
                // 4.小于某个距离或没有之前的触点时只擦除当前点的邻域
                Point curPoint1 = new Point(fillPt.X - layerPic.LpRect.X, fillPt.Y - layerPic.LpRect.Y);
                invalidRect.X = nX - ieraseSize * 2;
                invalidRect.Y = nY - ieraseSize * 2;
                invalidRect.Width = ieraseSize * 4;
                invalidRect.Height = ieraseSize * 4;

                // The square runs from -radius to radius-1, so radius 8 gives 16x16 pixels, before
                // the bounds check.
                for (int i = -ieraseSize; i < ieraseSize; i++)
                {
                    for (int j = -ieraseSize; j < ieraseSize; j++)
                    {
                        Point tp = new Point(curPoint1.X + j, curPoint1.Y + i);
                        if (tp.X > -1 && tp.Y > -1 && tp.X < layerPic.m_renderImg.Width && tp.Y < layerPic.m_renderImg.Height)
                        {
                            needPointList.Add(tp);
                        }

                    }
                }
            }

            // Each pixel's B, G and R bytes are set to 255 and its A byte to 0, following the BGRA
            // byte order of 32bppArgb.
            byte* srcInputData = (byte*)(void*)(srcImageData.Scan0);
            for (int i = 0; i < needPointList.Count; i++)
            {
                srcInputData[needPointList[i].Y * srcrowBytes + needPointList[i].X * srcWidthBytes] = 255; //BYTE-B  
                srcInputData[needPointList[i].Y * srcrowBytes + needPointList[i].X * srcWidthBytes + 1] = 255; //BYTE-G  
                srcInputData[needPointList[i].Y * srcrowBytes + needPointList[i].X * srcWidthBytes + 2] = 255; //BYTE-R  
                srcInputData[needPointList[i].Y * srcrowBytes + needPointList[i].X * srcWidthBytes + 3] = 0;   //BYTE-Alpha  
            }

            srcBitmap.UnlockBits(srcImageData);
            //重新绘制 
            layerPic.m_renderImg = srcBitmap;
            // The raw screen point is stored, and the next call measures its distance from this
            // point.
            erasePictureCommand.AddPoint(new Point(nX, nY));
            m_RWorkPicBox.Invalidate(invalidRect);

            // 设置擦除命令的当前图像
            erasePictureCommand.SetCurImage(layerPic.m_renderImg);
        }

        // 函数会返回值越界的状况出现 虽然效果都是正常的 可能原因是计算机四舍五入
        // 产生的误差导致的
        private static void RgbToHsv(Color srcColor, params double[] dHsv)
        {

            // Hue is in degrees and saturation and value in 0..1, written into dHsv. Red (255,0,0)
            // gives (0,1,1); blue (0,0,255) gives hue 60 * 0 + 240 = 240.
            double dR = srcColor.R / 255f;
            double dG = srcColor.G / 255f;
            double dB = srcColor.B / 255f;

            double max = Math.Max(Math.Max(dR, dG), dB);
            double min = Math.Min(Math.Min(dR, dG), dB);
            double delta = max - min;

            if (max == min)
            {
                dHsv[0] = 0;
            }
            else
            {
                if (max == dR) // 以红色领域为中心
                {
                    double var_Hue60 = 60.0 * (dG - dB) / delta;
                    if (dR >= dB)
                    {
                        dHsv[0] = var_Hue60;
                    }
                    else
                    {
                        dHsv[0] = (var_Hue60 + 360);
                    }
                }
                else if (max == dG)
                {
                    dHsv[0] = (60.0 * (dB - dR) / delta + 120);
                }
                else if (max == dB)
                {
                    dHsv[0] = (60.0 * (dR - dG) / delta + 240);
                }
            }

            if (max == 0)
            {
                dHsv[1] = 0;
            }
            else
            {
                dHsv[1] = (1 - min / max);
            }
            dHsv[2] = max;
        }

        // ARGB
        private unsafe double[] GetPixelHsv(byte* pCur)
        {

            // Reads the four bytes in memory order B, G, R, A and passes them as A, R, G, B before
            // converting to HSV.
            Color srcColor = Color.FromArgb(*(pCur + 3), *(pCur + 2), *(pCur + 1), *(pCur + 0));

            double[] Hsv = new double[3];
            RgbToHsv(srcColor, Hsv);
            return Hsv;
        }

        /// <summary>
        /// The offset +3 is alpha, +2 red, +1 green and +0 blue, matching the 32bppArgb byte
        /// layout.
        /// </summary>
        private unsafe Color GetPixelRgb(byte* pCur)
        {
            return Color.FromArgb(*(pCur + 3), *(pCur + 2), *(pCur + 1), *(pCur + 0));
        }

        /// <summary>
        /// A transparent reference colour matches only transparent pixels. Otherwise every channel
        /// must be within the tolerance and the pixel must not be transparent; with tolerance 20
        /// and reference (200,100,50), the pixel (215,90,60) matches and (225,100,50) does not.
        /// Reference alpha values other than 0 are ignored.
        /// </summary>
        private bool ColorComp(int nDisValue, Color srcColor, Color newColor)
        {
            if (srcColor.A == 0)
            {
                if (newColor.A == 0)
                {
                    return true;
                }
                return false;
            }
            // 去掉Alpha 00
            if (Math.Abs(srcColor.R - newColor.R) <= nDisValue && 
                Math.Abs(srcColor.G - newColor.G) <= nDisValue && 
                Math.Abs(srcColor.B - newColor.B) <= nDisValue &&
                newColor.A != 0)
            {
                return true;
            }
            return false;
        }

        #region 状态机相关接口

        /// <summary>
        /// The old state's End and the new state's Enter receive the same event, in that order.
        /// </summary>
        public void ChangeState(State tState, MouseEventArgs e, PictureBox picBox)
        {
            m_pCurState.End(this, e, picBox);

            m_pCurState = tState;
            m_pCurState.Enter(this, e, picBox);
        }

        /// <summary>
        /// Switches without calling End on the old state.
        /// </summary>
        public void ChangeStateEx(State tState, MouseEventArgs e, PictureBox picBox)
        {
            m_pCurState = tState;
            m_pCurState.Enter(this, e, picBox);
        }

        /// <summary>
        /// Replaces the state with neither End nor Enter being called.
        /// </summary>
        public void SetState(State tState)
        {
            m_pCurState = tState;
        }
        public void SetChildState(State tState)
        {
            m_pCurStateChild = tState;
        }
        /// <summary>
        /// Same End-then-Enter order as ChangeState, applied to the child state.
        /// </summary>
        public void ChangeChildStateEx(State tState, MouseEventArgs e, PictureBox picBox)
        {
            m_pCurStateChild.End(this, e, picBox);
            m_pCurStateChild = tState;
            m_pCurStateChild.Enter(this, e, picBox);
        }

        /// <summary>
        /// Acts only on the right box. With a hit picture and an idle NullState child, the tool
        /// picks the next child; MOVE keeps the current NullState. A child that is already active
        /// is left alone. Without a hit picture, the child is reset to a new NullState.
        /// </summary>
        public void ChangeChildState(MouseEventArgs e, PictureBox picBox)
        {
            if (picBox != m_RWorkPicBox)
            {
                return;
            }

            // 当前点击到图片时，触发状态机，不触发自己的状态机
            if (m_HitPicture != null)
            {
                if (m_pCurStateChild.GetType() != typeof(NullState))
                {
                    // 当前状态不是nullstate，就直接退出
                    return;
                }

                m_pCurStateChild.End(this, e, picBox);

                switch (m_curToolType)
                {
                    case ToolsType.FILP_VERTICAL:
                    case ToolsType.FILP_HORIZ:
                        m_pCurStateChild = new FlipPictureState(m_curToolType);
                        break;
                    case ToolsType.DELETE:
                        m_pCurStateChild = new DeletePictureState();
                        break;
                    case ToolsType.PAINTBUCKET_FILL:
                        m_pCurStateChild = new RegionFillState();
                        break;
                    case ToolsType.MOVE:
                        break;
                    default:
                        m_pCurStateChild = new NullState();
                        break;
                }
                m_pCurStateChild.Enter(this, e, picBox);
            }
            else
            {
                m_pCurStateChild.End(this, e, picBox);
                m_pCurStateChild = new NullState();
                m_pCurStateChild.Enter(this, e, picBox);
            }
        }

        /// <summary>
        /// Mouse handling for the main state is forwarded unchanged.
        /// </summary>
        public void Execute(MouseEventArgs e, PictureBox picBox)
        {
            m_pCurState.Execute(this, e, picBox);
        }

        /// <summary>
        /// Child-state counterpart of Execute.
        /// </summary>
        public void ExecuteChild(MouseEventArgs e, PictureBox picBox)
        {
            m_pCurStateChild.Execute(this, e, picBox);
        }

        #endregion

        /// <summary>
        /// Gates whether DrawRWorkPictures paints the current state's overlay.
        /// </summary>
        public bool IsInRWorkPicBox
        {
            get { return m_bInRWorkPicBox; }
            set { m_bInRWorkPicBox = value; }
        }

        public void SetCurToolType(ToolsType toolType)
        {
            m_curToolType = toolType;
        }

        public void SetTolerance(int nTolerance)
        {
            m_nTolerance = nTolerance;
        }

        public void SetMaterialRatio(int nRatio)
        {
            m_nMaterialRatio = nRatio;
        }

        public void SetPaintBucketLabel(ToolStripLabel label)
        {
            m_curPaintBucketLabel = label;
        }

        public void SetUndoButton(ToolStripButton button)
        {
            m_undoButton = button;
        }

        public void SetRedoButton(ToolStripButton button)
        {
            m_redoButton = button;
        }
        public void SetFillSource(bool bFillSource)
        {
            m_bFillSource = bFillSource;
        }

        /// <summary>
        /// Any box other than the left one, including null, maps to the right list.
        /// </summary>
        public List<object> GetPicturesList(PictureBox picBox)
        {
            if (m_LWorkPicBox == picBox)
            {
                return m_LPicturesList;
            }
            else
            {
                return m_RPictureList;
            }
        }

        public BasePicture GetHitPicture()
        {
            return m_HitPicture;
        }

        public ToolsType GetCurToolType()
        {
            return m_curToolType;
        }



        public State GetState()
        {
            return m_pCurState;
        }

        public State GetChildState()
        {
            return m_pCurStateChild;
        }

        public PictureBox GetRWorkPictureBox()
        {
            return m_RWorkPicBox;
        }

        public PictureBox GetLWorkPictureBox()
        {
            return m_LWorkPicBox;
        }

        /// <summary>
        /// Returns the layers whose handle quads intersect the rectangle, in list order, lowest
        /// layer first.
        /// </summary>
        public List<LayerPicture> GetPictureListCollideByRect(Rectangle rect)
        {
            List<LayerPicture> newPictureList = new List<LayerPicture>();

            for (int i = 0; i < m_RPictureList.Count; i++)
            {
                LayerPicture tPic = (LayerPicture)m_RPictureList[i];
                if (this.IsRectIntersect(tPic, rect))
                {
                    newPictureList.Add(tPic);
                }
            }
            return newPictureList;
        }
        /// <summary>
        /// 方案图片先上传，再保存json及元素文件
        /// </summary>
        public string ToJsonData(InstallCtl fileClient, PictureBox picBox, string projectName, string picFileName)
        {
            // A null file name shows a message and returns null. The box is captured and saved
            // under the temp folder, then uploaded, and that file is left in place. Each layer's
            // render image and, for NewPicture layers, its source image are saved, uploaded and
            // deleted. The layout goes into GraphicsData entries that InitProjectGraphics can read
            // back.
            if (picFileName == null)
            {
                MessageBox.Show("方案不存在，无法保存！");
                return null;
            }
            ProjectData project = new ProjectData();
            Bitmap memImg = new Bitmap(picBox.Width, picBox.Height);
            picBox.DrawToBitmap(memImg, new Rectangle(0, 0, memImg.Width, memImg.Height));
            string portalPath = Path.GetTempPath();
            memImg.Save(portalPath + picFileName);
            fileClient.UploadFile(portalPath + picFileName);
            project.projectImgFile = picFileName;

            for (int i = 0; i < m_RPictureList.Count; i++)
            {
                LayerPicture picture = (LayerPicture)m_RPictureList[i];
                // File names derive from the project file name and the list index; for "p1.png"
                // and index 2 this gives "p1.png_render2.png".
                string picFileRender = picFileName + "_render" + i + ".png";
                string myPath = portalPath + picFileRender;
                picture.m_renderImg.Save(myPath);
                fileClient.UploadFile(myPath);
                File.Delete(myPath);

                if (picture.m_imgType == ImgType.NewPicture)
                {
                    // The source name of a NewPicture layer is rewritten here, so the saved JSON
                    // refers to the uploaded file.
                    picture.m_srcFileName = picFileName + "_text_src" + i + ".png";
                    string myPath1 = portalPath + picture.m_srcFileName;
                    picture.SrcImage.Save(myPath1);
                    fileClient.UploadFile(myPath1);
                    File.Delete(myPath1);
                }

                GraphicsData graphic = new GraphicsData();
                graphic.layer = picture.NLayer;
                graphic.srcFile = picture.m_srcFileName;
                graphic.renderFile = picFileRender;
                graphic.angle = picture.m_fAngle;
                // Written in the same "X@Y@W@H@flip@type" order that InitProjectGraphics parses;
                // for example a LpRect of (10,20,300,400) starts "10@20@300@400".
                graphic.rect = picture.LpRect.X + "@" + picture.LpRect.Y + "@" +
                    picture.LpRect.Width + "@" + picture.LpRect.Height;
                graphic.rect = graphic.rect + "@" + (int)picture.m_flipType;
                graphic.rect = graphic.rect + "@" + (int)picture.m_imgType;

                project.graphicsList.Add(graphic);
            }
            return ClothingThemeEditor.JsonHelper.stringify(project);
        }

        /**********************此处是自定义cursor对象的添加************************/
        public void SetCursor(Bitmap cursor, Point hotPoint, PictureBox picBox)
        {
            // The bitmap is 2w - hotX by 2h - hotY, with the cursor drawn at half its size from
            // the top-left; a 32x32 cursor with a (16,16) hot point gives a 48x48 bitmap with the
            // image at (16,16).
            int nX = hotPoint.X;
            int nY = hotPoint.Y;

            Bitmap tmpBitmap = new Bitmap(cursor.Width * 2 - nX, cursor.Height * 2 - nY);
            Graphics tmpGraphics = Graphics.FromImage(tmpBitmap);
            tmpGraphics.Clear(Color.FromArgb(0, 0, 0, 0));
            tmpGraphics.DrawImage(cursor, cursor.Width / 2, cursor.Height / 2, cursor.Width, cursor.Height);
            picBox.Cursor = new Cursor(tmpBitmap.GetHicon());
            tmpBitmap.Dispose();
            tmpGraphics.Dispose();
        }

        /// <summary>
        /// Signature of the callback each picture uses to raise m_bUpdate through SetUpdate.
        /// </summary>
        public delegate void SetUpdateCallback(bool bUpdate);

        // 填充相关
        public class FillTexture
        {
            public Point ptFill = new Point();
            public Image image;						// 纹理图片
            public bool bSource;					// 是否源图片
            public int nMaterialRatio;		// 纹理大小比例
            public LayerPicture hitLayerPic;			// 涂抹区域的相对真实图片(用于后续的点击替换纹理)
            /// <summary>
            /// Cleared by RegionFillByImage when it is called without lastImg, and read by the
            /// restore overload of RegionFillByImage.
            /// </summary>
            public Image LastImage;					// 上一次的 Image 用于撤消操作
        }

        /// <summary>
        /// Set to 30 in the constructor and checked by AddUndoCmd.
        /// </summary>
        private int m_nMaxUndoCounts;
        /// <summary>
        /// Divides the usable width of the left box into column widths in CalcPicturesPos.
        /// </summary>
        public const int PictureCountPreLine = 2;	// 每行图片个数

        /// <summary>
        /// Holds BasePicture entries, which the drawing and hit-test loops cast back.
        /// </summary>
        private List<Object> m_LPicturesList;	// 左边状态视窗的图元集合列表
        /// <summary>
        /// Holds LayerPicture entries, sorted ascending by NLayer, so index 0 is the bottom layer
        /// and is drawn first.
        /// </summary>
        private List<Object> m_RPictureList;	// 右边状态视窗的图元集合列表(位图方式)

        private PictureBox m_LWorkPicBox;		// 左工作窗口句柄
        private PictureBox m_RWorkPicBox;		// 右工作窗口句柄
        /// <summary>
        /// Raised by pictures through SetUpdate and read by ChoosePicture to decide whether to
        /// repaint.
        /// </summary>
        private bool m_bUpdate;	   	           // 完成一次操作之后，需要重新刷新视图
        private State m_pCurState;				// 当前状态
        private State m_pCurStateChild;			// 当前子状态 - 处理图片
        /// <summary>
        /// Set by the hit tests; for the right box it is a LayerPicture, and the fill, draw and
        /// erase methods cast it to one.
        /// </summary>
        private BasePicture m_HitPicture;			// 当前点中的类指针

        private ToolsType m_curToolType;		// 当前操作类型
        /// <summary>
        /// Written by the IsInRWorkPicBox property and read by DrawRWorkPictures.
        /// </summary>
        private bool m_bInRWorkPicBox;			// 鼠标是否在右边的视窗之中，只有在右边视窗之中，才对当前状态做处理
        private ToolStripLabel m_curPaintBucketLabel;

        /// <summary>
        /// Per-channel colour distance that ColorComp accepts; defaults to 20.
        /// </summary>
        private int m_nTolerance;			 	// 填色容差
        private int m_nMaterialRatio;			// 当前纹理匹配度
        /// <summary>
        /// Chooses whether fills read NewImage or the render image.
        /// </summary>
        private bool m_bFillSource;				// 是否填充源图
        private ToolStripButton m_undoButton;
        private ToolStripButton m_redoButton;
        private ToolStripButton m_saveButton;
        /// <summary>
        /// Set by Copy; Paste does nothing while it is null.
        /// </summary>
        private LayerPicture m_clonePic;

        public LayerPicture ClonePic
        {
            get { return m_clonePic; }
        }
    }
}
