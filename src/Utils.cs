using UnityEngine;

public static class Utils
{
    public static float GraphLerp(float x1, float x2, float y1, float y2, float x)
    {
        if (x2 == x1)
        {
            return y1;
        }
        return y1 + (x - x1) / (x2 - x1) * (y2 - y1);
    }
}
