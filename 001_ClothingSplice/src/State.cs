/*
 * Defines an abstract interaction state with Enter, Execute and End mouse handlers plus a Paint
 * hook. LMovePictureState implements a drag-and-drop. Enter sets a hand cursor. Execute records
 * the mouse position and has PictureMgr refresh the box, so that Paint draws the hit picture
 * centred on the cursor. End restores the cursor and, when released inside the picture box, adds a
 * copy of the hit picture as a new LayerPicture and registers an AddPictureCommand for undo. A
 * release outside the box adds nothing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ClothingSplice.RES;

namespace ClothingSplice
{
    public abstract class State
    {
        public abstract void Enter(object sender, 
            MouseEventArgs e, PictureBox picBox);

        public abstract void Execute(object sender, 
            MouseEventArgs e, PictureBox picBox);

        public abstract void End(object sender, 
            MouseEventArgs e, PictureBox picBox);

        public abstract void Paint(Graphics graphics);
    }

    class LMovePictureState : State
    {
        private int X = 0;
        private int Y = 0;
        private PictureMgr m_picMgr;
        private PictureBox lastPicBox = null;

        public override void Enter(object sender, MouseEventArgs e, 
            PictureBox picBox)
        {
            lastPicBox = picBox;
            // The cursor is set on the box's grandparent control and End resets that same control,
            // so Enter must run before End.
            lastPicBox.Parent.Parent.Cursor = Cursors.Hand;
        }

        public override void Execute(object sender, 
            MouseEventArgs e, PictureBox picBox)
        {
            X = e.X;
            Y = e.Y;
            // m_picMgr is only assigned here, so Paint must not run before the first Execute.
            m_picMgr = (PictureMgr)sender;
            m_picMgr.UpdatePicBoxImage(picBox, m_picMgr.GetPicturesList(picBox));
        }

        public override void End(object sender,
            MouseEventArgs e, PictureBox picBox)
        {
            lastPicBox.Parent.Parent.Cursor = Cursors.Default;
            PictureMgr picMgr = (PictureMgr)sender;
            if (picMgr.GetHitPicture() == null)
                return;

            // The box is compared in screen coordinates because Control.MousePosition is a screen
            // position.
            Rectangle rect = picBox.RectangleToScreen(picBox.ClientRectangle);
            Point newMousePosition = new Point(Control.MousePosition.X, 
                Control.MousePosition.Y);
            //如果鼠标在PictureBox空间中，则将图层拖到图层空间中；
            //否则，直接删除
            if (rect.Contains(newMousePosition))
            {
                Point tmpPt = picBox.PointToClient(newMousePosition);

                LayerPicture lp = new LayerPicture
                    (new PictureMgr.SetUpdateCallback(picMgr.SetUpdate));
                lp.SrcImage = picMgr.GetHitPicture().m_renderImg;
                // The render and new images are separate clones of the source, so drawing on one
                // does not change the others or the hit picture.
                lp.m_renderImg = (Image)lp.SrcImage.Clone();
                lp.NewImage = (Image)lp.SrcImage.Clone();
                lp.m_srcFileName = picMgr.GetHitPicture().m_srcFileName;

                int nWidth = lp.m_renderImg.Width;
                int nHeight = lp.m_renderImg.Height;
                // Centres the new layer on the drop point: a 100x60 image dropped at (200,150)
                // gets LpRect (150,120,100,60).
                lp.LpRect = new Rectangle(tmpPt.X - nWidth / 2,
                    tmpPt.Y - nHeight / 2, nWidth, nHeight);

                picMgr.AddPicture(lp, picBox);
                AddPictureCommand command = new AddPictureCommand(picMgr, lp);
                picMgr.AddUndoCmd(command);
            }
        }

        public override void Paint(Graphics graphics)
        {
            BasePicture bp = m_picMgr.GetHitPicture();
            if (bp.m_renderImg != null)
            {
                // Half sizes centre the image on the last mouse position recorded by Execute.
                int nWidth = bp.m_renderImg.Width / 2;
                int nHeight = bp.m_renderImg.Height / 2;
                graphics.DrawImage(m_picMgr.GetHitPicture().m_renderImg,
                    X - nWidth, Y - nHeight, bp.m_renderImg.Width,
                    bp.m_renderImg.Height);
            }
        }
    }
}
