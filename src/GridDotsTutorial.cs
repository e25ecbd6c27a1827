/*
 * Runs a three-stage tutorial of mergeable dots on a small grid, then signals that it has finished
 * through the closeTut event. Each stage clears the old dots, shows one entry of texts, builds its
 * layout and spawns the dots at centred positions. When DotTouchIOTut reports a finished
 * selection, JoinForBiggerDot merges the selected dots into the last one selected, drops the dots
 * above any emptied cells in each column, and assigns the merged value. The inFirstTut,
 * inSecondTut and inThirdTut flags choose the next step, which runs after a two-second coroutine
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridDotsTutorial : MonoBehaviour
{
    public delegate void OnTutOver();

    /// <summary>
    /// Raised two seconds after the third stage ends with at most one dot left; it is null-checked
    /// because it may have no subscribers.
    /// </summary>
    public static event OnTutOver closeTut;

    /// <summary>
    /// Callback that the ExecuteDotOperation overloads apply to every dot, or to every dot of one
    /// column.
    /// </summary>
    delegate void OnDotOperation(DotTut dot);

    public GameObject dotsPrefab;
    /// <summary>
    /// Dots of the current stage in creation order; DestroyAllDots clears this list together with
    /// the child objects.
    /// </summary>
    public List<DotTut> dots = new List<DotTut>();
    private ConnectionSystemTut connectionSystem;

    /// <summary>
    /// Each stage sets these before it creates its dots; GetPositionForCoordinates and
    /// JoinForBiggerDot read them, so they must match the current layout.
    /// </summary>
    public int rows;
    public int columns;
    public float dotSpace;

    public GameObject hand;
    GameObject[] gamePlayDots;
    GameObject[] allInteractable;


    /// <summary>
    /// Local positions and speed, in units per second, of the hand loop in Update.
    /// </summary>
    public Vector2 EndPos;
    public Vector2 StartPos;
    public float velocity;

    /// <summary>
    /// Needs at least three entries: stage n shows entry n-1 and hides all the others.
    /// </summary>
    public List<GameObject> texts;

    /// <summary>
    /// The Do*Tut methods set exactly one of these flags; JoinForBiggerDot reads them to pick the
    /// next step and clears them as stages end.
    /// </summary>
    public bool inThirdTut = false;
    public bool inSecondTut = false;
    public bool inFirstTut = false;
    void Awake()
    {
        connectionSystem = gameObject.GetComponent<ConnectionSystemTut>();
    }

    void OnEnable()
    {
        DotTouchIOTut.SelectionEnded += JoinForBiggerDot;
        // Deferred through Invoke so the first stage is built after OnEnable returns rather than
        // inside it.
        Invoke("DoFirstTut", 0.001f);
    }

    void Update()
    {
        if(inFirstTut)
        {
            // MoveTowards stops exactly on EndPos, so on the following frame this snaps the hand
            // back to StartPos and the loop restarts.
            if (Vector2.Distance(hand.transform.localPosition, EndPos) < float.Epsilon)
            {
                hand.transform.localPosition = StartPos;
            }
            hand.transform.localPosition = Vector3.MoveTowards(hand.transform.localPosition, EndPos, velocity * Time.deltaTime);

        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    private void  DoFirstTut()
    {
        DestroyAllDots();
        inSecondTut = false;
        inThirdTut = false;
        inFirstTut = true;
        foreach (var text in texts)
        {
            text.SetActive(false);
        }
        texts[0].SetActive(true);
        //instantiating dots to tutorial 
        rows = 1;
        // Two Dot2 dots side by side for the first merge.
        columns = 2;

        CreateDotObjectsFirst();

        ExecuteDotOperation(delegate (DotTut dot)
        {
            Vector2 position = GetPositionForCoordinates(dot.coordinates);
            dot.Spawn(position, .5f, DotType.Dot2);
        });
    }

    /// <summary>
    /// Waits two seconds, then raises closeTut if any handler is attached.
    /// </summary>
    private IEnumerator StartGamePlay()
    {
        yield return new WaitForSeconds(2);
        if (closeTut != null)
        {
            closeTut();
        }

    }

    private IEnumerator StartTheSecondTut()
    {
        yield return new WaitForSeconds(2);
        DoSecondTut();

    }
    private IEnumerator StartTheThirdTut()
    {
        yield return new WaitForSeconds(2);
        DoThirdTut();

    }

    private void  DoSecondTut()
    {
        inSecondTut = true;
        inThirdTut = false;
        inFirstTut = false;
        DestroyAllDots();
        inThirdTut = false;
        foreach (var text in texts)
        {
            text.SetActive(false);
        }
        texts[1].SetActive(true);
        //instantiating dots to tutorial 
        rows = 2;
        // With CreateDotObjectsSecond this gives three dots at (column,row) (0,0), (1,0) and
        // (1,1).
        columns = 2;

        CreateDotObjectsSecond();
        for (int i = 0; i < dots.Count; i++)
        {
            Vector2 position = GetPositionForCoordinates(dots[i].coordinates);
            // The last dot created, at column 1 row 1, becomes Dot8 and the other two become Dot4.
            if (i == dots.Count - 1)
            {
                dots[i].Spawn(position, .5f, DotType.Dot8);
            }
            else
            {
                dots[i].Spawn(position, .5f, DotType.Dot4);
            }

        }
    }
    private void  DoThirdTut()
    {
        inSecondTut = false;
        inThirdTut = true;
        inFirstTut = false;
        DestroyAllDots();
        foreach (var text in texts)
        {
            text.SetActive(false);
        }
        texts[2].SetActive(true);
        //instantiating dots to tutorial 
        rows = 3;
        // A full 3x3 block of nine Dot2 dots.
        columns = 3;

        CreateDotObjectsThird();
        for (int i = 0; i < dots.Count; i++)
        {
            Vector2 position = GetPositionForCoordinates(dots[i].coordinates);


            dots[i].Spawn(position, .5f, DotType.Dot2);
        }
    }

    private void CreateDotObjectsFirst()
    {
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                DotTut dot = Instantiate(dotsPrefab).GetComponent<DotTut>();
                // Parenting each dot under this object lets DestroyAllDots find it later as a
                // child.
                dot.transform.SetParent(transform);
                dot.coordinates = new GridCoordinates(column, row);
                dots.Add(dot);
            }
        }
    }
    private void CreateDotObjectsThird()
    {
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                DotTut dot = Instantiate(dotsPrefab).GetComponent<DotTut>();
                dot.transform.SetParent(transform);
                dot.coordinates = new GridCoordinates(column, row);
                dots.Add(dot);
            }
        }
    }
    private void CreateDotObjectsSecond()
    {
        for (int row = 0; row < rows; row++)
        {
            // Each row starts at column = row, which leaves out the cells below the diagonal; in
            // the 2x2 case the cell at column 0, row 1 is never made.
            for (int column = row; column < columns; column++)
            {
                DotTut dot = Instantiate(dotsPrefab).GetComponent<DotTut>();
                dot.transform.SetParent(transform);
                dot.coordinates = new GridCoordinates(column, row);
                dots.Add(dot);
            }
        }
    }
    /// <summary>
    /// Centres the grid on the local origin. With dotSpace 1 and 3 columns, origin.x starts at -1,
    /// so columns 0, 1 and 2 sit at -1, 0 and 1; rows work the same way along y.
    /// </summary>
    private Vector2 GetPositionForCoordinates(GridCoordinates position)
    {
        float distance = dotSpace;
        Vector2 origin = Vector2.zero;

        origin.x = -distance * ((columns - 1) / 2f);
        origin.y = -distance * ((rows - 1) / 2f);

        origin.x += distance * position.column;
        origin.y += distance * position.row;

        return origin;
    }

    private void ExecuteDotOperation(OnDotOperation callback)
    {
        foreach (var dot in dots)
        {
            callback(dot);
        }
    }
    /// <summary>
    /// Counts the dots in the given list of Dot that have hasStars set.
    /// </summary>
    private int starsNumber(List<Dot> dots)
    {
        int stars = 0;
        foreach (var dot in dots)
        {
            if (dot.hasStars)
            {
                stars++;
            }
        }
        return stars;
    }
    /// <summary>
    /// Handler for DotTouchIOTut.SelectionEnded that works on connectionSystem.activeConnections,
    /// where the last entry receives the merge.
    /// </summary>
    private void JoinForBiggerDot()
    {
        // A selection of one dot is no merge, so nothing changes.
        if (connectionSystem.activeConnections.Count < 2)
        {
            return;
        }


        // Counts, per column, the dots joined into lastDot; only columns with a non-zero count are
        // collapsed below.
        int[] columnsToCheck = new int[columns];
        DotTut lastDot = connectionSystem.activeConnections[connectionSystem.activeConnections.Count - 1];

        foreach (var dotOfActiveConnections in connectionSystem.activeConnections)
        {
            if (dotOfActiveConnections != lastDot)
            {
                columnsToCheck[dotOfActiveConnections.coordinates.column]++;
                dotOfActiveConnections.JoinDots(lastDot);
            }
        }
        for (int column = 0; column < columns; column++)
        {

            if (columnsToCheck[column] == 0)
            {
                continue;
            }

            // Moves each non-empty dot above row 0 down by the number of Empty dots beneath it: a
            // dot at row 2 with one Empty dot below it goes to row 1.
            ExecuteDotOperation(column, delegate (DotTut dot)
            {

                if (dot.coordinates.row != 0 && dot.dotType != DotType.Empty)
                {
                    int blankDotsUnderneath = GetBlankDotsUnderneath(dot);
                    dot.coordinates = new GridCoordinates(column, dot.coordinates.row - blankDotsUnderneath);
                    dot.MoveToPosition(GetPositionForCoordinates(dot.coordinates), .0f);
                }
            });
        }
        // Runs after the collapse and uses lastDot's current type and the selection size: three
        // Dot2 dots give 4.
        lastDot.dotType = ScoreCheckDotType.AssignDotType(CalculateDotValue(lastDot, connectionSystem.activeConnections.Count));
        if (inThirdTut)
        {
            // Cleared before branching so that a later selection cannot schedule a second
            // transition; if more than one dot is left, the third stage restarts.
            inThirdTut = false;
            if (!AllGone())
            {
                DisableAllColliders();

                StartCoroutine(StartTheThirdTut());
            }
            else
            {
                StartCoroutine(StartGamePlay());
            }
        }
        else if (inFirstTut)
        {
            // Merging both Dot2 dots leaves a single dot, which AllGone accepts; the flag is
            // cleared in either case.
            if (AllGone())
            {
                DisableAllColliders();
                StartCoroutine(StartTheSecondTut());
            }
            inFirstTut = false;
        }

        else if (inSecondTut && AllGone())
        {
            // The second stage advances only once at most one non-empty dot is left; until then,
            // further merges are allowed.
            DisableAllColliders();
            StartCoroutine(StartTheThirdTut());
            inSecondTut = false;
        }
    }
    /// <summary>
    /// Turns off each dot's DotTouchIOTut so that no selection can be made during the two-second
    /// wait.
    /// </summary>
    private void DisableAllColliders()
    {
        foreach (var d in dots)
        {
            d.GetComponent<DotTouchIOTut>().enabled = false;
        }
    }
    /// <summary>
    /// True when at most one dot is non-empty: out of 9 dots, 8 or more Empty dots count as gone.
    /// </summary>
    private bool  AllGone()
    {
        int counter = 0;
        foreach (var d in dots)
        {
            if (d.dotType == DotType.Empty)
            {
                counter++;
            }

        }
        if (counter < dots.Count - 1)
        {

            return false;
        }
        return true;
    }
    /// <summary>
    /// Drops the dot from the list without destroying its object.
    /// </summary>
    private void RemoveDotsFromList(DotTut lastDot)
    {
        dots.Remove(lastDot);

    }
    /// <summary>
    /// Removes every child object of this transform and empties dots, so the next stage starts from
    /// nothing.
    /// </summary>
    private void DestroyAllDots()
    {
        foreach (Transform dot in transform)
        {
            Destroy(dot.gameObject);
        }

        dots.Clear();
    }
    /// <summary>
    /// Counts the Empty dots in the same column at a lower row, which is how far the dot has to
    /// fall.
    /// </summary>
    private int GetBlankDotsUnderneath(DotTut dot)
    {
        int count = 0;
        ExecuteDotOperation(dot.coordinates.column, delegate (DotTut other)
        {
            if (other.dotType == DotType.Empty && other.coordinates.row < dot.coordinates.row)
            {
                count++;
            }
        });

        return count;
    }
    private void ExecuteDotOperation(int column, OnDotOperation callback)
    {
        foreach (var dot in dots)
        {
            if (dot.coordinates.column == column)
            {
                callback(dot);
            }
        }
    }
    private int  CalculateDotValue (DotTut dot, int times)
    {
        // Reads the number that follows the three-character prefix of the type name; for example,
        // Dot8 gives 8.
        int dotVal = int.Parse(dot.dotType.ToString().Substring(3, dot.dotType.ToString().Length - 3));
        // Computes the largest power of two not above dotVal * times: three Dot2 dots give 6, which
        // has 3 bits, so the result is 4.
        int product = dotVal * times;
        int UsableBits = 0;
        while (product != 0)
        {
            product >>= 1;
            UsableBits++;
        }
        int placeValue = 1;
        // If product is 0, UsableBits stays 0 and this loop runs until the int wraps around, so dotVal
        // and times must both be positive.
        while ((UsableBits - 1) != 0)
        {
            placeValue <<= 1;
            UsableBits--;
        }

        return placeValue;
    }

    /// <summary>
    /// Stops pending stage transitions and unsubscribes, matching OnEnable, so enabling the
    /// component again restarts from the first stage.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        DotTouchIOTut.SelectionEnded -= JoinForBiggerDot;
    }
}
