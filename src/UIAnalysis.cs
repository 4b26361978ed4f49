/*
 * Rebuilds per-level play statistics from an exported event CSV and logs them. OnAnalysis resets
 * one LevelAnalytic per level, parses the text asset into a grid with SplitCsvGrid and
 * SplitCsvLine, and routes each PlayLevel, EndLevel or ContinueConfirm row to the matching counter
 * method of its level. Column 2 of a row holds the event name and column 8 a wrapped JSON payload,
 * which is trimmed and mapped with LitJson. DrawChart turns the collected play counts into a line
 * chart of LineRenderer objects and needs OnAnalysis to have filled levelList first.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Counters for one level. Each method takes one parsed event and only ever adds to them, so each
/// analysis run needs fresh instances.
/// </summary>
public class LevelAnalytic
{
    public int played;
    public int win;
    public int lose;
    public int giveup;
    public int rebuy;
    public List<int> tryCountList = new List<int>();
    public List<int> preBoost = new List<int>(3);
    public List<int> ingameBoost = new List<int>(4);
    public float boostUsedPerPlayTime;
    public int totalConfirm;
    public int totalConfirmYes;
    public int totalConfirmNo;

    public void LevelPlay(PlayLevelParams ee)
    {
        played++;

        // Grows the list until index tryCount exists. With an empty list and tryCount 3, four
        // zeros are added and then slot 3 becomes 1.
        while (tryCountList.Count - 1 < ee.tryCount)
        {
            tryCountList.Add(0);
        }
        tryCountList[ee.tryCount]++;

    }

    public void LevelEnd(EndLevelParmas ee)
    {
        // Result codes 1, 2 and 3 count as win, lose and give-up; any other code leaves all three
        // unchanged.
        if (ee.result == 1)
            win++;
        else if (ee.result == 2)
            lose++;
        else if (ee.result == 3)
            giveup++;

        if (ee.continued)
            rebuy++;

        // Pads to three slots before summing, so preBoostUsed may be shorter but must not have
        // more than three entries or the index throws. The in-game list below does the same with
        // four.
        while (preBoost.Count < 3)
        {
            preBoost.Add(0);
        }

        for (int i = 0; i < ee.preBoostUsed.Length; ++i)
        {
            preBoost[i] += ee.preBoostUsed[i];
        }

        while (ingameBoost.Count < 4)
        {
            ingameBoost.Add(0);
        }
        for (int i = 0; i < ee.boostUsed.Length; ++i)
        {
            ingameBoost[i] += ee.boostUsed[i];
        }

    }

    public void ContinueConfirm(ContinueConfirmParams ee)
    {
        // Every confirm counts once in the total and once in either yes or no, so totalConfirm
        // equals their sum.
        totalConfirm++;
        if (ee.result)
            totalConfirmYes++;
        else
            totalConfirmNo++;

    }

}

public class UIAnalysis : MonoBehaviour
{
    public TextAsset csvFile;

    /// <summary>
    /// Index i holds level i + 1; OnAnalysis fills it with GlobalConfig.MAX_LEVEL entries.
    /// </summary>
    private List<LevelAnalytic> levelList = new List<LevelAnalytic>();

    private bool drawChart = true;

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
    }

    void DrawChart()
    {
        // The axes run 5 units right and 3.5 units up from this origin.
        Vector3 basePoint =  new Vector3(-2.5f, 0.0f, 0.0f);

        DrawLine(basePoint, basePoint +new Vector3(5.0f, 0.0f, 0.0f), Color.red, 0.04f);
        DrawLine(basePoint, basePoint + new Vector3(0.0f, 3.5f, 0.0f), Color.red, 0.04f);


        float w = 0.1f;

        // Plays are scaled by level 1's count, so level 1 plots at the full height of 3.5. With
        // 200 plays there and 50 at level 10, level 10 sits 0.875 up at x 0.9.
        float baseValue = (float)(levelList[0].played);

        Vector3 lastPoint = basePoint + new Vector3(0.0f, 3.5f * (float)(levelList[0].played) / baseValue, 0.0f);
        // Each level moves 0.1 along x and adds a segment from the previous point. Every call
        // creates new line objects rather than reusing old ones.
        for (int i = 1; i < GlobalConfig.MAX_LEVEL; ++i)
        {
            Vector3 currentPoint = basePoint + new Vector3(w * i, 3.5f * (float)(levelList[i].played) / baseValue, 0.0f);
            DrawLine(lastPoint, currentPoint, Color.red, 0.020f);
            lastPoint = currentPoint;
        }

    }

    public void OnAnalysis()
    {
        // Clearing first makes a repeated analysis start from zero instead of adding to the
        // previous run.
        levelList.Clear();

        for (int i = 0; i < GlobalConfig.MAX_LEVEL; ++i)
        {
            levelList.Add(new LevelAnalytic());
        }

        string[,] grid = SplitCsvGrid(csvFile.text);
        Debug.Log("size = " + (1 + grid.GetUpperBound(0)) + "," + (1 + grid.GetUpperBound(1)));

        // Walks the rows, which are the second dimension. The grid's extra padding row has null
        // cells, which the IsNullOrEmpty checks skip.
        for (int i = 0; i < grid.GetLength(1); ++i)
        {
            string eventName = grid[2, i];
            if (!string.IsNullOrEmpty(eventName) && eventName.Equals("PlayLevel"))
            {
                string rawText = grid[8, i];
                // Drops the first 9 characters and the last one of the payload cell, so a
                // 20-character cell keeps characters 9 to 18. Cells shorter than 10 characters
                // make Substring throw.
                string json = rawText.Substring(9, rawText.Length - 10);

                PlayLevelParams ee = LitJson.JsonMapper.ToObject<PlayLevelParams>(json);

                int level = ee.level;

                // Levels are 1-based in the events; a level of 0 or above MAX_LEVEL throws on the
                // index.
                levelList[level - 1].LevelPlay(ee);
            }

            if (!string.IsNullOrEmpty(eventName) && eventName.Equals("EndLevel"))
            {
                string rawText = grid[8, i];
                string json = rawText.Substring(9, rawText.Length - 10);

                Debug.Log(json);

                EndLevelParmas ee = LitJson.JsonMapper.ToObject<EndLevelParmas>(json);

                int level = ee.level;

                levelList[level - 1].LevelEnd(ee);
            }

            if (!string.IsNullOrEmpty(eventName) && eventName.Equals("ContinueConfirm"))
            {
                string rawText = grid[8, i];
                string json = rawText.Substring(9, rawText.Length - 10);
                Debug.Log(json);

                ContinueConfirmParams ee = LitJson.JsonMapper.ToObject<ContinueConfirmParams>(json);

                int level = ee.level;

                levelList[level - 1].ContinueConfirm(ee);
            }

        }

        // Logs the outcome counters per level; the second loop then logs the continue prompts.
        for (int i = 0; i < GlobalConfig.MAX_LEVEL; ++i)
        {
            Debug.Log("Level " + (i + 1) + " played: " + levelList[i].played + ", win: " + levelList[i].win + ", lose: " + levelList[i].lose + ", giveup: " + levelList[i].giveup + ", rebuy: " + levelList[i].rebuy);

            string listPrint = string.Empty;

            for (int it = 0; it < levelList[i].tryCountList.Count; ++it)
            {
                listPrint += " " + levelList[i].tryCountList[it];
            }
        }

        for (int i = 0; i < GlobalConfig.MAX_LEVEL; ++i)
        {
            Debug.Log("Level " + (i + 1) + " continuedAsk: " + levelList[i].totalConfirm);
        }
    }

    /// <summary>
    /// Both loops stop before GetUpperBound of their dimension, so the padding row and column that
    /// SplitCsvGrid adds are not printed.
    /// </summary>
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = string.Empty;
        for (int y = 0; y < grid.GetUpperBound(1); y++)
        {
            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }

    public static string[,] SplitCsvGrid(string csvText)
    {
        // Splits on newline only. A trailing carriage return stays in each line, but the field
        // regex never includes it in a value.
        string[] lines = csvText.Split("\n"[0]);

        // finds the max width of row
        int width = 0;
        // This first pass only measures the widest row so the grid can be allocated once; the
        // second pass splits every line again.
        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);
        }

        // creates new 2D string grid to output to
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        // Cells past the end of a short row stay null, as do the extra column and row from the +1
        // sizes.
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                outputGrid[x, y] = row[x];

                // Replace double-double quotes with single-double quotes.
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }
        return outputGrid;
    }

    public static string[] SplitCsvLine(string line)
    {
        // Each match is one field: an empty field (a lookahead at a comma or line break), a quoted
        // field taken without its outer quotes and possibly holding doubled quotes, or an unquoted
        // run up to the next comma. With ExplicitCapture only the named group x is captured, so it
        // becomes group 1. For a,"b,c",,d this gives a, then b,c, then an empty field, then d.
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }

    private void DrawLine(Vector3 start, Vector3 end, Color color, float width)
    {
        // Every call creates a new GameObject with its own LineRenderer and material; nothing here
        // destroys them.
        GameObject lineObject = new GameObject();

        lineObject.transform.position = start;

        lineObject.AddComponent<LineRenderer>();

        LineRenderer line = lineObject.GetComponent<LineRenderer>();

        line.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
        line.SetColors(color, color);
        line.SetWidth(width, width);
        line.SetPosition(0, start);
        line.SetPosition(1, end);

    }
}
