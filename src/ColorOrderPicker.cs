using System.Collections.Generic;

/// <summary>
/// Hands out the player colours on player select in the palette's order, each to one player at a
/// time. In team mode a side can be forced: the left team is blue (blue/red) or black
/// (black/white), the right team red or white.
/// </summary>
public class ColorOrderPicker {

	public enum TeamColorType {
		BlueRed,
		BlackWhite
	}

	public enum ForceTeamSide {
		none,
		left,
		right
	}

	private List<ColorContainer> colors = new List<ColorContainer> ();
	private List<ColorContainer> usedColors = new List<ColorContainer> ();
	private TeamColorType teamColorType = TeamColorType.BlueRed;

	public void Initialize(List<ColorContainer> colorsInOrder) {
		colors = new List<ColorContainer> (colorsInOrder);
		usedColors = new List<ColorContainer> ();
	}

	/// <summary>
	/// Switches the team colours; the colours on screen stay taken.
	/// </summary>
	public void AdjustToDifferentTeamColors(List<ColorContainer> colorsInUse, TeamColorType newTeamColorType) {
		teamColorType = newTeamColorType;
		usedColors = new List<ColorContainer> ();
		foreach (ColorContainer color in colorsInUse) {
			takeColor (color);
		}
	}

	/// <summary>
	/// The first free colour for the side; if the side has none left, the first free colour at all;
	/// null when every colour is taken. The colour stays free until takeColor.
	/// </summary>
	public ColorContainer GetNextUnusedColor(ForceTeamSide side) {
		ColorContainer firstUnused = null;
		foreach (ColorContainer color in colors) {
			if (usedColors.Contains (color)) {
				continue;
			}
			if (side == ForceTeamSide.none || isLeftTeamColor (color) == (side == ForceTeamSide.left)) {
				return color;
			}
			if (firstUnused == null) {
				firstUnused = color;
			}
		}
		return firstUnused;
	}

	public void takeColor(ColorContainer color) {
		if (color != null && !usedColors.Contains (color)) {
			usedColors.Add (color);
		}
	}

	public void returnColor(ColorContainer color, bool inTeamMode) {
		usedColors.Remove (color);
	}

	private bool isLeftTeamColor(ColorContainer color) {
		if (teamColorType == TeamColorType.BlueRed) {
			return color.IsBlueTeamCompatibleColor;
		}
		return !color.IsWhiteTeamCompatibleColor;
	}
}
