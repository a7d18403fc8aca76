/*
 * A flow measurement keeps its frame range and its acquisition result. Each change to StartFrame
 * or StopFrame raises FlowMeasurementBoundsChanged and then MeasurementChanged, both carrying this
 * measurement as the hint.
 */
using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Flow.Service.DataClasses
{
	/// <summary>
	/// A flow measurement: a frame range of a subject's video and its acquisition result
	/// </summary>
	public class NZCFlwSFlowMeasurement : NZCBaseSMeasurementBase
	{
		private int m_iStartFrame;
		private int m_iStopFrame;

		public NZCFlwSFlowMeasurement(NZCFlwSFlowSubject subject, string strName)
		{
			Subject = subject;
			Name = strName;
		}

		public NZCFlwSFlowSubject Subject { get; private set; }
		public MeasurementAcquisitionStatus AcquisitionStatus { get; set; }
		/// <summary>
		/// Stays NaN until a value is known; SetCellDoubleValue shows NaN as the missing value.
		/// </summary>
		public double FlowActivityPercentage { get; set; } = double.NaN;

		public int StartFrame
		{
			get { return m_iStartFrame; }
			set
			{
				// Setting the same value still raises both events, and no order between start and
				// stop is checked here.
				m_iStartFrame = value;
				RaiseBoundsChanged();
			}
		}

		public int StopFrame
		{
			get { return m_iStopFrame; }
			set
			{
				m_iStopFrame = value;
				RaiseBoundsChanged();
			}
		}

		private void RaiseBoundsChanged()
		{
			NZCBaseSEventHint<NZCBaseSMeasurementBase> hint = new NZCBaseSEventHint<NZCBaseSMeasurementBase>(this);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowMeasurementBoundsChanged, hint);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.MeasurementChanged, hint);
		}
	}
}
