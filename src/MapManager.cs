/*
 * Keeps the scene's maps and switches between them, both for a match and for the map-picking
 * presenter. customStart registers the singleton and prepares every map with rail-depth
 * adjustment. getAndSetupMap and the tutorial getters then activate only the requested map and
 * size the rain border, rain triangles and playfield background to GlobalData.getMapZoom(). For
 * the presenter, prepareForMapPresentations prepares the maps without depth adjustment and sorts
 * them into per-mode lists. initializeForCurrentPresentingMode then picks the list for
 * GlobalData.GameMode and restores that mode's last index, and the next/previous methods step
 * through that list. getRandomMapIdentifier draws from the same active list, so that list must be
 * set first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
{
	/// <summary>
	/// Set by customStart and returned by Instance; it is null until customStart has run.
	/// </summary>
	private static MapManager instance;
	/// <summary>
	/// Returned by getAndSetupTutorialMap01 and activated through the same setup as a map looked up
	/// by name.
	/// </summary>
	public Map tutorialMap_01;
	public Map tutorialMap_02;
	[Header("Rain")]
	public GameObject RainBorder;
	public RageSpline RainBorderSpline;
	public GameObject RainTriangles;
	public RageSpline RainTriangleTop1;
	public RageSpline RainTriangleTop2;
	public RageSpline RainTriangleTop3;
	public RageSpline RainTriangleTop4;
	public RageSpline RainTriangleBottom1;
	public RageSpline RainTriangleBottom2;
	public RageSpline RainTriangleBottom3;
	public RageSpline RainTriangleBottom4;
	public GameObject practiceScoreLabelParent;
	public RageSpline RainTriangleTopGrey;
	public RageSpline RainTriangleTopOverlay;
	public RageSpline RainTriangleBottomGrey;
	public Transform rainDroppletSpawnPosition;
	public GameObject rainStuff;
	public GameObject PlayfieldBackground;
	public GameObject PlayfieldBackgroundBorder;
	public RageSpline LevelBackgroundGraphic;
	/// <summary>
	/// Fill colour given to the cloned background in
	/// MapPresenter_InitializeOnlyAvailableInPaidVersionBackground.
	/// </summary>
	public Color32 onlyAvailableInPaidVersionBackgroundColor;
	private RageSpline OnlyAvailableInPaidVersionBackground;

	/// <summary>
	/// Every map the manager controls: lookup, activation, preparation and the presenter lists are
	/// all built by iterating it.
	/// </summary>
	public List<Map> allMaps = new List<Map>();

	/// <summary>
	/// Static, so CurrentMapPresenter_Index can expose it without an instance.
	/// </summary>
	private static int mapPresenter_CurrentMapIndex;
	public static int CurrentMapPresenter_Index { get { return mapPresenter_CurrentMapIndex; } }
	/// <summary>
	/// Reads the static presenter list, which is null until initializeForCurrentPresentingMode
	/// assigns it.
	/// </summary>
	public static int CurrentMapPresenter_MapCount { get { return mapPresenter_currentMapList.Count; } }

	public int MapPresenter_CurrentMapIndex
	{
		get
		{
			return mapPresenter_CurrentMapIndex;
		}
		// Besides the shared index, the setter stores the value in the last...Index field for the
		// current GlobalData.GameMode, so returning to a mode restores its position. Team variants
		// share the field of their plain play mode.
		set
		{
			if (GlobalData.GameMode == GameMode.RainPlay)
			{
				lastRainPlayIndex = value;
			}
			if (GlobalData.GameMode == GameMode.RainPractice)
			{
				lastRainPracticeIndex = value;
			}
			if (GlobalData.GameMode == GameMode.GoalPlay)
			{
				lastGoalPlayIndex = value;
			}
			if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay)
			{
				lastArenaPlayIndex = value;
			}
			if (GlobalData.GameMode == GameMode.ArenaPractice)
			{
				lastArenaPracticeIndex = value;
			}
			if (GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
			{
				lastTrailsPlayIndex = value;
			}
			if (GlobalData.GameMode == GameMode.TrailsPractice)
			{
				lastTrailsPracticeIndex = value;
			}
			mapPresenter_CurrentMapIndex = value;
		}
	}

	/// <summary>
	/// Per-mode presenter lists, filled and sorted by organizeMapsForPresenter; a map appears in
	/// every list whose suitability flag it sets.
	/// </summary>
	private List<Map> mapsSuitableForArenaPlay = new List<Map>();
	private List<Map> mapsSuitableForTrailsPlay = new List<Map>();
	private List<Map> mapsSuitableForRainPlay = new List<Map>();
	private List<Map> mapsSuitableForGoalPlay = new List<Map>();
	private List<Map> mapsSuitableForArenaPractice = new List<Map>();
	private List<Map> mapsSuitableForTrailsPractice = new List<Map>();
	private List<Map> mapsSuitableForRainPractice = new List<Map>();

	//Rain Stuff
	public float maximumRainNetWidth = 0.185f;
	public float minimumRainNetWidth = 0.05f;
	public float rainTriangleWidth = 0.165f;
	public float rainTriangleWidthSmallOne = 0.15f;
	public float rainInnerTriangleWidthPercentage = 0.5f;

	//MapPresenter variables
	public static MapManager Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Must run before Instance is used. It prepares every map with rail-depth adjustment turned
	/// on.
	/// </summary>
	public void customStart()
	{
		instance = this;
		prepareAndAddAllMaps(true);
	}
	
	/// <summary>
	/// Prepares the maps without rail-depth adjustment, fills the per-mode lists and sets presenter
	/// vertex density. It then clones the paid-version overlay and shows allMaps[0] at index 0,
	/// until initializeForCurrentPresentingMode swaps in the mode's list.
	/// </summary>
	public void prepareForMapPresentations(float percentageOfHeight)
	{
		practiceScoreLabelParent.SetActive(false);
		prepareAndAddAllMaps(false);
		organizeMapsForPresenter();
		setupVertexDensityForAllMapPresentations(percentageOfHeight);

		PlayfieldBackground.SetActive(true);
		PlayfieldBackgroundBorder.SetActive(false);
		MapPresenter_InitializeOnlyAvailableInPaidVersionBackground();

		// Going through the property also resets the current mode's last index to 0.
		MapPresenter_CurrentMapIndex = 0;
		mapPresenter_currentMap = allMaps[MapPresenter_CurrentMapIndex];
		mapPresenter_currentMap.gameObject.SetActive(true);
	}
	private void setupVertexDensityForAllMapPresentations(float percentageOfHeight)
	{
		// Each map is active only for its setup call and is left inactive afterwards; the caller
		// activates the one to show.
		for (int i = 0; i < allMaps.Count; i++)
		{
			allMaps[i].gameObject.SetActive(true);
			allMaps[i].setupVertexDensityForPresenter(percentageOfHeight);
			allMaps[i].gameObject.SetActive(false);
		}
	}

	private void prepareAndAddAllMaps(bool adjustRailDepth)
	{
		for (int i = 0; i < allMaps.Count; i++)
		{
			allMaps[i].customStart(adjustRailDepth);
		}
	}
	private void organizeMapsForPresenter()
	{
		// Each list is sorted afterwards by its mode's order field through MapOrderComparer, so
		// the practice and play lists of a mode share one ordering.
		for (int i = 0; i < allMaps.Count; i++)
		{

			if (allMaps[i].suitableForGoalPlay)
			{
				mapsSuitableForGoalPlay.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForRainPlay)
			{
				mapsSuitableForRainPlay.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForArenaPlay)
			{
				mapsSuitableForArenaPlay.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForTrailsPlay)
			{
				mapsSuitableForTrailsPlay.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForTrailsPractice)
			{
				mapsSuitableForTrailsPractice.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForRainPractice)
			{
				mapsSuitableForRainPractice.Add(allMaps[i]);
			}
			if (allMaps[i].suitableForArenaPractice)
			{
				mapsSuitableForArenaPractice.Add(allMaps[i]);
			}
		}
		mapsSuitableForArenaPlay.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.arena));
		mapsSuitableForArenaPractice.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.arena));

		mapsSuitableForGoalPlay.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.goal));
		mapsSuitableForRainPlay.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.rain));
		mapsSuitableForRainPractice.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.rain));

		mapsSuitableForTrailsPlay.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.trails));
		mapsSuitableForTrailsPractice.Sort(new MapOrderComparer(MapOrderComparer.MapOrderCompareType.trails));
	}

	public Map getAndSetupMap(string mapIdentifier)
	{
		Map theMap = null;
		// The loop does not stop at a match, so with duplicate identifiers the last one wins. With
		// no match theMap stays null, and setupForMap then deactivates every map.
		for (int i = 0; i < allMaps.Count; i++)
		{
			if (allMaps[i].nameIdentifier.Equals(mapIdentifier))
			{
				theMap = allMaps[i];
			}
		}

		setupForMap(theMap);

		return theMap;
	}

	private void setupForMap(Map theMap)
	{
		activateOnlyOneMap(theMap);
		activateRainBorderIfNeeded();
		activateGeneralGraphics();
	}

	/// <summary>
	/// The chosen map is activated before init and setupVertexDensity run. It must carry a
	/// sizeControllerRainbowArena component, since the GetComponent result is used directly.
	/// </summary>
	private void activateOnlyOneMap(Map theOne)
	{
		for (int i = 0; i < allMaps.Count; i++)
		{
			if (allMaps[i] == theOne)
			{
				allMaps[i].gameObject.SetActive(true);
				allMaps[i].gameObject.GetComponent<sizeControllerRainbowArena>().init();
				allMaps[i].setupVertexDensity();
			}
			else
			{
				allMaps[i].gameObject.SetActive(false);
			}
		}
	}

	public Map getAndSetupTutorialMap01()
	{
		setupForMap(tutorialMap_01);
		return tutorialMap_01;
	}
	public Map getAndSetupTutorialMap02()
	{
		setupForMap(tutorialMap_02);
		return tutorialMap_02;
	}

	private void activateGeneralGraphics()
	{
		PlayfieldBackground.SetActive(true);
		blackBorder.AdjustToScreenHeight();

		// Scales the background uniformly in x and y by the map zoom, with z fixed at 1.
		PlayfieldBackground.transform.localScale = new Vector3(GlobalData.getMapZoom(), GlobalData.getMapZoom(), 1);
	}

	private void activateRainBorderIfNeeded()
	{
		// Rain graphics are shown in rain practice always, and in rain play only while the
		// center-wall modification is off.
		if (GlobalData.GameMode == GameMode.RainPractice || (RainCenterWallDataController.RainWallModification == RainWallModification.off && GlobalData.GameMode == GameMode.RainPlay))
		{
			rainStuff.SetActive(true);
			RainBorder.SetActive(true);
			RainTriangles.SetActive(true);
			RainBorder.transform.localScale = new Vector3(RainBorder.transform.localScale.x, GlobalData.getMapZoom(), 1);
			RainTriangles.transform.localScale = new Vector3(GlobalData.getMapZoom(), GlobalData.getMapZoom(), 1);
			// At or above the standard zoom of 35 the net width is maximumRainNetWidth. Below it,
			// the width scales linearly and is clamped to minimumRainNetWidth: with the defaults,
			// zoom 17.5 gives 0.185*17.5/35 = 0.0925, and zoom 7 gives 0.037, which becomes 0.05.
			if (GlobalData.getMapZoom() >= standardMapZoom)
			{
				RainBorderSpline.transform.localScale = new Vector3(maximumRainNetWidth, RainBorderSpline.transform.localScale.y, 1);
			}
			else
			{
				float rainNetWidth = maximumRainNetWidth * GlobalData.getMapZoom() / standardMapZoom;
				rainNetWidth = Mathf.Max(minimumRainNetWidth, rainNetWidth);
				RainBorderSpline.transform.localScale = new Vector3(rainNetWidth, RainBorderSpline.transform.localScale.y, 1);
			}

			// The multiplier is the net width relative to its maximum. With the defaults at zoom
			// 35, outer = 1 - 0.165 = 0.835 and inner = 1 - 0.15 - 0.5 = 0.35. At zoom 17.5 the
			// multiplier 0.5 cancels the factor 2, giving the same values, and at zoom 70 outer =
			// 1 - 0.5*0.165 = 0.9175. Only Top2/Bottom2 and Top4/Bottom4 are rescaled.
			float rainNetMultiplier = RainBorderSpline.transform.localScale.x / maximumRainNetWidth;
			float scaleTrianglesOuter = 1 - ((standardMapZoom / GlobalData.getMapZoom()) * rainTriangleWidth * rainNetMultiplier);
			float scaleTrianglesInner = 1 - ((standardMapZoom / GlobalData.getMapZoom()) * rainTriangleWidthSmallOne * rainNetMultiplier) - rainInnerTriangleWidthPercentage;
			Vector3 scaleVector3Outer = new Vector3(scaleTrianglesOuter, scaleTrianglesOuter, 1);
			Vector3 scaleVector3Inner = new Vector3(scaleTrianglesInner, scaleTrianglesInner, 1);
			RainTriangleTop2.transform.localScale = scaleVector3Outer;
			RainTriangleBottom2.transform.localScale = scaleVector3Outer;

			RainTriangleTop4.transform.localScale = scaleVector3Inner;
			RainTriangleBottom4.transform.localScale = scaleVector3Inner;

		}
		else
		{
			rainStuff.SetActive(false);
			RainBorder.SetActive(false);
			RainTriangles.SetActive(false);
		}

	}

	public float getRainDroppletSpawnHeight()
	{
		// World-space y of the spawn transform.
		return rainDroppletSpawnPosition.position.y;
	}

	public void disableAllMaps()
	{
		// Hides every map plus the rain and background objects; mapPresenter_currentMap still
		// refers to its last map.
		for (int i = 0; i < allMaps.Count; i++)
		{
			allMaps[i].gameObject.SetActive(false);
		}
		rainStuff.SetActive(false);
		RainBorder.SetActive(false);
		RainTriangles.SetActive(false);
		PlayfieldBackground.SetActive(false);
	}

	public List<Map> getAllMaps()
	{
		// Returns the manager's own list rather than a copy, so changes made by the caller affect
		// the manager.
		return allMaps;
	}

	//*************************
	//---MAP PRESENTER-----
	//*************************
	private Map mapPresenter_currentMap;
	/// <summary>
	/// Static so that CurrentMapPresenter_MapCount can read it. initializeForCurrentPresentingMode
	/// assigns it by reference to one of the per-mode lists.
	/// </summary>
	private static List<Map> mapPresenter_currentMapList;

	public enum PresenterMode
	{
		versus,
		rain,
		goal
	}

	/// <summary>
	/// Hides the old map before showing the new one, wrapping at the end: with three maps, index 2
	/// steps to 3 and resets to 0. MapPresenterPreviousMap mirrors this, turning 0 into -1 and then
	/// 2.
	/// </summary>
	public void MapPresenterNextMap()
	{
		mapPresenter_currentMap.gameObject.SetActive(false);

		MapPresenter_CurrentMapIndex++;
		if (MapPresenter_CurrentMapIndex >= mapPresenter_currentMapList.Count)
		{
			MapPresenter_CurrentMapIndex = 0;
		}
		mapPresenter_currentMap = mapPresenter_currentMapList[MapPresenter_CurrentMapIndex];
		mapPresenter_currentMap.gameObject.SetActive(true);
	}
	public void MapPresenterPreviousMap()
	{
		mapPresenter_currentMap.gameObject.SetActive(false);

		MapPresenter_CurrentMapIndex--;
		if (MapPresenter_CurrentMapIndex < 0)
		{
			MapPresenter_CurrentMapIndex = mapPresenter_currentMapList.Count - 1;
		}
		mapPresenter_currentMap = mapPresenter_currentMapList[MapPresenter_CurrentMapIndex];
		mapPresenter_currentMap.gameObject.SetActive(true);
	}
	public Map mapPresenter_getCurrentMap()
	{
		return mapPresenter_currentMap;
	}

	/// <summary>
	/// The last presenter index for each mode, written by the MapPresenter_CurrentMapIndex setter
	/// and restored by initializeForCurrentPresentingMode.
	/// </summary>
	int lastArenaPlayIndex = 0;
	int lastArenaPracticeIndex = 0;
	int lastTrailsPlayIndex = 0;
	int lastTrailsPracticeIndex = 0;
	int lastRainPlayIndex = 0;
	int lastRainPracticeIndex = 0;
	int lastGoalPlayIndex = 0;
	public MapManager.PresenterMode presenterMode = MapManager.PresenterMode.versus;


	/// <summary>
	/// This reinstantiates a paid version background on top of the old background needed for free version
	/// </summary>
	void MapPresenter_InitializeOnlyAvailableInPaidVersionBackground()
	{
		// The clone takes the parent, scale and local position of LevelBackgroundGraphic, then
		// moves 50 units lower in local z and gets its own fill colour. Each call creates another
		// clone, and the field keeps the newest.
		GameObject backgroundTemp = GameObject.Instantiate(LevelBackgroundGraphic.gameObject);
		backgroundTemp.transform.parent = LevelBackgroundGraphic.transform.parent;
		backgroundTemp.transform.localScale = LevelBackgroundGraphic.transform.localScale;
		backgroundTemp.transform.localPosition = LevelBackgroundGraphic.transform.localPosition;
		backgroundTemp.transform.localPosition += new Vector3(0, 0, -50); ;
		OnlyAvailableInPaidVersionBackground = backgroundTemp.GetComponent<RageSpline>();
		OnlyAvailableInPaidVersionBackground.SetFillColor1(onlyAvailableInPaidVersionBackgroundColor);
		OnlyAvailableInPaidVersionBackground.RefreshMesh();
	}

	public void MapPresenter_ShowOrHideOnlyAvailableInPaidVersionBackground(bool show)
	{
		OnlyAvailableInPaidVersionBackground.gameObject.SetActive(show);
	}

	/// <summary>
	/// Reference zoom for the rain border formulas in activateRainBorderIfNeeded.
	/// </summary>
	const float standardMapZoom = 35.0f;

	public BlackBorder blackBorder;

	/// <summary>
	/// Holds at most five identifiers: once more than four are stored, the oldest is dropped before
	/// the new one is added.
	/// </summary>
	private System.Collections.Generic.List<string> lastRandomlyChoosenMaps = new System.Collections.Generic.List<string>();

	public List<Map> evilArenaMaps = new List<Map>();
	/// <summary>
	/// Counts random requests made from the arena menus. Evil arena maps become eligible only once
	/// it reaches 8, and picking one resets it to 0.
	/// </summary>
	int randomMapRequestsSinceLastEvilMap = 0;

	/// <summary>
	/// This method returns a map identifier string for a random map. It accounts for the current gamemode to only return maps implemented for this gamemode, which can be viewed as incomplete.
	/// </summary>
	/// <param name="currentMap"></param>
	/// <returns></returns>
	public string getRandomMapIdentifier(string currentMap)
	{
		if (MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.Arena || MainMenuController.Instance.GameModeMenuPart == MainMenuController.GameModeMenu.ArenaTeam)
		{
			randomMapRequestsSinceLastEvilMap++;
		}

		// The history records the currentMap argument, not the identifier returned here.
		if (lastRandomlyChoosenMaps.Count > 4)
		{
			lastRandomlyChoosenMaps.RemoveAt(0);
		}
		lastRandomlyChoosenMaps.Add(currentMap);

		while (true)
		{
			// Random.Range with ints excludes its upper bound, so any index of the presenter list
			// can come up. The loop redraws until a candidate passes the evil-map, paid-only and
			// recent-history checks.
			Map theMap = mapPresenter_currentMapList[UnityEngine.Random.Range(0, mapPresenter_currentMapList.Count)];
			// The counter rises only from the arena menus, so in other modes evil maps stay
			// excluded until enough arena requests have accumulated.
			if (randomMapRequestsSinceLastEvilMap < 8 && evilArenaMaps.Contains(theMap))
			{
				continue;
			}
			if (theMap.IsOnlyAvailableInPaid() && AdvertisementManager.GetInstance().GameIsCurrentlyAdSupported())
			{
				continue;
			}
			if (lastRandomlyChoosenMaps.Contains(theMap.nameIdentifier))
			{
				continue;
			}
			if (evilArenaMaps.Contains(theMap))
			{
				randomMapRequestsSinceLastEvilMap = 0;
			}
			return theMap.nameIdentifier;
		}
	}

	internal void initializeForCurrentPresentingMode()
	{
		// Team variants share the list and index of their plain play mode. A mode matching no
		// branch leaves presenterMode, the index and the list as they were.
		if (GlobalData.GameMode == GameMode.RainPlay)
		{
			presenterMode = MapManager.PresenterMode.rain;
			MapPresenter_CurrentMapIndex = lastRainPlayIndex;
			mapPresenter_currentMapList = mapsSuitableForRainPlay;
		}
		else if (GlobalData.GameMode == GameMode.RainPractice)
		{
			presenterMode = MapManager.PresenterMode.rain;
			MapPresenter_CurrentMapIndex = lastRainPracticeIndex;
			mapPresenter_currentMapList = mapsSuitableForRainPractice;
		}
		else if (GlobalData.GameMode == GameMode.GoalPlay)
		{
			presenterMode = MapManager.PresenterMode.goal;
			MapPresenter_CurrentMapIndex = lastGoalPlayIndex;
			mapPresenter_currentMapList = mapsSuitableForGoalPlay;
		}
		else if (GlobalData.GameMode == GameMode.ArenaPlay || GlobalData.GameMode == GameMode.ArenaTeamPlay)
		{
			presenterMode = MapManager.PresenterMode.versus;
			MapPresenter_CurrentMapIndex = lastArenaPlayIndex;
			mapPresenter_currentMapList = mapsSuitableForArenaPlay;
		}
		else if (GlobalData.GameMode == GameMode.ArenaPractice)
		{
			presenterMode = MapManager.PresenterMode.versus;
			MapPresenter_CurrentMapIndex = lastArenaPracticeIndex;
			mapPresenter_currentMapList = mapsSuitableForArenaPractice;
		}
		else if (GlobalData.GameMode == GameMode.TrailsPlay || GlobalData.GameMode == GameMode.TrailsTeamPlay)
		{
			presenterMode = MapManager.PresenterMode.versus;
			MapPresenter_CurrentMapIndex = lastTrailsPlayIndex;
			mapPresenter_currentMapList = mapsSuitableForTrailsPlay;
		}
		else if (GlobalData.GameMode == GameMode.TrailsPractice)
		{
			presenterMode = MapManager.PresenterMode.versus;
			MapPresenter_CurrentMapIndex = lastTrailsPracticeIndex;
			mapPresenter_currentMapList = mapsSuitableForTrailsPractice;
		}

		// Hides the previously shown map before the restored index is applied to the newly chosen
		// list.
		if (mapPresenter_currentMap != null)
		{
			mapPresenter_currentMap.gameObject.SetActive(false);
		}

		mapPresenter_currentMap = mapPresenter_currentMapList[MapPresenter_CurrentMapIndex];
		mapPresenter_currentMap.gameObject.SetActive(true);

		// The rain presenter shows the border in a fixed grey but keeps the triangles hidden;
		// every other mode hides all rain objects.
		if (presenterMode == PresenterMode.rain)
		{
			rainStuff.SetActive(true);
			RainBorder.SetActive(true);
			RainTriangles.SetActive(false);
			RainBorderSpline.SetFillColor1(new Color32(190, 190, 190, 255));
			RainBorderSpline.RefreshMesh(false, false, false);
		}
		else
		{
			rainStuff.SetActive(false);
			RainBorder.SetActive(false);
			RainTriangles.SetActive(false);
		}
	}

	public List<Map> GetCurrentMapPresenterMapList()
	{
		return mapPresenter_currentMapList;
	}
}
