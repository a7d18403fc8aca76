using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Flow.Service.DataClasses;
using Melbelor.ZAF.Flow.UI;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses;
using Melbelor.ZAF.VariableList.UI;

namespace Melbelor.ZAF.Flow.UI
{
	/// <summary>
	/// Grid controller that shows the subjects and their flow measurements
	/// </summary>
	class NZCFlwUIGridControllerMeasurements : NZCBaseUIGridControllerBase
	{
		private const string m_strSubjectColumnName = "SubjectColumn";
		private const string m_strMeasurementColumnName = "MeasurementColumn";
		private const string m_strStartColumnName = "StartColumn";
		private const string m_strStopColumnName = "StopColumn";
		private const string m_strDurationColumnName = "DurationColumn";
		private const string m_strStatusColumnName = "StatusColumn";
		private const string m_strFlowActivityColumnName = "FlowActivityColumn";
		private List<string> m_lstIVColumnNames = new List<string>();

		/// Maps row indices to the corresponding subject
		private Dictionary<int, NZCFlwSFlowSubject> m_mapRowIndexToSubject;
		private Dictionary<NZCFlwSFlowMeasurement, int> m_mapMeasurementToRowIndex;

		private NZIBaseUISubjectAndMeasurementSelectionInterface m_subjectAndMeasurementSelectionInterface;
		private bool m_bIgnoreSelectionChange;

		private ContextMenuStrip m_contextMenu;
		private ToolStripMenuItem m_contextMenuItemDeleteMeasurements;
		private ToolStripMenuItem m_contextMenuItemDeleteSubjects;
		private ToolStripMenuItem m_contextMenuItemEditVariableValues;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="dataGridView">the grid to control</param>
		/// <param name="mainInterface">the main interface, needed for the current experiment</param>
		/// <param name="subjectAndMeasurementSelectionInterface">the selection interface, needed to update the selection</param>
		public NZCFlwUIGridControllerMeasurements(DataGridView dataGridView, NZIBaseUIMainInterface mainInterface, 
			NZIBaseUISubjectAndMeasurementSelectionInterface subjectAndMeasurementSelectionInterface)
			: base(dataGridView, mainInterface)
		{
			// Save the selection interface in a local property variable
			m_subjectAndMeasurementSelectionInterface = subjectAndMeasurementSelectionInterface;

			m_mapRowIndexToSubject = new Dictionary<int, NZCFlwSFlowSubject>();
			m_mapMeasurementToRowIndex = new Dictionary<NZCFlwSFlowMeasurement, int>();

			// Always attach the CellClick event handler, otherwise mouse clicks on start/stop buttons won't be handled
			Grid.CellClick += new DataGridViewCellEventHandler(Grid_CellClick);
			// The CurrentCellDirtyStateChanged is used to commit any changes in value immediately
			Grid.CurrentCellDirtyStateChanged += new EventHandler(Grid_CurrentCellDirtyStateChanged);

			Grid.SelectionChanged += new EventHandler(Grid_SelectionChanged);
			Grid.KeyDown += new KeyEventHandler(Grid_KeyDown);

			// Set up context menu
			m_contextMenu = new ContextMenuStrip();
			Grid.ContextMenuStrip = m_contextMenu;

			m_contextMenuItemDeleteMeasurements = new ToolStripMenuItem();
			m_contextMenuItemDeleteMeasurements.Click += new EventHandler(m_contextMenuItemDeleteMeasurements_Click);

			m_contextMenuItemDeleteSubjects = new ToolStripMenuItem();
			m_contextMenuItemDeleteSubjects.Click += new EventHandler(m_contextMenuItemDeleteSubjects_Click);

			m_contextMenuItemEditVariableValues = new ToolStripMenuItem();
			m_contextMenuItemEditVariableValues.Text = NZCTxtStrings.ContextMenuEditVariableValues;
			m_contextMenuItemEditVariableValues.Click += new EventHandler(m_contextMenuItemEditVariableValues_Click);

			m_contextMenu.Items.Add(m_contextMenuItemDeleteMeasurements);
			m_contextMenu.Items.Add(m_contextMenuItemDeleteSubjects);
			m_contextMenu.Items.Add(m_contextMenuItemEditVariableValues);
			m_contextMenu.Opening += new CancelEventHandler(m_contextMenu_Opening);

			FillGrid();
		}

