/*
 * Option bits for IObjectSafety; OR them, giving 3, to claim both.
 */
namespace WordEditor
{
    /// <summary>
    /// IObjectSafety的选项：可被不受信任的调用者调用，可使用不受信任的数据初始化
    /// </summary>
    public enum CONST_OBJECTSAFETYCS
    {
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
        INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
    }
}
