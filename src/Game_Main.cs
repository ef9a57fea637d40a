/*
 * Holds the game's shared state in static fields. Awake loads the four text tables, clears the UI
 * and dialog flags, and then restores the saved progress.
 */
using UnityEngine;

public class Game_Main:MonoBehaviour
{
    public static int diamond;
    public static int ATK_now;
    public static int gatya;//0: the gacha panel is hidden
    public static int UI_flag;
    public static int Dialog_flag;
    public static int[] collection;//1: that entry is owned

    public static TextTable UI_Names;
    public static TextTable shop_tbl;
    public static TextTable Dialog_text;
    public static TextTable collection_tbl;

    void Awake()
    {
        UI_Names=TextTable.Load("UI_Names");
        shop_tbl=TextTable.Load("shop_tbl");
        Dialog_text=TextTable.Load("Dialog_text");
        collection_tbl=TextTable.Load("collection_tbl");

        UI_flag=0;
        Dialog_flag=0;
        // This call comes after the table loads because SaveData.Load sizes the collection from
        // collection_tbl.
        SaveData.Load();//ロード
    }
}
