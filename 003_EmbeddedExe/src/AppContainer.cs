using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EmbeddedExe
{
    /// <summary>
    /// 应用程序容器：启动外部程序，并把它的主窗口放进控件里，随控件改变大小
    /// </summary>
    public class AppContainer : Panel
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        private static extern int EnumWindows(EnumWindowsProc lpfn, int lParam);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int pid);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hwnd);

        private delegate bool EnumWindowsProc(int hwnd, int lParam);

        /// <summary>
        /// 外部程序的进程及其主窗口
        /// </summary>
        public class AppProcess
        {
            public readonly Process Process;

            public AppProcess(Process process)
            {
                Process = process;
            }

            private IntPtr m_mainWindow = IntPtr.Zero;

            /// <summary>
            /// 属于该进程的第一个可见的顶层窗口，没有时为IntPtr.Zero；找到后记住它（放进控件后它不再是顶层窗口）
            /// </summary>
            public IntPtr MainWindowHandle
            {
                get
                {
                    if (m_mainWindow != IntPtr.Zero)
                        return m_mainWindow;
                    EnumWindows((hwnd, lParam) =>
                    {
                        int pid;
                        GetWindowThreadProcessId(new IntPtr(hwnd), out pid);
                        if (pid != Process.Id || !IsWindowVisible(new IntPtr(hwnd)))
                            return true;
                        m_mainWindow = new IntPtr(hwnd);
                        return false;
                    }, 0);
                    return m_mainWindow;
                }
            }
        }

        public AppProcess m_AppProcess;
        private IntPtr m_appWnd = IntPtr.Zero;

        public AppContainer(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// 要启动的程序
        /// </summary>
        public string AppFilename { get; set; }

        /// <summary>
        /// 程序的种类（EmbeddedMain.eLoadType）
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// 程序窗口的父窗口，程序的消息发往这里
        /// </summary>
        public IntPtr ParentWnd { get; set; }

        /// <summary>
        /// 启动AppFilename（关闭之前启动的程序），等它的主窗口出现，再把它放进控件
        /// </summary>
        public void Start()
        {
            Stop();
            m_AppProcess = new AppProcess(Process.Start(new ProcessStartInfo(AppFilename) { UseShellExecute = false }));
            for (int i = 0; i < 100 && m_appWnd == IntPtr.Zero && !m_AppProcess.Process.HasExited; i++)
            {
                System.Threading.Thread.Sleep(100);
                m_appWnd = m_AppProcess.MainWindowHandle;
            }
            if (m_appWnd != IntPtr.Zero)
            {
                SetParent(m_appWnd, ParentWnd != IntPtr.Zero ? ParentWnd : Handle);
                FitApp();
            }
        }

        private void FitApp()
        {
            if (m_appWnd != IntPtr.Zero)
            {
                MoveWindow(m_appWnd, ParentWnd != IntPtr.Zero ? Left : 0, ParentWnd != IntPtr.Zero ? Top : 0, Width, Height, true);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            FitApp();
        }

        private void Stop()
        {
            if (m_AppProcess != null && !m_AppProcess.Process.HasExited)
            {
                m_AppProcess.Process.Kill();
            }
            m_appWnd = IntPtr.Zero;
        }

        protected override void Dispose(bool disposing)
        {
            Stop();
            base.Dispose(disposing);
        }
    }
}
