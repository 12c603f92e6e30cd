/*
 * Supplies the ads client, which here is always null, so callers must cope without one.
 */
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity
{
    class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
            return null;
        }
    }
}
