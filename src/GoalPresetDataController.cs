/*
 * Drives the goal-mode preset spinner. Picking a preset writes five option indices into five
 * sub-spinners, always in the order sphere quantity, playfield size, dodge, zentral blast, golden
 * goal. Index 0 and any unlisted index give all zeros, 1 to 5 are fixed presets, and 6 to 10 are
 * custom slots read from PlayerPrefs. SaveData writes a custom slot back from the sub-spinners.
 * SettingsAreModified compares the active fixed preset with what the sub-spinners show now.
 */
using I2.Loc;
using System.Linq;
using UnityEngine;

public class GoalPresetDataController : SavingDataController
{
    public DynamicText choiceText;
    public OptionCircler sphereQuantity;
    public OptionCircler playfieldSize;
    public OptionCircler dodge;
    public OptionCircler zentralBlast;
    public OptionCircler goldenGoal;
    /// <summary>
    /// Prefix for PlayerPrefs keys. Slot 3, for example, is stored under GoalPresetDataCustom3.
    /// </summary>
    const string CustomSaveKey = "GoalPresetDataCustom";
    /// <summary>
    /// Last preset index passed to reactToSelection. It starts at 0, the standard preset.
    /// </summary>
    int currentPresetIndex;
    /// <summary>
    /// These are positions in the preset spinner's option list. Position 0 has no name and falls to
    /// the standard branch.
    /// </summary>
    int footballIndex = 1;
    int longFlightIndex = 2;
    int claustrophobiaIndex = 3;
    int thrillIndex = 4;
    int madnessIndex = 5;
    int custom1Index = 6;
    int custom2Index = 7;
    int custom3Index = 8;
    int custom4Index = 9;
    int custom5Index = 10;

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        currentPresetIndex = selectionIndex;
        // This call also recolours the preset text. Each selectOptionByIndex call below runs that
        // sub-spinner's UpdateSelection, so the sub-spinner's own data controller and highlight
        // follow as well.
        var newSelectionData = GetPresetSelectionAndSetColor(selectionIndex);
        sphereQuantity.selectOptionByIndex(newSelectionData[0]);
        playfieldSize.selectOptionByIndex(newSelectionData[1]);
        dodge.selectOptionByIndex(newSelectionData[2]);
        zentralBlast.selectOptionByIndex(newSelectionData[3]);
        goldenGoal.selectOptionByIndex(newSelectionData[4]);
    }

    /// <summary>
    /// Same order as the arrays built in GetPresetSelectionAndSetColor. SettingsAreModified depends
    /// on this for SequenceEqual.
    /// </summary>
    int[] GetCurrentSettings() => new int[]
    {
        sphereQuantity.CurrentSelectionIndex,
        playfieldSize.CurrentSelectionIndex,
        dodge.CurrentSelectionIndex,
        zentralBlast.CurrentSelectionIndex,
        goldenGoal.CurrentSelectionIndex,
    };

    /// <summary>
    /// Returns the five sub-spinner indices for a preset and also sets the preset text colour.
    /// Fixed presets get the highlight colour, custom slots the custom colour, and the rest white.
    /// Custom branches return the loaded array directly.
    /// </summary>
    int[] GetPresetSelectionAndSetColor(int selectionIndex)
    {
        int sphereQuantity;
        int playfieldSize;
        int dodge;
        int zentralBlast;
        int goldenGoal;

        if (selectionIndex == madnessIndex)
        {
            sphereQuantity = 2;
            playfieldSize = 4;
            dodge = 0;
            zentralBlast = 0;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == longFlightIndex)
        {
            sphereQuantity = 0;
            playfieldSize = 1;
            dodge = 1;
            zentralBlast = 0;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == claustrophobiaIndex)
        {
            sphereQuantity = 0;
            playfieldSize = 3;
            dodge = 2;
            zentralBlast = 1;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == footballIndex)
        {
            sphereQuantity = 3;
            playfieldSize = 0;
            dodge = 0;
            zentralBlast = 1;
            goldenGoal = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == thrillIndex)
        {
            sphereQuantity = 3;
            playfieldSize = 0;
            dodge = 0;
            zentralBlast = 0;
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
            // Index 0 ends up here, as does any index not listed above, such as 11. Every
            // sub-spinner goes to its first option.
            sphereQuantity = 0;
            playfieldSize = 0;
            dodge = 0;
            zentralBlast = 0;
            goldenGoal = 0;
            choiceText.color = Color.white;
        }
        return new int[]
        {
            sphereQuantity,
            playfieldSize,
            dodge,
            zentralBlast,
            goldenGoal,
        };
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {
        
    }

    /// <summary>
    /// OptionCircler.ButtonPressed calls this before it moves the selection, when this controller
    /// is set as that spinner's savingDataController. When the preset spinner sits on a custom
    /// slot, the values shown are therefore stored under that slot before it is left. Fixed presets
    /// are never saved.
    /// </summary>
    public override void SaveData()
    {
        var selectedPresetIndex = ownOptionCircler.CurrentSelectionIndex;
        // Maps spinner positions 6 to 10 to slots 1 to 5. A value of 0 means no slot.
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
                zentralBlast.CurrentSelectionIndex,
                goldenGoal.CurrentSelectionIndex,
            };
            PlayerPrefsX.SetIntArray(getSaveKey(customIndex), saveData);
        }
    }

    string getSaveKey(int customIndex) => CustomSaveKey + customIndex;

    /// <summary>
    /// A missing key, a null array or an array whose length is not 5 all give five zeros, the same
    /// as the standard preset.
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
    /// Custom slots never count as modified. For example, football expects {3,0,0,1,0}. If dodge is
    /// moved to 2, the current settings are {3,0,2,1,0}, so this returns true. Each call also
    /// resets the preset text colour.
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
