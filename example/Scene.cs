// The start: does Unity's part for the shop screen. It lays out the scene as the game's scene and
// prefabs hold it, wakes it, prints the screen, and passes on the commands read from standard input.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Root of the scene built by the latest Load; Print walks it and Main's commands read from it.
    /// </summary>
    public static GameObject canvas;

    // The objects of the path under parent, made where missing; the last one is returned.
    static GameObject Add(GameObject parent, string path)
    {
        // Each segment is searched only among the current object's direct children, so a later
        // path such as "UI_main/Scroll3/Items3" reuses the UI_main object already made and creates
        // only Scroll3 and Items3.
        foreach (string n in path.Split('/'))
        {
            Transform t = parent.transform.Find(n);
            if (t == null)
            {
                t = new GameObject(n).transform;
                // Passing false keeps the new object's local transform instead of adjusting it to
                // hold its world position.
                t.SetParent(parent.transform, false);
            }
            parent = t.gameObject;
        }
        return parent;
    }

    static T Add<T>(GameObject parent, string path) where T : Component, new()
    {
        return Add(parent, path).AddComponent<T>();
    }

    // A serialized field, as the scene file sets it.
    static void Set(object script, string field, object value)
    {
        // Only private or protected instance fields are found; for any other name GetField returns
        // null and the SetValue call throws.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }

    // A new start of the game: the last scene goes, the store is set up anew.
    public static Itembase3 Load()
    {
        // The previous canvas is switched off rather than destroyed, so its components stop
        // running while the new canvas takes its place.
        if (canvas != null) canvas.SetActive(false);
        IAPManager.controller = null;
        canvas = new GameObject("Canvas");
        // The canvas stays inactive while it is built, so no component wakes until every object
        // exists and each field written through Set is filled in.
        canvas.SetActive(false);
        Add<Game_Main>(canvas, "Game_Main");
        Add<AudioSource>(canvas, "UI_SE").gameObject.AddComponent<UI_SE>();
        Add<Tapjoymain>(canvas, "Tapjoymain");
        Add<UI_main>(canvas, "UI_main");

        GameObject shop = Add(canvas, "UI_main/Scroll3/Items3");
        foreach (string path in new[] { "Top/base/Midashi", "Top/base/H_text1", "Top/base/H_text2", "Top/base/Button3/Text1", "Top/base/Button3/Text2", "OW/Name", "OW/ATK", "OW/MoneyBase/Price", "OW/Button/B_Text" })
            Add<Text>(shop, path);
        // The row template is made outside the canvas, so Print never lists it and no command can
        // click it.
        GameObject row = new GameObject("Item");
        foreach (string path in new[] { "Name", "ATK", "MoneyBase/Price", "Button/B_Text", "fukidashi/Text" })
            Add<Text>(row, path);
        Add(row, "MoneyBase/Coin");
        Add<Button>(row, "Button");
        Add<Image>(row, "Button/B_Image");
        Itembase3 shop3 = shop.AddComponent<Itembase3>();
        Set(shop3, "prefab", row.transform);
        Set(shop3, "prefab_Dummy", new GameObject("Dummy").transform);
        // The lambda captures shop3, so this button always calls Button_s with 11 on this load's
        // shop.
        Add<Button>(shop, "Top/base/Button3").onClick.AddListener(() => shop3.Button_s(11));
        Add<Button>(shop, "OW/Button").onClick.AddListener(shop3.OW_button);

        // Scroll5 starts hidden, so Items5 under it stays asleep and out of the printout until
        // something shows it.
        Add<ScrollRect>(canvas, "UI_main/Scroll5").gameObject.SetActive(false);
        GameObject cell = new GameObject("Masu");
        Add<Text>(cell, "No");
        Add<Text>(cell, "Name");
        Set(Add<Itembase5>(canvas, "UI_main/Scroll5/Items5"), "prefab", cell.transform);
        Add(canvas, "UI_main/Collection").SetActive(false);
        Add(canvas, "UI_main/Collection_bak").SetActive(false);
        Add(canvas, "UI_main/Hero");
        Add(canvas, "UI_main/UI_b");

        canvas.SetActive(true);
        return shop3;
    }

    // A click: a button that is off or hidden does nothing.
    public static void Click(Transform button)
    {
        Button b = button.GetComponent<Button>();
        // activeInHierarchy is also false when any ancestor is off, not only the button itself.
        if (b.interactable && b.gameObject.activeInHierarchy) b.onClick.Invoke();
    }

    public static void Print(Transform parent, string path)
    {
        foreach (Transform t in parent)
        {
            // Skipping an inactive object also skips everything below it, so the output matches
            // what is shown on screen.
            if (!t.gameObject.activeSelf) continue;
            Text text = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            if (text != null) Console.WriteLine(path + t.name + ": " + text.text);
            if (button != null) Console.WriteLine(path + t.name + (button.interactable ? " [on]" : " [off]"));
            // Depth-first, with the path as prefix, giving lines such as "Item0/Button/B_Text:
            // ..." and "Item0/Button [on]".
            Print(t, path + t.name + "/");
        }
    }

    static void Print()
    {
        Print(canvas.transform, "");
        Console.WriteLine("diamond=" + Game_Main.diamond + " ATK_now=" + Game_Main.ATK_now + " UI_flag=" + Game_Main.UI_flag
            + " Dialog_flag=" + Game_Main.Dialog_flag + " dailog_text=" + Dailog_Main.dailog_text);
    }

    static void Main()
    {
        Itembase3 shop = Load();
        Print();
        string line;
        // The loop ends when standard input is exhausted, as ReadLine then returns null.
        while ((line = Console.ReadLine()) != null)
        {
            int no;
            line = line.Trim();
            Console.WriteLine("> " + line);
            // "3" clicks Item3/Button, "12" or "-1" go straight to Button_s, and unrecognised text
            // only reprints the screen.
            if (line == "ow") Click(shop.transform.Find("OW/Button"));
            else if (line == "restore") shop.RestoreTransactions();
            else if (int.TryParse(line, out no) && no >= 0 && no < 10) Click(shop.transform.Find("Item" + no + "/Button"));
            else if (int.TryParse(line, out no)) shop.Button_s(no);
            Print();
        }
    }
}
