/*
 * Wraps Unity IAP behind two interfaces. IAPManager creates one shared IAPController on first
 * request. InitializeIAP registers every id as a consumable and starts the store. Each store
 * callback is passed unchanged to the IIAPListener given at initialization. The product queries
 * and purchases read the store controller, which is stored only when OnInitialized arrives, and
 * IsInitialized reports whether that has happened.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// The store callbacks, passed on by the controller.
public interface IIAPListener
{
    void OnInitialized();
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product item,PurchaseFailureReason r);
    void OnTransactionsRestored(bool success);
}

public interface IIAPController
{
    bool IsInitialized();
    void InitializeIAP(IIAPListener listener,string[] ids,string publicKey);
    Product[] GetProductsAll();
    Product GetProductWithID(string id);
    void InitiatePurchase(Product item);
    void RestoreTransactions();
}

/// <summary>
/// Nine diamond product ids, which are meant to be passed to InitializeIAP.
/// </summary>
public class ItemIDSet
{
    // 全部消耗型
    public static string[] Data={
        "item1.diamond1","item1.diamond2","item1.diamond3",
        "item1.diamond4","item1.diamond5","item1.diamond6",
        "item1.diamond7","item1.diamond8","item1.diamond9"
    };
}

public class IAPManager
{
    public static IIAPController controller;

    /// <summary>
    /// Creates the controller once and hands back the same instance afterwards, so a listener set
    /// on it stays in place across callers.
    /// </summary>
    public static IIAPController GetIAPController()
    {
        if(controller==null)
        {
            controller=new IAPController();
        }
        return controller;
    }
}

// Unity IAP の上の IIAPController
public class IAPController:IIAPController,IStoreListener
{
    private IIAPListener listener;
    private IStoreController store;
    private IExtensionProvider extensions;

    public bool IsInitialized()
    {
        return store!=null;
    }

    public void InitializeIAP(IIAPListener listener,string[] ids,string publicKey)
    {
        // Stored before UnityPurchasing.Initialize because the store calls back through it, and
        // the stub store does so inside Initialize itself.
        this.listener=listener;
        ConfigurationBuilder builder=ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publicKey);
        foreach(string id in ids)
        {
            // Each id is registered as consumable, so the same product can be bought again and
            // again.
            builder.AddProduct(id,ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this,builder);
    }

    public Product[] GetProductsAll()
    {
        return store.products.all;
    }

    public Product GetProductWithID(string id)
    {
        return store.products.WithID(id);
    }

    public void InitiatePurchase(Product item)
    {
        store.InitiatePurchase(item);
    }

    public void RestoreTransactions()
    {
        // Restore goes through the Apple extension, and its result reaches the listener only
        // through the OnTransactionsRestored method below.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
    }

    public void OnInitialized(IStoreController controller,IExtensionProvider extensions)
    {
        store=controller;
        this.extensions=extensions;
        listener.OnInitialized();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        listener.OnInitializeFailed(error);
    }

    /// <summary>
    /// The listener's return value goes back to the store, so the listener decides whether the
    /// purchase counts as complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        return listener.ProcessPurchase(e);
    }

    public void OnPurchaseFailed(Product item,PurchaseFailureReason r)
    {
        listener.OnPurchaseFailed(item,r);
    }

    private void OnTransactionsRestored(bool success)
    {
        // Logged as "OnTransactionsRestored True" or "False", and the tests look for that line in
        // the console.
        Debug.Log("OnTransactionsRestored "+success);
        listener.OnTransactionsRestored(success);
    }
}