		protected override void CreateColumns()
		{
			AddTextBoxColumn(NZCTxtStrings.Subject, m_strSubjectColumnName, true, false);

			// Add columns for all variables that are selected for the measurements
			foreach (NZCVlstSVariable variable in Experiment.GetVariablesSelectedForMeasurementType(VariableType.IndependentVariable, MeasurementType.Flow))
			{
				// The column name is built from the variable name, so two selected variables with
				// the same name would produce clashing column names.
				string strVariableColumnName = variable.Name + "Column";
				m_lstIVColumnNames.Add(strVariableColumnName);

				List<string> lstPossibleVariableValues = new List<string>(variable.PredefinedValueStrings);
				// The undefined entry is offered next to the predefined values. Choosing it
				// deletes the value instead of storing the text.
				lstPossibleVariableValues.Add(NZCTxtStrings.ValueUndefined);

				DataGridViewComboBoxColumn columnVariable = AddComboBoxColumn(variable.Name, strVariableColumnName, lstPossibleVariableValues.AsReadOnly());
				// The variable is stored in the column Tag so that cell handlers can get its ID
				// back from the column.
				columnVariable.Tag = variable;
				columnVariable.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
				// To make sure that the user does not need to click twice to be able to edit the values
				columnVariable.DisplayStyleForCurrentCellOnly = true;
			}

			AddTextBoxColumn(NZCTxtStrings.Measurement, m_strMeasurementColumnName, true, false);
			AddButtonColumn(NZCTxtStrings.Start, m_strStartColumnName);
			AddButtonColumn(NZCTxtStrings.Stop, m_strStopColumnName);
			AddTextBoxColumn(NZCTxtStrings.Duration, m_strDurationColumnName, true, false);
			AddTextBoxColumn(NZCTxtStrings.Status, m_strStatusColumnName, true, false);
			AddTextBoxColumn(NZCTxtStrings.FlowActivityPercentage, m_strFlowActivityColumnName, true, false);
		}

		/// <summary>
		/// Fills the grid
		/// </summary>
		protected override void FillGrid()
		{
			// The flag makes Grid_CurrentCellDirtyStateChanged ignore the cell changes that come
			// from clearing and refilling rows, so they are not written back as user edits.
			IsFillingGrid = true;

			// Both maps hold row indices, and those become stale as soon as the rows are cleared,
			// so they must be emptied together with the rows.
			m_mapRowIndexToSubject.Clear();
			m_mapMeasurementToRowIndex.Clear();
			Grid.Rows.Clear();

			if (Experiment.HasActiveFlowTrial)
			{
				foreach (NZCFlwSFlowSubject subject in Experiment.ActiveFlowTrial.Subjects)
				{
					AddSubjectToGrid(subject);
				}
			}

			// Clearing the selection after a refill leaves no row selected. This may raise
			// SelectionChanged, which resets the selection interface.
			Grid.ClearSelection();

			IsFillingGrid = false;
		}

		/// <summary>
		/// Processes application events
		/// </summary>
		/// <param name="e">an application event</param>
		/// <param name="hint">optional extra information about the event</param>
		protected override void OnApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
		{
			// Application events can arrive on a non-UI thread. Invoke blocks the caller until the
			// grid thread has handled the event.
			if (Grid.InvokeRequired)
			{
				// Let the grid's UI thread handle the event
				ApplicationEventHandler eventHandler = new ApplicationEventHandler(HandleApplicationEvent);
				Grid.Invoke(eventHandler, new object[] { e, hint });
			}
			else
			{
				// Inside this grid's UI thread, so handle the event now
				HandleApplicationEvent(e, hint);
			}
		}

