/*
 * Runs one team's wall through a cycle of disabled, appearing, normal and disappearing states,
 * starting removal when a hostile ink droplet hits it while normal. Fades work by assigning
 * precomputed vertex-colour arrays to the mesh each fixed step rather than rebuilding the spline.
 * Those arrays live in static tables shared by all walls, one list per team, so
 * initializeFadingColors must run once, on one wall, before initialize picks a team's lists. The
 * manager then calls resetAndAppear each round and FixedUpdateCustom every fixed step, and is told
 * through WallDisappearing and wallGone when a wall starts and finishes vanishing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RainPointWall : MonoBehaviour
{
    public enum RainPointWallState { disappearing = 0, appearing = 1, disabled = 2, normal = 3 }
    /// <summary>
    /// Collider layers: 23 is set once a wall starts disappearing, while 26 and 28 are the team
    /// layers set in resetAndAppear.
    /// </summary>
    const int noCollisionAtAllLayer = 23;
    const int team1WallLayer = 26;
    const int team2WallLayer = 28;
    public RageSpline graphics;
    public GameObject wallCollider;
    private RainPointWallManager manager;
    /// <summary>
    /// Alpha values: 70 for normal walls. In colorblind mode, walls are opaque with an opaque
    /// outline and fade out from 100.
    /// </summary>
    private const byte standardTransparency = 70;
    private const byte colorblindStandardWhiteTransparency = 255;
    private const byte colorblindStandardBlackTransparency = 255;
    private const byte colorblindStandardWhiteTransparencyFadeOut = 100;
    private const byte colorblindStandardBlackTransparencyFadeOut = 100;
    private const byte colorblindOutlineTransparency = 255;
    private RainPointWallState currentState = RainPointWallState.disabled;

    /// <summary>
    /// Fade-out and growth take 125 fixed steps, and fade-in takes 25; the fade progressions are
    /// built with the same counts.
    /// </summary>
    static int maximumStepsToDisappear = 125;
    static int maximumStepsToAppear = 25;
    int currentStepsToAppear;
    int currentStepsToDisappear;
    private float maximumXZoom;
    private float currentXZoom;
    const float maxFadingZoom = 350f;

    /// <summary>
    /// Static per-team tables, index 0 for team 1 and index 1 for team 2; each entry is the mesh's
    /// vertex colours for one fade step.
    /// </summary>
    static List<List<Color32[]>> allFadeOutColors;
    List<Color32[]> currentFadeOutColors;
    static List<List<Color32[]>> allFadeInColors;
    List<Color32[]> currentFadeInColors;
    private Vector3 zoomChangeDisappear;


    Mesh mesh;

    float opticalDepthStandard;
    float delayToAppear;

    public bool isGoldenGoalWall;

    bool useOutlineVersionForColorblindMode;
    TeamInGame team;

    public RainPointWallState CurrentState { get { return currentState; } }
    public TeamInGame Team { get { return team; } }

    public void initialize(TeamInGame team, RainPointWallManager manager)
    {
        gameObject.SetActive(true);
        this.team = team;
        this.manager = manager;
        Color32 fillColor = team.TeamColor.Color;
        useOutlineVersionForColorblindMode = GlobalData.IsColorblindModeActivated();
        // Same value as the class constant; the colorblind branch uses opaque fill and outline
        // instead.
        byte standardTransparency = RainPointWall.standardTransparency;
        if (useOutlineVersionForColorblindMode)
        {
            // Colorblind walls get a looping outline in the alternative colour that matches
            // whether the team colour is white- or black-compatible.
            graphics.outline = RageSpline.Outline.Loop;
            if (team.TeamColor.IsWhiteTeamCompatibleColor)
            {
                graphics.SetFillColor1(new Color32(fillColor.r, fillColor.g, fillColor.b, colorblindStandardWhiteTransparency));
                Color32 outlineColor = GlobalColors.GetColorblindWhiteTeamAlternativeColor().Color;
                graphics.SetOutlineColor2(new Color32(outlineColor.r, outlineColor.g, outlineColor.b, colorblindStandardBlackTransparency));
            }
            else
            {
                graphics.SetFillColor1(new Color32(fillColor.r, fillColor.g, fillColor.b, colorblindStandardWhiteTransparency));
                Color32 outlineColor = GlobalColors.GetColorblindBlackTeamAlternativeColor().Color;
                graphics.SetOutlineColor2(new Color32(outlineColor.r, outlineColor.g, outlineColor.b, colorblindStandardBlackTransparency));
            }
            graphics.RefreshMesh();
        }
        else
        {
            graphics.outline = RageSpline.Outline.None;
            graphics.SetFillColor1(new Color32(fillColor.r, fillColor.g, fillColor.b, standardTransparency));
            graphics.RefreshMesh();
        }



        float maximumXZoom = transform.localScale.x;
        Vector3 newScale = transform.localScale;
        newScale.y = 1f;
        newScale.z = 1f;
        newScale.x = maximumXZoom;
        newScale.x = maximumXZoom / maximumStepsToDisappear;


        // Each disappearing step grows the graphic by 349 / 125 ≈ 2.79 in x and y. 124 growth
        // steps happen before removal, taking the scale from 1 to about 347.
        zoomChangeDisappear = new Vector3(349f / maximumStepsToDisappear, 349f / maximumStepsToDisappear, 0f);

        // Each wall takes its own goal depth once here; resetAndAppear restores it after disappear
        // has moved the graphic to an explosion layer.
        opticalDepthStandard = GlobalOpticalLayers.getNextGoalLayer();
        graphics.transform.position = new Vector3(graphics.transform.position.x, graphics.transform.position.y, opticalDepthStandard);

        // Cached so fades can assign vertex colours without going through the spline again.
        mesh = graphics.Mfilter.mesh;

        // Requires initializeFadingColors to have run, since the static tables are otherwise null.
        if (team.TeamNumber == Teams.team1)
        {
            currentFadeOutColors = allFadeOutColors[0];
            currentFadeInColors = allFadeInColors[0];
        }
        else
        {
            currentFadeOutColors = allFadeOutColors[1];
            currentFadeInColors = allFadeInColors[1];
        }

        // Walls stay inactive and disabled until resetAndAppear.
        gameObject.SetActive(false);
        currentState = RainPointWallState.disabled;
    }



    public void initializeFadingColors()
    {
        // Each table entry is made by setting the fill colour, refreshing the mesh and reading its
        // vertex colours, so every fade is computed here once instead of per step.
        gameObject.SetActive(true);
        // Fade-out is captured without an outline because disappear removes the outline in
        // colorblind mode.
        graphics.SetOutline(RageSpline.Outline.None);
        graphics.RefreshMesh();
        useOutlineVersionForColorblindMode = GlobalData.IsColorblindModeActivated();
        ColorContainer team1Color = GlobalData.Team1.TeamColor;
        ColorContainer team1BackupColor = GlobalColors.GetColorblindTeamAlternativeColor(team1Color);
        ColorContainer team2Color = GlobalData.Team2.TeamColor;
        ColorContainer team2BackupColor = GlobalColors.GetColorblindTeamAlternativeColor(team2Color);
        // In colorblind rain practice, the team 1 outline fade-in uses the black-team alternative
        // colour.
        if (useOutlineVersionForColorblindMode && GlobalData.GameMode == GameMode.RainPractice)
        {
            team1BackupColor = GlobalColors.GetColorblindBlackTeamAlternativeColor();
        }

        allFadeOutColors = new List<List<Color32[]>>();
        allFadeOutColors.Add(new List<Color32[]>());
        allFadeOutColors.Add(new List<Color32[]>());
        // The tables come from this wall's mesh and are later assigned to every wall, so they fit
        // only walls whose meshes share its vertex layout.
        Mesh wallMesh = graphics.Mfilter.mesh;
        byte transparencyOfFadingOut = standardTransparency;
        if (useOutlineVersionForColorblindMode)
        {
            transparencyOfFadingOut = colorblindStandardWhiteTransparencyFadeOut;
        }
        List<Color32> team1FadeOutColors = team1Color.getFadeProgression(transparencyOfFadingOut, maximumStepsToDisappear);
        for (int i = 0; i < team1FadeOutColors.Count; ++i)
        {
            graphics.SetFillColor1(team1FadeOutColors[i]);
            graphics.RefreshMesh(false, false, false);
            allFadeOutColors[0].Add(wallMesh.colors32);
        }
        if (useOutlineVersionForColorblindMode)
        {
            transparencyOfFadingOut = colorblindStandardBlackTransparencyFadeOut;
        }
        List<Color32> team2FadeOutColors = team2Color.getFadeProgression(transparencyOfFadingOut, maximumStepsToDisappear);
        for (int i = 0; i < team2FadeOutColors.Count; ++i)
        {
            graphics.SetFillColor1(team2FadeOutColors[i]);
            graphics.RefreshMesh(false, false, false);
            allFadeOutColors[1].Add(wallMesh.colors32);
        }

        allFadeInColors = new List<List<Color32[]>>();
        allFadeInColors.Add(new List<Color32[]>());
        allFadeInColors.Add(new List<Color32[]>());
        if (useOutlineVersionForColorblindMode)
        {
            graphics.gameObject.SetActive(true);
            graphics.SetOutline(RageSpline.Outline.Loop);
            graphics.RefreshMesh();
            List<Color32> team1FillColorFadeInColors = team1Color.getFadeProgression(colorblindStandardWhiteTransparency, maximumStepsToAppear);
            // Fill and outline progressions both have 25 steps, which the loop below relies on
            // when indexing the outline list by the fill list's count.
            List<Color32> team1BackupColorFadeInColors = team1BackupColor.getFadeProgression(colorblindOutlineTransparency, maximumStepsToAppear);
            // Reversed so fade-in runs the progression backwards. Its last entry is then the
            // progression's first colour, the settled look the fade-in ends on.
            team1FillColorFadeInColors.Reverse();
            team1BackupColorFadeInColors.Reverse();
            for (int i = 0; i < team1FillColorFadeInColors.Count; i++)
            {
                graphics.SetFillColor1(team1FillColorFadeInColors[i]);
                graphics.SetOutlineColor1(team1BackupColorFadeInColors[i]);
                graphics.RefreshMesh(false, false, false);
                allFadeInColors[0].Add(wallMesh.colors32);
            }

            List<Color32> team2FillColorFadeInColors = team2Color.getFadeProgression(colorblindStandardWhiteTransparency, maximumStepsToAppear);
            List<Color32> team2BackupColorFadeInColors = team2BackupColor.getFadeProgression(colorblindOutlineTransparency, maximumStepsToAppear);
            team2FillColorFadeInColors.Reverse();
            team2BackupColorFadeInColors.Reverse();
            for (int i = 0; i < team2FillColorFadeInColors.Count; i++)
            {
                graphics.SetFillColor1(team2FillColorFadeInColors[i]);
                graphics.SetOutlineColor1(team2BackupColorFadeInColors[i]);
                graphics.RefreshMesh(false, false, false);
                allFadeInColors[1].Add(wallMesh.colors32);
            }
        }
        else
        { // use standard trans parency
            // Without colorblind mode only the fill fades, at the normal alpha of 70.
            List<Color32> team1FillColorFadeInColors = team1Color.getFadeProgression(standardTransparency, maximumStepsToAppear);
            team1FillColorFadeInColors.Reverse();
            for (int i = 0; i < team1FillColorFadeInColors.Count; i++)
            {
                graphics.SetFillColor1(team1FillColorFadeInColors[i]);
                graphics.RefreshMesh(false, false, false);
                allFadeInColors[0].Add(wallMesh.colors32);
            }


            List<Color32> team2FillColorFadeInColors = team2Color.getFadeProgression(standardTransparency, maximumStepsToAppear);
            team2FillColorFadeInColors.Reverse();
            for (int i = 0; i < team2FillColorFadeInColors.Count; i++)
            {
                graphics.SetFillColor1(team2FillColorFadeInColors[i]);
                graphics.RefreshMesh(false, false, false);
                allFadeInColors[1].Add(wallMesh.colors32);
            }
        }
    }

    public void resetAndAppear(float delay)
    {
        gameObject.SetActive(true);
        delayToAppear = delay;
        if (useOutlineVersionForColorblindMode)
        {
            graphics.SetOutline(RageSpline.Outline.Loop);
            graphics.RefreshMesh();
        }
        else
        {
            graphics.SetOutline(RageSpline.Outline.None);
            graphics.RefreshMesh();
        }

        if (team.TeamNumber == Teams.team1)
        {
            wallCollider.layer = team1WallLayer;
        }
        else
        {
            wallCollider.layer = team2WallLayer;
        }
        // Puts the graphic back on the wall at its goal depth and normal scale, undoing the move
        // and growth from the last disappearance.
        graphics.transform.position = new Vector3(transform.position.x, transform.position.y, opticalDepthStandard);

        graphics.transform.localScale = Vector3.one;


        // Starts from the first fade-in entry, which is the progression's end after reversal;
        // FixedUpdateCustom makes the graphic visible once the delay expires.
        mesh.colors32 = currentFadeInColors[0];

        currentState = RainPointWallState.appearing;
        currentStepsToAppear = 0;
    }

    public void disappear()
    {
        // Repeated hits while already disappearing are ignored, so the manager hears of each
        // disappearance once.
        if(currentState!= RainPointWallState.disappearing)
        {
            wallCollider.layer = noCollisionAtAllLayer;
            currentState = RainPointWallState.disappearing;
            if (useOutlineVersionForColorblindMode)
            {
                graphics.SetOutline(RageSpline.Outline.None);
                graphics.RefreshMesh();
            }
            currentStepsToDisappear = 0;
            graphics.transform.position = new Vector3(graphics.transform.position.x, graphics.transform.position.y, GlobalOpticalLayers.getNextGeneralExplosionLayer());
            // The manager counts the wall as lost now; wallGone follows only when the fade-out
            // ends.
            manager.WallDisappearing(this);
        }
    }


    public void FixedUpdateCustom()
    {
        if (currentState.Equals(RainPointWallState.appearing))
        {
            // The delay counts down first. Fade steps begin only on the call after it drops below
            // zero, and the graphic is made visible when it reaches zero or less.
            if (delayToAppear >= 0f)
            {
                delayToAppear -= Time.deltaTime;
                if (delayToAppear <= 0f)
                {
                    graphics.Visible = true;
                }
            }
            else
            {
                // Steps 1 to 24 show fade-in entries 1 to 24. Step 25 ends the fade in the normal
                // state, leaving entry 24, the settled look, on screen.
                currentStepsToAppear++;
                if (currentStepsToAppear == maximumStepsToAppear)
                {
                    currentState = RainPointWallState.normal;
                }
                else
                {
                    mesh.colors32 = currentFadeInColors[currentStepsToAppear];
                }
            }
        }
        else if (currentState.Equals(RainPointWallState.disappearing))
        {

            // Steps 1 to 124 grow the graphic and show fade-out entries 1 to 124; step 125
            // deactivates the wall and reports it gone.
            currentStepsToDisappear++;
            if (currentStepsToDisappear == maximumStepsToDisappear)
            {

                gameObject.SetActive(false);
                currentState = RainPointWallState.disabled;
                manager.wallGone(this);
            }
            else
            {
                graphics.transform.localScale += zoomChangeDisappear;
                mesh.colors32 = currentFadeOutColors[currentStepsToDisappear];
            }
        }
    }


    /// <summary>
    /// A wall starts disappearing only when hit by a non-friendly ink droplet while it is normal
    /// and its team is not evil; the droplet is then reset. Tagged colliders must carry an
    /// InkDroppletCollider.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Collider otherCollider = collision.collider;

        if (otherCollider.transform.CompareTag(InkDroppletScript.IdentifierTag))
        {
            InkDroppletScript otherInkDroppletScript = otherCollider.gameObject.GetComponent<InkDroppletCollider>().inkDroppletScript;
            if (!(otherInkDroppletScript.isFriendly(this)) && currentState == RainPointWallState.normal && !team.IsEvil)
            {
                disappear();
                otherInkDroppletScript.ReturnToWhiteAfterRainWallHit();
            }
        }
    }

    /// <summary>
    /// Same rule as OnCollisionEnter, for contacts reported as triggers.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.CompareTag(InkDroppletScript.IdentifierTag))
        {
            InkDroppletScript otherInkDroppletScript = collider.gameObject.GetComponent<InkDroppletCollider>().inkDroppletScript;
            if (!otherInkDroppletScript.isFriendly(this) && currentState == RainPointWallState.normal && !team.IsEvil)
            {
                disappear();
                otherInkDroppletScript.ReturnToWhiteAfterRainWallHit();
            }
        }
    }

    internal void setInvisible()
    {
        graphics.Visible = false;
    }
}
