/*
 * Draws one ink droplet sphere with a RageSpline and changes its color by swapping whole
 * vertex-color arrays, without rebuilding the mesh. initializeDroppletColors and
 * initializeExplosionColors fill static tables shared by every instance. They fill the spline with
 * each color and read back its mesh colors, and they must run before anything looks up entries by
 * color ID. FixedUpdateCustom alternates normal and highlight arrays to flash. advanceExplosion
 * steps through a fade table kept in time by the owning InkDroppletScript. In colorblind mode a
 * symbol child object is laid over the sphere.
 */
using UnityEngine;
using System.Collections.Generic;

public class InkDroppletSphereScript : MonoBehaviour
{
	public ColorContainer color;
	public Color32 colorShowoff;
	public RageSpline rageSpline;
	/// <summary>
	/// Baked vertex arrays, one per color, in the order of the global color list and indexed by
	/// ColorContainer.ID.
	/// </summary>
	private static List<Color32[]> allPossibleColors = null;
	private static List<Color32[]> allHighlightingColors;
	private InkDroppletScript owner;
	private Mesh mesh;
	private List<Color32[]> currentFadeColors;
	public RageSpline colorblindSymbol;
	private GameObject ownGameObject;
	private Transform ownTransform;

	private static int awoken = 0;

	private bool flashing = false;
	private bool flashedNormalColor = false;
	private int flashCounter = 0;
	/// <summary>
	/// A flash phase ends when the counter passes 5: six increments after the reset to 0, so seven
	/// calls per phase.
	/// </summary>
	private const int flashCounterMax = 5;
	private bool firstFlashSkipped = false;
	private bool flashOnlyOnce = true;

	/// <summary>
	/// For each color ID, 43 baked vertex arrays along that color's fade progression.
	/// </summary>
	private static List<List<Color32[]>> allPossibleFadeColors;

	public ColorContainer getColor()
	{
		return color;
	}
	
	public void setProperties(float vertexDensity, float aliasingWidth)
	{
		// e.g. a density of 2.3 gives ceil(9.2) = 10 vertices.
		rageSpline.SetVertexCount((int)Mathf.Ceil(vertexDensity * 4.0f));
		rageSpline.SetAntialiasingWidth (aliasingWidth);
		rageSpline.RefreshMesh ();
		rageSpline.Awake ();
	}

	public void initializeEachOne(InkDroppletScript owner)
	{
		this.owner = owner;
		ownGameObject = gameObject;
		ownTransform = transform;
		// Caches the mesh that advanceExplosion writes to, so this must run before any explosion.
		mesh = rageSpline.Mfilter.mesh;
		rageSpline.Awake ();
	}

	public GameObject getOwnGameobject()
	{
		return ownGameObject;
	}
	
	public Transform getOwnTransform()
	{
		return ownTransform;
	}
	
	public void initializeDroppletColors()
	{
		allPossibleColors = new List<Color32[]>();
		allHighlightingColors = new List<Color32[]>();
		List<ColorContainer> listColors = GlobalColors.getPlayerColorsCopyPlusWhitPlusBlackPlusTeamColors();
		for (int i = 0; i < listColors.Count; i++)
		{
			rageSpline.SetFillColor1 (listColors[i].Color);
			rageSpline.RefreshMesh (false, false, false);
			// Reading colors32 returns a copy, so each entry keeps its own snapshot. The spline
			// keeps the last baked color until a color is assigned.
			Color32[] allVertCols = rageSpline.Mfilter.mesh.colors32;
			allPossibleColors.Add (allVertCols);
		}

		for (int i = 0; i < listColors.Count; i++)
		{
			// Highlight arrays are baked in the same order, so one ID indexes both tables.
			rageSpline.SetFillColor1 (listColors[i].getButtonHighlightColor());
			rageSpline.RefreshMesh (false, false, false);
			Color32[] allVertCols = rageSpline.Mfilter.mesh.colors32;
			allHighlightingColors.Add (allVertCols);
		}
	
	}