		private void HandleApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
		{
			switch (e)
			{
				case ApplicationEvent.ExperimentActiveTrialChanged:
				case ApplicationEvent.FlowObserverAdded:
				case ApplicationEvent.FlowObserverRemoved:
				case ApplicationEvent.FlowObserverTransferred:
				case ApplicationEvent.FlowObserverRenamed:
				case ApplicationEvent.FlowVariableIndependentSelectionChanged:
				case ApplicationEvent.FlowVariableIndependentValuesChanged:
					// Refill the entire thing. The amount of events fired by the flow.Service is very high
					// and we do not want to optimize the double code for all separate events fired
					FillGrid();
					break;

				case ApplicationEvent.FlowVariableIndependentValuesChangedSubjectLevel:
					// Only the subject columns
					UpdateSubjectIndependentVariableValuesInGrid();
					break;

				case ApplicationEvent.FlowMeasurementBoundsChanged:
					NZCBaseSEventHint<NZCBaseSMeasurementBase> measurementHint = hint as NZCBaseSEventHint<NZCBaseSMeasurementBase>;
					// The hint is checked before use because measurementHint would be null for any
					// other hint type. The cast on the next line throws if Data is not a flow
					// measurement.
					if (measurementHint == null)
					{
						throw new ArgumentException("Invalid hint");
					}
					NZCFlwSFlowMeasurement measurement = (NZCFlwSFlowMeasurement)measurementHint.Data;
					// A measurement with no row in this grid, for example one from another trial,
					// is ignored.
					if (m_mapMeasurementToRowIndex.ContainsKey(measurement))
					{
						UpdateMeasurementValuesInGrid(measurement);
					}
					break;

				case ApplicationEvent.FlowMeasurementStatusChanged:
					// While Grid_SelectionChanged is pushing selection to the interface, status
					// events it causes must not copy selection back into the grid in the middle of
					// the update.
					if (!m_bIgnoreSelectionChange)
					{
						OnMeasurementSelectionChanged();
					}
					break;

				default:
					// Nothing to do
					break;
			}
		}

		/// <summary>
		/// Adds a subject to the grid
		/// </summary>
		/// <param name="subject">the subject to add</param>
		private void AddSubjectToGrid(NZCFlwSFlowSubject subject)
		{
			// Set up the row with the subject's name and measurement values
			int iRowIndex = Grid.Rows.Add();
			// Only the subject's first row is keyed here, so rows for a second or later
			// measurement are not in this map and never take part in subject-level selection or
			// variable editing.
			m_mapRowIndexToSubject.Add(iRowIndex, subject);
			Grid.Rows[iRowIndex].Cells[m_strSubjectColumnName].Value = subject.Name;

			foreach (string sIVColumnName in m_lstIVColumnNames)
			{
				NZCVlstSVariable variable = (NZCVlstSVariable)Grid.Columns[sIVColumnName].Tag;
				Grid.Rows[iRowIndex].Cells[sIVColumnName].Value = subject.GetVariableValue(variable.ID);
			}

			// Create new rows for all measurements coupled to this subject
			for (int iMeasurementIndex = 0; iMeasurementIndex < subject.Measurements.Count; iMeasurementIndex++)
			{
				NZCFlwSFlowMeasurement measurement = subject.Measurements[iMeasurementIndex];

				// For now, only use one subject for each measurement
				if (iMeasurementIndex > 0)
				{
					// Add a new row and make the subject columns read-only for new measurements
					iRowIndex = Grid.Rows.Add();

					// Set up the subject columns
					foreach (string sIVColumnName in m_lstIVColumnNames)
					{
						// Rows after the first are not in the subject map, so their variable cells
						// must be read-only. Otherwise an edit there would be dropped by the
						// dirty-state handler without any effect.
						DataGridViewCell cellSubject = Grid.Rows[iRowIndex].Cells[sIVColumnName];
						cellSubject.ReadOnly = true;
						cellSubject.Style.BackColor = BackgroundColorReadOnlyCells;
					}
				}

				// Each measurement gets exactly one row: the first measurement shares the
				// subject's row and each later one gets its own row. Dictionary.Add throws if the
				// same measurement object shows up twice.
				m_mapMeasurementToRowIndex.Add(measurement, iRowIndex);

				// Fill in the measurement values
				UpdateMeasurementValuesInGrid(measurement);
			}
		}

		/// <summary>
		/// (Re)set the values in grid for the subject-level independent variables
		/// </summary>
		private void UpdateSubjectIndependentVariableValuesInGrid()
		{
			foreach (KeyValuePair<int, NZCFlwSFlowSubject> rowIndexToSubject in m_mapRowIndexToSubject)
			{
				int iRowIndex = rowIndexToSubject.Key;
				NZCFlwSFlowSubject subject = rowIndexToSubject.Value;

				foreach (string sSubjectIVColumnName in m_lstIVColumnNames)
				{
                    NZCVlstSVariable variable = (NZCVlstSVariable)Grid.Columns[sSubjectIVColumnName].Tag;
                    Grid.Rows[iRowIndex].Cells[sSubjectIVColumnName].Value = subject.GetVariableValue(variable.ID);
                }
			}
		}

