// Stands in for the Appodeal ads plug-in's client interface, which AppodealAdsClientFactory returns.
// No script calls a member of it, so it has none.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient { }
}
