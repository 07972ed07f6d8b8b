/*
 * Drives the trails-mode preset spinner. A preset choice writes five indices into sub-spinners,
 * always in the order sphere quantity, spawn position, blast frequency, playfield size, dodge.
 * Position 0 and any unlisted position give all zeros, 1 to 5 are fixed presets, and 6 to 10 are
 * custom slots loaded from PlayerPrefs. SaveData copies the sub-spinners into the custom slot
 * currently selected. SettingsAreModified checks the sub-spinners against the active fixed preset.
 */
using I2.Loc;
using System.Linq;
using UnityEngine;

public class TrailsPresetDataController : SavingDataController
{
    public DynamicText choiceText;
    public OptionCircler sphereQuantity;
    public OptionCircler sphereSpawnPosition;
    public OptionCircler blastFrequency;
    public OptionCircler playfieldSize;
    public OptionCircler dodge;
    /// <summary>
    /// Prefix for the stored slot keys. Slot 5, for example, is TrailsPresetDataCustom5.
    /// </summary>
    const string CustomSaveKey = "TrailsPresetDataCustom";
    /// <summary>
    /// Index received by the last reactToSelection call. It is 0 until then.
    /// </summary>
    int currentPresetIndex;
    /// <summary>
    /// Positions in the preset spinner's option list. Position 0 has no name and falls into the
    /// all-zero branch.
    /// </summary>
    int achtungIndex = 1;
    int claustrophobiaIndex = 2;
    int chasingBlastsIndex = 3;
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
        // Also changes the preset text colour. Each selectOptionByIndex call below runs the
        // sub-spinner's UpdateSelection, so that spinner's data controller and highlight follow.
        var newSelectionData = GetPresetSelectionAndSetColor(selectionIndex);
        sphereQuantity.selectOptionByIndex(newSelectionData[0]);
        sphereSpawnPosition.selectOptionByIndex(newSelectionData[1]);
        blastFrequency.selectOptionByIndex(newSelectionData[2]);
        playfieldSize.selectOptionByIndex(newSelectionData[3]);
        dodge.selectOptionByIndex(newSelectionData[4]);
    }

    /// <summary>
    /// Keeps the same order as the arrays from GetPresetSelectionAndSetColor, which
    /// SettingsAreModified compares with SequenceEqual.
    /// </summary>
    int[] GetCurrentSettings() => new int[]
    {
        sphereQuantity.CurrentSelectionIndex,
        sphereSpawnPosition.CurrentSelectionIndex,
        blastFrequency.CurrentSelectionIndex,
        playfieldSize.CurrentSelectionIndex,
        dodge.CurrentSelectionIndex,
    };

    /// <summary>
    /// Returns the five sub-spinner indices for a preset and also colours the preset text:
    /// highlight for fixed presets, custom colour for slots, white otherwise. Slot branches hand
    /// back the loaded array directly. The spawn position is 0 in every fixed preset.
    /// </summary>
    int[] GetPresetSelectionAndSetColor(int selectionIndex)
    {
        int sphereQuantity;
        int sphereSpawnPosition;
        int blastFrequency;
        int playfieldSize;
        int dodge;

        if (selectionIndex == madnessIndex)
        {
            sphereQuantity = 2;
            sphereSpawnPosition = 0;
            blastFrequency = 3;
            playfieldSize = 4;
            dodge = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == achtungIndex)
        {
            sphereQuantity = 2;
            sphereSpawnPosition = 0;
            blastFrequency = 4;
            playfieldSize = 0;
            dodge = 3;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == claustrophobiaIndex)
        {
            sphereQuantity = 4;
            sphereSpawnPosition = 0;
            blastFrequency = 4;
            playfieldSize = 3;
            dodge = 3;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == slowGrowthIndex)
        {
            sphereQuantity = 3;
            sphereSpawnPosition = 0;
            blastFrequency = 0;
            playfieldSize = 1;
            dodge = 0;
            choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == chasingBlastsIndex)
        {
            sphereQuantity = 5;
            sphereSpawnPosition = 0;
            blastFrequency = 1;
            playfieldSize = 4;
            dodge = 0;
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
            // Position 0 and any position not handled above, such as 11, land here. All
            // sub-spinners return to their first option.
            sphereQuantity = 0;
            sphereSpawnPosition = 0;
            blastFrequency = 0;
            playfieldSize = 0;
            dodge = 0;
            choiceText.color = Color.white;
        }
        return new int[]
        {
            sphereQuantity,
            sphereSpawnPosition,
            blastFrequency,
            playfieldSize,
            dodge,
        };
    }

    public override int getInitialSelection() => 0;

    internal override void CustomStart()
    {
        
    }

    /// <summary>
    /// OptionCircler.ButtonPressed calls this before moving the selection, when this controller is
    /// that spinner's savingDataController. While the preset spinner is on a custom slot, the shown
    /// values are written to that slot before it is left. Fixed presets are never written.
    /// </summary>
    public override void SaveData()
    {
        var selectedPresetIndex = ownOptionCircler.CurrentSelectionIndex;
        // Converts positions 6 to 10 into slots 1 to 5. A value of 0 means no slot is selected.
        int customIndex = 0;
        if (selectedPresetIndex == custom1Index)
            customIndex = 1;
        else if(selectedPresetIndex == custom2Index)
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
                sphereSpawnPosition.CurrentSelectionIndex,
                blastFrequency.CurrentSelectionIndex,
                playfieldSize.CurrentSelectionIndex,
                dodge.CurrentSelectionIndex,
            };
            PlayerPrefsX.SetIntArray(getSaveKey(customIndex), saveData);
        }
    }

    string getSaveKey(int customIndex) => CustomSaveKey + customIndex;

    /// <summary>
    /// A key that is not stored, a null array or an array of the wrong length all yield five zeros,
    /// equal to the standard preset.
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
    /// Custom slots are never considered modified. Example: achtung expects {2,0,4,0,3}. If the
    /// playfield size is changed to 1, the current settings are {2,0,4,1,3}, so the result is true.
    /// Each call also resets the preset text colour.
    /// </summary>
    public override bool SettingsAreModified()
    {
        if(currentPresetIndex == custom1Index ||
            currentPresetIndex == custom2Index ||
            currentPresetIndex == custom3Index ||
            currentPresetIndex == custom4Index ||
            currentPresetIndex == custom5Index)
            return false;
        return !GetPresetSelectionAndSetColor(currentPresetIndex).SequenceEqual(GetCurrentSettings());
    }
}