		/// <summary>
		/// (Re)set the values of the measurement columns to match the given measurement
		/// </summary>
		/// <param name="measurement">the measurement to fill in</param>
		private void UpdateMeasurementValuesInGrid(NZCFlwSFlowMeasurement measurement)
		{
			// This throws KeyNotFoundException for a measurement that has no row. Callers outside
			// AddSubjectToGrid must check the map first, as the bounds-changed handler does.
			int iRowIndex = m_mapMeasurementToRowIndex[measurement];
			// Keep a reference in the row's tag
			Grid.Rows[iRowIndex].Tag = measurement;

			Grid.Rows[iRowIndex].Cells[m_strMeasurementColumnName].Value = measurement.Name;
			// The frame-to-time conversion reads ActiveFlowTrial directly. FillGrid only adds rows
			// while HasActiveFlowTrial is true, so this path assumes an active trial exists.
			Grid.Rows[iRowIndex].Cells[m_strStartColumnName].Value = NZCBaseUIUtils.ConvertFrameNumberToTimeStampString(measurement.StartFrame, Experiment.ActiveFlowTrial.VideoFrameRate);
			Grid.Rows[iRowIndex].Cells[m_strStopColumnName].Value = NZCBaseUIUtils.ConvertFrameNumberToTimeStampString(measurement.StopFrame, Experiment.ActiveFlowTrial.VideoFrameRate);
			// The duration is the frame difference run through the same formatter as start and
			// stop. For example, start 100 and stop 350 give 250 frames, shown as the time span
			// for 250 frames at the trial's frame rate.
			Grid.Rows[iRowIndex].Cells[m_strDurationColumnName].Value = NZCBaseUIUtils.ConvertFrameNumberToTimeStampString(measurement.StopFrame - measurement.StartFrame, Experiment.ActiveFlowTrial.VideoFrameRate);

			SetAcquisitionStatusValue(iRowIndex, measurement);

			// The activity percentage is shown only once the measurement is acquired. Any other
			// status shows the missing-value text instead of a number.
			if (measurement.AcquisitionStatus == MeasurementAcquisitionStatus.Acquired)
			{
				SetCellDoubleValue(Grid.Rows[iRowIndex].Cells[m_strFlowActivityColumnName], measurement.FlowActivityPercentage);
			}
			else
			{
				Grid.Rows[iRowIndex].Cells[m_strFlowActivityColumnName].Value = NZCTxtStrings.MissingValue;
			}
		}

		/// <summary>
		/// Sets the acquisition status value in the given row.
		/// </summary>
		/// <param name="iRowIndex">the row to fill</param>
		/// <param name="measurement">the measurement</param>
		private void SetAcquisitionStatusValue(int iRowIndex, NZCFlwSFlowMeasurement measurement)
		{
			DataGridViewCell cellStatus = Grid.Rows[iRowIndex].Cells[m_strStatusColumnName];
			// Any status not listed here leaves the cell's previous text and back color unchanged.
			switch (measurement.AcquisitionStatus)
			{
				case MeasurementAcquisitionStatus.NextToAcquire:
					cellStatus.Value = NZCTxtStrings.AcquisitionStatusNextAcquire;
					cellStatus.Style.BackColor = NZCBaseUIColors.AcquisitionStatusNotAcquired;
					break;

				case MeasurementAcquisitionStatus.Acquired:
					cellStatus.Value = NZCTxtStrings.AcquisitionStatusAcquired;
					cellStatus.Style.BackColor = NZCBaseUIColors.AcquisitionStatusAcquired;
					break;

				case MeasurementAcquisitionStatus.VideoErrorMissingFrames:
					cellStatus.Value = NZCTxtStrings.AcquisitionStatusVideoErrorMissingFrames;
					cellStatus.Style.BackColor = NZCBaseUIColors.VideoError;
					break;
			}
		}

