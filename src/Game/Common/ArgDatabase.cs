/*
 * Holds the game's design tables in memory, filled row by row as ExcelReader parses sheets. The
 * first read of Instance creates the singleton and registers SetArgData as the reader's row
 * callback, so Instance must be touched before JSON is loaded or the rows are discarded.
 * SetArgData picks a parser by sheet name and converts cells with ToString and int.Parse. It
 * appends the result either to a plain list or, for the mini-game sheets, to a list keyed by the
 * group number in column 0. Loading the same sheet twice appends duplicate rows.
 */
using Game.Core.Panel;
using Game.FA;
using Game.FC;
using Game.FD;
using Game.FN;
using Game.FS;
using Game.Stage;
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Game.Common
{
    public class ArgDatabase
    {
        /// <summary>
        /// Shared instance; it is null until Instance is first read, and null again after
        /// ResetDataBase.
        /// </summary>
        private static ArgDatabase _instance = null;

        public List<StageData> StageDataPacket = new List<StageData>();

        public List<SkillInfoData> SkillInfoDataPacket = new List<SkillInfoData>();

        /// <summary>
        /// Each of these dictionaries maps a group number taken from column 0 to that group's rows
        /// in sheet order.
        /// </summary>
        public Dictionary<int, List<SpawnUnitData>> GameFNDataPacket = new Dictionary<int, List<SpawnUnitData>>();

        public Dictionary<int, List<CardData>> GameFCDataPacket = new Dictionary<int, List<CardData>>();

        public Dictionary<int, List<StuffData>> GameFSDataPacket = new Dictionary<int, List<StuffData>>();

        public Dictionary<int, List<StuffQuestionData>> GameFSQDataPacket = new Dictionary<int, List<StuffQuestionData>>();

        public Dictionary<int, List<QuestionData>> GameFADataPacket = new Dictionary<int, List<QuestionData>>();

        public Dictionary<int, List<DifferenceData>> GameFDDataPacket = new Dictionary<int, List<DifferenceData>>();

        public static ArgDatabase Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ArgDatabase();

                    // This assignment replaces any earlier callback; after ResetDataBase the next
                    // read builds an empty database and registers again.
                    ExcelReader.onSetData = SetArgData;
                }
                return _instance;
            }
        }

        public void ResetDataBase()
        {
            // Only clears the static reference; callers still holding the old object keep its
            // data, and the next Instance read starts empty.
            _instance = null;
        }

        /// <summary>
        /// Cells are read by index, so a missing column, or a non-numeric cell where int.Parse is
        /// used, throws; sheet names not listed below are ignored.
        /// </summary>
        public static void SetArgData(string sheetName, JsonData columnData)
        {
            switch (sheetName)
            {
                case "Stage":
                    // Columns 0 and 4 are parsed as integers, and columns 1 to 3 are passed as
                    // text.
                    Instance.StageDataPacket.Add(new StageData(int.Parse(columnData[0].ToString()), columnData[1].ToString(), columnData[2].ToString(), columnData[3].ToString(), int.Parse(columnData[4].ToString())));
                    break;
                case "SkillInfo":
                    SkillInfoData siData = new SkillInfoData();

                    siData.skillName = columnData[1].ToString();

                    siData.skillModel = columnData[2].ToString();

                    siData.skillInfo = columnData[3].ToString();

                    siData.skillIcon = columnData[4].ToString();

                    siData.GameInfo = columnData[5].ToString();

                    siData.skillStepList = new List<SkillInfoData.SkillStep>();

                    // From column 6 the cells form pairs handed to SkillStep; the extra i++
                    // together with the loop's own step moves two columns each time. Example:
                    // columns 6 and 7 give one step, but if column 6 is empty both are skipped and
                    // no step is added.
                    for (int i = 6; i < columnData.Count; i++)
                    {
                        if(columnData[i].ToString() == string.Empty)
                        {
                            i++;
                        }
                        else
                        {
                            SkillInfoData.SkillStep sStep = new SkillInfoData.SkillStep(columnData[i].ToString(), columnData[i + 1].ToString());

                            siData.skillStepList.Add(sStep);

                            i++;
                        }                        
                    }

                    Instance.SkillInfoDataPacket.Add(siData);
                    break;

                /*FN*/
                case "GameFN":

                    SpawnUnitData fData = new SpawnUnitData();

                    fData.spriteName = columnData[1].ToString();

                    fData.slicedSpNameList = new List<string>();

                    // Only text containing a comma is split: "top,bottom" gives two names, while a
                    // single name with no comma gives an empty list, which makes SpawnUnit skip
                    // its sliced copy.
                    string[] slicedSpName = (columnData[2].ToString().IndexOf(",") != -1) ? columnData[2].ToString().Split(',') : new string[0];

                    for (int i = 0; i < slicedSpName.Length; i++)
                    {
                        fData.slicedSpNameList.Add(slicedSpName[i]);
                    }

                    fData.effect = columnData[3].ToString();

                    fData.score = int.Parse(columnData[4].ToString());

                    // A cell holding exactly "○" marks a correct unit; any other text, including
                    // an empty cell, counts as wrong.
                    fData.isCorrectUnit = columnData[5].ToString() == "○";

                    int key = int.Parse(columnData[0].ToString());

                    // A group's list is created the first time its key appears and appended to
                    // after that; the same pattern repeats for each keyed sheet below.
                    if (Instance.GameFNDataPacket.ContainsKey(key))
                    {
                        Instance.GameFNDataPacket[key].Add(fData);
                    }
                    else
                    {
                        List<SpawnUnitData> l = new List<SpawnUnitData>();
                        l.Add(fData);
                        Instance.GameFNDataPacket.Add(key, l);
                    }

                    break;

                /*FC*/
                case "GameFC":

                    // Column 1 is parsed as an integer, and columns 2 and 3 are passed to CardData
                    // as text.
                    CardData fcData = new CardData(int.Parse(columnData[1].ToString()),
                        columnData[2].ToString(), columnData[3].ToString());

                    int key2 = int.Parse(columnData[0].ToString());

                    if (Instance.GameFCDataPacket.ContainsKey(key2))
                    {
                        Instance.GameFCDataPacket[key2].Add(fcData);
                    }
                    else
                    {
                        List<CardData> l = new List<CardData>();
                        l.Add(fcData);
                        Instance.GameFCDataPacket.Add(key2, l);
                    }
                    break;

                /*FS*/
                case "GameFS":
                    // Column 1 is the stuff id and column 2 its sprite name; a "○" in column 3
                    // makes it a correct stuff.
                    StuffData fsData = new StuffData(
                        int.Parse(columnData[1].ToString()), columnData[2].ToString(), columnData[3].ToString() == "○");

                    int key3 = int.Parse(columnData[0].ToString());

                    if (Instance.GameFSDataPacket.ContainsKey(key3))
                    {
                        Instance.GameFSDataPacket[key3].Add(fsData);
                    }
                    else
                    {
                        List<StuffData> l = new List<StuffData>();
                        l.Add(fsData);
                        Instance.GameFSDataPacket.Add(key3, l);
                    }
                    break;

                case "GameFS_Question":
                    // Column 1 is the question id that StuffSpawner.GetQuestionData looks up, and
                    // column 2 is its text.
                    StuffQuestionData fsqData = new StuffQuestionData(int.Parse(columnData[1].ToString()), columnData[2].ToString());

                    int key4 = int.Parse(columnData[0].ToString());

                    if (Instance.GameFSQDataPacket.ContainsKey(key4))
                    {
                        Instance.GameFSQDataPacket[key4].Add(fsqData);
                    }
                    else
                    {
                        List<StuffQuestionData> l = new List<StuffQuestionData>();
                        l.Add(fsqData);
                        Instance.GameFSQDataPacket.Add(key4, l);
                    }
                    break;

                /*FA*/
                case "GameFA":
                    QuestionData faData = new QuestionData();

                    faData.qID = int.Parse(columnData[1].ToString());

                    faData.question = columnData[2].ToString();

                    faData.optionList = new List<string>();

                    // Columns 3 to 6 always give exactly four options, and column 7 holds the
                    // answer as text.
                    for (int i = 3; i < 7; i++)
                    {
                        faData.optionList.Add(columnData[i].ToString());
                    }

                    faData.answer = columnData[7].ToString();

                    int key5 = int.Parse(columnData[0].ToString());

                    if (Instance.GameFADataPacket.ContainsKey(key5))
                    {
                        Instance.GameFADataPacket[key5].Add(faData);
                    }
                    else
                    {
                        List<QuestionData> l = new List<QuestionData>();
                        l.Add(faData);
                        Instance.GameFADataPacket.Add(key5, l);
                    }
                    break;

                /*FD*/
                case "GameFD":
                    DifferenceData fdData = new DifferenceData();

                    // Column 1 is the difference id; columns 2 and 3 name the correct and wrong
                    // sprites.
                    fdData.dID = int.Parse(columnData[1].ToString());

                    fdData.spriteCorrectName = columnData[2].ToString();

                    fdData.spriteWrongName = columnData[3].ToString();

                    fdData.posList = new List<Vector2>();

                    // Columns 4 to 6 each hold one "x,y" pair; for example "12.5,-3" gives
                    // Vector2(12.5, -3), whatever the current culture's decimal separator.
                    for (int i = 4; i < 7; i++)
                    {
                        // Each cell must hold a comma; without one, pos has a single element and
                        // reading pos[1] throws.
                        string[] pos = columnData[i].ToString().Split(',');

                        fdData.posList.Add(new Vector2(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture)));
                    }

                    int key6 = int.Parse(columnData[0].ToString());

                    if (Instance.GameFDDataPacket.ContainsKey(key6))
                    {
                        Instance.GameFDDataPacket[key6].Add(fdData);
                    }
                    else
                    {
                        List<DifferenceData> l = new List<DifferenceData>();
                        l.Add(fdData);
                        Instance.GameFDDataPacket.Add(key6, l);
                    }
                    break;
            }
        }
    }
}
