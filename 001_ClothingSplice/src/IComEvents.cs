/*
 * Dispatch-only COM-visible interface with a single method, SaveGraphicsData at dispatch id 1,
 * taking a string.
 */
using System;
using System.Runtime.InteropServices;

namespace ClothingSplice
{
    [Guid("FA549C8B-35EB-4653-B7F0-CF742CE97D8A"),
InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
ComVisible(true)]
    public interface IComEvents
    {
        [DispId(1)]
        void SaveGraphicsData(string strSaveGraphicsData);
    }
}
