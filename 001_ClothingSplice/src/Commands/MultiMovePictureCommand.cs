/*
 * Records a group move of layer pictures so it can be undone and redone. The constructor snapshots
 * each picture's top-left corner from LpRect, and SetDisXandY accumulates the total drag offset.
 * Redo places every picture at its snapshot plus that offset, and Undo puts each one back at its
 * snapshot, both through LayerPicture.RecountAreaPts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ClothingSplice.Commands
{
    class MultiMovePictureCommand : Command
    {
        private List<LayerPicture> m_movePicList;
        private List<System.Drawing.Point> m_startPosList;
        private int m_nDisX = 0;
        private int m_nDisY = 0;

        public MultiMovePictureCommand(List<LayerPicture> movePicList)
        {
            m_movePicList = movePicList;
            // Start positions line up by index with m_movePicList, which is held by reference
            // rather than copied.
            m_startPosList = new List<System.Drawing.Point>
                (m_movePicList.Count);
            for (int i = 0; i < m_movePicList.Count; i++)
            {
                LayerPicture picLp = m_movePicList[i];
                Point pt = new Point(picLp.LpRect.X, picLp.LpRect.Y);
                m_startPosList.Add(pt);
            }
        }

        public override void Redo()
        {
            for (int i = 0; i < m_movePicList.Count && i < m_startPosList.Count; i++)
            {
                LayerPicture picLp = m_movePicList[i];                
                //重新计算区域（起始位置加上累计的偏移）
                picLp.RecountAreaPts(
                    m_startPosList[i].X + m_nDisX, m_startPosList[i].Y + m_nDisY);
            }
        }

        public override void Undo()
        {
            // Undo does nothing if the two lists differ in length, while Redo walks only their
            // common prefix.
            if (m_movePicList.Count == m_startPosList.Count)
            {
                for (int i = 0; i < m_movePicList.Count; i++)
                {
                    LayerPicture picLp = m_movePicList[i];                    
                    Point pt = m_startPosList[i];
                    //重新计算区域
                    picLp.RecountAreaPts(pt.X, pt.Y);
                }
            }
        }

        /// <summary>
        /// Adds one drag step to the offset from the start positions, which Redo applies.
        /// </summary>
        public void SetDisXandY(int nDisX, int nDisY)
        {
            // Example: steps (3,-2) then (5,1) give an offset of (8,-1), so Redo moves a picture
            // recorded at (10,20) to (18,19).
            m_nDisX += nDisX;
            m_nDisY += nDisY;
        }
    }
}
