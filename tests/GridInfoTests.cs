/*
 * Checks the cell tree of GridInfo. It covers splitting a cell into rows and columns, picking the
 * deepest cell under a point, re-spreading children on resize, removing a split, and restoring
 * parent links after a JSON round trip. LsGridInfo is read as a list of rows, each a list of
 * cells.
 */
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Json;
using GridImage;
using Xunit;

namespace Tests
{
    public class GridInfoTests
    {
        [Fact]
        public void InstrtGrid_LastRowAndColumnTakeTheRemainder()
        {
            // A 100 by 50 cell at (10, 20) is split 3 by 3. 100/3 gives 33 per column, and the
            // last column takes 100-66=34. 50/3 gives 16 per row, and the last row takes 50-32=18.
            // So the corner cell sits at 10+33+33=76 and 20+16+16=52.
            GridInfo root = new GridInfo(10, 20, 100, 50, "r");
            root.InstrtGrid(3, 3);

            Assert.Equal(3, root.LsGridInfo.Count);
            Assert.Equal(new[] { 33, 33, 34 }, root.LsGridInfo[0].ConvertAll(g => g.Width));
            Assert.Equal(new[] { 16, 16, 18 }, root.LsGridInfo.ConvertAll(r => r[0].Height));
            Assert.Equal(76, root.LsGridInfo[2][2].PosX);
            Assert.Equal(52, root.LsGridInfo[2][2].PosY);
            Assert.Same(root, root.LsGridInfo[1][1].ParentGridInfo);
        }

        [Fact]
        public void Pick_FindsTheDeepestLeaf_AndOutsideSetsNull()
        {
            GridInfo root = new GridInfo(0, 0, 100, 100, "r");
            root.InstrtGrid(2, 2);
            // Only the bottom-left 50 by 50 cell is split again, into 25 by 25 cells. The point
            // (30, 80) therefore lands in its bottom-right child, which spans 25..50 and 75..100.
            root.LsGridInfo[1][0].InstrtGrid(2, 2);

            GridInfo gif = null;
            Assert.True(root.Pick(new Point(30, 80), ref gif));
            Assert.Same(root.LsGridInfo[1][0].LsGridInfo[1][1], gif);

            // the right and bottom edges belong to the next cell
            Assert.True(root.Pick(new Point(50, 50), ref gif));
            Assert.Same(root.LsGridInfo[1][1], gif);

            // x=100 is one past the root's right edge, so Pick returns false and also overwrites
            // the ref argument with null.
            Assert.False(root.Pick(new Point(100, 10), ref gif));
            Assert.Null(gif);
        }

        [Fact]
        public void Resize_ReSpreadsTheChildren()
        {
            GridInfo root = new GridInfo(0, 0, 100, 100, "r");
            root.InstrtGrid(2, 2);
            root.LsGridInfo[0][1].InstrtGrid(1, 2);

            // Width 201 splits into 100 and 101, and height 99 into 49 and 50, so the top-right
            // cell starts at 5+100=105. Its own 1 by 2 split of 101 gives 50 and 51, and the
            // second of those starts at 105+50=155.
            root.Resize(5, 5, 201, 99);

            GridInfo topRight = root.LsGridInfo[0][1];
            Assert.Equal(new[] { 105, 5, 101, 49 }, new[] { topRight.PosX, topRight.PosY, topRight.Width, topRight.Height });
            Assert.Equal(50, root.LsGridInfo[1][0].Height);
            Assert.Equal(155, topRight.LsGridInfo[0][1].PosX);
            Assert.Equal(51, topRight.LsGridInfo[0][1].Width);
        }

        [Fact]
        public void DelGrid_TurnsTheParentBackIntoALeaf_AndDoesNothingOnTheRoot()
        {
            GridInfo root = new GridInfo(0, 0, 100, 100, "r");
            root.InstrtGrid(2, 2);
            root.LsGridInfo[0][0].InstrtGrid(2, 2);

            // Called on a child, DelGrid drops the whole split of its parent, not just that one
            // cell. On the root, which has no parent, nothing changes.
            root.LsGridInfo[0][0].LsGridInfo[1][1].DelGrid();
            Assert.Null(root.LsGridInfo[0][0].LsGridInfo);

            root.DelGrid();
            Assert.Equal(2, root.LsGridInfo.Count);
        }

        [Fact]
        public void JsonRoundTrip_ThenRepairParent_RestoresTheLinks()
        {
            GridInfo root = new GridInfo(0, 0, 90, 60, "root");
            root.InstrtGrid(1, 3);
            root.LsGridInfo[0][2].InstrtGrid(2, 1);
            root.LsGridInfo[0][2].LsGridInfo[1][0].Context = "leaf";

            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(GridInfo));
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, root);
            ms.Position = 0;
            GridInfo back = (GridInfo)ser.ReadObject(ms);

            GridInfo leaf = back.LsGridInfo[0][2].LsGridInfo[1][0];
            Assert.Equal("leaf", leaf.Context);
            // Parent links do not survive the JSON round trip and stay null until RepairParent
            // walks the tree.
            Assert.Null(leaf.ParentGridInfo);

            back.RepairParent();
            Assert.Same(back.LsGridInfo[0][2], leaf.ParentGridInfo);
            Assert.Same(back, leaf.ParentGridInfo.ParentGridInfo);
            GridInfo picked = null;
            Assert.True(back.Pick(new Point(70, 50), ref picked));
            Assert.Same(leaf, picked);
        }
    }
}
