/*
 * Loads JSON text assets exported from spreadsheets through Resources and walks their sheets row
 * by row. Each row goes, with its sheet name, to the onSetData callback, which must be set before
 * loading or the rows are dropped.
 */
using System.Collections.Generic;
using MEC;
using LitJson;
using UnityEngine;

public class ExcelReader {
	public const string DESIGN_ROOT_PATH = "Design/Json/";
	public delegate void JsonParser(string sheetName, JsonData columnData);
	public static JsonParser onSetData;

	public static void ReadXLSX(string path) {
		// Example: "Assets/Design/Stage.xlsx" becomes "Assets/Design/Json/Stage.xlsx", and the
		// next line removes the extension before loading.
		string fileName = path.Replace("/Design/","/" + DESIGN_ROOT_PATH);

		LoadJSONAtPath(fileName.Replace(".xlsx", string.Empty));
	}

	public static bool LoadJSONAtPath(string path) {
		TextAsset txt = Resources.Load(path) as TextAsset;

		JsonData json = JsonMapper.ToObject(txt.text);

		return ParseJSON(json);
	}

	public static IEnumerator<float> LoadJSONAsync(string fileName)
	{
		// ParseJSON returns true whenever it completes, so this loop ends after its first call.
		while (!LoadJSON(fileName))
		{
			yield return 0;
		}

		Debug.Log("ParseJSONAsync is Finished");
	}

	public static bool LoadJSON(string fileName) {
		TextAsset txt = Resources.Load(DESIGN_ROOT_PATH + fileName) as TextAsset;

		JsonData json = JsonMapper.ToObject(txt.text);

		return ParseJSON(json);
	}

	//read multi sheets excel
	private static bool ParseJSON(JsonData data) {
		// Expects a root "Sheets" array whose items carry Name, RowNum and a Data array of rows;
		// only the first RowNum rows are passed on.
		JsonData sheets = data["Sheets"];
		int sheetCount = sheets.Count;

		//start reading excel file

		if (sheets != null) {
			//sheet count
			for (int i = 0; i < sheetCount; ++i) {
				JsonData sheet = sheets[i];

				string sheetName = (string)sheet["Name"];

				int rowNum = (int)sheet["RowNum"];

				//column sheet data
				JsonData columnData = sheet["Data"];
				
				//row data
				for (int j = 0; j < rowNum; ++j) {
					JsonData rowData = columnData[j];

					if(onSetData != null) {
						onSetData(sheetName, rowData);
					}
				}
			}
		}
		Debug.Log("ParseJSON is Finished");
		return true;
	}
}
