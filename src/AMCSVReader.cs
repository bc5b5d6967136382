/*
 * Turns a CSV text asset of activity rows into a list of ActivityInformation entries. FillList
 * splits the asset text into lines and passes them to DecodeCSV. DecodeCSV drops the header line
 * and blank lines and splits each row on commas with no quote handling. It reads columns 0 to 7 as
 * the activity's own fields and turns every later non-empty column into one pack description
 * string. Cells that begin with 'S' or 'C' are treated as translation keys and resolved through
 * TextTranslator, and a row whose id matches an earlier row adds its packs to that earlier entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Core.TranslationModule.Components;
using UnityEngine;

public class AMCSVReader : MonoBehaviour
{
    /// <summary>
    /// Separator placed between the parts of each pack description string.
    /// </summary>
    private const string HASHTAG = "#";
    /// <summary>
    /// Index of the first pack column, so columns 0 to 7 hold the activity's own fields.
    /// </summary>
    private const int INITIAL_PACK_NUMBER = 8;
    /// <summary>
    /// Subtracted from a pack column index so packs are numbered from 1, so column 8 gives pack 1.
    /// </summary>
    private const int INITIAL_PACK_NUMBER_MINUS_ONE = 7;

    [SerializeField] private ActivityManagerController _activityManagerController;

    #region Public Methods
    /// <summary>
    /// Fill the list of activities from a text asset.
    /// </summary>
    public static List<ActivityManagerController.ActivityInformation> FillList(TextAsset assetName)
    {
        // Only '\n' is split on, so lines from CRLF text keep a trailing '\r'.
        var splitByLinesArray = assetName.text.Split('\n');
        var splitByLinesArrayList = new List<string>();

        for (int i = 0; i < splitByLinesArray.Length; i++)
        {
            splitByLinesArrayList.Add(splitByLinesArray[i]);
        }

        return DecodeCSV(splitByLinesArrayList);
    }

    public static List<ActivityManagerController.ActivityInformation> DecodeCSV(List<string> list)
    {
        var splitList = new List<string[]>();

        // Starts at 1 to skip the header row, and whitespace-only lines are dropped.
        for (int i = 1; i < list.Count; i++)
        {
            var line = list[i];
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }
            // Plain comma split, so a quoted cell that contains a comma becomes two columns.
            splitList.Add(line.Split(','));
        }

        var activityList = new List<ActivityManagerController.ActivityInformation>();
        var previousActivity = new ActivityManagerController.ActivityInformation();

        for (int i = 0; i < splitList.Count; i++)
        {
            var activity = new ActivityManagerController.ActivityInformation();
            activity._name = "";
            activity._packDescriptions = new List<string>();
            string gameManagerIndexes = "";
            string[] splitGameManagerIndexes = null;
            int gameManagerIndexesCounter = 0;
            for (int j = 0; j < splitList[i].Length; j++)
            {
                if (j < INITIAL_PACK_NUMBER)
                {
                    switch (j)
                    {
                        case 0:
                            // The id is the text before the first underscore, so 'A3_easy' gives
                            // 'A3'. If an earlier activity has the same id, it becomes
                            // previousActivity so that this row's packs can go to it.
                            activity._id = splitList[i][j].Split('_')[0];
                            for (int k = 0; k < activityList.Count; k++)
                            {
                                if (activityList[k]._id == activity._id)
                                {
                                    previousActivity = activityList[k];
                                    break;
                                }
                            }
                            break;
                        case 1:
							activity._sceneName = splitList[i][j];
                            break;
                        case 2:
							bool _;
							// The displayed name is the id, a colon and the translated text.
							// Column 3 is never read.
							activity._name = activity._id + ": " + TextTranslator.GetCurrentLanguageValue (splitList [i] [j], 0, out _, false);
                            break;
                        case 4:
                            bool __;
                            activity._description = TextTranslator.GetCurrentLanguageValue(splitList[i][j], 0, out __, false);
                            break;
                        case 5:
                            // If parsing fails, TryParse leaves _category at 0.
                            int.TryParse(splitList[i][j], out activity._category);
                            break;
                        case 6:
                            if (splitList[i][j] != "")
                            {
                                // Cells starting with 'S' or 'C' are looked up as translation
                                // keys, and any other cell is used as written.
                                if (splitList[i][j][0] == 'S' || splitList[i][j][0] == 'C')
                                {
                                    bool ___;
                                    gameManagerIndexes = TextTranslator.GetCurrentLanguageValue(splitList[i][j], 0, out ___, false);
                                }
                                else
                                {
                                    gameManagerIndexes = splitList[i][j];
                                }
                            }
                            break;
                        case 7:
                            if (splitList[i][j] != "")
                            {
                                activity._isMotor = true;
                                // Any non-empty column 7 marks the activity as motor and supplies
                                // a '-'-separated list of indexes that its packs cycle through.
                                splitGameManagerIndexes = splitList[i][j].Split('-');
                            }
                            break;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(splitList[i][j]) && !string.IsNullOrWhiteSpace(splitList[i][j]))
                    {
                        string currentDescriptionString = "";

                        //Con TEXTOS!!!!
                        if (splitList[i][j][0] == 'S' || splitList[i][j][0] == 'C')
                        {
							bool __;
							// Builds '<pack number>:<text>#<scene>#'. A trailing '\r' is cut from
							// the cell before the key lookup.
							currentDescriptionString = (j - (INITIAL_PACK_NUMBER_MINUS_ONE)).ToString () + ":" +
                                        TextTranslator.GetCurrentLanguageValue(splitList[i][j].Split('\r')[0], 2, out __, false) + HASHTAG +  activity._sceneName + HASHTAG;
                        }
                        else
                        {
							currentDescriptionString = (j - (INITIAL_PACK_NUMBER_MINUS_ONE)).ToString () + ":" +
                                        splitList[i][j] + HASHTAG +  activity._sceneName + HASHTAG;
                        }

                        // Motor packs take the next column 7 index and wrap around, so '3-5' with
                        // three packs gives 3, 5, 3.
                        if (activity._isMotor)
                        {
                            if (!string.IsNullOrEmpty(gameManagerIndexes) || !string.IsNullOrWhiteSpace(gameManagerIndexes))
                            {
                                if (previousActivity._id == activity._id)
                                {
                                    currentDescriptionString += splitGameManagerIndexes[gameManagerIndexesCounter % splitGameManagerIndexes.Length];
                                }
                                else
                                {
                                    currentDescriptionString += splitGameManagerIndexes[gameManagerIndexesCounter % splitGameManagerIndexes.Length];
                                }
                            }
                            else
                            {
                                currentDescriptionString += splitGameManagerIndexes[gameManagerIndexesCounter % splitGameManagerIndexes.Length];
                            }

                            gameManagerIndexesCounter++;
                        }
                        else
                        {
                            // Other activities append the zero-based pack position, so column 8
                            // gives 0.
                            currentDescriptionString += (j - (INITIAL_PACK_NUMBER)).ToString();
                        }

                        if (!string.IsNullOrEmpty(gameManagerIndexes))
                        {
                            // For example, without motor, column 8 'Lvl', scene 'Forest' and
                            // column 6 '2' give '1:Lvl#Forest#0#2'.
                            currentDescriptionString += HASHTAG + gameManagerIndexes;
                        }

                        // When column 0 matched an earlier activity, the pack goes into that
                        // activity's list, and this row is not added below.
                        if (previousActivity._name != null)
                        {
                            previousActivity._packDescriptions.Add(currentDescriptionString);
                        }
                        else
                        {
                            activity._packDescriptions.Add(currentDescriptionString);
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(previousActivity._name))
            {
                activityList.Add(activity);
            }

            // Clears the match marker so the next row counts as new unless its own id matches.
            previousActivity._name = null;
        }

        return activityList;
    }
    #endregion

    private void Start()
    {
    }

    private IEnumerator DelayedTranslation()
    {
        yield return new WaitForSeconds(5);
    }
}
