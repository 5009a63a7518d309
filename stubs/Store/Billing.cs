// Stand-in for the iOS Native store plugin (SA.IOSNative.NewStore): every purchase answers unpaid unless a test marks the product paid.
using System;
using System.Collections.Generic;

namespace SA.IOSNative.NewStore
{
	public static class Billing
	{
		static HashSet<string> s_Paid = new HashSet<string>();

		public static bool IsPurchased(string productId) => s_Paid.Contains(productId);

		public static void Purchase(string productId, Action<bool> onResult) => onResult(IsPurchased(productId));

		internal static void MarkPaid(string productId) => s_Paid.Add(productId);

		internal static void Reset() => s_Paid.Clear();
	}
}
