// Stand-in for Unity IAP's UnityEngine.Purchasing.Extension: the store-module type that
// ConfigurationBuilder.Instance takes.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
