/*
 * Embeds a PowerPoint application window inside a COM-visible WinForms user control and manages
 * one presentation at a time, keeping a local cached copy of each course file in step with a
 * server. Opening goes through OpenFile, which compares MD5 hashes recorded in a PPTCache.ini file
 * with the local file and the server, downloads when they differ, and opens the file either
 * directly or later through LoadFile once a download arrives. Closing goes through ReleasePPT,
 * which prompts to save, hands the PowerPoint window back to its former parent, records new hashes
 * and uploads a changed file. Two background threads share state with the UI thread under the
 * ChangeWin lock: one mirrors the presentation's saved flag into named shared memory, and, for
 * PowerPoint version numbers 9 through 12, the other detaches and re-embeds the PowerPoint window
 * as focus moves between processes. Export and Import run transfers through static download and
 * upload queues whose completion callbacks count pending files.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PPTEditor.ShowProcessBar;
using Microsoft.Office.Core;
using WordEditor;

namespace PPTEditor
{
    [Guid("0C805532-9466-40B5-A723-405CEBD5490A")]
    [ComSourceInterfaces(typeof(IComEvents))]
    [ComVisible(true)]
    public class PPTEditorCtrl : UserControl, IObjectSafety
    {
        #region Private Parameters
        //PPT所在窗口的操作函数，用于对PPT窗口进行操作
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// The user32 imports drive the embedding: SetParent moves PowerPoint's top-level window
        /// under this control's handle or back to its former parent, GetWindowLong and
        /// SetWindowLong edit its style bits, MoveWindow sizes it, and GetForegroundWindow with
        /// GetWindowThreadProcessId let ShiftWindow tell which process currently has focus.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImportAttribute("user32.dll", SetLastError = true)]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth,
        int nHeight, bool bRepaint);
        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetDesktopWindow();
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd,int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")] 
        private static extern int GetSystemMetrics(int nIndex);
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect); 
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int pid); 
        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("user32.dll")]
        public static extern int GetClientRect(IntPtr hWnd, out RECT lpRect);//获得客户区坐标
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();
        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        //设定PPT窗口样式
        private const  int GWL_STYLE =-16;
        /// <summary>
        /// Standard Win32 window style bits combined with the style read through GWL_STYLE:
        /// SetPPTWindow clears the minimize box, maximize box and system menu and forces the
        /// caption on while embedded, and ResetPPTWindow sets those bits again when the window is
        /// released.
        /// </summary>
        private const int WS_CHILD = 0X40000000;
        private const int WS_VISIBLE= 0x10000000;
        private const int WS_CAPTION = 0xC00000;
        private const int WS_MINIMIZEBOX = 0x20000; 
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MAXIMIZE = 0x1000000;
        private const int WS_SYSMENU=0x80000;
        private const int WS_THICKFRAME=0x40000;
        private const int CS_NOCLOSE = 0X200;
        private const int WM_CLOSE = 0x10;

        private const int SM_CYCAPTION = 4;  //在取得高度时使用常量

        public delegate void PPTDisposedHandle();
        /// <summary>
        /// Raised at the end of ReleasePPTWithoutShow, after PowerPoint has been closed and the
        /// references cleared; no other method in this control raises it.
        /// </summary>
        public event PPTDisposedHandle OnPPTDisposed;
        /// <summary>
        /// Answers the IObjectSafety query with the same two fixed flags for any interface id: the
        /// enabled value is the untrusted-data flag and the supported value is the untrusted-caller
        /// flag, each reported on its own without combining them.
        /// </summary>
        public void GetInterfaceSafetyOptions(int riid,out int pdwSupportedOptions,
            out int pdwEnabledOptions)
        {
            pdwEnabledOptions = (int)CONST_OBJECTSAFETYCS.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwSupportedOptions = (int)CONST_OBJECTSAFETYCS.INTERFACESAFE_FOR_UNTRUSTED_CALLER;
        }

        /// <summary>
        /// Accepts any requested option mask and keeps no state, so the values reported by
        /// GetInterfaceSafetyOptions never change.
        /// </summary>
        public void SetInterfaceSafetyOptions(int riid,int dwOptionsSetMask,
            int dwEnabledOptions)
        {
        }
        /// <summary>
        /// Background loop, started by the open methods for PowerPoint version numbers 9 to 12,
        /// that polls every 200 ms which process owns the foreground window. bCurPresent records
        /// whether the PowerPoint window is currently embedded in this control; each branch changes
        /// it only under ChangeWin so it cannot race an open or close. The loop ends only when
        /// ReleasePPT or ReleasePPTWithoutShow sets CtrlID to 1, and every exception inside a
        /// branch is swallowed so a closed presentation cannot stop the thread.
        /// </summary>
        public void ShiftWindow()
        {
            int processId;
            IntPtr ptrForegroundWindow;

            do
            {
                lock (lCtrlID)
                {
                    // CtrlID is checked first on each pass, so a release request stops the loop
                    // within one sleep; the open methods reset it to 0 before starting a thread.
                    if (CtrlID == 1)
                    {
                        break;
                    }
                }

                processId = -1;
                // The foreground window's owning process decides the branch: the host process that
                // owns this control, the PowerPoint process, or anything else.
                ptrForegroundWindow = GetForegroundWindow();
                GetWindowThreadProcessId(ptrForegroundWindow, out processId);
                if (processId == startXProcessID)
                {
                    lock (ChangeWin)
                    {
                        try
                        {
                            // Focus came back to the host: the presentation's first window is
                            // activated and SetPPTWindow is queued with BeginInvoke so the
                            // reparenting and resizing run on the control's UI thread rather than
                            // this worker.
                            if (!bCurPresent)
                            {
                                CurPresent.Windows[1].Activate();
                                BeginInvoke(new dSetPPTWindow(SetPPTWindow));
                                bCurPresent = true;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                }
                else if (processId == pptProcessID)
                {
                    lock (ChangeWin)
                    {
                        try
                        {
                            // Focus is inside PowerPoint itself; the window is re-embedded only
                            // when the active presentation is the one this control opened,
                            // compared by full path, so another presentation the user opened in
                            // the same PowerPoint instance leaves the window detached.
                            if (PPTApp.ActivePresentation.FullName == CurPresent.FullName && bCurPresent == false)
                            {
                                BeginInvoke(new dSetPPTWindow(SetPPTWindow));
                                bCurPresent = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }


                }
                else
                {
                    lock (ChangeWin)
                    {
                        try
                        {
                            // Another application came to the front: the embedded window is handed
                            // back to its former parent with its system buttons restored and then
                            // minimized, so PowerPoint is not left drawn over the other
                            // application. Unlike the re-embed branches, this work runs directly
                            // on the worker thread.
                            if (bCurPresent == true) 
                            {
                                ResetPPTWindow();
                                ShowWindow(PptWindow, 2); //最小化PPT窗口
                                bCurPresent = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                System.Threading.Thread.Sleep(200);
            }
            while (true);
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Late-bound platform file client; every use goes through RunMethod, GetProperty or
        /// SetProperty, so a missing member or failed call yields null or is ignored instead of
        /// throwing. The constructor also hands it to UploadFileQueue.
        /// </summary>
        private object install;
        /// <summary>
        /// Created on demand by the open methods and reused while it is still alive; it exits once
        /// CtrlID becomes 1.
        /// </summary>
        private Thread ShiftThread;//用于当ShowPower向前运行时将PPT压到最低层
        private object lThreadExit;
        /// <summary>
        /// Process ids captured once in InitPPT from this control's handle and from PowerPoint's
        /// main window; ShiftWindow compares the foreground window's process against them.
        /// </summary>
        private int startXProcessID;
        private Process startXProcess;//用于存储前线程号
        private Process pptProcess;//用于存储前线程号
        private int pptProcessID;//用于存储前线程号
        private object ChangeWin;//用于线程同步
        /// <summary>
        /// Local cache directory read from the install object's ModelPath in OpenFile. File names
        /// are concatenated onto it directly, so it is expected to end with a separator, and it
        /// also locates PPTCache.ini; LoadFile and ReleasePPT rely on OpenFile having set it.
        /// </summary>
        private string modelpath;
        //线程之间通讯参数
        private int CtrlID;//用于描述窗口关闭时压栈线程ID=1发送，=2接收
        private object lCtrlID;

        /// <summary>
        /// Set when an open method creates a new presentation because the file did not exist; it
        /// suppresses the install-object upload in ReleasePPT and the bUpload flag in
        /// PPTApp_PresentationSave.
        /// </summary>
        private bool bExported;//该PPT是否被导出.如果被导出，则下次关闭时不自动讲PPT上传到服务端
        private bool bUpload;//显示PPT是否
        /// <summary>
        /// Holds the read-only flag passed to OpenFile, or to OpenFileWithoutShow when a file was
        /// found; LoadFile reuses it for the deferred open, and Export and ReleasePPT check it
        /// before saving or uploading.
        /// </summary>
        private bool bReadOnly;
        /// <summary>
        /// PowerPoint's version number parsed in InitPPT; it stays 0 until then. Values 9 to 12
        /// enable ShiftWindow, values below 12 toggle the Office Assistant, and values of 12 or
        /// more shift the embedded window up in ResetWindow.
        /// </summary>
        private double fVersion;

        //共享内存相关参数
        private ShareMem MemShare;
        /// <summary>
        /// Size in bytes of the named shared-memory block opened in the constructor.
        /// </summary>
        private int MemSize;
        /// <summary>
        /// Last saved state this process wrote to shared memory; GetMemShareInfo compares it with
        /// the presentation's Saved flag and writes only when they differ.
        /// </summary>
        private MeMShareInfo ShareInfo;
        private object SynShareInfo;
        private Thread GetShareInfoThread;
        /// <summary>
        /// Loop flag for GetMemShareInfo; StopShareInfoThread sets it and then waits on
        /// ThreadExitobj, which the thread holds for as long as it runs.
        /// </summary>
        private bool bShareInfoThreadExit;
        private object ThreadExitobj;
        /// <summary>
        /// Set when ReleasePPT has finished and by SavePPTcb; later ReleasePPT calls return at
        /// once, which keeps Dispose and the finalizer from closing and uploading a second time.
        /// </summary>
        private bool bRelease;
        /// <summary>
        /// True only when an existing file was opened from disk by OpenFile or LoadFile; a newly
        /// created presentation leaves it false, and ReleasePPT uploads only when it is true.
        /// </summary>
        private bool bOpened;
        /// <summary>
        /// Set by PPTApp_AfterNewPresentation and cleared by OpenFile; when true, ReleasePPT saves
        /// with SaveAs to m_strFileFullName instead of Save.
        /// </summary>
        private bool bNew;

        #endregion

        /// <summary>
        /// Everything that does not need a window handle is set up here; embedding waits for Load,
        /// since InitPPT reads this.Handle and the host has set WebRoot, Language and the other
        /// properties by then. The share-memory thread starts immediately and reads CurPresent
        /// under ChangeWin, so all lock objects are created before it.
        /// </summary>
        public PPTEditorCtrl()
        {
            InitializeComponent();
            ChangeWin = new object();
            lCtrlID = new object();
            lThreadExit = new object();
            ThreadExitobj = new object();
            SynShareInfo = new object();
            m_strOpenFile = "";//尚未打开文件
            m_strFileFullName = "";
            //平台文件客户端，上传队列经它上传
            install = new INSTALLLib.InstallCtl();
            // Upload queue transfers use the same platform client as the direct GetFile and
            // UploadFile calls.
            UploadFileQueue.m_fileClient = install;
            //队列失败时只给出文件地址
            DownloadFileQueue.OnComplate += DownloadFileQueue_OnComplate;
            // Failure callbacks receive only the address, so it is passed as both file and url;
            // because the file argument is then non-empty whenever the address is, each failure
            // still decrements the pending counter.
            DownloadFileQueue.OnFail += url => DownloadFileQueue_OnFail(url, url);
            UploadFileQueue.OnComplate += UploadFileQueue_OnComplate;
            UploadFileQueue.OnFail += url => UploadFileQueue_OnFail(url, url);
            // Creating the Application object starts or connects to a PowerPoint process; its main
            // window handle is taken later in InitPPT.
            PPTApp = new Microsoft.Office.Interop.PowerPoint.Application();
            PPTApp.PresentationSave += PPTApp_PresentationSave;
            PPTApp.AfterNewPresentation += PPTApp_AfterNewPresentation;
            //共享内存：向其他进程通报当前PPT是否已保存
            MemSize = 4096;
            MemShare = new ShareMem();
            // The shared block is identified by name and is 4096 bytes long; GetMemShareInfo
            // writes the saved state into it.
            MemShare.Init("PPTEditorShareMem", MemSize);
            ShareInfo = new MeMShareInfo();
            GetShareInfoThread = new Thread(GetMemShareInfo);
            GetShareInfoThread.IsBackground = true;
            GetShareInfoThread.Start();
            //网页设置完参数后再启动PPT窗口
            Load += delegate { InitPPT(); };
        }

        /// <summary>
        /// 停止共享内存线程并等它退出，之后才能关闭PPT
        /// </summary>
        private void StopShareInfoThread()
        {
            // The empty lock blocks until GetMemShareInfo leaves its loop and releases
            // ThreadExitobj, which takes at most one 300 ms sleep plus one pass; after it returns
            // the thread no longer touches CurPresent or shared memory. If the thread has already
            // ended, the lock is free and this returns at once.
            bShareInfoThreadExit = true;
            lock (ThreadExitobj)
            {
            }
        }

        #region Restore window style
        /// <summary>
        /// Both listed message codes fall through to the base window procedure like every other
        /// message, so the control's default window handling is unchanged.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            int Code = m.Msg;
            switch (Code)
            {
                case 0x02:  //The main window has been destroyedm but the child window has not been destroyed.
                    break;
                case 0x05:  //The window has been resized
                    break;
                default:
                    break;
            }
            base.DefWndProc(ref m);
        }
        #endregion

        #region Code Generated By Visual Studio
        protected override void Dispose(bool disposing)
        {
            // Closes PowerPoint before the component container is disposed; because ReleasePPT
            // returns early once bRelease is set, a later finalizer call performs no second close
            // or upload.
            ReleasePPT();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "PPTEditorCtrl";
            this.Size = new System.Drawing.Size(600, 400);
            this.Load += new System.EventHandler(this.PPTEditorCtrl_Load);
            this.SizeChanged += new System.EventHandler(this.PPTEditorCtrl_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Runs on the finalizer thread when the control is garbage collected. It sends Ctrl+S key
        /// events through KeyEvent.SendKeys to PptWindow before ReleasePPT; if ReleasePPT already
        /// ran, PptWindow is IntPtr.Zero at this point and the events go to that handle. Shared
        /// memory is closed last, after the share thread has been stopped.
        /// </summary>
        ~PPTEditorCtrl()
        {
            MessageBoxManager.Unregister();
            KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_CONTROL, KeyEvent.KeyAction.KeyDown);
            KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_S, KeyEvent.KeyAction.KeyDown);
            KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_S, KeyEvent.KeyAction.KeyUp);
            KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_CONTROL, KeyEvent.KeyAction.KeyUp);
            ReleasePPT();
            MemShare?.Close();
        }

        #region Member Parameter
        //语言选择
        public enum LanguageType
        { 
            E_English,
            E_Chinese
        };
        /// <summary>
        /// The default value 0 is E_English, so until Language is set the getter reports 'E' and
        /// the bilingual messages appear in English.
        /// </summary>
        private LanguageType _language = 0;
        /// <summary>
        /// Setting 'E' selects English; any other character, including lowercase 'e', selects
        /// Chinese. Either way the MessageBoxManager button captions are replaced and it is
        /// registered again, so later message boxes show captions in the chosen language.
        /// Add3DModelObj passes _languageCode on to each inserted model control.
        /// </summary>
        public char Language
        {
            set
            {
                if (value == 'E')
                {
                    _language = LanguageType.E_English;
                    _languageCode = 'E';
                    MessageBoxManager.OK = English.OK;
                    MessageBoxManager.Cancel = English.Cancel;
                    MessageBoxManager.Retry = English.Retry;
                    MessageBoxManager.Ignore = English.Ignore;
                    MessageBoxManager.Abort = English.Abort;
                    MessageBoxManager.Yes = English.Yes;
                    MessageBoxManager.No = English.No;
                    MessageBoxManager.Register();
                }
                else
                {
                    _language = LanguageType.E_Chinese;
                    _languageCode = 'C';
                    MessageBoxManager.OK = Chinese.OK;
                    MessageBoxManager.Cancel = Chinese.Cancel;
                    MessageBoxManager.Retry = Chinese.Retry;
                    MessageBoxManager.Ignore = Chinese.Ignore;
                    MessageBoxManager.Abort = Chinese.Abort;
                    MessageBoxManager.Yes = Chinese.Yes;
                    MessageBoxManager.No = Chinese.No;
                    MessageBoxManager.Register();
                }
            }
            get
            {
                // Before any set, _languageCode is '\0'; this line makes the getter return 'E' to
                // match the default enum value. Once Chinese is chosen, the setter has already
                // stored 'C'.
                if (_language == LanguageType.E_English)
                {
                    _languageCode='E';
                }
                return _languageCode;
            }
        }
        private char _languageCode;
        /// <summary>
        /// Web根目录
        /// </summary>
        private string _webroot;
        /// <summary>
        /// The value is also pushed to the install object by reflection, so the platform client
        /// sees the same web root; a failed set is ignored.
        /// </summary>
        public string WebRoot
        {
            get { return _webroot; }
            set { 
                _webroot = value;
                if(install!=null)
                    SetProperty(install, "WebRoot", value);
            }
        }
        /// <summary>
        /// Web服务器地址
        /// </summary>
        private string _webserver;
        /// <summary>
        /// Mirrored into the install object the same way as WebRoot.
        /// </summary>
        public string WebServer
        {
            get { return _webserver; }
            set 
            { 
                _webserver = value;
                if(install!=null)
                    SetProperty(install, "WebServer", value);
            }
        }
        /// <summary>
        /// Web服务器端口
        /// </summary>
        private int _webport;
        /// <summary>
        /// Mirrored into the install object the same way as WebRoot.
        /// </summary>
        public int WebPort
        {
            get { return _webport; }
            set 
            { 
                _webport = value;
                if(install!=null)
                    SetProperty(install, "WebPort", value);
            }
        }
        /// <summary>
        /// 加密狗ID
        /// </summary>
        private int _dongleId = 0;
        public int DongleID
        {
            get { return _dongleId; }
            set { _dongleId = value; }
        }
        /// <summary>
        /// 课程ID
        /// </summary>
        private int _courseId = 0;
        public int CourseID
        {
            get { return _courseId; }
            set { _courseId = value; }
        }
        /// <summary>
        /// Passed to each 3D model control inserted by Add3DModelObj as its BaseUrl.
        /// </summary>
        private string _baseurl = "";
        /// <summary>
        /// 媒体文件基础地址
        /// </summary>
        public string BaseUrl
        {
            get { return _baseurl; }
            set { _baseurl = value; }
        }
        /// <summary>
        /// Backing field shared by both Save and IsVisible, so setting either one changes the same
        /// flag; InitPPT makes PowerPoint visible only when it is true and the version number is at
        /// least 9.
        /// </summary>
        private bool _visible=false;
        /// <summary>
        /// 是否显示Office窗口
        /// </summary>
        public bool Save
        {
            get { return _visible; }
            set { _visible = value; }
        }
        private string _courseDir="";
        /// <summary>
        /// 课程目录
        /// </summary>
        public string CourseDir
        {
            get { return _courseDir; }
            set { _courseDir = value; }
        }

        public bool IsVisible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        #endregion
        //一些成员变量
        private Microsoft.Office.Interop.PowerPoint.Application PPTApp = null; //用于操作PPT文件
        /// <summary>
        /// The single presentation this control works on; open, close and export code replaces it
        /// under ChangeWin, and both background threads read it.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Presentation CurPresent = null;//用于当前操作的PPT文件
        private bool bAssistantOn;//用于保存原始的PPT的小助手是否关闭的参数
        /// <summary>
        /// PowerPoint's main window handle, taken once in InitPPT and cleared when PowerPoint is
        /// released; Play, EndPlay and ResetWindow do nothing while it is zero.
        /// </summary>
        private IntPtr PptWindow = IntPtr.Zero;
        /// <summary>
        /// Parent PowerPoint's window had before embedding; release code reparents the window back
        /// here.
        /// </summary>
        private IntPtr PPTPrevWindow = IntPtr.Zero; 
        /// <summary>
        /// This control's handle, used as the parent while embedded.
        /// </summary>
        private IntPtr ptrParentWnd = IntPtr.Zero;

        private string m_strFileName;
        /// <summary>
        /// True while ShiftWindow considers the PowerPoint window embedded in this control.
        /// </summary>
        private bool bCurPresent;
        /// <summary>
        /// m_strOpenFile is the name passed to OpenFile and m_strFileFullName the same name
        /// prefixed with modelpath. Both start empty, and ReleasePPT skips hashing and upload while
        /// either is empty.
        /// </summary>
        private string m_strFileFullName;
        private string m_strOpenFile;
        /// <summary>
        /// Optional host-supplied transfer delegates; when pfDownload is null OpenFile falls back
        /// to the install object's GetFile, and when pfUpload is null ReleasePPT falls back to
        /// UploadFile.
        /// </summary>
        private UploadFileFunc pfUpload;
        private DownloadFileFunc pfDownload;
        /// <summary>
        /// True when OpenFile handed the download to pfDownload, meaning the file is opened later
        /// by LoadFile; OpenFile then neither opens a presentation nor starts ShiftWindow.
        /// </summary>
        private bool isLoading;



        //文件传输队列
        private Object lockobj=new Object();
        private string CurFileName;

        //文件传输队列
        private Object Downloadlockobj = new Object();
        private Object Uploadlockobj = new Object();

        /// <summary>
        /// Counts of queued transfers not yet reported back; each completion or failure with a
        /// non-empty file name decrements one. Import and Export refuse to start while the matching
        /// count is above zero.
        /// </summary>
        private int nDownloadFile;
        private int nUploadFile;
        /// <summary>
        /// Set once all transfers of an export or import are queued; the completion handler acts on
        /// reaching zero only while it is set and then clears it, so the finish step happens once.
        /// </summary>
        private bool IsDownloadFinish = false;
        private bool IsUploadFinish = false;

        /// <summary>
        /// Moves the view to the current slide, creating a first text-layout slide if the
        /// presentation is empty, and shows each hyperlink's display text on that slide in a
        /// message box. Nothing happens without a PowerPoint instance, an open presentation and
        /// CurPresent.
        /// </summary>
        private void GetHyperLinks()
        {
            if (PPTApp != null)
            {
                if (PPTApp.Presentations.Count > 0)//目前PPT文件数量大于零
                {
                    if (CurPresent != null)
                    {
                        Presentations presents = PPTApp.Presentations;
                        DocumentWindow window = this.PPTApp.ActiveWindow;
                        Microsoft.Office.Interop.PowerPoint.View pptView = window.View;
                        Slides slides = CurPresent.Slides;

                        int nNewSlideIndex = 0;
                        if (slides.Count == 0)//当PPT文件中为空时,添加一张默认的幻灯片
                        {
                            CustomLayout customLayout = CurPresent.SlideMaster.CustomLayouts[PpSlideLayout.ppLayoutText];
                            Slide slideTmp = slides.AddSlide(1, customLayout);
                            nNewSlideIndex = slideTmp.SlideIndex;
                        }
                        else
                        {
                            Slide curSlide = (Slide)pptView.Slide;
                            nNewSlideIndex = curSlide.SlideIndex;
                        }
                        pptView.GotoSlide(nNewSlideIndex);
                        Slide s = slides[nNewSlideIndex];
                        Hyperlinks links = s.Hyperlinks;
                        foreach (Hyperlink item in links)
                        {
                            string name = item.TextToDisplay;
                            MessageBox.Show(name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts the slide show of PowerPoint's active presentation, which is not necessarily
        /// CurPresent. The windowed branch sets ShowType to a window first; the full-screen branch
        /// leaves ShowType at its current value, which a previous windowed call may have set. Any
        /// failure is swallowed, and nothing happens before InitPPT has set PptWindow.
        /// </summary>
        public void Play(bool bFullScreen=false)
        {
            if(PPTApp!=null && PptWindow!=IntPtr.Zero )
            {
                try
                {
                    if (!bFullScreen)
                    {
                        PPTApp.ActivePresentation.SlideShowSettings.ShowType = PpSlideShowType.ppShowTypeWindow;
                        SlideShowWindow shw = PPTApp.ActivePresentation.SlideShowSettings.Run();
                        shw.Activate();
                    }
                    else
                    {
                        SlideShowWindow shw = PPTApp.ActivePresentation.SlideShowSettings.Run();
                        shw.Activate();
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Ends a running show by sending an Escape press and release to PowerPoint's main window
        /// handle rather than calling the slide show API.
        /// </summary>
        public void EndPlay()
        {
            if (PPTApp != null && PptWindow != IntPtr.Zero)
            {
                KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_ESCAPE, KeyEvent.KeyAction.KeyDown);
                KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_ESCAPE, KeyEvent.KeyAction.KeyUp);
            }
        }

        private void FileQueue_OnFail(string url)
        { 
            lock (lockobj)
            {
            }
        }
        private void FileQueue_OnComplate(string file, string url)
        {
            lock(lockobj)
            {
                nDownloadFile--;
            }
        }
        /// <summary>
        /// Called by the download queue for each finished file and once by Export with empty
        /// strings after queuing. The empty call decrements nothing and only performs the zero
        /// check, which covers exports with no downloads or whose downloads ended before
        /// IsDownloadFinish was set. Example: three queued files raise the count to 3; the callback
        /// that brings it to 0 while IsDownloadFinish is true reports completion and reopens the
        /// working file.
        /// </summary>
        private void DownloadFileQueue_OnComplate(string file, string url)
        {
            try
            {
                lock (Downloadlockobj)
                {
                    if (file != "")
                        nDownloadFile--;
                    if (nDownloadFile == 0 && IsDownloadFinish)
                    {
                        MessageBox.Show("导出完成！");
                        IsDownloadFinish = false;
                        lock (ChangeWin)
                        {
                            // Export's SaveAs pointed CurPresent at the exported copy, so it is
                            // closed and the cached file at m_strFileFullName is reopened
                            // editable; ChangeWin is taken inside Downloadlockobj, keeping the
                            // background threads away from CurPresent while it is swapped.
                            CurPresent.Close();
                            CurPresent = PPTApp.Presentations.Open(m_strFileFullName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 文件下载失败
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="url"></param>
        void DownloadFileQueue_OnFail(string filename, string url)
        {
            try
            {
                // A failure with a name still counts as finished, so a later export is not blocked
                // by it; unlike the completion handler, this one does not test for zero or reopen
                // the working file.
                lock (Downloadlockobj)
                {
                    if (filename != "")
                    {
                        nDownloadFile--; 
                        MessageBox.Show("导出失败");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void UploadFileQueue_OnComplate(string file, string url)
        {
            // Same counting scheme as the download handler: Import calls it with empty strings
            // after queuing, so an import whose upload already ended still reports once. Reaching
            // zero only shows a message; nothing is reopened.
            try
            {
                lock (Uploadlockobj)
                {
                    if (file != "")
                        nUploadFile--;
                    if (nUploadFile == 0 && IsUploadFinish == true)
                    {
                        MessageBox.Show("上传完成！");
                        IsUploadFinish = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        void UploadFileQueue_OnFail(string file, string url)
        {
            try
            {
                // Failures are counted off like completions, so Import is not blocked afterwards.
                lock (Uploadlockobj)
                {
                    if (file != "")
                    {
                        nUploadFile--;
                        MessageBox.Show("上传失败");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        #region 公共方法

        /// <summary>
        /// Opens a file without the hash comparison or download path of OpenFile: the install
        /// object's GetFile is called every time and whatever then exists under its ModelPath is
        /// opened. A missing file produces a new presentation with one text-layout slide, saved
        /// under that path unless read-only. Unlike OpenFile it leaves m_strOpenFile,
        /// m_strFileFullName and bOpened unchanged, swallows every exception, and sets bReadOnly
        /// only when an existing file was opened.
        /// </summary>
        public void OpenFileWithoutShow(string file,bool ReadOnly=false)
        {
            // Closing the previous presentation and opening the next happen under ChangeWin so
            // neither background thread sees a closed CurPresent; an empty name returns after the
            // close, leaving no presentation open.
            lock (ChangeWin)
            {
                if (CurPresent != null)
                {
                    CurPresent.Close();
                    CurPresent = null;
                }
                //open a document
                if (String.IsNullOrEmpty(file))
                    return;
                try
                {
                    CurFileName = file;
                    if (file != null && file != "")
                    {
                        string filepath = "";
                        if (install != null)
                        {
                            RunMethod(install, "GetFile", file);
                            // Without an install object filepath stays empty, and the name is
                            // checked and opened relative to the process's current directory.
                            filepath = GetProperty(install, "ModelPath") as string;
                        }

                        if (File.Exists(filepath+file))
                        {
                            if (PPTApp != null)
                            {
                                if (!ReadOnly)
                                {
                                    // The Open arguments are ReadOnly, Untitled and WithWindow;
                                    // the two branches differ only in the first flag.
                                    CurPresent = PPTApp.Presentations.Open(filepath + file, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                                }
                                else
                                {
                                    CurPresent = PPTApp.Presentations.Open(filepath + file, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);
                                }
                                bReadOnly = ReadOnly;
                            }
                        }
                        else
                        {
                            CurPresent = PPTApp.Presentations.Add(MsoTriState.msoTrue);
                            DocumentWindow window = this.PPTApp.ActiveWindow;
                            Microsoft.Office.Interop.PowerPoint.View pptView = window.View;
                            Slides s = CurPresent.Slides;
                            CustomLayout customLayout = CurPresent.SlideMaster.CustomLayouts[PpSlideLayout.ppLayoutText];
                            Slide s1 = s.AddSlide(1, customLayout);
                            pptView.GotoSlide(s1.SlideIndex);

                            // Marking the new file as exported stops ReleasePPT from uploading it
                            // through the install object and keeps PPTApp_PresentationSave from
                            // setting bUpload.
                            bExported = true;
                            if (!ReadOnly)
                            {
                                CurPresent.SaveAs(filepath + file, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // For version numbers 9 to 12 the focus-tracking thread is created only if none is
            // alive; CtrlID is reset before Start because a thread started while it is still 1
            // from a previous release would exit on its first check. A live thread simply keeps
            // running.
            if (fVersion <= 12 && fVersion >= 9)
            {
                //压栈线程仍在运行时沿用它
                if (ShiftThread == null || !ShiftThread.IsAlive)
                    ShiftThread = new Thread(new ThreadStart(ShiftWindow));
                lock (lCtrlID)
                {
                    CtrlID = 0;
                }
                if (ShiftThread.ThreadState == System.Threading.ThreadState.Unstarted)
                    ShiftThread.Start();
            }
           
        }


        /// <summary>
        /// Decides between the cached copy and a fresh download using the file's line in
        /// PPTCache.ini, which holds the last recorded hashes of the local file and of the server
        /// file. A download happens when the local file is missing, when its hash differs from the
        /// recorded local hash, or when the server's current hash differs from the recorded server
        /// hash. Example: a line "a.ppt;X;Y" with local hash X and server hash Z downloads again
        /// because Z differs from Y.
        /// </summary>
        public void OpenFile(string file, bool ReadOnly=false) //根据pptfile来操作服务器上的PPT文件
        {
            // Per-open flags are reset first so a failed or deferred open does not inherit the
            // previous file's state.
            bOpened = false;
            bNew = false;
            bReadOnly = ReadOnly;
            // GetProperty returns null if install is null or the read fails; modelpath is then
            // null and concatenation leaves just the bare file name.
            modelpath = (string)GetProperty(install, "ModelPath");
            lock (ChangeWin)
            {
                if (CurPresent != null)
                {
                    CurPresent.Close();
                    CurPresent = null;
                }
                //open a document
                if (String.IsNullOrEmpty(file))
                    return;
                try
                {
                    CurFileName = file;//存储文件名
                    isLoading = false;
                    if (file != null && file != "" ) //判断文件是否合法，合法时才对文件进行打开操作
                    {
                        if (install != null)
                        {

                            if (File.Exists(modelpath + file)) //判断文件是否存在,存在要加载文件
                            {
                                string strClientMD5 = "";
                                string strServiceMD5 = "";
                                // When PPTCache.ini has no line for the file both recorded hashes
                                // stay empty, so an existing local file, whose hash is never
                                // empty, is downloaded again.
                                ReadMD5FromIni(ref strClientMD5, ref strServiceMD5, file);
                                string cMD5 = GetClientMD5(modelpath + file); //获得文件的md5
                                if (cMD5 != strClientMD5)
                                {
                                    if (pfDownload != null)
                                    {
                                        try
                                        {
                                            // With a host download delegate the transfer is
                                            // asynchronous: isLoading becomes true, the open below
                                            // is skipped and LoadFile opens the file later when
                                            // called with the same name. A throwing delegate
                                            // leaves isLoading false, so an existing local copy is
                                            // opened instead.
                                            pfDownload(WebRoot, CourseDir, modelpath + file, file);
                                            isLoading = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.Message);
                                        }
                                    }
                                    else
                                    {
                                        // Without a delegate the install object fetches the file
                                        // by reflection, and the existence check below decides
                                        // whether the fetched file is opened.
                                        RunMethod(install, "GetFile", file);
                                    }
                                }
                                else
                                {
                                    // The local file matches its recorded hash, so only the server
                                    // is asked; a server hash equal to the recorded one means the
                                    // cached copy is current and it is opened without any
                                    // transfer.
                                    string sMD5 = GetServiceMD5(file);
                                    if ((sMD5 != strServiceMD5))//判断MD5是否一致
                                    {
                                        if (pfDownload != null)
                                        {
                                            try
                                            {
                                                pfDownload(WebRoot, CourseDir, modelpath + file, file);
                                                isLoading = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                MessageBox.Show(ex.Message);
                                            }
                                        }
                                        else
                                        {
                                            RunMethod(install, "GetFile", file);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (pfDownload != null)
                                {
                                    try
                                    {
                                        pfDownload(WebRoot, CourseDir, modelpath + file, file);
                                        isLoading = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message);
                                    }
                                }
                                else
                                {
                                    RunMethod(install, "GetFile", file);
                                }
                            }
                        }
                        else
                        {
                            // Reached when there is no install object; an error message is shown
                            // and the code below still opens or creates the file from the bare
                            // name.
                            if (_language == LanguageType.E_Chinese)
                            {
                                MessageBox.Show("加密狗异常!");
                            }
                            else if (_language == LanguageType.E_English)
                            {
                                MessageBox.Show("Encryption dog abnormal!","Attention!");
                            }
                        }
                        // The open is skipped while isLoading is true; otherwise an existing file
                        // is opened and bOpened marks it for upload on release.
                        if (File.Exists(modelpath + file) && isLoading == false)
                        {
                            if (PPTApp != null)
                            {
                                if (!ReadOnly)
                                {
                                    CurPresent = PPTApp.Presentations.Open(modelpath + file, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                                }
                                else
                                {
                                    CurPresent = PPTApp.Presentations.Open(modelpath + file, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);
                                }
                                bOpened = true;
                            }
                        }
                        else if (isLoading == false)
                        {
                            // A file that still does not exist becomes a new empty presentation
                            // saved at the cache path unless read-only; bExported keeps it out of
                            // the install-object upload.
                            CurPresent = PPTApp.Presentations.Add(MsoTriState.msoTrue);
                            DocumentWindow window = this.PPTApp.ActiveWindow;
                            Microsoft.Office.Interop.PowerPoint.View pptView = window.View;
                            Slides s = CurPresent.Slides;

                            bExported = true;
                            if (!ReadOnly)
                            {
                                CurPresent.SaveAs(modelpath + file, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
                            }
                        }
                        // These names are set even while a download is pending, since LoadFile and
                        // ReleasePPT match and save by them.
                        m_strOpenFile = file;
                        m_strFileFullName = modelpath + file;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            // The focus-tracking thread is not started while a download is pending; LoadFile
            // starts it after the deferred open.
            if (fVersion <= 12 && fVersion >= 9 && isLoading == false)
            {
                //压栈线程仍在运行时沿用它
                if (ShiftThread == null || !ShiftThread.IsAlive)
                    ShiftThread = new Thread(new ThreadStart(ShiftWindow));
                lock (lCtrlID)
                {
                    CtrlID = 0;
                }
                if (ShiftThread.ThreadState == System.Threading.ThreadState.Unstarted)
                    ShiftThread.Start();
            }
        }

        /// <summary>
        /// Completes an open deferred by OpenFile. Only the name most recently passed to OpenFile
        /// is accepted, and only names containing ".ppt", which includes ".pptx", are opened;
        /// others return silently. The read-only flag and cache directory come from that OpenFile
        /// call. It neither closes CurPresent nor takes ChangeWin; OpenFile already closed the
        /// previous presentation before deferring.
        /// </summary>
        public void LoadFile(string strFileName)
        {
            if (strFileName != m_strOpenFile)
                return;
            if (strFileName.IndexOf(".ppt") != -1 || strFileName.IndexOf(".pptx")!=-1)
            {
                if (File.Exists(modelpath + strFileName))
                {
                    if (PPTApp != null)
                    {
                        try
                        {
                            if (!bReadOnly)
                            {
                                CurPresent = PPTApp.Presentations.Open(modelpath + strFileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                            }
                            else
                            {
                                CurPresent = PPTApp.Presentations.Open(modelpath + strFileName, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoTrue);
                            }
                            bOpened = true;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                else
                {
                    if (_language == LanguageType.E_Chinese)
                    {
                        MessageBox.Show("文件加载出错!");
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        MessageBox.Show("File loading  error！");
                    }
                }
                if (fVersion <= 12 && fVersion >= 9)
                {
                    if (ShiftThread == null || !ShiftThread.IsAlive)
                    {
                        ShiftThread = new Thread(new ThreadStart(ShiftWindow));
                    }
                    lock (lCtrlID)
                    {
                        CtrlID = 0;
                    }
                    if (ShiftThread.ThreadState == System.Threading.ThreadState.Unstarted)
                        ShiftThread.Start();
                }
            }
        }

        /// <summary>
        /// Shows the tip dialog modally; the call returns when it is closed.
        /// </summary>
        public void ShowTip()
        {
            ShowTip sTip = new ShowTip();
            sTip.ShowDialog();
        }
        #endregion
        #region 导入导出
        /// <summary>
        /// Opens the named file through OpenFile, so the same cache and download checks apply, then
        /// queues that name on the upload queue and shows each hyperlink address of every slide in
        /// a message box. Only one import may be pending at a time.
        /// </summary>
        public void Import(string fileName)
        {
            lock (Uploadlockobj)
            {
                if (nUploadFile > 0)
                {
                    if (_language == LanguageType.E_Chinese)
                    {
                        MessageBox.Show("当前有其他文件正在导入！","提示");
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        MessageBox.Show("there are other files are being imported currently!","Attention");
                    }
                    return;
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
                if (_language == LanguageType.E_Chinese)
                {
                    MessageBox.Show("无法导入文件，请填写合法的导入路径和名称!");
                    return;
                }
                else if (_language == LanguageType.E_English)
                {
                    MessageBox.Show("Unable to import the file, please fill out the legal import path and name!","Attention");
                }
                return;
            }
            OpenFile(fileName);
            //将使用的media上传
            if (CurPresent != null)
            {
                lock (Uploadlockobj)
                {
                    // Queuing and counting happen inside one lock, so a completion callback, which
                    // takes the same lock, waits until the count includes this file.
                    UploadFileQueue.Queue(fileName, "");
                    nUploadFile++;
                } 
                foreach (Slide slide in this.CurPresent.Slides)
                {
                    foreach (Hyperlink link in slide.Hyperlinks)
                    {
                        MessageBox.Show(link.Address);
                    }
                }
            }
            // IsUploadFinish is set after queuing and the zero check is run directly, so
            // completion is reported once whether the upload ends before or after this point.
            IsUploadFinish = true;
            UploadFileQueue_OnComplate("", "");
        }
        /// <summary>
        /// Saves the current presentation to a location the user chooses, together with its
        /// external media. Each embedded 3D model, Flash or Media Player control is scanned; its
        /// media address is queued for download into the export folder and the control is repointed
        /// at the local copy before the presentation is saved under the new name. When every queued
        /// download has been reported, DownloadFileQueue_OnComplate reopens the working file.
        /// </summary>
        public void Export()
        {
            lock (Downloadlockobj)
            {
                if (nDownloadFile > 0)
                {
                    if (_language == LanguageType.E_Chinese)
                    {
                        MessageBox.Show("正在导出！","提示");
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        MessageBox.Show("There are files are exported!","Attention");
                    }
                    return;
                }
            }
            // Read-only presentations cannot be exported; both language branches return here.
            if (bReadOnly == true)
            {
                 if (_language == LanguageType.E_Chinese)
                 {
                     MessageBox.Show("文件是以只读方式打开，无法导出！","提示");
                     return;
                 }
                 else if (_language == LanguageType.E_English)
                 {
                     MessageBox.Show("Open files in read-only mode, unable to export!","Attention");
                     return;
                 }
            }
            SaveFileDialog myfileDialog = new SaveFileDialog();
            myfileDialog.Filter = "PowerPoint files (*.ppt)|*.ppt|All files (*.*)|*.*";
            myfileDialog.FilterIndex = 1;
            myfileDialog.RestoreDirectory = true;
            // The dialog starts with the name the file was opened under.
            myfileDialog.FileName = m_strOpenFile;

            if (myfileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = myfileDialog.FileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    if (_language == LanguageType.E_Chinese)
                    {
                        MessageBox.Show("无法导出文件，请填写合法的导入路径和名称!");
                        return;
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        MessageBox.Show("Unable to export the file, please fill out the legal import path and name!","Attention");
                    }
                    return;
                }

                // A local path such as C:\out\a.ppt parses as a file URI and passes; any other
                // scheme is refused.
                Uri uri=new Uri( fileName);
                if (!"file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (_language == LanguageType.E_Chinese)
                    {
                        MessageBox.Show("无法导出文件，请填写合法的导入路径和名称!");
                        return;
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        MessageBox.Show("Unable to export the file, please fill out the legal import path and name!","Attention");
                    }
                    return;
                }
                if (CurPresent != null)
                {
                    // The helper component is created by CLSID and used for the ExportImage call
                    // on each model; if it is not registered, the export stops before anything is
                    // saved.
                    Type t = Type.GetTypeFromCLSID(new Guid("7251BDD7-61CC-4A57-9D4E-37B1A7C8CA3F"));
                    if (t == null)
                    {
                        if (this._language == LanguageType.E_Chinese)
                        {
                            MessageBox.Show("ModelShower 组件调用失败，请检查是否注册该组件！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return;
                        }
                        else if (_language == LanguageType.E_English)
                        {
                            MessageBox.Show("ModelShower component calls failed, please check whether to register the component!", "Attention");
                        }
                        return;
                    }
                    object obj = Activator.CreateInstance(t);
                    // Because the working copy is saved here, before the shape properties are
                    // rewritten, the file at m_strFileFullName keeps the server media addresses
                    // while only the exported file gets the local paths.
                    CurPresent.Save();//先把原始的PPT文件保存！避免在遍历式中读取错误
                    
                    Slides slides = CurPresent.Slides;
                    // Folder of the chosen file including its trailing backslash; for
                    // D:\out\course.ppt it is D:\out\, and every media file is placed beside the
                    // exported presentation.
                    string filepath = fileName.Substring(0, fileName.LastIndexOf("\\") + 1);
                    for (int i = 1; i <= slides.Count; i++)
                    {
                        Slide slide = slides[i];
                        Microsoft.Office.Interop.PowerPoint.Shapes shps = slide.Shapes;
                        int shapeCount = shps.Count;
                        for (int j = 1; j <= shapeCount; j++)
                        {
                            // Shapes are recognized by substrings of their names, and each kind
                            // keeps its media address in a different property: ModelFile with
                            // BaseUrl, Movie, or URL.
                            string name = (string)GetProperty(shps[j],"Name");
                            if (name.Contains("ShowModelCtl") || name.Contains("ShowModelCtrl"))
                            {
                               string modelFile = GetProperty(shps[j].OLEFormat.Object, "ModelFile") as string;
                               string baseurl = GetProperty(shps[j].OLEFormat.Object, "BaseUrl") as string;
                                if(!string.IsNullOrEmpty(modelFile))
                                {
                                    SetProperty(obj, "BaseUrl", baseurl);
                                    RunMethod(obj, "ExportImage", modelFile, filepath);
                                    // The file name is the text after whichever of the last
                                    // backslash or last slash comes later. For
                                    // models/parts/engine.wrl the slash wins, giving engine.wrl
                                    // and a local target of D:\out\engine.wrl; an address with
                                    // neither separator gives index -1 and is used whole.
                                    int index = modelFile.LastIndexOf("\\") > modelFile.LastIndexOf("/") ? modelFile.LastIndexOf("\\") : modelFile.LastIndexOf("/");
                                    string filename = modelFile.Substring(index + 1);
                                    string tempfilename = filepath + filename;//设定在本地的图片名字

                                    lock (Downloadlockobj)
                                    {
                                        DownloadFileQueue.Queue(tempfilename, modelFile);
                                        nDownloadFile++;
                                    }
                                    // The control now points at the local file and BaseUrl is
                                    // cleared, so the exported presentation no longer pairs the
                                    // model with the server base address.
                                    SetProperty(shps[j].OLEFormat.Object, "ModelFile", tempfilename);
                                    SetProperty(shps[j].OLEFormat.Object, "BaseUrl", "");                                            
                                }
                            }
                            else if (name.Contains("ShockwaveFlash"))
                            {

                                string moviepath = GetProperty(shps[j].OLEFormat.Object, "Movie") as string;
                                if (!string.IsNullOrEmpty(moviepath))
                                {
                                    int index = moviepath.LastIndexOf("\\") > moviepath.LastIndexOf("/") ? moviepath.LastIndexOf("\\") : moviepath.LastIndexOf("/");
                                    string filename = moviepath.Substring(index + 1);
                                    string tempfilename = filepath + filename;//设定在本地的图片名字

                                    lock (Downloadlockobj)
                                    {
                                        nDownloadFile++;
                                        DownloadFileQueue.Queue(tempfilename, moviepath);                                 
                                    }
                                    SetProperty(shps[j].OLEFormat.Object, "Movie", tempfilename);
                                }
                            }
                            else if (name.Contains("WindowsMediaPlayer"))
                            {
                                string URLPath = GetProperty(shps[j].OLEFormat.Object, "URL") as string;
                                if (!string.IsNullOrEmpty(URLPath))
                                {
                                    int index = URLPath.LastIndexOf("\\") > URLPath.LastIndexOf("/") ? URLPath.LastIndexOf("\\") : URLPath.LastIndexOf("/");
                                    string filename = URLPath.Substring(index + 1);
                                    string tempfilename = filepath + filename; //设定在本地的图片名字

                                    lock (Downloadlockobj)
                                    {
                                        nDownloadFile++;
                                        DownloadFileQueue.Queue(tempfilename, URLPath);                                     
                                    }
                                    SetProperty(shps[j].OLEFormat.Object, "URL", tempfilename);
                                }

                            }

                        }
                    }
                    if (!bReadOnly)
                    {
                        // SaveAs makes the export path the presentation's current file; the
                        // completion handler later closes it and reopens the working copy.
                        CurPresent.SaveAs(fileName,PpSaveAsFileType.ppSaveAsDefault,MsoTriState.msoTriStateMixed);//最后另存为该文件
                    }
                    IsDownloadFinish = true;
                    // The zero check runs here directly, so an export with no media, or with all
                    // downloads already done, completes at once.
                    DownloadFileQueue_OnComplate("", "");
                }
            }
        }
        #endregion
        /// <summary>
        /// Inserts a media resource into the current slide, choosing the object type from the file
        /// extension. url may be a path alone or path;name, where the name part is kept in
        /// m_strFileName. The left and top arguments are replaced by 0, so every insertion lands at
        /// the slide's top-left corner, and width and height -1 go to every insert helper. Nothing
        /// is inserted for a read-only presentation or an unknown extension.
        /// </summary>
        public void InsertRes(string url, float left, float top)
        {
            string path = "";
            string loadurl = url;
            string[] urlvector = loadurl.Split(';');
            if (urlvector != null && urlvector.Length >= 2)
            {
                path = urlvector[0];
                m_strFileName = urlvector[1];
            }
            else
            {
                path = url;
            }

            if (bReadOnly == false)
            {
                left = 0;
                top = 0;
                if (this.PPTApp != null)
                {
                    if (PPTApp.Presentations.Count > 0 && this.CurPresent != null)//目前PPT文件数量大于零
                    {
                        Presentations presents = this.PPTApp.Presentations;
                        DocumentWindow window = this.PPTApp.ActiveWindow;
                        Microsoft.Office.Interop.PowerPoint.View pptView = window.View;
                        Slides s = this.CurPresent.Slides;

                        int nNewSlideIndex = 0;
                        // An empty presentation first gets a text-layout slide at position 1,
                        // which then receives the object; otherwise the slide shown in the active
                        // window is used.
                        if (s.Count == 0)//当PPT文件中为空时,添加一张默认的幻灯片
                        {
                            CustomLayout customLayout = this.CurPresent.SlideMaster.CustomLayouts[PpSlideLayout.ppLayoutText];
                            Slide s1 = s.AddSlide(1, customLayout);
                            nNewSlideIndex = s1.SlideIndex;
                        }
                        else
                        {
                            Slide curSlide = (Slide)pptView.Slide;
                            nNewSlideIndex = curSlide.SlideIndex;
                        }
                        pptView.GotoSlide(nNewSlideIndex);
                        Slide curslide = s[nNewSlideIndex];
                        // The extension is taken from path, but the 3D model case passes the full
                        // url, suffix included: for models/a.wrl;Engine the type is 3 and the
                        // model control receives models/a.wrl;Engine.
                        int tType = GetObjectType(path);
                        switch (tType)
                        {
                            case 0:     //0--图片类型

                                AddPicture(curslide, path, left, top, -1, -1);

                                break;
                            case 1:     //1--视频类型

                                AddOleMedia(curslide, path, left, top, -1, -1);
                                break;
                            case 2:      //2--Flash动画类型
                                AddFlashObj(curslide, path, left, top, -1, -1);
                                break;
                            case 3:     //3--三维模型类型
                                Add3DModelObj(curslide, url, left, top, -1, -1);
                                break;
                            default:    //-1--未知类型
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Asks the install object for the server-side hash of a file through GetValueString.
        /// Convert.ToString turns a null result, as returned when install is missing or the call
        /// fails, into an empty string.
        /// </summary>
        public string GetServiceMD5(string strfile)
        {
            int n = 1;//1表示文件的md5
            return Convert.ToString(RunMethod(install, "GetValueString", strfile,n));
        }
        /// <summary>
        /// Returns an empty string for a missing file and otherwise the lowercase hex hash from
        /// GetMD5HashFromFile, which is null if the file cannot be read.
        /// </summary>
        public string GetClientMD5(string strFile)
        {
            if (File.Exists(strFile))
            {
                return GetMD5HashFromFile(strFile);
            }
            return "";
        }
        /// <summary>
        /// Closes the presentation and PowerPoint, then brings the cache record and the server up
        /// to date. Order matters: the share thread is stopped and the focus thread told to exit
        /// before COM objects go away, and hashes are taken only after the file has been saved and
        /// closed. It runs to completion at most once; bRelease is set on both exit paths.
        /// </summary>
        public void ReleasePPT()
        {
            if(bRelease)
            {
                return;
            }
            StopShareInfoThread();
            if (fVersion <= 12 && fVersion >= 9)
            {
                lock (lCtrlID)
                {
                    CtrlID = 1;
                }
            }
            if(PPTApp != null)
            {
                try
                {
                    if (CurPresent != null)
                    {
                        // Only an editable presentation with unsaved changes prompts; on Yes, a
                        // presentation flagged by PowerPoint's new-presentation event is saved to
                        // the cache path with SaveAs and any other is saved in place.
                        if (CurPresent.ReadOnly == MsoTriState.msoFalse && CurPresent.Saved == MsoTriState.msoFalse)
                        {
                            DialogResult result = DialogResult.No;
                            if (this._language == LanguageType.E_Chinese)
                            {
                                result = MessageBox.Show("是否保存文档？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                            }
                            else if (_language == LanguageType.E_English)
                            {
                                result = MessageBox.Show("Whether to save the document？", "Attention", System.Windows.Forms.MessageBoxButtons.YesNo);
                            }
                            if (result == DialogResult.Yes)
                            {
                                try
                                {
                                    if (!bNew)
                                        CurPresent.Save();
                                    else
                                    {
                                        CurPresent.SaveAs(m_strFileFullName, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);//保存为新的模型
                                    }
                                }
                                catch (Exception x)
                                {
                                    MessageBox.Show(x.Message);
                                }
                            }
                        }
                        CurPresent.Close();
                        CurPresent = null;

                        
                    }
                    // The window is returned to its former parent with its system buttons, and for
                    // version numbers below 12 the Office Assistant state read in InitPPT is
                    // restored.
                    ResetPPTWindow();
                    if (PptWindow != IntPtr.Zero)
                    {
                        SetParent(PptWindow, PPTPrevWindow);
                    }

                    if (fVersion < 12)
                    {
                        PPTApp.Assistant.On = bAssistantOn;//恢复PPT窗体上的内容，必须有
                    }
                    
                    // PowerPoint is quit only when no presentations remain open in it, so other
                    // presentations open in the same instance keep it running.
                    if (PPTApp.Presentations.Count == 0)//当PPT文件数量变为0时 退出PPT程序
                    {
                        PPTApp.Quit();
                    }
                }
                catch(Exception)
                {
                }
                finally
                {
                    // References are cleared and a collection forced even when a COM call failed,
                    // so the runtime wrappers for PowerPoint can be released and later calls see
                    // PPTApp as null.
                    CurPresent = null;
                    PptWindow = IntPtr.Zero;
                    PPTApp = null;
                    GC.Collect();                     
                }
                
            }
            // Nothing was opened through OpenFile, so there is nothing to record or upload.
            if (m_strFileFullName == "" || m_strOpenFile=="")
            {
                bRelease = true;
                return;
            }
            string strClientMD5 = GetClientMD5(m_strFileFullName);
            string strServiceMD5 = GetServiceMD5(m_strOpenFile);
            // When the hashes differ, the local hash is recorded for both sides, so once the
            // upload below succeeds both recorded values agree with the server. Example: local A
            // and server B write file;A;A; on the next OpenFile the local file matches A and the
            // server, now A, matches too, so no download happens.
            if (strServiceMD5 != strClientMD5)
            {
                SaveMD5ToIni(strClientMD5, strClientMD5, m_strOpenFile);

            }
            else
            {
                SaveMD5ToIni(strClientMD5, strServiceMD5, m_strOpenFile);
            }
            try
            {
                // Upload requires an editable file that was opened from disk and now differs from
                // the server; pfUpload is preferred, and the install-object fallback is skipped
                // for files created as new.
                if (bReadOnly == false && strClientMD5 != strServiceMD5 && bOpened == true)
                {
                    if (pfUpload != null)
                    {
                        pfUpload(WebRoot, m_strFileFullName, m_strOpenFile, CourseDir);
                    }
                    else if (install != null && !string.IsNullOrEmpty(m_strFileFullName) && bExported == false)
                    {
                        RunMethod(install, "UploadFile", m_strFileFullName);
                    }
                }
            }
            catch (Exception ex)
            {
                 MessageBox.Show(ex.Message);
            }
            bRelease = true;
        }
        /// <summary>
        /// Closes the presentation and PowerPoint like ReleasePPT but without the bRelease guard,
        /// the hash bookkeeping or the upload, and it always saves in place rather than with
        /// SaveAs. It shows any COM error and ends by raising OnPPTDisposed. bRelease stays
        /// unchanged, so a later Dispose still runs ReleasePPT, which finds PPTApp null and goes
        /// straight to the hash and upload steps.
        /// </summary>
        public void ReleasePPTWithoutShow()
        {
            StopShareInfoThread();
            if (fVersion <= 12 && fVersion >= 9)
            {
                lock (lCtrlID)
                {
                    CtrlID = 1;
                }
            }
            if (PPTApp != null)
            {
                try
                {
                    if (CurPresent != null)
                    {
                        if (CurPresent.ReadOnly == MsoTriState.msoFalse && CurPresent.Saved == MsoTriState.msoFalse)
                        {
                            DialogResult result = DialogResult.No;
                            if (this._language == LanguageType.E_Chinese)
                            {
                                result = MessageBox.Show("是否保存文档？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                            }
                            else if (_language == LanguageType.E_English)
                            {
                                result = MessageBox.Show("Whether to save the document？", "Attention", System.Windows.Forms.MessageBoxButtons.YesNo);
                            }
                            if (result == DialogResult.Yes)
                            {
                                CurPresent.Save();
                            }
                        }
                        CurPresent.Close();
                        CurPresent = null;
                    }

                    ResetPPTWindow();

                    if (PptWindow != IntPtr.Zero)
                    {
                        SetParent(PptWindow, PPTPrevWindow);
                    }


                    if (fVersion < 12)
                    {
                        PPTApp.Assistant.On = bAssistantOn;//恢复PPT窗体上的内容，必须有
                    }

                    if (PPTApp.Presentations.Count == 0)//当PPT文件数量变为0时 退出PPT程序
                    {
                        PPTApp.Quit();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    CurPresent = null;
                    PptWindow = IntPtr.Zero;
                    PPTApp = null;
                    GC.Collect();
                }

            }
            if (OnPPTDisposed != null)
            {
                OnPPTDisposed();
            }
        }

        /// <summary>
        /// Asks whether to save and, on Yes, sends Ctrl+S key events to PowerPoint's window instead
        /// of calling Presentation.Save, clearing bUpload first. It returns 0 in every case,
        /// including when nothing is open or the answer is No.
        /// </summary>
        public int SavePPT()
        {
            if (CurPresent != null)
            {
                if (CurPresent.ReadOnly == MsoTriState.msoFalse && CurPresent.Saved == MsoTriState.msoFalse)
                {
                    DialogResult result = DialogResult.No;
                    if (this._language == LanguageType.E_Chinese)
                    {
                        result = MessageBox.Show("是否保存文档？","提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                    }
                    else if (_language == LanguageType.E_English)
                    {
                        result = MessageBox.Show("Whether to save the document？", "Attention", System.Windows.Forms.MessageBoxButtons.YesNo);
                    }
                    
                    if (result == DialogResult.Yes)
                    {
                        bUpload = false;
                        KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_CONTROL, KeyEvent.KeyAction.KeyDown);
                        KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_S, KeyEvent.KeyAction.KeyDown);
                        KeyEvent.SendKeys.Send(PptWindow,KeyEvent.VK.VK_S, KeyEvent.KeyAction.KeyUp);
                        KeyEvent.SendKeys.Send(PptWindow, KeyEvent.VK.VK_CONTROL, KeyEvent.KeyAction.KeyUp);
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Releases PowerPoint with the full save, hash and upload sequence and always returns 1;
        /// bRelease is set again here even though ReleasePPT already sets it.
        /// </summary>
        public int SavePPTcb()
        {
            ReleasePPT();
            bRelease = true;
            return 1;
        }

        public void GetRate(int lSpeed, int lCompleted)
        {
            //进度回调函数
        }
        private void AddHyperLink(Slide slide, string url,float left,float top)
        {

        }
        
        /// <summary>
        /// Returns null when the CLSID is not registered; otherwise a new instance, with
        /// construction errors left to the caller.
        /// </summary>
        private object GetActiveXObject(Guid clsid)
        {
            Type objAppType = Type.GetTypeFromCLSID(clsid);// 首先， 按照GUID从注册表中加载COM组件  
            if (objAppType == null)
                return null;
            return Activator.CreateInstance(objAppType);// 创建组件COM对象实例  
        }

        /// <summary>
        /// Late-bound call used for the install object and COM controls whose types are not
        /// referenced at compile time. Both a null target and any exception give null, so callers
        /// cannot tell a failed call from a method that returned null.
        /// </summary>
        private object RunMethod(object obj, string method, params object[] args)//使用反射的方式运行指定对象的方法，并返回方法的返回值
        {
            try
            {
                if (obj != null)
                    return obj.GetType().InvokeMember(method, BindingFlags.InvokeMethod, null, obj, args);
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Reads a property or field by name; null means the value was null, the target was null or
        /// the read failed.
        /// </summary>
        private object GetProperty(object obj, string name)//使用反射的方式来获得指定属性的值
        {
            try
            {
                if (obj != null)
                    return obj.GetType().InvokeMember(name, BindingFlags.GetField | BindingFlags.GetProperty, null, obj, null);
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Sets a property by name; errors are discarded, so a misspelled name or a rejected value
        /// has no visible effect.
        /// </summary>
        private void SetProperty(object obj, string name, params object[] args)//使用反射来设置对象的属性值
        {
            try
            {
                if (obj != null)
                    obj.GetType().InvokeMember(name, BindingFlags.SetProperty, null, obj, args);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs on Load. The first call records PowerPoint's window, its former parent, this
        /// control's handle and the process ids behind both; later calls only re-embed.
        /// SetPPTWindow runs before fVersion is parsed, so on the first Load ResetWindow sees
        /// version 0 and fills the control without the caption offset until the next SizeChanged.
        /// For version numbers below 12 the Office Assistant state is saved and switched off here
        /// and restored on release.
        /// </summary>
        private void InitPPT()//用于启动PPT窗口并将该窗口设置为子窗口
        {
            if (PptWindow == IntPtr.Zero)
            {
                PptWindow = new IntPtr(PPTApp.HWND);//获得PPT的窗口位置
                PPTPrevWindow = GetParent(PptWindow);//当前PPT的父窗口
                ptrParentWnd = this.Handle;//获取当前句柄
                try
                {
                    GetWindowThreadProcessId(this.Handle, out startXProcessID);
                    // The -1 checks guard Process.GetProcessById; a lookup failure is caught and
                    // shown.
                    if (startXProcessID != -1)
                    {
                        startXProcess = Process.GetProcessById(startXProcessID);
                    }
                    GetWindowThreadProcessId(PptWindow, out pptProcessID);
                    if (pptProcessID != -1)
                    {
                        pptProcess = Process.GetProcessById(pptProcessID);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            SetPPTWindow();
            fVersion= Convert.ToDouble(PPTApp.Version);
            try
            {
                if (fVersion >= 9 && this._visible==true)
                {
                    this.PPTApp.Visible = MsoTriState.msoTrue;
                }
                if (fVersion < 12)
                {
                    this.bAssistantOn = PPTApp.Assistant.On;
                    this.PPTApp.Assistant.On = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reverses SetPPTWindow: the system buttons come back, the window returns to its former
        /// parent, and it is sized to the primary screen's working area at (0, 0) and focused.
        /// ShiftWindow, ReleasePPT and ReleasePPTWithoutShow call it.
        /// </summary>
        private void ResetPPTWindow()
        {
            int style = GetWindowLong(PptWindow, GWL_STYLE);
            int newstyle = style | WS_MINIMIZEBOX  | WS_MAXIMIZEBOX | WS_SYSMENU | CS_NOCLOSE;
            SetWindowLong(PptWindow, GWL_STYLE, newstyle);
            Rectangle rec = Screen.PrimaryScreen.WorkingArea;
            SetParent(PptWindow, PPTPrevWindow);
            MoveWindow(PptWindow, 0, 0, rec.Width, rec.Height, true);
            SetFocus(PptWindow);
        }

        /// <summary>
        /// Strips the minimize box, maximize box and system menu, keeps a caption, makes this
        /// control the parent and sizes the window to the control; ShiftWindow calls it through
        /// BeginInvoke so it runs on the UI thread.
        /// </summary>
        private void SetPPTWindow()//将PPT窗口压入平台的最底层
        {
            int style = GetWindowLong(PptWindow, GWL_STYLE);
            int newstyle = (style& ~WS_MINIMIZEBOX & ~WS_MAXIMIZEBOX & ~WS_SYSMENU)|WS_CAPTION;
            SetWindowLong(PptWindow, GWL_STYLE, newstyle);//不显示PPT的状态栏，最大化按钮和最小化按钮
            SetParent(PptWindow, ptrParentWnd);//将PPT窗口压入平台的最底层
            ResetWindow();
        }
        //添加图片
        private object AddPicture(Microsoft.Office.Interop.PowerPoint.Slide slide,string filePath, float left,float top,float width,float height)
        {
            // Only an http address is downloaded, into %TMP% under its last path segment, inserted
            // and then deleted; every other scheme, including https and file, is passed straight
            // to AddPicture. new Uri throws on a relative path, which ends in the error message
            // and a null result. The picture is inserted unlinked and saved with the document, so
            // the temporary file can be deleted right after insertion.
            try
            {
                string dir = System.Environment.GetEnvironmentVariable("TMP");
                Uri uri = new Uri(filePath);
                if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    int index = filePath.LastIndexOf("\\") > filePath.LastIndexOf("/") ? filePath.LastIndexOf("\\") : filePath.LastIndexOf("/");
                    string filename = filePath.Substring(index + 1);
                    string tempfilename = dir + "\\" + filename;
                    WebClient client = new WebClient();
                    using (MemoryStream mem = new MemoryStream(client.DownloadData(uri)))
                    {
                        // The downloaded bytes are copied to the temp file in 1 KB chunks until
                        // Read returns 0.
                        byte[] buffer = new byte[1024];
                        FileStream fstream = new FileStream(tempfilename, FileMode.Create);
                        int len = 0;
                        do
                        {
                            len = mem.Read(buffer, 0, buffer.Length);
                            if (len > 0)
                            {
                                fstream.Write(buffer, 0, len);
                            }
                        } while (len > 0);
                        fstream.Close();
                    }
                    client.Dispose();
                    Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes.AddPicture(tempfilename, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, width, height);
                    shape.Name = "Picture";
                    File.Delete(tempfilename);
                    return shape;

                }
                else
                {
                    Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes.AddPicture(filePath, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, width, height);
                    shape.Name = "Picture";
                    return shape;
                }
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            return null;
        }
        //添加Flash动画
        private object AddFlashObj(Microsoft.Office.Interop.PowerPoint.Slide slide,string fileName, float left,float top,float width,float height)
        {
            // Inserts a Flash OLE control and sets its properties by late binding: movie embedding
            // and playback on, the movie path, and exact-fit scaling. A failure at any property
            // shows a message and returns null, leaving any shape already added on the slide.
            try
            {
                object ShpObj = slide.Shapes.AddOLEObject(left, top, width, height, "ShockwaveFlash.ShockwaveFlash", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse).OLEFormat.Object;
                Type ShpObjTp = ShpObj.GetType();
                ShpObjTp.InvokeMember("EmbedMovie", BindingFlags.SetProperty, null, ShpObj, new object[] { true });
                ShpObjTp.InvokeMember("Playing", BindingFlags.SetProperty, null, ShpObj, new object[] { true });
                ShpObjTp.InvokeMember("Movie", BindingFlags.SetProperty, null, ShpObj, new object[] { fileName });
                ShpObjTp.InvokeMember("Scale", BindingFlags.SetProperty, null, ShpObj, new object[] { "ExactFit" });
                ShpObjTp.InvokeMember("ScaleMode", BindingFlags.SetProperty, null, ShpObj, new object[] { 2 });
                return ShpObj;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            return null;
        }
        //添加视频超链接
        private object AddOleMedia(Microsoft.Office.Interop.PowerPoint.Slide slide,string fileName, float left,float top,float width,float height)
        {
            // Inserts a Windows Media Player control, enables it and points its Url at fileName;
            // errors show a message and return null.
            try
            {
                object ShpObj = slide.Shapes.AddOLEObject(left, top, width, height, "WMPlayer.OCX.7", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse).OLEFormat.Object;
                Type ShpObjTp = ShpObj.GetType();
                ShpObjTp.InvokeMember("Enabled", BindingFlags.SetProperty, null, ShpObj, new object[] { true });
                ShpObjTp.InvokeMember("Url", BindingFlags.SetProperty, null, ShpObj, new object[] { fileName });
                return ShpObj;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            return null;
        }
        //添加3D模型超链接
        private object Add3DModelObj(Microsoft.Office.Interop.PowerPoint.Slide slide, string fileName, float left, float top, float width, float height)
        {
            // Inserts the model viewer control and passes it the file, this control's BaseUrl and
            // the character from Language. Export later finds these controls by shape name and
            // rewrites ModelFile and BaseUrl.
            try
            {
                object ShpObj = slide.Shapes.AddOLEObject(left, top, width, height, "ModelShower.ShowModelCtrl.1", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse).OLEFormat.Object;
                Type ShpObjTp = ShpObj.GetType();
                ShpObjTp.InvokeMember("Visible", BindingFlags.SetProperty, null, ShpObj, new object[] { true });
                ShpObjTp.InvokeMember("ModelFile", BindingFlags.SetProperty, null, ShpObj, new object[] { fileName });
                ShpObjTp.InvokeMember("BaseUrl", BindingFlags.SetProperty, null, ShpObj, new object[] { _baseurl });
                ShpObjTp.InvokeMember("LanguageVersion", BindingFlags.SetProperty, null, ShpObj, new object[] { _languageCode });
                return ShpObj;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            return null;
        }

        //添加引擎简图
        private object AddEngineObj(Microsoft.Office.Interop.PowerPoint.Slide slide, string fileName, float left, float top, float width, float height)
        {
            // Inserts an engine OLE control at the given position and sets its properties by late
            // binding from literal values; any failure shows a message and returns null.
            try
            {
                object ShpObj = slide.Shapes.AddOLEObject(left, top, width, height, "ElectricalEngine.EngineMain", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse).OLEFormat.Object;
                Type ShpObjTp = ShpObj.GetType();
                ShpObjTp.InvokeMember("BrowseMode", BindingFlags.SetProperty, null, ShpObj, new object[] { 1 });
                ShpObjTp.InvokeMember("OperationMode", BindingFlags.SetProperty, null, ShpObj, new object[] { 9 });
                ShpObjTp.InvokeMember("WebServer", BindingFlags.SetProperty, null, ShpObj, new object[] { "192.168.2.100" });
                ShpObjTp.InvokeMember("WebRoot", BindingFlags.SetProperty, null, ShpObj, new object[] { "new_dianqi" });
                ShpObjTp.InvokeMember("WebPort", BindingFlags.SetProperty, null, ShpObj, new object[] { 2006 });
                ShpObjTp.InvokeMember("DongleID", BindingFlags.SetProperty, null, ShpObj, new object[] { "10033" });
                ShpObjTp.InvokeMember("PosRequest", BindingFlags.SetProperty, null, ShpObj, new object[] { 1 });
                ShpObjTp.InvokeMember("filename", BindingFlags.SetProperty, null, ShpObj, new object[] { "zihui201406281738029455@load" });
                ShpObjTp.InvokeMember("UserID", BindingFlags.SetProperty, null, ShpObj, new object[] { "-2" });
                ShpObjTp.InvokeMember("CourseType", BindingFlags.SetProperty, null, ShpObj, new object[] { 12});
                ShpObjTp.InvokeMember("NewAlgorithm", BindingFlags.SetProperty, null, ShpObj, new object[] { 2 });
                ShpObjTp.InvokeMember("CourseID", BindingFlags.SetProperty, null, ShpObj, new object[] { "177" });
                ShpObjTp.InvokeMember("ElementsModelList", BindingFlags.SetProperty, null, ShpObj, new object[] { "@DC24,zihuiqijian201102161115201097.wrl@Cooling,zihuiqijian201012131850288580.wrl" });
                return ShpObj;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            return null;
        }

        /// <summary>
        /// Adds a rectangle whose text is m_strFileName, the name part kept by InsertRes, and whose
        /// click action is a hyperlink. Only an http address is downloaded into %TMP%; for any
        /// other scheme tempfilename stays empty, so the hyperlink address is empty. The method
        /// returns null in every case.
        /// </summary>
        private object Add3DModelObjHyperLink(Microsoft.Office.Interop.PowerPoint.Slide slide, string fileName, float left, float top, float width, float height)
        {
            try
            {
                string dir = System.Environment.GetEnvironmentVariable("TMP");
                Uri uri = new Uri(fileName);
                string tempfilename = "";
                if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    int index = fileName.LastIndexOf("\\") > fileName.LastIndexOf("/") ? fileName.LastIndexOf("\\") : fileName.LastIndexOf("/");
                    string filename = fileName.Substring(index + 1);
                    tempfilename = dir + "\\" + filename;
                    WebClient client = new WebClient();
                    using (MemoryStream mem = new MemoryStream(client.DownloadData(uri)))
                    {
                        byte[] buffer = new byte[1024];
                        FileStream fstream = new FileStream(tempfilename, FileMode.Create);
                        int len = 0;
                        do
                        {
                            len = mem.Read(buffer, 0, buffer.Length);
                            if (len > 0)
                            {
                                fstream.Write(buffer, 0, len);
                            }
                        } while (len > 0);
                        fstream.Close();
                    }
                    client.Dispose();
                }
                slide.Shapes.AddShape(MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
                // The new rectangle is taken as the last shape in the collection, where AddShape
                // placed it.
                Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[slide.Shapes.Count];
                shape.TextFrame.TextRange.Text = this.m_strFileName;
                ActionSettings Actions = shape.TextFrame.TextRange.ActionSettings;
                ActionSetting ActionClick = Actions[PpMouseActivation.ppMouseClick];
                ActionClick.Action = PpActionType.ppActionHyperlink;
                ActionClick.Hyperlink.Address = tempfilename;
                ActionClick.Hyperlink.EmailSubject = this.m_strFileName;
                ActionClick.Hyperlink.ScreenTip = this.m_strFileName;
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            return null;
        }

        //根据文件后缀名获取文件类型
        private int GetObjectType(string filename)
        {
            // The extension is everything after the last dot, compared in lowercase: clip.WMV
            // gives 1, scene.wrl gives 3, clip.mp4 gives -1. A name with no dot is compared whole.
            int index = filename.LastIndexOf('.');
            string ext = filename.Substring(index + 1);
            switch (ext.ToLower())
            {
                case "jpg":
                case "jpeg":
                case "bmp":
                case "png":
                case "gif":
                case "tif":
                case "tiff":
                    return 0;
                case "wmv":
                case "avi":
                case "rm":
                case "wma":
                case "mp3":
                case "asf":
                case "wm":
                    return 1;
                case "flv":
                case "swf":
                    return 2;
                case "wrl":
                    return 3;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// 从配置文件加载MD5值
        /// </summary>
        /// <param name="strFile">文件名</param>
        /// <returns>MD5值</returns>
        private bool ReadMD5FromIni(ref string strClientMD5,ref string strServiceMD5, string strFile)
        {
            //定义文件路径
            if (!File.Exists(modelpath + "PPTCache.ini"))
            {
                //不存在文件，返回false表示打开失败
                return false;
            }
            // Each cache line is file;clientHash;serverHash, and the first line whose first field
            // equals strFile wins. A missing cache file returns false and leaves the caller's
            // values untouched; no matching line still returns true with both hashes empty, and
            // lines with fewer than three fields are skipped. The file is opened with ReadWrite
            // sharing so another reader or writer of it is not blocked.
            FileStream MD5FileStream = new FileStream(modelpath + "PPTCache.ini", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sRead = new StreamReader(MD5FileStream);
            try
            {
                strClientMD5 = "";
                strServiceMD5 = "";
                if (null == sRead)
                {
                    //说明配置文件加载错误
                    strServiceMD5 = "";
                    strClientMD5 = "";
                    return true;
                }

                string strCurValue = "";
                while (strCurValue != null)
                {
                    //用文件流读取整行字符串
                    strCurValue = sRead.ReadLine();
                    if (strCurValue != null)
                    {
                        string[] paramVector;
                        paramVector = strCurValue.Split(';');
                        if (paramVector != null && paramVector.Length >= 3)
                        {
                            if (paramVector[0] == strFile)
                            {
                                strClientMD5 = paramVector[1];
                                strServiceMD5 = paramVector[2];
                                return true;
                            }
                        }
                    }
                }
                return true;

            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            finally
            {
                // The reader and stream are closed on every path, including the early return for a
                // match.
                sRead.Close();
                sRead.Dispose();
                MD5FileStream.Close();
                MD5FileStream.Dispose();
            }
            return true;
        }
        /// <summary>
        /// 保存MD5值到cache ini文件
        /// </summary>
        /// <param name="strMD5">MD5值</param>
        /// <param name="strFile">文件名</param>
        /// <returns>成功则返回true,否则返回false</returns>
        private bool SaveMD5ToIni(string strClientMD5, string strServiceMD5, string strFile)
        {
            try
            {
                // An empty file name is never written, so the cache never gets a line keyed by an
                // empty name.
                if (strFile == "")
                    return false;

                // A new cache file starts with just this file's line.
                if (!File.Exists(modelpath + "PPTCache.ini"))
                {
                    //如果文件不存在，则创建cache ini文件
                    FileStream MD5FileStream = new FileStream(modelpath + "PPTCache.ini", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    //定义stream写入类
                    StreamWriter sWrite = new StreamWriter(MD5FileStream);

                    //保存MD5值到文件
                    sWrite.WriteLine(strFile + ";" + strClientMD5 + ";" + strServiceMD5);

                    sWrite.Close();
                    sWrite.Dispose();
                    MD5FileStream.Close();
                    MD5FileStream.Dispose();
                    return true;
                }
                {
                    //读文件
                    FileStream MD5FileStream = new FileStream(modelpath + "PPTCache.ini", FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    //定义stream写入类
                    StreamReader sRead = new StreamReader(MD5FileStream);

                    // The whole file is read into memory, the first line for strFile is replaced
                    // or a new line appended, and the file is rewritten from the list after
                    // FileMode.Create truncates it. Example: lines a.ppt;X;Y and b.ppt;P;Q with
                    // a.ppt saved as A,A become a.ppt;A;A and b.ppt;P;Q in the same order.
                    List<string> strList = new List<string>();
                    bool bFlag = false;
                    {
                        string strCur = "";
                        while (strCur != null)
                        {
                            //用文件流读取整行字符串
                            strCur = sRead.ReadLine();
                            if (strCur != null)
                                strList.Add(strCur);
                        }
                        sRead.Close();
                        sRead.Dispose();
                        MD5FileStream.Close();
                        MD5FileStream.Dispose();
                    }

                    for (int i = 0; i < strList.Count; i++)
                    {
                        string[] paramVector ;
                        paramVector = strList[i].Split(';');
                        // A line matches on its first field alone, even with fewer than three
                        // fields, whereas ReadMD5FromIni needs all three to use it.
                        if (paramVector != null && paramVector.Length >= 1)
                        {
                            if (paramVector[0] == strFile)
                            {
                                //找到配置文件对应的行
                                strList[i] = strFile + ";" + strClientMD5 + ";" + strServiceMD5;
                                bFlag = true;
                                break;
                            }
                        }
                    }

                    if (!bFlag)
                    {
                        strList.Add(strFile + ";" + strClientMD5 + ";" + strServiceMD5);
                    }

                    //写文件
                    FileStream MD5FileStream1 = new FileStream(modelpath + "PPTCache.ini", FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    //定义stream写入类
                    StreamWriter sWrite = new StreamWriter(MD5FileStream1);
                    //保存MD5值到文件
                    for (int i = 0; i < strList.Count; i++)
                    {
                        sWrite.WriteLine(strList[i]);
                    }
                    sWrite.Close();
                    sWrite.Dispose();
                    MD5FileStream1.Close();
                    MD5FileStream1.Dispose();

                }
                return true;
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
                return false;
            }
        }
        /// <summary>
        /// 调整窗口位置
        /// </summary>
        private void ResetWindow()
        {
            // Fits the embedded window to the control. For version numbers 12 and above the window
            // starts 30 pixels above the control and is 30 pixels taller, so its top strip lies
            // outside the visible area: a 600 by 400 control gives a window at (0, -30) sized 600
            // by 430. Earlier versions fill the control exactly. It runs on Load, on every resize
            // and from SetPPTWindow.
            if (PptWindow != IntPtr.Zero)
            {
                if (fVersion >= 12)
                {
                    MoveWindow(this.PptWindow, 0, -30, this.Width, this.Height + 30, true);
                }
                else
                {
                    MoveWindow(this.PptWindow, 0, 0, this.Width, this.Height, true);
                }
            }
        }
        /// <summary>
        /// Fires for saves of any presentation in this PowerPoint instance; it sets bUpload unless
        /// the file was created as new or there is no install object. SavePPT clears the flag
        /// before sending its keystrokes.
        /// </summary>
        private void PPTApp_PresentationSave(Presentation Pres)
        {
            if (install != null && !string.IsNullOrEmpty(Pres.FullName) && bExported == false)
            {
                bUpload = true;
            }
        }

        /// <summary>
        /// A presentation created inside PowerPoint becomes the current one; its name is combined
        /// with modelpath, and bNew makes ReleasePPT save it there with SaveAs.
        /// </summary>
        private void PPTApp_AfterNewPresentation(Presentation Pres)
        {
            CurPresent = Pres;
            if (CurPresent != null)
            {
                m_strFileFullName = modelpath + Pres.FullName;
                m_strOpenFile = Pres.FullName;
            }
            bNew = true;
        }

        private void PPTEditorCtrl_Load(object sender, EventArgs e)
        {
            ResetWindow();
        }
        /// <summary>
        /// Hashes the file with MD5 and returns the 16 bytes as 32 lowercase hex characters, two
        /// per byte, so a byte 0x0a becomes "0a". Any error, such as a missing or unreadable file,
        /// gives null. The file is opened with ReadWrite sharing.
        /// </summary>
        public string GetMD5HashFromFile(string fileName)//获得MD5值
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
        private void PPTEditorCtrl_SizeChanged(object sender, EventArgs e)
        {
            ResetWindow();
        }
        /// <summary>
        /// Record exchanged through the named shared memory; GetMemShareInfo reads the current
        /// block into it, changes only bSaved and writes it back, so the other fields keep whatever
        /// another process stored.
        /// </summary>
        public class MeMShareInfo
        {
            public bool bClosed;
            public string fileName = "Test";
            public bool bSaved = true;
            public bool bUpload = true;
        }
        public class OpenFileParam
        {
            public string fileName;
            public bool bReadOnly;
        }
        //为了解决PPT对象关闭时不能自动关闭所共享的内存区域而新定义的对象
        private void GetMemShareInfo()
        {
            // ThreadExitobj is held for the thread's whole life; StopShareInfoThread waits on it
            // to learn that the loop has ended.
            lock (ThreadExitobj)
            {
                while (!bShareInfoThreadExit)
                {
                    lock (ChangeWin)//打开、关闭PPT时不读取
                    {
                        // A write happens only when the saved state changes: the cached flag is
                        // flipped and copied into the record just read. Example: the flag starts
                        // true; after an edit Saved is false, so the flag becomes false and is
                        // written; after the next save it flips back to true. Holding ChangeWin
                        // keeps open and close code from replacing CurPresent during the check.
                        if (CurPresent != null && ShareInfo.bSaved != (CurPresent.Saved != MsoTriState.msoFalse))//接收原始PPT是否修改的状态
                        {
                            MeMShareInfo MemInfo = new MeMShareInfo();
                            MemShare.ReadMemInfo(ref MemInfo);
                            ShareInfo.bSaved = !ShareInfo.bSaved;
                            MemInfo.bSaved = ShareInfo.bSaved;
                            MemShare.WriteMemInfo(MemInfo);
                        }
                    }
                    // The exit flag is rechecked after each sleep, which bounds how long
                    // StopShareInfoThread waits.
                    Thread.Sleep(300);
                }
            }

        }

        public delegate void DownloadCallBackFun(int lSpeed, int lCompleted);
        /// <summary>
        /// Parameter orders of the transfer delegates differ: OpenFile calls the download delegate
        /// as (WebRoot, CourseDir, full path, name), while ReleasePPT calls the upload delegate as
        /// (WebRoot, full path, name, CourseDir).
        /// </summary>
        public delegate void DownloadFileFunc(string strProj, string strCourseDir, string strPath, string strFileName);
        public delegate void MouseUpInCtrlHandle(int x, int y);
        public delegate void PPTSaveInfoHandle(string strClientMD5, string strServiceMD5);
        public delegate int SavePPTCallBackFun();
        public delegate void UploadFileFunc(string strProj, string strPath, string strFileName, string strCourseDir);
        /// <summary>
        /// Lets ShiftWindow marshal SetPPTWindow to the UI thread through BeginInvoke.
        /// </summary>
        public delegate void dSetPPTWindow();

        private struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Field order matches the Win32 rectangle filled by GetWindowRect and GetClientRect: left,
        /// top, right, bottom.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
