/*
 * Lets the user pick a fill texture from PictureMgr and drag it to change its offset, previewing
 * the result while a background thread refills a layer region. Construction fills the combo box
 * with thumbnails of every texture, selects the last one, sizes the client area to the layer's
 * image and starts the thread. Each left-drag step accumulates an offset, builds a tiled bitmap
 * with GetNormalTexture, stores it as the texture's LastImage and queues a wake-up. The thread
 * waits on m_Event, drains the queue under PictureMgr.m_locker, calls RegionFillByImage and asks
 * the work picture box to repaint on the UI thread. Paint draws LastImage with the area bitmap
 * over it, or a freshly built texture before any drag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace ClothingSplice
{
    public class TextureAdjustForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox TexturePictureBox;
        private System.Windows.Forms.ComboBox TextureComboBox;
        /// <summary>
        /// Holds the 30x30 thumbnails that DrawItem paints, one per combo box item, matched by
        /// index.
        /// </summary>
        private System.Windows.Forms.ImageList m_listImage = new ImageList();

        private PictureMgr m_picMgr;
        private Rectangle m_newTextureRect;
        private LayerPicture m_textureLayer;
        /// <summary>
        /// Texture selected in the combo box; it is read by MouseMove, Paint and the fill thread.
        /// </summary>
        private PictureMgr.FillTexture m_curFillTexture;
        /// <summary>
        /// Lock shared by the UI thread and the fill thread around m_curFillTexture and its
        /// LastImage.
        /// </summary>
        private object m_SynCurFillTexture = new object();
        /// <summary>
        /// Bitmaps queued by MouseMove for the fill thread; the thread clears the list without
        /// reading its entries, so only their arrival matters.
        /// </summary>
        private List<Image> m_listNewTexture = new List<Image>();
        /// <summary>
        /// Auto-reset signal: each Set wakes one wait, and several Sets before the thread waits
        /// again collapse into a single wake-up.
        /// </summary>
        private AutoResetEvent m_Event = new AutoResetEvent(false);

        private int m_nLastX = 0;
        private int m_nLastY = 0;
        /// <summary>
        /// Accumulated drag offset of the tile pattern, reduced to less than one scaled tile by
        /// GetNormalTexture.
        /// </summary>
        private int m_nDisX = 0;
        private int m_nDisY = 0;
        private float m_fRotation = 0f;
        private bool m_bLDown = false;
        /// <summary>
        /// Rotated coverage mask built on the first GetRotateTexture call and reused by later
        /// calls.
        /// </summary>
        private Bitmap m_tempBitmap = null;
        Thread m_fillThread;


        /// <summary>
        /// Bitmap passed in by the caller; it is drawn over the preview and handed to
        /// RegionFillByImage.
        /// </summary>
        private Bitmap m_TextureArea;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；
        /// 否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.TexturePictureBox = new System.Windows.Forms.PictureBox();
            this.TextureComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.TexturePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // TexturePictureBox
            // 
            this.TexturePictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TexturePictureBox.Location = new System.Drawing.Point(0, 0);
            this.TexturePictureBox.Name = "TexturePictureBox";
            this.TexturePictureBox.Size = new System.Drawing.Size(424, 373);
            this.TexturePictureBox.TabIndex = 0;
            this.TexturePictureBox.TabStop = false;
            this.TexturePictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.TexturePictureBox_Paint);
            this.TexturePictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TexturePictureBox_MouseDown);
            this.TexturePictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TexturePictureBox_MouseMove);
            this.TexturePictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TexturePictureBox_MouseUp);
            // 
            // TextureComboBox
            // 
            this.TextureComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.TextureComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TextureComboBox.FormattingEnabled = true;
            this.TextureComboBox.ItemHeight = 30;
            this.TextureComboBox.Location = new System.Drawing.Point(0, 0);
            this.TextureComboBox.Name = "TextureComboBox";
            this.TextureComboBox.Size = new System.Drawing.Size(52, 36);
            this.TextureComboBox.TabIndex = 1;
            this.TextureComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.TextureComboBox_DrawItem);
            this.TextureComboBox.SelectedIndexChanged += new System.EventHandler(this.TextureComboBox_SelectedIndexChanged);
            // 
            // TextureAdjustForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 373);
            this.Controls.Add(this.TextureComboBox);
            this.Controls.Add(this.TexturePictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextureAdjustForm";
            this.Text = "纹理填充";
            ((System.ComponentModel.ISupportInitialize)(this.TexturePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public LayerPicture TextureLayer
        {
            get { return m_textureLayer; }
            set { m_textureLayer = value; }
        }

        #region 构造函数

        public TextureAdjustForm(PictureMgr picMgr, LayerPicture layer, 
            int nLeft, int nTop, Bitmap bt)
        {
            m_picMgr = picMgr;
            m_textureLayer = layer;
            Left = nLeft;
            Top = nTop;
            m_TextureArea = bt;
 
            // InitTexturePicBox needs the controls created by InitializeComponent, and both need
            // m_picMgr and m_textureLayer assigned first.
            InitializeComponent();
            InitTexturePicBox();

            // The thread is started last, after a texture has been selected, and as a background
            // thread it does not keep the process alive.
            this.m_fillThread = new Thread(this.RegionFillByNewTexture);
            this.m_fillThread.IsBackground = true;
            this.m_fillThread.Start();
        }
        #endregion 

        #region 纹理设置picturebox和combobox
        private void InitTexturePicBox()
        {       
            int nCount = m_picMgr.GetFillTextureCount();
            // With no textures the combo box stays empty and the designer's client size is kept.
            if (nCount == 0)
                return;
            m_listImage.ImageSize = new System.Drawing.Size(30,30);

            //初始化combobox
            for (int i = 0; i < nCount; i++)
            {
                PictureMgr.FillTexture fillTexture = 
                    m_picMgr.GetFillTexture((uint)i);
                m_listImage.Images.Add(fillTexture.image);
                // The item text is only a label; DrawItem paints the thumbnail at the same index.
                TextureComboBox.Items.Add(("texture" + i.ToString()));
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which already loads this texture
            // and resizes; the next lines do the same directly.
            TextureComboBox.SelectedIndex = nCount - 1;
            m_curFillTexture = m_picMgr.GetFillTexture((uint)nCount - 1);
            
            SetPicBoxAndNewTextureWidth();
        }

        private void SetPicBoxAndNewTextureWidth()
        {
            int nWidth = 0;
            int nHeight = 0;
            // The preview always matches the layer's rendered image size, whatever the texture's
            // own size; with no texture it becomes 0x0.
            if (m_curFillTexture != null)
            {
                nWidth = m_textureLayer.m_renderImg.Width;
                nHeight = m_textureLayer.m_renderImg.Height;                
            }
            // m_newTextureRect, anchored at the origin, is the size of the bitmap that
            // GetNormalTexture and GetRotateTexture produce.
            SetClientSizeCore(nWidth, nHeight);

            //设置新的纹理
            m_newTextureRect.X = 0;
            m_newTextureRect.Y = 0;
            m_newTextureRect.Width = nWidth;
            m_newTextureRect.Height = nHeight;
        }

        private void TextureComboBox_DrawItem
            (object sender, DrawItemEventArgs e)
        {
            //Item的Bounds属性是具体Item项的矩形区域，这里随着Item的不同而不同，
            Rectangle recItem = e.Bounds;

            // Index -1 is passed when there is no item to draw.
            if(e.Index >= 0)
            {
                // Only a state of exactly NoFocusRect plus NoAccelerator gets red; any other
                // combination, such as one including Selected, gets light blue.
                if(e.State == (DrawItemState.NoFocusRect | 
                    DrawItemState.NoAccelerator))
                {
                    e.Graphics.FillRectangle(new SolidBrush(Color.Red), 
                        recItem);

                    // Each thumbnail is drawn at its 30x30 image size from the item's top-left
                    // corner.
                    m_listImage.Draw(e.Graphics, recItem.Left, 
                        recItem.Top, e.Index);

                    e.DrawFocusRectangle();
                }
                else
                {
                    e.Graphics.FillRectangle(new SolidBrush(Color.LightBlue), 
                        recItem);

                    m_listImage.Draw(e.Graphics, recItem.Left,
                        recItem.Top, e.Index);

                    e.DrawFocusRectangle();
                }
            }
        }

        private void TextureComboBox_SelectedIndexChanged
            (object sender, EventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            m_curFillTexture = m_picMgr.GetFillTexture((uint)cmb.SelectedIndex);
            // A null texture leaves the previous size and preview in place.
            if (m_curFillTexture != null)
            {
                SetPicBoxAndNewTextureWidth();
                TexturePictureBox.Invalidate();
            }
        }
        #endregion
       
        #region 鼠标事件响应函数
        private void TexturePictureBox_MouseDown(object sender,
            MouseEventArgs e)
        {
            // Only the left button starts a drag, and the press point becomes the reference for
            // the MouseMove deltas.
            if (e.Button == MouseButtons.Left)
            {
                m_bLDown = true;
                m_nLastX = e.X;
                m_nLastY = e.Y;

                TexturePictureBox.Cursor = Cursors.Hand;
            }
        }

        void TexturePictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // With no fill texture there is nothing to move.
            if (m_bLDown && m_curFillTexture != null)
            {
                int nMovedX = e.X - m_nLastX;
                int nMovedY = e.Y - m_nLastY;
                // Events with no movement since the last one are ignored, so repeats at the same
                // pixel do not rebuild the texture.
                if ((Math.Abs(nMovedX) < 1) && (Math.Abs(nMovedY) < 1))
                    return;
                m_nLastX = e.X;
                m_nLastY = e.Y;
                // Example: moving from (10,10) to (14,7) adds (4,-3) to the offset.
                m_nDisX += nMovedX;
                m_nDisY += nMovedY;

                m_fRotation = 0f;
                Bitmap bitmap = null;
                // Under the lock the previous LastImage is disposed and replaced, so Paint and the
                // fill thread never see a half-swapped image.
                lock (m_SynCurFillTexture)
                {
                    if (m_fRotation != 0f)
                    {
                        bitmap = GetRotateTexture();
                    }
                    else
                    {
                        bitmap = GetNormalTexture();
                    }
                    //避免填充等窗口刷新的时候出错
                    m_curFillTexture.LastImage?.Dispose();
                    m_curFillTexture.LastImage = bitmap;
                }

                TexturePictureBox.Invalidate();

                //将要处理的最新纹理传给后台填充线程
                lock (m_picMgr.m_locker)
                {
                    // The fill thread only counts this queue, so the bitmap being shared with
                    // LastImage, and disposed on the next move, does not matter to it.
                    m_listNewTexture.Add(bitmap);
                    // The entry is added and the event set while m_locker is held, and the thread
                    // takes the same lock, so it sees the entry once it runs.
                    m_Event.Set();
                }
            }
        }

        private Bitmap GetRotateTexture()
        {
            //转化为非负数 [0-360]
            if (m_fRotation != 0f)
            {
                float fWidth = m_newTextureRect.Width;
                float fHeight = m_newTextureRect.Height;
                // tempSita is 360 minus the angle mod 360; for example, 30 degrees gives 330.
                float tempSita = m_fRotation % 360;
                tempSita = 360 - tempSita;
                // fRealHeight = |cos|·W + |sin|·H is the rotated rectangle's bounding width and
                // fRealWidth = |sin|·W + |cos|·H its bounding height, matching how ret is sized
                // below; a 100x50 rectangle at 90 degrees gives a 50x100 box.
                float fRealWidth = (float)(Math.Abs(Math.Sin
                    (tempSita * Math.PI / 180) * fWidth) +
                    Math.Abs(Math.Cos(tempSita * Math.PI / 180) * fHeight));

                float fRealHeight = (float)(Math.Abs(Math.Cos
                    (tempSita * Math.PI / 180) * fWidth) +
                    Math.Abs(Math.Sin(tempSita * Math.PI / 180) * fHeight));

                Bitmap ret = new Bitmap((int)fRealHeight, (int)fRealWidth);

                //旋转原材料
                Bitmap tempBitmap = new Bitmap((int)fWidth, (int)fHeight);
                // On the first call the tiled W×H rectangle is drawn rotated into ret and cached
                // as a coverage mask; later calls start from a clone of that cache.
                if (m_tempBitmap == null)
                {
                    Graphics tileGraphics = Graphics.FromImage(tempBitmap);
                    TextureBrush textureBrush = new TextureBrush(
                        m_curFillTexture.image, WrapMode.Tile);
                    tileGraphics.FillRectangle(textureBrush, 0, 0,
                        (int)fWidth, (int)fHeight);
                    tileGraphics.Dispose();

                    Graphics graphics = Graphics.FromImage(ret);
                    //平移变换到结果图像的中央
                    if (tempSita >= 0 && tempSita <= 90)
                    {
                        graphics.TranslateTransform((float)Math.Abs(fHeight *
                            Math.Sin(tempSita * Math.PI / 180)), 0);
                    }
                    else if (tempSita > 90 && tempSita <= 180)
                    {
                        graphics.TranslateTransform(fRealWidth, (float)
                            Math.Abs(fHeight * Math.Cos((180 -
                            tempSita) / 180 * Math.PI)));
                    }
                    else if (tempSita > 180 && tempSita <= 270)
                    {
                        graphics.TranslateTransform((float)Math.Abs(fWidth *
                            Math.Cos((tempSita - 180) / 180 * Math.PI)),
                            fRealWidth);
                    }
                    else if (tempSita > 270 && tempSita < 360)
                    {
                        graphics.TranslateTransform(0, (float)Math.Abs(fWidth *
                            Math.Cos((tempSita - 270) / 180 * Math.PI)));
                    }

                    graphics.RotateTransform(tempSita);

                    graphics.DrawImage(tempBitmap, new Rectangle(0, 0,
                        tempBitmap.Width, tempBitmap.Height),
                        new Rectangle(0, 0, tempBitmap.Width, tempBitmap.Height),
                        GraphicsUnit.Pixel);
                    graphics.Dispose();
                    m_tempBitmap = (Bitmap)ret.Clone();
                }
                else
                {
                    ret = (Bitmap)m_tempBitmap.Clone();
                }

                //旋转的纹理
                Bitmap rotateRet = new Bitmap
                    ((int)fRealHeight, (int)fRealWidth);
                Graphics tempC = Graphics.FromImage(rotateRet);
                TextureBrush textureBrush1 = new TextureBrush(
                    m_curFillTexture.image, WrapMode.Tile);
                tempC.FillRectangle(textureBrush1, 0, 0,
                    (int)fRealHeight, (int)fRealWidth);
                tempC.Dispose();

                // Every pixel covered by the rotated mask (non-zero alpha) takes the colour of an
                // unrotated tiled fill, so the shape is rotated but the pattern stays upright.
                for (int x = 0; x < rotateRet.Width; x++)
                {
                    for (int y = 0; y < rotateRet.Height; y++)
                    {
                        if (ret.GetPixel(x, y).A != 0)
                        {
                            ret.SetPixel(x, y, rotateRet.GetPixel(x, y));
                        }
                    }
                }

                //将多余的部分裁掉
                Bitmap tempRes = new Bitmap((int)fWidth, (int)fHeight);
                // The inverse rotation and the negated shifts map ret back onto a W×H bitmap,
                // cutting away the corners outside the original rectangle.
                Graphics tempC1 = Graphics.FromImage(tempRes);

                //平移变换到结果图像的中央
                tempC1.RotateTransform(-tempSita);
                if (tempSita >= 0 && tempSita <= 90)
                {
                    tempC1.TranslateTransform(-(float)Math.Abs(fHeight *
                        Math.Sin(tempSita * Math.PI / 180)), 0);
                }
                else if (tempSita > 90 && tempSita <= 180)
                {
                    tempC1.TranslateTransform(fRealWidth, -(float)
                        Math.Abs(fHeight * Math.Cos((180 - tempSita) / 180
                        * Math.PI)));
                }
                else if (tempSita > 180 && tempSita <= 270)
                {
                    tempC1.TranslateTransform(-(float)Math.Abs(fWidth *
                        Math.Cos((tempSita - 180) / 180 * Math.PI)),
                        fRealWidth);
                }
                else if (tempSita > 270 && tempSita < 360)
                {
                    tempC1.TranslateTransform(0, -(float)Math.Abs(fWidth *
                        Math.Cos((tempSita - 270) / 180 * Math.PI)));
                }

                tempC1.DrawImage(ret, 0, 0);
                tempC1.Dispose();
                return tempRes;
            }
            // A zero rotation yields null; the callers use GetNormalTexture in that case.
            return null;
        }

        private Bitmap GetNormalTexture()
        {
            Bitmap scaledTile = null;
            Bitmap areaBitmap = null;


            //纹理区域和纹理填充区域的交集

            //按比例修改图案大小
            int nWidth = m_curFillTexture.image.Width * 
                m_picMgr.NMaterialRatio / 100;
            int nHeight = m_curFillTexture.image.Height * 
                m_picMgr.NMaterialRatio / 100;
 
            // The tile is scaled by NMaterialRatio percent, so a 40x20 image at 150 gives a 60x30
            // tile. Shifting a tiled pattern by a whole tile changes nothing, so the offset is
            // reduced modulo the tile: 130 with a 60-wide tile becomes 10.
            m_nDisX = m_nDisX % nWidth;
            m_nDisY = m_nDisY % nHeight;

            m_fRotation = 0f;

            int nAreaX = 0;
            int nAreaY = 0;
            int nAreaWidth = m_newTextureRect.Width;
            int nAreaHeight = m_newTextureRect.Height;

            int nSrcX1 = 0;
            int nSrcY1 = 0;
            int nSrcWidth1 = m_newTextureRect.Width;
            int nSrcHeight1 = m_newTextureRect.Height;

            // A negative offset becomes its positive equivalent within one tile, so -10 with a
            // 60-wide tile crops from x=50. The tiled source is one tile larger than the area, so
            // the crop, starting below one tile, stays inside it.
            if (m_nDisX < 0)
            {
                nSrcX1 = 0;
                nAreaX += nWidth + m_nDisX;
                nSrcWidth1 += nWidth;
            }
            else
            {
                nSrcX1 = 0;
                nAreaX += m_nDisX;
                nSrcWidth1 += nWidth;
            }
            if (m_nDisY < 0)
            {
                nSrcY1 = 0;
                nAreaY += nHeight + m_nDisY;
                nSrcHeight1 += nHeight;
            }
            else
            {
                nSrcY1 = 0;
                nAreaY += m_nDisY;
                nSrcHeight1 += nHeight;
            }

            Rectangle area = new Rectangle(nAreaX, nAreaY,
                nAreaWidth, nAreaHeight);

            Rectangle src = new Rectangle(nSrcX1, nSrcY1,
                nSrcWidth1, nSrcHeight1);

            //填充原材料中的区域
            using Bitmap ret = new Bitmap(src.Width, src.Height);
            // ret is disposed at method exit by its using declaration; the returned areaBitmap
            // belongs to the caller.
            Graphics graph = Graphics.FromImage(ret);
            // The texture image is resized to the scaled tile size before tiling.
            scaledTile = new Bitmap(m_curFillTexture.image,nWidth, nHeight);
            TextureBrush textureBrush = new TextureBrush(
                scaledTile, WrapMode.Tile);
            graph.FillRectangle(textureBrush, 0, 0, src.Width, src.Height);
            graph.Dispose();
            textureBrush.Dispose();
            scaledTile.Dispose();

            //从原材料中截出目标区域
            areaBitmap = new Bitmap(area.Width, area.Height);
            graph = Graphics.FromImage(areaBitmap);
            // Copies the offset window out of the tiled source, so the pattern appears shifted by
            // the drag offset.
            graph.DrawImage(ret, new Rectangle(0, 0, area.Width, area.Height),
                area, GraphicsUnit.Pixel);
            graph.Dispose();

            return areaBitmap;
        }

        /// <summary>
        /// 另开线程，防止填充的速度跟不上调整窗口的速度而阻塞，影响后续的操作
        /// </summary>
        private void RegionFillByNewTexture()
        {
            // Loops for the life of the process on the background thread.
            while (true)
            {
                // A timeout of -1 waits indefinitely.
                m_Event.WaitOne(-1);
                lock (m_picMgr.m_locker)
                {
                    // An empty queue means this wake-up was already handled; continue still
                    // releases the lock.
                    if (m_listNewTexture.Count == 0)
                        continue;
                    // All queued entries are dropped at once and the fill uses m_curFillTexture as
                    // it is now, so a burst of moves leads to one fill.
                    m_listNewTexture.Clear();
                    // Locks are taken as m_locker then m_SynCurFillTexture; MouseMove takes the
                    // same two one after the other, never nested.
                    lock (m_SynCurFillTexture)
                    {
                        if (m_TextureArea != null)
                        {
                            m_picMgr.RegionFillByImage(m_curFillTexture,
                                m_textureLayer, m_TextureArea);
                        }
                    }
                    // The control is owned by the UI thread, so the repaint is asked for there.
                    PictureBox picBox = m_picMgr.GetRWorkPictureBox();
                    // BeginInvoke does not wait for the repaint, so m_locker is released straight
                    // after.
                    picBox.BeginInvoke(new MethodInvoker(picBox.Invalidate));
                }
            }
        }

        void TexturePictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the left button ends the drag, but the accumulated offset is kept for the
            // next drag.
            if (e.Button == MouseButtons.Left)
            {
                m_bLDown = false;
                TexturePictureBox.Cursor = Cursors.Default;
            }
        }
        #endregion

        private void TexturePictureBox_Paint(object sender, PaintEventArgs e)
        {
            // Skips painting entirely when no texture is selected.
            if (m_curFillTexture != null)
            {

                Graphics graphics = e.Graphics;

                lock (m_SynCurFillTexture)
                {
                    if (m_curFillTexture != null)
                    {
                        //画已经填充好的
                        if (m_curFillTexture.LastImage != null)
                        {
                            // After a drag, the stored LastImage is drawn with m_TextureArea on
                            // top, both at the origin.
                            graphics.DrawImage(m_curFillTexture.LastImage,
                                0, 0, m_curFillTexture.LastImage.Width,
                                m_curFillTexture.LastImage.Height);
                            graphics.DrawImage(m_TextureArea, 0, 0);
                        }
                        else     //画原始的
                        {
                            // Before any drag, a texture is built for this paint only and disposed
                            // right after drawing.
                            Bitmap textureBitmap = null;
                            if (m_fRotation != 0f)
                            {
                                textureBitmap = GetRotateTexture();
                            }
                            else
                            {
                                textureBitmap = GetNormalTexture();
                            }
                            if (textureBitmap != null)
                                graphics.DrawImage(textureBitmap, 0, 0);
                            textureBitmap?.Dispose();
                        }
                    }
                }
            }
        } 
    }
}
