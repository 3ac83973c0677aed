/*
 * Mouse state for merging the given layers. Each press creates a merge command. Execute asks the
 * manager to merge, but only when the right work box holds more than one picture. Release pushes
 * the command for undo.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using ClothingSplice.Commands;


namespace ClothingSplice.States
{
    public class MergeLayerState : State
    {
        public MergeLayerState(List<LayerPicture> llp)
        {
            m_layers = llp;
        }

        public override void Enter(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr pm = (PictureMgr)sender;
            // A new command is made on each press, so every merge gets its own undo entry.
            m_mergeLayerCommand = new MergeLayerCommand(pm);
        }

        public override void Execute(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr pm = (PictureMgr)sender;
            // With one picture or none in the right work box there is nothing to merge, so the
            // manager is not asked to merge at all.
            if (pm.GetPicturesList(pm.GetRWorkPictureBox()).Count > 1)
            {
                pm.MergeLayer(pm, m_mergeLayerCommand, m_layers);
            }
        }

        public override void End(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            // Pushed on release only when a merge was made (it set the merged layer).
            PictureMgr pm = (PictureMgr)sender;
            if (m_mergeLayerCommand.MergeLayer != null)
                pm.AddUndoCmd(m_mergeLayerCommand);
        }

        public override void Paint(Graphics graphics)
        {
        }

        MergeLayerCommand m_mergeLayerCommand;
        List<LayerPicture> m_layers;
    }
}
