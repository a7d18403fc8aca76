/*
 * Fixed texts for prompts and errors. The Format entries are string.Format patterns whose {0}
 * takes a count or, for FormatNotAnExperimentFile, the path passed to Load.
 */
namespace Melbelor.ZAF.Text
{
	/// <summary>
	/// The messages and questions shown to the user
	/// </summary>
	public static class NZCTxtMessages
	{
		/// <summary>
		/// Has no placeholder, so string.Format ignores any argument passed to it.
		/// </summary>
		public const string FormatRemoveVideoFileFromExperiment = "Do you want to remove the selected video from the experiment?";
		public const string FormatRemoveVideoFilesFromExperiment = "Do you want to remove the {0} selected videos from the experiment?";
		public const string MeasurementStartAfterStop = "The start of a measurement must come before its stop. Go to an earlier frame first.";
		public const string MeasurementStopBeforeStart = "The stop of a measurement must come after its start. Go to a later frame first.";
		public const string FormatDeleteMeasurementsQuestion = "Do you want to delete {0} selected measurement(s)?";
		public const string FormatDeleteSubjectsQuestion = "Do you want to delete {0} selected subject(s) and their measurements?";
		public const string FormatNotAnExperimentFile = "{0} is not an experiment file.";
	}
}
