/*
 * Enumerations for grid state, mouse button state and which region a point falls in; the comments
 * on members give their meaning.
 */
namespace GridImage
{
    public enum GridState
    {
        //正常
        Normal,
        //列选择中
        ColumnSelecting,
        //列大小改变中
        ColumnResizing,
        //编辑中
        Editing,
        //选择中
        Selecting,
    }

    public enum MouseSate
    {
        //正常
        Normal,
        //鼠标右键按下时
        RightDownNormal,
        RightDownDouble,
        //鼠标左键按下时
        LeftDownNormal,
        //鼠标左键按下时移动时
        LeftDownDouble,
        //处于两行或者列交界处
        VerSide,
    }

    public enum GridRegion
    {
        /// <summary>
        /// Numbering starts at 1, so default(GridRegion), which is 0, matches no named member.
        /// </summary>
        Cells = 1,
        ColumnHeader = 2,
        NonClientArea = 3,
        NoWhere = 4,
    }
}
