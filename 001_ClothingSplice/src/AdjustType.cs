/*
 * Names the target of an adjustment: None, the nine positions that match AdjustAreaPts, Scale, and
 * four EP corner positions.
 */
namespace ClothingSplice
{
    public enum AdjustType
    {
        None,
        LeftTop,
        TopCenter,
        RightTop,
        Left,
        Right,
        LeftBottom,
        BottomCenter,
        RightBottom,
        Rotate,
        Scale,
        EPLeftTop,      // Extended Pic
        EPRightTop,
       EPLeftBottom,
        EPRightBottom,
    };
}
