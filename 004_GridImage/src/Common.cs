/*
 * Shared static defaults; INITSTRING is the starting text of each cell InstrtGrid creates.
 */
namespace GridImage
{
    class Common
    {
        public static string INITSTRING = "";
        public static int SIDE = 1;
    }
}
