using System.Runtime.InteropServices;

namespace PPTEditor
{
    /// <summary>
    /// COM事件回调接口
    /// </summary>
    [ComVisible(true), Guid("6D5B0E2A-8F4C-4B1E-9C77-3A1F2B6E5D40"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IComEvents
    {
        /// <summary>
        /// PPT已释放，网页调用
        /// </summary>
        [DispId(1)]
        void OnPPTDisposed();
    }
}
