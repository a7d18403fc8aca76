using System.Collections.Generic;
using System.IO;
using System.Linq;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Flow.Service.DataClasses
{
	/// <summary>
	/// A flow trial: one video and the subjects measured on it
	/// </summary>
	public class NZCFlwSFlowTrial
	{
		public NZCFlwSFlowTrial(string strVideoFilePath)
		{
			VideoFilePath = strVideoFilePath;
			double dFrameRate;
			int iFrameCount;
			NZCBaseSVideoFileSource.ReadVideoProperties(strVideoFilePath, out dFrameRate, out iFrameCount);
			VideoFrameRate = dFrameRate;
			VideoDurationInFrames = iFrameCount;
		}

		public string VideoFilePath { get; private set; }
		/// <summary>NaN when the video could not be read</summary>
		public double VideoFrameRate { get; private set; }
		public int VideoDurationInFrames { get; private set; }
		public string Description { get; set; }
		public List<NZCFlwSFlowSubject> Subjects { get; } = new List<NZCFlwSFlowSubject>();

		public bool MediaFilePresent
		{
			get { return File.Exists(VideoFilePath); }
		}

		public AcquisitionStatus AcquisitionStatus
		{
			get
			{
				if (!MediaFilePresent)
				{
					return AcquisitionStatus.Undefined;
				}
				List<NZCFlwSFlowMeasurement> lstMeasurements = Subjects.SelectMany(subject => subject.Measurements).ToList();
				if (lstMeasurements.Count == 0)
				{
					return AcquisitionStatus.NextDrawAreas;
				}
				if (lstMeasurements.Any(measurement => measurement.AcquisitionStatus == MeasurementAcquisitionStatus.VideoErrorMissingFrames))
				{
					return AcquisitionStatus.VideoError;
				}
				int iAcquiredCount = lstMeasurements.Count(measurement => measurement.AcquisitionStatus == MeasurementAcquisitionStatus.Acquired);
				if (iAcquiredCount == lstMeasurements.Count)
				{
					return AcquisitionStatus.Acquired;
				}
				return iAcquiredCount > 0 ? AcquisitionStatus.PartiallyAcquired : AcquisitionStatus.NextAcquire;
			}
		}

		/// <summary>
		/// Gets the distinct values of the given variable over the subjects, comma-separated
		/// </summary>
		public string GetIVValuesString(int iVariableID)
		{
			return string.Join(", ", Subjects.Select(subject => subject.GetVariableValue(iVariableID)).Where(strValue => strValue != null).Distinct());
		}

		/// <summary>
		/// Removes the subject; it keeps its Trial so that listeners can still find this trial
		/// </summary>
		public void RemoveSubject(NZCFlwSFlowSubject subject)
		{
			Subjects.Remove(subject);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowObserverRemoved);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.SubjectChanged, new NZCBaseSEventHint<NZCBaseSSubjectBase>(subject));
		}
	}
}
