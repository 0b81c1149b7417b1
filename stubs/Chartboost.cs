// Stand-in for the ad service: no ad is shown; asking for an interstitial prints
// "interstitial: <location>" to standard output.
using System;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void showInterstitial(string location)
		{
			Console.WriteLine("interstitial: " + location);
		}
	}
}
