/*
 * Looks up the main screen's panels once in Awake and keeps them in static fields, so other
 * scripts can show or hide them.
 */
using UnityEngine;

public class UI_main:MonoBehaviour
{
    public static GameObject scroll3;
    public static GameObject scroll5;
    public static GameObject collection;
    public static GameObject collection_bak;
    public static GameObject hero;
    public static GameObject UI_b;
    public static Itembase5 items5;

    // Found under this transform, so inactive ones are found too.
    void Awake()
    {
        scroll3=transform.Find("Scroll3").gameObject;
        scroll5=transform.Find("Scroll5").gameObject;
        collection=transform.Find("Collection").gameObject;
        collection_bak=transform.Find("Collection_bak").gameObject;
        hero=transform.Find("Hero").gameObject;
        UI_b=transform.Find("UI_b").gameObject;
        // Items5 lies inside Scroll5, so it is searched from there, not from this transform.
        items5=scroll5.transform.Find("Items5").GetComponent<Itembase5>();
    }
}
