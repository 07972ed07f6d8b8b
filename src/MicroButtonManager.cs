/*
 * Splits the touch surface into a grid of micro buttons arranged as a ring around a central hole,
 * groups them into twelve areas, and gives each area a big touch button whose outline is the
 * Clipper union of its cells. CustomStart builds everything once; PrepareForGame then regrows each
 * in-use big button over free neighbouring areas, and restoreButtonsAndRestoreSizeForMenu returns
 * to one area per button. Each frame, Update maps touches or the mouse to micro buttons and the
 * pause button, while FixedUpdate, or LateUpdate when paused, advances queued ring-by-ring
 * highlighting. The preparedForMenu and preparedForGame flags always hold opposite values and
 * steer highlighting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using ClipperLib;

public class MicroButtonManager : MonoBehaviour
{
    public MicroButton MicroTouchButtonOriginal;
    public BigTouchButton bigTouchButtonOriginal;
    public GameObject MicroButtonsParent;
    public GameObject BigTouchButtonsParent;

    public int rowsPerButton = 4;
    public int columnsPerButton = 4;
    private int rowsOverall;
    private int columnsOverall;
    /// <summary>
    /// Cell sizes in polygon units, set in CustomStart and used as the remainder base in
    /// shaveBorderOffPolygon.
    /// </summary>
    private int rowHeight;
    private int columnWidth;
    /// <summary>
    /// Indexed [row, column]; cells inside the central hole stay null, so lookups go through
    /// isActiveMicroButtonInColumn first.
    /// </summary>
    private MicroButton[,] microButtonsRC;
    /// <summary>
    /// Three lists per area: index area*3 holds the left half, area*3+1 the right half and area*3+2
    /// the whole area, giving 36 lists for 12 areas.
    /// </summary>
    private List<MicroButton>[] microButtonsInAreaLRF;
    /// <summary>
    /// Row-major order with hole cells skipped; InformMicroButtonOfFingerOnTop relies on this order
    /// to turn a row and column into an index.
    /// </summary>
    private List<MicroButton> microButtonsAll = new List<MicroButton>();
    public bool useBlackBorder = true;
    public float shaveOffMarginAt480Height = 1.2f;
    public float shaveOffMarginAt1080Height = 1.1f;
    /// <summary>
    /// Offset applied to each outline vertex in shaveBorderOffPolygon and to the full-grid
    /// rectangle in takeItAll.
    /// </summary>
    private float shaveOffMargin;
    private float addedPadding = 1;
    private List<BigTouchButton> bigButtons;
    private float highlightingTimer;
    private int jumpsPerPress = 3;
    /// <summary>
    /// Pending highlight starts, one list per ring distance: ring 0 is pushed to the front of list
    /// 0, and ring d above zero is appended to list d-1. advanceHighlighting consumes each list
    /// only from its front, so a task is started only after those ahead of it.
    /// </summary>
    private List<LinkedList<MicroButtonHighlightingTask>> highlightingTasks;
    private float highlightingDelayBetweenMicroButtons = 0.05f;
    public PauseButton pauseButton;
    public Camera playerSelectCamera;
    public BoxCollider playerSelectButtonBlocker;
    public PlayerSelectScreen playerSelectScreen;

    /// <summary>
    /// Set in CustomStart, so Instance stays null until that has run.
    /// </summary>
    private static MicroButtonManager instance;

    private bool preparedForMenu = true;
    private bool preparedForGame = false;
    private bool anyBigButtonInUse;
    /// <summary>
    /// Step length added to highlightingTimer on every advance, whether the call comes from
    /// FixedUpdate or from the paused path in LateUpdate.
    /// </summary>
    private float simulatedFixedUpdateTimestep = 0.02f;
    private float lastSimulatedFixedUpdateTime;

    public static MicroButtonManager Instance
    {
        get
        {
            return instance;
        }
    }

    public bool PreparedForMenu
    {
        get
        {
            return preparedForMenu;
        }
    }

    public bool PreparedForGame
    {
        get
        {
            return preparedForGame;
        }
    }

    /// <summary>
    /// Setup entry point; it is not a Unity message, so it runs only when called. The area lists
    /// must exist before buildMicroButtons fills them, and bigButtons must exist before
    /// resetPressedState and the restore call use them.
    /// </summary>
    public void CustomStart()
    {
        instance = this;
        if (useBlackBorder)
        {
            shaveOffMargin = NoTochscreenBackground.LerpBlackBorderWithRegardToScreenHeight(shaveOffMarginAt480Height, shaveOffMarginAt1080Height);
        }
        else
        {
            shaveOffMargin = 1;
        }

        // With the default four per button the grid is 12 rows by 20 columns; the middle four rows
        // leave out columns 4 to 15, giving 240 - 48 = 192 micro buttons.
        rowsOverall = rowsPerButton * 3;
        columnsOverall = columnsPerButton * 5;

        // Both sizes derive from columnsPerButton: 20 / 4 gives 5, so the grid spans 20*5 = 100 by
        // 12*5 = 60 units, the extent used by the rectangle in takeItAll.
        rowHeight = 20 / columnsPerButton;
        columnWidth = 20 / columnsPerButton;

        microButtonsRC = new MicroButton[rowsOverall, columnsOverall];
        microButtonsInAreaLRF = new List<MicroButton>[12 * 3];
        highlightingTasks = new List<LinkedList<MicroButtonHighlightingTask>>();

        for (int i = 0; i < jumpsPerPress; i++)
        {
            highlightingTasks.Add(new LinkedList<MicroButtonHighlightingTask>());
        }

        for (int i =0; i < microButtonsInAreaLRF.Length; i++)
        {
            microButtonsInAreaLRF[i] = new List<MicroButton>();
        }

        buildMicroButtons();

        // Called once, on the first button only, which requires at least one micro button to
        // exist.
        microButtonsAll[0].initializeFadingColors();
        buildBigButtons();

        initializeColors();
        resetPressedState();
        // This disables highlighting on inner cells, but the restore call below re-enables it on
        // every micro button, so the disabling persists only once PrepareForGame runs it again.
        generateHighlighting();

        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].initializeVariables();
        }

        restoreButtonsAndRestoreSizeForMenu();
    }

    /// <summary>
    /// Creates one big button per area in ring order 0 to 11, alternating a grey rail colour on
    /// even indices with white on odd ones. Each is shaped from its area's outline and becomes the
    /// master input of that area's micro buttons.
    /// </summary>
    private void buildBigButtons()
    {
        bigButtons = new List<BigTouchButton>();
        for (int index = 0; index <= 11; index++)
        {
            ColorContainer colorContainer;
            if (index % 2 == 0)
            {
                colorContainer = new ColorContainer(new Color32(226, 226, 226, 255), ColorIDs.DarkRail);
            }
            else
            {
                colorContainer = new ColorContainer(new Color32(255, 255, 255, 255), ColorIDs.BrightRail);
            }

            GameObject bigTouchButtonGameObject = (GameObject)Instantiate(bigTouchButtonOriginal.gameObject);
            bigTouchButtonGameObject.transform.parent = BigTouchButtonsParent.transform;
            bigTouchButtonGameObject.transform.localPosition = bigTouchButtonOriginal.transform.localPosition;
            bigTouchButtonGameObject.transform.localScale = bigTouchButtonOriginal.transform.localScale;
            BigTouchButton bigButton = bigTouchButtonGameObject.GetComponent<BigTouchButton>();
            bigButton.setOriginalMeshAndColor(UnionOfAreaComplete(index), colorContainer);
            bigButtons.Add(bigButton);

            for (int i = 0; i < MicroButtonsForAreaComplete(index).Count; i++)
            {
                MicroButtonsForAreaComplete(index)[i].setMasterInput(bigButton);
                MicroButtonsForAreaComplete(index)[i].stopHighlighting();
            }
        }
    }

    /// <summary>
    /// Outline of one whole area: every cell polygon of the area is merged and then shaved.
    /// </summary>
    private List<Vector3> UnionOfAreaComplete(int areaID)
    {
        List<List<IntPoint>> polygons = new List<List<IntPoint>>();
        List<MicroButton> microButtons = MicroButtonsForAreaComplete(areaID);
        for (int i = 0; i < microButtons.Count; i++)
        {
            polygons.Add(microButtons[i].getPolygonWithWidthPlusTwo());
        }
        return UnionOfPolygonsWithShavedOffBorder(polygons);
    }

    /// <summary>
    /// Clipper writes the union result back into the list it received, and only the first resulting
    /// polygon is used, so the cells passed in are expected to form one connected region.
    /// </summary>
    private List<Vector3> UnionOfPolygonsWithShavedOffBorder(List<List<IntPoint>> polygons)
    {
        Clipper clipper = new Clipper();
        clipper.AddPolygons(polygons, PolyType.ptClip);
        clipper.Execute(ClipType.ctUnion, polygons, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
        return shaveBorderOffPolygon(polygons[0]);
    }

    /// <summary>
    /// Fills the grid and the area lists. With default sizes, rows 8 to 11 hold areas 0 to 4 from
    /// column 0 upward, the right-hand middle rows hold area 5, rows 0 to 3 hold areas 6 to 10 from
    /// the last column back to column 0, and the left-hand middle rows hold area 11. Consecutive
    /// indices are therefore neighbours, and 11 wraps to 0. Each area's left half is the side
    /// facing the next lower index.
    /// </summary>
    private void buildMicroButtons()
    {
        for (int r = 0; r < rowsOverall; r++)
        {
            for (int c = 0; c < columnsOverall; c++)
            {
                // Skips the central hole: rows rowsPerButton to 2*rowsPerButton-1 and columns
                // columnsPerButton to 4*columnsPerButton-1.
                if (r >= rowsPerButton  && r < rowsPerButton * 2 && c >= columnsPerButton && c < columnsPerButton * 4)
                {
                    continue;
                }


                GameObject microTouchButtonGameObject = (GameObject)Instantiate(MicroTouchButtonOriginal.gameObject);
                microTouchButtonGameObject.transform.parent = MicroButtonsParent.transform;
                microTouchButtonGameObject.transform.localPosition = MicroTouchButtonOriginal.transform.localPosition;
                microTouchButtonGameObject.transform.localScale = MicroTouchButtonOriginal.transform.localScale;
                MicroButton microButton = microTouchButtonGameObject.GetComponent<MicroButton>();
                microButton.setGridPosition(r, c, rowHeight, columnWidth);
                microButton.setManager(this);
                microButtonsRC[r, c] = microButton;
                microButtonsAll.Add(microButton);

                if (r < rowsPerButton)
                {
                    if (c < columnsPerButton)
                    {
                        microButtonsInAreaLRF[32].Add(microButton);
                        // Corner areas split along a diagonal; here cells with r <= c form the
                        // left half, so r=0, c=3 is left and r=3, c=0 is right.
                        if (r <= c)
                        {
                            microButtonsInAreaLRF[30].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[31].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 2)
                    {
                        microButtonsInAreaLRF[29].Add(microButton);
                        // Straight areas split at their middle column: with 4 columns per button,
                        // columns 6 and 7 form area 9's left half. Integer division rounds the
                        // split down when columnsPerButton is odd, e.g. 5*3/2 = 7.
                        if (c >= columnsPerButton * 3 / 2)
                        {
                            microButtonsInAreaLRF[27].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[28].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 3)
                    {
                        microButtonsInAreaLRF[26].Add(microButton);
                        if (c >= columnsPerButton * 5 / 2)
                        {
                            microButtonsInAreaLRF[24].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[25].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 4)
                    {
                        microButtonsInAreaLRF[23].Add(microButton);
                        if (c >= columnsPerButton * 7 / 2)
                        {
                            microButtonsInAreaLRF[21].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[22].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 5)
                    {
                        microButtonsInAreaLRF[20].Add(microButton);
                        if (r > columnsOverall - c - 1)
                        {
                            microButtonsInAreaLRF[18].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[19].Add(microButton);
                        }
                    }
                }
                else if (r < rowsPerButton * 2)
                {
                    // Middle rows reach here only outside the hole, so c*2 < columnsOverall means
                    // the left strip, and r*2 < rowsOverall splits each strip at row 6.
                    if (c * 2 < columnsOverall)
                    {
                        microButtonsInAreaLRF[35].Add(microButton);
                        if (r * 2 < rowsOverall)
                        {
                            microButtonsInAreaLRF[33].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[34].Add(microButton);
                        }
                    }
                    else
                    {
                        microButtonsInAreaLRF[17].Add(microButton);
                        if (r * 2 < rowsOverall)
                        {
                            microButtonsInAreaLRF[16].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[15].Add(microButton);
                        }
                    }
                }
                else
                {
                    if (c < columnsPerButton)
                    {
                        microButtonsInAreaLRF[2].Add(microButton);
                        // Diagonal split for the other corner: with defaults, r=8, c=0 gives 3 > 0
                        // and is left, while r=11, c=0 gives 0 > 0 and is right.
                        if (rowsOverall - r - 1 > c)
                        {
                            microButtonsInAreaLRF[0].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[1].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 2)
                    {
                        microButtonsInAreaLRF[5].Add(microButton);
                        if (c >= columnsPerButton * 3 / 2)
                        {
                            microButtonsInAreaLRF[4].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[3].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 3)
                    {
                        microButtonsInAreaLRF[8].Add(microButton);
                        if (c >= columnsPerButton * 5 / 2)
                        {
                            microButtonsInAreaLRF[7].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[6].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 4)
                    {
                        microButtonsInAreaLRF[11].Add(microButton);
                        if (c >= columnsPerButton * 7 / 2)
                        {
                            microButtonsInAreaLRF[10].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[9].Add(microButton);
                        }
                    }
                    else if (c < columnsPerButton * 5)
                    {
                        microButtonsInAreaLRF[14].Add(microButton);
                        if (rowsOverall - r <= columnsOverall - c)
                        {
                            microButtonsInAreaLRF[12].Add(microButton);
                        }
                        else
                        {
                            microButtonsInAreaLRF[13].Add(microButton);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Colours each area's left half with the rail colour and its right half white; the whole-area
    /// lists hold the same buttons, so they need no separate pass.
    /// </summary>
    private void initializeColors()
    {
        for (int i = 0; i <= 11; i++)
        {
            for (int j = 0; j < microButtonsInAreaLRF[i * 3].Count; j++)
            {
                microButtonsInAreaLRF[i * 3][j].setColor(GlobalColors.RailColor);
            }
            for (int k = 0; k < microButtonsInAreaLRF[i * 3 + 1].Count; k++)
            {
                microButtonsInAreaLRF[i * 3 + 1][k].setColor(GlobalColors.White);
            }
        }
    }

    /// <summary>
    /// Moves each vertex by shaveOffMargin per axis: a coordinate whose remainder by the cell size
    /// is exactly 1 is decreased, and any other is increased. With columnWidth 5 and margin 1.1,
    /// x=21 becomes 19.9 and x=24 becomes 25.1. C# remainders keep the sign, so a coordinate of -1
    /// has remainder -1 and is increased.
    /// </summary>
    private List<Vector3> shaveBorderOffPolygon(List<IntPoint> polygon)
    {
        List<Vector3> newPolygon = new List<Vector3>();
        for (int i = 0; i < polygon.Count; i++)
        {
            IntPoint point = polygon[i];
            float newX;
            if (point.X % columnWidth == 1)
            {
                newX = point.X - shaveOffMargin;
            }
            else
            {                
                newX = point.X + shaveOffMargin;
            }
            float newY;
            if (point.Y % rowHeight == 1)
            {
                newY = point.Y - shaveOffMargin;
            }
            else
            {
                newY = point.Y + shaveOffMargin;
            }
            newPolygon.Add(new Vector3(newX, newY));
        }
        return newPolygon;
    }

    /// <summary>
    /// These three accessors read the microButtonsInAreaLRF layout: left half, right half, then the
    /// whole area.
    /// </summary>
    private List<MicroButton> MicroButtonsForAreaLeft(int areaIndex)
    {
        return microButtonsInAreaLRF[areaIndex * 3];
    }

    private List<MicroButton> MicroButtonsForAreaRight(int areaIndex)
    {
        return microButtonsInAreaLRF[areaIndex * 3 + 1];
    }

    private List<MicroButton> MicroButtonsForAreaComplete(int areaIndex)
    {
        return microButtonsInAreaLRF[areaIndex * 3 + 2];
    }

    private List<Vector3> intPointListToVector3List(List<IntPoint> inputList)
    {
        List<Vector3> newPolygon = new List<Vector3>();
        for (int i = 0; i < inputList.Count; i++)
        {
            newPolygon.Add(new Vector3(inputList[i].X, inputList[i].Y));
        }
        return newPolygon;
    }

    public List<BigTouchButton> getTouchButtons()
    {
        return bigButtons;
    }

    /// <summary>
    /// Keeps highlighting only near the grid edge. Each cell's distance to the nearest edge in
    /// columns and rows, plus 0.2, is taken as a fraction of the grid, and highlighting is disabled
    /// when twice both fractions reach the playfield border margin. For column 3, row 5: (3.2/20)*2
    /// = 0.32 and (5.2/12)*2 ≈ 0.87, so with a margin of (0.3, 0.3) that cell loses highlighting.
    /// Any cell in column 0 keeps it, since (0.2/20)*2 = 0.02.
    /// </summary>
    public void generateHighlighting()
    {
        Vector2 playfieldBorderMargin = GlobalData.getPlayfieldBorderMarginAtCurrentResolution();

        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].initializeHighlightingColor();
            float distanceX = Mathf.Min(Mathf.Abs(columnsOverall - 1 - microButtonsAll[i].GridX), microButtonsAll[i].GridX) + 0.2f;
            float distanceY = Mathf.Min(Mathf.Abs(rowsOverall - 1 - microButtonsAll[i].GridY), microButtonsAll[i].GridY) + 0.2f;
            float proportionX = distanceX * (1f / columnsOverall);
            float proportionY = distanceY * (1f / rowsOverall);
            if (proportionX * 2 >= playfieldBorderMargin.x && proportionY * 2 >= playfieldBorderMargin.y)
            {
                microButtonsAll[i].disableHighlighting();
            }
        }
    }

    /// <summary>
    /// Caches whether any big button is in use; highlightEverythingInitially reads only this cache,
    /// so it must be refreshed first.
    /// </summary>
    public void setupWhetherBigButtonsInUse()
    {
        anyBigButtonInUse = false;
        for (int c = 0; c < bigButtons.Count; c++)
        {
            if (bigButtons[c].isInUseByPlayer())
            {
                anyBigButtonInUse = true;
                break;
            }

        }
    }

    /// <summary>
    /// Regrows the buttons first, then recomputes which cells highlight.
    /// </summary>
    public void PrepareForGame()
    {
        generateBiggerButtons();
        generateHighlighting();
    }

    /// <summary>
    /// Hides unused big buttons, then reshapes each used one: a single player gets the whole grid,
    /// while several players split the free areas between them. The count must be complete before
    /// the second pass because it picks the branch. Both flags switch even when no button is in
    /// use.
    /// </summary>
    private void generateBiggerButtons()
    {
        int buttonsBeingUsed = 0;
        for (int c = 0; c < bigButtons.Count; c++)
        {
            if (bigButtons[c].isInUseByPlayer())
            {
                buttonsBeingUsed++;
            }
            else
            {
                bigButtons[c].disableGraphics();
            }

        }

        for (int c = 0; c < bigButtons.Count; c++)
        {
            if (bigButtons[c].isInUseByPlayer())
            {
                if (buttonsBeingUsed == 1)
                {
                    takeItAll(bigButtons[c], c);
                }
                else
                {

                    growToBiggestPossibleSize(bigButtons[c], c);
                }
            }

        }
        preparedForGame = true;
        preparedForMenu = false;
    }

    /// <summary>
    /// Undoes PrepareForGame: IDs are reset to list positions, reshaped buttons get their original
    /// mesh back, hidden ones reappear, each area's micro buttons return to their own big button
    /// and highlighting is re-enabled everywhere.
    /// </summary>
    public void restoreButtonsAndRestoreSizeForMenu()
    {
        for (int c = 0; c < bigButtons.Count; c++)
        {
            BigTouchButton current = bigButtons[c];
            current.setID(c);

            if (current.isInUseByPlayer())
            {
                current.restoreOriginalMeshAndColor();
            }
            else
            {
                current.enableGraphics();
            }

            for (int i = 0; i < MicroButtonsForAreaComplete(c).Count; i++)
            {
                MicroButtonsForAreaComplete(c)[i].setMasterInput(current);
                MicroButtonsForAreaComplete(c)[i].stopHighlighting();
            }
        }

        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].enableHighlighting();
        }

        resetPressedState();
        preparedForMenu = true;
        preparedForGame = false;
    }

    /// <summary>
    /// The returned press flags are discarded; the call only clears them.
    /// </summary>
    public void resetPressedState()
    {
        for (int c = 0; c < bigButtons.Count; c++)
        {
            bigButtons[c].getAndResetWasPressed();
        }
    }

    /// <summary>
    /// Walks around the ring from buttonIndex, counts the free buttons before the next in-use one
    /// and halves the count so two players share the gap. Step i looks at the button i+1 away, so
    /// with players at 0 and 3 the rightward walk finds 3 at i=2 and returns 1, and the leftward
    /// walk finds it at i=8 and returns 4. With no other button in use, the walk reaches
    /// buttonIndex itself at i=11 and returns 5.5 if that button is in use.
    /// </summary>
    private float getAvaileableRange(int buttonIndex, bool rightDirection)
    {
        int searchIndex = buttonIndex;
        float range = 0;
        for (int i = 0; i < bigButtons.Count; i++)
        {
            if (rightDirection)
            {
                searchIndex = getRightIndex(searchIndex);
            }
            else
            {
                searchIndex = getLeftIndex(searchIndex);
            }
            if (bigButtons[searchIndex].isInUseByPlayer())
            {
                range = i;
                break;
            }
        }
        return range / 2;
    }

    /// <summary>
    /// Ring neighbours wrap around: with twelve buttons, right of 11 is 0 and left of 0 is 11.
    /// </summary>
    private int getRightIndex(int index)
    {
        if (index < bigButtons.Count - 1)
        {
            return index + 1;
        }
        return index - bigButtons.Count + 1;
    }

    private int getLeftIndex(int index)
    {
        if (index > 0)
        {
            return index - 1;
        }
        return index + bigButtons.Count - 1;
    }

    /// <summary>
    /// Collects the button's own area, then whole areas while a full step fits in the range, then
    /// one half area if the range has a .5 part. With availableRangeRight = 1.5 the loop adds one
    /// whole area at i=0 and ends at i=1, and 1 != 1.5 adds the left half of the next area; with
    /// 0.5 only that half is added, and with 0 nothing is. The half taken is the side facing this
    /// button, leaving the other side to the neighbouring player.
    /// </summary>
    private void growToBiggestPossibleSize(BigTouchButton bigTouchButton, int buttonIndex)
    {
        List<MicroButton> microButtons = new List<MicroButton>();

        float availableRangeLeft = getAvaileableRange(buttonIndex, false);
        float availableRangeRight = getAvaileableRange(buttonIndex, true);

        microButtons.AddRange(MicroButtonsForAreaComplete(buttonIndex));
        int searchIndex = buttonIndex;
        int i;
        for (i = 0; i <= availableRangeLeft - 1; i++)
        {
            searchIndex = getLeftIndex(searchIndex);
            microButtons.AddRange(MicroButtonsForAreaComplete(searchIndex));
        }
        if (i != availableRangeLeft)
        {
            searchIndex = getLeftIndex(searchIndex);
            microButtons.AddRange(MicroButtonsForAreaRight(searchIndex));
        }
        searchIndex = buttonIndex;
        for (i = 0; i <= availableRangeRight - 1; i++)
        {
            searchIndex = getRightIndex(searchIndex);
            microButtons.AddRange(MicroButtonsForAreaComplete(searchIndex));
        }
        if (i != availableRangeRight)
        {
            searchIndex = getRightIndex(searchIndex);
            microButtons.AddRange(MicroButtonsForAreaLeft(searchIndex));
        }

        // Every collected micro button reports to this big button from now on, and the merged
        // outline replaces its mesh while its colour is kept.
        List<List<IntPoint>> polygons = new List<List<IntPoint>>();
        for (int p = 0; p < microButtons.Count; p++)
        {
            polygons.Add(microButtons[p].getPolygonWithWidthPlusTwo());
            microButtons[p].setMasterInput(bigTouchButton);
        }
        List<Vector3> unionPolygonShavedOff = UnionOfPolygonsWithShavedOffBorder(polygons);

        bigTouchButton.setPointsForMeshAndColor(unionPolygonShavedOff, bigTouchButton.Color);
    }

    /// <summary>
    /// Routes every micro button to the single used big button and gives it a fixed full-grid
    /// rectangle, widened by addedPadding beyond the shaved margin. With margin 1.1 and padding 1,
    /// the corners are (0.1, 0.1) and (99.9, 59.9).
    /// </summary>
    private void takeItAll(BigTouchButton bigTouchButton, int i)
    {
        for (int p = 0; p < microButtonsAll.Count; p++)
        {
            microButtonsAll[p].setMasterInput(bigTouchButton);
        }

        List<Vector3> newPolygon = new List<Vector3>();
        newPolygon.Add(new Vector3(shaveOffMargin -addedPadding, shaveOffMargin -addedPadding));
        newPolygon.Add(new Vector3(100 - shaveOffMargin + addedPadding, shaveOffMargin -addedPadding));
        newPolygon.Add(new Vector3(100 - shaveOffMargin + addedPadding, 60 - shaveOffMargin + addedPadding));
        newPolygon.Add(new Vector3(shaveOffMargin -addedPadding, 60 - shaveOffMargin + addedPadding));
        bigTouchButton.setPointsForMeshAndColor(newPolygon, bigTouchButton.Color);
    }

    void Update()
    {
        UpdateMicroButtonTouchStatus();
    }

    /// <summary>
    /// Computes the pixel size of one grid cell on the real screen; the mouse counts as a touch
    /// only in the editor or demo mode. All touches are registered before any micro button
    /// executes, so each button sees every finger of this frame. Modifications are allowed unless
    /// the player select screen is active and forbids them.
    /// </summary>
    private void UpdateMicroButtonTouchStatus()
    {
        float pixelPerColumn = (float)ScreenSimulator.GetScreenWidthDefinitelyReal() / (float)columnsOverall;
        float pixelPerRow = (float)ScreenSimulator.GetScreenHeightDefinitelyReal() / (float)rowsOverall;
        if (Application.isEditor || DemoMode.DemoModeActivated())
        {
            if (Input.GetMouseButton(0))
            {
                InformMicroButtonOfFingerOnTop(Input.mousePosition.x, Input.mousePosition.y, pixelPerColumn, pixelPerRow);
            }
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            InformMicroButtonOfFingerOnTop(t.position.x, t.position.y, pixelPerColumn, pixelPerRow);
        }
        bool modificationsAreAllowed = !playerSelectScreen.PlayerSelectScreenParentIsActive() || PlayerSelectScreen.PlayerModificationsAllowed();
        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].ExecuteFingerOnTopThisFrame(modificationsAreAllowed);
        }
        pauseButton.ExecuteFingerOnTopThisFrame();
    }

    /// <summary>
    /// While player modifications are allowed, a touch inside the player select blocker is dropped.
    /// The point is projected with the player select camera and moved to the box's centre depth, so
    /// Contains effectively tests only x and y.
    /// </summary>
    private void InformMicroButtonOfFingerOnTop(float x, float y, float pixelPerColumn, float pixelPerRow)
    {
        if (PlayerSelectScreen.PlayerModificationsAllowed())
        {
            Bounds boundaries = playerSelectButtonBlocker.bounds;
            Vector3 pos = playerSelectCamera.ScreenToWorldPoint(new Vector2(x, y));
            pos.z = boundaries.center.z;

            if (boundaries.Contains(pos))
            {
                return;
            }
        }
        // Clamping keeps the derived row and column inside the grid for touches at or beyond the
        // screen edge.
        if (x < 0)
        {
            x = 0;
        }
        else if (x >= ScreenSimulator.GetScreenWidthDefinitelyReal())
        {
            x = ScreenSimulator.GetScreenWidthDefinitelyReal() - 3;
        }

        if (y < 0)
        {
            y = 0;
        }
        else if (y >= ScreenSimulator.GetScreenHeightDefinitelyReal())
        {
            y = ScreenSimulator.GetScreenHeightDefinitelyReal() - 3;
        }

        int column = (int)(x / pixelPerColumn);
        int row = (int)(y / pixelPerRow);

        // Outside the hole, the row-major index is corrected for skipped hole cells: each earlier
        // hole row removes 3*columnsPerButton, and a cell right of the hole in a hole row also
        // skips that row's own hole cells. Row 5, column 17 gives 17 + 100 - 12 - 12 = 93; row 8,
        // column 0 gives 160 - 48 = 112.
        if (row < rowsPerButton || row >= rowsPerButton * 2 || column < columnsPerButton || column >= columnsPerButton * 4)
        {
            int index = column + row * columnsOverall;
            if (row > rowsPerButton)
            {
                int holeRowsPassed = Mathf.Max(row - rowsPerButton, 0);
                holeRowsPassed = Mathf.Min(holeRowsPassed, rowsPerButton);
                holeRowsPassed = Mathf.Max(holeRowsPassed, 0);
                index -= holeRowsPassed * (columnsPerButton * 3);
            }
            if (row >= rowsPerButton && row < rowsPerButton * 2 && column >= columnsPerButton * 4)
            {
                index -= columnsPerButton * 3;
            }

            if (index >= 0 && index < microButtonsAll.Count)
            {
                microButtonsAll[index].SetFingerOnTopThisFrame();
            }
        }
        else if (row > rowsPerButton && row < rowsPerButton * 2 - 1 && column > columnsPerButton * 2 && column < columnsPerButton * 3 - 1)
        {
            pauseButton.SetFingerOnTopThisFrame();
        }
    }

    void LateUpdate()
    {
        SimulatedFixedUpdate();
    }

    /// <summary>
    /// While paused, runs at most one highlighting step per frame once 0.02 s of unscaled time has
    /// passed, keeping the remainder. After 0.05 s, one step runs and the last time is set 0.01 s
    /// back, so the next step is due 0.01 s later; the second whole step in that 0.05 s is not run.
    /// </summary>
    private void SimulatedFixedUpdate()
    {
        if (GlobalData.isGamePaused())
        {
            float timeDifference = Time.unscaledTime - lastSimulatedFixedUpdateTime;
            if (timeDifference >= simulatedFixedUpdateTimestep)
            {
                advanceHighlighting();
                lastSimulatedFixedUpdateTime = Time.unscaledTime - (timeDifference % simulatedFixedUpdateTimestep);
            }
        }
    }

    void FixedUpdate()
    {
        advanceHighlighting();
    }

    /// <summary>
    /// The timer advances by the fixed 0.02 regardless of the actual fixed timestep, and due tasks
    /// are started from the front of each list. In menu state, a front task whose button has no
    /// BigButtonMaster stops that list for this step, so the tasks behind it wait as well.
    /// </summary>
    private void advanceHighlighting()
    {
        highlightingTimer += simulatedFixedUpdateTimestep;

        for (int i = 0; i < highlightingTasks.Count; i++)
        {
            LinkedList<MicroButtonHighlightingTask> highlightingTaskList = highlightingTasks[i];
            while (highlightingTaskList.Count > 0 && highlightingTaskList.First.Value.SheduledStartTime <= highlightingTimer)
            {
                if (preparedForMenu && highlightingTaskList.First.Value.Button.BigButtonMaster == null)
                {
                    break;
                }
                highlightingTaskList.First.Value.Button.startHighlighting(highlightingTimer);
                highlightingTaskList.RemoveFirst();
            }
        }
        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].updateHighlighting(highlightingTimer);
        }
    }

    /// <summary>
    /// Schedules a square ripple around the pressed button with offsets up to jumpsPerPress-1 in
    /// each direction, where ring distance max(i, j) delays the start by 0.05 s per ring. In game
    /// state the pressed cell starts at once and is not queued; in menu state it is queued at ring
    /// 0. Zero offsets make several of the four sign combinations hit the same cell, so such cells
    /// are queued more than once. A press at row 2, column 5 queues rows 1 to 3, columns 4 to 6, at
    /// +0.05 s and the next ring out at +0.10 s.
    /// </summary>
    public void addHighlightingTast(MicroButton button)
    {
        int ringDistance;

        if (preparedForGame)
        {
            button.startHighlighting(highlightingTimer);
        }

        for (int i = 0; i < jumpsPerPress; i++)
        {
            for (int j = 0; j < jumpsPerPress; j++)
            {
                ringDistance = Mathf.Max(j, i);
                if (j != 0 || !(i == 0 && !preparedForMenu))
                {
                    float currentStartTime = highlightingTimer + highlightingDelayBetweenMicroButtons * ringDistance;
                    tryAddHighlightingTask(button.GridY + i, button.GridX + j, ringDistance, currentStartTime, button);
                    tryAddHighlightingTask(button.GridY - i, button.GridX + j, ringDistance, currentStartTime, button);
                    tryAddHighlightingTask(button.GridY + i, button.GridX - j, ringDistance, currentStartTime, button);
                    tryAddHighlightingTask(button.GridY - i, button.GridX - j, ringDistance, currentStartTime, button);
                }
            }
        }
    }

    /// <summary>
    /// Queues only cells that exist and share the pressed button's big button, so a ripple never
    /// crosses into another player's area. Ring 0 is placed at the front of list 0 so it is handled
    /// before the tasks already queued there.
    /// </summary>
    private void tryAddHighlightingTask(int row, int column, int maxRowColumnOffset, float startTime, MicroButton button)
    {
        if (isActiveMicroButtonInColumn(row, column) && microButtonsRC[row, column].BigButtonMaster == button.BigButtonMaster)
        {
            MicroButtonHighlightingTask task = new MicroButtonHighlightingTask(startTime, microButtonsRC[row, column]);
            if (maxRowColumnOffset == 0)
            {
                highlightingTasks[0].AddFirst(task);
            }
            else
            {
                highlightingTasks[maxRowColumnOffset -1].AddLast(task);
            }
        }
    }

    /// <summary>
    /// This check also keeps callers away from the null hole entries in microButtonsRC.
    /// </summary>
    private bool isActiveMicroButtonInColumn(int row, int column)
    {
        return row >= 0 && column >= 0 && row < rowsOverall && column < columnsOverall && !(row >= rowsPerButton && row < rowsPerButton * 2 && column >= columnsPerButton && column < columnsPerButton * 4);
    }

    public bool anyBigButtonsInUse()
    {
        return anyBigButtonInUse;
    }

    /// <summary>
    /// Acts only on the cached flag from setupWhetherBigButtonsInUse.
    /// </summary>
    public void highlightEverythingInitially()
    {
        if (anyBigButtonsInUse())
        {
            for (int i = 0; i < microButtonsAll.Count; i++)
            {
                microButtonsAll[i].startHighlighting(highlightingTimer);
            }
        }
    }

    /// <summary>
    /// Each micro button decides for itself whether it belongs to the given big button.
    /// </summary>
    internal void stopHighlightingFor(BigTouchButton bigTouchButton)
    {
        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].stopHighlightingIfOwner(bigTouchButton);
        }
    }

    public void stopAllHighlighting()
    {
        for (int i = 0; i < microButtonsAll.Count; i++)
        {
            microButtonsAll[i].stopHighlighting();
        }
    }

}
