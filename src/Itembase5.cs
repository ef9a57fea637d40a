using UnityEngine;
using UnityEngine.UI;

public class Itembase5:MonoBehaviour
{
    [SerializeField]
    private RectTransform prefab;

    RectTransform item;
    private int i;

    /// <summary>
    /// Lays out one cell per collection entry, the first time only, and fills them with mode 0.
    /// </summary>
    public void masu_int()
    {
        if(transform.Find("Masu0")!=null)
        {
            return;
        }
        for(i=0;i<Game_Main.collection.Length;i++)
        {
            item=Instantiate(prefab);
            item.name="Masu"+i.ToString();
            item.SetParent(transform,false);
        }
        UI5_Reload(0);
    }

    /// <summary>
    /// mode 0 also sets each cell's number. Every mode shows the owned entries' names and ？？？
    /// for the others.
    /// </summary>
    public void UI5_Reload(int mode)
    {
        for(i=0;i<Game_Main.collection.Length;i++)
        {
            item=transform.Find("Masu"+i.ToString()) as RectTransform;
            if(mode==0)
            {
                item.Find("No").GetComponent<Text>().text=(i+1).ToString();
            }
            if(Game_Main.collection[i]==1)
            {
                item.Find("Name").GetComponent<Text>().text=Game_Main.collection_tbl.list[i].name;
            }
            else
            {
                item.Find("Name").GetComponent<Text>().text="？？？";
            }
        }
    }
}
