using System.Collections.Generic;
using System.Drawing;

namespace ClothingSplice
{
    /// <summary>
    /// 按图层序号NLayer从底到顶排序（图层列表可以是List&lt;object&gt;或List&lt;LayerPicture&gt;）
    /// </summary>
    public class ICompareLayer : IComparer<object>
    {
        public int Compare(object x, object y)
        {
            return ((LayerPicture)x).NLayer.CompareTo(((LayerPicture)y).NLayer);
        }
    }

    /// <summary>
    /// 按横坐标排序
    /// </summary>
    public class ICompareX : IComparer<Point>
    {
        public int Compare(Point x, Point y)
        {
            return x.X.CompareTo(y.X);
        }
    }

    /// <summary>
    /// 按纵坐标排序
    /// </summary>
    public class ICompareY : IComparer<Point>
    {
        public int Compare(Point x, Point y)
        {
            return x.Y.CompareTo(y.Y);
        }
    }
}
