/*
 * Drives the shop against the stubbed engine and store. Each test seeds PlayerPrefs and loads a
 * fresh scene. It then clicks rows or calls the shop's handlers, and checks texts, button states,
 * dialog flags, diamonds, saved keys and captured console output. Game_Main, UnityPurchasing and
 * Application keep static state: the constructor resets the prefs file, paying and reachability,
 * and the one test that edits the catalogue restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The tests share the game's static state: they run one at a time, in this one class.
public class ShopTests
{
    Itembase3 shop;

    // Each test starts from an empty save, an online store that answers unpaid, and a new scene.
    public ShopTests()
    {
        // With the file gone, every PlayerPrefs.GetInt falls back to its default until a key is
        // written.
        File.Delete("PlayerPrefs.txt");
        UnityPurchasing.paying = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>
    /// The keys are written before the scene loads, so the saved-game load reads them. The
    /// collection keys stay unset, so every entry starts unowned.
    /// </summary>
    void Start(int diamond, int ATK_now = 0, int gatya = 0)
    {
        PlayerPrefs.SetInt("diamond", diamond);
        PlayerPrefs.SetInt("ATK_now", ATK_now);
        PlayerPrefs.SetInt("gatya", gatya);
        shop = Scene.Load();
    }

    Transform Find(string path) { return shop.transform.Find(path); }
    string TextOf(string path) { return Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// A row counts as on when the button at ItemN/Button under the shop is interactable.
    /// </summary>
    bool On(int row) { return Find("Item" + row + "/Button").GetComponent<Button>().interactable; }
    void Press(int row) { Scene.Click(Find("Item" + row + "/Button")); }

    /// <summary>
    /// Swaps Console.Out for a StringWriter and puts it back in finally, even if the action throws,
    /// so Debug.Log and Tapjoy stub lines can be checked.
    /// </summary>
    static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void ShopFillsRowsFromATKDiamondsAndStorePrices()
    {
        Start(700, 50);
        Assert.Equal(new[] { "小袋 5000ゴールド", "中袋 2万ゴールド", "大袋 5万ゴールド" }, Enumerable.Range(0, 3).Select(i => TextOf("Item" + i + "/Name")));
        // Rows 0 to 2 expect diamond costs. Rows 3 to 9 expect store prices in rising order,
        // covering seven of the nine catalogue products, without the ¥360 and ¥6100 ones.
        Assert.Equal(new[] { "200", "600", "1200", "¥120", "¥240", "¥370", "¥610", "¥1220", "¥3680", "¥9800" }, Enumerable.Range(0, 10).Select(i => TextOf("Item" + i + "/MoneyBase/Price")));
        // With 700 diamonds, only row 2, which costs 1200, is expected off.
        Assert.Equal(new[] { true, true, false, true, true, true, true, true, true, true }, Enumerable.Range(0, 10).Select(On));
        // gatya is 0 here, so the Top panel is expected hidden.
        Assert.False(Find("Top").gameObject.activeSelf);
    }

    [Fact]
    public void StoreRowIsOffWhenItsProductIsNotSoldOrOffline()
    {
        UnityPurchasing.catalogue.Remove("item1.diamond8");
        // The catalogue is static, so the removed product is put back even if loading throws.
        try { Start(0); } finally { UnityPurchasing.catalogue["item1.diamond8"] = 240; }
        // Row 4 is the ¥240 row, whose product is now missing from the store.
        Assert.False(On(4));
        Assert.True(On(3) && On(5) && On(6));
        Application.internetReachability = NetworkReachability.NotReachable;
        Start(0);
        // Range(3, 7) covers store rows 3 to 9.
        Assert.DoesNotContain(true, Enumerable.Range(3, 7).Select(On));
    }

    [Fact]
    public void ExchangeRowAsksWithCostAndAmount()
    {
        Start(700, 50);
        Press(2);
        // Row 2 costs more than the 700 diamonds held, so it opens no dialog, while row 1 (600
        // diamonds for 2万 gold) opens dialog 109.
        Assert.Equal(0, Game_Main.Dialog_flag);
        Press(1);
        Assert.Equal(109, Game_Main.Dialog_flag);
        Assert.Equal("ダイヤ600個を2万ゴールドと交換しますか？", Dailog_Main.dailog_text);
    }

    [Fact]
    public void KetaUsesFourDigitUnits()
    {
        Assert.Equal("9999", UI_Sub.keta(9999));
        Assert.Equal("1万", UI_Sub.keta(10000));
        Assert.Equal("1億2345万", UI_Sub.keta(123456789));
        // Trace: the loop raises unit to 10^12 with k = 3 and stops because 10^16 exceeds the
        // number. no/unit = 1 gives 1兆, and the next unit's digits, 10000 % 10000 = 0, add
        // nothing.
        Assert.Equal("1兆", UI_Sub.keta(1000000000000));
    }

    [Fact]
    public void SavedGameIsLoadedAtTheNextStart()
    {
        Start(0);
        Game_Main.diamond = 1234;
        Game_Main.collection[3] = 1;
        SaveData.Save();
        // Loading again without deleting the file reads back what Save wrote.
        shop = Scene.Load();
        Assert.Equal(1234, Game_Main.diamond);
        // Eleven left means twelve collection entries with one owned.
        Assert.Equal(11, UI_Sub.nokori());
    }

    [Fact]
    public void PurchaseFailsWhileUnpaidOrOffline()
    {
        Start(0);
        Press(3);
        // The stub store declines unpaid purchases, so failure dialog 101 shows Dialog_text row 8.
        // Offline, row 7 shows instead and no diamonds arrive.
        Assert.Equal(101, Game_Main.Dialog_flag);
        Assert.Equal(Game_Main.Dialog_text.list[8].name, Dailog_Main.dailog_text);
        Application.internetReachability = NetworkReachability.NotReachable;
        Press(9);
        Assert.Equal(Game_Main.Dialog_text.list[7].name, Dailog_Main.dailog_text);
        Assert.Equal(0, Game_Main.diamond);
    }

    [Fact]
    public void PaidPurchaseGrantsSavesAndIsTrackedButAForeignReceiptGrantsNothing()
    {
        Start(0);
        UnityPurchasing.paying = true;
        // Row 3 is the ¥120 product, item1.diamond7. It is expected to give 100 diamonds, save
        // them and report the purchase to Tapjoy.
        string output = Output(() => Press(3));
        Assert.Equal(100, Game_Main.diamond);
        Assert.Equal("ダイヤを100個受け取りました", Dailog_Main.dailog_text);
        Assert.Equal(100, PlayerPrefs.GetInt("diamond", 0));
        Assert.Contains("Tapjoy: purchase tracked item1.diamond7 JPY 120", output);
        Product product = IAPManager.controller.GetProductWithID("item1.diamond7");
        // Both receipts go straight to ProcessPurchase. One parses to a transaction id the store
        // never issued, and one makes the validator throw. The diamond count must stay at 100.
        foreach (string receipt in new[] { "item1.diamond7|T99", "unreadable" })
        {
            product.receipt = receipt;
            shop.ProcessPurchase(new PurchaseEventArgs(product));
        }
        Assert.Equal(100, Game_Main.diamond);
    }

    [Fact]
    public void RestoreReachesTheShopOnlyOnline()
    {
        Start(0);
        // Online, the stub calls back at once with true and IAPController logs it. Offline,
        // nothing is expected to reach the store, so nothing is printed.
        Assert.Contains("OnTransactionsRestored True", Output(shop.RestoreTransactions));
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Equal("", Output(shop.RestoreTransactions));
    }

    [Fact]
    public void QuestResetNeeds200DiamondsAndSomethingLeft()
    {
        Start(199);
        // Button_s(10) is the quest reset. 199 diamonds gives Dialog_text row 2, and 200 opens
        // confirm dialog 103. With every entry owned, it shows row 5 in dialog 101.
        shop.Button_s(10);
        Assert.Equal(Game_Main.Dialog_text.list[2].name, Dailog_Main.dailog_text);
        Game_Main.diamond = 200;
        shop.Button_s(10);
        Assert.Equal(103, Game_Main.Dialog_flag);
        Game_Main.collection = Game_Main.collection.Select(c => 1).ToArray();
        shop.Button_s(10);
        Assert.Equal(101, Game_Main.Dialog_flag);
        Assert.Equal(Game_Main.Dialog_text.list[5].name, Dailog_Main.dailog_text);
    }

    [Fact]
    public void TenDrawGachaNeeds2000DiamondsAndMoreThanTenLeft()
    {
        Start(1999, 0, 1);
        // gatya 1 shows the Top panel. Its Button3 is the ten-draw, which with 1999 diamonds gives
        // row 2.
        Assert.True(Find("Top").gameObject.activeSelf);
        Scene.Click(Find("Top/base/Button3"));
        Assert.Equal(Game_Main.Dialog_text.list[2].name, Dailog_Main.dailog_text);
        Game_Main.diamond = 2000;
        shop.Button_s(11);
        Assert.Equal(105, Game_Main.Dialog_flag);
        // Owning two of twelve leaves exactly ten, not more than ten, so dialog 101 with row 6 is
        // expected.
        Game_Main.collection[0] = Game_Main.collection[1] = 1;
        shop.Button_s(11);
        Assert.Equal(101, Game_Main.Dialog_flag);
        Assert.Equal(Game_Main.Dialog_text.list[6].name, Dailog_Main.dailog_text);
    }

    [Fact]
    public void CollectionOpensFilledAndHidesTheShop()
    {
        Start(0);
        Game_Main.collection[0] = 1;
        // Opening the collection is expected to build the cells, name the owned entry 0, hide the
        // shop panels and set UI_flag to 60.
        shop.Button_s(12);
        Transform items5 = UI_main.items5.transform;
        Assert.True(items5.gameObject.activeInHierarchy && UI_main.collection.activeSelf);
        Assert.Equal("剣士", items5.Find("Masu0/Name").GetComponent<Text>().text);
        Assert.Equal("？？？", items5.Find("Masu11/Name").GetComponent<Text>().text);
        Assert.False(UI_main.scroll3.activeSelf || UI_main.hero.activeSelf || UI_main.UI_b.activeSelf);
        Assert.Equal(60, Game_Main.UI_flag);
    }

    [Fact]
    public void ClickWhileAnotherScreenIsBusyDoesNothing()
    {
        Start(700);
        // With UI_flag at 61, neither a row press nor Button_s is expected to open a dialog.
        Game_Main.UI_flag = 61;
        Press(0);
        shop.Button_s(10);
        Assert.Equal(0, Game_Main.Dialog_flag);
    }

    [Fact]
    public void OfferwallButtonShowsTheOfferwall()
    {
        Start(0);
        Assert.Contains("Tapjoy: offerwall shown", Output(() => Scene.Click(Find("OW/Button"))));
    }
}
