using System;

namespace GamePlayer
{
	public static class Program
	{
		/// <summary>dotnet run --project player [-- [--channel OFFICIAL] [--offline]]; then typed commands on standard input.</summary>
		public static int Main(string[] args)
		{
			string channel = "OFFICIAL";
			// Stopping at i + 1 ignores a trailing --channel with no value; the last one given
			// wins.
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--channel") channel = args[i + 1];
			if (!Enum.IsDefined(typeof(SDConstants.ChannelType), channel))
			{
				Console.WriteLine("unknown channel " + channel + ": one of " + string.Join(", ", Enum.GetNames(typeof(SDConstants.ChannelType))));
				return 1;
			}
			var session = new Session(channel);
			session.Start(Array.IndexOf(args, "--offline") < 0);
			string line;
			while (!UnityEngine.Host.Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string output = session.Execute(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
			if (!UnityEngine.Host.Engine.QuitRequested) session.Execute("quit");
			return 0;
		}
	}
}
