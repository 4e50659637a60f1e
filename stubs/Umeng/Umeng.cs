// Stand-in for the Umeng analytics SDK (namespaces Umeng and UMengWithCSharp): each event and each
// payment the game reports is written to the log instead of being sent.
using System.Globalization;
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static void Event(string eventId, string label)
		{
			Debug.Log("Umeng: event " + eventId + " (" + label + ")");
		}
	}

	public static class GA
	{
		public enum PaySource { Paypal }

		public static void Pay(double cash, PaySource source, double coin)
		{
			Debug.Log("Umeng: pay " + cash.ToString(CultureInfo.InvariantCulture) + " by " + source + " for " + coin.ToString(CultureInfo.InvariantCulture));
		}
	}
}

// Imported by RTAdsInit only; nothing in it is used.
namespace UMengWithCSharp { internal static class NamespaceMarker { } }
