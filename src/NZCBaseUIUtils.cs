using System;

using Melbelor.ZAF.Text;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// Formatting helpers shared by the grids
	/// </summary>
	public static class NZCBaseUIUtils
	{
		/// <summary>
		/// Shows a frame number as the time hh:mm:ss.fff at the given frame rate; a NaN rate gives the missing value
		/// </summary>
		public static string ConvertFrameNumberToTimeStampString(int iFrameNumber, double dFrameRate)
		{
			if (double.IsNaN(dFrameRate))
			{
				return NZCTxtStrings.MissingValue;
			}
			return TimeSpan.FromMilliseconds(Math.Round(iFrameNumber * 1000.0 / dFrameRate)).ToString(@"hh\:mm\:ss\.fff");
		}
	}
}
