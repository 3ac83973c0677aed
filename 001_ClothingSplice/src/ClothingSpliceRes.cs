using System.Drawing;
using System.Resources;

namespace ClothingSplice
{
    /// <summary>
    /// 下载中占位图与橡皮擦光标
    /// </summary>
    internal class ClothingSpliceRes
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ClothingSplice.ClothingSpliceRes", typeof(ClothingSpliceRes).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap Downloading
        {
            get { return (Bitmap)ResourceManager.GetObject("Downloading"); }
        }

        internal static Bitmap Erase
        {
            get { return (Bitmap)ResourceManager.GetObject("Erase"); }
        }
    }
}
