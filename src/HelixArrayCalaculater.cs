/*
 * Converts between integer grid coordinates and 1-based positions on a square spiral around the
 * origin. Ring k is the square border at distance k; for k of 1 or more it holds 8k cells and ends
 * at index (2k+1)^2 on the corner (k,k). Each ring starts at (k,k-1), runs down the right side,
 * left along the bottom, up the left side and right along the top. GetIndex goes from a coordinate
 * to its index, and GetCoordinate goes back using the ring number from GetLoopIndex and the offset
 * within the ring.
 */
using UnityEngine;
using System;

public static class HelixArrayCalaculater {

    public static int GetIndex(int x, int y)
    {
        int xp = Math.Abs(x);
        int yp = Math.Abs(y);
        int max = Math.Max(xp, yp);

        int edgeCount = GetEdgeCount(max);

        int loopSum = edgeCount * edgeCount;
        // Corner indices as actually returned: (-k,k) gets loopSum-2k, (-k,-k) gets loopSum-4k and
        // (k,-k) gets loopSum-6k, whatever the variable names say.
        int rightBottomIndex = loopSum - (edgeCount - 1);
        int leftBottomIndex = rightBottomIndex - (edgeCount - 1);
        int leftTopIndex = leftBottomIndex - (edgeCount - 1);

        WorldCoordinate rightTop = new WorldCoordinate(max, max);
        WorldCoordinate leftTop = new WorldCoordinate(-max, max);
        WorldCoordinate leftBottom = new WorldCoordinate(-max, -max);
        WorldCoordinate rightBottom = new WorldCoordinate(max, -max);
        if (xp == yp)
        {
            if (x == 0)
                return 1;

            if (x>0 && y > 0)
            {
                return loopSum;
            }
            else if (x > 0 && y<0)
            {
                return leftTopIndex;
            }
            else if (x < 0 && y < 0)
            {
                return leftBottomIndex;
            }
            else if (x < 0 && y > 0)
            {
                return rightBottomIndex;
            }

        }
        else
        {
            if (xp > yp)
            {
                if (x > 0)
                {
                    // Example: (1,0) has k=1, loopSum 9 and leftTopIndex 3, giving 3-(0+1)=2.
                    return leftTopIndex - (y - rightBottom.Y);
                }
                else
                {
                    return rightBottomIndex - (leftTop.Y - y);
                }
            }
            else
            {
                if (y > 0)
                {
                    return loopSum - (rightTop.X - x);
                }
                else
                {
                    return leftBottomIndex - (x - leftBottom.X) ;
                }
            }
        }


        throw new IndexOutOfRangeException("should not go here.");
    }

    public static WorldCoordinate GetCoordinate(int index)
    {

        WorldCoordinate res = new WorldCoordinate();


        int loopIndex = GetLoopIndex(index);
        if (loopIndex == 0)
            return res;
        return GetResult(index, loopIndex);
    }

    public static int GetLoopIndex(int index)
    {
        // Example: index 2 gives (1.414-1)/2, rounded up to 1; index 9 gives exactly 1; index 10
        // gives about 1.08, which rounds up to 2.
        float loop=(Mathf.Sqrt(index) - 1) / 2;
        
        return Mathf.CeilToInt(loop);
    }

    public static int GetLoopSum(int loopIndex)
    {
        return (2 * loopIndex + 1)*(2 * loopIndex + 1);
    }
    public static int GetEdgeCount(int loopIndex)
    {
        return 2 * loopIndex + 1;
    }

    public static int GetLoopCount(int loopIndex)
    {
        if (loopIndex == 0)
            return 1;
        // (2x+1)^2 - (2x-1)^2
        return loopIndex * 8;
    }


    static WorldCoordinate GetResult(int index,int loopIndex)
    {
        WorldCoordinate res = new WorldCoordinate();
        
        int currLoopSum = GetLoopSum(loopIndex-1);
        int result = index - currLoopSum;
        int currLoopCount = GetLoopCount(loopIndex);

        if (currLoopCount <= 0)
            return new WorldCoordinate();;
        // pos picks the side from the position within the ring, and case 4 catches only the ring's
        // last index. Example: index 2 gives result 1, ring count 8, pos 0 and offset 1, so (1,0);
        // index 9 gives result 8, pos 4 and offset 0, so (1,1).
        int pos = (result * 4 / currLoopCount);
        int offsetCnt = (int)(currLoopCount*0.25f);
        int offset = result % offsetCnt;
        switch (pos)
        {
            case 0:
            case 4:
                res.X = loopIndex;
                res.Y = loopIndex - offset;
                break;
            case 1:
                res.X = loopIndex-offset;
                res.Y = -loopIndex;
                break;
            case 2:
                res.X = -loopIndex;
                res.Y = -loopIndex + offset;
                break; 
            case 3:
                res.X = -loopIndex + offset;
                res.Y = loopIndex;
                break;
            default:
                break;
        }
        return res;
    }

}
