/*
 * Declares the standard COM IObjectSafety interface under its usual GUID, so a class can report
 * and accept safety options for a given interface id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace ClothingSplice
{
    [ComImport]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig makes both methods return the raw HRESULT as an int instead of throwing on
        /// failure codes.
        /// </summary>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid,
              [MarshalAs(UnmanagedType.U4)]
    ref int pdwSupportedOptions,
              [MarshalAs(UnmanagedType.U4)]
    ref int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid,
              [MarshalAs(UnmanagedType.U4)]
    int dwOptionSetMask,
              [MarshalAs(UnmanagedType.U4)]
    int dwEnabledOptions);
    }

}
