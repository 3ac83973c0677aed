// Stand-in for the Office core types (Microsoft.Office.Core) that the parts use.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2,
    }

    public enum MsoAutoShapeType
    {
        msoShapeRectangle = 1,
    }
}
