using System.Drawing;
using System.Windows.Forms;
using ClothingSplice.Properties;

namespace ClothingSplice
{
    /// <summary>
    /// 油漆桶状态：点击图层时用当前颜色或纹理填充点击处的区域，每次点击是一个可撤销的命令
    /// </summary>
    class RegionFillState : State
    {
        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            picMgr.SetCursor(Resources.油漆桶, new Point(0, 0), picBox);
        }

        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            RegionFillCommand regionFillCmd = new RegionFillCommand();
            regionFillCmd.PicMgr = picMgr;
            picMgr.RegionFillAlpha(e.X, e.Y, regionFillCmd);
            picBox.Invalidate(false);
        }

        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            picBox.Cursor = Cursors.Default;
        }

        public override void Paint(Graphics graphics)
        {
        }
    }
}
