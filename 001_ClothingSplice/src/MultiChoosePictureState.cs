using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ClothingSplice
{
    /// <summary>
    /// 框选：在空白处按下后拖出一个矩形，松开时把与矩形相交的图层交给MultiMovePictureState一起移动
    /// </summary>
    class MultiChoosePictureState : State
    {
        int m_nStartX;
        int m_nStartY;
        Rectangle m_chooseArea;
        Pen m_pen = new Pen(Color.Blue, 1);

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            m_nStartX = e.X;
            m_nStartY = e.Y;
            m_chooseArea = new Rectangle(e.X, e.Y, 0, 0);
            m_pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            ((PictureMgr)sender).IsInRWorkPicBox = true;
        }

        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_chooseArea = Helper.RenderHelper.AdjustDrawRect(e.X, e.Y, m_nStartX, m_nStartY);
                picBox.Invalidate(false);
            }
        }

        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            List<LayerPicture> chosen = picMgr.GetPictureListCollideByRect(m_chooseArea);
            if (chosen.Count > 0)
            {
                picMgr.SetState(new MultiMovePictureState(picMgr, picBox, m_chooseArea, chosen));
            }
            else
            {
                picMgr.SetState(new ChoosePictureState());
            }
            picBox.Invalidate(false);
        }

        public override void Paint(Graphics graphics)
        {
            graphics.DrawRectangle(m_pen, m_chooseArea);
        }
    }
}
