/*
 * Names each change that the data classes pass to listeners through NZCBaseSEventService. Several
 * come in pairs, a specific event followed by a general one carrying the same hint object.
 */
namespace Melbelor.ZAF.Base.Service
{
	/// <summary>
	/// The changes that the data classes report to every grid controller
	/// </summary>
	public enum ApplicationEvent
	{
		ExperimentOpened,
		ExperimentClosed,
		ExperimentChanged,
		ExperimentActiveTrialChanged,
		/// <summary>
		/// Raised only when the experiment goes from having no active trial to having one, or back,
		/// and always after ExperimentActiveTrialChanged.
		/// </summary>
		ExperimentHasActiveTrialChanged,
		VideoTrialAdded,
		VideoTrialReloaded,
		FlowTrialsRemoved,
		VariableListChanged,
		AcquisitionStarted,
		AcquisitionEnded,
		SubjectChanged,
		MeasurementChanged,
		FlowObserverAdded,
		FlowObserverRemoved,
		FlowObserverTransferred,
		FlowObserverRenamed,
		FlowVariableIndependentSelectionChanged,
		FlowVariableIndependentValuesChanged,
		FlowVariableIndependentValuesChangedSubjectLevel,
		FlowMeasurementBoundsChanged,
		FlowMeasurementStatusChanged
	}
}
