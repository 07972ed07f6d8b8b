/*
 * Hands out colors from a fixed list in round-robin order, skipping those marked in use. Handing
 * out a color does not mark it; callers do that with SetColorInUseStatus, and reset clears all
 * marks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrderedPlayerColorList
{

    private List<ColorContainer> listOfAllColors;
    /// <summary>
    /// Position where the next search starts; it wraps to 0 at the end of the list.
    /// </summary>
    private int indexOfNextColorToUse;
    private List<ColorContainer> listOfAllUsedColors;

    public OrderedPlayerColorList(List<ColorContainer> listOfAllColors)
    {
        this.listOfAllColors = listOfAllColors;
        reset();
    }

    public void reset()
    {
        listOfAllUsedColors = new List<ColorContainer>();
        indexOfNextColorToUse = 0;
    }

    public bool areAnyColorsStillLeftInList()
    {
        return listOfAllColors.Exists(color => !listOfAllUsedColors.Contains(color));
    }

    public bool areAnyColorsInUseAlready()
    {
        return listOfAllUsedColors.Count > 0;
    }

    public ColorContainer getNextUnusedColor()
    {
        return getNextUnusedAnyColor();        
    }

    /// <summary>
    /// Needs a non-empty list and at least one unmarked color, otherwise the skip loop cannot end.
    /// Example: with A, B, C, B marked and the index at 1, it skips B, returns C and wraps the
    /// index to 0.
    /// </summary>
    private ColorContainer getNextUnusedAnyColor()
    {
        while (listOfAllUsedColors.Contains(listOfAllColors[indexOfNextColorToUse]))
        {
            indexOfNextColorToUse++;
            if (indexOfNextColorToUse >= listOfAllColors.Count)
            {
                indexOfNextColorToUse = 0;
            }
        }

        ColorContainer result = listOfAllColors[indexOfNextColorToUse];
        indexOfNextColorToUse++;
        if (indexOfNextColorToUse >= listOfAllColors.Count)
        {
            indexOfNextColorToUse = 0;
        }

        return result;
    }

    /// <summary>
    /// Marking the same color twice adds it twice, and one unmark removes only one entry, so it
    /// stays marked.
    /// </summary>
    public void SetColorInUseStatus(ColorContainer color, bool used)
    {
        if (used)
        {
            listOfAllUsedColors.Add(color);
        }else
        {
            listOfAllUsedColors.Remove(color);
        }
    }

    /// <summary>
    /// Logs the count and names, then compares each pair's ID and logs "double" or "ok".
    /// </summary>
    public void ToConsole()
    {
        Debug.Log("Count: " + listOfAllColors.Count);
        for (int i = 0; i < listOfAllColors.Count; i++)
        {
            Debug.Log(listOfAllColors[i].getName());
        }
        for (int i = 0; i < listOfAllColors.Count; i++)
        {
            for (int j = i+1; j < listOfAllColors.Count; j++)
            {
                if (listOfAllColors[i].ID == listOfAllColors[j].ID)
                {
                    Debug.Log("double");
                    continue;
                }
                Debug.Log("ok");
            }
        }
    }
}
