/*
 * Stores one PlayerData record as JSON in playerInfo.dat under Application.persistentDataPath.
 * Save overwrites the whole file. Load falls back to a new default record when the file is
 * missing, when JsonUtility throws an ArgumentException, or when parsing yields null.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class PlayerData
{
   public bool isTutorialFinished;
   /// <summary>
   /// A new record has ten entries. A loaded file supplies its own array.
   /// </summary>
   public bool[] stageClearList = new bool[10];
   
   public PlayerData()
   {
      
   }
}
public class SaveLoadSystem
{    
   public static void Save(PlayerData data)
   {
      string json = JsonUtility.ToJson(data);
      File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", json);
   }

   public static PlayerData Load()
   {
      PlayerData data = new PlayerData();
      if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
      {
         string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");

         try
         {
            PlayerData loaded = JsonUtility.FromJson<PlayerData>(json);
            if (loaded != null) data = loaded;
         }
         catch (System.ArgumentException)
         {
         }
      }
      
      return data;
   }
}
