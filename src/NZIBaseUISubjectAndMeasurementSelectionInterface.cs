using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// The selected subjects and measurements, and the jobs done on them
	/// </summary>
	public interface NZIBaseUISubjectAndMeasurementSelectionInterface
	{
		int SelectedMeasurementsCount { get; }
		int SelectedSubjectsCount { get; }

		void ResetSelection();
		void AddMeasurementToSelection(NZCBaseSMeasurementBase measurement);
		void AddSubjectToSelection(NZCBaseSSubjectBase subject);
		bool IsMeasurementSelected(NZCBaseSMeasurementBase measurement);

		void SetVariableValueForSelectedSubjects(int iVariableID, string strValue);
		void DeleteVariableValueForSelectedSubjects(int iVariableID);
		bool GetShowEditVariableValuesForSelectedSubjects();
		void EditVariableValuesForSelectedSubjects();

		/// <param name="bWithoutConfirmation">true deletes without asking the user first</param>
		void DeleteSelectedMeasurements(bool bWithoutConfirmation);
		void DeleteSelectedSubjects();
		void DeleteSelection();
		string GetDeleteMeasurementsItemString();
		string GetDeleteSubjectsItemString();
	}
}