	public void changeColorAndDisableFlash(ColorContainer newColor)
	{
		// The symbol is chosen from the color as passed in, before the colorblind substitution
		// below.
		AddColorBlindSymbolIfNeeded (newColor);

		if (GlobalData.IsColorblindModeActivated())
		{
			// In practice mode every player or player-team color is drawn with the black-team
			// alternative; otherwise only the white and black team colors are swapped.
			if (GlobalData.GameModeIsPracticeMode())
			{
				if (GlobalColors.IsPlayerOrPlayerTeamColor (newColor))
					newColor = newColor = GlobalColors.GetColorblindBlackTeamAlternativeColor ();
			}
			else
			{
				if (newColor == GlobalColors.GetTeamColorWhite ())
					newColor = GlobalColors.GetColorblindWhiteTeamAlternativeColor ();
				else if (newColor == GlobalColors.GetTeamColorBlack ())
					newColor = GlobalColors.GetColorblindBlackTeamAlternativeColor ();
			}
		}

		flashing = false;
		color = newColor;
		colorShowoff = newColor.Color;
		// The ID must be a valid index into the baked table.
		rageSpline.Mfilter.mesh.colors32 = allPossibleColors[newColor.ID];
	}

	private void AddColorBlindSymbolIfNeeded(ColorContainer playerColor)
	{
		// Any earlier symbol is destroyed first, so the sphere never carries more than one.
		if (colorblindSymbol != null)
			Destroy (colorblindSymbol.gameObject);

		// Colors with ID 12 or 13 get no symbol.
		if (GlobalData.IsColorblindModeActivated() && playerColor.ID != 12 && playerColor.ID != 13)
		{
			bool useHighVertexDensitySymbol = true;
			GameObject colorblindDataObjectPrefab;
			bool useOutline = false;
			float addedRotation = 0f;
			bool useOppositeColors = false;

			// In practice mode, player colors share the white-team symbol: a cross turned 45
			// degrees and filled with the white team color.
			if (GlobalData.GameModeIsPracticeMode () && GlobalColors.IsPlayerOrPlayerTeamColor (playerColor))
			{
				colorblindDataObjectPrefab = GlobalVariablesSetter.GetInstance ().colorblind_cross;
				addedRotation = 45f;
				useOppositeColors = true;
				playerColor = GlobalColors.GetTeamColorWhite ();
			}
			else
			{
				if (playerColor == GlobalColors.GetTeamColorWhite ())
				{
					colorblindDataObjectPrefab = GlobalVariablesSetter.GetInstance ().colorblind_cross;
					addedRotation = 45f;
					useOppositeColors = true;
				}
				else if (playerColor == GlobalColors.GetTeamColorBlack ())
				{
					// The black team gets a dot that is filled with its own color.
					colorblindDataObjectPrefab = GlobalVariablesSetter.GetInstance ().colorblind_dot;
					addedRotation = 45f;
					useOppositeColors = true;
				}
				else
				{
					colorblindDataObjectPrefab = GlobalVariablesSetter.GetInstance ().GetColorBlindSymbolForColor (playerColor);
				}
			}

			

			// Symbols that need only one vertex density get density 1; the others copy the
			// sphere's density.
			if (GlobalVariablesSetter.GetInstance ().ColorBlindSymbolNeedMoreThanOneVerticeDensity (colorblindDataObjectPrefab) == false)
			{
				useHighVertexDensitySymbol = false;
			}

			GameObject colorblindDataObject = Instantiate (colorblindDataObjectPrefab);
			colorblindSymbol = colorblindDataObject.GetComponent<RageSpline>();
			ColorblindSymbol colorblindSymbolChar = colorblindDataObject.GetComponent<ColorblindSymbol>();
			colorblindSymbol.gameObject.SetActive (true);



			if (useOppositeColors)
			{
				colorblindSymbol.SetFillColor1 (playerColor.Color);
			}
			else
			{
				colorblindSymbol.SetFillColor1 (GlobalVariablesSetter.GetInstance ().GetColorBlindSymbolColorForColor (playerColor));
			}
			

			if (useOutline)
			{
				colorblindSymbol.outline = RageSpline.Outline.Loop;
				colorblindSymbol.outlineColor1 = playerColor.Color;
				colorblindSymbol.fill = RageSpline.Fill.None;
				
				colorblindSymbol.OutlineWidth = colorblindSymbol.OutlineWidth * 2f;
			}
			
			if (useHighVertexDensitySymbol)
			{
				colorblindSymbol.VertexDensity = rageSpline.VertexDensity;
			}else{
				colorblindSymbol.VertexDensity = 1;
			}
			
			colorblindSymbol.antiAliasingWidth = rageSpline.antiAliasingWidth;
			
			colorblindSymbol.RefreshMesh();
			colorblindDataObject.transform.parent = transform;
			// Sits at local z -0.5 and is turned by the prefab's fixed angle plus the extra 45
			// degrees where set.
			colorblindDataObject.transform.localPosition = new Vector3 (0, 0, -0.5f);
			colorblindDataObject.transform.localEulerAngles = new Vector3 (0, 0, colorblindSymbolChar.alwaysRotateByXdegrees + addedRotation);

			// The dot is scaled to 0.5 and every other symbol to 0.6.
			if (colorblindDataObjectPrefab == GlobalVariablesSetter.GetInstance ().colorblind_dot)
			{
				colorblindDataObject.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
			}
			else
			{
				colorblindDataObject.transform.localScale = new Vector3 (0.6f, 0.6f, 1f);
			}

			// Copies the sphere's layer and current visibility; setVisible keeps the two in step
			// afterwards.
			colorblindDataObject.gameObject.layer = this.gameObject.layer;
			
			colorblindSymbol.Visible = rageSpline.Visible;
		}
	}
	
