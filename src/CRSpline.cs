/*
 * Builds a Catmull-Rom curve through points added in order and samples it with one global
 * parameter t from 0 to 1. AddSplinePoint appends a point and resets the per-segment step.
 * GetInterpolatedSplinePoint turns t into a segment number plus a local parameter, picks four
 * neighbouring points with indices clamped to the list, and blends them through Eq.
 */
using System.Collections; using UnityEngine;

//原生spline

public class V3
{
    public Vector3 d;
    public V3(Vector3 v)
    {
        d = v;
    }
}


public class CRSpline
{

    // 所有的点都会被存储到该数组之中
    public ArrayList vp = new ArrayList();

    // 取点的步长
    private float delta_t;

    public CRSpline()
    {
        delta_t = 0f;
    }

    ////t为[0,1]的浮点数，p1-p4为spline之上的四个点
    private Vector3 Eq(float t, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        //直接返回四点组合
        //固定格式 0.5[...]
        float v1 = 0.5f * (-t3 + 2 * t2 - t);
        float v2 = 0.5f * (3 * t3 - 5 * t2 + 2);
        float v3 = 0.5f * (-3 * t3 + 4 * t2 + t);
        float v4 = 0.5f * (t3 - t2);

        // The four weights always add up to 1. At t=0 they are 0,1,0,0 and at t=1 they are
        // 0,0,1,0, so the curve passes exactly through p2 and p3.
        return p1 * v1 + p2 * v2 + p3 * v3 + p4 * v4;
    }

    ////向spline中添加新的点
    public void AddSplinePoint(Vector3 v)
    {
        vp.Add(new V3(v));
        // N points make N-1 segments, so with 4 points each segment covers a third of t.
        delta_t = 1f / Mathf.Max(1, vp.Count - 1);
    }

    // /获取基于Spline方程的插值点
    public Vector3 GetInterpolatedSplinePoint(float t)
    {
        // /找到当前点的系数，以及p0-p2三点的下标
        // 若为首点和尾点，则相同取
        int p = (int)(t / delta_t);
        // Example with 4 points (delta_t = 1/3) and t = 0.5: p = 1, the indices are 0,1,2,3 and
        // the local parameter is 0.5, so the result lies half-way along the segment from the
        // second to the third point.
        int p0 = p - 1;
        if (p0 < 0) p0 = 0;
        else if (p0 >= vp.Count - 1) p0 = vp.Count - 1;

        int p1 = p;
        if (p1 < 0) p1 = 0;
        else if (p1 >= vp.Count - 1) p1 = vp.Count - 1;

        int p2 = p + 1;
        if (p2 < 0) p2 = 0;
        else if (p2 >= vp.Count - 1) p2 = vp.Count - 1;

        int p3 = p + 2;
        if (p3 < 0) p3 = 0;
        else if (p3 >= vp.Count - 1) p3 = vp.Count - 1;

        //确定子步长
        float lt = (t - delta_t * p) / delta_t;

        //返回  Spline固定式中的结果
        return Eq(lt, (vp[p0] as V3).d, (vp[p1] as V3).d, (vp[p2] as V3).d, (vp[p3] as V3).d);
    }

    public int GetNumPoints()
    {
        return vp.Count;
    }

    //获取第n个Spline点
    public Vector3 GetNthPoint(int n)
    {
        return (vp[n] as V3).d;
    }

}