		private void OnMeasurementSelectionChanged()
		{
			// Note: setting Selected=true triggers SelectionChanged event. Make sure SelectionChanged event gets handled quickly (or set a flag)
			m_bIgnoreSelectionChange = true;

			foreach (DataGridViewRow row in Grid.Rows)
			{
				// Rows without a Tag have no measurement to match, so their selection state is
				// left as it is.
				if (row.Tag != null)
				{
					NZCBaseSMeasurementBase measurement = (NZCBaseSMeasurementBase)row.Tag;
					row.Selected = m_subjectAndMeasurementSelectionInterface.IsMeasurementSelected(measurement);
				}
			}

			m_bIgnoreSelectionChange = false;
		}

		/// <summary>
		/// Cell Click event handler; handles start and stop
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the clicked cell</param>
		private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Is this a ButtonCell in the grid?
			if (e.RowIndex >= 0)
			{
				// This runs for every column of a data row, including header-only subject rows
				// whose Tag is null. The null check below keeps those clicks from doing anything.
				if (e.ColumnIndex == Grid.Columns[m_strStartColumnName].Index)
				{
					// Start was clicked
					NZCFlwSFlowMeasurement measurement = (NZCFlwSFlowMeasurement)Grid.Rows[e.RowIndex].Tag;
					if (measurement != null)
					{
						// Check if the start frame would be after the stop frame
						if (VideoFileSource.CurrentFrame >= measurement.StopFrame)
						{
							// Show message that the start is after the stop
							MessageBox.Show(NZCTxtMessages.MeasurementStartAfterStop, NZCTxtStrings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						else
						{
							// The grid is not updated here. The bounds-changed application event
							// redraws this row.
							measurement.StartFrame = VideoFileSource.CurrentFrame;
							// By handling the corresponding event, the grid gets updated
						}
					}
				}

				if (e.ColumnIndex == Grid.Columns[m_strStopColumnName].Index)
				{
					// Stop was clicked
					NZCFlwSFlowMeasurement measurement = (NZCFlwSFlowMeasurement)Grid.Rows[e.RowIndex].Tag;
					if (measurement != null)
					{
                        // Check if the current frame is not yet later than the start frame
                        if (VideoFileSource.CurrentFrame <= measurement.StartFrame)
						{
							// Show message that the measurement must have at least some duration
							MessageBox.Show(NZCTxtMessages.MeasurementStopBeforeStart, NZCTxtStrings.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						else
						{
							measurement.StopFrame = VideoFileSource.CurrentFrame;
						}
					}
				}
			}
		}

		/// <summary>
		/// CurrentCellDirtyStateChanged event handler; changes the categorical independent variable values
		/// as soon as the selection in the combobox changes.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">not used</param>
		private void Grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (IsFillingGrid)
			{
				return;
			}

			// CurrentCell is read without a null check, so this handler relies on the grid only
			// raising dirty-state changes while a cell is current.
			int iRowIndex = Grid.CurrentCell.RowIndex;
			int iColumnIndex = Grid.CurrentCell.ColumnIndex;
			if (iRowIndex >= 0 &&
				// It's one of the variable value cells
				m_lstIVColumnNames.Contains(Grid.Columns[iColumnIndex].Name) &&
				// Not the entire header
				m_mapRowIndexToSubject.ContainsKey(iRowIndex) &&
				// If it is dirty, we want to save the new value
				Grid.IsCurrentCellDirty)
			{
				NZCFlwSFlowSubject subject = m_mapRowIndexToSubject[iRowIndex];
				NZCVlstSVariable variable = (NZCVlstSVariable)Grid.Columns[iColumnIndex].Tag;
				// Unfortunately, if we are at a new row, we still get a null value as the value, not sure how to prevent this
				if (Grid.CurrentCell.EditedFormattedValue != null)
				{
					string sVariableValue = Grid.CurrentCell.EditedFormattedValue.ToString();
					if (String.Equals(sVariableValue, NZCTxtStrings.ValueUndefined))
					{
						// Delete the value if it's undefined
						m_subjectAndMeasurementSelectionInterface.DeleteVariableValueForSelectedSubjects(variable.ID);
					}
					else
					{
						m_subjectAndMeasurementSelectionInterface.SetVariableValueForSelectedSubjects(variable.ID, sVariableValue);
					}
				}

				// This commits the current cell's value to the data store so that there are no errors when filling the grid
				Grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				// The event handler for the change event will actually deal with changing the SUBJECT's variable value and update the grid
			}
		}

		// Handles changing the selection in the grid
		private void Grid_SelectionChanged(object sender, EventArgs e)
		{
			// See if the event should be ignored
			if (m_bIgnoreSelectionChange)
			{
				return;
			}
			// Turn off selection change until the update is finished to prevent recursive event handling
			m_bIgnoreSelectionChange = true;

			// Selection in the interface is rebuilt from scratch from the rows selected in the
			// grid.
			m_subjectAndMeasurementSelectionInterface.ResetSelection();
			foreach (DataGridViewRow row in Grid.SelectedRows)
			{
				// The measurement is stored in the Tag property
				NZCFlwSFlowMeasurement measurement = (NZCFlwSFlowMeasurement)row.Tag;
				if (measurement != null)
				{
					m_subjectAndMeasurementSelectionInterface.AddMeasurementToSelection(measurement);
				}
				else
				{
					// A row with no measurement Tag stands for the subject alone, so the subject
					// is selected instead.
					if (m_mapRowIndexToSubject.ContainsKey(row.Index))
					{
						m_subjectAndMeasurementSelectionInterface.AddSubjectToSelection(m_mapRowIndexToSubject[row.Index]);
					}
				}
			}

			// The flag is cleared only after every selected row has been passed on. An exception
			// above would leave it set and block later selection syncing.
			m_bIgnoreSelectionChange = false;
		}

		/// <summary>
		/// Handles the delete key
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">the pressed key</param>
		private void Grid_KeyDown(object sender, KeyEventArgs e)
		{
			// Only perform delete if acquisition is not running
			if ((e.KeyData == Keys.Delete) && (MainInterface.IsAcquisitionStarted == false))
			{
				// Delete whatever is selected based on the selection interface
				m_subjectAndMeasurementSelectionInterface.DeleteSelection();
			}
		}

		/// <summary>
		/// Decides whether the context menu is opened or not.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">used to cancel the menu</param>
		private void m_contextMenu_Opening(object sender, CancelEventArgs e)
		{
			// See if anything can be deleted at all
			if ( (m_subjectAndMeasurementSelectionInterface.SelectedMeasurementsCount == 0) &&
				(m_subjectAndMeasurementSelectionInterface.SelectedSubjectsCount == 0) )
			{
				// Canceling the menu when nothing is selected prevents it from opening with no
				// usable items.
				e.Cancel = true;
				return;
			}

			if (m_subjectAndMeasurementSelectionInterface.SelectedMeasurementsCount > 0)
			{
				m_contextMenuItemDeleteMeasurements.Visible = true;
				m_contextMenuItemDeleteMeasurements.Text = m_subjectAndMeasurementSelectionInterface.GetDeleteMeasurementsItemString();
			}
			else
			{
				m_contextMenuItemDeleteMeasurements.Visible = false;
			}

			if (m_subjectAndMeasurementSelectionInterface.SelectedSubjectsCount > 0)
			{
				m_contextMenuItemDeleteSubjects.Visible = true;
				m_contextMenuItemDeleteSubjects.Text = m_subjectAndMeasurementSelectionInterface.GetDeleteSubjectsItemString();
				m_contextMenuItemEditVariableValues.Visible = m_subjectAndMeasurementSelectionInterface.GetShowEditVariableValuesForSelectedSubjects();
			}
			else
			{
				m_contextMenuItemDeleteSubjects.Visible = false;
				m_contextMenuItemEditVariableValues.Visible = false;
			}
		}

		/// <summary>
		/// Deletes the current selected measurements.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">not used</param>
		private void m_contextMenuItemDeleteMeasurements_Click(object sender, EventArgs e)
		{
			// The false argument is passed on as is. What it controls is up to the selection
			// interface.
			m_subjectAndMeasurementSelectionInterface.DeleteSelectedMeasurements(false);
		}

		/// <summary>
		/// Deletes the current selected subjects.
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">not used</param>
		private void m_contextMenuItemDeleteSubjects_Click(object sender, EventArgs e)
		{
			m_subjectAndMeasurementSelectionInterface.DeleteSelectedSubjects();
		}

		/// <summary>
		/// Edits the variable values for the selected subjects
		/// </summary>
		/// <param name="sender">not used</param>
		/// <param name="e">not used</param>
		private void m_contextMenuItemEditVariableValues_Click(object sender, EventArgs e)
		{
			m_subjectAndMeasurementSelectionInterface.EditVariableValuesForSelectedSubjects();
		}
	}
}
