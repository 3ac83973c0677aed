/*
 * Records an erase on one picture layer so it can be undone and redone. The constructor snapshots
 * the layer's render image before the erase, and SetCurImage stores the result afterwards. Undo
 * and Redo first check, by reference, that the layer is still in the list of pictures for the work
 * box given by GetRWorkPictureBox. Only then do they put a clone of the matching snapshot back on
 * the layer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

//擦除图片命令
namespace ClothingSplice.Commands
{
    public class ErasePictureCommand : Command
    {
        private PictureMgr m_PicMgr;

        //图片所在的层
        private LayerPicture m_lyPic;
        /// <summary>
        /// Taken in the constructor, before any erasing; Undo restores it.
        /// </summary>
        private Image m_lastRenderImg;
        /// <summary>
        /// Set through SetCurImage once erasing is done; Redo restores it.
        /// </summary>
        private Image m_curRenderImg;
        private bool m_bFinish;
        /// <summary>
        /// GetPoints hands back this same list, so callers see later AddPoint calls.
        /// </summary>
        private List<Point> m_lastPoints = new List<Point>();
        public ErasePictureCommand(PictureMgr mgr,LayerPicture lyPic)
        {
            m_PicMgr = mgr;
            m_lyPic = lyPic;
            if (lyPic != null)
            {
                m_lastRenderImg = (Image)lyPic.m_renderImg.Clone();
            }
        }

        public bool BFinish
        {
            get { return m_bFinish; }
            set { m_bFinish = value; }
        }

        public void SetCurImage(Image image)
        {
            m_curRenderImg = (Image)image.Clone();
        }

        public void AddPoint(Point pt)
        {
            m_lastPoints.Add(pt);
        }
        public List<Point> GetPoints()
        {
            return m_lastPoints;
        }
        
        //重做(重做次数这个命令的目标)
        public override void Redo()
        {
            // A layer that has been removed from the work box is left untouched.
            List<Object> pictures = m_PicMgr.GetPicturesList(m_PicMgr.GetRWorkPictureBox());
            bool isLyPicOk = false;
            for (int i = 0; i < pictures.Count; i++)
            {
                if (pictures[i] == m_lyPic)
                {
                    isLyPicOk = true;
                    break;
                }
            }
            if (m_lyPic != null)
            {
                if (isLyPicOk)
                {
                    // Cloning keeps the stored snapshot apart from later edits to the layer, so
                    // Redo can run again.
                    m_lyPic.m_renderImg = (Image)m_curRenderImg.Clone();

                }
            }

        }

        //撤销(即撤销到上次相反的命令的那个状态)
        public override void Undo()
        {
            List<object> pictures = m_PicMgr.GetPicturesList(m_PicMgr.GetRWorkPictureBox());
            bool isLyPicOk = false;
            for (int i = 0; i < pictures.Count; i++)
            {
                if (pictures[i] == m_lyPic)
                {
                    isLyPicOk = true;
                    break;
                }
            }
            if (m_lyPic != null)
            {
                if (isLyPicOk)
                {
                    // Undo restores the pre-erase snapshot.
                    m_lyPic.m_renderImg = (Image)m_lastRenderImg.Clone();

                }
            }
        }
    }
}
