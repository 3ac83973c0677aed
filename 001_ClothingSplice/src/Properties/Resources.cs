using System.Drawing;
using System.Resources;

namespace ClothingSplice.Properties
{
    /// <summary>
    /// 强类型资源类：工具栏图片与光标
    /// </summary>
    internal class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ClothingSplice.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap DataContainer_MoveFirstHS
        {
            get { return (Bitmap)ResourceManager.GetObject("DataContainer_MoveFirstHS"); }
        }

        internal static Bitmap DataContainer_MoveLastHS
        {
            get { return (Bitmap)ResourceManager.GetObject("DataContainer_MoveLastHS"); }
        }

        internal static Bitmap DataContainer_MoveNextHS
        {
            get { return (Bitmap)ResourceManager.GetObject("DataContainer_MoveNextHS"); }
        }

        internal static Bitmap DataContainer_MovePreviousHS
        {
            get { return (Bitmap)ResourceManager.GetObject("DataContainer_MovePreviousHS"); }
        }

        internal static Bitmap 删除
        {
            get { return (Bitmap)ResourceManager.GetObject("删除"); }
        }

        internal static Bitmap 垂直翻转
        {
            get { return (Bitmap)ResourceManager.GetObject("垂直翻转"); }
        }

        internal static Bitmap 撤销
        {
            get { return (Bitmap)ResourceManager.GetObject("撤销"); }
        }

        internal static Bitmap 曲线
        {
            get { return (Bitmap)ResourceManager.GetObject("曲线"); }
        }

        internal static Bitmap 橡皮擦
        {
            get { return (Bitmap)ResourceManager.GetObject("橡皮擦"); }
        }

        internal static Bitmap 水平翻转
        {
            get { return (Bitmap)ResourceManager.GetObject("水平翻转"); }
        }

        internal static Bitmap 油漆桶
        {
            get { return (Bitmap)ResourceManager.GetObject("油漆桶"); }
        }

        internal static Bitmap 直线
        {
            get { return (Bitmap)ResourceManager.GetObject("直线"); }
        }

        internal static Bitmap 自绘图形
        {
            get { return (Bitmap)ResourceManager.GetObject("自绘图形"); }
        }

        internal static Bitmap 虚线
        {
            get { return (Bitmap)ResourceManager.GetObject("虚线"); }
        }

        internal static Bitmap 重做
        {
            get { return (Bitmap)ResourceManager.GetObject("重做"); }
        }
    }
}
