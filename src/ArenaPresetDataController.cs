/*
 * Applies an arena preset to five other option circlers and keeps up to five player-defined
 * presets in PlayerPrefs. Choosing a preset looks up or loads a five-entry index array (sphere
 * quantity, spawn position, blast frequency, playfield size, dodge) and pushes each entry into its
 * circler, while the preset label color marks a built-in, custom or default choice. SaveData
 * writes the five current indices only when a custom slot is selected, and SettingsAreModified
 * compares a built-in preset's array with the live selections.
 */
using UnityEngine;
using I2.Loc;
using System.Linq;

public class ArenaPresetDataController : SavingDataController {

    public DynamicText choiceText;

    public  OptionCircler sphereQuantity;
    public OptionCircler sphereSpawnPosition;
    public OptionCircler blastFrequency;
    public OptionCircler playfieldSize;
    public OptionCircler dodge;

    /// <summary>
    /// Label color shown while one of the custom slots is selected.
    /// </summary>
    public static readonly Color32 highlightCustomPresetColor = new Color32(128, 112, 0, 255);


    /// <summary>
    /// Last preset index passed to reactToSelection; SettingsAreModified reads it to know which
    /// preset to compare against.
    /// </summary>
    private int currentPresetIndex;
    
    
   //this must be the same as the order of settings in the menu
    private int kingOfTheHillIndex = 1;
    private int claustrophobiaIndex = 2;
    private int chasingBlastsIndex = 3;
    private int slowGrowthIndex = 4;
    private int madnessIndex = 5;

    /// <summary>
    /// Indices 6 to 10 are the custom slots; both SaveData and GetPresetSelectionAndSetColor map
    /// them to save slots 1 to 5.
    /// </summary>
    private int custom1Index = 6;
    private int custom2Index = 7;
    private int custom3Index = 8;
    private int custom4Index = 9;
    private int custom5Index = 10;

