/*
 * Mouse state for dragging a group of layers chosen inside an area of the right work box. Building
 * the state flags the manager as being in that box and invalidates it so the frame background is
 * painted. Each press starts a new group move command. Every execute feeds it the mouse step since
 * the last event, applies it and invalidates the box. Paint outlines every moved layer in green,
 * turned with the layer's angle.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ClothingSplice.Commands;

namespace ClothingSplice
{
    class MultiMovePictureState : State
    {
        Commands.MultiMovePictureCommand m_mvPicCmd;
        int m_nLastX;
        int m_nLastY;
        bool m_bMove = false;

        public List<LayerPicture> MovePicList
        {
            get { return m_movePicList; }
            set { m_movePicList = value; }
        }

        List<LayerPicture> m_movePicList = new List<LayerPicture>();

        System.Drawing.Rectangle m_ChooseArea;

        public MultiMovePictureState(PictureMgr picMgr, PictureBox RWorkPicBox, System.Drawing.Rectangle rect, List<LayerPicture> moveList)
        {
            m_movePicList = moveList;
            m_ChooseArea = rect;
            // The invalidate makes the box repaint with the choose frame drawn behind the layers.
            picMgr.IsInRWorkPicBox = true;
            RWorkPicBox.Invalidate(); //Paint事件中画定框背景
        }

        public override void Enter(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            m_nLastX = e.X;
            m_nLastY = e.Y;

            // m_bMove is set on every press, so each press and release pushes one command, even
            // when the mouse never moved.
            m_bMove = true;
            
            m_mvPicCmd = new MultiMovePictureCommand(m_movePicList);
            picBox.Cursor = Cursors.Hand;
        }

        public override void Execute(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            if (m_bMove)
            {
                int dis_x = e.X - m_nLastX;
                m_nLastX = e.X;
                int dis_y = e.Y - m_nLastY;
                m_nLastY = e.Y;

                // Only the step since the previous event is passed. For example, x going from 20
                // to 23 and then to 25 gives steps of 3 and then 2.
                m_mvPicCmd.SetDisXandY(dis_x, dis_y);

                m_mvPicCmd.Redo();

                // Only invalidates. The box redraws in its paint handling instead of rebuilding
                // the image here, as the single layer move does.
                picBox.Invalidate();
            }
        }

        public override void End(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            if (m_bMove)
            {
                m_bMove = false;

                PictureMgr pm = (PictureMgr)sender;
                pm.AddUndoCmd(m_mvPicCmd);
            }
            
            picBox.Cursor = Cursors.Default;
        }

        public List<LayerPicture> GetMovePicList()
        {
            return m_movePicList;
        }

        public override void Paint(Graphics graphics)
        {
            for (int i = 0; i < m_movePicList.Count; i++)
            {
                bool bRotate = false;

                System.Drawing.Drawing2D.GraphicsState preState = graphics.Save();
                LayerPicture lyPicture = m_movePicList[i];

                // An angle of exactly zero draws the outline straight away. Any other angle first
                // moves the centre to the origin, rotates by m_fAngle and moves back, so the
                // rectangle turns about m_centerPt.
                if (lyPicture.m_fAngle == 0)
                {
                    graphics.DrawRectangle(System.Drawing.Pens.Green, lyPicture.LpRect);
                }
                else
                {
                    bRotate = true;
                    graphics.TranslateTransform(lyPicture.m_centerPt.X, lyPicture.m_centerPt.Y);
                    graphics.RotateTransform(lyPicture.m_fAngle);
                    graphics.TranslateTransform(-lyPicture.m_centerPt.X, -lyPicture.m_centerPt.Y);
                    graphics.DrawRectangle(System.Drawing.Pens.Green, lyPicture.LpRect);
                }

                // Restore is needed only after the rotated branch, because the unrotated branch
                // leaves the transform unchanged.
                if (bRotate)
                {
                    graphics.Restore(preState);
                }
            }
        }
    }
}
