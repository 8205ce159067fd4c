// Stand-in for the ad network's client: showing an interstitial ad only writes to the log.
namespace Ads {

	public static class Interstitial {
		public static void Show(){ UnityEngine.Debug.Log("Ad: an interstitial ad was shown"); }
	}
}
