/*
 * Maps a time value to an output by finding the first pair of consecutive points whose x range
 * contains it and handing that segment to Utils.GraphLerp. If a spline has been set, that result
 * is used as the spline parameter, and the x of the sampled point is returned instead.
 */
using System.Collections; using UnityEngine;

/// <summary>
/// 插值形成的线性图
/// </summary>

//程序坐标形状
class V2
{
    public float x;
    public float y;
    public V2(float _x, float _y)
    {
        x = _x;
        y = _y;
    }
};


class EnvelopeGraph
{

    //点列表
    private ArrayList mItems = new ArrayList();

    //插值表
    private CRSpline mSpline;

    //添加点
    public void AddItem(Vector2 item)
    {
        mItems.Add(new V2(item.x, item.y));
    }

    //使用插值方法
    public void SetSpline(CRSpline spline)
    {
        mSpline = spline;
    }

    //获取time所在时点的值
    public float GetValue(float time)
    {
        for (int i = 0; i < mItems.Count - 1; i++)
        {
            //前一个点s，后一个点e
            V2 start = mItems[i] as V2;
            V2 end = mItems[(i + 1)] as V2;


            // A time equal to a shared endpoint is handled by the earlier segment, because the
            // search stops at the first match.
            if ((time >= start.x) && (time <= end.x))
            {
                float res = Utils.GraphLerp(start.x, end.x, start.y,
                    end.y, time);
                if (mSpline != null)
                {
                    res = mSpline.GetInterpolatedSplinePoint(res).x;

                }

                return res;
            }
        }
        // Reached when time lies outside every segment or when fewer than two points exist.
        return 0f;
    }
}
