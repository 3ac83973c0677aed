// Stand-in for the outside PLC editor programs (MitsubishiPlcEdit.exe, PanasonicPlcEdit.exe,
// OmRonPlcEdit.exe, SmsLadderEdit.exe) that 003_EmbeddedExe runs inside its control: a plain
// window that stays until closed. It shows the file the control opens (WM_COPYDATA) and a
// register refresh in its title, and its buttons send the control (its parent window) the
// editor's messages: run, exit run, and save (WM_COPYDATA with the file name).
//
// "PlcEditor.exe --setup" is the stand-in setup step: it writes
// HKLM\Software\Microsoft\Windows\CurrentVersion\CommonFilesDir (which every Windows host has)
// and puts a copy of this program (with the user32 stand-in beside it) at
// CommonFilesDir + "\DorleNo\Dll\<editor>.exe" for each editor, in real folders: Mono's
// Process.Start reads those backslashes as folder separators.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PlcEditor
{
    public class EditorForm : Form
    {
        const int WM_USER = 0x0400;
        const int WM_RUN_PLC = WM_USER + 0xa4;
        const int WM_EXIT_RUN = WM_USER + 0xa3;
        const int WM_REFRES_REGISTOR = WM_USER + 0x21e;
        const int WM_COPYDATA = 0x4A;

        struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        readonly string m_strName;
        readonly TextBox m_fileBox = new TextBox { Dock = DockStyle.Top };

        public EditorForm(string strName)
        {
            m_strName = strName;
            Text = strName;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            foreach (var pair in new[] { Tuple.Create("Run", WM_RUN_PLC), Tuple.Create("Exit run", WM_EXIT_RUN), Tuple.Create("Save", WM_COPYDATA) })
            {
                Button button = new Button { Text = pair.Item1, AutoSize = true };
                int nMsg = pair.Item2;
                button.Click += delegate { Send(nMsg); };
                buttons.Controls.Add(button);
            }
            Controls.Add(new Label { Text = "PLC editor stand-in", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            Controls.Add(m_fileBox);
            Controls.Add(buttons);
            // loads the user32 stand-in now, so the shared block for WM_COPYDATA is mapped
            Shown += delegate { GetParent(Handle); };
        }

        void Send(int nMsg)
        {
            IntPtr parent = GetParent(Handle);
            if (nMsg == WM_COPYDATA)
            {
                COPYDATASTRUCT data = new COPYDATASTRUCT { lpData = m_fileBox.Text, cbData = m_fileBox.Text.Length };
                SendMessage(parent, WM_COPYDATA, 0, ref data);
            }
            else
            {
                SendMessage(parent, nMsg, 0, 0);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                COPYDATASTRUCT data = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                m_fileBox.Text = data.lpData;
                Text = m_strName + " - " + data.lpData;
                return;
            }
            if (m.Msg == WM_REFRES_REGISTOR)
            {
                Text = m_strName + " - registers refreshed";
                return;
            }
            base.WndProc(ref m);
        }

        [STAThread]
        static void Main(string[] args)
        {
            string strExe = System.Reflection.Assembly.GetEntryAssembly().Location;
            if (args.Length > 0 && args[0] == "--setup")
            {
                string strCommon = Path.Combine(Path.GetDirectoryName(strExe), "common");
                string strDll = Path.Combine(strCommon, "DorleNo", "Dll");
                Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion").SetValue("CommonFilesDir", strCommon);
                Directory.CreateDirectory(strDll);
                foreach (string strLib in Directory.GetFiles(Path.GetDirectoryName(strExe), "*.so"))
                {
                    File.Copy(strLib, Path.Combine(strDll, Path.GetFileName(strLib)), true);
                }
                foreach (string strEditor in new[] { "MitsubishiPlcEdit", "PanasonicPlcEdit", "OmRonPlcEdit", "SmsLadderEdit" })
                {
                    File.Copy(strExe, Path.Combine(strDll, strEditor + ".exe"), true);
                }
                Console.WriteLine("CommonFilesDir = " + strCommon);
                return;
            }
            string strName = Path.GetFileNameWithoutExtension(strExe.Substring(strExe.LastIndexOf('\\') + 1));
            Application.Run(new EditorForm(strName));
        }
    }
}
