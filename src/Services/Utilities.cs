using System;
using UnityEngine;

namespace Taps.Services {
	public static class Utilities
	{
		/// <summary>
		/// Minutes and seconds, with hours in front when there are any, e.g. 65.25 seconds gives
		/// "1:05", or "1:05.25" with hundredths.
		/// </summary>
		public static string FormatTime(float seconds, bool showHundredths = false)
		{
			var time = TimeSpan.FromSeconds(seconds);
			var text = time.Hours > 0
				? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
				: string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
			if(showHundredths)
			{
				text += string.Format(".{0:00}", time.Milliseconds / 10);
			}
			return text;
		}

		public static bool AreColorsEqual(Color a, Color b)
		{
			return Mathf.Approximately(a.r, b.r) && Mathf.Approximately(a.g, b.g)
				&& Mathf.Approximately(a.b, b.b) && Mathf.Approximately(a.a, b.a);
		}
	}
}
