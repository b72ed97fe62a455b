using UnityEngine;

namespace _util
{
	public class _Util
	{
		/// <summary>
		/// The value on the line from "from" at st to "to" at et, held at the two ends.
		/// </summary>
		public static float Liner ( float st, float et, float t, float from, float to )
		{
			if(t<=st)
				return from;
			if(t>=et)
				return to;
			return from + (to-from)*(t-st)/(et-st);
		}
	}

	public class UDebug
	{
		public static void Log ( string s )
		{
			Debug.Log(s);
		}
	}
}
