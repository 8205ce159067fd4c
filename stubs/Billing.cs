// Stand-in for the app store's billing service: every purchase answers unpaid (failed). Only a
// test's own call may set Pays; nothing in the game or the host can reach it.
using System;

namespace Billing {

	public static class BillingService {
		internal static bool Pays;

		/// <summary>Buys the product and answers through the callback: true when paid.</summary>
		public static void Buy(string productId, Action<bool> onDone){
			UnityEngine.Debug.Log("Billing: " + productId + (Pays ? " paid" : " not paid"));
			onDone(Pays);
		}
	}
}
