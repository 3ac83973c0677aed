using System;
using System.Runtime.InteropServices;

namespace ActiveXSafety
{
    /// <summary>
    /// 实现IObjectSafety接口，指明此ActiveX的方法安全可调用，
    /// 这样网页就可以直接调用此ActiveX中的方法，客户端也不会弹出安全提示。
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig stops a failing HRESULT from becoming an exception; the int return is the
        /// HRESULT the caller reads.
        /// </summary>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions, [MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);

        /// <summary>
        /// The Guid and member order must match the COM interface definition, because calls go
        /// through the vtable by position.
        /// </summary>
        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)] int dwOptionSetMask, [MarshalAs(UnmanagedType.U4)] int dwEnabledOptions);
    }
}
