/*
 * Drives the real main window over the example experiment and checks its grids and the experiment
 * after simulated user actions. Each test gets a freshly loaded experiment and a newly shown form,
 * and TearDown disposes the form, so no state carries over. Clicks, cell clicks and context-menu
 * opening are raised by calling the controls' protected methods through reflection. Modal dialogs
 * are answered by AnswerDialog, whose timer must be running before the action that opens the
 * dialog, because the dialog's modal loop blocks the test until it closes. The tests depend on the
 * example data: two trials, the first active with two subjects whose measurements fill three rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Flow.Service.DataClasses;
using Melbelor.ZAF.Flow.UI;
using NUnit.Framework;

namespace Melbelor.ZAF.Flow.Tests
{
	/// <summary>
	/// The grids' jobs, through the main window over the example experiment
	/// </summary>
	public class NZCFlwUIMainFormTests
	{
		/// <summary>
		/// Four levels above the test output directory; the data class tests read their video from
		/// here too.
		/// </summary>
		public static readonly string ExampleFolder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..", "..", "example"));

		private NZCBaseSExperiment m_experiment;
		private NZCFlwUIMainForm m_form;
		private DataGridView m_gridTrials;
		private DataGridView m_gridMeasurements;

		[SetUp]
		public void SetUp()
		{
			// The expected texts such as "30.00" and "00:00:06.000" use a dot as decimal
			// separator, which the invariant culture fixes.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			m_experiment = NZCBaseSExperiment.Load(Path.Combine(ExampleFolder, "experiment.xml"));
			m_form = new NZCFlwUIMainForm(m_experiment);
			m_form.Show();
			// Find expects exactly one control of each name anywhere in the form.
			m_gridTrials = (DataGridView)Find("TrialsGrid");
			m_gridMeasurements = (DataGridView)Find("MeasurementsGrid");
		}

		[TearDown]
		public void TearDown()
		{
			m_form.Dispose();
		}

		[Test]
		public void TrialsGridListsTheTrialsAndMarksTheActiveOne()
		{
			Assert.AreEqual(2, m_gridTrials.Rows.Count);
			DataGridViewCellCollection cells = m_gridTrials.Rows[0].Cells;
			// The first trial is the active one: checked, two subjects, treatments of both listed,
			// partially acquired, 25 frames per second.
			Assert.AreEqual(new object[] { true, "fish1.avi", "2", "Control, Drug", "Partially acquired", "30.00", "25.00", "first plate" },
				new object[] { cells["SelectionColumn"].Value, cells["VideoFileColumn"].Value, cells["SubjectsColumn"].Value, cells["TreatmentColumn"].Value,
					cells["StatusColumn"].Value, cells["DurationColumn"].Value, cells["FrameRateColumn"].Value, cells["DescriptionColumn"].Value });
			cells = m_gridTrials.Rows[1].Cells;
			// The second trial shows "-" for status, duration and frame rate.
			Assert.AreEqual(new object[] { false, "fish2.avi", "-", "-", "-" },
				new object[] { cells["SelectionColumn"].Value, cells["VideoFileColumn"].Value, cells["StatusColumn"].Value, cells["DurationColumn"].Value, cells["FrameRateColumn"].Value });
		}

		[Test]
		public void CheckCellClickMakesTheTrialActiveAndShowsItsSubjects()
		{
			// Three rows: two measurements of the first subject, then one of the second.
			Assert.AreEqual(3, m_gridMeasurements.Rows.Count);
			// Stands in for a click on the check box of the second trial's row.
			RaiseCellEvent(m_gridTrials, "OnCellContentClick", "SelectionColumn", 1);

			Assert.AreSame(m_experiment.FlowTrials[1], m_experiment.ActiveFlowTrial);
			Assert.AreEqual(true, m_gridTrials.Rows[1].Cells["SelectionColumn"].Value);
			Assert.AreEqual(false, m_gridTrials.Rows[0].Cells["SelectionColumn"].Value);
			// The measurements grid now lists only the second trial's single subject, and an unset
			// start shows "-".
			Assert.AreEqual(new[] { "Fish 3" }, m_gridMeasurements.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["SubjectColumn"].Value).ToArray());
			Assert.AreEqual("-", m_gridMeasurements.Rows[0].Cells["StartColumn"].Value);
		}

		[Test]
		public void AcquisitionBlocksTrialChangesAndRemoval()
		{
			((Button)Find("StartAcquisitionButton")).PerformClick();
			Assert.IsTrue(m_form.IsAcquisitionStarted);
			SelectTrialRow(1);
			RaiseCellEvent(m_gridTrials, "OnCellContentClick", "SelectionColumn", 1);

			// While acquiring, the check click does not change the active trial.
			Assert.AreSame(m_experiment.FlowTrials[0], m_experiment.ActiveFlowTrial);
			Assert.IsFalse(Find("RemoveVideosButton").Enabled);
			Assert.IsFalse(Find("AddVideosButton").Enabled);

			((Button)Find("StartAcquisitionButton")).PerformClick();
			Assert.IsFalse(m_form.IsAcquisitionStarted);
			Assert.IsTrue(Find("AddVideosButton").Enabled);
		}

		[Test]
		public void StartAndStopCellsSetTheBoundsFromTheCurrentFrame()
		{
			// The measurement in the first row of the measurements grid.
			NZCFlwSFlowMeasurement measurement = m_experiment.ActiveFlowTrial.Subjects[0].Measurements[0];
			((NumericUpDown)Find("CurrentFrameUpDown")).Value = 150;
			RaiseCellEvent(m_gridMeasurements, "OnCellClick", "StartColumn", 0);
			((NumericUpDown)Find("CurrentFrameUpDown")).Value = 500;
			RaiseCellEvent(m_gridMeasurements, "OnCellClick", "StopColumn", 0);

			Assert.AreEqual(new[] { 150, 500 }, new[] { measurement.StartFrame, measurement.StopFrame });
			DataGridViewCellCollection cells = m_gridMeasurements.Rows[0].Cells;
			// At 25 frames per second frame 150 is 6 s, frame 500 is 20 s, and the duration is 20
			// − 6 = 14 s.
			Assert.AreEqual(new[] { "00:00:06.000", "00:00:20.000", "00:00:14.000" },
				new[] { cells["StartColumn"].Value, cells["StopColumn"].Value, cells["DurationColumn"].Value });

			// A start at or after the stop is refused with a warning
			((NumericUpDown)Find("CurrentFrameUpDown")).Value = 500;
			// "OK" dismisses the warning box the refused click opens.
			using (AnswerDialog("OK"))
			{
				RaiseCellEvent(m_gridMeasurements, "OnCellClick", "StartColumn", 0);
			}
			Assert.AreEqual(150, measurement.StartFrame);
		}

		[Test]
		public void TypedDescriptionIsKept()
		{
			// Writes straight into the cell as typed text would; the test then expects the text in
			// the trial and still in the grid after another action on the form.
			m_gridTrials.Rows[1].Cells["DescriptionColumn"].Value = "second plate";
			((Button)Find("StartAcquisitionButton")).PerformClick();

			Assert.AreEqual("second plate", m_experiment.FlowTrials[1].Description);
			Assert.AreEqual("second plate", m_gridTrials.Rows[1].Cells["DescriptionColumn"].Value);
		}

		[Test]
		public void AddVideosAddsTrialsAndMakesTheFirstActive()
		{
			string strVideo = Path.Combine(ExampleFolder, "fish1.avi");
			// Types the path into the open-file dialog's editable combo box and presses "Open";
			// adding a file already in the list still gives a third trial.
			using (AnswerDialog("Open", strVideo))
			{
				((Button)Find("AddVideosButton")).PerformClick();
			}

			Assert.AreEqual(3, m_gridTrials.Rows.Count);
			Assert.AreSame(m_experiment.FlowTrials[2], m_experiment.ActiveFlowTrial);
			Assert.AreEqual(true, m_gridTrials.Rows[2].Cells["SelectionColumn"].Value);
			// The new trial has no subjects, so the measurements grid is empty.
			Assert.AreEqual(0, m_gridMeasurements.Rows.Count);
		}

		[Test]
		public void RemoveVideosRemovesTheSelectedTrialsWhenConfirmed()
		{
			SelectTrialRow(0);
			// Answering "No" leaves both trials.
			using (AnswerDialog("No"))
			{
				((Button)Find("RemoveVideosButton")).PerformClick();
			}
			Assert.AreEqual(2, m_experiment.FlowTrials.Count);

			// The row is selected again before the second attempt.
			SelectTrialRow(0);
			using (AnswerDialog("Yes"))
			{
				((Button)Find("RemoveVideosButton")).PerformClick();
			}
			// Removing the active trial leaves no active trial and empties the measurements grid.
			Assert.AreEqual(new[] { "fish2.avi" }, m_gridTrials.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["VideoFileColumn"].Value).ToArray());
			Assert.IsFalse(m_experiment.HasActiveFlowTrial);
			Assert.AreEqual(0, m_gridMeasurements.Rows.Count);
		}

		[Test]
		public void SelectedRowsFillTheSelection()
		{
			m_gridMeasurements.ClearSelection();
			// Rows 0 and 2 belong to different subjects, so two measurements and two subjects are
			// selected; row 1's measurement is not.
			m_gridMeasurements.Rows[0].Selected = true;
			m_gridMeasurements.Rows[2].Selected = true;

			List<NZCFlwSFlowSubject> subjects = m_experiment.ActiveFlowTrial.Subjects;
			Assert.AreEqual(new[] { 2, 2 }, new[] { m_form.m_selection.SelectedMeasurementsCount, m_form.m_selection.SelectedSubjectsCount });
			Assert.IsTrue(m_form.m_selection.IsMeasurementSelected(subjects[1].Measurements[0]));
			Assert.IsFalse(m_form.m_selection.IsMeasurementSelected(subjects[0].Measurements[1]));
		}

		[Test]
		public void ValuePickedInTheDropDownIsStoredAndShownInTheTrialsGrid()
		{
			NZCFlwSFlowSubject subject = m_experiment.ActiveFlowTrial.Subjects[1];
			// Row 2 is the second subject's row, and its drop-down edits that subject's variable
			// 1.
			PickDropDownValue(2, "Control");
			Assert.AreEqual("Control", subject.GetVariableValue(1));
			// Both subjects now hold "Control", so the trial's treatments collapse from "Control,
			// Drug" to "Control".
			Assert.AreEqual("Control", m_gridTrials.Rows[0].Cells["TreatmentColumn"].Value);

			// The "<undefined>" entry clears the value rather than storing that text.
			PickDropDownValue(2, "<undefined>");
			Assert.IsNull(subject.GetVariableValue(1));
		}

		[Test]
		public void DeletingASelectedMeasurementRefillsTheGrid()
		{
			m_gridMeasurements.ClearSelection();
			m_gridMeasurements.Rows[1].Selected = true;
			// true skips the confirmation dialog, so no AnswerDialog is needed.
			m_form.m_selection.DeleteSelectedMeasurements(true);

			// Row 1, the first subject's second measurement, is gone, leaving the two "Heart"
			// rows, and the selection is emptied.
			Assert.AreEqual(new[] { "Heart", "Heart" }, m_gridMeasurements.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["MeasurementColumn"].Value).ToArray());
			Assert.AreEqual(1, m_experiment.ActiveFlowTrial.Subjects[0].Measurements.Count);
			Assert.AreEqual(0, m_form.m_selection.SelectedMeasurementsCount);
		}

		[Test]
		public void ContextMenuOpensOnlyOnASelection()
		{
			m_gridMeasurements.ClearSelection();
			// With no row selected the opening is cancelled.
			Assert.IsTrue(OpenContextMenu());

			m_gridMeasurements.Rows[0].Selected = true;
			Assert.IsFalse(OpenContextMenu());
			// With a selection the menu opens and its first two items name the delete jobs.
			Assert.AreEqual(new[] { "Delete measurement", "Delete subject" }, m_gridMeasurements.ContextMenuStrip.Items.Cast<ToolStripItem>().Take(2).Select(item => item.Text).ToArray());
		}

		/// <summary>
		/// Selects a trial's row as a click on its file name does
		/// </summary>
		private void SelectTrialRow(int iRowIndex)
		{
			m_gridTrials.CurrentCell = m_gridTrials.Rows[iRowIndex].Cells["VideoFileColumn"];
		}

		/// <summary>
		/// Picks a value in a subject's drop-down. Mono's grid never marks the cell dirty, so this then does what
		/// .NET's NotifyCurrentCellDirty(true) does when the drop-down's selection changes.
		/// </summary>
		private void PickDropDownValue(int iRowIndex, string strValue)
		{
			// Mono rebinds the grid, ending the edit and moving the current cell, when a drop-down cell first makes it create its binding context
			Assert.IsNotNull(m_gridMeasurements.BindingContext);
			m_gridMeasurements.CurrentCell = m_gridMeasurements.Rows[iRowIndex].Cells["TreatmentColumn"];
			// Opens the cell's editor so the grid's EditingControl is the drop-down's combo box.
			m_gridMeasurements.BeginEdit(false);
			((ComboBox)m_gridMeasurements.EditingControl).SelectedItem = strValue;
			// A private field of the grid implementation; GetField returns null where the field
			// has another name, and SetValue then throws.
			typeof(DataGridView).GetField("isCurrentCellDirty", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_gridMeasurements, true);
			// Gives handlers of the grid's CurrentCellDirtyStateChanged the same notice a real
			// pick would.
			typeof(DataGridView).GetMethod("OnCurrentCellDirtyStateChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_gridMeasurements, new object[] { EventArgs.Empty });
		}

		private Control Find(string strName)
		{
			// Single throws when the name matches no control or more than one.
			return m_form.Controls.Find(strName, true).Single();
		}

		/// <summary>
		/// Opens the grid's context menu as a right click would; returns whether the opening was cancelled
		/// </summary>
		private bool OpenContextMenu()
		{
			CancelEventArgs e = new CancelEventArgs();
			// Handlers of the menu's Opening event get the arguments and may set Cancel.
			typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_gridMeasurements.ContextMenuStrip, new object[] { e });
			return e.Cancel;
		}

		private static void RaiseCellEvent(DataGridView grid, string strMethod, string strColumnName, int iRowIndex)
		{
			// The parameter type list picks the overload that takes DataGridViewCellEventArgs; the
			// column is looked up by name.
			typeof(DataGridView).GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DataGridViewCellEventArgs) }, null)
				.Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns[strColumnName].Index, iRowIndex) });
		}

		/// <summary>
		/// Answers the next modal dialog with the given button, typing the file name first where one is given; a dialog still open after that is closed
		/// </summary>
		private static IDisposable AnswerDialog(string strButtonText, string strFileName = null)
		{
			bool bAnswered = false;
			// A Windows Forms timer ticks on the UI thread, so it keeps ticking inside a modal
			// dialog's message loop while the test waits on the dialog.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				// Only a modal form counts, so the main form is passed over and ticks before the
				// dialog appears do nothing.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
				if (dialog == null)
				{
					return;
				}
				if (bAnswered)
				{
					// Any modal dialog after the first answered one is closed, so an unexpected
					// second dialog cannot block the test.
					dialog.Close();
					return;
				}
				bAnswered = true;
				// Only the dialog's direct child controls are searched.
				List<Control> lstControls = dialog.Controls.Cast<Control>().ToList();
				if (strFileName != null)
				{
					lstControls.OfType<ComboBox>().First(comboBox => comboBox.DropDownStyle == ComboBoxStyle.DropDown).Text = strFileName;
				}
				lstControls.OfType<Button>().First(button => button.Text == strButtonText).PerformClick();
			};
			timer.Start();
			// Disposing the timer at the end of the using block stops further ticks.
			return timer;
		}
	}
}
