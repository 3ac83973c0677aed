namespace ClothingThemeEditor
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM事件回调接口
    /// </summary>
    [ComVisible(true), Guid("FA549C8B-35EB-4653-B7F0-CF742CE97D8A"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)] 
    public interface IComEvents
    {
        /// <summary>
        /// 更新服装编辑器数据到后台数据库，网页调用
        /// </summary>
        /// <param name="strEditorSqlData">服装编辑器数据</param>
        [DispId(1)]
        void UpdateSqlData(string strEditorSqlData);

        /// <summary>
        /// 提交学生的考试试卷到后台数据库，网页调用
        /// </summary>
        /// <param name="strAnswerResultData">学生的考试试卷</param>
        [DispId(2)]
        void AnswerResultData(String strAnswerResultData);
    }
}
