/*
 * Saves and restores progress through PlayerPrefs, using one int key per value and one key per
 * collection entry, named collection plus its index.
 */
using UnityEngine;

public class SaveData
{
    public static void Save()
    {
        PlayerPrefs.SetInt("diamond",Game_Main.diamond);
        PlayerPrefs.SetInt("ATK_now",Game_Main.ATK_now);
        PlayerPrefs.SetInt("gatya",Game_Main.gatya);
        for(int i=0;i<Game_Main.collection.Length;i++)
        {
            PlayerPrefs.SetInt("collection"+i,Game_Main.collection[i]);
        }
    }

    // A new game has nothing saved: all zero.
    public static void Load()
    {
        Game_Main.diamond=PlayerPrefs.GetInt("diamond",0);
        Game_Main.ATK_now=PlayerPrefs.GetInt("ATK_now",0);
        Game_Main.gatya=PlayerPrefs.GetInt("gatya",0);
        // The array is sized from the table, not from the saved keys. Entries beyond the saved
        // ones start at 0, and saved keys past the table's length are ignored.
        Game_Main.collection=new int[Game_Main.collection_tbl.list.Count];
        for(int i=0;i<Game_Main.collection.Length;i++)
        {
            Game_Main.collection[i]=PlayerPrefs.GetInt("collection"+i,0);
        }
    }
}
