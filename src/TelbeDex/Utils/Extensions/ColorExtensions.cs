/*
 * Returns copies of a Color with some channels replaced and the rest kept; the original struct is
 * left unchanged.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions
{
	public static class ColorExtensions
	{
		public static Color WithAlpha(this Color color, float alpha)
		{
			return new Color(color.r, color.g, color.b, alpha);
		}
		public static Color WithRGB(this Color color, float r, float g, float b)
		{
			return new Color(r, g, b, color.a);
		}
		public static Color WithR(this Color color, float r)
		{
			return new Color(r, color.g, color.b, color.a);
		}
		public static Color WithG(this Color color, float g)
		{
			return new Color(color.r, g, color.b, color.a);
		}
		public static Color WithB(this Color color, float b)
		{
			return new Color(color.r, color.g, b, color.a);
		}
		/// <summary>
		/// Only arguments that are passed replace a channel. Null keeps the current value, so
		/// WithValues(a: 0.5f) changes only alpha.
		/// </summary>
		public static Color WithValues(this Color color, float? r = null, float? g = null, float? b = null, float? a = null)
		{
			return new Color(r ?? color.r, g ?? color.g, b ?? color.b, a ?? color.a);
		}
	}

}
