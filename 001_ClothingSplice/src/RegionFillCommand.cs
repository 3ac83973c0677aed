/*
 * Undoable record of a region fill. The filled LayerPicture is stored through SetLayerPicture and
 * the manager through PicMgr. Redo adds that picture again via AddRPicture, and Undo removes it
 * via DelRPicture.
 */
namespace ClothingSplice
{
    /// <summary>
    /// 区域填充的命令类
    /// </summary>
    public class RegionFillCommand : Command
    {
        private LayerPicture m_lyPic;
        PictureMgr m_picMgr;            //图库画图类指针
        public PictureMgr PicMgr
        {
            get { return m_picMgr; }
            set { m_picMgr = value; }
        }

        /// <summary>
        /// 设置区域填充API
        /// </summary>
        /// <param name="lyPic"></param>
        public void SetLayerPicture(LayerPicture lyPic)
        {
            // This and PicMgr must both be set before Redo or Undo, which use both fields.
            m_lyPic = lyPic;
        }

        /// <summary>
        /// 重做区域填充命令
        /// </summary>
        public override void Redo()
        {
            m_picMgr.AddRPicture(m_lyPic);
        }

        /// <summary>
        /// 撤销区域填充命令
        /// </summary>
        public override void Undo()
        {
            m_picMgr.DelRPicture(m_lyPic);
        }
    }
}
