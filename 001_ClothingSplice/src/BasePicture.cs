/*
 * Holds one picture's drawing rectangle, rendered image, source file name and mouse-over flag.
 * Changes to the flag are reported through a PictureMgr.SetUpdateCallback that the owner supplies
 * at construction.
 */
using System.Drawing;
using System.Windows.Forms;
namespace ClothingSplice
{
    public class BasePicture
    {
        public PictureMgr.SetUpdateCallback m_FuncCallback = null;
        protected System.Drawing.Rectangle m_Rect;              //绘制的区域
        public Image m_renderImg;                               //图片效果
        public bool Hit = false;                                //是否覆盖
        public string m_srcFileName;

        /// <summary>
        /// 绘制的区域
        /// </summary>    
        public System.Drawing.Rectangle Rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="funcCallback"></param>
        public BasePicture(PictureMgr.SetUpdateCallback funcCallback)
        {
            // Only this constructor sets m_FuncCallback, so OnHit can only be changed on objects
            // built this way.
            this.m_FuncCallback = funcCallback;
        }

        public BasePicture()
        {
 
        }

        /// <summary>
        /// 是否被鼠标覆盖
        /// </summary>
        public bool OnHit
        {
            get { return Hit; }
            set
            {
                // The callback runs only when the flag actually changes, and it is passed true
                // before Hit takes the new value.
                if (Hit != value)
                {
                    m_FuncCallback(true);
                    Hit = value;
                }
            }
        }
    }
}
