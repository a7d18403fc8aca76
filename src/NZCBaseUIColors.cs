/*
 * Fixed background colours for grid cells, one per cell state: default, read-only, active trial,
 * missing video, several acquisition states and video error. They are static readonly, so every
 * grid shares the same values.
 */
using System.Drawing;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// The colours of the grids' cells
	/// </summary>
	public static class NZCBaseUIColors
	{
		public static readonly Color GridDefaultCell = Color.White;
		/// <summary>
		/// A light grey that AddColumn uses for read-only columns.
		/// </summary>
		public static readonly Color GridReadOnlyCell = Color.FromArgb(240, 240, 240);
		public static readonly Color ActiveTrial = Color.LightSkyBlue;
		public static readonly Color MediaFileMissing = Color.LightCoral;
		public static readonly Color AcquisitionStatusNotAcquired = Color.Khaki;
		public static readonly Color AcquisitionStatusPartiallyAcquired = Color.NavajoWhite;
		public static readonly Color AcquisitionStatusAcquired = Color.LightGreen;
		public static readonly Color AcquisitionNoSubjectsOrMeasurementsDefined = Color.Lavender;
		public static readonly Color VideoError = Color.Salmon;
	}
}
