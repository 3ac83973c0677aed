/*
 * Declares the dispatch event interface that EmbeddedMain exposes through ComSourceInterfaces;
 * each DispId identifies an event for COM hosts.
 */
using System;
using System.Runtime.InteropServices;

namespace EmbeddedExe
{
    /// <summary>
    /// 事件接口类 实现VB和VC事件调用问题
    /// </summary>
    [ComVisible(true)]
    [Guid("02C7686B-A2CA-4300-9635-57DE69C12EC8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IEventInvoke
    {
        [DispId(1)]
        void SavePlcFile(int addr);

        [DispId(2)]
        void RunPlc();

        [DispId(3)]
        void ExitRunPlc();
    }
}
