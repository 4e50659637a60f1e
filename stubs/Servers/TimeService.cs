// Stand-in for the two time services the game asks (RTTimeManager.timeURL and SDDataManager.timeURL):
// each answers this machine's time in the format its caller parses.
using System;
using System.Globalization;

namespace Servers
{
	public static class TimeService
	{
		internal static void Register(ServerHost host)
		{
			// Beijing time (UTC+8), as JSON with the time in the first quoted value.
			host.Route("/getSysTime.do", (request, body) =>
			{
				string t = DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				return "{\"sysTime1\":\"" + t + "\",\"success\":true,\"sysTime2\":\"" + t + "\"}";
			});
			// The local time as plain text.
			host.Route("/cgi-bin/cgi_svrtime", (request, body) => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		}
	}
}