	public void flashContinuously()
	{
		flashing = true;
		flashedNormalColor = true;
		// Starting at int.MaxValue makes the next FixedUpdateCustom switch to the highlight at
		// once.
		flashCounter = int.MaxValue;
		flashOnlyOnce = false;
		// With firstFlashSkipped false, the first highlight lasts two phases (14 calls) before the
		// regular seven-call alternation.
		firstFlashSkipped = false;
	}
	
	public void flashOnce()
	{
		flashing = true;
		flashedNormalColor = true;
		flashCounter = int.MaxValue;
		flashOnlyOnce = true;
		// Shows the highlight for one seven-call phase, then restores the normal color and stops
		// flashing.
		firstFlashSkipped = true;
	}
	
	public void setVisible(bool visible)
	{
		rageSpline.Visible = visible;
		if (colorblindSymbol != null)
			colorblindSymbol.Visible = visible;
		
	}

	public void FixedUpdateCustom()
	{
		if (flashing)
		{
			if (flashedNormalColor)
			{
				if (flashCounter > flashCounterMax)
				{
					rageSpline.Mfilter.mesh.colors32 = allHighlightingColors[color.ID];
					flashedNormalColor = false;
					flashCounter = 0;
				}
				else
				{
					flashCounter++;
				}
			}
			else
			{
				if (flashCounter > flashCounterMax)
				{
					// Without a skipped first flash, this phase end leaves the highlight on and
					// only marks the skip as done.
					if(firstFlashSkipped)
					{
						rageSpline.Mfilter.mesh.colors32 = allPossibleColors[color.ID];
						flashCounter = 0;
						flashedNormalColor = true;
					}
					else
					{
						flashCounter = 0;
						firstFlashSkipped = true;
						flashedNormalColor = true;
					}
					
					
					
					if (flashOnlyOnce)
					{
						flashing = false;
					}
				}
				else
				{
					flashCounter++;
				}
			}
		}
		
	}
	
	public void reset()
	{
		// Stops flashing without rewriting the mesh colors.
		flashing = false;
		flashedNormalColor = false;
	}
	
	public void advanceExplosion()
	{
		// TimeStepsForExplosionPassed must stay within 0 to 42, and initializeExplosion must have
		// picked the table first.
		mesh.colors32 = currentFadeColors[owner.TimeStepsForExplosionPassed];
	}
	
	public void initializeExplosion()
	{
		// The table is chosen once, so later color changes don't alter an explosion already
		// running.
		currentFadeColors = allPossibleFadeColors [color.ID];
	}

	internal void initializeExplosionColors()
	{
		List<ColorContainer> listColors = GlobalColors.getPlayerColorsCopyPlusWhitPlusBlackPlusTeamColors();
		allPossibleFadeColors = new List<List<Color32[]>> ();

		for (int j = 0; j < listColors.Count; j++)
		{
			// Asks for 43 fade entries, which the loop below reads and bakes one by one.
			List<Color32> currentPossibleFadeColors = listColors [j].getFadeProgression (255, 43);
			allPossibleFadeColors.Add (new List<Color32[]> ());

			for (int i = 0; i < 43; i++)
			{
				Color32 color = currentPossibleFadeColors [i];

				rageSpline.SetFillColor1 (color);
				rageSpline.RefreshMesh (false, false, false); 
				Color32[] allVertCols = rageSpline.Mfilter.mesh.colors32;
				allPossibleFadeColors [j].Add (allVertCols);
			}
		}
	}
}
