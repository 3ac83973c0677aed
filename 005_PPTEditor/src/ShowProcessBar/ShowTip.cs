/*
 * Builds a small fixed-size dialog, centred on the screen, that tells the user work is under way.
 * Its marquee progress bar animates without a set value, and it has an OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PPTEditor.ShowProcessBar
{
    /// <summary>
    /// 处理中的提示对话框
    /// </summary>
    public class ShowTip : Form
    {
        public ShowTip()
        {
            Text = "提示";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(260, 90);
            Controls.Add(new Label { Text = "正在处理，请稍候……", Location = new Point(12, 12), AutoSize = true });
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 36), Size = new Size(236, 16) });
            // When the form is shown with ShowDialog, DialogResult.OK closes it on click; as
            // AcceptButton, the button is also pressed by Enter.
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(173, 60) };
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
