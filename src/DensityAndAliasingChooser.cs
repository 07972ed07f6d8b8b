/*
 * Picks a vertex density and aliasing width for a pixels-per-world-unit value from a table of
 * sample points held by each chooser. Points are appended unsorted, and the list is sorted by
 * pixel-per-world-unit on the first lookup after any addition. A lookup returns an exact match, or
 * clamps to the first or last point when the value lies outside the table. Otherwise it builds a
 * linearly interpolated point between the two neighbours and adds it to the table. The latest
 * result is kept as a one-entry cache. Fixed tables for several kinds of objects live in static
 * instances, each built on its first request and shared afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DensityAndAliasingChooser
{
    /// <summary>
    /// Sample points; they are in ascending PixelPerWorldUnit order only while sorted is true.
    /// </summary>
    private List<DensityAndAliasingData> dataPoints = new List<DensityAndAliasingData>();
    /// <summary>
    /// Cleared by every addDataPoint call, so the next lookup that misses the cache sorts again
    /// before the ordered scan relies on that order.
    /// </summary>
    private bool sorted;

    /// <summary>
    /// One-entry cache holding the result of the latest lookup; null before the first lookup or
    /// after a lookup on an empty table.
    /// </summary>
    private DensityAndAliasingData lastReturnedDataPoint;

    /// <summary>
    /// Gets and sets the label given at construction; nothing in this class reads it.
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private string name;

    /// <summary>
    /// Private, so instances come only from the static getters below.
    /// </summary>
    private DensityAndAliasingChooser(string name)
    {
        this.name = name;
    }

    public void addDataPoint(int vertexDensity, float aliasingWidth, float pixelPerWorldUnit)
    {
        addDataPoint(new DensityAndAliasingData(vertexDensity, aliasingWidth, pixelPerWorldUnit));
    }

    /// <summary>
    /// Appending can break the order, hence the flag reset; the point's pixel-per-world-unit was
    /// already rounded in its constructor.
    /// </summary>
    public void addDataPoint(DensityAndAliasingData dataPoint)
    {
        dataPoints.Add(dataPoint);
        sorted = false;
    }

    /*
     * Return a single data point, that is a combination of vertex density and aliasing width.
     */ 
    public DensityAndAliasingData getBestDensityAndAliasingDataFor(float pixelPerWorldUnit)
    {
        // cache the last pixelPerWorldUnit since its recalculation which
        // is the only avalable reason to revisit
        // this function is relatively expensive
        float roundedPixelPerWorldUnit = rails.MathHelper.roundToFourDecimals(pixelPerWorldUnit);
        if (lastReturnedDataPoint!= null && lastReturnedDataPoint.PixelPerWorldUnit == roundedPixelPerWorldUnit)
        {
            // Hit only when the rounded argument equals the stored value exactly. Stored values
            // have passed through MathHelper.roundToFourDecimals in DensityAndAliasingData.
            return lastReturnedDataPoint;
        }

        // if not yet sorted sort
        if (!sorted)
        {
            // Sorts with DensityAndAliasingData.CompareTo, ascending by pixel-per-world-unit.
            dataPoints.Sort();
            sorted = true;
        }

        // look for the last point smaller then pixelPerWorldUnit and the first point bigger then pixelPerWorldUnit
        DensityAndAliasingData lowerDataPoint = null;
        DensityAndAliasingData biggerDataPoint = null;
        // Because the list is ascending, lowerDataPoint ends as the last point below the value,
        // the loop stops at the first point above it, and an equal point is returned at once. For
        // the player avatar table and 1.056, the scan stops at 1.32 with 0.792 as the lower point.
        for (int i = 0; i < dataPoints.Count; i++)
        {
            if (roundedPixelPerWorldUnit > dataPoints[i].PixelPerWorldUnit)
            {
                lowerDataPoint = dataPoints[i];
            }else if (roundedPixelPerWorldUnit < dataPoints[i].PixelPerWorldUnit)
            {
                biggerDataPoint = dataPoints[i];
                break;
            }else
            {
                lastReturnedDataPoint = dataPoints[i];
                return dataPoints[i];
            }
        }

        // The value is below every point, so the smallest point is returned; for example, 0.1 on
        // the player avatar table gives density 5 and width 5.5. On an empty table both neighbours
        // are null, so null is returned and cached.
        if (lowerDataPoint == null)
        {
            lastReturnedDataPoint = biggerDataPoint;
            return biggerDataPoint;
        }

        // you somehow got higher then my computations go
        if (biggerDataPoint == null)
        {
            // The value is above every point, so the result is clamped to the largest one.
            lastReturnedDataPoint = lowerDataPoint;
            return lowerDataPoint;
        }

        // Here lower < value < bigger strictly, so the two x values differ and the slopes never
        // divide by zero. Keeping the new point lets a later repeat of the same rounded value hit
        // the equality branch even after the cache has moved on; the addition also forces a
        // re-sort.
        DensityAndAliasingData dataPoint = extrapolateAdditionalDataPoint(pixelPerWorldUnit, lowerDataPoint, biggerDataPoint);
        addDataPoint(dataPoint);
        lastReturnedDataPoint = dataPoint;
        return dataPoint;
    }

    /// <summary>
    /// Evaluates the straight line through the two points at pixelPerWorldUnit. Take 0.792 (6,
    /// 1.8), 1.32 (7, 0.8) and a value of 1.056. The width slope is -1/0.528, about -1.894, giving
    /// 1.8 - 0.5 = 1.3. The density gives 6 + 0.5 = 6.5, rounded up to 7.
    /// </summary>
    private DensityAndAliasingData extrapolateAdditionalDataPoint(float pixelPerWorldUnit, DensityAndAliasingData firstDataPoint, DensityAndAliasingData secondDataPoint)
    {
        float x1 = firstDataPoint.PixelPerWorldUnit;
        float aliasingWidth1 = firstDataPoint.AliasingWidth;
        float vertexDensity1 = firstDataPoint.VertexDensity;

        float x2 = secondDataPoint.PixelPerWorldUnit;
        float aliasingWidth2 = secondDataPoint.AliasingWidth;
        float vertexDensity2 = secondDataPoint.VertexDensity;

        float slopeAliasing = (aliasingWidth2 - aliasingWidth1) / (x2-x1);
        float slopeVertexDensity = (vertexDensity2 - vertexDensity1) / (x2 - x1);

        float aliasingWidth = aliasingWidth1 + (slopeAliasing * (pixelPerWorldUnit - x1));
        // CeilToInt rounds up, so any fractional density becomes the next whole number, not the
        // nearer one.
        int vertexDensity = Mathf.CeilToInt(vertexDensity1 + (slopeVertexDensity * (pixelPerWorldUnit - x1)));

        // The raw argument is passed in and the constructor rounds it, so the stored key equals
        // the rounded value the lookup compares against.
        return new DensityAndAliasingData(vertexDensity, aliasingWidth, pixelPerWorldUnit);
    }

    /// <summary>
    /// Shared player avatar instance; null until its getter first runs.
    /// </summary>
    private static DensityAndAliasingChooser playerAvatarChooser = null;

    /// <summary>
    /// Builds the table on the first call and returns the same instance afterwards. As in each
    /// table here, points are listed by ascending pixel-per-world-unit, density never falls and
    /// width never rises, so interpolated results stay between their neighbours.
    /// </summary>
    public static DensityAndAliasingChooser getPlayerAvatarChooser()
    {
        if (playerAvatarChooser == null)
        {
            playerAvatarChooser = new DensityAndAliasingChooser("playerAvatar");
            playerAvatarChooser.addDataPoint(5, 5.5f, 0.1974734f);
            playerAvatarChooser.addDataPoint(5, 4, 0.2285714f);
            playerAvatarChooser.addDataPoint(6, 2.8f, 0.4f);
            playerAvatarChooser.addDataPoint(6, 2.2f, 0.5833333f);
            playerAvatarChooser.addDataPoint(6, 1.8f, 0.7920000f);
            playerAvatarChooser.addDataPoint(7, 0.8f, 1.32f);
            playerAvatarChooser.addDataPoint(8, 0.5f, 1.98f);
            playerAvatarChooser.addDataPoint(10, 0.4f, 2.64f);
            playerAvatarChooser.addDataPoint(12, 0.35f, 3.96f);
            playerAvatarChooser.addDataPoint(22, 0.16f, 9.9f);
        }
        return playerAvatarChooser;
    }

    private static DensityAndAliasingChooser inkDroppletChooser = null;

    /// <summary>
    /// Same lazy pattern as the player avatar chooser, with its own table.
    /// </summary>
    public static DensityAndAliasingChooser getInkDroppletChooser()
    {
        if (inkDroppletChooser == null)
        {
            inkDroppletChooser = new DensityAndAliasingChooser("inkDropplet");
            inkDroppletChooser.addDataPoint(3, 3.500f, 0.2285714f);
            inkDroppletChooser.addDataPoint(4, 2.8f, 0.32f);
            inkDroppletChooser.addDataPoint(6, 1.800f, 0.5330000f);
            inkDroppletChooser.addDataPoint(6, 1.3f, 0.68f);
            inkDroppletChooser.addDataPoint(7, 1, 0.952f);
            inkDroppletChooser.addDataPoint(8, 0.8f, 1.6f);
            inkDroppletChooser.addDataPoint(9, 0.45f, 2.07f);
            inkDroppletChooser.addDataPoint(12, 0.3f, 4);
            inkDroppletChooser.addDataPoint(14, 0.25f, 4.76f);
            inkDroppletChooser.addDataPoint(22, 0.15f, 11.90f);
        }
        return inkDroppletChooser;
    }

    private static DensityAndAliasingChooser blastChooser = null;

    /// <summary>
    /// Same lazy pattern; two pairs of neighbouring points share a density, so results between them
    /// keep that density.
    /// </summary>
    public static DensityAndAliasingChooser getBlastChooser()
    {
        if (blastChooser == null)
        {
            blastChooser = new DensityAndAliasingChooser("blast");
            blastChooser.addDataPoint(4, 5.0f, 0.2285714f);
            blastChooser.addDataPoint(4, 3.0f, 0.32f);
            blastChooser.addDataPoint(8, 2.0f, 0.6428571f);
            blastChooser.addDataPoint(8, 1.8f, 0.68f);
            blastChooser.addDataPoint(9, 1.2f, 0.952f);
            blastChooser.addDataPoint(10, 0.8f, 1.586667f);
            blastChooser.addDataPoint(16, 0.5f, 4f);
            blastChooser.addDataPoint(16, 0.3f, 4.76f);
            blastChooser.addDataPoint(20, 0.2f, 11.9f);
        }
        return blastChooser;
    }

    private static DensityAndAliasingChooser railChooser = null;

    /// <summary>
    /// The densest table: width stays at 2 over the first seven points while density steps from 1
    /// to 3.
    /// </summary>
    public static DensityAndAliasingChooser getRailChooser()
    {
        if (railChooser == null)
        {
            railChooser = new DensityAndAliasingChooser("rail");
            railChooser.addDataPoint(1, 2f, 0.1024560f);
            railChooser.addDataPoint(2, 2f, 0.1673448f);
            railChooser.addDataPoint(2, 2f, 0.2049120f);
            railChooser.addDataPoint(3, 2f, 0.2252520f);
            railChooser.addDataPoint(3, 2f, 0.2390640f);
            railChooser.addDataPoint(3, 2f, 0.2988300f);
            railChooser.addDataPoint(3, 2f, 0.3627372f);
            railChooser.addDataPoint(4, 1.2f, 0.4505041f);
            railChooser.addDataPoint(4, 1.2f, 0.5255880f);
            railChooser.addDataPoint(4, 1.1f, 0.6569850f);
            railChooser.addDataPoint(4, 1.0f, 0.7772940f);
            railChooser.addDataPoint(5, 1.0f, 0.8809333f);
            railChooser.addDataPoint(5, 1.0f, 1.1953200f);
            railChooser.addDataPoint(5, 1.0f, 1.2088520f);
            railChooser.addDataPoint(6, 1.0f, 1.3342000f);
            railChooser.addDataPoint(6, 1.0f, 1.6193630f);
            railChooser.addDataPoint(7, 1.0f, 1.9432350f);
            railChooser.addDataPoint(7, 0.8f, 2.39064f);
            railChooser.addDataPoint(8, 0.8f, 2.59098f);
            railChooser.addDataPoint(8, 0.8f, 2.62794f);
            railChooser.addDataPoint(9, 0.8f, 2.66840f);
            railChooser.addDataPoint(9, 0.6f, 2.78908f);
            railChooser.addDataPoint(9, 0.6f, 3.02281f);
            railChooser.addDataPoint(10, 0.6f, 3.48635f);
            railChooser.addDataPoint(10, 0.6f, 4.98050f);
            railChooser.addDataPoint(11, 0.6f, 5.2558810f);
            railChooser.addDataPoint(11, 0.6f, 6.1318610f);
            railChooser.addDataPoint(12, 0.6f, 7.6648250f);
            railChooser.addDataPoint(13, 0.6f, 9.1641200f);
            railChooser.addDataPoint(16, 0.6f, 9.5002600f);
            railChooser.addDataPoint(16, 0.6f, 10.949750f);
            railChooser.addDataPoint(18, 0.6f, 12.954900f);
            railChooser.addDataPoint(19, 0.6f, 15.545880f);
            railChooser.addDataPoint(20, 0.5f, 17.2732000f);
            railChooser.addDataPoint(21, 0.5f, 19.0005200f);
            railChooser.addDataPoint(22, 0.5f, 20.14754f);
            railChooser.addDataPoint(24, 0.5f, 25f);
            railChooser.addDataPoint(44, 0.5f, 44f);
        }
        return railChooser;
    }

    private static DensityAndAliasingChooser MenuBackgroundCircleChooser = null;

    /// <summary>
    /// Its pixel-per-world-unit values run from 5705 to 175000, far above the other tables, so any
    /// value below 5705 clamps to density 16 and width 1.1.
    /// </summary>
    public static DensityAndAliasingChooser getMenuBackgroundCircleChooser()
    {
        if (MenuBackgroundCircleChooser == null)
        {
            MenuBackgroundCircleChooser = new DensityAndAliasingChooser("MenuBackgroundCircleChooser");
            MenuBackgroundCircleChooser.addDataPoint(16, 1.1000f, 5705f);
            MenuBackgroundCircleChooser.addDataPoint(17, 1.1000f, 6655);
            MenuBackgroundCircleChooser.addDataPoint(18, 1.0000f, 7605);
            MenuBackgroundCircleChooser.addDataPoint(20, 1.0000f, 8555);
            MenuBackgroundCircleChooser.addDataPoint(22, 1.0000f, 9505);
            MenuBackgroundCircleChooser.addDataPoint(24, 1.0000f, 10455);
            MenuBackgroundCircleChooser.addDataPoint(26, 1.0000f, 11405);
            MenuBackgroundCircleChooser.addDataPoint(28, 0.9000f, 12355);
            MenuBackgroundCircleChooser.addDataPoint(29, 0.9000f, 13305);
            MenuBackgroundCircleChooser.addDataPoint(31, 0.9000f, 15200);
            MenuBackgroundCircleChooser.addDataPoint(32, 0.9000f, 16700);
            MenuBackgroundCircleChooser.addDataPoint(33, 0.9000f, 18300);
            MenuBackgroundCircleChooser.addDataPoint(34, 0.8000f, 21000);
            MenuBackgroundCircleChooser.addDataPoint(35, 0.8000f, 22800);
            MenuBackgroundCircleChooser.addDataPoint(36, 0.8000f, 24500);
            MenuBackgroundCircleChooser.addDataPoint(37, 0.8000f, 26300);
            MenuBackgroundCircleChooser.addDataPoint(38, 0.8000f, 28000);
            MenuBackgroundCircleChooser.addDataPoint(39, 0.7500f, 30000);
            MenuBackgroundCircleChooser.addDataPoint(40, 0.7500f, 31500);
            MenuBackgroundCircleChooser.addDataPoint(41, 0.7500f, 33300);
            MenuBackgroundCircleChooser.addDataPoint(42, 0.7500f, 35000);
            MenuBackgroundCircleChooser.addDataPoint(48, 0.6500f, 40000);
            MenuBackgroundCircleChooser.addDataPoint(50, 0.6500f, 46000);
            MenuBackgroundCircleChooser.addDataPoint(50, 0.6500f, 53000);
            MenuBackgroundCircleChooser.addDataPoint(53, 0.6500f, 60000);
            MenuBackgroundCircleChooser.addDataPoint(55, 0.6500f, 70000);
            MenuBackgroundCircleChooser.addDataPoint(56, 0.6500f, 80000);
            MenuBackgroundCircleChooser.addDataPoint(57, 0.6500f, 88000);
            MenuBackgroundCircleChooser.addDataPoint(60, 0.6500f, 105000);
            MenuBackgroundCircleChooser.addDataPoint(62, 0.6500f, 123000);
            MenuBackgroundCircleChooser.addDataPoint(63, 0.6500f, 140000);
            MenuBackgroundCircleChooser.addDataPoint(64, 0.6500f, 160000);
            MenuBackgroundCircleChooser.addDataPoint(65, 0.6500f, 175000);


        }
        return MenuBackgroundCircleChooser;
    }

    private static DensityAndAliasingChooser goalChooser = null;

    /// <summary>
    /// Lazy goal table; outside its range, results clamp to the first point (8, 0.22) or the last
    /// (15, 0.035).
    /// </summary>
    public static DensityAndAliasingChooser GetGoalChooser()
    {
        if (goalChooser == null)
        {
            goalChooser = new DensityAndAliasingChooser("goal");
            goalChooser.addDataPoint(8, 0.22f, 4.401125f);
            goalChooser.addDataPoint(8, 0.150000f, 6.500000f);
            goalChooser.addDataPoint(8, 0.135f, 8.25f);
            goalChooser.addDataPoint(9, 0.11f, 9.65f);
            goalChooser.addDataPoint(10, 0.090f, 13f);
            goalChooser.addDataPoint(11, 0.08f, 15.486250f);
            goalChooser.addDataPoint(11, 0.07f, 16.500000f);
            goalChooser.addDataPoint(12, 0.06f, 20.000000f);
            goalChooser.addDataPoint(12, 0.05f, 23.825000f);
            goalChooser.addDataPoint(14, 0.045f, 28.8f);
            goalChooser.addDataPoint(14, 0.040f, 33.000000f);
            goalChooser.addDataPoint(15, 0.035f, 39.311260f);
        }
        return goalChooser;
    }
}
