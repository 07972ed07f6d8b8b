/*
 * Shows a player's body as disconnected once its input has reported no controller for more than 2
 * seconds of unscaled time. In that state the body tops are hidden and one filled square is shown
 * at a time, each for 0.1 s. Each frame Update asks the player's input for its connection state.
 * It switches back to the normal look as soon as a connection is seen, or whenever any link from
 * the body to the input is null. The component deactivates itself unless PlatformHelper reports
 * the editor or live NX.
 */
using UnityEngine;
using System.Collections.Generic;

public class NXplayerBodyDisconnectedVisualization : MonoBehaviour
{
    public List<RageSpline> individualSquares = new List<RageSpline>();
    public List<RageSpline> individualSquaresFilled = new List<RageSpline>();
    public GameObject bodyTops;
    public PlayerBody playerBody;
    public GameObject squares;

    private float lastSeenConnected;
    private float timeDisconnectedUntilFirstShowingRectangles=2f;
    private float timeToShowEachRectangle=0.1f;
    private int numberOfRectangles=4;
    private float rectangleDistancesFromCenter=7;

    /// <summary>
    /// Starts true so that the ShowConnected call in Start actually shows the body tops and hides
    /// the squares.
    /// </summary>
    private bool currentlyShowsDisconnection=true;

	// Use this for initialization
	void Start () 
    {
        if (PlatformHelper.IsEditorOrLiveNXPlatform())
        {
            this.lastSeenConnected = Time.unscaledTime;

            ShowConnected();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        
	}
	
	// Update is called once per frame
	void Update () 
    {

        if (playerBody != null && playerBody.owner != null && playerBody.owner.Player!=null && playerBody.owner.Player.Input != null) //it can be null when player has already spawned, but hasnt appeared in graphics
        {
            bool isConnected = playerBody.owner.Player.Input.ControllerIsCurrentlyConnectedForInGameVisualizationPurposes();
            if (isConnected)
            {
                lastSeenConnected = Time.unscaledTime;
            }

            // Example: if the connection was last seen at 10 s, the squares appear once more than
            // 2 s have passed, so after 12 s. A single connected frame resets the timer and
            // restores the normal look.
            if (Time.unscaledTime-lastSeenConnected>timeDisconnectedUntilFirstShowingRectangles)
            {
                ShowDisconnected();
            }
            else
            {
                ShowConnected();
            }
        }
        else
        {
            this.ShowConnected();
        }
	}

    private void ShowDisconnected()
    {
        // Setup done once on entering the disconnected look: each square copies the body center's
        // antialiasing width and then rebuilds its mesh.
        if (!currentlyShowsDisconnection)
        {
            bodyTops.SetActive(false);
            squares.SetActive(true);

            foreach (RageSpline square in individualSquares)
            {
                square.SetAntialiasingWidth(this.playerBody.GraphicalBody.bodyCenter.GetAntialiasingWidth());
                square.RefreshMesh();
            }
            foreach (RageSpline square in individualSquaresFilled)
            {
                square.SetAntialiasingWidth(this.playerBody.GraphicalBody.bodyCenter.GetAntialiasingWidth());
                square.RefreshMesh();
            }
        }
        

        //this has to be checked always, since the body tops are only visible when the body is visible (f.e. FalsePositionCorpse)
        //the disconnected visualization is a child object of the body tops
        if (this.playerBody.GraphicalBody.bodyCenter.gameObject.activeSelf && this.playerBody.GraphicalBody.bodyCenter.Visible)
        {
            squares.SetActive(true);
        }
        else
        {
            squares.SetActive(false);
        }

        // Worked through: 2.25 s past the delay, 2.25 mod 0.4 = 0.25, and 0.25 / 0.1 gives index
        // 2, so the third square is filled. An index of 4 or more is treated as 0.
        float currentTime = Time.unscaledTime - lastSeenConnected - timeDisconnectedUntilFirstShowingRectangles;

        currentTime %= (numberOfRectangles*timeToShowEachRectangle);

        currentTime = currentTime / timeToShowEachRectangle;

        int activeIndex=(int)currentTime;

        if (activeIndex >= numberOfRectangles)
        {
            activeIndex = 0;
        }

        // individualSquaresFilled must be at least as long as individualSquares, because it is
        // indexed with the same i.
        for (int i = 0; i < individualSquares.Count; i++)
        {
            if (i == activeIndex)
            {
                individualSquares[i].gameObject.SetActive(false);
                individualSquaresFilled[i].gameObject.SetActive(true);
            }
            else
            {
                individualSquares[i].gameObject.SetActive(true);
                individualSquaresFilled[i].gameObject.SetActive(false);
            }
        }

        currentlyShowsDisconnection = true;
    }

    private void ShowConnected()
    {
        if (currentlyShowsDisconnection)
        {
            bodyTops.SetActive(true);
            squares.SetActive(false);
        }

        currentlyShowsDisconnection = false;
    }
}
