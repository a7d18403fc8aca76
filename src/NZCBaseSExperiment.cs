/*
 * Holds the experiment in memory. Load builds it from an XML file, reading variables first and
 * then flow trials with their subjects and measurements. The other methods change the trial list
 * or the active trial and then announce each change through NZCBaseSEventService. The active trial
 * is a reference into FlowTrials, and RemoveFlowTrials clears it when that trial is removed.
 * Last-used media folders are kept per measurement type for this instance only and are not read
 * from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Melbelor.ZAF.Flow.Service.DataClasses;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses;

namespace Melbelor.ZAF.Base.Service.DataClasses
{
	/// <summary>
	/// The experiment: its variables and its flow trials, one of which can be the active trial
	/// </summary>
	public class NZCBaseSExperiment
	{
		/// <summary>
		/// Holds one entry per measurement type. Setting a type again overwrites its folder, and a
		/// type that was never set reads back as null.
		/// </summary>
		private Dictionary<MeasurementType, string> m_mapLastUsedMediaFolders = new Dictionary<MeasurementType, string>();

		public List<NZCVlstSVariable> Variables { get; } = new List<NZCVlstSVariable>();
		public List<NZCFlwSFlowTrial> FlowTrials { get; } = new List<NZCFlwSFlowTrial>();
		public NZCFlwSFlowTrial ActiveFlowTrial { get; private set; }

		public bool HasActiveFlowTrial
		{
			get { return ActiveFlowTrial != null; }
		}

		/// <summary>
		/// Loads an experiment file; video paths in it are relative to the file's folder
		/// </summary>
		/// <param name="strFilePath">the experiment file</param>
		/// <returns>the loaded experiment</returns>
		public static NZCBaseSExperiment Load(string strFilePath)
		{
			XElement root = XDocument.Load(strFilePath).Root;
			// The root name is checked before anything is read, so a well-formed XML file of
			// another kind fails with InvalidDataException rather than loading as an empty
			// experiment.
			if (root.Name != "Experiment")
			{
				throw new InvalidDataException(string.Format(NZCTxtMessages.FormatNotAnExperimentFile, strFilePath));
			}

			NZCBaseSExperiment experiment = new NZCBaseSExperiment();
			foreach (XElement element in root.Elements("Variable"))
			{
				// The explicit int cast throws when ID is missing or not a number, and Enum.Parse
				// throws on a missing or unknown Type, so one bad Variable element stops the whole
				// load.
				NZCVlstSVariable variable = new NZCVlstSVariable((int)element.Attribute("ID"), (string)element.Attribute("Name"),
					(VariableType)Enum.Parse(typeof(VariableType), (string)element.Attribute("Type")));
				variable.PredefinedValueStrings.AddRange(element.Elements("Value").Select(value => value.Value));
				// A missing attribute gives no types, empty entries are dropped and each name is
				// trimmed, so " Flow ," adds just Flow.
				foreach (string strType in ((string)element.Attribute("MeasurementTypes") ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					variable.MeasurementTypes.Add((MeasurementType)Enum.Parse(typeof(MeasurementType), strType.Trim()));
				}
				experiment.Variables.Add(variable);
			}

			// Video attributes are resolved against the experiment file's own folder, taken from
			// its full path, so a relative path passed to Load still works; an absolute Video path
			// comes back unchanged from Path.Combine.
			string strFolder = Path.GetDirectoryName(Path.GetFullPath(strFilePath));
			foreach (XElement element in root.Elements("FlowTrial"))
			{
				NZCFlwSFlowTrial trial = new NZCFlwSFlowTrial(Path.Combine(strFolder, (string)element.Attribute("Video")));
				trial.Description = (string)element.Attribute("Description") ?? string.Empty;
				foreach (XElement subjectElement in element.Elements("Subject"))
				{
					NZCFlwSFlowSubject subject = new NZCFlwSFlowSubject(trial, (string)subjectElement.Attribute("Name"));
					foreach (XElement valueElement in subjectElement.Elements("VariableValue"))
					{
						// Each call raises the subject-level events, so listeners that are already
						// subscribed hear them during Load.
						subject.SetVariableValue((int)valueElement.Attribute("ID"), valueElement.Value);
					}
					foreach (XElement measurementElement in subjectElement.Elements("Measurement"))
					{
						NZCFlwSFlowMeasurement measurement = new NZCFlwSFlowMeasurement(subject, (string)measurementElement.Attribute("Name"));
						// The frame setters raise the bounds events too, once per setter.
						measurement.StartFrame = (int)measurementElement.Attribute("Start");
						measurement.StopFrame = (int)measurementElement.Attribute("Stop");
						// A missing Status means NextToAcquire; an unknown name makes Enum.Parse
						// throw.
						measurement.AcquisitionStatus = (MeasurementAcquisitionStatus)Enum.Parse(typeof(MeasurementAcquisitionStatus),
							(string)measurementElement.Attribute("Status") ?? MeasurementAcquisitionStatus.NextToAcquire.ToString());
						// A missing FlowActivity becomes NaN, which SetCellDoubleValue shows as
						// the missing value.
						measurement.FlowActivityPercentage = (double?)measurementElement.Attribute("FlowActivity") ?? double.NaN;
						subject.Measurements.Add(measurement);
					}
					trial.Subjects.Add(subject);
				}
				experiment.FlowTrials.Add(trial);
				// Only trials marked Active="true" become active, and the last one read wins. The
				// property is set directly, so no active-trial events are raised here.
				if ((bool?)element.Attribute("Active") == true)
				{
					experiment.ActiveFlowTrial = trial;
				}
			}
			return experiment;
		}

		/// <summary>
		/// Gets the variables of the given type that are selected for the given measurement type
		/// </summary>
		public IEnumerable<NZCVlstSVariable> GetVariablesSelectedForMeasurementType(VariableType variableType, MeasurementType measurementType)
		{
			// The filter runs each time the result is enumerated, so it reflects later changes to
			// Variables.
			return Variables.Where(variable => variable.Type == variableType && variable.MeasurementTypes.Contains(measurementType));
		}

		public string GetLastUsedMediaFolderForMeasurementType(MeasurementType measurementType)
		{
			string strFolder;
			return m_mapLastUsedMediaFolders.TryGetValue(measurementType, out strFolder) ? strFolder : null;
		}

		public void SetMeasurementTypeLastUsedMediaFolder(MeasurementType measurementType, string strFolder)
		{
			m_mapLastUsedMediaFolders[measurementType] = strFolder;
		}

		/// <summary>
		/// Makes the given trial (or none, with null) the active trial
		/// </summary>
		public void SelectActiveFlowTrial(NZCFlwSFlowTrial trial)
		{
			// The old state is taken before the change, so the second event fires only on a switch
			// between none and some. For example, trial A to trial B raises one event, and A to
			// null raises both.
			bool bHadActiveFlowTrial = HasActiveFlowTrial;
			ActiveFlowTrial = trial;
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.ExperimentActiveTrialChanged);
			if (bHadActiveFlowTrial != HasActiveFlowTrial)
			{
				NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.ExperimentHasActiveTrialChanged);
			}
		}

		/// <summary>
		/// Adds a new trial for the given video file
		/// </summary>
		/// <param name="strVideoFilePath">the video file</param>
		/// <returns>the added trial</returns>
		public NZCFlwSFlowTrial AddFlowTrial(string strVideoFilePath)
		{
			NZCFlwSFlowTrial trial = new NZCFlwSFlowTrial(strVideoFilePath);
			FlowTrials.Add(trial);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.VideoTrialAdded);
			return trial;
		}

		/// <summary>
		/// Removes the given trials; when the active trial is among them, no trial stays active
		/// </summary>
		public void RemoveFlowTrials(List<NZCFlwSFlowTrial> lstTrials)
		{
			// Each trial is tested with lstTrials.Contains, so items that are not in the
			// experiment are ignored.
			FlowTrials.RemoveAll(lstTrials.Contains);
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowTrialsRemoved);
			// This is checked after the removal. If the active trial went,
			// SelectActiveFlowTrial(null) raises both active-trial events before
			// ExperimentChanged.
			if (HasActiveFlowTrial && !FlowTrials.Contains(ActiveFlowTrial))
			{
				SelectActiveFlowTrial(null);
			}
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.ExperimentChanged);
		}
	}
}
