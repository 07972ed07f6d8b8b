/*
 * Holds the colour palettes in static fields shared by every caller: player colours, all team
 * colours, the team colours currently in use, and single rail and background colours. Setting
 * player colours also rebuilds the ColorOrderPicker from that list. Copy getters return new lists
 * holding the same ColorContainer objects, so score changes made through a copy reach the shared
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalColors : MonoBehaviour
{

    private static List<ColorContainer> playerColors;
    private static List<ColorContainer> allTeamColors;
    private static List<ColorContainer> currentTeamColors;

    private static ColorOrderPicker playerColorPicker;

    private static ColorContainer railColor;
    private static ColorContainer levelBackgroundColor;

    private static ColorContainer white = new ColorContainer(Color.white, 12);
    private static ColorContainer black = new ColorContainer(Color.black, 13);

    public static ColorOrderPicker PlayerColorPicker { get { return playerColorPicker; } }
    public static ColorContainer RailColor { get { return railColor; } }
    public static ColorContainer LevelBackgroundColor { get { return levelBackgroundColor; } }

    /// <summary>
    /// Team lookups use fixed positions, 0 blue, 1 red, 2 black and 3 white, so setAllTeamColors
    /// must pass at least four colours in that order.
    /// </summary>
    public static ColorContainer GetTeamColorWhite() { return allTeamColors[3]; }
    public static ColorContainer GetTeamColorBlack() { return allTeamColors[2]; }
    public static ColorContainer GetTeamColorBlue() { return allTeamColors[0]; }
    public static ColorContainer GetTeamColorRed() { return allTeamColors[1]; }
    public static ColorContainer Black { get { return black; } }
    public static ColorContainer White { get { return white; } }

    //the returned list can be modified, but the items in it are still references
    public static List<ColorContainer> getPlayerColorsCopy()
    {
        return new List<ColorContainer>(playerColors);
    }

    public static ColorContainer getRandomNicePlayerColor() {
        // The integer overload excludes 10, so only the first ten player colours can be picked and
        // the list needs at least ten.
        return playerColors[UnityEngine.Random.Range(0, 10)];
    }


    public static void setAllTeamColors(List<ColorContainer> newTeamColors)
    {
        allTeamColors = newTeamColors;
        // The current colours are reset to the same list instance, dropping any earlier
        // setCurrentTeamColors choice.
        currentTeamColors = allTeamColors;
    }
    //the returned list can be modified, but the items in it are still references
    public static List<ColorContainer> getCurrentTeamColorsCopy()
    {
        return new List<ColorContainer>(currentTeamColors);
    }

    public static void setCurrentTeamColors(List<ColorContainer> colors)
    {
        currentTeamColors = colors;
    }


    public static ColorContainer GetColorblindWhiteTeamAlternativeColor()
    {
        return playerColors[7];
    }

    public static ColorContainer GetColorblindBlackTeamAlternativeColor()
    {
        return playerColors[0];
    }

    public static bool IsPlayerOrPlayerTeamColor(ColorContainer testColor)
    {
        if (allTeamColors.Contains(testColor)) {
            return true;
        }
        if (playerColors.Contains(testColor)) {
            return true;
        }
        return false;
    }

    public static ColorContainer GetColorblindTeamAlternativeColor(ColorContainer originalColor)
    {
        // Only the black and white team entries, matched with ==, are swapped for player colours 0
        // and 7; every other colour comes back unchanged.
        if (originalColor == GetTeamColorBlack())
        {
            return GetColorblindBlackTeamAlternativeColor();
        }
        if (originalColor == GetTeamColorWhite())
        {
            return GetColorblindWhiteTeamAlternativeColor();
        }
        return originalColor;
    }

    public static List<ColorContainer> getPlayerColorsCopyPlusWhitPlusBlackPlusTeamColors() {
        List<ColorContainer> colors = getPlayerColorsCopy();
        colors.Add(White);
        colors.Add(Black);
        colors.AddRange(allTeamColors);
        return colors;
    }

    public static void setPlayerColors(List<ColorContainer> newPlayerColors)
    {
        playerColors = newPlayerColors;
        playerColorPicker = new ColorOrderPicker();
        playerColorPicker.Initialize(playerColors);
    }

    public static void setRaylColor(Color32 color)
    {
        railColor = new ColorContainer(color, 2040);
    }

    public static void setLevelBackgroundColor(Color32 color)
    {
        levelBackgroundColor = new ColorContainer(color, 2041);
    }



    internal static void initializeColorScores()
    {
        var playerColors = getPlayerColorsCopy();
        for (int i = 0; i < playerColors.Count; i++)
        {
            // Writes into the shared objects: the first colour gets -500, the second -501, and so
            // on, so list order decides the ranking.
            playerColors[i].ScoreDuringLastGame = -500 - i;
        }
    }

    public static void updateColorScores(List<PlayerData> newData,bool beforeFirstGame)
    {
        List<ColorContainer> playerColors = getPlayerColorsCopy();
        if (!beforeFirstGame)
        {
            // Sorting uses PlayerData's own ordering and reorders the caller's list in place;
            // before the first game the given order stays. Each colour ID indexes playerColors, so
            // IDs must equal list positions. The first entry scores 500 and the next 499, while
            // colours no player uses keep their old scores.
            newData.Sort();
        }
        for (int i = 0; i < newData.Count; i++)
        {
            playerColors[newData[i].Color.ID].ScoreDuringLastGame = 500 - i;
        }
    }


}
