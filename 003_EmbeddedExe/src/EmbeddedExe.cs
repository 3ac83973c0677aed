/*
 * Hosts an external editor program inside a COM-visible WinForms user control and passes Windows
 * messages between the host and that program. On Load, the control picks an executable path from
 * the work mode and the load type, gives it to the AppContainer child and starts it. Calls from
 * the host reach the running program's main window through SendMessage, either as a WM_COPYDATA
 * string or as a bare refresh message. Messages the program sends back arrive in DefWndProc and
 * are raised as the SavePlcFile, RunPlc and ExitRunPlc events. WorkMode, LoadType and AppExePath
 * only affect which program Load starts if they are set before Load runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace EmbeddedExe
{
    /// <summary>
    /// 组件集成容器类
    /// </summary>
    [ComVisible(true)]
    [Guid("33A76D53-7A7F-327a-9426-7B5EE91C0961")]
    [ComSourceInterfaces(typeof(IEventInvoke))]//设置为IDispatch接口
    public class EmbeddedMain : UserControl, IObjectSafety
    {
        /// <summary>
        /// The handler receives the address, as an int, of an unmanaged UTF-16 copy of the string
        /// that arrived through WM_COPYDATA; the buffer comes from Marshal.StringToHGlobalUni and
        /// is not released here.
        /// </summary>
        public  delegate void SavePlcFileHandle(int addr);
        public event SavePlcFileHandle SavePlcFile;

        public delegate void RunPlcHandle();
        public event RunPlcHandle RunPlc;

        public delegate void ExitRunPlcHandle();
        public event ExitRunPlcHandle ExitRunPlc;

        public const int WM_USER = 0x0400;
        /// <summary>
        /// DefWndProc matches incoming messages against these WM_USER offsets, so they have to
        /// agree with the numbers the embedded program sends and expects.
        /// </summary>
        public const int WM_SAVE_PLC = WM_USER + 0x0000009f;//保存PLC文件标识
        public const int WM_OPEN_PLC = WM_USER + 0x000000a0;//打开PLC文件标识
        public const int WM_RUN_PLC = WM_USER + 0x000000a4;//运行PLC标识
        public const int WM_EXIT_RUN = WM_USER + 0x000000a3;//退出运行标识
        public const int WM_PLC_ADDR = WM_USER + 0x00000216;//字符串内存地址需要HeGlobal分配的地址识别
        public const int WM_REFRES_REGISTOR = WM_USER + 0x0000021e;//是否需要刷新配置

        public const int WM_COPYDATA = 0x4A;                //用于数据传输的消息
#pragma warning disable CS0649
        /// <summary>
        /// Follows the Win32 COPYDATASTRUCT layout, with lpData marshalled as an LPStr pointer.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
#pragma warning restore CS0649

        /// <summary>
        /// Overload with plain numeric parameters, used by SendPlcIn.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        /// <summary>
        /// Overload that passes COPYDATASTRUCT by reference so the marshaller builds the native
        /// struct for WM_COPYDATA.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(
            IntPtr hWnd,                                    // handle to destination window 目标窗口句柄
            int Msg,                                        // message 消息
            int wParam,                                     // first message parameter 第一个消息参数
            ref COPYDATASTRUCT lParam                       // second message parameter 第二个消息参数
            );

        
        /// <summary>
        /// Selects how EmbeddedMain_Load finds the executable: E_NONE builds the path from the
        /// registry and the load type, and both fixed-path modes use AppExePath.
        /// </summary>
        public enum eMode
        {
            E_NONE,
            E_FIXPATH_MANAGE,
            E_FIXPATH_SHOW
        }
        /// <summary>
        /// LoadType casts ints to this enum without a range check, and values not listed here fall
        /// through to the default MitsubishiPlcEdit.exe path in EmbeddedMain_Load.
        /// </summary>
        public enum eLoadType
        {
            E_SISMENS,
            E_PANASONIC,
            E_MULTISIM,
            E_OML,            
            E_SISMENS_300
        }
        public string m_strDongle = "";
        public string m_strWebRoot = "";
        public string m_strAppExePath = "";
        /// <summary>
        /// With these defaults, a new control resolves the editor from the registry using the
        /// E_MULTISIM path, unless the host changes WorkMode or LoadType before Load.
        /// </summary>
        public eMode m_eWorkMode = eMode.E_NONE;
        public eLoadType m_eLoadType = eLoadType.E_MULTISIM;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Runs the started program; OpenPlcFile and SendPlcIn read its m_AppProcess to find the
        /// target window.
        /// </summary>
        private AppContainer app;

        public EmbeddedMain()
        {
            
            InitializeComponent();
        }

        private void EmbeddedMain_SizeChanged(object sender, EventArgs e)
        {
        }

        // 继承控件，显示
        public void ShowMessage(string strMsg)
        {
            MessageBox.Show(strMsg);
        }

        /// <summary>
        /// Writes the same two constants for every riid and returns S_OK.
        /// </summary>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref int pdwSupportedOptions, ref int pdwEnabledOptions)
        {
            pdwEnabledOptions = 0x00000002; //INTERFACESAFE_FOR_UNTRUSTED_DATA
            pdwSupportedOptions = 0x00000001; //INTERFACESAFE_FOR_UNTRUSTED_CALLER
            return 0; //return S_OK
        }

        /// <summary>
        /// Returns S_OK for any requested options without storing them.
        /// </summary>
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return 0; //return S_OK
        }

        /// <summary>
        /// 加密狗名
        /// </summary>
        public string Dongle
        {
            set { m_strDongle = value; }
            get { return m_strDongle; }
        }

        /// <summary>
        /// 网站Www地址
        /// </summary>
        public string WebRoot
        {
            set { m_strWebRoot = value; }
            get { return m_strWebRoot; }
        }

        /// <summary>
        /// SIM EDIT 软件路径
        /// </summary>
        public string AppExePath
        {
            set { m_strAppExePath = value; }
            get { return m_strAppExePath; }
        }


        /// <summary>
        /// An int for COM callers, mapped to eMode in declaration order (0 E_NONE, 1
        /// E_FIXPATH_MANAGE, 2 E_FIXPATH_SHOW) with no range check.
        /// </summary>
        public int WorkMode
        {
            set { m_eWorkMode = (eMode)value; }
            get { return (int)m_eWorkMode; }
        }

        public int LoadType
        {
            set
            {
                m_eLoadType = (eLoadType)value;
                // Forwards the raw int to the child as well, keeping its Mode in step with the
                // enum stored here.
                app.Mode = value;
            }
            
            get { return (int)m_eLoadType; }
        }
        
        
        
        
        /// <summary>
        /// 打开指定APP程序
        /// </summary>
        public void PreviewAppExe(string strPath)
        {
            // The path is stored first, so it is kept even when it is empty or missing on disk and
            // nothing is started.
            m_strAppExePath = strPath;

            if (m_strAppExePath != "")
            {
                if (File.Exists( m_strAppExePath ))
                {
                    app.AppFilename = m_strAppExePath;
                    app.Start(); 
                }
                else
                {
                    MessageBox.Show("您所选择的文件路径不存在，请重新选择！");
                }
                
            }
           else
            {
                MessageBox.Show("您所选择的路径为空，请重新选择！");
            }
        }

        private void EmbeddedMain_Load(object sender, EventArgs e)
        {
            // Hands this control's window handle to the child before any Start call below.
            app.ParentWnd = this.Handle;
            
            if (m_eWorkMode == eMode.E_NONE)
            {
                // Example: a CommonFilesDir of C:\Program Files\Common Files with E_SISMENS_300
                // gives C:\Program Files\Common Files\DorleNo\Dll\SmsLadderEdit.exe, the same file
                // as E_SISMENS. This branch does not check File.Exists before starting.
                string strCommonPath = ReadRegedit();
                if (m_eLoadType == eLoadType.E_MULTISIM)
                {
                    strCommonPath += "\\DorleNo\\Dll\\MitsubishiPlcEdit.exe";					  
                }
                else if (m_eLoadType == eLoadType.E_PANASONIC)
                {
                    strCommonPath += "\\DorleNo\\Dll\\PanasonicPlcEdit.exe";
                }
                else if (m_eLoadType == eLoadType.E_OML)
                {
                    strCommonPath += "\\DorleNo\\Dll\\OmRonPlcEdit.exe";
                }
                else if (m_eLoadType == eLoadType.E_SISMENS)
                {
                    strCommonPath += "\\DorleNo\\Dll\\SmsLadderEdit.exe";
                }
                else if (m_eLoadType == eLoadType.E_SISMENS_300)
                {
                    strCommonPath += "\\DorleNo\\Dll\\SmsLadderEdit.exe";
                }
                else
                {
                    strCommonPath += "\\DorleNo\\Dll\\MitsubishiPlcEdit.exe";
                }
                app.AppFilename = strCommonPath;
                app.Start();  
            }
            else if (m_eWorkMode == eMode.E_FIXPATH_SHOW) // 路径不能改变
            {
                if (m_strAppExePath != "" )
                {
                    if (File.Exists(m_strAppExePath))
                    {
                        app.AppFilename = m_strAppExePath;
                        app.Start(); 
                    }
                    else
                    {
                        MessageBox.Show("您所选择的文件路径不存在，请重新选择！");
                    }
                    
                }
               else
                {
                    MessageBox.Show("您所选择的路径为空，请重新选择！");
                }
            }
            else if (m_eWorkMode == eMode.E_FIXPATH_MANAGE)// 可以修改路径
            {
                // Unlike E_FIXPATH_SHOW, an empty path is skipped here without a message, and
                // PreviewAppExe can still start a program later.
                if (m_strAppExePath != "")
                {
                    if (File.Exists(m_strAppExePath))
                    {
                        app.AppFilename = m_strAppExePath;
                        app.Start();
                    }
                    else
                    {
                        MessageBox.Show("您所选择的文件路径不存在，请重新选择！");
                    }
                        
                }
               
            }
        }
        /// <summary>
        /// Opens HKLM\Software\Microsoft\Windows\CurrentVersion one subkey at a time and returns
        /// its CommonFilesDir value as text. Each opened subkey is disposed when the method
        /// returns.
        /// </summary>
        public string ReadRegedit()
        {
            RegistryKey registryHKLM = Registry.LocalMachine;
            using RegistryKey software = registryHKLM.OpenSubKey("Software");
            using RegistryKey microsoft = software.OpenSubKey("Microsoft");
            using RegistryKey windows = microsoft.OpenSubKey("Windows");
            using RegistryKey currentversion = windows.OpenSubKey("CurrentVersion");
            return currentversion.GetValue("CommonFilesDir").ToString();
        }
        //打开PLC文件
        public void OpenPlcFile(int addr)
        {
            // addr is read as a pointer to a null-terminated UTF-16 string in this process, the
            // same form that SavePlcFile hands out, and is copied into a managed string.
            IntPtr lpPar = new IntPtr(addr);
            String pChar = Marshal.PtrToStringUni(lpPar);
            COPYDATASTRUCT parc;
            parc.dwData = IntPtr.Zero;
            parc.lpData = pChar;
            // The byte count is measured with Encoding.Default, matching the LPStr marshalling of
            // lpData.
            parc.cbData = Encoding.Default.GetBytes(pChar).Length;
            // SendMessage waits until the target window has handled the message, so the marshalled
            // struct stays valid for the whole call.
            SendMessage(app.m_AppProcess.MainWindowHandle, WM_COPYDATA, 0, ref parc);
        }

        public void SendPlcIn()
        {
            // Sends only the message number, with both parameters set to zero.
            SendMessage(app.m_AppProcess.MainWindowHandle, (uint)WM_REFRES_REGISTOR, 0, 0);
        }

        /// <summary>
        /// Matched messages skip base.DefWndProc; only the default case passes messages on for
        /// normal processing.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Consumed without raising an event; saved content is reported by the WM_COPYDATA
                // case instead.
                case WM_SAVE_PLC:
                break;
                case WM_RUN_PLC:
                {
                    if (this.RunPlc != null)
                    {
                        this.RunPlc();
                    }
                    
                    break;
                }
                case WM_EXIT_RUN:
                {
                    if (this.ExitRunPlc != null)
                    {
                        this.ExitRunPlc();
                    }
                    
                    break;
                }
                case WM_COPYDATA:
                COPYDATASTRUCT object_in;
                // Unmarshals lParam into the struct, which turns the LPStr pointer into a managed
                // string.
                object_in = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));            //获取数据
                // With no subscriber, the data is dropped and no unmanaged memory is allocated.
                if (SavePlcFile != null)
                {
                    String object_ret = object_in.lpData;                                  //提取字符串
                    // Copies the string into unmanaged memory so that a COM handler taking only an
                    // int can read it through the address.
                    IntPtr ptrout=Marshal.StringToHGlobalUni(object_ret);           //字符串内存保持
                    SavePlcFile(ptrout.ToInt32());
                }
                break;

                default:
                base.DefWndProc(ref m);
                break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchoring app on all four sides makes the embedded program's area resize together with
        /// this control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.app = new AppContainer(this.components);
            this.SuspendLayout();
            // 
            // app
            // 
            this.app.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.app.AppFilename = "";
            this.app.Location = new System.Drawing.Point(0, 0);
            this.app.Name = "app";
            this.app.Size = new System.Drawing.Size(373, 266);
            this.app.TabIndex = 0;
            // 
            // EmbeddedMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.app);
            this.Name = "EmbeddedMain";
            this.Size = new System.Drawing.Size(334, 220);
            this.Load += new System.EventHandler(this.EmbeddedMain_Load);
            this.SizeChanged += new System.EventHandler(this.EmbeddedMain_SizeChanged);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 如果允许脚本调用，允许安全访问；如果允许指定其他调用, 不允许安全访问
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
      Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int rather than turning a failure into an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(
            ref Guid riid,
            [MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions,
            [MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(
            ref Guid riid,
            [MarshalAs(UnmanagedType.U4)] int dwOptionSetMask,
            [MarshalAs(UnmanagedType.U4)] int dwEnabledOptions);
    }
}
