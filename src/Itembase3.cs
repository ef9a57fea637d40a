/*
 * Runs a ten-row shop panel that sells diamonds through Unity IAP and lets diamonds be spent
 * in-game. Awake builds the rows, fills their static text with UI3_Reload(0) and starts store
 * initialization. OnInitialized copies store prices and availability into the parallel arrays and
 * redraws with UI3_Reload(1). A row click goes to Button_s, which either opens an in-game dialog
 * or starts a store purchase. ProcessPurchase checks the receipt, credits diamonds through
 * item_grant and saves. Shared static state in Game_Main (diamond, Dialog_flag, UI_flag) carries
 * results to the dialog and other UI code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Serialization;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Numerics;
using Vector3=UnityEngine.Vector3;

public class Itembase3:MonoBehaviour,IIAPListener
{
  [SerializeField]
    private RectTransform prefab;

  [SerializeField]
  private RectTransform prefab_Dummy;

  /// <summary>
  /// Store product IDs; an index into this array is also the index into item_price and
  /// item_availableToPurchase, and the value that item_grant receives.
  /// </summary>
  private string[] item_ID={
   
    "item1.diamond1",
    "item1.diamond2",
    "item1.diamond3",
    "item1.diamond4",
    "item1.diamond5",
     "item1.diamond6",
    "item1.diamond7",
    "item1.diamond8", 
    "item1.diamond9"
        
    };


    /// <summary>
    /// Both arrays stay at their Awake placeholders until OnInitialized fills them, so rows 3–9
    /// start disabled and show dashes.
    /// </summary>
    private string[] item_price=new string[9];
    private bool[] item_availableToPurchase=new bool[9];



    /// <summary>
    /// Indexed by row 0–2: nedan is the diamond cost of the row and bairitu multiplies
    /// Game_Main.ATK_now for the amount shown.
    /// </summary>
    public static int[] nedan={200,600,1200};
    public static int[] bairitu={100,400,1000};



    /// <summary>
    /// Maps row i (3–9) to item_ID index itemNo[i-3]; for example row 3 uses item_ID[6],
    /// "item1.diamond7", and row 6 uses item_ID[1].
    /// </summary>
    private int[] itemNo={6,7,8,1,2,3,5};

	[NonSerialized]
	public Tapjoymain tap;


	private IIAPController iapController;
  	private string purchasedID;
    private int m_SelectedItemIndex;
    RectTransform item;
    private GameObject go;
    private Text te;
    private string filename;

    BigInteger big=0;
    BigInteger big2=0;
    /// <summary>
    /// i is a class field used as the loop counter in both Awake and UI3_Reload, so calling
    /// UI3_Reload from inside a loop over i would change that loop's counter.
    /// </summary>
    private int i;
    private int j;

    private Button bt;
    private long now;



/// <summary>
/// Rows must exist before UI3_Reload runs, because it finds them by the names "Item0" to "Item9"
/// set here.
/// </summary>
void Awake()
	{
 
        for(i=0;i<item_ID.Length;i++)
        {

            item_price[i]="------------";
            item_availableToPurchase[i]=false;  

        }
        for (i = 0; i < 10; ++i)
		{
        
			item = Instantiate(prefab);
			item.name = "Item" + i.ToString();
			item.SetParent(transform, false);
		

            bt=item.Find("Button").GetComponent<Button>();
            // The lambda gets its own copy of the index; capturing the field i would make every
            // button call Button_s with its final value, 10.
            int j=i;
            bt.onClick.AddListener(() =>  { Button_s(j);  });


        }

        // The dummy row is added last so it sits after the ten item rows under the same parent.
        item = Instantiate(prefab_Dummy);
        item.SetParent(transform, false);
        
        // Mode 0 fills the static text first; InitializeIAP later calls back OnInitialized, which
        // redraws only the state-dependent parts in mode 1.
        UI3_Reload(0);
        tap=GameObject.Find("Tapjoymain").GetComponent<Tapjoymain>();
        InitializeIAP();

	}


	/// <summary>
	/// Mode 0 writes every label, icon and balloon; any other mode only refreshes what depends on
	/// state: Top visibility, the ATK-based names of rows 0–2, prices and button enablement.
	/// </summary>
	public void UI3_Reload(int mode)
	{
		if(mode==0)
		{
          	item = transform.Find("Top") as RectTransform;
              go=item.Find("base/Midashi").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[23].name;

            go=item.Find("base/H_text1").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[24].name;

            go=item.Find("base/H_text2").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[25].name;

            go=item.Find("base/Button3/Text1").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[26].name;


            go=item.Find("base/Button3/Text2").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[27].name;

		}
        go = transform.Find("Top").gameObject;

        // The Top block is hidden while Game_Main.gatya is 0 and shown for any other value.
        if(Game_Main.gatya==0)
        {
           go.SetActive(false);
        }
        else
        {
            go.SetActive(true);
        }
		

        item = transform.Find("OW") as RectTransform;

        if(mode==0)
        {
          go=item.Find("Name").gameObject;
            go.GetComponent<Text>().text=Game_Main.shop_tbl.list[10].name;
            go=item.Find("ATK").gameObject;
            go.GetComponent<Text>().text=Game_Main.shop_tbl.list[10].kai;
            go=item.Find("MoneyBase/Price").gameObject;
            go.GetComponent<Text>().text=Game_Main.shop_tbl.list[10].ko;
            go=item.Find("Button/B_Text").gameObject;
            go.GetComponent<Text>().text=Game_Main.UI_Names.list[2].name;
        }

            bt=item.Find("Button").gameObject.GetComponent<Button>();

      

		// Row 0–2 names are rebuilt in every mode because they include ATK_now times bairitu,
		// which changes during play; for example ATK_now 50 on row 1 gives 50*400 = 20000.
		for (i = 0; i < 10; ++i)
		{
            // 名前を設定
            item = transform.Find("Item" + i.ToString()) as RectTransform;

             go=item.Find("Name").gameObject;
                if(i>=0 && i<=2)//ダミー演出
                {
                    big2=Game_Main.ATK_now;
                     big2*=bairitu[i];
                    go.GetComponent<Text>().text=Game_Main.shop_tbl.list[i].name+UI_Sub.keta(big2)+Game_Main.UI_Names.list[29].name;
                    go.GetComponent<Text>().color=new Color32(255,168,0,255);
                }           
                else if (mode==0)
                {
                    go.GetComponent<Text>().text=Game_Main.shop_tbl.list[i].name;

                    if(i==10)
                    {
                         go.GetComponent<Text>().color=new Color32(16,139,0,255);
                    }
                    else
                    {
                         go.GetComponent<Text>().color=new Color32(33,138,206,255);
                    }


                }

            if(mode==0)
            {
                 go=item.Find("ATK").gameObject;
                go.GetComponent<Text>().text=Game_Main.shop_tbl.list[i].kai;

            }


                if(i>=0 && i<=2)//ダミー演出
                {
                    go=item.Find("MoneyBase/Coin").gameObject;
                    go.SetActive(true);
                    go=item.Find("MoneyBase/Price").gameObject;
                    go.GetComponent<Text>().text=nedan[i].ToString();
                }
                else
                {
                    go=item.Find("MoneyBase/Coin").gameObject;
                    go.SetActive(false);
                    go=item.Find("MoneyBase/Price").gameObject;

                    if(i==10)//ダミー演出
                    {
                        go.GetComponent<Text>().text="------------";
                    }
                    else
                    {
                        // Store rows show the localized price string, or the dashes placed in
                        // Awake if the store has not reported a price.
                        go.GetComponent<Text>().text=item_price[itemNo[i-3]];
                    }


                }




                if(mode==0)
                {
                bt=item.Find("Button").gameObject.GetComponent<Button>();

                go=item.Find("Button/B_Image").gameObject;

                // The {0:00} format pads to two digits, so rows 0–2 load icons 07–09 and rows 3–9
                // load icons 00–06.
                if(i>=0 && i<=2)//ダミー演出
                {
                 filename=string.Format("png/menu_shop_05icon{0:00}",i+7);
                }
                else if(i>=3 && i<=9)
                {
               
                    filename=string.Format("png/menu_shop_05icon{0:00}",i-3);
                }
                else//ダミー演出
                {
                    filename=string.Format("png/menu_shop_05icon{0:00}",i+1);
                }

                 go.GetComponent<Image>().sprite = Resources.Load<Sprite>(filename);

                 go=item.Find("Button/B_Text").gameObject;

                 go.GetComponent<Text>().text=Game_Main.UI_Names.list[28].name;


                go=item.Find("fukidashi/Text").gameObject;
                go.GetComponent<Text>().text=Game_Main.shop_tbl.list[i].ko;

                 go=item.Find("fukidashi").gameObject;

                 // The speech-balloon text is set on every row, but the balloon is shown only for
                 // rows 5–9.
                 if(i>=5 && i<=9)
                 {
                       go.SetActive(true);
                 }
                 else
                 {
                      go.SetActive(false);
                 }




                }

                // j becomes 0 to disable the button: rows 0–2 when diamonds are below the row
                // cost, store rows when the product is not purchasable; for example with 700
                // diamonds rows 0 and 1 are enabled and row 2 is not.
                j=1;//ボタンディエーブル判定用
                if(i>=0 && i<=2)//ダミー演出
                {
                    if(Game_Main.diamond<nedan[i])
                    {
                        j=0;
                    }
                }
                else if(i==10)
                {
                    j=0;
                }
                else if(item_availableToPurchase[itemNo[i-3]]==false)
                {
                    j=0;
                }
                    
               

                 bt=item.Find("Button").gameObject.GetComponent<Button>();


                 if(j==0)
                 {
                     bt.interactable=false;
                     item.Find("Button/B_Image").gameObject.GetComponent<Image>().color=bt.colors.disabledColor;




                 }
                 else
                 {
                    bt.interactable=true;

                     item.Find("Button/B_Image").gameObject.GetComponent<Image>().color=bt.colors.normalColor;

 

                 }




                }
		
	}



	/// <summary>
	/// The rows built in Awake pass only 0–9; values 10–12 select the quest reset, the ten-draw and
	/// the collection view.
	/// </summary>
	public void Button_s(int no)
	{
		// Clicks are handled only while UI_flag is a multiple of 10; otherwise the call does
		// nothing.
		if(Game_Main.UI_flag%10==0)
		{
            if(no<10)
            {

				if(no<3)//ダミー演出
				{

					UI_SE.SE(0);

					 // Rows 0, 1 and 2 open dialogs 107, 109 and 111; no diamonds are spent here.
					 Game_Main.Dialog_flag=107+(no*2);

					 diatexe_set2(no);

				}
				else if(no<10)//課金
				{
					 // Dialog 119 is set before the store request, and OnPurchaseFailed or
					 // item_grant later replaces it with 101.
					 Game_Main.Dialog_flag=119;

					  InitiatePurchase(item_ID[itemNo[no-3]]);
		

				}
             
             
            }
			else if(no==10)//クエストリセット７
			{
				// The reset needs at least 200 diamonds and UI_Sub.nokori() above zero; failing
				// either shows dialog 101 with a different message.
				if( Game_Main.diamond<200)
				{
            	 		UI_SE.SE(2);

					Game_Main.Dialog_flag=101;

					Dailog_Main. dailog_text=Game_Main.Dialog_text.list[2].name;//ダイヤたんない
	              }
				else if(UI_Sub.nokori()>0)
				{
             			UI_SE.SE(0);


					 Game_Main.Dialog_flag=103;

				}
				else
				{
            		UI_SE.SE(2);

					Game_Main.Dialog_flag=101;

					Dailog_Main. dailog_text=Game_Main.Dialog_text.list[5].name;//リセットしなくてもいい
				}


			}
            else if(no==11)//非戦１０連ガチャ
            {
               // The ten-draw needs 2000 diamonds and nokori() above 10, so exactly 10 is refused.
               if( Game_Main.diamond<2000)
			    {
                    UI_SE.SE(2);

                    Game_Main.Dialog_flag=101;

                    Dailog_Main.dailog_text=Game_Main.Dialog_text.list[2].name;//ダイヤたんない
	            }
                else if(UI_Sub.nokori()>10)
                {
                    UI_SE.SE(0);


                    Game_Main.Dialog_flag=105;


                }
                else
                {
                    UI_SE.SE(2);

                    Game_Main.Dialog_flag=101;

                    Dailog_Main.dailog_text=Game_Main.Dialog_text.list[6].name;
                }

            }
            else if(no==12)//コレクションを見る
            {
               UI_SE.SE(0);

            // Shows the collection panels at fixed positions, refreshes them, scrolls to the top,
            // hides this shop and moves UI_flag to 60, which leaves click handling open since 60 %
            // 10 is 0.
            UI_main.scroll5.SetActive(true);

            UI_main.collection.SetActive(true);
            UI_main.collection.GetComponent<Transform>().localPosition=new Vector3(0,0-235,0);

            UI_main.collection_bak.SetActive(true);
            UI_main.collection_bak.GetComponent<Transform>().localPosition=new Vector3(0,0,0);



            UI_main.items5.masu_int();
            UI_main.items5.UI5_Reload(1);

            UI_main.scroll5.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

            UI_main.scroll3.SetActive(false);
            UI_main.hero.SetActive(false);
            UI_main.UI_b.SetActive(false);
            Game_Main.UI_flag=60;

            }


        }

    }


    public void diatexe_set(int no)//ダミー演出
    {
      Dailog_Main.dailog_text=Game_Main.Dialog_text.list[9].name+no+Game_Main.Dialog_text.list[10].name;

    }

    /// <summary>
    /// Builds the confirmation text from the row cost and the ATK bonus with the same formula as
    /// the row name; for example ATK_now 30 and no 2 show cost 1200 and 30*1000 = 30000.
    /// </summary>
    public void diatexe_set2(int no)//ダミー演出
    {


      big2=Game_Main.ATK_now;
     big2*=bairitu[no];


     Dailog_Main.dailog_text=Game_Main.Dialog_text.list[11].name+nedan[no]+Game_Main.Dialog_text.list[12].name+UI_Sub.keta(big2)+Game_Main.Dialog_text.list[13].name;
    }

    /// <summary>
    /// no is an item_ID index, not a row number; each branch adds its fixed diamond amount, sets
    /// dialog 101, refreshes enablement with mode 1 and builds the received-amount text.
    /// </summary>
    public void item_grant(int no)//no==0～8
	{
      if(no==0)
      {
                Game_Main.diamond+=300;
       Game_Main.Dialog_flag=101;//ITEMを受け取りました。

        UI3_Reload(1);
        diatexe_set(300);//ダミー演出

      }
      else if(no==1)
      {
                    Game_Main.diamond+=600;
           Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(600);//ダミー演出
      }
      else if(no==2)
      {
                    Game_Main.diamond+=1200;
             Game_Main.Dialog_flag=101;//ITEMを受け取りました。

        UI3_Reload(1);
        diatexe_set(1200);//ダミー演出
      }
      else if(no==3)
      {
                   Game_Main.diamond+=4200;
           Game_Main.Dialog_flag=101;//ITEMを受け取りました。

        UI3_Reload(1);
        diatexe_set(4200);//ダミー演出
      }
      else if(no==4)
      {
                   Game_Main.diamond+=7600;
           Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(7600);//ダミー演出
      }
      else if(no==5)
      {
            Game_Main.diamond+=14000;
             Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(14000);//ダミー演出
      }
      else if(no==6)
      {
            Game_Main.diamond+=100;
             Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(100);//ダミー演出
      }
      else if(no==7)
      {
            Game_Main.diamond+=200;
            Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(200);//ダミー演出
      }
      else if(no==8)
      {
           Game_Main.diamond+=330;
             Game_Main.Dialog_flag=101;//ITEMを受け取りました。

       UI3_Reload(1);
        diatexe_set(330);//ダミー演出
      }



	// Save runs even when no matches a branch, so an index outside 0–8 saves without granting
	// anything.
	SaveData. Save();//セーブ
	}



        /// <summary>
        /// Without a connection the store is never initialized, so store rows stay disabled and
        /// show dashes until this is called again while connected.
        /// </summary>
        public void InitializeIAP()
        {
			 if (!UnityNetwork.isConnecting)
			 {return;}

            iapController = IAPManager.GetIAPController();
            string publicKey = GetGooglePublicKey();

            // Initialization is skipped when the controller is missing or already initialized, so
            // repeated calls do not register the listener twice.
            if (iapController!= null && !iapController.IsInitialized())
            {
                purchasedID = null;
                iapController.InitializeIAP(this, ItemIDSet.Data, publicKey);
            }
        }

        /// <summary>
        /// Products are matched to item_ID by exact ordinal ID; a store product not in item_ID is
        /// ignored, and an item_ID entry with no product keeps its placeholder.
        /// </summary>
        public void OnInitialized()
        {
            Product[] items = iapController.GetProductsAll();
            foreach (Product i in items)
            {

                for(int p=0;p<item_ID.Length;p++)
                {
                    if(item_ID[p].Equals(i.definition.id, System.StringComparison.Ordinal))
                    {
                        item_availableToPurchase[p]=i.availableToPurchase;
                        item_price[p]=i.metadata.localizedPriceString;

                        break;

                    }

                }
            }
			// Mode 1 is enough here because the static text was written in Awake.
			UI3_Reload(1);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public void InitiatePurchase(string id){

            Product p=iapController.GetProductWithID(id);
            InitiatePurchase(p);

        }



        /// <summary>
        /// When offline, shows dialog 101 with message 7 and makes no store call.
        /// </summary>
        public void InitiatePurchase(Product item)
        {
			//通信がなかったらリターン
			 if (!UnityNetwork.isConnecting)
			 {
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[7].name;
				return;
			 }


            if (item != null && item.availableToPurchase)
            {
                // Consumables can always be bought again; other product types only while they have
                // no receipt.
                if (item.definition.type == ProductType.Consumable || !item.hasReceipt)
                {
                    // The store-specific ID is kept so ValidateReceipt can check that the receipt
                    // belongs to this request.
                    purchasedID = item.definition.storeSpecificId;
                    iapController.InitiatePurchase(item);
                }
            }
        }

		// 購入完了後に呼ばれる
		//特定のアイテムの購入手続きが一通り完了した直後に呼ばれる。itemに完了したアイテムが渡される。
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
			// Completes the transaction in every case, including a failed receipt check, which
			// grants nothing, and a product ID not in item_ID.
			Product item = e.purchasedProduct;

            if (!ValidateReceipt(e))
            {
                return PurchaseProcessingResult.Complete;
            }

           for(int p=0;p<item_ID.Length;p++)
            {
                if(item_ID[p].Equals(item.definition.id, System.StringComparison.Ordinal))
                {
                  
                    item_grant(p);
                    tap.TrackPurchase(item);
                    break;



                }

            }

            return PurchaseProcessingResult.Complete;
        }

		//自分または外部のプロセスの購入処理が成功したどうかを検証する
        private bool ValidateReceipt(PurchaseEventArgs e)
        {
			// 購入結果の検証を行う
            bool isValidPurchase = false;
            // A receipt that cannot be parsed or verified throws IAPSecurityException, which is
            // caught and leaves the result false.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(e.purchasedProduct.receipt);
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Product item = e.purchasedProduct;
                    // With no recorded purchasedID, such as a transaction delivered before any
                    // request this session, the product check is skipped and only the transaction
                    // ID must match; otherwise the product must also match both the store-specific
                    // ID and the receipt ID.
                    if (purchasedID == null ||
                        (purchasedID.Equals(item.definition.storeSpecificId)
                            && purchasedID.Equals(productReceipt.productID)))
                    {
                        if (item.transactionID.Equals(productReceipt.transactionID))
                        {
                            isValidPurchase = true;
                            break;
                        }
                    }
                }
            }
            catch (IAPSecurityException)
            {
            }
            return isValidPurchase;
        }

        /// <summary>
        /// Every listed reason shows message 8, except UserCancelled, which shows message 22; any
        /// other reason leaves the dialog state unchanged.
        /// </summary>
        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            switch (r)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
                case PurchaseFailureReason.ProductUnavailable:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
                case PurchaseFailureReason.SignatureInvalid:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
                case PurchaseFailureReason.UserCancelled:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[22].name;
                    break;
                case PurchaseFailureReason.PaymentDeclined:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
                case PurchaseFailureReason.DuplicateTransaction:
					Game_Main.Dialog_flag=101;
					Dailog_Main.dailog_text=Game_Main.Dialog_text.list[8].name;
                    break;
            }
        }

        public void OnDeferred(Product item)
        {
        }

        // ストアによる購入の復元
        public void RestoreTransactions()
        {
			 if (!UnityNetwork.isConnecting)
			 {return;}

            iapController.RestoreTransactions();
        }

        public void OnTransactionsRestored(bool success)
        {
            if (success)
            {
                Product[] products = iapController.GetProductsAll();
            }
        }

        // データの暗号化（GooglePlayTangle.cs）に使用する public key を返す
        private static string GetGooglePublicKey()
        {
            // Returns the Base64 text of the bytes from GooglePlayTangle.Data(); InitializeIAP
            // passes it to the controller.
            byte[] data = GooglePlayTangle.Data();
            string key = System.Convert.ToBase64String(data);

            return key;
        }

		public void OW_button()

		{

			// Needs tap, which Awake looks up from the object named "Tapjoymain".
			tap.OW_open();

		}

   
}
