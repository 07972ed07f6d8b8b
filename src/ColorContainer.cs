using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// One colour of the game with its ID (unique among all colours; player colours use their index in
/// the palette), the I2 term of its name, how it highlights and fades, and which team side it suits.
/// </summary>
public class ColorContainer {

	// Frames of plain white at the start of a button highlight, so that it is seen even at a low
	// frame rate.
	private const int whiteFramesOfButtonHighlight = 3;

	private Color32 color;
	private int id;
	private string translationTerm;
	private float highlightBrightening;
	private float buttonHighlightBrightening;
	private int buttonHighlightSteps;
	private bool unreadFlag;
	private bool isBlueTeamCompatibleColor;
	private bool isWhiteTeamCompatibleColor;

	public int ScoreDuringLastGame { get; set; }

	/// <summary>
	/// The two brightenings are added to each channel for the highlight colour and for the start
	/// of a button highlight, which then returns to the colour in buttonHighlightSteps steps.
	/// unreadFlag is kept for the palette's data; nothing reads it.
	/// </summary>
	public ColorContainer(byte r, byte g, byte b, float highlightBrightening, float buttonHighlightBrightening, int buttonHighlightSteps,
		int id, string translationTerm, bool unreadFlag, bool isBlueTeamCompatibleColor, bool isWhiteTeamCompatibleColor) {
		this.color = new Color32 (r, g, b, 255);
		this.highlightBrightening = highlightBrightening;
		this.buttonHighlightBrightening = buttonHighlightBrightening;
		this.buttonHighlightSteps = buttonHighlightSteps;
		this.id = id;
		this.translationTerm = translationTerm;
		this.unreadFlag = unreadFlag;
		this.isBlueTeamCompatibleColor = isBlueTeamCompatibleColor;
		this.isWhiteTeamCompatibleColor = isWhiteTeamCompatibleColor;
	}

	public ColorContainer(Color32 color, int id) {
		this.color = color;
		this.id = id;
		this.translationTerm = string.Empty;
	}

	public ColorContainer(Color32 color, ColorIDs id) : this (color, (int)id) {
	}

	public Color32 Color {
		get { return color; }
	}

	public int ID {
		get { return id; }
	}

	public bool IsBlueTeamCompatibleColor {
		get { return isBlueTeamCompatibleColor; }
	}

	public bool IsWhiteTeamCompatibleColor {
		get { return isWhiteTeamCompatibleColor; }
	}

	public string GetTranslationTerm() {
		return translationTerm;
	}

	/// <summary>
	/// The colour's name in the current language.
	/// </summary>
	public string getName() {
		return LocalizationManager.GetTermTranslation (translationTerm);
	}

	/// <summary>
	/// Same colour means same ID; null is never the same.
	/// </summary>
	public bool sameColor(ColorContainer other) {
		return other != null && other.id == id;
	}

	public Color32 getButtonHighlightColor() {
		return brightened (highlightBrightening);
	}

	/// <summary>
	/// A few frames of white, then from the brightened colour back to the colour itself.
	/// </summary>
	public List<Color32> getHighlightingProgressionForButton() {
		List<Color32> progression = new List<Color32> ();
		for (int i = 0; i < whiteFramesOfButtonHighlight; i++) {
			progression.Add (new Color32 (255, 255, 255, 255));
		}
		for (int i = 0; i <= buttonHighlightSteps; i++) {
			progression.Add (brightened (buttonHighlightBrightening * (buttonHighlightSteps - i) / Mathf.Max (buttonHighlightSteps, 1)));
		}
		return progression;
	}

	/// <summary>
	/// steps colours from the colour at startAlpha towards fully transparent: entry i has
	/// startAlpha * (steps - i) / steps.
	/// </summary>
	public List<Color32> getFadeProgression(byte startAlpha, int steps) {
		List<Color32> progression = new List<Color32> ();
		for (int i = 0; i < steps; i++) {
			progression.Add (new Color32 (color.r, color.g, color.b, (byte)(startAlpha * (steps - i) / steps)));
		}
		return progression;
	}

	private Color32 brightened(float amount) {
		return new Color32 (brighten (color.r, amount), brighten (color.g, amount), brighten (color.b, amount), color.a);
	}

	private static byte brighten(byte channel, float amount) {
		return (byte)Mathf.Min (255f, channel + amount);
	}
}
