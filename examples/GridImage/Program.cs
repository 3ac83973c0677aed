/*
 * Takes a GridInfo through each of its operations in one run, printing what each step gives. It
 * splits a 300x200 root, splits one of its cells again, picks the cell under a point, resizes the
 * root, draws the grid into a PNG, and serializes it to JSON and back. The child reference is kept
 * across Resize, so the printout shows what Resize did to that cell. The JSON copy's parent links
 * are checked before and after RepairParent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Json;
using GridImage;

namespace GridImageExample
{
    /// <summary>
    /// The library's example: builds a grid, splits, picks, resizes, draws it into the PNG named on
    /// the command line, and round-trips it through JSON.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // A relative name resolves against the current directory, which is why the final
            // message prints it through GetFullPath.
            string strPng = args.Length > 0 ? args[0] : "grid.png";

            GridInfo root = new GridInfo(0, 0, 300, 200, "root");
            root.InstrtGrid(2, 3);
            Console.WriteLine("InstrtGrid(2, 3): {0} rows of {1}, last cell {2}x{3}", root.LsGridInfo.Count, root.LsGridInfo[0].Count, root.LsGridInfo[1][2].Width, root.LsGridInfo[1][2].Height);

            GridInfo child = root.LsGridInfo[0][1];
            child.InstrtGrid(2, 2);
            child.LsGridInfo[1][1].Context = "picked";
            Console.WriteLine("child at ({0},{1}) split 2x2", child.PosX, child.PosY);

            GridInfo picked = null;
            // Pick returns whether a cell was found and hands that cell back through the ref
            // argument.
            bool bFound = root.Pick(new Point(160, 80), ref picked);
            Console.WriteLine("Pick(160, 80): {0} -> {1} at ({2},{3}) {4}x{5}", bFound, picked.Context, picked.PosX, picked.PosY, picked.Width, picked.Height);

            // Only the root is resized; the child's printed bounds show what Resize passed down to
            // cells below the root.
            root.Resize(0, 0, 400, 300);
            Console.WriteLine("Resize(400, 300): child now at ({0},{1}) {2}x{3}", child.PosX, child.PosY, child.Width, child.Height);

            // The bitmap is one pixel larger than the grid each way, so pixels at x = Width and y
            // = Height still fit; after the resize to 400x300 that gives 401x301.
            using (Bitmap bmp = new Bitmap(root.Width + 1, root.Height + 1))
            using (Graphics gp = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10))
            {
                gp.Clear(Color.White);
                root.DrawGrap(gp, Pens.Black, Brushes.Blue, font);
                bmp.Save(strPng, System.Drawing.Imaging.ImageFormat.Png);
            }
            Console.WriteLine("DrawGrap: wrote {0}", Path.GetFullPath(strPng));

            // One serializer instance writes and reads, so both directions use the same GridInfo
            // contract.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(GridInfo));
            string strJson;
            using (MemoryStream ms = new MemoryStream())
            {
                ser.WriteObject(ms, root);
                // The JSON serializer writes UTF-8 by default, so decoding with UTF8 gives the
                // text that is printed and later parsed back.
                strJson = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            Console.WriteLine("JSON: {0}", strJson);

            GridInfo back;
            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strJson)))
            {
                back = (GridInfo)ser.ReadObject(ms);
            }
            Console.WriteLine("read back: parent link of [0][1] before RepairParent: {0}", back.LsGridInfo[0][1].ParentGridInfo == null ? "null" : "set");
            // The comparison that follows expects [0][1] to point at the deserialized root, so
            // RepairParent has to run first.
            back.RepairParent();
            Console.WriteLine("after RepairParent: {0}", back.LsGridInfo[0][1].ParentGridInfo == back ? "root" : "wrong");
            return 0;
        }
    }
}
