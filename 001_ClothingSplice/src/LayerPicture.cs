/*
 * Holds one picture placed on a canvas, with its position box, rotation angle, rotation centre and
 * nine handle points, and turns mouse input into moves, resizes and rotations of it. On mouse
 * down, IsInAdjustArea picks the handle under the pointer and stores it in m_adjustType. Each drag
 * step then goes to AdjustArea, which changes m_Rect, m_centerPt or m_fAngle and rebuilds
 * m_newImage. One of the handle methods must run after that so m_adjustAreaPts matches the box
 * again, because IsInArea, AddVertexToList and PaintAdjustArea read those points. DrawGrap paints
 * m_renderImg with the m_drawGraphs overlays, turned about m_centerPt, and GraphToImage draws the
 * overlays into m_renderImg for good.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using ClothingSplice.Draw;

namespace ClothingSplice
{
    /// <summary>
    /// Reads and writes m_Rect, m_renderImg, m_srcFileName, m_FuncCallback and OnHit directly; they
    /// are shared with BasePicture.
    /// </summary>
    public class LayerPicture : BasePicture
    {
        /// <summary>
        /// The same radius is used to draw each handle circle and as the hit radius in
        /// IsInAdjustArea. Raising it makes handles easier to grab, but neighbouring handles on a
        /// small box overlap sooner.
        /// </summary>
        public int m_nRadius = 2;//调整点绘制的半径

        private const int VK_CONTROL = 0x11;
        /// <summary>
        /// Windows virtual-key code for Shift, polled in IsInAdjustArea to choose the proportional
        /// corner modes.
        /// </summary>
        private const int VK_SHIFT = 0x10;

        private int m_nLayer;//图片所在图层
        public int NLayer
        {
            get
            {
                return m_nLayer;
            }
            set
            {
                m_nLayer = value;
            }
        }

        /// <summary>
        /// Unscaled source image; every resize step in AdjustArea and every flip resamples
        /// m_newImage from it rather than from the last scaled copy.
        /// </summary>
        private Image m_srcImage;//原始图形
        public Image SrcImage
        {
            get
            {
                return m_srcImage;
            }
            set
            {
                m_srcImage = value;
            }
        }

        /// <summary>
        /// Holds m_srcImage stretched to LpRect's current size; AdjustArea rebuilds it after each
        /// drag step and FlipPicture rebuilds it after each flip.
        /// </summary>
        private Image m_newImage;//图形经过创建过程后生成的图像
        public Image NewImage
        {
            get
            {
                return m_newImage;
            }
            set
            {
                m_newImage = value;
            }
        }

        /// <summary>
        /// Setting the box also moves m_centerPt to its middle using integer halves, so
        /// (10,20,101,50) gives a centre of (60,45); assigning m_Rect directly, as AdjustArea does,
        /// leaves the centre where it was.
        /// </summary>
        public Rectangle LpRect
        {
            get
            {
                return m_Rect;
            }
            set
            {
                m_Rect = value;
                m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
                m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;
            }
        }

        /// <summary>
        /// Overlay graphs painted over the picture on every DrawGrap call but kept out of
        /// m_renderImg until GraphToImage draws them in and empties the list.
        /// </summary>
        public List<Graph> m_drawGraphs = new List<Graph>();

        public List<Graph> m_selectGraphs = new List<Graph>();

        /// <summary>
        /// int.MinValue in both fields means no drag sample has been taken yet; the proportional
        /// resize cases store the first point and only apply deltas from the second point on.
        /// </summary>
        private int m_preX = int.MinValue;//鼠标前一个位置的横坐标
        private int m_preY = int.MinValue;//鼠标前一个位置的纵坐标

        /// <summary>
        /// Pivot for drawing and for the handle points. Rotate and the rotated path of
        /// CalcAdjustAreaPts keep it as it is, so it can differ from the middle of LpRect until
        /// something re-centres it.
        /// </summary>
        public Point m_centerPt;//旋转中心点
        /// <summary>
        /// In degrees: AngleToRadian converts it for the handle maths, while
        /// Graphics.RotateTransform takes it as it is. CalcRotateAngle yields values from 0 up to
        /// 360.
        /// </summary>
        public float m_fAngle;//图像旋转角度
        /// <summary>
        /// Set by IsInAdjustArea on mouse down and read by AdjustArea on every drag step; it is
        /// None when the press missed every handle.
        /// </summary>
        public AdjustType m_adjustType;//调整图像大小类型
        /// <summary>
        /// Nine handle points in canvas coordinates with the rotation already applied, so they are
        /// drawn and hit-tested without any transform.
        /// </summary>
        public AdjustAreaPts m_adjustAreaPts;//图像可调整点的位置
        /// <summary>
        /// Flip flags toggled by XOR in FlipPicture, so flipping the same way twice clears the flag
        /// again.
        /// </summary>
        public LPFlipType m_flipType;//图像旋翻转类型
        public ImgType m_imgType;//相框图像的类型
        /// <summary>
        /// Hands the update callback to BasePicture; the parameterless constructor leaves it unset,
        /// and Clone fills it in by copying it across.
        /// </summary>
        public LayerPicture(PictureMgr.SetUpdateCallback funcCallback)
            : base(funcCallback)
        {

        }

        /// <summary>
        /// 设置构造函数，新创建的LayerPicture默认为FormPaperView中使用
        /// </summary>
        public LayerPicture()
        {

        }

        /// <summary>
        /// 深克隆
        /// </summary>
        /// <returns></returns>
        public LayerPicture Clone()
        {
            // Going through LpRect below also sets the clone's centre, so RecountAdjustAreaPts can
            // place its handles around the right point.
            LayerPicture lpNew = new LayerPicture();
            lpNew.m_FuncCallback = this.m_FuncCallback;
            // Each of the three images is cloned, so the copy can be resized, flipped or disposed
            // apart from this picture; all three must be non-null here or the call throws.
            lpNew.m_srcImage = (Image)this.m_srcImage.Clone();
            lpNew.m_newImage = (Image)this.m_newImage.Clone();
            lpNew.m_renderImg = (Image)this.m_renderImg.Clone();
            lpNew.m_srcFileName = this.m_srcFileName;
            lpNew.LpRect = new Rectangle(this.LpRect.X, this.LpRect.Y, this.LpRect.Width, this.LpRect.Height);
            // Only the images, file name, callback, box, angle and graphs carry over; layer, flip
            // type, image type, adjust type and m_selectGraphs start at their defaults in the
            // copy.
            lpNew.m_fAngle = this.m_fAngle;
            lpNew.RecountAdjustAreaPts();

            // Each graph goes through its own Clone instead of the copy sharing this list's
            // references.
            for (int i = 0; i < this.m_drawGraphs.Count; i++)
            {
                lpNew.m_drawGraphs.Add(this.m_drawGraphs[i].Clone());
            }
            return lpNew;
        }

        /// <summary>
        /// Releases the three images, but the fields still refer to them afterwards, so the picture
        /// must not be drawn, cloned or flipped once this has run.
        /// </summary>
        public void Dispose()
        {
            //释放图片
            if (m_srcImage != null)
            {
                m_srcImage.Dispose();
            }
            if (m_newImage != null)
            {
                m_newImage.Dispose();
            }
            if (m_renderImg != null)
            {
                m_renderImg.Dispose();
            }
        }

        /// <summary>
        /// 移动图片位置，与窗口中图片拖动函数的先后顺序有关
        /// 重新计算调整点坐标
        /// </summary>
        /// <param name="nRectX"></param>
        /// <param name="nRectY"></param>
        public void RecountAreaPts(int nRectX, int nRectY)
        {
            // Keeps the size and moves the corner. Going through the LpRect setter re-centres
            // m_centerPt before RecountAdjustAreaPts rotates the handles around it.
            Rectangle rect = LpRect;
            LpRect = new Rectangle(nRectX, nRectY, rect.Width, rect.Height);
            RecountAdjustAreaPts();
        }

        /// <summary>
        /// Call between drags so the next proportional resize starts from a fresh first sample,
        /// instead of taking a delta from the last drag's final point.
        /// </summary>
        public void ResetMousePoint()
        {
            m_preX = int.MinValue;//鼠标前一个位置的横坐标
            m_preY = int.MinValue;//鼠标前一个位置的纵坐标
        }

        /// <summary>
        /// Uses the same handle layout as Rotate, but first re-centres m_centerPt on the box, so
        /// after a move the handles turn about the new middle.
        /// </summary>
        public void RecountAdjustAreaPts()
        {
            float fAngle = Helper.AngleHelper.AngleToRadian(m_fAngle);
            // These are integer halves: a width of 101 puts the top and bottom middle handles at X
            // + 50.
            int nWidth = LpRect.Width / 2;
            int nHeight = LpRect.Height / 2;

            //重新计算中心点(在拖动过程中，中心点会改变)
            m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
            m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;

            //计算变换之后调整点的坐标
            m_adjustAreaPts.leftTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y), m_centerPt);
            m_adjustAreaPts.topCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + nWidth, LpRect.Y), m_centerPt);
            m_adjustAreaPts.rightTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y), m_centerPt);

            m_adjustAreaPts.left = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + nHeight), m_centerPt);
            m_adjustAreaPts.right = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + nHeight), m_centerPt);

            m_adjustAreaPts.leftBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + LpRect.Height), m_centerPt);
            m_adjustAreaPts.bottomCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + nWidth, LpRect.Y + LpRect.Height), m_centerPt);
            m_adjustAreaPts.rightBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height), m_centerPt);

            // The rotate handle starts 15 pixels down from the top middle and is rotated with the
            // rest, so it follows the turned top edge.
            m_adjustAreaPts.rotate = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + nWidth, LpRect.Y + 15), m_centerPt);
        }

        /// <summary>
        /// Unlike RecountAdjustAreaPts, this keeps the current m_centerPt. The handles turn about
        /// that point even if it is no longer the middle of the box.
        /// </summary>
        public void Rotate(float angle)
        {
            // Stores the angle first, so later DrawGrap and IsInArea calls use it together with
            // the handles rebuilt here.
            m_fAngle = angle;
            float fAngle = Helper.AngleHelper.AngleToRadian(m_fAngle);

            //计算变换之后调整点的坐标
            m_adjustAreaPts.leftTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y), m_centerPt);
            m_adjustAreaPts.topCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y), m_centerPt);
            m_adjustAreaPts.rightTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y), m_centerPt);

            m_adjustAreaPts.left = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + LpRect.Height / 2), m_centerPt);
            m_adjustAreaPts.right = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height / 2), m_centerPt);

            m_adjustAreaPts.leftBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + LpRect.Height), m_centerPt);
            m_adjustAreaPts.bottomCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + LpRect.Height), m_centerPt);
            m_adjustAreaPts.rightBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height), m_centerPt);

            m_adjustAreaPts.rotate = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + 15), m_centerPt);
        }

        /// <summary>
        /// 计算调整点位置坐标
        /// </summary>
        public void CalcAdjustAreaPts()
        {
            // The plain path lays out the handles with no trigonometry and re-centres m_centerPt.
            // It is skipped while a rotate drag is under way, so that drag keeps its pivot.
            if (m_adjustType != AdjustType.Rotate && m_fAngle == 0)
            {
                m_adjustAreaPts.leftTop = new Point(LpRect.X, LpRect.Y);
                m_adjustAreaPts.topCenter = new Point(LpRect.X + LpRect.Width / 2, LpRect.Y);
                m_adjustAreaPts.rightTop = new Point(LpRect.X + LpRect.Width, LpRect.Y);

                m_adjustAreaPts.left = new Point(LpRect.X, LpRect.Y + LpRect.Height / 2);
                m_adjustAreaPts.right = new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height / 2);

                m_adjustAreaPts.leftBottom = new Point(LpRect.X, LpRect.Y + LpRect.Height);
                m_adjustAreaPts.bottomCenter = new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + LpRect.Height);
                m_adjustAreaPts.rightBottom = new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height);

                m_adjustAreaPts.rotate = new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + 15);

                m_centerPt.X = LpRect.X + LpRect.Width / 2;
                m_centerPt.Y = LpRect.Y + LpRect.Height / 2;
            }
            else
            {
                // With a non-zero angle, or during a rotate drag, the handles are rotated about
                // the current m_centerPt, which is left unchanged.
                float fAngle = Helper.AngleHelper.AngleToRadian(m_fAngle);

                //计算变换之后调整点的坐标
                m_adjustAreaPts.leftTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y), m_centerPt);
                m_adjustAreaPts.topCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y), m_centerPt);
                m_adjustAreaPts.rightTop = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y), m_centerPt);

                m_adjustAreaPts.left = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + LpRect.Height / 2), m_centerPt);
                m_adjustAreaPts.right = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height / 2), m_centerPt);

                m_adjustAreaPts.leftBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X, LpRect.Y + LpRect.Height), m_centerPt);
                m_adjustAreaPts.bottomCenter = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + LpRect.Height), m_centerPt);
                m_adjustAreaPts.rightBottom = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width, LpRect.Y + LpRect.Height), m_centerPt);

                m_adjustAreaPts.rotate = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + 15), m_centerPt);
            }
        }

        /// <summary>
        /// 旋转图片后再次计算旋转中心点以及更新图片的坐标位置,调整大小过程中不更新
        /// </summary>
        public void CalcCenterPtAgain()
        {
            float fAngle = Helper.AngleHelper.AngleToRadian(m_fAngle);
            // Skipped while m_adjustType is Rotate, so the pivot stays fixed for the whole rotate
            // drag.
            if (m_adjustType != AdjustType.Rotate)
            {
                // The new centre is the box middle passed through CalcRotateCoord about the old
                // centre. The stored leftTop handle is then passed through CalcRotateCoordBefore
                // about the new centre, and the result becomes the box's top-left; width and
                // height are not touched.
                m_centerPt = Helper.AngleHelper.CalcRotateCoord(fAngle, new Point(LpRect.X + LpRect.Width / 2, LpRect.Y + LpRect.Height / 2), m_centerPt);
                Point pt = Helper.AngleHelper.CalcRotateCoordBefore(fAngle, m_adjustAreaPts.leftTop, m_centerPt);
                m_Rect.X = pt.X;
                m_Rect.Y = pt.Y;
            }
        }

        /// <summary>
        /// 把图片的调整点添加到列表中，
        /// 用于MouseDown判断当前按下位置是否在所有图片的调整点所围成的区域内,
        /// 在判断鼠标当前位置是否在某个图片区域内之前，该函数需要在PictureBox_MouseDown中调用
        /// </summary>
        /// <param name="allCoords"></param>
        public void AddVertexToList(ref List<Point> allCoords)
        {
            //添加该图片的所有调整点坐标
            allCoords.Add(m_adjustAreaPts.leftTop);
            // With the top-left added just above, the four corners go in around the outline
            // (top-left, top-right, bottom-right, bottom-left), so each picture adds four points.
            // They are the already rotated handles, so the list follows the turned outline.
            allCoords.Add(m_adjustAreaPts.rightTop);
            allCoords.Add(m_adjustAreaPts.rightBottom);
            allCoords.Add(m_adjustAreaPts.leftBottom);
        }

        /// <summary>
        /// 拖动时改变与图像相关的属性
        /// </summary>
        /// <param name="pt"></param>
        public void AdjustArea(Point pt)
        {
            // For a rotated box, the pointer is passed through CalcRotateCoordBefore about
            // m_centerPt so the edge tests below can compare it with the unturned LpRect. A rotate
            // drag keeps the raw pointer because it measures an angle on screen.
            if (m_fAngle != 0 && m_adjustType != AdjustType.Rotate)
            {
                pt = Helper.AngleHelper.CalcRotateCoordBefore(Helper.AngleHelper.AngleToRadian(m_fAngle), pt, m_centerPt);
            }

            switch (m_adjustType)
            {
                // This case and the other non-proportional cases change only m_Rect and leave
                // m_centerPt alone, unlike the proportional EP cases.
                case AdjustType.LeftTop:
                    {
                        int nRightPt = LpRect.X + LpRect.Width;
                        int nBottomPt = LpRect.Y + LpRect.Height;
                        // The right and bottom edges stay fixed, and the pointer must be at least
                        // one pixel inside them so width and height stay at least 1. For example,
                        // box (10,10,100,50) has its right edge at 110 and bottom at 60, so
                        // pointer (30,20) gives box (30,20,80,40).
                        if (pt.X <= nRightPt - 1 && pt.Y <= nBottomPt - 1)
                        {
                            m_Rect.Width = Math.Abs(pt.X - nRightPt);
                            m_Rect.Height = Math.Abs(pt.Y - nBottomPt);

                            m_Rect.X = pt.X;
                            m_Rect.Y = pt.Y;
                        }
                    }
                    break;
                case AdjustType.EPLeftBottom:
                    {
                        // The first step after a reset only records the pointer; later steps work
                        // from how far the pointer moved since the previous step.
                        if (m_preX == int.MinValue && m_preY == int.MinValue)
                        {
                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                        else
                        {
                            int nDeltaX = pt.X - m_preX;
                            int nDeltaY = pt.Y - m_preY;

                            int nNewWidth = 0;
                            int nNewHeight = 0;
                            int nNewX = 0;

                            // The axis the pointer moved further along drives the change, and the
                            // other side follows m_renderImg's width-to-height ratio, not the
                            // current box's. With a 200 by 100 image, dx = -20 gives X - 20, width
                            // + 20 and height + 10; dy = 10 gives the same. The top and right
                            // edges stay put.
                            if (Math.Abs(nDeltaX) > Math.Abs(nDeltaY))
                            {
                                nNewX = m_Rect.X + nDeltaX;
                                nNewWidth = m_Rect.Width - nDeltaX;
                                // Integer maths multiplies before dividing, so each step
                                // truncates: dx = 3 on a 200 by 100 image adds only 1 to the
                                // height (300 / 200).
                                nNewHeight = m_Rect.Height - nDeltaX * m_renderImg.Height / m_renderImg.Width;
                            }
                            else
                            {
                                nNewX = m_Rect.X - nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewWidth = m_Rect.Width + nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewHeight = m_Rect.Height + nDeltaY;
                            }

                            // A step that would shrink either side to zero or below is dropped.
                            // The pointer is still recorded below, so the next delta starts from
                            // here and the dropped step is not replayed.
                            if (nNewWidth > 0 && nNewHeight > 0)
                            {
                                m_Rect.X = nNewX;
                                m_Rect.Width = nNewWidth;
                                m_Rect.Height = nNewHeight;

                                //重新计算旋转中心点---图片旋转时需要计算中心点，此处调整时也要计算中心点，要不图片的中心点会偏移
                                m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
                                m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;
                            }

                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                    }
                    break;
                case AdjustType.EPLeftTop:
                    {
                        if (m_preX == int.MinValue && m_preY == int.MinValue)
                        {
                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                        else
                        {
                            int nDeltaX = pt.X - m_preX;
                            int nDeltaY = pt.Y - m_preY;

                            int nNewWidth = 0;
                            int nNewHeight = 0;

                            int nNewX = 0;
                            int nNewY = 0;

                            // Here the bottom and right edges stay fixed. On a 200 by 100 image,
                            // dx = -20 gives X - 20, Y - 10, width + 20 and height + 10; dy = -10
                            // gives exactly the same.
                            if (Math.Abs(nDeltaX) > Math.Abs(nDeltaY))
                            {
                                nNewX = m_Rect.X + nDeltaX;
                                nNewY = m_Rect.Y + nDeltaX * m_renderImg.Height / m_renderImg.Width;

                                nNewWidth = m_Rect.Width - nDeltaX;
                                nNewHeight = m_Rect.Height - nDeltaX * m_renderImg.Height / m_renderImg.Width;
                            }
                            else
                            {
                                nNewX = m_Rect.X + nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewY = m_Rect.Y + nDeltaY;

                                nNewWidth = m_Rect.Width - nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewHeight = m_Rect.Height - nDeltaY;
                            }

                            if (nNewWidth > 0 && nNewHeight > 0)
                            {
                                m_Rect.X = nNewX;
                                m_Rect.Y = nNewY;
                                m_Rect.Width = nNewWidth;
                                m_Rect.Height = nNewHeight;

                                //重新计算旋转中心点---图片旋转时需要计算中心点，此处调整时也要计算中心点，要不图片的中心点会偏移
                                m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
                                m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;
                            }

                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                    }
                    break;
                case AdjustType.EPRightTop:
                    {
                        if (m_preX == int.MinValue && m_preY == int.MinValue)
                        {
                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                        else
                        {
                            int nDeltaX = pt.X - m_preX;
                            int nDeltaY = pt.Y - m_preY;

                            int nNewWidth = 0;
                            int nNewHeight = 0;
                            int nNewY = 0;

                            // Here the left and bottom edges stay fixed. On a 200 by 100 image, dx
                            // = 20 gives Y - 10, width + 20 and height + 10; dy = -10 gives the
                            // same.
                            if (Math.Abs(nDeltaX) > Math.Abs(nDeltaY))
                            {
                                nNewY = m_Rect.Y - nDeltaX * m_renderImg.Height / m_renderImg.Width;
                                nNewWidth = m_Rect.Width + nDeltaX;
                                nNewHeight = m_Rect.Height + nDeltaX * m_renderImg.Height / m_renderImg.Width;
                            }
                            else
                            {
                                nNewY = m_Rect.Y + nDeltaY;
                                nNewWidth = m_Rect.Width - nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewHeight = m_Rect.Height - nDeltaY;
                            }

                            if (nNewWidth > 0 && nNewHeight > 0)
                            {
                                m_Rect.Y = nNewY;
                                m_Rect.Width = nNewWidth;
                                m_Rect.Height = nNewHeight;

                                //重新计算旋转中心点---图片旋转时需要计算中心点，此处调整时也要计算中心点，要不图片的中心点会偏移
                                m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
                                m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;
                            }

                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                    }
                    break;
                case AdjustType.EPRightBottom:
                    {
                        if (m_preX == int.MinValue && m_preY == int.MinValue)
                        {
                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                        else
                        {
                            int nDeltaX = pt.X - m_preX;
                            int nDeltaY = pt.Y - m_preY;

                            int nNewWidth = 0;
                            int nNewHeight = 0;

                            // Only width and height change, so the top-left corner stays put. A
                            // 100 by 50 box over a 200 by 100 image, moved by dx = 20 and dy = 5,
                            // takes the x branch and becomes 120 by 60.
                            if (Math.Abs(nDeltaX) > Math.Abs(nDeltaY))
                            {
                                nNewWidth = m_Rect.Width + nDeltaX;
                                nNewHeight = m_Rect.Height + nDeltaX * m_renderImg.Height / m_renderImg.Width;
                            }
                            else
                            {
                                nNewWidth = m_Rect.Width + nDeltaY * m_renderImg.Width / m_renderImg.Height;
                                nNewHeight = m_Rect.Height + nDeltaY;
                            }

                            if (nNewWidth > 0 && nNewHeight > 0)
                            {
                                m_Rect.Width = nNewWidth;
                                m_Rect.Height = nNewHeight;

                                //重新计算旋转中心点---图片旋转时需要计算中心点，此处调整时也要计算中心点，要不图片的中心点会偏移
                                m_centerPt.X = m_Rect.X + m_Rect.Width / 2;
                                m_centerPt.Y = m_Rect.Y + m_Rect.Height / 2;
                            }

                            m_preX = pt.X;
                            m_preY = pt.Y;
                        }
                    }
                    break;
                case AdjustType.TopCenter:
                    {
                        int nBottomPt = LpRect.Y + LpRect.Height;
                        // The bottom edge stays fixed and the pointer's X is ignored, as it is for
                        // BottomCenter; Left and Right likewise ignore Y.
                        if (pt.Y <= nBottomPt - 1)
                        {
                            m_Rect.Y = pt.Y;
                            m_Rect.Height = Math.Abs(pt.Y - nBottomPt);
                        }
                    }
                    break;
                case AdjustType.RightTop:
                    {
                        int nLeftPt = LpRect.X;
                        int nBottomPt = LpRect.Y + LpRect.Height;
                        // The left and bottom edges stay fixed, so only Y, width and height change
                        // while X stays.
                        if (pt.X >= nLeftPt + 1 && pt.Y <= nBottomPt - 1)
                        {
                            m_Rect.Y = pt.Y;
                            m_Rect.Width = Math.Abs(pt.X - nLeftPt);
                            m_Rect.Height = Math.Abs(pt.Y - nBottomPt);
                        }
                    }
                    break;
                case AdjustType.Left:
                    {
                        int nRightPt = LpRect.X + LpRect.Width;
                        // The right edge stays fixed; the pointer must be at least one pixel left
                        // of it.
                        if (pt.X <= nRightPt - 1)
                        {
                            m_Rect.X = pt.X;
                            m_Rect.Width = Math.Abs(pt.X - nRightPt);
                        }
                    }
                    break;
                case AdjustType.Right:
                    {
                        int nLeftPt = LpRect.X;
                        if (pt.X >= nLeftPt + 1)
                        {
                            m_Rect.Width = Math.Abs(pt.X - nLeftPt);
                        }
                    }
                    break;
                case AdjustType.LeftBottom:
                    {
                        int nRightPt = LpRect.X + LpRect.Width;
                        int nTopPt = LpRect.Y;
                        // The right and top edges stay fixed; the pointer must be at least one
                        // pixel left of the right edge and below the top edge.
                        if (pt.X <= nRightPt - 1 && pt.Y >= nTopPt + 1)
                        {
                            m_Rect.X = pt.X;
                            m_Rect.Width = Math.Abs(pt.X - nRightPt);
                            m_Rect.Height = Math.Abs(pt.Y - nTopPt);
                        }
                    }
                    break;
                case AdjustType.BottomCenter:
                    {
                        int nTopPt = LpRect.Y;
                        if (pt.Y >= nTopPt + 1)
                        {
                            m_Rect.Height = Math.Abs(pt.Y - nTopPt);
                        }
                    }
                    break;
                case AdjustType.RightBottom:
                    {
                        int nLeftPt = LpRect.X;
                        int nTopPt = LpRect.Y;
                        // The top-left corner stays fixed: box (10,10,100,50) with pointer
                        // (150,40) gives width 140 and height 30.
                        if (pt.X >= nLeftPt + 1 && pt.Y >= nTopPt + 1)
                        {
                            m_Rect.Width = Math.Abs(pt.X - nLeftPt);
                            m_Rect.Height = Math.Abs(pt.Y - nTopPt);
                        }
                    }
                    break;
                case AdjustType.Rotate:
                    // The reference point is 10 pixels straight up from the centre, so the angle
                    // is measured from the upward direction. The return skips the resample below,
                    // because rotation is applied at draw time rather than by rebuilding the
                    // image.
                    float fAngle = CalcRotateAngle(m_centerPt, new Point(m_centerPt.X, m_centerPt.Y - 10), pt);
                    //-1为无效角度（指针正好在中心点上），保持原角度
                    if (fAngle != -1)
                        m_fAngle = fAngle;
                    return;
                // Any other type, including None, falls through to the resample below with the box
                // unchanged.
                default:
                    break;
            }

            //将拖动过程中产生的图像赋给m_newImage
            m_newImage = GetNewImage(m_srcImage, LpRect.Width, LpRect.Height);
        }

        /// <summary>
        /// Draws srcImage stretched onto a new bitmap of the given size. A width or height of 0
        /// makes new Bitmap throw, which the resize guards in AdjustArea avoid. The caller owns the
        /// returned bitmap.
        /// </summary>
        public Image GetNewImage(Image srcImage, int nWidth, int nHeight)
        {
            Bitmap bmpRet = new Bitmap(nWidth, nHeight);
            Graphics gp = Graphics.FromImage(bmpRet);
            gp.DrawImage(srcImage, 0, 0, bmpRet.Width, bmpRet.Height);
            gp.Dispose();
            return bmpRet;
        }

        /// <summary>
        /// 根据初始点，中心点，当前点来计算旋转角度
        /// </summary>
        /// <param name="centerPt"></param>
        /// <param name="startPt"></param>
        /// <param name="curPt"></param>
        /// <returns></returns>
        private float CalcRotateAngle(Point centerPt, Point startPt, Point curPt)
        {
            float fSX, fSY, fCX, fCY;
            // Both vectors are taken relative to the centre. With startPt straight above it, as
            // AdjustArea passes, the cosine works out to -fCY divided by the pointer's distance
            // from the centre.
            fSX = startPt.X - centerPt.X;
            fSY = startPt.Y - centerPt.Y;
            fCX = curPt.X - centerPt.X;
            fCY = curPt.Y - centerPt.Y;

            //求两个矢量的长度，以便求夹角余弦值
            float fT = (float)Math.Sqrt(fSX * fSX + fSY * fSY) * (float)Math.Sqrt(fCX * fCX + fCY * fCY);
            try
            {
                float fRet = (fSX * fCX + fSY * fCY) / fT;

                //夹角（弧度）                  
                float fR = (float)Math.Acos(fRet);

                //无效数值
                if (float.IsNaN(fR))
                {
                    return -1;
                }

                //弧度转角度
                fR *= (float)(180 / Math.PI);

                //矢量CX是从SX按顺时针转动的角度，则360-fR能得到逆时针转动角度
                if (curPt.X < startPt.X)
                {
                    // Acos only covers 0 to 180, so a pointer left of the start point is mapped
                    // onto the other half. With a centre of (100,100), a pointer at (110,100)
                    // gives 90, one at (90,100) gives 270, and one straight below gives 180,
                    // matching RotateTransform's clockwise-positive direction on screen.
                    fR = 360 - fR;
                }
                return fR;
            }
            catch (DivideByZeroException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Draws the handles at their canvas positions, so it must run with no rotation transform
        /// on graphics; DrawGrap restores the saved state before calling it. The anti-aliasing it
        /// turns on is left set for the caller.
        /// </summary>
        public void PaintAdjustArea(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using Pen pen = new Pen(Color.Black, 1);

            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.leftTop, m_nRadius);
            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.topCenter, m_nRadius);
            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.rightTop, m_nRadius);

            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.left, m_nRadius);
            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.right, m_nRadius);

            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.leftBottom, m_nRadius);
            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.bottomCenter, m_nRadius);
            Helper.RenderHelper.RenderCircle(graphics, pen, m_adjustAreaPts.rightBottom, m_nRadius);

            using Pen pen2 = new Pen(Color.Red, 1);
            // The rotate handle gets its own red pen, so it stands apart from the eight black
            // resize handles.
            Helper.RenderHelper.RenderCircle(graphics, pen2, m_adjustAreaPts.rotate, m_nRadius);
        }

        /// <summary>
        /// Windows user32 call; the high bit (0x8000) of the result is set while the key is down at
        /// the moment of the call.
        /// </summary>
        [DllImport("USER32", SetLastError = true)]
        public static extern short GetAsyncKeyState(int nVirtKey);

        /// <summary>
        /// 判断鼠标点击位置是否在图片的调整区域内
        /// </summary>
        /// <param name="picBox"></param>
        /// <param name="pt"></param>
        public bool IsInAdjustArea(Point pt, PictureBox picBox)
        {
            bool bProportional = false;
            // Shift held at press time picks the aspect-keeping mode for the four corners; the
            // edge handles and the rotate handle have no such variant.
            if ((GetAsyncKeyState(VK_SHIFT) & 0x8000) != 0)
            {
                bProportional = true;
            }

            // Handles are tried in a fixed order and the first circle containing the point wins.
            // On a box small enough for circles to overlap, corners and top handles take
            // precedence, and rotate is tried last.
            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.leftTop, m_nRadius))
            {
                if (bProportional)
                {
                    m_adjustType = AdjustType.EPLeftTop;
                }
                else
                {
                    m_adjustType = AdjustType.LeftTop;
                }

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.topCenter, m_nRadius))
            {
                m_adjustType = AdjustType.TopCenter;

                picBox.Cursor = Cursors.Cross;
                return true;
            }


            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.rightTop, m_nRadius))
            {
                if (bProportional)
                {
                    m_adjustType = AdjustType.EPRightTop;
                }
                else
                {
                    m_adjustType = AdjustType.RightTop;
                }

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.left, m_nRadius))
            {
                m_adjustType = AdjustType.Left;

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.right, m_nRadius))
            {
                m_adjustType = AdjustType.Right;

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.leftBottom, m_nRadius))
            {
                if (bProportional)
                {
                    m_adjustType = AdjustType.EPLeftBottom;
                }
                else
                {
                    m_adjustType = AdjustType.LeftBottom;
                }

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.bottomCenter, m_nRadius))
            {
                m_adjustType = AdjustType.BottomCenter;

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.rightBottom, m_nRadius))
            {
                if (bProportional)
                {
                    m_adjustType = AdjustType.EPRightBottom;
                }
                else
                {
                    m_adjustType = AdjustType.RightBottom;
                }

                picBox.Cursor = Cursors.Cross;
                return true;
            }

            if (Helper.PolygonHelper.IsInCircle(pt, m_adjustAreaPts.rotate, m_nRadius))
            {
                m_adjustType = AdjustType.Rotate;

                picBox.Cursor = Cursors.VSplit;
                return true;
            }

            // A miss clears the type, so a later AdjustArea call only resamples the image with the
            // box unchanged.
            m_adjustType = AdjustType.None;

            return false;
        }

        /// <summary>
        /// 判断鼠标点击位置是否在图片内部
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public bool IsInArea(Point pt)
        {
            // An unrotated box uses Rectangle.Contains, which includes the left and top edges but
            // not the right and bottom. A rotated box is tested against the polygon of the four
            // corner handles, so those must be recomputed after every change.
            if (m_fAngle == 0)
            {
                if (LpRect.Contains(pt))
                {
                    return true;
                }
            }
            else
            {
                Point[] fences = new Point[4] { m_adjustAreaPts.leftTop, m_adjustAreaPts.leftBottom, m_adjustAreaPts.rightBottom, m_adjustAreaPts.rightTop };
                if (Helper.PolygonHelper.PointInFences(pt, fences))
                {
                    return true;
                }
            }

            return false;
        }

        public void FlipPicture(PictureMgr.ToolsType type)
        {
            // Flips the source and render images and toggles the matching flag. Rotate180FlipX
            // gives the same result as a vertical flip.
            RotateFlipType nRotateFlipType;
            if (type == PictureMgr.ToolsType.FILP_HORIZ)
            {
                nRotateFlipType = RotateFlipType.RotateNoneFlipX;
                m_flipType ^= LPFlipType.Horiz;
            }
            else
            {
                nRotateFlipType = RotateFlipType.Rotate180FlipX;
                m_flipType ^= LPFlipType.Vertical;
            }

            Bitmap newBitmap = (Bitmap)m_srcImage.Clone(); // a copy made by new Bitmap(Image) does not flip under Mono
            newBitmap.RotateFlip(nRotateFlipType);
            m_srcImage = newBitmap;

            // m_newImage is redrawn from the flipped source rather than flipped itself, so it
            // matches the current box size.
            newBitmap = new Bitmap(LpRect.Width, LpRect.Height);
            Graphics target = Graphics.FromImage(newBitmap);
            target.DrawImage(m_srcImage, 0, 0, newBitmap.Width, newBitmap.Height);
            m_newImage = newBitmap;
            target.Dispose();

            // m_renderImg, which DrawGrap paints, is flipped through its own copy; the overlay
            // graphs in m_drawGraphs are not flipped.
            newBitmap = (Bitmap)m_renderImg.Clone();
            newBitmap.RotateFlip(nRotateFlipType);
            m_renderImg = newBitmap;

        }

        /// <summary>
        /// 将图片及其涂鸦绘制到画布上，选中时绘制边框和调整点
        /// </summary>
        /// <param name="gp">Graphics对象</param>
        /// <param name="tt">当前工具类型</param>
        public bool DrawGrap(Graphics gp, PictureMgr.ToolsType tt)
        {
            if (gp == null)
            {
                return false;
            }

            // Records whether a transform was applied, so the saved state is put back only in that
            // case.
            bool bRotated = false;

            GraphicsState gpState = gp.Save();

            if (m_renderImg == null)
            {
                return false;
            }

            using Image renderCopy = m_renderImg.Clone() as Image;
            // Overlays are painted onto this copy, so m_renderImg itself stays free of them until
            // GraphToImage.
            Bitmap bmpDraw = new Bitmap(renderCopy);

            //将涂鸦涂在图层上
            Graphics curGp = Graphics.FromImage(bmpDraw);
            foreach (Graph graph in m_drawGraphs)
            {
                if (graph.Select)
                {
                    // A selected graph has its points shown before the graph itself is drawn, so
                    // the graph is painted over them.
                    graph.ShowPoint(curGp);
                }

                graph.DrawGrap(curGp);

            }
            curGp.Dispose();

            if (m_fAngle == 0)
            {
                gp.DrawImage(bmpDraw, LpRect);
            }
            else
            {
                bRotated = true;
                // Translate, rotate, translate back turns the drawing about m_centerPt rather than
                // the canvas origin; the box is passed unrotated and the transform turns it.
                gp.TranslateTransform(m_centerPt.X, m_centerPt.Y);
                gp.RotateTransform(m_fAngle);
                gp.TranslateTransform(-m_centerPt.X, -m_centerPt.Y);
                gp.DrawImage(bmpDraw, LpRect);
            }

            if (OnHit)//图片被选中
            {
                // The red outline is drawn under the same transform as the image, so it turns with
                // it.
                gp.DrawRectangle(Pens.Red, LpRect);

                if (tt == PictureMgr.ToolsType.MOVE)
                {
                    // The state is restored before the handles are drawn because m_adjustAreaPts
                    // already holds rotated positions; drawing them under the transform would turn
                    // them twice.
                    gp.Restore(gpState);
                    PaintAdjustArea(gp);
                }
            }

            if (bRotated)
            {
                gp.Restore(gpState);
            }

            bmpDraw.Dispose();

            return true;
        }

        /// <summary>
        /// 将图片绘制到以imageRect左上角为原点的目标上
        /// </summary>
        /// <param name="gp">Graphics对象</param>
        /// <param name="imageRect">目标区域</param>
        public bool DrawGrap(Graphics gp, Rectangle imageRect)
        {
            if (gp == null)
            {
                return false;
            }

            bool bRotated = false;

            // The box is saved here so the temporary shift below can be undone.
            Rectangle rect = new Rectangle(LpRect.X, LpRect.Y, LpRect.Width, LpRect.Height);
            GraphicsState gpState = gp.Save();

            if (m_renderImg == null)
            {
                return false;
            }

            using Bitmap bmpDraw = new Bitmap(m_renderImg);

            // Shifts the box so imageRect's top-left becomes the origin: a box at (150,80) with
            // imageRect at (100,50) is drawn at (50,30). The setter also moves m_centerPt, so the
            // rotation uses the shifted pivot. Overlays in m_drawGraphs are not drawn here.
            LpRect = new Rectangle(LpRect.X - imageRect.X, LpRect.Y - imageRect.Y, LpRect.Width, LpRect.Height);
            if (m_fAngle == 0)
            {
                gp.DrawImage(bmpDraw, LpRect);
            }
            else
            {
                bRotated = true;
                gp.TranslateTransform(m_centerPt.X, m_centerPt.Y);
                gp.RotateTransform(m_fAngle);
                gp.TranslateTransform(-m_centerPt.X, -m_centerPt.Y);
                gp.DrawImage(bmpDraw, LpRect);
            }

            if (bRotated)
            {
                gp.Restore(gpState);
            }

            // Restoring through the setter puts m_centerPt back at the box's middle, replacing any
            // pivot that was elsewhere before this call.
            LpRect = rect;

            return true;
        }

        public void GraphToImage()
        {
            // With no overlays it returns before opening a Graphics on m_renderImg.
            if (m_drawGraphs.Count <= 0)
            {
                return;
            }

            using Graphics curGp = Graphics.FromImage(m_renderImg);
            foreach (Graph graph in m_drawGraphs)
            {
                graph.DrawGrap(curGp);
            }

            // Clearing after drawing bakes each overlay in once. They leave the list, so DrawGrap
            // no longer draws them separately and they cannot be selected there.
            m_drawGraphs.Clear();
        }
    }
}
