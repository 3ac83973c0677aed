using System;
using System.Collections.Generic;

namespace ClothingSplice.Commands
{
    /// <summary>
    /// MergeLayper and SetMergerLayerPictures must both be set before Redo or Undo is called.
    /// </summary>
    public class MergeLayerCommand : Command
    {
        List<LayerPicture> m_mergeLayerPictures;
        PictureMgr m_pictuerMgr;
        LayerPicture m_mergeLayper;

        public LayerPicture MergeLayper
        {
            get { return m_mergeLayper; }
            set { m_mergeLayper = value; }
        }

        public MergeLayerCommand(PictureMgr mgr)
        {
            m_pictuerMgr = mgr;
        }

        public void SetMergerLayerPictures(List<LayerPicture> llp)
        {
            m_mergeLayerPictures = llp;
        }
        public override void Redo()
        {
            var rlpList = m_pictuerMgr.GetPicturesList(m_pictuerMgr.GetRWorkPictureBox());
            for (int i = 0; i < m_mergeLayerPictures.Count; i++)
            {
                for (int j = 0; j < rlpList.Count; j++)
                {
                    // Compares references, so only the exact layer instances are removed, one
                    // match each.
                    if ((object)m_mergeLayerPictures[i] == rlpList[j])
                    {
                        rlpList.Remove(rlpList[j]);
                        break;
                    }
                }
            }
            m_pictuerMgr.AddPicture(MergeLayper, m_pictuerMgr.GetRWorkPictureBox());
        }

        public override void Undo()
        {
            // Undo puts the source layers back by adding them again, so they land after any layers
            // still in the list rather than at their original positions.
            m_pictuerMgr.DeletePicture(MergeLayper,m_pictuerMgr.GetPicturesList(m_pictuerMgr.GetRWorkPictureBox()));
            for (int i = 0; i < m_mergeLayerPictures.Count; i++)
            {
                m_pictuerMgr.AddPicture(m_mergeLayerPictures[i], m_pictuerMgr.GetRWorkPictureBox());
            }
        }
    }
}
