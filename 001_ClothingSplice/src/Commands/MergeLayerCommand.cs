/*
 * Undoable command that swaps a set of layer pictures in the right work picture box for one merged
 * layer. Redo removes each listed picture from that box's list and then adds MergeLayer. Undo
 * deletes MergeLayer and adds the listed pictures back in list order. A second Redo or Undo
 * repeats the same steps on whatever the list then holds.
 */
using System;
using System.Collections.Generic;

namespace ClothingSplice.Commands
{
    /// <summary>
    /// MergeLayer and SetMergeLayerPictures must both be set before Redo or Undo is called.
    /// </summary>
    public class MergeLayerCommand : Command
    {
        List<LayerPicture> m_mergeLayerPictures;
        PictureMgr m_pictureMgr;
        LayerPicture m_mergeLayer;

        public LayerPicture MergeLayer
        {
            get { return m_mergeLayer; }
            set { m_mergeLayer = value; }
        }

        public MergeLayerCommand(PictureMgr mgr)
        {
            m_pictureMgr = mgr;
        }

        public void SetMergeLayerPictures(List<LayerPicture> llp)
        {
            m_mergeLayerPictures = llp;
        }
        public override void Redo()
        {
            var rlpList = m_pictureMgr.GetPicturesList(m_pictureMgr.GetRWorkPictureBox());
            for (int i = 0; i < m_mergeLayerPictures.Count; i++)
            {
                for (int j = 0; j < rlpList.Count; j++)
                {
                    // Compares by reference through the object cast, so only that exact instance
                    // matches. The inner loop stops at the first match because Remove shifts the
                    // later entries.
                    if ((object)m_mergeLayerPictures[i] == rlpList[j])
                    {
                        rlpList.Remove(rlpList[j]);
                        break;
                    }
                }
            }
            m_pictureMgr.AddPicture(MergeLayer, m_pictureMgr.GetRWorkPictureBox());
        }

        public override void Undo()
        {
            m_pictureMgr.DeletePicture(MergeLayer,m_pictureMgr.GetPicturesList(m_pictureMgr.GetRWorkPictureBox()));
            for (int i = 0; i < m_mergeLayerPictures.Count; i++)
            {
                m_pictureMgr.AddPicture(m_mergeLayerPictures[i], m_pictureMgr.GetRWorkPictureBox());
            }
        }
    }
}
