namespace ClothingSplice.RES
{
    /// <summary>
    /// 添加图层的命令：重做加入图层，撤销移除图层
    /// </summary>
    class AddPictureCommand : Command
    {
        PictureMgr m_picMgr;
        LayerPicture m_lyPic;

        public AddPictureCommand(PictureMgr picMgr, LayerPicture lyPic)
        {
            m_picMgr = picMgr;
            m_lyPic = lyPic;
        }

        public override void Redo()
        {
            m_picMgr.AddRPicture(m_lyPic);
        }

        public override void Undo()
        {
            m_picMgr.DelRPicture(m_lyPic);
        }
    }
}
