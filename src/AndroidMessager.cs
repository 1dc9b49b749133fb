/*
 * Bridges Unity and the Android activity for in-app billing, calling activity methods by name
 * through AndroidJavaObject and parsing the strings passed to its On-prefixed handlers. Result
 * strings hold records split by "%%", with fields split by ";;". Sku details start with the sku,
 * and purchases carry the sku then a token. Consumable purchases go into a token-to-sku pending
 * map that is persisted after every change, so a finished consume that was never granted can be
 * granted on a later start. Shop id 1 activates the coin doubler and is not consumed.
 * noBillingTest mode grants items without the store.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class AndroidMessager : MonoBehaviour
{
  /// <summary>
  /// Stays true until the first non-empty purchase list is handled, which is when stored pending
  /// consumes are reconciled.
  /// </summary>
  private bool _isFirst = true;
  public string publicKey;
  private string[] _tempSkuDetailArr;
  private string[][] _skuDetails;
  private bool _isReady;
  private string[] _tempPurchaseListArr;
  private string[][] _purchaseList;
  private string[] _tempConsumeArr;
  private Dictionary<string, string> _consumePending;
  private StringBuilder _sBuilder;
  private string _conPendingSource;
  private string[] _tempConPendingArr;
  private string[][] _tempConsumePending;

  public static AndroidMessager Instance { get; private set; }

  private void Awake()
  {
    AndroidMessager.Instance = this;
    Object.DontDestroyOnLoad((Object) this);
  }

  private void Start()
  {
  }

  public void GenPublicKey(string param)
  {
    using (AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
      androidJavaObject.Call("setPublicKey", (object) this.publicKey);
  }

  public void OnBillingClientSetupFinished(string param)
  {
    // Non-empty skus are joined with ";;" so the query receives one string, for example "a;;b".
    StringBuilder stringBuilder = (StringBuilder) null;
    for (int index = 0; index < ConfigLoader.GetShopCount(); ++index)
    {
      if (!(ConfigLoader.GetShop(index + 1).sku == string.Empty))
      {
        if (stringBuilder == null)
          stringBuilder = new StringBuilder();
        else
          stringBuilder.Append(";;");
        stringBuilder.Append(ConfigLoader.GetShop(index + 1).sku);
      }
    }
    using (AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
      androidJavaObject.Call("querySkuDetails", (object) stringBuilder.ToString());
  }

  public bool IsReady
  {
    get
    {
      // Test mode counts as ready without any sku details.
      return GlobalData.Instance.noBillingTest || this._isReady;
    }
  }

  public void OnSkuDetailsQueryFinished(string result)
  {
    if (result != string.Empty)
    {
      this._tempSkuDetailArr = Regex.Split(result, "%%");
      this._skuDetails = new string[this._tempSkuDetailArr.Length][];
      for (int index = 0; index < this._tempSkuDetailArr.Length; ++index)
        this._skuDetails[index] = Regex.Split(this._tempSkuDetailArr[index], ";;");
      this._isReady = true;
      this.AddLog("Unity | Sku Details: ");
      // Each record needs at least three fields, because the log reads indexes 0 to 2.
      for (int index = 0; index < this._skuDetails.Length; ++index)
        this.AddLog(string.Format("Unity | {0} | {1} | {2}", (object) this._skuDetails[index][0], (object) this._skuDetails[index][1], (object) this._skuDetails[index][2]));
    }
  }

  /// <summary>
  /// Linear search on field 0 that returns null when no record has the sku.
  /// </summary>
  public string[] GetSkuDetailsBySku(string sku)
  {
    for (int index = 0; index < this._skuDetails.Length; ++index)
    {
      if (this._skuDetails[index][0] == sku)
        return this._skuDetails[index];
    }
    return (string[]) null;
  }

  public void StartPurchase(string sku)
  {
    this.AddLog("Unity | Start purchase : " + sku);
    if (GlobalData.Instance.noBillingTest)
    {
      UIControllerShopBg.Instance.AddShopItem(ConfigLoader.GetShopBySku(sku).id);
      UIControllerInfo.Instance.SetPurchaseWait(false);
    }
    else
    {
      using (AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        androidJavaObject.Call("startPurchase", (object) sku, (object) "inapp");
    }
  }

  public void OnPurchasesUpdated(string purchaseList)
  {
    if (purchaseList != string.Empty)
    {
      this._tempPurchaseListArr = Regex.Split(purchaseList, "%%");
      this._purchaseList = new string[this._tempPurchaseListArr.Length][];
      for (int index = 0; index < this._tempPurchaseListArr.Length; ++index)
        this._purchaseList[index] = Regex.Split(this._tempPurchaseListArr[index], ";;");
      if (this._consumePending == null)
        this.GetConsumePending();
      if (this._isFirst)
      {
        // A stored sku that is absent from the current purchase list is taken as consumed and is
        // granted; the entry is dropped either way. Looping over a copied list lets
        // RemoveConsumePending change the dictionary during the loop.
        if (this._consumePending.Count > 0)
        {
          foreach (KeyValuePair<string, string> keyValuePair in new List<KeyValuePair<string, string>>(this._consumePending))
          {
            if (!this.CheckIfSkuInPurchaseList(keyValuePair.Value))
              this.AddItem(keyValuePair.Value);
            this.RemoveConsumePending(keyValuePair.Key);
          }
        }
        this._isFirst = false;
      }
      this.AddLog("Unity | Purchase :");
      for (int index = 0; index < this._purchaseList.Length; ++index)
        this.AddLog(string.Format("Unity | {0} | {1}", (object) this._purchaseList[index][0], (object) this._purchaseList[index][1]));
      for (int index = 0; index < this._purchaseList.Length; ++index)
      {
        // Shop id 1 only activates the coin doubler. The wait overlay is cleared here only when
        // this is the sole purchase; otherwise it is left for OnConsumeFinished.
        if (ConfigLoader.GetShopBySku(this._purchaseList[index][0]).id == 1)
        {
          GlobalData.Instance.ActivateCoinDoubler();
          if (this._purchaseList.Length == 1 && (Object) UIControllerInfo.Instance != (Object) null)
            UIControllerInfo.Instance.SetPurchaseWait(false);
        }
        else
        {
          // The token is recorded and saved before the consume starts, so the grant can be
          // recovered if the app stops before OnConsumeFinished. Dictionary.Add throws if the
          // token is already pending.
          this.AddConsumePending(this._purchaseList[index][1], this._purchaseList[index][0]);
          this.AddLog(string.Format("Unity | Start consume : {0} | {1}", (object) this._purchaseList[index][0], (object) this._purchaseList[index][1]));
          using (AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            androidJavaObject.Call("startConsume", (object) this._purchaseList[index][1]);
        }
      }
    }
  }

  private bool CheckIfSkuInPurchaseList(string sku)
  {
    for (int index = 0; index < this._purchaseList.Length; ++index)
    {
      if (sku == this._purchaseList[index][0])
        return true;
    }
    return false;
  }

  public void OnConsumeFinished(string result)
  {
    // The result reads "token,code". The wait overlay is cleared for any code. The item is granted
    // and the pending entry removed only for code "0", so a failed consume stays pending for the
    // next start.
    this._tempConsumeArr = result.Split(',');
    this.AddLog("Unity | " + this._tempConsumeArr[1] + " | " + (!this._consumePending.ContainsKey(this._tempConsumeArr[0]) ? "none" : this._consumePending[this._tempConsumeArr[0]]) + " | " + this._tempConsumeArr[0]);
    if ((Object) UIControllerInfo.Instance != (Object) null)
      UIControllerInfo.Instance.SetPurchaseWait(false);
    if (!(this._tempConsumeArr[1] == "0"))
      return;
    this.AddItem(this._consumePending[this._tempConsumeArr[0]]);
    this.RemoveConsumePending(this._tempConsumeArr[0]);
  }

  /// <summary>
  /// Looks up the shop id for the sku and goes through the shop UI when it exists, otherwise
  /// straight to GlobalData.
  /// </summary>
  private void AddItem(string sku)
  {
    if ((Object) UIControllerShopBg.Instance != (Object) null)
      UIControllerShopBg.Instance.AddShopItem(ConfigLoader.GetShopBySku(sku).id);
    else
      GlobalData.Instance.AddShopItem(ConfigLoader.GetShopBySku(sku).id);
  }

  private void AddConsumePending(string token, string sku)
  {
    this._consumePending.Add(token, sku);
    this.SaveConsumePending();
  }

  private void RemoveConsumePending(string token)
  {
    if (this._consumePending.ContainsKey(token))
      this._consumePending.Remove(token);
    this.SaveConsumePending();
  }

  /// <summary>
  /// Serialises the map as "token;;sku" records joined by "%%", the format GetConsumePending
  /// parses. An empty map saves an empty string, and nothing is saved when GlobalData is absent.
  /// </summary>
  private void SaveConsumePending()
  {
    if (this._consumePending == null)
      return;
    if (this._consumePending.Count == 0)
    {
      if (!((Object) GlobalData.Instance != (Object) null))
        return;
      GlobalData.Instance.SaveConsumePending(string.Empty);
    }
    else
    {
      this._sBuilder = (StringBuilder) null;
      foreach (KeyValuePair<string, string> keyValuePair in this._consumePending)
      {
        if (this._sBuilder == null)
          this._sBuilder = new StringBuilder();
        else
          this._sBuilder.Append("%%");
        this._sBuilder.Append(keyValuePair.Key);
        this._sBuilder.Append(";;");
        this._sBuilder.Append(keyValuePair.Value);
      }
      if (!((Object) GlobalData.Instance != (Object) null))
        return;
      GlobalData.Instance.SaveConsumePending(this._sBuilder.ToString());
    }
  }

  /// <summary>
  /// Reads the "ConsumePending" key from ObscuredPrefs when GlobalData is absent. An empty string
  /// leaves the map empty.
  /// </summary>
  private void GetConsumePending()
  {
    if (this._consumePending == null)
      this._consumePending = new Dictionary<string, string>();
    this._conPendingSource = !((Object) GlobalData.Instance == (Object) null) ? GlobalData.Instance.GetConsumePending() : CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("ConsumePending", string.Empty);
    if (this._conPendingSource == string.Empty)
      return;
    print((object) this._conPendingSource);
    this._tempConPendingArr = Regex.Split(this._conPendingSource, "%%");
    this._tempConsumePending = new string[this._tempConPendingArr.Length][];
    for (int index = 0; index < this._tempConsumePending.Length; ++index)
    {
      this._tempConsumePending[index] = Regex.Split(this._tempConPendingArr[index], ";;");
      // Adding through AddConsumePending resaves the whole map after each record while loading.
      this.AddConsumePending(this._tempConsumePending[index][0], this._tempConsumePending[index][1]);
    }
  }

  public void ShowWarningSaying(string warning)
  {
    using (AndroidJavaObject androidJavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
      androidJavaObject.Call("showWarningSaying", (object) warning);
  }

  public void AddLog(string log)
  {
    GlobalData.Instance.AddLog(log);
  }
}
