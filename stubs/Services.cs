// Services.cs: stand-ins for the outside services (billing, ads, analytics, remote servers, device). SHAPES, to be given working behaviour.
using System; using System.Collections.Generic;
namespace PriveLio {
  public static class Alarm { public static void Register(string a, string b, string c, DateTime t, bool r){} public static void AllUnregister(){} }
  public static class StoreService { public static void ProcessBuyItem(ShopItem item, Action<bool> cb){} public static void ProcessRestoreAllPurchases(Action<bool> cb){} }
  public static class NativeInterface { public static void ApplicationQuit(){} }
  public class ShopItem /*invented*/ { public string id; public string price; public List<ShopReward> rewards; } public class ShopReward /*invented*/ { public string itemId; public int count; }
}
namespace PriveLio.Store { public static class UncleBill { public static bool IsRich; public static void OpenStore(string url = null, bool b = false){} } public static class BMPlatform { public static string appID; public static bool isFirstRun; public static StoreType storeType; } public enum StoreType { App } }
namespace BMCommon { public static class Share { public static void SendFeedback(){} } public static class Platform { public static void Init(){} } public static class Playtomic { public static void Initialize(string a, string b, string url){} } }
public static class AdManager { public static float GetBannerHeightInPixel()=>0; public static bool IsPossibleToShowVideo()=>false; public static void Run(int n){} public static void ShowVideo(string zone, Action<bool> cb){} public static void SkipInterstitial(int s){} public static void Stop(){} }
public static class BMConsent { public static void Begin(Action a){} }
public static class Context { public static ContextBill UncleBill; } public class ContextBill /*invented*/ { public PriveLio.ShopItem GetShopItemByID(string id)=>null; }
public static class DWATTHelper { public static string Prefix; public static string StageName; public static void logEvent(string name, params object[] args){} public static void startStageEvent(string s){} public static void endStageEvent(bool b){} }
public static class DWATTLight { public static void logEvent(string a, string b, string c){} }
