using UnityEngine;
using I2.Loc;

/// <summary>
/// On map select in Play, tells whether the current mode's rules are standard or modified; modified
/// rules show in the same teal as a non-standard option.
/// </summary>
public class ModifierDisplay : MonoBehaviour {

	public DynamicText modifierText;
	public Localize standardRulesTerm;
	public Localize modifiedRulesTerm;
	public OptionCirclerCollection arenaOptionCirclers;
	public OptionCirclerCollection trailsOptionCirclers;
	public OptionCirclerCollection rainOptionCirclers;
	public OptionCirclerCollection goalOptionCirclers;

	public void prepareForVisibility(){
		if (AnyModificationActive()){
			modifierText.SetText(LocalizationManager.GetTermTranslation(modifiedRulesTerm.Term));
			modifierText.color = OptionCircler.highlightNonStandardSelectionColor;
		} else {
			modifierText.SetText(LocalizationManager.GetTermTranslation(standardRulesTerm.Term));
			modifierText.color = Color.white;
		}
	}

	/// <summary>
	/// Team modes share the page of their base mode; the tutorial has no modifiers.
	/// </summary>
	private bool AnyModificationActive(){
		OptionCirclerCollection collection;
		switch (MainMenuController.Instance.GameModeMenuPart){
			case MainMenuController.GameModeMenu.Arena:
			case MainMenuController.GameModeMenu.ArenaTeam:
				collection = arenaOptionCirclers;
				break;
			case MainMenuController.GameModeMenu.Trails:
			case MainMenuController.GameModeMenu.TrailsTeam:
				collection = trailsOptionCirclers;
				break;
			case MainMenuController.GameModeMenu.Rain:
				collection = rainOptionCirclers;
				break;
			case MainMenuController.GameModeMenu.Goal:
				collection = goalOptionCirclers;
				break;
			default:
				return false;
		}
		foreach (OptionCircler circler in collection.circlers){
			if (circler.SelectedOptionIsNotStandard()){
				return true;
			}
		}
		return false;
	}
}
