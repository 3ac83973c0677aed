using System.Drawing;

namespace ClothingSplice
{
    /// <summary>
    /// 调整图层大小或角度的命令：重做把拖动点（SetCurXY）作用到图层，撤销恢复调整前的图层
    /// </summary>
    class AdjustPictureCommand : Command
    {
        /// <summary>
        /// The layer's geometry at one moment.
        /// </summary>
        class Shape
        {
            Rectangle m_rect;
            Point m_centerPt;
            float m_fAngle;
            Image m_newImage;
            AdjustAreaPts m_adjustAreaPts;

            public Shape(LayerPicture lyPic)
            {
                m_rect = lyPic.LpRect;
                m_centerPt = lyPic.m_centerPt;
                m_fAngle = lyPic.m_fAngle;
                m_newImage = lyPic.NewImage;
                m_adjustAreaPts = lyPic.m_adjustAreaPts;
            }

            public void Restore(LayerPicture lyPic)
            {
                lyPic.LpRect = m_rect;
                lyPic.m_centerPt = m_centerPt;
                lyPic.m_fAngle = m_fAngle;
                lyPic.NewImage = m_newImage;
                lyPic.m_adjustAreaPts = m_adjustAreaPts;
            }
        }

        LayerPicture m_lyPic;
        int m_nCurX;
        int m_nCurY;
        Shape m_before;
        Shape m_after;

        public AdjustPictureCommand(LayerPicture lyPic)
        {
            m_lyPic = lyPic;
            m_before = new Shape(lyPic);
        }

        public void SetCurXY(int nX, int nY)
        {
            m_nCurX = nX;
            m_nCurY = nY;
        }

        public override void Redo()
        {
            if (m_after != null)
            {
                m_after.Restore(m_lyPic);
                return;
            }
            m_lyPic.AdjustArea(new Point(m_nCurX, m_nCurY));
            m_lyPic.CalcAdjustAreaPts();
        }

        public override void Undo()
        {
            m_after = new Shape(m_lyPic);
            m_before.Restore(m_lyPic);
        }
    }
}
