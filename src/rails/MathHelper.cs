using System;

namespace rails
{
	public static class MathHelper
	{
		/// <summary>
		/// -1 or 1, each with half the chance.
		/// </summary>
		public static int minusOneOrOne()
		{
			return UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
		}

		public static int randomSign()
		{
			return minusOneOrOne();
		}

		public static float roundToFourDecimals(float value)
		{
			return (float)Math.Round(value, 4);
		}
	}
}
