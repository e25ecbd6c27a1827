/*
 * Builds a rows-by-columns grid of Dot objects, restores or spawns them when enabled, and merges a
 * selected chain of same-type dots into one dot whose value is rounded down to a power of two.
 * After a merge, dots above the emptied cells drop down, and the consumed dots respawn in the top
 * rows. Board state is written to PlayerPrefs as comma-terminated strings, one per field, on pause
 * and on disable, and parsed back on the next enable. Entry i of each string belongs to dots[i],
 * so list order must not change between save and load. Undo snapshots go into UndoGetter's
 * parallel lists, and the "count" pref tracks how many are held. Awake must create the dots before
 * OnEnable reads them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GridDots : MonoBehaviour
{
    public AudioSource audioSource;
    /// <summary>
    /// PlayerPrefs key for the number of undo snapshots held in UndoGetter's lists, and also the
    /// Key that GetAllUndo and SaveMoveForAllDots read to locate the newest snapshot.
    /// </summary>
    public static string count = "count";
    /// <summary>
    /// While true, Update advances the glow timer. CheckIfGameOver clears it when no matching
    /// neighbours remain.
    /// </summary>
    public static bool FingerUp = true;
    public static GridDots instance;
    public GameObject dotsPrefab;
    /// <summary>
    /// Filled in Awake in row-major order, so the index at creation is row * columns + column.
    /// Saved strings and undo snapshots are matched to dots by this list index, not by coordinates.
    /// </summary>
    public List<Dot> dots = new List<Dot>();
    ConnectionSystem connectionSystem;
    public int rows;
    public int columns;
    public float dotSpace;
    PowerUps powerUpClass;
    UndoGetter undoGetter;
    string getterStringPositionX, getterStringPositionY, getterStringType, getterStringColumn, getterStringRow, getterStringStar;
    public string undogetterStringPositionX, undogetterStringPositionY, undogetterStringType, undogetterStringColumn,
        undogetterStringRow, undogetterStringStar;
    /// <summary>
    /// Split results of the saved strings. Each array must have at least dots.Count entries before
    /// ContinueLastSaved runs.
    /// </summary>
    string[] wordsRow, wordsCol, wordsPosX, wordsPosY, wordsType, wordsStars;
    public string[] wordsUndoRow, wordsUndoCol, wordsUndoPosX, wordsUndoPosY, wordsUndoType, wordsUndoStars;
    public Text uitext;

    public Button undoButton;
    public static float timer;
    public float timeNeeded;
    public bool iam;
    public AudioClip complete;
    public static int lastBestScore;
    bool movesWereFinished;

    void OnEnable()
    {
        Dot.DotForPower += DotPower;
        Dot.movementHasStarted += StartDeactivation;
        Dot.CheckGameOver += CheckIfGameOver;
        UIManager.undoSelected += GetAllUndo;
        UIManager.continueSelected += ContinueLastSaved;
        UIManager.restartSelected += RestartNewGame;
        // SaveValues is subscribed before JoinForBiggerDot, and a multicast event calls its
        // handlers in subscription order. The undo snapshot therefore captures the board before
        // the merge changes it.
        DotTouchIO.SelectionEnded += SaveValues;
        DotTouchIO.SelectionEnded += JoinForBiggerDot;

        // Without the key this is treated as a first run: the tutorial event fires and each dot
        // spawns at the position of its creation coordinates.
        if (!PlayerPrefs.HasKey("GameStarted"))
        {
            if (startTut!=null)
            startTut();
            ExecuteDotOperation(delegate (Dot dot)
            {
                Vector2 position = GetPositionForCoordinates(dot.coordinates);
                dot.Spawn(position, .1f);
            });
        }
        else
        {
            // Parsing must come first, because ContinueLastSaved indexes into the arrays filled
            // here.
            AllGamePlayStuff();

            if (UndoApplicable())
                AllUndoStuff();

            ContinueLastSaved();
            HandleInitialScore();
            // Neighbours are assigned only after the saved coordinates have been applied, so they
            // match the restored layout.
            DoAssignmentOfNeighbours();
            Debug.Log("GameOver int is : " + PlayerPrefs.GetInt(GameOverSetterScript.gameOver));
            // A stored game-over flag of 1 reopens the game-over screen; any other value raises
            // openWel.
            if (PlayerPrefs.GetInt(GameOverSetterScript.gameOver) == 1)
            {
                Debug.Log("gameOver is called");
                UIManager.instance.OpenGameOverScreen();

            }
            else
            if (openWel != null)
                openWel();
        }
    }

    private bool isPowerLeft()
    {
        // True when the coins cover a power-up or at least one undo remains.
        return powerUpClass.IsCoinEnough() || UndoApplicable();
    }

    void DoAssignmentOfNeighbours()
    {
        foreach (Dot d in dots)
        {
            d.AssignNeighbours();
        }
    }
    public delegate void OnFirstTimePlay();
    public static event OnFirstTimePlay startTut;
    /// <summary>
    /// The static instance is set here, before OnEnable runs for this object.
    /// </summary>
    private void Awake()
    {
        instance = this;
        undoGetter = FindObjectOfType<UndoGetter>();
        powerUpClass = FindObjectOfType<PowerUps>();

        connectionSystem = gameObject.GetComponent<ConnectionSystem>();
        // Creating the dots in Awake ensures the list is full before this object's OnEnable runs.
        CreateDotObjects();
    }

    bool UndoApplicable()
    {
        if (PlayerPrefs.GetInt(ScoreManager.undoCount) > 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Each saved entry ends with a comma, so the last character is stripped before Split to avoid
    /// an empty final element. Example: "3,1," becomes "3,1" and splits to ["3","1"]. Null or empty
    /// input is returned unchanged.
    /// </summary>
    public string removeLastChar(string s)
    {
        if (s == null || s.Length == 0)
        {
            return s;
        }
        return s.Substring(0, s.Length - 1);
    }
    /// <summary>
    /// Applies the parsed save to dots by index. Positions are parsed with the invariant culture to
    /// match how SaveCurrentPosX/Y wrote them. Any existing star is removed before the saved flag
    /// re-adds one, so a dot never carries two.
    /// </summary>
    void ContinueLastSaved()
    {
        for (int i = 0; i < dots.Count; i++)
        {
            dots[i].dotType = (DotType)(int.Parse(wordsType[i]));
            dots[i].coordinates.row = int.Parse(wordsRow[i]);
            dots[i].coordinates.column = int.Parse(wordsCol[i]);
            dots[i].transform.localPosition = new Vector3(float.Parse(wordsPosX[i], CultureInfo.InvariantCulture), float.Parse(wordsPosY[i], CultureInfo.InvariantCulture), 0);
            RemoveStars(dots[i].transform);
            AssingnStarsOnUndo(bool.Parse(wordsStars[i]), dots[i]);
        }
        
    }

  
    void StartDeactivation()
    {
        // Blocks undo for 0.3 s whenever a dot reports that movement has started.
        StartCoroutine("DeactivateUndo");
    }
    IEnumerator DeactivateUndo()
    {
        undoButton.interactable = false;
        yield return new WaitForSeconds(.3f);
        undoButton.interactable = true;
    }

    void CheckInteraction()
    {
      foreach(Dot d in dots)
        {
            if (d.isLerping)
            {
                Debug.Log("Dot in lerping is : " + d.name);
                undoButton.interactable = false;
            }
            else
                undoButton.interactable = true;
        }
    }

    bool AnyDotIsLerping()
    {
        foreach (Dot d in dots)
        {
            if (d.isLerping)
            {
                return true;
            }

            return false;
        }
        return false;
    }

    void CloseAllBoxes()
    {
        foreach (Dot d in dots)
        {

            d.GetComponent<CircleCollider2D>().enabled = false;

        }
    }

    void OpenAllBoxes()
    {
        foreach (Dot d in dots)
        {

            d.GetComponent<CircleCollider2D>().enabled = true;

        }
    }
    /// <summary>
    /// Example: with timeNeeded 3, a glow pass runs roughly every 3 s while FingerUp stays true,
    /// and the timer restarts at 0 each time.
    /// </summary>
    private void Update()
    {
        if (FingerUp)
        {
            timer += Time.deltaTime;
            if (timer > timeNeeded)
            {

                timer = 0;
                RandomGlow();



            }


        }
    }

    private void RandomGlow()
    {
        // Every dot with a same-type neighbour glows together with that neighbour. Each pair is
        // found from both sides, so a dot can receive several glowDot calls in one pass.
        foreach (Dot d in dots)
        {
             
            if (d.myNeighbours.Count != 0)
            {
                for (int h = 0; h < d.myNeighbours.Count; h++)
                {
                    if (d.dotType == d.myNeighbours[h].dotType)
                    {
                        GlowDot(d);
                        GlowDot(d.myNeighbours[h]);
                    }
                }
            }
        }
    }

    public delegate void OnDotPresent(Dot dot);
    public static event OnDotPresent glowDot;
    void GlowDot(Dot dot)
    {
        if (glowDot != null)
            glowDot(dot);
    }
    /// <summary>
    /// Snapshot k (k = "count") occupies entries (k-1)*n to k*n-1 of each UndoGetter list, where n
    /// = dots.Count. Example: n 25 and count 3 reads entries 50 to 74 into the dots, then removes
    /// those 25 entries.
    /// </summary>
    public void GetAllUndo()
    {
        if (PlayerPrefs.GetInt(count) > 0)
        {
            int j = ((PlayerPrefs.GetInt(count) - 1) * dots.Count);
            for (int i = 0; i < dots.Count; i++)
            {
                dots[i].dotType = undoGetter.fromDotType[j];
                dots[i].coordinates.row = undoGetter.fromR[j];
                dots[i].coordinates.column = undoGetter.fromCol[j];
                dots[i].transform.localPosition = undoGetter.fromMovePos[j];
                RemoveStars(dots[i].transform);
                AssingnStarsOnUndo(undoGetter.fromhasStars[j], dots[i]);
                j++;
            }

            // Spends one undo and refreshes the label from the new stored value.
            PlayerPrefs.SetInt(ScoreManager.undoCount, PlayerPrefs.GetInt(ScoreManager.undoCount) - 1);
            ScoreManager.UndoCount.text = PlayerPrefs.GetInt(ScoreManager.undoCount) + " Left";

            // The RemoveRange offsets use "count" before it is decremented, which is why the
            // decrement comes last.
            undoGetter.fromDotType.RemoveRange(((PlayerPrefs.GetInt(count) - 1) * dots.Count), (dots.Count));
            undoGetter.fromCol.RemoveRange(((PlayerPrefs.GetInt(count) - 1) * dots.Count), (dots.Count));
            undoGetter.fromR.RemoveRange(((PlayerPrefs.GetInt(count) - 1) * dots.Count), (dots.Count));
            undoGetter.fromMovePos.RemoveRange(((PlayerPrefs.GetInt(count) - 1) * dots.Count), (dots.Count));
            undoGetter.fromhasStars.RemoveRange(((PlayerPrefs.GetInt(count) - 1) * dots.Count), (dots.Count));
            PlayerPrefs.SetInt(count, PlayerPrefs.GetInt(count) - 1);
        }
    }

    private void ClearListOfSavedMoves()
    {

    }
    void AddStar(Dot dot)
    {
        dot.hasStars = true;
        GameObject obj;
        obj = Instantiate(stars);
        // Passing false keeps the star's local values relative to the dot, so the fixed local
        // offset places it just above the dot's centre.
        obj.transform.SetParent(dot.transform, false);
        obj.transform.localPosition = new Vector3(0, .359f, 0);
    }

    void AssingnStarsOnUndo(bool hadStars, Dot dot)
    {
        if (hadStars)
        {
            AddStar(dot);
        }
    }
   void RemoveStars(Transform dotsTransform)
    {
        // The star is expected to be the third child (index 2); a dot with more than two children
        // is treated as carrying one. Only that child is destroyed.
        if (dotsTransform.childCount > 2)
        {
            dotsTransform.GetComponent<Dot>().hasStars = false;
            Destroy(dotsTransform.GetChild(2).gameObject);
        }
        
    }
  
    public GameObject stars;

    /// <summary>
    /// Appends one entry per dot, in list order, to each UndoGetter list, then increments "count".
    /// Once the lists exceed 75 entries, the oldest 25 are dropped and "count" is decremented.
    /// Example: with 25 dots, a fourth snapshot grows the lists to 100, trimming leaves 75, and
    /// count returns to 3.
    /// </summary>
    void SaveMoveForAllDots(List<Dot> allDots)
    {
        if (ArrangementChanged())
        {
            foreach (Dot d in allDots)
            {
                undoGetter.SaveMovesForDot(d.dotType, d.coordinates.row, d.coordinates.column, d.transform.localPosition, d.hasStars);
            }
            PlayerPrefs.SetInt(count, PlayerPrefs.GetInt(count) + 1);

            if (undoGetter.fromDotType.Count > 75)
            {
                for (int i = 0; i < 25; i++)
                {
                    undoGetter.fromDotType.RemoveAt(0);
                    undoGetter.fromMovePos.RemoveAt(0);
                    undoGetter.fromCol.RemoveAt(0);
                    undoGetter.fromR.RemoveAt(0);
                    undoGetter.fromhasStars.RemoveAt(0);
                }
                PlayerPrefs.SetInt(count, PlayerPrefs.GetInt(count) - 1);

            }
        }
    }

    bool ArrangementChanged()
    {
        // Only a chain of two or more dots changes the board, so shorter selections store no
        // snapshot.
        if (connectionSystem.activeConnections.Count < 2)
        {
            return false;
        }
        return true;
    }
    public delegate void OnAgainPlay();
    public static event OnAgainPlay openWel;
    IEnumerator StartContinue()
    {

        yield return new WaitForSeconds(.3f);
        ContinueLastSaved();
    }
    /// <summary>
    /// Rebuilds UndoGetter's lists from the ULS* keys. It loads min(75, count * 25) entries,
    /// reading 25 entries per stored snapshot.
    /// </summary>
    void AllUndoStuff()
    {
        undogetterStringPositionX = removeLastChar(PlayerPrefs.GetString("ULSPX"));
        wordsUndoPosX = undogetterStringPositionX.Split(',');

        undogetterStringPositionY = removeLastChar(PlayerPrefs.GetString("ULSPY"));
        wordsUndoPosY = undogetterStringPositionY.Split(',');

        undogetterStringType = removeLastChar(PlayerPrefs.GetString("ULST"));
        wordsUndoType = undogetterStringType.Split(',');

        undogetterStringColumn = removeLastChar(PlayerPrefs.GetString("ULSC"));
        wordsUndoCol = undogetterStringColumn.Split(',');

        undogetterStringRow = removeLastChar(PlayerPrefs.GetString("ULSR"));
        wordsUndoRow = undogetterStringRow.Split(',');

        undogetterStringStar = removeLastChar(PlayerPrefs.GetString("ULSS"));
        wordsUndoStars = undogetterStringStar.Split(',');

        for (int i = 0; i < Mathf.Min(75, ((PlayerPrefs.GetInt(count) * 25))); i++)
        {
            undoGetter.fromDotType.Add((DotType)(int.Parse(wordsUndoType[i])));
            undoGetter.fromCol.Add(int.Parse(wordsUndoCol[i]));
            undoGetter.fromR.Add(int.Parse(wordsUndoRow[i]));
            undoGetter.fromMovePos.Add(new Vector2(float.Parse(wordsUndoPosX[i], CultureInfo.InvariantCulture), float.Parse(wordsUndoPosY[i], CultureInfo.InvariantCulture)));
            undoGetter.fromhasStars.Add(bool.Parse(wordsUndoStars[i]));
        }
    }
    /// <summary>
    /// Reads the LS* strings written by SaveCurrentValues and splits each into per-dot fields.
    /// </summary>
    void AllGamePlayStuff()
    {
        getterStringPositionX = removeLastChar(PlayerPrefs.GetString("LSPX"));
        wordsPosX = getterStringPositionX.Split(',');

        getterStringPositionY = removeLastChar(PlayerPrefs.GetString("LSPY"));
        wordsPosY = getterStringPositionY.Split(',');

        getterStringType = removeLastChar(PlayerPrefs.GetString("LST"));
        wordsType = getterStringType.Split(',');

        getterStringColumn = removeLastChar(PlayerPrefs.GetString("LSC"));
        wordsCol = getterStringColumn.Split(',');

        getterStringRow = removeLastChar(PlayerPrefs.GetString("LSR"));
        wordsRow = getterStringRow.Split(',');

        getterStringStar = removeLastChar(PlayerPrefs.GetString("LSS"));
        wordsStars = getterStringStar.Split(',');


    }

    /// <summary>
    /// Resets the score to zero and respawns each dot at the position of its current coordinates.
    /// </summary>
    void RestartNewGame()
    {
        HandleScore();
        ExecuteDotOperation(delegate (Dot dot)
        {
            Vector2 position = GetPositionForCoordinates(dot.coordinates);
            dot.Spawn(position, .5f);
        });
    }

    void HandleScore()
    {
        ScoreManager.TotalFinalScore = 0;
        ScoreManager.scoreText.text = "" + ScoreManager.TotalFinalScore;
    }
    void HandleInitialScore()
    {
        // Restores the running score saved by SaveScore under "LastScore".
        ScoreManager.TotalFinalScore = PlayerPrefs.GetInt("LastScore");
        ScoreManager.scoreText.text = "" + ScoreManager.TotalFinalScore;
    }

    void SaveValues()
    {
        // Snapshots are recorded only while undos remain.
        if (PlayerPrefs.GetInt(ScoreManager.undoCount) > 0)
        {
            SaveMoveForAllDots(dots);
        }
    }


    void CreateDotObjects()
    {
        for (int row = 0; row < rows; row++)
        {
            for (int col = 0; col < columns; col++)
            {
                Dot dot = Instantiate(dotsPrefab).GetComponent<Dot>();
                dot.transform.SetParent(transform);
                // GridCoordinates takes the column first. Example: with 5 columns, row 1 and
                // column 2 is the dot at list index 7.
                dot.coordinates = new GridCoordinates(col, row);
                dots.Add(dot);
            }
        }
    }
    void AssignDotPositions(Dot d)
    {
    }

    /// <summary>
    /// Centres the grid on the origin, with row 0 at the lowest y. Example: columns 5 and dotSpace
    /// 1 give x = -2 for column 0 and x = 2 for column 4.
    /// </summary>
    Vector2 GetPositionForCoordinates(GridCoordinates position)
    {
        float realDotSpaceForColumn = this.dotSpace;
        Vector2 result = Vector2.zero;
        result.x = -realDotSpaceForColumn * ((columns - 1) / 2f);
        result.y = -realDotSpaceForColumn * ((rows - 1) / 2f);
        result.x += realDotSpaceForColumn * position.column;
        result.y += realDotSpaceForColumn * position.row;
        return result;
    }

    Vector2 GetPositionForCoordinatesFromContinue(int row, int col)
    {
        float realDotSpaceForColumn = this.dotSpace;
        Vector2 result = Vector2.zero;
        result.x = -realDotSpaceForColumn * ((columns - 1) / 2f);
        result.y = -realDotSpaceForColumn * ((rows - 1) / 2f);
        result.x += realDotSpaceForColumn * col;
        result.y += realDotSpaceForColumn * row;
        return result;
    }

    delegate void OnDotOperation(Dot dot);
    void ExecuteDotOperation(OnDotOperation callback)
    {
        foreach (Dot dot in dots)
        {
            callback(dot);
        }
    }

    /// <summary>
    /// Clears the chosen dot, then drops each non-blank dot above row 0 in every column by the
    /// number of blanks below it. The cleared dot is then placed in the top row of
    /// affectedColumnIndex.
    /// </summary>
    void ClearPowerUpDot(Dot dot)
    {
        int rowsToMoveUpDot = 1;
        int affectedColumnIndex = 0;
        dot.ClearDot();
        for (int i = 0; i < columns; i++)
        {
            ExecuteDotOperation(i, delegate (Dot d)
            {
                if (d.coordinates.row != 0 && (d.dotType != DotType.BLANK))
                {
                    int blanksUnderneath = GetBlankDotsUnderneath(d);
                    d.coordinates = new GridCoordinates(i, d.coordinates.row - blanksUnderneath);
                    d.MoveToPosition(GetPositionForCoordinates(d.coordinates), 0);
                    // Columns are visited in order, so affectedColumnIndex ends as the last column
                    // where some dot moved down. If nothing moved, it is the cleared dot's column
                    // when that dot sat in the top row; otherwise it stays 0.
                    if (blanksUnderneath != 0)
                    {
                        affectedColumnIndex = i;
                    }
                    else
                    {
                        if (dot.coordinates.row == rows - 1)
                            affectedColumnIndex = dot.coordinates.column;
                    }
                }
            });
        }

        dot.coordinates = new GridCoordinates(affectedColumnIndex, rows - rowsToMoveUpDot);
        dot.Spawn(GetPositionForCoordinates(dot.coordinates), 0);
    }


    void DestroyStars(Transform starT)
    {

    }


    int starsNumber(List<Dot> dots)
    {

        int starsNo = 0;
        foreach (Dot d in dots)
        {
            if (d.hasStars)
            {

                starsNo++;

            }
        }

        return starsNo;
    }
    /// <summary>
    /// Handles the end of a selection. The last dot in the chain survives, the others join into it,
    /// the columns close their gaps, and the joined dots respawn at the top rows. A chain of fewer
    /// than two dots only triggers the game-over check.
    /// </summary>
    void JoinForBiggerDot()
    {
        if (connectionSystem.activeConnections.Count < 2)
        {
			CheckIfGameOver();
            return;
        }
        int[] colChanges = new int[columns];
        Dot outOfSelectedDot = connectionSystem.activeConnections[connectionSystem.activeConnections.Count - 1];

        // Stars are counted before the survivor's star is removed, so that star is included in the
        // award.
        ScoreManager.AddStars(starsNumber(connectionSystem.activeConnections));
        if (outOfSelectedDot.hasStars)
        {

            Destroy(outOfSelectedDot.transform.GetChild(2).gameObject);
            outOfSelectedDot.hasStars = false;
        }

        // Scored from the survivor's old type and the full chain length, before either one
        // changes.
        ScoreManager.AddScore(CalculateDotValue(outOfSelectedDot, connectionSystem.activeConnections.Count));
        foreach (Dot dot in connectionSystem.activeConnections)
        {
            if (dot == outOfSelectedDot)
            {
                if (!dot.hasJoined)
                {
                    dot.hasJoined = true;
                }
            }
            else
            {
                GridCoordinates coordinates = dot.coordinates;
                // colChanges records how many dots each column loses, which later sets both the
                // drop and the number of respawns for that column.
                colChanges[coordinates.column]++;
                dot.JoinDots(outOfSelectedDot);

            }
        }
        for (int i = 0; i < columns; i++)
        {
            if (colChanges[i] == 0)
            {
                continue;
            }
            ExecuteDotOperation(i, delegate (Dot dot)
            {
                if (dot.coordinates.row != 0 && (dot.dotType != DotType.BLANK))
                {
                    int blanksUnderneath = GetBlankDotsUnderneath(dot);
                    dot.coordinates = new GridCoordinates(i, dot.coordinates.row - blanksUnderneath);
                    dot.MoveToPosition(GetPositionForCoordinates(dot.coordinates), 0);
                }
            });
        }

        // The chain is still full at this point, so this uses the same value as the score. The new
        // type is assigned only here.
        outOfSelectedDot.dotType = ScoreCheckDotType.AssignDotType(CalculateDotValue(outOfSelectedDot, connectionSystem.activeConnections.Count));
        AnalyseBestType(outOfSelectedDot.dotType);
        for (int column = 0; column < columns; column++)
        {
            int rowsToMoveDown = colChanges[column];
            //arrange dots before spwaning new ones
            for (int i = 0; i < rowsToMoveDown; i++)
            {
                //get last blank dot
                int newRow = rows - (rowsToMoveDown - i);
                // Takes the second-to-last entry so the survivor, which is the last entry, is
                // never respawned. Each RemoveAt shortens the list for the next pick.
                int pos = connectionSystem.activeConnections.Count - 2;
                Dot lastDot = connectionSystem.activeConnections[pos];

                connectionSystem.activeConnections.RemoveAt(pos);
                lastDot.hasJoined = false;
                lastDot.coordinates = new GridCoordinates(column, newRow);
                lastDot.Spawn(GetPositionForCoordinates(lastDot.coordinates), 0);

            }
        }
        powerUpClass.CheckPowerStatus();
        connectionSystem.activeConnections.Clear();

    }

    bool DotisClear()
    {
        foreach (Dot d in dots)
        {
            if (d.dotType == DotType.BLANK)
            {

                return true;
            }

            return false;
        }

        return false;
    }
    void AnalyseBestType(DotType dt)
    {
        // Expects the enum name to hold the numeric value from its fourth character onward;
        // int.Parse throws otherwise.
        string dotStrType = dt.ToString();
        int dotValType = int.Parse(dotStrType.Substring(3, dotStrType.Length - 3));

        SaveValueForBest(dotValType);

    }
    void CheckIfGameOver()
    {
        // With no same-type neighbour pair anywhere, input is blocked, the no-more-moves panel is
        // scheduled, and the glow timer stops.
        if (CheckForNeighbours() == 0)
        {
            movesWereFinished = true;
            StartCoroutine(DisableInteractables());
            Debug.Log("Showing addsHere");
            FingerUp = false;
            timer = 0;
        }
    }

    /// <summary>
    /// Disables touch on every tagged dot and hides the tagged interactables for 3 s. It then
    /// restores both before opening the no-more-moves panel.
    /// </summary>
    IEnumerator DisableInteractables()
    {
        GameObject[] allDots;
        GameObject[] interactables;
        allDots = GameObject.FindGameObjectsWithTag("GamePlayDots");
        interactables = GameObject.FindGameObjectsWithTag("Interactable");

        foreach(GameObject dot in allDots)
        {
            dot.GetComponent<DotTouchIO>().enabled = false;
        }

        foreach (GameObject g in interactables)
        {
            g.SetActive(false);
        }
           yield return new WaitForSeconds(3f);
        foreach (GameObject dot in allDots)
        {
            dot.GetComponent<DotTouchIO>().enabled = true;
        }

        foreach (GameObject g in interactables)
        {
            g.SetActive(true);
        }
        ShowNoMoreMoves();


    }

    void SaveCurrentValues()
    {
        // The static accumulators are reset first; otherwise values from an earlier save would be
        // prefixed to this one.
        currentPosX = currentPosY = currentType = currentRow = currentCol = starStatus = "";
        for (int i = 0; i < dots.Count; i++)
        {
            // Each SaveCurrent* method writes the whole accumulated string on every call, so after
            // the loop each key holds all dots in list order, each entry ending with a comma.
            SaveCurrentPosX(dots[i].transform.localPosition.x);
            SaveCurrentPosY(dots[i].transform.localPosition.y);
            SaveCurrentType(dots[i].dotType);
            SaveCurrentRow(dots[i].coordinates.row);
            SaveCurrentColumn(dots[i].coordinates.column);
            SaveStarStatus(dots[i].hasStars);

        }
    }
    public static string currentPosX, currentPosY, currentPosZ, currentType, currentRow, currentCol, starStatus;
    void SaveCurrentPosX(float x)
    {
        // The invariant culture keeps "." as the decimal separator, so the value splits on commas
        // and parses back the same way.
        currentPosX += x.ToString(CultureInfo.InvariantCulture) + ",";
        PlayerPrefs.SetString("LSPX", currentPosX);
    }

    void SaveCurrentPosY(float y)
    {
        currentPosY += y.ToString(CultureInfo.InvariantCulture) + ",";
        PlayerPrefs.SetString("LSPY", currentPosY);
    }

    void SaveCurrentPosZ(float z)
    {
        currentPosZ += z.ToString();
        PlayerPrefs.SetString("LSPZ", currentPosZ);
    }

    void SaveCurrentType(DotType dt)
    {

        // The type is stored as its integer value, which ContinueLastSaved casts back to DotType.
        currentType += ((int)dt).ToString() + ",";
        PlayerPrefs.SetString("LST", currentType);
    }

    void SaveCurrentRow(int row)
    {
        currentRow += row.ToString() + ",";
        PlayerPrefs.SetString("LSR", currentRow);
    }

    void SaveCurrentColumn(int column)
    {
        currentCol += column.ToString() + ",";
        PlayerPrefs.SetString("LSC", currentCol);
    }

    void SaveStarStatus(bool hadStars)
    {
        starStatus += hadStars.ToString() + ",";
        PlayerPrefs.SetString("LSS", starStatus);
    }
    void ShowNoMoreMoves()
    {

        UIManager.instance.OpenNoMoreMoves();
    }

    /// <summary>
    /// Refreshes each dot's neighbours and counts matching dot-and-neighbour pairs. Callers only
    /// test the result against zero.
    /// </summary>
    int CheckForNeighbours()
    {
        int count = 0;
        foreach (Dot d in dots)
        {
            d.AssignNeighbours();
            if (d.myNeighbours.Count != 0)
            {
                for (int h = 0; h < d.myNeighbours.Count; h++)
                {
                    if (d.dotType == d.myNeighbours[h].dotType)
                    {
                        count++;
                        continue;

                    }
                }
            }

        }
        return count;
    }

    void RandomlyGlowTheseTwoDots(Dot d1, Dot d2)
    {
        d1.transform.localScale = new Vector2(1.1f, 1.1f);
        d2.transform.localScale = new Vector2(1.1f, 1.1f);
    }
    /// <summary>
    /// Counts BLANK dots in the same column below this one. Example: a dot in row 3 with blanks in
    /// rows 0 and 2 gets 2, so it moves to row 1.
    /// </summary>
    int GetBlankDotsUnderneath(Dot dot)
    {
        int count = 0;
        ExecuteDotOperation(dot.coordinates.column, delegate (Dot other)
        {
            if (other.dotType == DotType.BLANK && other.coordinates.row < dot.coordinates.row)
            {

                count++;
            }
        });
        return count;
    }


    void ExecuteDotOperation(int column, OnDotOperation callback)
    {
        foreach (Dot dot in dots)
        {
            if (dot.coordinates.column == column)
            {
                callback(dot);
            }
        }
    }




    /// <summary>
    /// Rounds value * times down to a power of two. Example: 4 with 3 dots gives 12, which becomes
    /// 8. The product must be positive.
    /// </summary>
    int CalculateDotValue(Dot dot, int times)
    {
        string strType = dot.dotType.ToString();
        int dotVal = int.Parse(strType.Substring(3, strType.Length - 3));
        int convertVal = dotVal * times;
        // f ends as the bit length of the product. Example: 12 is 1100 in binary, so f becomes 4.
        int f = 0;
        while (convertVal != 0)
        {
            convertVal >>= 1;
            ++f;
        }
        int result = 1;
        // Shifts 1 left f-1 times. Example: f 4 gives 8, the highest power of two not above 12.
        for (; --f != 0;)
            result <<= 1;
        return result;
    }

    /// <summary>
    /// Shuffles the list with Fisher–Yates: Random.Range with int bounds excludes the maximum, so
    /// each slot swaps with a random later or same slot. The grid is then refilled in row-major
    /// order, which needs dots.Count to equal rows * columns.
    /// </summary>
    void Shuffle(List<Dot> dots)
    {
        for (int i = 0; i < dots.Count; i++)
        {
            Dot temp = dots[i];
            int randomIndex = UnityEngine.Random.Range(i, dots.Count);
            dots[i] = dots[randomIndex];
            dots[randomIndex] = temp;
        }

        for (int i = 0; i < rows; i++)
        {
            int p = 0;
            for (int j = (i * columns); j < ((i + 1) * columns); j++)
            {
                dots[j].coordinates = new GridCoordinates(p, i);
                // The list order is rewritten along with the coordinates, so the row-major index
                // rule still holds for later saves.
                dots[j].SpawnPresentDots(GetPositionForCoordinates(dots[j].coordinates), 0);
                p++;
            }
        }


    }

    public void RearrangeDots()
    {
        Shuffle(dots);
    }

    int DoubleUpDot(Dot dot)
    {
        string strDotType = dot.dotType.ToString();
        int dotVal = int.Parse(strDotType.Substring(3, strDotType.Length - 3));
        // Doubles the dot's numeric value. Example: 8 becomes 16, which AssignDotType turns back
        // into a type.
        int convertVal = dotVal * 2;
        return convertVal;
    }

    /// <summary>
    /// Stores the board, the undo lists and the score, so the next OnEnable can restore them.
    /// </summary>
    void SaveValuesBeforeLeaving()
    {

        SaveCurrentValues();
        undoGetter.SaveUndosList();
        SaveScore();

    }

    /// <summary>
    /// Only "DoubleUp" and "DestroyDot" change the board; any other name just makes the power
    /// buttons interactable again.
    /// </summary>
    public void DotPower(Dot dot, string powerName)
    {
        switch (powerName)
        {
            case "DoubleUp":
                dot.dotType = ScoreCheckDotType.AssignDotType(DoubleUpDot(dot));
                break;
            case "DestroyDot":
                ClearPowerUpDot(dot);
                break;
            default:
                break;
        }
        powerUpClass.MakeAllButtonInteractable();

    }

    void SaveValueForBest(int dotVal)
    {
        // "LastBestDot" only increases; a merge produces a higher value than the stored one to
        // replace it.
        if (dotVal > PlayerPrefs.GetInt("LastBestDot"))
        {
            PlayerPrefs.SetInt("LastBestDot", dotVal);
        }
    }

    void SaveScore()
    {
        PlayerPrefs.SetInt("LastScore", ScoreManager.TotalFinalScore);
        PlayerPrefs.SetInt("LastBestDot", PlayerPrefs.GetInt("LastBestDot"));
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Saves when the app is paused, because a paused app may be closed without another
        // callback.
        if (pauseStatus)
        {
            Debug.Log("Paused");
            SaveValuesBeforeLeaving();
        }
        else
        {
            Debug.Log("resumed");

        }
    }
    void OnDisable()
    {
        // Saves before unsubscribing so the stored state matches the final board.
        SaveValuesBeforeLeaving();
        DotTouchIO.SelectionEnded -= JoinForBiggerDot;
        Dot.DotForPower -= DotPower;
        Dot.movementHasStarted -= StartDeactivation;
        Dot.CheckGameOver -= CheckIfGameOver;
        DotTouchIO.SelectionEnded -= SaveValues;
        UIManager.undoSelected -= GetAllUndo;
        UIManager.continueSelected -= ContinueLastSaved;
        UIManager.restartSelected -= RestartNewGame;

    }
}
