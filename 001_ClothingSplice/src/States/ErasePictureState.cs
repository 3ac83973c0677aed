/*
 * Eraser tool state. Enter scales the Erase resource to a square cursor of m_eraseSize and, if a
 * picture is hit, opens one ErasePictureCommand for it. Each Execute erases around the mouse
 * through the manager into that command, until End marks it finished and adds it to the undo list.
 * With no hit picture, the state only sets and resets the cursor.
 */
using System.Windows.Forms;
using System.Drawing;
using ClothingSplice.Properties;
using ClothingSplice.States;
using ClothingSplice.Commands;

namespace ClothingSplice.States
{
    public class ErasePictureState : State
    {
        private ErasePictureCommand m_erasePictureCommand;
        /// <summary>
        /// Edge length in pixels of the cursor image. Half of it, by integer division, is passed to
        /// RegionErase, so 8 gives 4 and 7 gives 3.
        /// </summary>
        int m_eraseSize = 8;
        public ErasePictureState(int isize)
        {
            m_eraseSize = isize;
        }

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            // The bitmap is cleared to transparent before the resource is drawn, so only the
            // eraser shape shows as the cursor.
            Bitmap bmp = new Bitmap(m_eraseSize, m_eraseSize);
            using Graphics graphics = Graphics.FromImage(bmp);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.Clear(Color.Transparent);
            graphics.DrawImage(ClothingSpliceRes.Erase, new
                Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle(0, 0, ClothingSpliceRes.Erase.Width, ClothingSpliceRes.Erase.Height), GraphicsUnit.Pixel);
            picMgr.SetCursor(bmp, new Point(0, 0), picBox);

            // Without a hit picture no command is created, so Execute and End return early.
            if (picMgr.GetHitPicture() == null)
            {
                m_erasePictureCommand = null;
                return;
            }
            m_erasePictureCommand = new ErasePictureCommand(picMgr, (LayerPicture)picMgr.GetHitPicture());
        }

        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            if (m_erasePictureCommand == null)
                return;

            PictureMgr picMgr = (PictureMgr)sender;
            // Once End has set BFinish, later moves no longer erase into this command.
            if( !m_erasePictureCommand.BFinish )
                picMgr.RegionErase(e.X, e.Y, m_erasePictureCommand, m_eraseSize / 2);    //区域擦除
        }

        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            picBox.Cursor = Cursors.Default;
            if (m_erasePictureCommand == null)
                return;
            PictureMgr picMgr = (PictureMgr)sender;
            m_erasePictureCommand.BFinish = true;
            picMgr.AddUndoCmd(m_erasePictureCommand);
        }

        public override void Paint(Graphics graphics)
        {
        }
    }
}
