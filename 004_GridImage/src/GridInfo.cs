/*
 * Models a rectangle that can be split into a nested grid of child rectangles, forming a tree
 * whose children are held as rows of cells. InstrtGrid splits a cell, and Resize re-lays out a
 * whole subtree to new bounds. DrawGrap paints only the leaf cells, and Pick finds the leaf under
 * a point. The tree is serialized through DataContract. ParentGridInfo is not a data member, so
 * after deserialization RepairParent must be called on the root to restore the parent links that
 * DelGrid uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.Serialization;

namespace GridImage
{
    [DataContract]
    public class GridInfo
    {        
        private int m_posX = 0;
        private int m_posY = 0;

        private int m_width = 0;
        private int m_height = 0;

        private string m_context = "";

        /// <summary>
        /// Outer list is rows, inner lists are the cells of each row; null marks a leaf cell.
        /// </summary>
        private List<List<GridInfo>> m_lsGridInfo = null;
        private GridInfo m_parentGridInfo = null;

        [DataMember(Order = 0, IsRequired = true)]
        public int PosX { get { return m_posX; } set { m_posX = value; } }

        [DataMember(Order = 1, IsRequired = true)]
        public int PosY { get { return m_posY; } set { m_posY = value; } }

        [DataMember(Order = 2, IsRequired = true)]
        public int Width { get { return m_width; } set { m_width = value; } }

        [DataMember(Order = 3, IsRequired = true)]
        public int Height { get { return m_height; } set { m_height = value; } }

        [DataMember(Order = 4, IsRequired = true)]
        public string Context { get { return m_context; } set { m_context = value; } }

        [DataMember(Order = 5, IsRequired = true)]
        public List<List<GridInfo>> LsGridInfo { get { return m_lsGridInfo; } set { m_lsGridInfo = value; } }

        /// <summary>
        /// Not a DataMember, so it is lost when serialized and must be rebuilt by RepairParent.
        /// </summary>
        public GridInfo ParentGridInfo { get { return m_parentGridInfo; } set { m_parentGridInfo = value; } }

        public GridInfo(int iX, int iY, int iWid, int iHei, string strContext, GridInfo parent = null)
        {
            m_posX = iX;
            m_posY = iY;

            m_width = iWid;
            m_height = iHei;

            m_context = strContext;

            m_parentGridInfo = parent;
        }

        /// <summary>
        /// Replaces any existing children with iLine rows of iRow new leaf cells, each parented to
        /// this one. Integer division leaves a remainder that the last column and last row absorb:
        /// a width of 100 split into 3 gives 33, 33 and 34. A zero count throws
        /// DivideByZeroException.
        /// </summary>
        public void InstrtGrid(int iLine, int iRow)
        {           
            int iWid = m_width / iRow;
            int iHei = m_height / iLine;
            
            if (m_lsGridInfo != null)
            {
                m_lsGridInfo.Clear();
            }
            m_lsGridInfo = new List<List<GridInfo>>();

            for (int i = 0; i < iLine; i++)
            {
                m_lsGridInfo.Add(new List<GridInfo>());
                for (int j = 0; j < iRow; j++)
                {
                    int iRealWidth = 0;
                    int iRealHeight = 0;
                    if (j == iRow - 1)
                    {
                        iRealWidth = m_width - j * iWid;
                    }
                    else
                    {
                        iRealWidth = iWid;
                    }

                    if (i == iLine - 1)
                    {
                        iRealHeight = m_height - i * iHei;
                    }
                    else
                    {
                        iRealHeight = iHei;
                    }
                    // Origins use the uniform step j * iWid, so only the last cell's size differs,
                    // never its position.
                    m_lsGridInfo[i].Add(new GridInfo(m_posX + j * iWid, m_posY + i * iHei , iRealWidth, iRealHeight, Common.INITSTRING, this));                    
                }
            }
        }

        /// <summary>
        /// Drops the whole child grid of this cell's parent, including this cell and its siblings,
        /// turning the parent back into a leaf; on a root cell it does nothing.
        /// </summary>
        public void DelGrid()
        {
            if (m_parentGridInfo != null)
            {
                m_parentGridInfo.m_lsGridInfo.Clear();
                m_parentGridInfo.m_lsGridInfo = null;
            }
        }

        /// <summary>
        /// Recurses to leaves only: each leaf draws its outline and lays out its Context text
        /// inside its rectangle, while a split cell draws nothing of its own.
        /// </summary>
        public void DrawGrap(Graphics gp, Pen pen, Brush brush, Font font)
        {
            if (m_lsGridInfo == null)
            {
                gp.DrawRectangle(pen, new Rectangle(m_posX, m_posY, m_width, m_height));
                gp.DrawString(m_context, font, brush, new RectangleF(m_posX, m_posY, m_width, m_height));
            }
            else
            {
                for (int i = 0; i < m_lsGridInfo.Count; i++)
                {
                    for (int j = 0; j < m_lsGridInfo[i].Count; j++)
                    {
                        m_lsGridInfo[i][j].DrawGrap(gp, pen, brush, font);
                    }
                }
            }
        }

        /// <summary>
        /// Sets gif to the leaf under pt and returns true. Outside this cell, gif becomes null and
        /// false is returned. An explicit stack replaces recursion: a containing child is either
        /// returned as a leaf or has its own grid pushed for the next pass. If pt is inside but no
        /// leaf contains it, false is returned and gif is left unchanged.
        /// </summary>
        public bool Pick(Point pt,ref GridInfo gif)
        {
            if (BeInRect(this,pt))
            {
                if (m_lsGridInfo == null)
                {
                    gif = this;
                    return true;
                }
                else
                {                    
                    Stack<List<List<GridInfo>>> lsLsLsGridInfoStack = new Stack<List<List<GridInfo>>>();                    
                    lsLsLsGridInfoStack.Push(m_lsGridInfo);
                    while (lsLsLsGridInfoStack.Count > 0)
                    {
                        List<List<GridInfo>> lsLsGridInfo = lsLsLsGridInfoStack.Pop();
                        for (int i = 0; i < lsLsGridInfo.Count; i++)
                        {
                            for (int j = 0; j < lsLsGridInfo[i].Count; j++)
                            {
                                if (BeInRect(lsLsGridInfo[i][j],pt))
                                {
                                    if (lsLsGridInfo[i][j].m_lsGridInfo == null)
                                    {
                                        gif = lsLsGridInfo[i][j];
                                        return true;
                                    }
                                    else
                                    {
                                        lsLsLsGridInfoStack.Push(lsLsGridInfo[i][j].m_lsGridInfo);
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
            else
            {
                gif = null;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Half-open test: left and top edges count as inside, right and bottom edges do not, so a
        /// point on a shared border belongs to one cell only. A cell at X 0 with width 33 contains
        /// X 32 but not X 33.
        /// </summary>
        bool BeInRect(GridInfo gif, Point pt)
        {
            if (!(pt.X < gif.m_posX || pt.X >= gif.m_posX + gif.m_width || pt.Y < gif.m_posY || pt.Y >= gif.m_posY + gif.m_height))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves this cell to new bounds and recursively re-lays out its children with the same
        /// remainder rule as InstrtGrid, keeping the row and column counts.
        /// </summary>
        public void Resize(int iX, int iY, int iGridWidth, int iGridHeight)
        {
            m_posX = iX;
            m_posY = iY;

            m_width = iGridWidth;
            m_height = iGridHeight;

            // A leaf only needs its own bounds. Skipping an empty outer list also keeps a zero
            // Count from becoming a divisor.
            if (m_lsGridInfo == null || m_lsGridInfo.Count < 1)
            {
                return;
            }
            // The column step comes from the first row's count and is applied to every row.
            int iWid = m_width / m_lsGridInfo[0].Count;
            int iHei = m_height / m_lsGridInfo.Count;

            for (int i = 0; i < m_lsGridInfo.Count; i++)
            {
                for (int j = 0; j < m_lsGridInfo[i].Count; j++)
                {
                    int iRealWidth = 0;
                    int iRealHeight = 0;
                    if (j == m_lsGridInfo[i].Count - 1)
                    {
                        iRealWidth = m_width - j * iWid;
                    }
                    else
                    {
                        iRealWidth = iWid;
                    }

                    if (i == m_lsGridInfo.Count - 1)
                    {
                        iRealHeight = m_height - i * iHei;
                    }
                    else
                    {
                        iRealHeight = iHei;
                    }
                    m_lsGridInfo[i][j].Resize(m_posX + j * iWid, m_posY + i * iHei, iRealWidth, iRealHeight);                    
                }
            }
        }

        /// <summary>
        /// Walks the subtree depth first and sets each child's ParentGridInfo to the cell holding
        /// it. Call it on the root after deserialization, because parent links are not serialized.
        /// </summary>
        public void RepairParent()
        {
            if (m_lsGridInfo == null || m_lsGridInfo.Count < 1)
            {
                return;
            }
            for (int i = 0; i < m_lsGridInfo.Count; i++)
            {
                for (int j = 0; j < m_lsGridInfo[i].Count; j++)
                {
                    m_lsGridInfo[i][j].ParentGridInfo = this;
                    if (m_lsGridInfo[i][j].m_lsGridInfo != null)
                    {
                        m_lsGridInfo[i][j].RepairParent();                        
                     }
                }
            }
        }
    }
}
