// Stand-in for the pay server RTObmeLioPay asks (OBMELIO channel): it issues order ids and keeps the
// orders in memory, and no order is ever paid (the channel's payment stays unpaid), so verifying an
// order answers unpaid and the list of paid orders is empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Text.Json.Nodes;

namespace Servers
{
	public static class PayService
	{
		private sealed class Order
		{
			public string OrderId, UserId, ProductId;
		}

		/// <summary>Numbers the orders issued within one millisecond, so every id differs.</summary>
		private static int s_Counter;

		internal static void Register(ServerHost host)
		{
			// The orders this server issued, kept as long as it runs.
			var orders = new Dictionary<string, Order>();
			// A new order: {"state":1,"data":{"orderID":"<id>","productID":..,"userID":..}}.
			host.Route("/zalrelixstudio/pay/getOrderIDByTime", (request, body) =>
			{
				Dictionary<string, string> form = OnlineParamService.Form(body);
				var order = new Order { UserId = Get(form, "userID"), ProductId = Get(form, "productID") };
				lock (orders)
				{
					order.OrderId = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + (Interlocked.Increment(ref s_Counter) % 10000).ToString("D4", CultureInfo.InvariantCulture);
					orders[order.OrderId] = order;
				}
				var data = new JsonObject { ["orderID"] = order.OrderId, ["productID"] = order.ProductId, ["userID"] = order.UserId };
				return new JsonObject { ["state"] = 1, ["data"] = data }.ToJsonString();
			});
			// Paid is resultCode 200, which never comes: an issued order answers 201 (not paid), an
			// unknown one 404.
			host.Route("/zalrelixstudio/zalrelix/orderVerify", (request, body) =>
			{
				string orderId = Get(OnlineParamService.Form(body), "orderID");
				bool known;
				lock (orders) known = orders.ContainsKey(orderId);
				return known
					? new JsonObject { ["resultCode"] = 201, ["orderID"] = orderId, ["msg"] = "not paid" }.ToJsonString()
					: new JsonObject { ["resultCode"] = 404, ["orderID"] = orderId, ["msg"] = "no such order" }.ToJsonString();
			});
			// The user's paid orders still to deliver (state 2): none, {"resultCode":200,"size":0,"data":[]}.
			host.Route("/zalrelixstudio/zalrelix/getAllOrder", (request, body) =>
				new JsonObject { ["resultCode"] = 200, ["size"] = 0, ["data"] = new JsonArray() }.ToJsonString());
		}

		private static string Get(Dictionary<string, string> form, string key)
		{
			return form.TryGetValue(key, out string value) ? value : string.Empty;
		}
	}
}
