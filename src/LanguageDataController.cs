/*
 * Connects the language menu to the I2 localization manager. A selection converts the chosen
 * RailsLanguage to a language identifier and assigns it to LocalizationManager.CurrentLanguage.
 * The initial selection works the other way, comparing the current language name with each
 * TranslatedLanguage and returning that language's position in languageOptions.
 * ForceLanguageUpdate switches to another language and back so the current language is assigned
 * again.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class LanguageDataController : DataController
{
    /// <summary>
    /// The order of this list defines the menu; reactToSelection and getInitialSelection both
    /// translate through positions in it.
    /// </summary>
    public List<LocalizationHelper.RailsLanguage> languageOptions = new List<LocalizationHelper.RailsLanguage>();

    private const string NXhasDeterminedLanguageOnFirstBootupSaveKey = "NXhasDeterminedLanguageOnFirstBootup";

    public override void reactToSelection(Localize selection, int selectionIndex)
    {
        // selectionIndex must lie within languageOptions; for example index 2 takes the third
        // configured language.
        string identifier = LocalizationHelper.LanguageEnumToLanguageIdentifier(languageOptions[selectionIndex]);
        // The assignment itself switches the language; this class keeps no copy of the choice.
        LocalizationManager.CurrentLanguage = identifier;
    }

    public override int getInitialSelection()
    {
        // Each branch returns IndexOf, which gives -1 if that language was left out of
        // languageOptions.
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.English.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.English);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.German.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.German);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Arabic.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Arabic);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.ChineseSimplified.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.ChineseSimplified);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.ChineseTraditional.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.ChineseTraditional);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.French.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.French);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Hindi.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Hindi);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Italian.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Italian);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Japanese.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Japanese);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Korean.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Korean);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.PortugueseBrazil.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.PortugueseBrazil);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Russian.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Russian);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.SpanishSpain.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.SpanishSpain);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.SpanishMexiko.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.SpanishMexiko);
        }
        if (LocalizationManager.CurrentLanguage == TranslatedLanguage.Dutch.GetName())
        {
            return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.Dutch);
        }

        // Any current language not matched above is shown as English.
        return languageOptions.IndexOf(LocalizationHelper.RailsLanguage.English);
    }


    /// <summary>
    /// Sets a different language and then the original one, so the final assignment is a real
    /// change from the previous value; the detour is English unless English is current, in which
    /// case German.
    /// </summary>
    public static void ForceLanguageUpdate()
    {
        string originalLanguage = LocalizationManager.CurrentLanguage;
        string altLanguage;

        if (originalLanguage != TranslatedLanguage.English.GetName())
        {
            altLanguage = TranslatedLanguage.English.GetName();
        }
        else
        {
            altLanguage = TranslatedLanguage.German.GetName();
        }

        LocalizationManager.CurrentLanguage = altLanguage;
        LocalizationManager.CurrentLanguage = originalLanguage;
    }

    internal override void CustomStart()
    {
    }
}
