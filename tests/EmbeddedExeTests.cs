/*
 * Hosts EmbeddedMain in a shown Form and checks several behaviours. It starts a PLC editor
 * executable as a child window of the control and passes it a file name and commands. It raises
 * its events when window messages reach its handle, and it reports empty or missing executable
 * paths. Open collects the dialog texts shown while the control loads. App reaches the private
 * AppContainer that holds the started process, and the tests dispose it in finally, so disposal
 * runs even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EmbeddedExe;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Needs the PLC editor stand-in's setup step (stubs/PlcEditor, "--setup"), which .ci/run runs.
    /// </summary>
    public class EmbeddedExeTests
    {
        /// <summary>
        /// The two custom messages are fixed offsets above WM_USER; the tests send them straight to
        /// the control's handle.
        /// </summary>
        const int WM_USER = 0x0400, WM_RUN_PLC = WM_USER + 0xa4, WM_EXIT_RUN = WM_USER + 0xa3, WM_COPYDATA = 0x4A;

        /// <summary>
        /// Field order follows the Win32 COPYDATASTRUCT. lpData is marshaled as an ANSI string, so
        /// cbData counts bytes: 9 for "motor.plc".
        /// </summary>
        struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern int GetWindowText(int hwnd, StringBuilder text, int max);

        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// The ref overload marshals a COPYDATASTRUCT as lParam, which WM_COPYDATA needs.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("libc")]
        static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        static EmbeddedMain Open(int nWorkMode, int nLoadType, string strAppExePath, List<string> messages)
        {
            EmbeddedMain ctrl = new EmbeddedMain { WorkMode = nWorkMode, LoadType = nLoadType, AppExePath = strAppExePath };
            Form form = new Form { Width = 500, Height = 400 };
            form.Controls.Add(ctrl);
            messages.AddRange(Ui.Run(() => { form.Show(); Ui.Pump(); }));
            return ctrl;
        }

        static AppContainer App(EmbeddedMain ctrl)
        {
            return Ui.Field<AppContainer>(ctrl, "app");
        }

        static string Title(IntPtr hwnd)
        {
            // A 256-character buffer is used, so longer window titles come back truncated.
            StringBuilder text = new StringBuilder(256);
            GetWindowText(hwnd.ToInt32(), text, 256);
            return text.ToString();
        }

        static string Editor(string strName)
        {
            // The Common Files folder is read from the registry, and the editors are expected in
            // DorleNo/Dll beneath it.
            string strCommon = (string)Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion").GetValue("CommonFilesDir");
            return strCommon + "/DorleNo/Dll/" + strName + ".exe";
        }

        [Fact]
        public void Load_StartsTheEditorOfItsKind_InsideTheControl_AndTalksToIt()
        {
            List<string> messages = new List<string>();
            // Mode 0 with a load type starts the editor of that kind, so no executable path is
            // given.
            EmbeddedMain ctrl = Open(0, (int)EmbeddedMain.eLoadType.E_PANASONIC, "", messages);
            AppContainer app = App(ctrl);
            try
            {
                Assert.Empty(messages);
                IntPtr editor = app.m_AppProcess.MainWindowHandle;
                Assert.Equal("PanasonicPlcEdit", Title(editor));
                // The editor window's parent is the control's own handle, which proves it is
                // embedded.
                Assert.Equal(ctrl.Handle, GetParent(editor));

                // OpenPlcFile reads a UTF-16 string at a 32-bit address and sends it to the editor
                IntPtr low = mmap(IntPtr.Zero, (UIntPtr)4096, 3, 0x22 | 0x40 /* MAP_PRIVATE|MAP_ANONYMOUS|MAP_32BIT */, -1, IntPtr.Zero);
                // Encoding.Unicode produces UTF-16 little-endian, and the explicit \0 ends the
                // string for whatever reads it at that address.
                byte[] name = Encoding.Unicode.GetBytes("motor.plc\0");
                Marshal.Copy(name, 0, low, name.Length);
                ctrl.OpenPlcFile(low.ToInt32());
                // Ui.Wait polls because the editor retitles its window on its own schedule; on
                // failure the current title is shown.
                Assert.True(Ui.Wait(() => Title(editor) == "PanasonicPlcEdit - motor.plc"), Title(editor));
                ctrl.SendPlcIn();
                Assert.True(Ui.Wait(() => Title(editor) == "PanasonicPlcEdit - registers refreshed"), Title(editor));

                Assert.Equal(new[] { "saved to the page" }, Ui.Run(() => ctrl.ShowMessage("saved to the page")));
            }
            finally
            {
                app.Dispose();
            }
        }

        [Fact]
        public void TheEditorsMessages_RaiseTheControlsEvents()
        {
            List<string> messages = new List<string>();
            // The handlers are attached only after the control has loaded, and the test sends each
            // message to its handle directly.
            EmbeddedMain ctrl = Open(1, 0, "", messages);
            List<string> events = new List<string>();
            ctrl.RunPlc += () => events.Add("run");
            ctrl.ExitRunPlc += () => events.Add("exit");
            ctrl.SavePlcFile += addr => events.Add("save");

            SendMessage(ctrl.Handle, WM_RUN_PLC, 0, 0);
            SendMessage(ctrl.Handle, WM_EXIT_RUN, 0, 0);
            // cbData is 9, the byte length of "motor.plc" without a terminator.
            COPYDATASTRUCT data = new COPYDATASTRUCT { lpData = "motor.plc", cbData = 9 };
            SendMessage(ctrl.Handle, WM_COPYDATA, 0, ref data);
            Assert.True(Ui.Wait(() => events.Count == 3));
            // The events must arrive in the order the messages were sent.
            Assert.Equal(new[] { "run", "exit", "save" }, events);
        }

        [Fact]
        public void FixedPaths_AndPreview_SayWhenThePathIsEmptyOrMissing()
        {
            List<string> messages = new List<string>();
            // Of these three opens, only the two E_FIXPATH_SHOW ones produce a message.
            // E_FIXPATH_MANAGE with an empty path adds nothing, as the next assert shows.
            Open((int)EmbeddedMain.eMode.E_FIXPATH_SHOW, 0, "", messages);
            Open((int)EmbeddedMain.eMode.E_FIXPATH_SHOW, 0, "/no/such/editor.exe", messages);
            Open((int)EmbeddedMain.eMode.E_FIXPATH_MANAGE, 0, "", messages);
            Assert.Equal(new[] { "您所选择的路径为空，请重新选择！", "您所选择的文件路径不存在，请重新选择！" }, messages);

            EmbeddedMain ctrl = Open((int)EmbeddedMain.eMode.E_FIXPATH_MANAGE, 0, Editor("OmRonPlcEdit"), messages);
            AppContainer app = App(ctrl);
            try
            {
                Assert.Equal("OmRonPlcEdit", Title(app.m_AppProcess.MainWindowHandle));
                Assert.Equal(new[] { "您所选择的文件路径不存在，请重新选择！" }, Ui.Run(() => ctrl.PreviewAppExe("/no/such/editor.exe")));
                Assert.Equal(new[] { "您所选择的路径为空，请重新选择！" }, Ui.Run(() => ctrl.PreviewAppExe("")));
                // A valid preview path replaces the running editor inside the same AppContainer,
                // so the new title is read from app.
                ctrl.PreviewAppExe(Editor("SmsLadderEdit"));
                Assert.Equal("SmsLadderEdit", Title(app.m_AppProcess.MainWindowHandle));
            }
            finally
            {
                app.Dispose();
            }
        }
    }
}
