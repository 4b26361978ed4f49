using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
public class LeanTween : MonoBehaviour { public static LTDescr move(GameObject g, Vector3 v, float t){return new LTDescr();} public static LTDescr rotate(GameObject g, Vector3 v, float t){return new LTDescr();} public static LTDescr scale(GameObject g, Vector3 v, float t){return new LTDescr();} }
public enum LeanTweenType { linear, easeInOutQuad, easeOutBounce }
public class LTDescr { public LTDescr setEase(LeanTweenType t){return this;} public LTDescr setOnComplete(Action<object> a, object o){return this;} }
public class iTween : MonoBehaviour { public static Hashtable Hash(params object[] a){return new Hashtable();} public static void ScaleTo(GameObject g, Hashtable h){} public static void MoveTo(GameObject g, Hashtable h){} }
namespace Spine { public class Skeleton { public List<Slot> slots = new List<Slot>(); public void SetSkin(string s){} } public class Slot { public float R,G,B,A; } }
namespace Spine.Unity { public class SkeletonAnimation : MonoBehaviour { public Spine.Skeleton skeleton; } }
public class SkeletonAnimator : MonoBehaviour { public Spine.Skeleton skeleton; public string initialSkinName; }
public class Spline : MonoBehaviour { public List<SplineNode> splineNodesArray = new List<SplineNode>(); }
public class SplineNode : MonoBehaviour {}
namespace Heyzap { public class HeyzapAds { public static int FLAG_NO_OPTIONS; public static void Start(string s, int f){} }
 public class HZInterstitialAd { public delegate void AdDisplayListener(string s, string t); public static void Fetch(){} public static bool IsAvailable(){return false;} public static void Show(){} public static void SetDisplayListener(AdDisplayListener l){} }
 public class HZIncentivizedAd { public delegate void AdDisplayListener(string s, string t); public static void Fetch(){} public static bool IsAvailable(){return false;} public static void Show(){} public static void SetDisplayListener(AdDisplayListener l){} } }
public class VelsazoLib { public static int RESPONSE_CODE_SHARE_FACEBOOK_SUCCESS, RESPONSE_CODE_SHARE_FACEBOOK_ERROR = 1; public static VelsazoLib Instance = new VelsazoLib(); public void PushFlurryEvent(string a, string b){} public void BuyIAPItem(string a){} public void OnBuySuccessfull(string a){} public void PushNotification(int i, string a, string b, int s){} public void RemoveNotificationByID(int i){} public void Share(string a, string b, Action<int,string> c){} public void ReadyToExitGame(){} }
namespace Facebook.Unity { public interface IResult {} public interface IPayResult : IResult {} }
namespace UnityEngine.Purchasing {
 public interface IStoreController { ProductCollection products {get;} void InitiatePurchase(Product p); }
 public interface IStoreExtension {} public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> a); }
 public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
 public interface IStoreListener { void OnInitializeFailed(InitializationFailureReason e); PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs a); void OnPurchaseFailed(Product p, PurchaseFailureReason r); void OnInitialized(IStoreController c, IExtensionProvider e); }
 public enum PurchaseProcessingResult { Complete, Pending } public enum PurchaseFailureReason { UserCancelled } public enum InitializationFailureReason { NoProductsAvailable } public enum ProductType { Consumable }
 public class PurchaseEventArgs { public Product purchasedProduct; } public class ProductDefinition { public string id, storeSpecificId; } public class Product { public ProductDefinition definition; public bool availableToPurchase; }
 public class ProductCollection { public Product WithID(string id){return null;} } public interface IPurchasingModule {} public class StandardPurchasingModule : IPurchasingModule { public static StandardPurchasingModule Instance(){return new StandardPurchasingModule();} }
 public class ConfigurationBuilder { public static ConfigurationBuilder Instance(IPurchasingModule m, params IPurchasingModule[] r){return new ConfigurationBuilder();} public ConfigurationBuilder AddProduct(string id, ProductType t){return this;} }
 public static class UnityPurchasing { public static void Initialize(IStoreListener l, ConfigurationBuilder b){} } }
