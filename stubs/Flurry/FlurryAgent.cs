// Stand-in for the analytics service's client: each call prints one line `flurry: …` on standard
// output instead of reporting to the service.
using System;
using System.Collections.Generic;
using System.Linq;

public class FlurryAgent
{
	static FlurryAgent instance_;

	public static FlurryAgent Instance { get { return instance_ ?? (instance_ = new FlurryAgent()); } }

	public void onStartSession(string apiKey) { Print("onStartSession " + apiKey); }

	public void setContinueSessionMillis(long milliseconds) { Print("setContinueSessionMillis " + milliseconds); }

	public void onEndSession() { Print("onEndSession"); }

	public void logEvent(string eventName) { Print("logEvent " + eventName); }

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Print("logEvent " + eventName + " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	static void Print(string line)
	{
		Console.WriteLine("flurry: " + line);
	}
}
