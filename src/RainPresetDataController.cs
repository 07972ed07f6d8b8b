/*
 * Drives the rain-mode preset spinner. Choosing a preset sets five sub-spinners, always in the
 * order sphere quantity, playfield size, dodge, center wall, golden goal. Position 0 and unknown
 * positions mean all zeros, 1 to 5 are built-in presets, and 6 to 10 are custom slots kept in
 * PlayerPrefs. SaveData stores the sub-spinners into the selected custom slot. SettingsAreModified
 * reports whether the sub-spinners differ from the active built-in preset.
 */
using I2.Loc;
using System.Linq;
using UnityEngine;

public class RainPresetDataController : SavingDataController
{
    public DynamicText choiceText;
    public OptionCircler sphereQuantity;
    public OptionCircler playfieldSize;
    public OptionCircler dodge;
    public OptionCircler centerWall;
    public OptionCircler goldenGoal;
    /// <summary>
    /// Key prefix for stored slots. Slot 2, for example, uses RainPresetDataCustom2.
    /// </summary>
    const string CustomSaveKey = "RainPresetDataCustom";
    /// <summary>
    /// Preset index from the last reactToSelection call. It begins at 0.
    /// </summary>
    int currentPresetIndex;
    /// <summary>
    /// Positions in the preset spinner's option list. Position 0 is unnamed and takes the all-zero
    /// branch.
    /// </summary>
    int longFlightIndex = 1;
    int claustrophobiaIndex = 2;
    int thrillIndex = 3;
    int slowGrowthIndex = 4;
    int madnessIndex = 5;
    int custom1Index = 6;
    int custom2Index = 7;
    int custom3Index = 8;
    int custom4Index = 9;
    int custom5Index = 10;

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        currentPresetIndex = selectionIndex;
        // Sets the preset text colour as a side effect. Each selectOptionByIndex call below
        // triggers that sub-spinner's UpdateSelection, which informs its own data controller and
        // updates its highlight.
        var newSelectionData = GetPresetSelectionAndSetColor(selectionIndex);
        sphereQuantity.selectOptionByIndex(newSelectionData[0]);
        playfieldSize.selectOptionByIndex(newSelectionData[1]);
        dodge.selectOptionByIndex(newSelectionData[2]);
        centerWall.selectOptionByIndex(newSelectionData[3]);
        goldenGoal.selectOptionByIndex(newSelectionData[4]);
    }

    /// <summary>
    /// Must follow the same order as the arrays in GetPresetSelectionAndSetColor, because
    /// SettingsAreModified compares the two element by element.
    /// </summary>
    int[] GetCurrentSettings() => new int[]
    {
        sphereQuantity.CurrentSelectionIndex,
        playfieldSize.CurrentSelectionIndex,
        dodge.CurrentSelectionIndex,
        centerWall.CurrentSelectionIndex,
        goldenGoal.CurrentSelectionIndex,
    };

    /// <summary>
    /// Gives the five sub-spinner indices for a preset and also sets the preset text colour:
    /// highlight for built-in presets, custom colour for slots, white for the rest. Slot branches
    /// return the loaded array as is.
    /// </summary>
    int[] GetPresetSelectionAndSetColor(int selectionIndex)
    {
        int sphereQuantity;
        int playfieldSize;
        int dodge;
        int centerWall;
        int goldenGoal;

        if (selectionIndex == madnessIndex)
        {
            sphereQuantity = 2;
            playfieldSize = 4;
            dodge = 0;
            centerWall = 1;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == longFlightIndex)
        {
            sphereQuantity = 0;
            playfieldSize = 1;
            dodge = 1;
            centerWall = 0;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == claustrophobiaIndex)
        {
            sphereQuantity = 0;
            playfieldSize = 3;
            dodge = 2;
            centerWall = 0;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == slowGrowthIndex)
        {
            sphereQuantity = 3;
            playfieldSize = 1;
            dodge = 0;
            centerWall = 0;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == thrillIndex)
        {
            sphereQuantity = 4;
            playfieldSize = 0;
            dodge = 0;
            centerWall = 0;
            goldenGoal = 1;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == custom1Index)
        {
            choiceText.color = ArenaPresetDataController.highlightCustomPresetColor;
            return GetLoadData(1);
        }
        else if (selectionIndex == custom2Index)
        {
            choiceText.color = ArenaPresetDataController.highlightCustomPresetColor;
            return GetLoadData(2);
        }
        else if (selectionIndex == custom3Index)
        {
            choiceText.color = ArenaPresetDataController.highlightCustomPresetColor;
            return GetLoadData(3);
        }
        else if (selectionIndex == custom4Index)
        {
            choiceText.color = ArenaPresetDataController.highlightCustomPresetColor;
            return GetLoadData(4);
        }
        else if (selectionIndex == custom5Index)
        {
            choiceText.color = ArenaPresetDataController.highlightCustomPresetColor;
            return GetLoadData(5);
        }
        else
        {
            // Reached for position 0 and for any position not matched above, such as 12. Every
            // sub-spinner goes back to its first option.
            sphereQuantity = 0;
            playfieldSize = 0;
            dodge = 0;
            centerWall = 0;
            goldenGoal = 0;
            choiceText.color = Color.white;
        }
        return new int[]
        {
            sphereQuantity,
            playfieldSize,
            dodge,
            centerWall,
            goldenGoal,
        };
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {

    }

    /// <summary>
    /// When this controller is a spinner's savingDataController, OptionCircler.ButtonPressed calls
    /// this before the selection moves. If the preset spinner is on a custom slot, the values
    /// currently shown go into that slot before it is left. Built-in presets are not stored.
    /// </summary>
    public override void SaveData()
    {
        var selectedPresetIndex = ownOptionCircler.CurrentSelectionIndex;
        // Positions 6 to 10 become slots 1 to 5. A value of 0 means the current position is not a
        // slot.
        int customIndex = 0;
        if (selectedPresetIndex == custom1Index)
            customIndex = 1;
        else if (selectedPresetIndex == custom2Index)
            customIndex = 2;
        else if (selectedPresetIndex == custom3Index)
            customIndex = 3;
        else if (selectedPresetIndex == custom4Index)
            customIndex = 4;
        else if (selectedPresetIndex == custom5Index)
            customIndex = 5;
        if (customIndex != 0)
        {
            var saveData = new int[]
            {
                sphereQuantity.CurrentSelectionIndex,
                playfieldSize.CurrentSelectionIndex,
                dodge.CurrentSelectionIndex,
                centerWall.CurrentSelectionIndex,
                goldenGoal.CurrentSelectionIndex,
            };
            PlayerPrefsX.SetIntArray(getSaveKey(customIndex), saveData);
        }
    }

    string getSaveKey(int customIndex) => CustomSaveKey + customIndex;

    /// <summary>
    /// With no stored key, a null array or an array of any length other than 5, the result is five
    /// zeros, matching the standard preset.
    /// </summary>
    private int[] GetLoadData(int customIndex)
    {
        var key = getSaveKey(customIndex);
        if (!PlayerPrefsWrapper.HasKey(key))
            return new int[5];
        var loadData = PlayerPrefsX.GetIntArray(key);
        if (loadData != null && loadData.Length == 5)
        {
            return loadData;
        }
        else
        {
            return new int[5];
        }
    }
    /// <summary>
    /// Custom slots are never reported as modified. Example: slow growth expects {3,1,0,0,0}. With
    /// the center wall switched to 1, the current settings are {3,1,0,1,0}, so the result is true.
    /// Each call also resets the preset text colour.
    /// </summary>
    public override bool SettingsAreModified()
    {
        if (currentPresetIndex == custom1Index ||
            currentPresetIndex == custom2Index ||
            currentPresetIndex == custom3Index ||
            currentPresetIndex == custom4Index ||
            currentPresetIndex == custom5Index)
            return false;
        return !GetPresetSelectionAndSetColor(currentPresetIndex).SequenceEqual(GetCurrentSettings());
    }
}
