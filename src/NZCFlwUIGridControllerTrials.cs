/*
 * Keeps a Windows Forms grid in step with the experiment's flow trials: one row per trial shows
 * its video file, subject count, a column for each independent variable selected for flow
 * measurement, acquisition status, duration, frame rate and an editable description. The
 * constructor wires the add and remove buttons and the grid events, then fills the grid. FillGrid
 * rebuilds every row from Experiment.FlowTrials, and a dictionary maps each trial to its row
 * index; every per-row update looks up that index. Application events, which may arrive on another
 * thread, are marshalled to the UI thread and then either rebuild the grid or refresh one trial's
 * row. Button and checkbox actions call into the experiment rather than editing rows directly,
 * while typed descriptions are written back to the trial.
 */
using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Flow.Service;
using Melbelor.ZAF.Flow.Service.DataClasses;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melbelor.ZAF.Flow.UI
{
    internal class NZCFlwUIGridControllerTrials : NZCBaseUIGridControllerBase
    {
        #region Members

        /// <summary>
        /// Row index of each trial shown. FillGrid clears it together with Grid.Rows, so the
        /// indices returned by Rows.Add line up again after each rebuild.
        /// </summary>
        private Dictionary<NZCFlwSFlowTrial,int> m_mapTrialToRowIndex;
        private Button m_btnAddVideos;
        private Button m_btnRemoveVideos;
        /// <summary>
        /// Names of the independent-variable columns built by CreateColumns; SetIVValues walks this
        /// list and reads each column's Tag to get its variable. It is initialized at declaration,
        /// so it exists before any constructor body runs.
        /// </summary>
        private List<string> m_lstIVColumnNames = new List<string>();

        #endregion // Members
        #region Constants

        /// <summary>
        /// Column names serve as keys for Grid.Columns and row cells, so they must match the names
        /// passed when the columns are added.
        /// </summary>
        private const string m_strSelectionColumnName = "SelectionColumn";
        private const string m_strVideoFileColumnName = "VideoFileColumn";
        private const string m_strSubjectsColumnName = "SubjectsColumn";
        private const string m_strStatusColumnName = "StatusColumn";
        private const string m_strDurationColumnName = "DurationColumn";
        private const string m_strFrameRateColumnName = "FrameRateColumn";
        private const string m_strDescriptionColumnName = "DescriptionColumn";

        #endregion // Constants
        #region Initialization

        public NZCFlwUIGridControllerTrials(DataGridView dataGridView, Button btnAddVideos, Button btnRemoveVideos, NZIBaseUIMainInterface mainInterface)
            : base(dataGridView, mainInterface)
        {
            m_btnAddVideos = btnAddVideos;
            m_btnAddVideos.Click += new EventHandler(m_btnAddVideos_Click);

            m_btnRemoveVideos = btnRemoveVideos;
            m_btnRemoveVideos.Click += new EventHandler(m_btnRemoveVideos_Click);

            m_mapTrialToRowIndex = new Dictionary<NZCFlwSFlowTrial, int>();

            // Handlers are attached before FillGrid, so the fill's cell writes reach
            // Grid_CellValueChanged, which skips them while IsFillingGrid is true.
            Grid.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);
            Grid.SelectionChanged += new EventHandler(Grid_SelectionChanged);
            Grid.CellValueChanged += new DataGridViewCellEventHandler(Grid_CellValueChanged);

            FillGrid();
        }

        #endregion // Initialization
        #region NZCBaseUIGridControllerBase methods

        protected override void CreateColumns()
        {
            DataGridViewCheckBoxColumn selectionColumn = AddCheckBoxColumn(string.Empty, m_strSelectionColumnName);
            selectionColumn.MinimumWidth = 5;
            // Read-only so a click doesn't toggle the box itself; Grid_CellContentClick asks the
            // experiment to change the active trial, and SetActiveTrialCheck draws the check.
            selectionColumn.ReadOnly = true;

            DataGridViewTextBoxColumn videoFileColumn = AddTextBoxColumn(NZCTxtStrings.VideoFile, m_strVideoFileColumnName, true, false, DataGridViewAutoSizeColumnMode.None);
            videoFileColumn.Width = 100;
            AddTextBoxColumn(NZCTxtStrings.Subjects, m_strSubjectsColumnName, true, false);

            foreach (NZCVlstSVariable variable in Experiment.GetVariablesSelectedForMeasurementType(VariableType.IndependentVariable, MeasurementType.Flow))
            {
                // The column name is the variable name plus "Column", so a variable named Dose
                // gives DoseColumn. The variable itself is kept in the column's Tag for
                // SetIVValues.
                string strColumnName = variable.Name + "Column";
                m_lstIVColumnNames.Add(strColumnName);
                DataGridViewTextBoxColumn ivColumn = AddTextBoxColumn(variable.Name, strColumnName, true, false);
                ivColumn.Tag = variable;
            }

            AddTextBoxColumn(NZCTxtStrings.Status, m_strStatusColumnName, true, false);
            AddTextBoxColumn(NZCTxtStrings.DurationInSeconds, m_strDurationColumnName, true, false);
            AddTextBoxColumn(NZCTxtStrings.FrameRate, m_strFrameRateColumnName, true, false);
            AddTextBoxColumn(NZCTxtStrings.Description, m_strDescriptionColumnName, false, false, DataGridViewAutoSizeColumnMode.Fill);
        }

        protected override void FillGrid()
        {
            // This flag keeps Grid_CellValueChanged from taking values written here as user edits.
            // It must be reset at the end, or typed descriptions would stop being saved.
            IsFillingGrid = true;

            // The map and the rows are cleared together so that row indices restart at 0 for both.
            m_mapTrialToRowIndex.Clear();
            Grid.Rows.Clear();

            foreach (NZCFlwSFlowTrial trial in Experiment.FlowTrials)
            {
                AddTrialToGrid(trial);
            }
            // Selection is cleared before UpdateButtonStates, so the remove button starts disabled
            // until the user picks rows.
            Grid.ClearSelection();
            UpdateButtonStates();
            // Runs after all rows exist, since it looks up the active trial's row index in the
            // map.
            SetActiveTrialCheck();

            IsFillingGrid = false;
        }

        protected override void OnApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
        {
            // Important: do a multi-thread-safe invoke (don't touch the UI from another thread,
            // since this code might be called from the data acquisition thread!)
            if (Grid.InvokeRequired)
            {
                ApplicationEventHandler appEventHandler = new ApplicationEventHandler(HandleApplicationEvent);
                // Invoke is synchronous: the calling thread waits until the UI thread has handled
                // the event.
                Grid.Invoke(appEventHandler, new object[] { e, hint });
            }
            else
            {
                HandleApplicationEvent(e, hint);
            }
        }

        private void HandleApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint)
        {
            switch (e)
            {
                // These only refresh the button states; the rows are left as they are.
                case ApplicationEvent.ExperimentOpened:
                case ApplicationEvent.ExperimentClosed:
                    UpdateButtonStates();
                    break;
                // These rebuild every row from Experiment.FlowTrials.
                case ApplicationEvent.ExperimentChanged:
                case ApplicationEvent.ExperimentHasActiveTrialChanged:
                case ApplicationEvent.VideoTrialAdded:
                case ApplicationEvent.VideoTrialReloaded:
                case ApplicationEvent.VariableListChanged:
                case ApplicationEvent.AcquisitionStarted:
                case ApplicationEvent.AcquisitionEnded:
                    FillGrid();
                    break;
                case ApplicationEvent.SubjectChanged:
                    // The hint must carry the changed subject; any other hint type is rejected
                    // with ArgumentException.
                    NZCBaseSEventHint<NZCBaseSSubjectBase> subjectHint = hint as NZCBaseSEventHint<NZCBaseSSubjectBase>;
                    if (subjectHint == null)
                    {
                        throw new ArgumentException("Invalid hint");
                    }
                    // The cast expects a flow subject; any other subject type raises
                    // InvalidCastException.
                    NZCFlwSFlowTrial trial = ((NZCFlwSFlowSubject)subjectHint.Data).Trial;
                    // Only trials that already have a row are refreshed; other trials are ignored
                    // rather than added.
                    if (m_mapTrialToRowIndex.ContainsKey(trial))
                    {
                        UpdateTrialValuesInGrid(trial);
                    }
                    break;
                case ApplicationEvent.MeasurementChanged:
                    NZCBaseSEventHint<NZCBaseSMeasurementBase> measurementHint = hint as NZCBaseSEventHint<NZCBaseSMeasurementBase>;
                    if (measurementHint == null)
                    {
                        throw new ArgumentException("Invalid hint");
                    }
                    // This reuses the trial local declared in the SubjectChanged section, because
                    // all switch sections share one scope.
                    trial = ((NZCFlwSFlowMeasurement)measurementHint.Data).Subject.Trial;
                    if (m_mapTrialToRowIndex.ContainsKey(trial))
                    {
                        UpdateTrialValuesInGrid(trial);
                    }
                    break;
                // Only the check marks and row colours change; the cell values stay as they are.
                case ApplicationEvent.ExperimentActiveTrialChanged:
                    SetActiveTrialCheck();
                    break;
                // Listed so the event is matched, but the grid is not touched here.
                case ApplicationEvent.FlowTrialsRemoved:
                    break;
            }
        }

        #endregion // NZCBaseUIGridControllerBase methods
        #region Private helpers

        private void UpdateButtonStates()
        {
            // Adding is blocked during acquisition; removing also needs at least one selected row.
            m_btnAddVideos.Enabled = !MainInterface.IsAcquisitionStarted;
            m_btnRemoveVideos.Enabled = !MainInterface.IsAcquisitionStarted && Grid.SelectedRows.Count > 0;
        }

        private void AddTrialToGrid(NZCFlwSFlowTrial trial)
        {
            // Rows.Add returns the new row's index, which is stored so later updates can find the
            // row. Dictionary.Add throws if the same trial is added twice before a clear.
            int iNewIndex = Grid.Rows.Add();

            m_mapTrialToRowIndex.Add(trial, iNewIndex);

            UpdateTrialValuesInGrid(trial);
        }

        private void UpdateTrialValuesInGrid(NZCFlwSFlowTrial trial)
        {
            int iIndex = m_mapTrialToRowIndex[trial];

            // OnRemoveVideos and the grid handlers cast this Tag back to a trial.
            Grid.Rows[iIndex].Tag = trial;

            // The cell shows only the file name, so a path ending in run1.avi shows run1.avi, with
            // the full path as its tooltip.
            Grid.Rows[iIndex].Cells[m_strVideoFileColumnName].Value = System.IO.Path.GetFileName(trial.VideoFilePath);
            Grid.Rows[iIndex].Cells[m_strVideoFileColumnName].ToolTipText = trial.VideoFilePath;
            if (!trial.MediaFilePresent)
            {
                Grid.Rows[iIndex].Cells[m_strVideoFileColumnName].Style.BackColor = NZCBaseUIColors.MediaFileMissing;
            }
            Grid.Rows[iIndex].Cells[m_strSubjectsColumnName].Value = trial.Subjects.Count.ToString();

            SetAcquisitionStatusValue(trial);

            SetCellDoubleValue(Grid.Rows[iIndex].Cells[m_strFrameRateColumnName], trial.VideoFrameRate);
            // Duration in seconds is frames divided by frame rate, so 750 frames at 25 fps gives
            // 30. An unknown (NaN) frame rate gives NaN instead of dividing.
            SetCellDoubleValue(Grid.Rows[iIndex].Cells[m_strDurationColumnName], double.IsNaN(trial.VideoFrameRate) ? double.NaN : (trial.VideoDurationInFrames / trial.VideoFrameRate));
            // Outside a fill, this write raises Grid_CellValueChanged, which assigns the same text
            // back to the trial.
            Grid.Rows[iIndex].Cells[m_strDescriptionColumnName].Value = trial.Description;

            SetIVValues(trial);
        }

        private void SetAcquisitionStatusValue(NZCFlwSFlowTrial trial)
        {
            int iIndex = m_mapTrialToRowIndex[trial];
            DataGridViewCell cell = Grid.Rows[iIndex].Cells[m_strStatusColumnName];

            // Each status gets its display text and cell colour. NextDrawAreas and NotAcquired
            // share the same text and colour, and Undefined shows the missing-value text without
            // setting a colour.
            switch (trial.AcquisitionStatus)
            {
                case AcquisitionStatus.Undefined:
                    cell.Value = NZCTxtStrings.MissingValue;
                    break;
                case AcquisitionStatus.NextAcquire:
                    cell.Value = NZCTxtStrings.AcquisitionStatusNextAcquire;
                    cell.Style.BackColor = NZCBaseUIColors.AcquisitionStatusNotAcquired;
                    break;
                case AcquisitionStatus.PartiallyAcquired:
                    cell.Value = NZCTxtStrings.AcquisitionStatusPartiallyAcquired;
                    cell.Style.BackColor = NZCBaseUIColors.AcquisitionStatusPartiallyAcquired;
                    break;
                case AcquisitionStatus.Acquired:
                    cell.Value = NZCTxtStrings.AcquisitionStatusAcquired;
                    cell.Style.BackColor = NZCBaseUIColors.AcquisitionStatusAcquired;
                    break;
                case AcquisitionStatus.NextDrawAreas:
                case AcquisitionStatus.NotAcquired:
                    cell.Value = NZCTxtStrings.AcquisitionStatusNextDrawAreas;
                    cell.Style.BackColor = NZCBaseUIColors.AcquisitionNoSubjectsOrMeasurementsDefined;
                    break;
                case AcquisitionStatus.VideoError:
                    cell.Value = NZCTxtStrings.AcquisitionStatusVideoErrorMissingFrames;
                    cell.Style.BackColor = NZCBaseUIColors.VideoError;
                    break;
            }
        }

        private void SetIVValues(NZCFlwSFlowTrial trial)
        {
            int iIndex = m_mapTrialToRowIndex[trial];

            foreach (string strColumnName in m_lstIVColumnNames)
            {
                // The variable comes from the column Tag set in CreateColumns; the cell gets the
                // trial's values for that variable ID as one string.
                NZCVlstSVariable variable = (NZCVlstSVariable)Grid.Columns[strColumnName].Tag;

                Grid.Rows[iIndex].Cells[strColumnName].Value = trial.GetIVValuesString(variable.ID);
            }
        }

        private void SetActiveTrialCheck()
        {
            // When no trial is active, nothing changes, so rows keep whatever check and colours
            // they had; after FillGrid these are fresh rows.
            if (Experiment.HasActiveFlowTrial)
            {
                Grid.ClearSelection();
                // Indexing the dictionary throws KeyNotFoundException if the active trial has no
                // row, so the active trial is expected to be among those shown.
                int iActiveTrialIndex = m_mapTrialToRowIndex[Experiment.ActiveFlowTrial];

                // Every row is visited so that exactly one is checked and highlighted. The rest
                // are reset to the read-only colour, with their description cell in the default
                // colour.
                foreach (DataGridViewRow row in Grid.Rows)
                {
                    if (row.Index == iActiveTrialIndex)
                    {
                        row.Cells[m_strSelectionColumnName].Value = true;
                        row.DefaultCellStyle.BackColor = NZCBaseUIColors.ActiveTrial;
                        row.Cells[m_strDescriptionColumnName].Style.BackColor = NZCBaseUIColors.ActiveTrial;
                    }
                    else
                    {
                        row.Cells[m_strSelectionColumnName].Value = false;
                        row.DefaultCellStyle.BackColor = NZCBaseUIColors.GridReadOnlyCell;
                        row.Cells[m_strDescriptionColumnName].Style.BackColor = NZCBaseUIColors.GridDefaultCell;
                    }
                }
            }
        }

        private void OnAddVideos()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.CheckFileExists = true;
                openFileDialog.Multiselect = true;
                openFileDialog.Filter = NZCTxtStrings.FilterVideoFiles;

                string strLastUsedFolder = Experiment.GetLastUsedMediaFolderForMeasurementType(MeasurementType.Flow);
                // The saved folder is used only if it still exists; otherwise the dialog opens at
                // its default location.
                if (!string.IsNullOrEmpty(strLastUsedFolder) && System.IO.Directory.Exists(strLastUsedFolder))
                {
                    openFileDialog.InitialDirectory = strLastUsedFolder;
                }

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    NZCFlwSFlowTrial firstTrialAdded = null;
                    // A wait cursor is shown while trials are created, and it is restored once the
                    // loop ends.
                    Cursor.Current = Cursors.WaitCursor;
                    // Each selected file becomes a trial. Only the first file's folder is saved as
                    // the last used media folder, so picking three files from one folder saves
                    // that folder once.
                    foreach (string strFileName in openFileDialog.FileNames)
                    {
                        NZCFlwSFlowTrial addedTrial = Experiment.AddFlowTrial(strFileName);
                        if (firstTrialAdded == null)
                        {
                            firstTrialAdded = addedTrial;
                            Experiment.SetMeasurementTypeLastUsedMediaFolder(MeasurementType.Flow, System.IO.Path.GetDirectoryName(strFileName));
                        }
                    }
                    Cursor.Current = Cursors.Default;

                    // Select first added video (so you only have to press start acquisition,
                    // in case all videos are the same)
                    if (firstTrialAdded != null)
                    {
                        Experiment.SelectActiveFlowTrial(firstTrialAdded);
                    }
                }
            }
        }

        private void OnRemoveVideos()
        {
            // Trials come from the Tag of each selected row, which UpdateTrialValuesInGrid sets.
            List<NZCFlwSFlowTrial> lstTrialsToRemove = new List<NZCFlwSFlowTrial>();
            foreach (DataGridViewRow row in Grid.SelectedRows)
            {
                lstTrialsToRemove.Add((NZCFlwSFlowTrial)row.Tag);
            }
            string strMessage = string.Empty;
            // One trial uses the fixed message; more use the format with the count, so three
            // selected rows put 3 into the message.
            if (lstTrialsToRemove.Count == 1)
            {
                strMessage = NZCTxtMessages.FormatRemoveVideoFileFromExperiment;
            }
            else
            {
                strMessage = string.Format(NZCTxtMessages.FormatRemoveVideoFilesFromExperiment, lstTrialsToRemove.Count);
            }

            // Nothing is removed unless the user answers Yes.
            if (MessageBox.Show(strMessage, NZCTxtStrings.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                Experiment.RemoveFlowTrials(lstTrialsToRemove);
            }
        }

        #endregion // Private helpers
        #region Event Handlers

        private void m_btnAddVideos_Click(object sender, EventArgs e)
        {
            OnAddVideos();
        }

        private void m_btnRemoveVideos_Click(object sender, EventArgs e)
        {
            OnRemoveVideos();
        }
        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report row -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                if (e.ColumnIndex == Grid.Columns[m_strSelectionColumnName].Index)
                {
                    // During acquisition, the active trial can't be changed from the grid.
                    if (!MainInterface.IsAcquisitionStarted)
                    {
                        NZCFlwSFlowTrial trial = (NZCFlwSFlowTrial)Grid.Rows[e.RowIndex].Tag;
                        Experiment.SelectActiveFlowTrial(trial);
                    }
                }
            }
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            // Clicking the selection checkbox doesn't select the row
            if (Grid.CurrentCell != null && Grid.CurrentCell.OwningColumn.Name == m_strSelectionColumnName)
            {
                // Clearing here undoes the row selection the click made, and the button states
                // then follow the now empty selection.
                Grid.ClearSelection();
            }
            UpdateButtonStates();
        }

        /// <summary>
        /// Only description cells in real rows are written back, to the trial held in the row's
        /// Tag.
        /// </summary>
        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Keeps a typed description; values written by the fill are not edits
            if (!IsFillingGrid && e.RowIndex >= 0 && e.ColumnIndex == Grid.Columns[m_strDescriptionColumnName].Index)
            {
                ((NZCFlwSFlowTrial)Grid.Rows[e.RowIndex].Tag).Description = (string)Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            }
        }
        #endregion // Event Handlers
    }
}
