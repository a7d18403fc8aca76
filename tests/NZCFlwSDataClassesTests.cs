/*
 * Tests the rules of the trial, subject, measurement and experiment classes by building them in
 * memory and reading back what they report. Trial statuses are collected in a list after each
 * change and compared in one assertion, so the order of the steps is the order of the expected
 * values. Events are captured by EventsOf, which listens on the static event service only while
 * one action runs, so each assertion checks both which events a change raises and their order. The
 * trial test reads from the shared example folder, which must hold fish1.avi and must not hold
 * missing.avi.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Flow.Service;
using Melbelor.ZAF.Flow.Service.DataClasses;
using NUnit.Framework;

namespace Melbelor.ZAF.Flow.Tests
{
	/// <summary>
	/// The rules of the experiment, trial, subject and measurement classes that the grids rest on
	/// </summary>
	public class NZCFlwSDataClassesTests
	{
		[Test]
		public void TrialStatusFollowsItsMeasurements()
		{
			// The video has to exist; the last step shows that a trial whose file is missing
			// reports Undefined.
			NZCFlwSFlowTrial trial = new NZCFlwSFlowTrial(Path.Combine(NZCFlwUIMainFormTests.ExampleFolder, "fish1.avi"));
			List<AcquisitionStatus> lstStatuses = new List<AcquisitionStatus> { trial.AcquisitionStatus };
			NZCFlwSFlowSubject subject = new NZCFlwSFlowSubject(trial, "Fish");
			trial.Subjects.Add(subject);
			lstStatuses.Add(trial.AcquisitionStatus);
			NZCFlwSFlowMeasurement first = new NZCFlwSFlowMeasurement(subject, "Heart");
			NZCFlwSFlowMeasurement second = new NZCFlwSFlowMeasurement(subject, "Tail");
			subject.Measurements.AddRange(new[] { first, second });
			lstStatuses.Add(trial.AcquisitionStatus);
			first.AcquisitionStatus = MeasurementAcquisitionStatus.Acquired;
			lstStatuses.Add(trial.AcquisitionStatus);
			second.AcquisitionStatus = MeasurementAcquisitionStatus.Acquired;
			lstStatuses.Add(trial.AcquisitionStatus);
			second.AcquisitionStatus = MeasurementAcquisitionStatus.VideoErrorMissingFrames;
			lstStatuses.Add(trial.AcquisitionStatus);
			lstStatuses.Add(new NZCFlwSFlowTrial(Path.Combine(NZCFlwUIMainFormTests.ExampleFolder, "missing.avi")).AcquisitionStatus);

			// Traced: no subjects and a subject without measurements both give NextDrawAreas, two
			// unacquired measurements give NextAcquire, one of two acquired gives
			// PartiallyAcquired, both give Acquired, and one video error outweighs the other's
			// Acquired.
			Assert.AreEqual(new[] { AcquisitionStatus.NextDrawAreas, AcquisitionStatus.NextDrawAreas, AcquisitionStatus.NextAcquire, AcquisitionStatus.PartiallyAcquired,
				AcquisitionStatus.Acquired, AcquisitionStatus.VideoError, AcquisitionStatus.Undefined }, lstStatuses);
		}

		[Test]
		public void IVValuesStringListsEachSetValueOnce()
		{
			NZCFlwSFlowTrial trial = new NZCFlwSFlowTrial("fish.avi");
			// The null entry leaves one subject with no value for variable 1.
			foreach (string strValue in new[] { "Drug", null, "Control", "Drug" })
			{
				NZCFlwSFlowSubject subject = new NZCFlwSFlowSubject(trial, "Fish");
				if (strValue != null)
				{
					subject.SetVariableValue(1, strValue);
				}
				trial.Subjects.Add(subject);
			}

			// "Drug", unset, "Control", "Drug" gives "Drug, Control": unset values are skipped,
			// the repeat is dropped, order of first appearance is kept. A variable that no subject
			// has set gives an empty string.
			Assert.AreEqual("Drug, Control", trial.GetIVValuesString(1));
			Assert.AreEqual(string.Empty, trial.GetIVValuesString(2));
		}

		[Test]
		public void ChangesRaiseTheEventsThatKeepTheGridsCurrent()
		{
			NZCBaseSExperiment experiment = new NZCBaseSExperiment();
			NZCFlwSFlowTrial trial = null;
			// The trial is assigned inside the lambda because EventsOf takes an Action that
			// returns nothing.
			Assert.AreEqual(new[] { ApplicationEvent.VideoTrialAdded }, EventsOf(() => trial = experiment.AddFlowTrial("fish.avi")));
			Assert.AreEqual(new[] { ApplicationEvent.ExperimentActiveTrialChanged, ApplicationEvent.ExperimentHasActiveTrialChanged },
				EventsOf(() => experiment.SelectActiveFlowTrial(trial)));
			// Selecting the trial that is already active raises only the first event, since
			// whether a trial is active does not change.
			Assert.AreEqual(new[] { ApplicationEvent.ExperimentActiveTrialChanged }, EventsOf(() => experiment.SelectActiveFlowTrial(trial)));

			NZCFlwSFlowSubject subject = new NZCFlwSFlowSubject(trial, "Fish");
			NZCFlwSFlowMeasurement measurement = new NZCFlwSFlowMeasurement(subject, "Heart");
			trial.Subjects.Add(subject);
			subject.Measurements.Add(measurement);
			Assert.AreEqual(new[] { ApplicationEvent.FlowMeasurementBoundsChanged, ApplicationEvent.MeasurementChanged }, EventsOf(() => measurement.StopFrame = 10));
			// The subject never had variable 1 set, yet deleting it still raises both events.
			Assert.AreEqual(new[] { ApplicationEvent.FlowVariableIndependentValuesChangedSubjectLevel, ApplicationEvent.SubjectChanged },
				EventsOf(() => subject.DeleteVariableValue(1)));
			Assert.AreEqual(new[] { ApplicationEvent.FlowObserverRemoved, ApplicationEvent.MeasurementChanged }, EventsOf(() => subject.RemoveMeasurement(measurement)));
			Assert.AreEqual(new[] { ApplicationEvent.FlowObserverRemoved, ApplicationEvent.SubjectChanged }, EventsOf(() => trial.RemoveSubject(subject)));
			// Removing the active trial also clears the active trial, hence the two active-trial
			// events before ExperimentChanged.
			Assert.AreEqual(new[] { ApplicationEvent.FlowTrialsRemoved, ApplicationEvent.ExperimentActiveTrialChanged, ApplicationEvent.ExperimentHasActiveTrialChanged, ApplicationEvent.ExperimentChanged },
				EventsOf(() => experiment.RemoveFlowTrials(new List<NZCFlwSFlowTrial> { trial })));
			Assert.IsNull(experiment.ActiveFlowTrial);
			Assert.IsEmpty(experiment.FlowTrials);
		}

		[Test]
		public void LoadRefusesAFileThatIsNotAnExperiment()
		{
			string strFilePath = Path.GetTempFileName();
			// A well-formed XML file whose content is not an experiment.
			File.WriteAllText(strFilePath, "<Project/>");
			try
			{
				Assert.Throws<InvalidDataException>(() => NZCBaseSExperiment.Load(strFilePath));
			}
			finally
			{
				// Deleted in finally so a failed assertion leaves no temporary file behind.
				File.Delete(strFilePath);
			}
		}

		private static List<ApplicationEvent> EventsOf(Action change)
		{
			List<ApplicationEvent> lstEvents = new List<ApplicationEvent>();
			// The hint is ignored; only the event kind is compared.
			ApplicationEventHandler handler = (e, hint) => lstEvents.Add(e);
			NZCBaseSEventService.ApplicationEventRaised += handler;
			try
			{
				change();
			}
			finally
			{
				// The event is static, so a handler left attached would keep adding events from
				// later tests.
				NZCBaseSEventService.ApplicationEventRaised -= handler;
			}
			return lstEvents;
		}
	}
}
