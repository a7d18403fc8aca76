using System.Collections.Generic;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Flow.Service.DataClasses
{
	/// <summary>
	/// A subject of a flow trial, with its variable values and measurements
	/// </summary>
	public class NZCFlwSFlowSubject : NZCBaseSSubjectBase
	{
		private Dictionary<int, string> m_mapVariableValues = new Dictionary<int, string>();

		public NZCFlwSFlowSubject(NZCFlwSFlowTrial trial, string strName)
		{
			Trial = trial;
			Name = strName;
		}

		public NZCFlwSFlowTrial Trial { get; private set; }
		public List<NZCFlwSFlowMeasurement> Measurements { get; } = new List<NZCFlwSFlowMeasurement>();

		/// <summary>
		/// Gets the value of the given variable, or null when it is not set
		/// </summary>
		public string GetVariableValue(int iVariableID)
		{
			string strValue;
			return m_mapVariableValues.TryGetValue(iVariableID, out strValue) ? strValue : null;
		}

		public void SetVariableValue(int iVariableID, string strValue)
		{
			m_mapVariableValues[iVariableID] = strValue;
			RaiseVariableValuesChanged();
		}

		public void DeleteVariableValue(int iVariableID)
		{
			m_mapVariableValues.Remove(iVariableID);
			RaiseVariableValuesChanged();
		}

		/// <summary>
		/// Removes the measurement; it keeps its Subject so that listeners can still find this subject
		/// </summary>
		public void RemoveMeasurement(NZCFlwSFlowMeasurement measurement)
		{
			Measurements.Remove(measurement);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowObserverRemoved);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.MeasurementChanged, new NZCBaseSEventHint<NZCBaseSMeasurementBase>(measurement));
		}

		private void RaiseVariableValuesChanged()
		{
			NZCBaseSEventHint<NZCBaseSSubjectBase> hint = new NZCBaseSEventHint<NZCBaseSSubjectBase>(this);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowVariableIndependentValuesChangedSubjectLevel, hint);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.SubjectChanged, hint);
		}
	}
}
