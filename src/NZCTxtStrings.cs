/*
 * Fixed user interface texts shared by the grids, dialogs and menus. They are const, so their
 * values are compiled into each place that uses them.
 */
namespace Melbelor.ZAF.Text
{
	/// <summary>
	/// The texts shown in the user interface
	/// </summary>
	public static class NZCTxtStrings
	{
		/// <summary>
		/// Used as the caption of the message boxes.
		/// </summary>
		public const string ApplicationName = "Flow";
		/// <summary>
		/// Shown wherever a number cannot be given, such as a NaN frame rate or flow activity.
		/// </summary>
		public const string MissingValue = "-";
		/// <summary>
		/// Marks a variable with no value. The edit dialog lists it as the last choice, and picking
		/// it deletes the value from the selected subjects.
		/// </summary>
		public const string ValueUndefined = "<undefined>";
		/// <summary>
		/// A file dialog filter: the display text comes first, then the pattern, separated by the
		/// bar.
		/// </summary>
		public const string FilterVideoFiles = "Video files (*.avi)|*.avi";

		public const string VideoFile = "Video file";
		public const string Subjects = "Subjects";
		public const string Subject = "Subject";
		public const string Measurement = "Measurement";
		public const string Status = "Status";
		public const string Start = "Start";
		public const string Stop = "Stop";
		public const string Duration = "Duration";
		public const string DurationInSeconds = "Duration (s)";
		public const string FrameRate = "Frame rate";
		public const string Description = "Description";
		public const string FlowActivityPercentage = "Flow activity (%)";

		public const string AcquisitionStatusNextAcquire = "Next to acquire";
		public const string AcquisitionStatusPartiallyAcquired = "Partially acquired";
		public const string AcquisitionStatusAcquired = "Acquired";
		public const string AcquisitionStatusNextDrawAreas = "Draw areas next";
		public const string AcquisitionStatusVideoErrorMissingFrames = "Video error: missing frames";

		public const string AddVideos = "Add videos...";
		public const string RemoveVideos = "Remove videos";
		public const string StartAcquisition = "Start acquisition";
		public const string StopAcquisition = "Stop acquisition";
		public const string CurrentFrame = "Current frame";

		public const string DeleteMeasurement = "Delete measurement";
		/// <summary>
		/// Used for any count other than one; a count of one uses DeleteMeasurement.
		/// </summary>
		public const string FormatDeleteMeasurements = "Delete {0} measurements";
		public const string DeleteSubject = "Delete subject";
		public const string FormatDeleteSubjects = "Delete {0} subjects";
		public const string ContextMenuEditVariableValues = "Edit variable values...";
		public const string EditVariableValues = "Edit variable values";
		public const string OK = "OK";
		public const string Cancel = "Cancel";
	}
}
