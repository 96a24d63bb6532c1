/*
 * Wraps in-app purchases around a native Android object taken from a Java singleton in Awake.
 * Setup must run once before buying, and it passes this GameObject's name, product ids and a text
 * asset to the native side. When NativeManager reports no Google services, product details,
 * consumption and payments fall back to local answers built from the shop table or to a fixed
 * failure reply. Results are JSON with a "result" field; 1 means success, and OnResult turns that
 * into eResultCode for the onResult listener.
 */
using static JalbeRix.Enum;
using JalbeRix.Struct;
using Newtonsoft.Json;
using System;
using System.Globalization;
using UnityEngine;

public class Purchase : SingletonBase<Purchase>
{
    private const string notSupportErrorMsg = "{\"result\":0,\"errorCode\":\"0\",\"msg\":\"현재 플랫품은 지원하지 않습니다.\"}";

    private bool initialization;

    /// <summary>
    /// Receives the result code and the raw JSON; when no listener is set, results are dropped.
    /// </summary>
    public Action<Purchase.eResultCode, string> onResult;

    private AndroidJavaObject mPlayStore;

    public Purchase()
    {
    }

    /// <summary>
    /// Without Google services no native call is made and consumption is reported as done.
    /// </summary>
    public bool consumeForPrudct(_TABLE_SHOP item)
    {
        return (!NativeManager.Inst.IsGoogleServices() ? true : this.mPlayStore.Call<bool>("consumeForPrudct", new object[] { item.GetProductID() }));
    }

    public void createOrder(uint shopid)
    {
    }

    private void Awake()
    {
        // The Java class is released after the static "Instance" call, but the returned object is
        // kept and used by every later native call.
        using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.jalberix.iap.googleIAP"))
        {
            this.mPlayStore = androidJavaClass.CallStatic<AndroidJavaObject>("Instance", new object[0]);
        }
    }

    public static eMARKETTYPE GetMarkeType()
    {
        return eMARKETTYPE.MARKETTYPE_PLAYSTORE;
    }

    /// <summary>
    /// Returns true with a filled detail when the product JSON has result 1. The JSON comes from
    /// the native side, or, with no Google services or an empty answer, from the shop row's id,
    /// name and price formatted as currency. Any exception gives false and a null detail.
    /// </summary>
    public bool GetPrudctDetail(_TABLE_SHOP item, out Purchase.PrudctDetail detail)
    {
        bool result;
        bool flag = false;
        try
        {
            CultureInfo defaultPriceCulture = UIShopItem.DefaultPriceCulture;
            string str = item.GetProductID();
            string str1 = string.Empty;
            if (NativeManager.Inst.IsGoogleServices())
            {
                str1 = this.mPlayStore.Call<string>("getPrudctDetail", new object[] { str });
            }
            else
            {
                str1 = StringMng.Format("{{\"result\":1,\"id\":\"{0}\",\"title\":\"{1}\",\"price\":\"{2}\"}}", new object[] { str, item.szShopName, item.fPriceValue.ToString("C", defaultPriceCulture) });
            }
            if (string.IsNullOrEmpty(str1))
            {
                str1 = StringMng.Format("{{\"result\":1,\"id\":\"{0}\",\"title\":\"{1}\",\"price\":\"{2}\"}}", new object[] { str, item.szShopName, item.fPriceValue.ToString("C", defaultPriceCulture) });
            }
            JsonStruct.GoogleIAP gooGLEiAP = JsonConvert.DeserializeObject<JsonStruct.GoogleIAP>(str1);
            flag = (gooGLEiAP.result != 1 ? false : true);
            if (flag)
            {
                detail = new Purchase.PrudctDetail();
                detail.id = gooGLEiAP.id;
                detail.title = gooGLEiAP.title;
                string str2 = gooGLEiAP.price;
                // For the Korean culture, a store price containing the won sign is replaced by the
                // shop row's own currency-formatted price; every other price is kept as the store
                // sent it.
                if ((!defaultPriceCulture.Equals(NativeManager.KoreaCultureInfo) ? true : str2.IndexOf("₩") < 0))
                {
                    detail.price = str2;
                }
                else
                {
                    detail.price = item.fPriceValue.ToString("C", defaultPriceCulture);
                }
            }
            else
            {
                detail = null;
            }
            result = flag;
        }
        catch
        {
            flag = false;
            detail = null;
            result = flag;
        }
        return result;
    }

    /// <summary>
    /// A null item or a missing Google service answers at once through OnResult with a fixed
    /// result-0 reply; otherwise the native call starts the purchase and no result is returned
    /// here.
    /// </summary>
    public void payForProduct(_TABLE_SHOP item, string payload)
    {
        if (item == null)
        {
            this.OnResult("{\"result\":0,\"errorCode\":\"0\",\"msg\":\"현재 플랫품은 지원하지 않습니다.\"}");
        }
        else if (NativeManager.Inst.IsGoogleServices())
        {
            this.mPlayStore.Call("payForProduct", new object[] { item.GetProductID(), payload });
        }
        else
        {
            this.OnResult("{\"result\":0,\"errorCode\":\"0\",\"msg\":\"현재 플랫품은 지원하지 않습니다.\"}");
        }
    }

    private void OnResult(string result)
    {
        Action<Purchase.eResultCode, string> action = this.onResult;
        if (action != null)
        {
            JsonStruct.GoogleIAP gooGLEiAP = JsonConvert.DeserializeObject<JsonStruct.GoogleIAP>(result);
            // Any result value other than 1, including a missing one, is reported as eFail.
            Purchase.eResultCode eResultCode = (gooGLEiAP.result != 1 ? Purchase.eResultCode.eFail : Purchase.eResultCode.eSuccess);
            action(eResultCode, result);
        }
    }

    public void RequestInAppBilling(object obj, Action<string> listener)
    {
        base.StartCoroutine(JsProtocol.RequestInAppBilling(obj, listener));
    }

    /// <summary>
    /// Runs once: the flag is set even without Google services, so later calls do nothing. The
    /// object name is passed so the native side can address this GameObject through Unity's
    /// messaging.
    /// </summary>
    public void Setup(string[] products = null)
    {
        if (!this.initialization)
        {
            if (NativeManager.Inst.IsGoogleServices())
            {
                TextAsset textAsset = Resources.Load<TextAsset>("PlayStoreKey.Gb");
                this.mPlayStore.Call("Setup", new object[] { base.gameObject.name, products, textAsset.text, false });
            }
            this.initialization = true;
        }
    }

    public class PrudctDetail
    {
        public string id;

        public string title;

        public string price;

        public PrudctDetail()
        {
        }
    }

    public enum eResultCode
    {
        eFail,
        eSuccess
    }
}
