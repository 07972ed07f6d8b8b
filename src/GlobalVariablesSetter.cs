/*
 * Scene component that holds inspector-assigned curves, prefabs and localization terms, and pushes
 * them into static holders when customStart is called. Prefabs go to GlobalPrefabManager, colors
 * to GlobalColors, curves to BlastScript and OptionCirclerButon, and the win-point target to
 * GlobalData. It builds twelve player colors and four team colors from fixed RGB values, each tied
 * to a localization term. After customStart deactivates its own GameObject, the instance stays
 * reachable through GetInstance. Its colorblind helpers map a color's translation term to one of
 * six symbol objects and pick white or black for drawing that symbol.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class GlobalVariablesSetter : MonoBehaviour
{
    public AnimationCurve blastGrowingCurve;
    public AnimationCurve blastColorFadeCurve;

    public GameObject inkDroppletPrefab;
    public GameObject blastPrefab;
    public GameObject playerAvatarPrefab;
    public GameObject touchInputBorderPrefab;
    public Localize GeneralTeamNamePrefix;

    Color32 railColor = new Color32(200, 200, 200, 255);
    Color32 levelBackgroundColor = new Color32(212, 212, 212, 255); //=> 83.137254902% luminecense

    /// <summary>
    /// Built in customStart and handed to GlobalColors. It is not read again in this class.
    /// </summary>
    List<ColorContainer> playerColors;

    public int pointsPerPlayerToWinRound;

    public AnimationCurve optionCirclerButtonCurve;

    public AnimationCurve blastDisappearInTrainingCurve;


    //normal colors
    public List<Localize> brownLocalizations;
    public Localize cyan;
    public Localize darkGreen;
    public Localize darkRed;
    public Localize gold;
    public Localize indigo;
    public Localize lightBlue;
    public Localize lightGreen;
    public Localize orange;
    public Localize pink;
    public Localize vermilion;
    public Localize violet;
    public Localize brown;

	//team colors and colorblind mode
    public Localize teamRed;
    public Localize teamBlue;
    public Localize teamWhite;
    public Localize teamBlack;
    public Localize teamPink;
    public Localize teamGreen;
    public Localize teamNamePrefix;

    public GameObject colorblind_cross;
    public GameObject colorblind_triangle;
    public GameObject colorblind_line;
    public GameObject colorblind_dowser;
    public GameObject colorblind_dot;
    public GameObject colorblind_halfMoon;

    /// <summary>
    /// Set only in customStart, so GetInstance returns null until that has run.
    /// </summary>
    static GlobalVariablesSetter instance = null;

    public static GlobalVariablesSetter GetInstance()
    {
        return instance;
    }

    public void customStart()
    {
        instance = this;

        List<string> brownLocalizationValue = new List<string>();
        for (int i = 0; i < brownLocalizations.Count; i++)
        {
            brownLocalizationValue.Add(brownLocalizations[i].Term);
        }

        // Each entry takes red, green and blue first and a numeric id seventh, numbered 0 to 11 in
        // list order. Its name is the Localize term, which GetColorBlindSymbolForColor later
        // compares against.
        playerColors = new List<ColorContainer>
		{
			new ColorContainer(255,66,0,100f,110f,35, 0, vermilion.Term,false,false,false),//vermilion/bright orange red
			new ColorContainer(190,0,0,80f,90f,35, 1, darkRed.Term,false,false,true), //dark red/red
			new ColorContainer(0,170,0,90f,90f,35, 2, lightGreen.Term,false,true,false), //light green 4
			new ColorContainer(255,130,0,100f,100f,35, 3, orange.Term,false,false,false), //orange:255,130,0
			new ColorContainer(255,0,255,120f,130f,55, 4, pink.Term,false,false,false), //purple/magenta
			new ColorContainer(62,80,255,90f,90f,35, 5, lightBlue.Term,false,true,true), //light blue
			new ColorContainer(25,93,42,70f,90f,35, 6, darkGreen.Term,true,true,true), //littel darker green, dark green 25,93,42
			new ColorContainer(70,0,148,60f,90f,35, 7, indigo.Term,true,true,true), //indigo 70,0,148
			new ColorContainer(0,160,160,90,90f,35, 8, cyan.Term,false,true,false), //cyan/conflict with turquoise 10
			new ColorContainer(142,70,173,80f,90f,35, 9, violet.Term,false,true,true), //violet, color 270 in colorexplorer 142,70,173
			new ColorContainer(150,125,0,90f,90f,35, 10, gold.Term,true,false,false), //gold
			new ColorContainer(128,64,64,70f,90f,35, 11, brown.Term,true,false,true), //brown 128. 64. 64
		};

		//team colors. WARNING: team color ids must be unique and cannot be the same as the normal color ids, meaning
		//here from 14 to 17!
		List<ColorContainer> teamColors = new List<ColorContainer>
		{
			new ColorContainer(31,55,255,90f,90f,30, 14, teamBlue.Term,false,true,false), //light blue
			new ColorContainer(255,0,0,90f,90f,30, 15, teamRed.Term,false,false,false), //red
			new ColorContainer(0,0,0,90f,90f,30, 16, teamBlack.Term,false,false,false), //black
			new ColorContainer(255,255,255,90f,90f,30, 17, teamWhite.Term,false,false,true), //white/bright
		};

        // These static hand-offs must happen before any GlobalPrefabManager getter runs, because
        // the managers copy the prefab references when they are constructed.
        GlobalData.pointsPerPlayerToWinRound = pointsPerPlayerToWinRound;
        GlobalPrefabManager.InkDroppletPrefab = inkDroppletPrefab;
        GlobalPrefabManager.BlastPrefab = blastPrefab;
        GlobalPrefabManager.playerAvatarPrefab = playerAvatarPrefab;
        GlobalPrefabManager.touchInputBorderPrefab = touchInputBorderPrefab;

        // PlayerAvatarManager.loadAvatars reads the player colors from GlobalColors, so avatar
        // managers should only be requested after this call.
        GlobalColors.setPlayerColors(playerColors);
        GlobalColors.setAllTeamColors(teamColors);

        GlobalColors.setRaylColor(railColor);
        GlobalColors.setLevelBackgroundColor(levelBackgroundColor);

        BlastScript.growingCurve = blastGrowingCurve;
        BlastScript.colorFadeCurve = blastColorFadeCurve;
        BlastScript.disappearInTrainingCurve = blastDisappearInTrainingCurve;
        OptionCirclerButon.splineReturnCurve = optionCirclerButtonCurve;



        // Deactivating stops Unity callbacks on this object. The static instance and its
        // serialized fields remain usable through GetInstance.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Matches by translation term, not RGB, and the six symbols are reused in pairs. Indigo and
    /// lightGreen get the dowser, darkRed and pink the triangle, darkGreen and vermilion the
    /// halfMoon, brown and cyan the line, lightBlue and orange the dot, and violet and gold the
    /// cross. Any other term, including every team color term, falls through to the dowser.
    /// </summary>
    public GameObject GetColorBlindSymbolForColor(ColorContainer color)
    {
        string translationTermOfColor = color.GetTranslationTerm();
        if (translationTermOfColor == indigo.Term)
        {
            return colorblind_dowser;
        }
        else if (translationTermOfColor == darkRed.Term)
        {
            return colorblind_triangle;
        }
        else if (translationTermOfColor == darkGreen.Term)
        {
            return colorblind_halfMoon;
        }
        else if (translationTermOfColor == brown.Term)
        {
            return colorblind_line;
        }
        else if (translationTermOfColor == lightBlue.Term)
        {
            return colorblind_dot;
        }
        else if (translationTermOfColor == violet.Term)
        {
            return colorblind_cross;
        }
        else if (translationTermOfColor == lightGreen.Term)
        {
            return colorblind_dowser;
        }
        else if (translationTermOfColor == pink.Term)
        {
            return colorblind_triangle;
        }
        else if (translationTermOfColor == vermilion.Term)
        {
            return colorblind_halfMoon;
        }
        else if (translationTermOfColor == gold.Term)
        {
            return colorblind_cross;
        }
        else if (translationTermOfColor == cyan.Term)
        {
            return colorblind_line;
        }
        else if (translationTermOfColor == orange.Term)
        {
            return colorblind_dot;
        }

        return colorblind_dowser;
    }

    /// <summary>
    /// Depends only on the color's IsWhiteTeamCompatibleColor flag: white when it is set, black
    /// otherwise. The Color value converts implicitly to Color32.
    /// </summary>
    public Color32 GetColorBlindSymbolColorForColor(ColorContainer color)
    {
        if (color.IsWhiteTeamCompatibleColor)
        {
            return Color.white;
        }
        else
        {
            return Color.black;
        }
    }



    /// <summary>
    /// Returns true for the dot, the halfMoon and any object that is not one of the six symbols. It
    /// returns false for the cross, line, dowser and triangle.
    /// </summary>
    public bool ColorBlindSymbolNeedMoreThanOneVerticeDensity(GameObject symbol)
    {
        if (symbol == colorblind_cross
            || symbol == colorblind_line
            || symbol == colorblind_dowser
            || symbol == colorblind_triangle)
        {
            return false;
        }

        return true;
    }
}
