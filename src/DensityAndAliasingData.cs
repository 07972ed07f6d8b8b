/*
 * Holds one immutable sample of vertex density, aliasing width and pixel-per-world-unit. Its
 * ordering by pixel-per-world-unit is what the chooser's sort relies on.
 */
using rails;
using System;
using UnityEngine;

public class DensityAndAliasingData : IComparable<DensityAndAliasingData>
{
    private int vertexDensity;
    private float aliasingWidth;
    private float pixelPerWorldUnit;

    public DensityAndAliasingData(int vertexDensity, float aliasingWidth, float pixelPerWorldUnit)
    {
        this.vertexDensity = vertexDensity;
        this.aliasingWidth = aliasingWidth;
        // Rounded on entry, so equality tests against rounded lookup values can match exactly.
        this.pixelPerWorldUnit = MathHelper.roundToFourDecimals(pixelPerWorldUnit);
    }


	public int VertexDensity
    {
        get { return vertexDensity; }
    }

    public float AliasingWidth
    {
        get { return aliasingWidth; }
    }

    public float PixelPerWorldUnit
    {
        get { return pixelPerWorldUnit; }
    }

    /// <summary>
    /// Orders by pixel-per-world-unit only and returns -1, 0 or 1; two points with the same key but
    /// different density compare equal.
    /// </summary>
    public int CompareTo(DensityAndAliasingData other)
    {
        float diff = pixelPerWorldUnit - other.pixelPerWorldUnit;
        if (diff < 0)
        {
            return -1;
        }else if(diff == 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

}