    /// <summary>
    /// Prefix for each slot's key; getSaveKey appends the slot number, giving keys such as
    /// "ArenaPresetDataCustom3".
    /// </summary>
    private const string CustomSaveKey = "ArenaPresetDataCustom";

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        this.currentPresetIndex = selectionIndex;
        // The array order must match GetCurrentSettings and the saved arrays: quantity, spawn
        // position, blast frequency, size, dodge.
        int[] presetSelection = GetPresetSelectionAndSetColor(selectionIndex);
        this.sphereQuantity.selectOptionByIndex(presetSelection[0]);
        this.sphereSpawnPosition.selectOptionByIndex(presetSelection[1]);
        this.blastFrequency.selectOptionByIndex(presetSelection[2]);
        this.playfieldSize.selectOptionByIndex(presetSelection[3]);
        this.dodge.selectOptionByIndex(presetSelection[4]);
    }

    private int[] GetCurrentSettings()
    {
        return new int[] { this.sphereQuantity.CurrentSelectionIndex, this.sphereSpawnPosition.CurrentSelectionIndex, this.blastFrequency.CurrentSelectionIndex, this.playfieldSize.CurrentSelectionIndex,
    this.dodge.CurrentSelectionIndex};
    }

    /// <summary>
    /// Returns the option indices for a preset and, as a side effect, recolors choiceText; index 0
    /// or any unmatched index falls through to all zeros with a white label.
    /// </summary>
    private int[] GetPresetSelectionAndSetColor(int selectionIndex)
    {
        int sphereQuantity = 0;
        int sphereSpawnPosition = 0;
        int blastFrequency = 0;
        int playfieldSize = 0;
        int dodge = 0;
        if (selectionIndex == madnessIndex)
        {
            sphereQuantity = 2;
            sphereSpawnPosition = 0;
            blastFrequency = 3;
            playfieldSize = 4;
            dodge = 0;
            this.choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if(selectionIndex == kingOfTheHillIndex)
        {
            sphereQuantity = 1;
            sphereSpawnPosition = 2;
            blastFrequency = 4;
            playfieldSize = 0;
            dodge = 0;
            this.choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if(selectionIndex == claustrophobiaIndex)
        {
            sphereQuantity = 4;
            sphereSpawnPosition = 0;
            blastFrequency = 4;
            playfieldSize = 3;
            dodge = 1;
            this.choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == slowGrowthIndex)
        {
            sphereQuantity = 3;
            sphereSpawnPosition = 0;
            blastFrequency = 0;
            playfieldSize = 1;
            dodge = 0;
            this.choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == chasingBlastsIndex)
        {
            sphereQuantity = 5;
            sphereSpawnPosition = 0;
            blastFrequency = 1;
            playfieldSize = 4;
            dodge = 0;
            this.choiceText.color = OptionCircler.highlightNonStandardSelectionColor;
        }
        else if (selectionIndex == custom1Index)
        {
            // Custom slots return the saved array from GetLoadData, or five zeros when nothing
            // valid is stored.
            this.choiceText.color = highlightCustomPresetColor;
            return GetLoadData(1);
        }
        else if (selectionIndex == custom2Index)
        {
            this.choiceText.color = highlightCustomPresetColor;
            return GetLoadData(2);
        }
        else if (selectionIndex == custom3Index)
        {
            this.choiceText.color = highlightCustomPresetColor;
            return GetLoadData(3);
        }
        else if (selectionIndex == custom4Index)
        {
            this.choiceText.color = highlightCustomPresetColor;
            return GetLoadData(4);
        }
        else if (selectionIndex == custom5Index)
        {
            this.choiceText.color = highlightCustomPresetColor;
            return GetLoadData(5);
        }
        else
        {
            this.choiceText.color = Color.white;
        }
        return new int[] { sphereQuantity, sphereSpawnPosition, blastFrequency, playfieldSize, dodge };
    }

    public override int getInitialSelection()
    {
        return 0;
    }

    internal override void CustomStart()
    {
    }

    public override void SaveData()
    {
        // ownOptionCircler comes from the base class; its current index tells which preset row is
        // shown.
        int selectedPreset = this.ownOptionCircler.CurrentSelectionIndex;
        int customIndex = 0;
        if (selectedPreset == this.custom1Index) customIndex = 1;
        else if (selectedPreset == this.custom2Index) customIndex = 2;
        else if (selectedPreset == this.custom3Index) customIndex = 3;
        else if (selectedPreset == this.custom4Index) customIndex = 4;
        else if (selectedPreset == this.custom5Index) customIndex = 5;

        // Built-in presets are never written; only a custom slot stores the current circler
        // indices, for example preset index 8 saves under slot 3.
        if(customIndex != 0)
        {
            int[] settings = new int[5];
            settings[0] = this.sphereQuantity.CurrentSelectionIndex;
            settings[1] = this.sphereSpawnPosition.CurrentSelectionIndex;
            settings[2] = this.blastFrequency.CurrentSelectionIndex;
            settings[3] = this.playfieldSize.CurrentSelectionIndex;
            settings[4] = this.dodge.CurrentSelectionIndex;
            PlayerPrefsX.SetIntArray(getSaveKey(customIndex), settings);
        }
    }

    private string getSaveKey(int customIndex)
    {
        return ArenaPresetDataController.CustomSaveKey + customIndex;
    }

    /// <summary>
    /// Falls back to five zeros when the key is missing or the stored array is null or not exactly
    /// five entries long.
    /// </summary>
    private int[] GetLoadData(int customIndex)
    {
        string key = getSaveKey(customIndex);
        int[] defaultData = new int[5];
        if (PlayerPrefsWrapper.HasKey(key))
        {
            int[] loadedData = (PlayerPrefsX.GetIntArray(key));
            if (loadedData != null && loadedData.Length == 5)
            {
                return loadedData;
            }
            return defaultData;
        }
        return defaultData;
    }

    public override bool SettingsAreModified()
    {
        //I can't have the preset modified, if it is already modified!
        if (currentPresetIndex == this.custom1Index || currentPresetIndex == this.custom2Index || currentPresetIndex == this.custom3Index 
            || currentPresetIndex == this.custom4Index || currentPresetIndex == this.custom5Index)
        {
            return false;
        }
        // For a built-in preset, returns true as soon as any of the five live indices differs from
        // the preset array; for index 0 that means any non-zero selection. This call also resets
        // choiceText's color.
        return !GetPresetSelectionAndSetColor(currentPresetIndex).SequenceEqual(GetCurrentSettings());
    }
}
