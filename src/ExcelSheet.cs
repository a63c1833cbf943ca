/*
 * Declares two empty classes with no members or behaviour.
 */
using Game.Core.Panel;
using Game.FA;
using Game.FC;
using Game.FD;
using Game.FN;
using Game.FS;
using Game.Stage;
using LitJson;
using UnityEngine;

internal class ExcelSheet
{

}

public class ExcelConverter
{

}
