/*
 * Keeps the current flow subject and measurement selection as two lists without duplicates. Adding
 * a measurement also adds its subject, and each add or reset raises FlowMeasurementStatusChanged.
 * Variable edits are written subject by subject. Deletions remove items through their owning
 * subject or trial and then clear the selection; they ask for confirmation first, though
 * measurements can skip it. The variables offered are the experiment's independent variables
 * selected for the flow measurement type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Flow.Service.DataClasses;
using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service;
using Melbelor.ZAF.VariableList.Service.DataClasses;
using Melbelor.ZAF.VariableList.UI;

namespace Melbelor.ZAF.Flow.UI
{
	/// <summary>
	/// The selected flow subjects and measurements; selecting a measurement selects its subject too
	/// </summary>
	public class NZCFlwUISubjectAndMeasurementSelection : NZIBaseUISubjectAndMeasurementSelectionInterface
	{
		private NZIBaseUIMainInterface m_mainInterface;
		private List<NZCFlwSFlowSubject> m_lstSelectedSubjects = new List<NZCFlwSFlowSubject>();
		private List<NZCFlwSFlowMeasurement> m_lstSelectedMeasurements = new List<NZCFlwSFlowMeasurement>();

		public NZCFlwUISubjectAndMeasurementSelection(NZIBaseUIMainInterface mainInterface)
		{
			m_mainInterface = mainInterface;
		}

		public int SelectedMeasurementsCount
		{
			get { return m_lstSelectedMeasurements.Count; }
		}

		public int SelectedSubjectsCount
		{
			get { return m_lstSelectedSubjects.Count; }
		}

		public void ResetSelection()
		{
			m_lstSelectedSubjects.Clear();
			m_lstSelectedMeasurements.Clear();
			RaiseSelectionChanged();
		}

		public void AddMeasurementToSelection(NZCBaseSMeasurementBase measurement)
		{
			// The cast throws InvalidCastException for any measurement that is not a flow
			// measurement.
			NZCFlwSFlowMeasurement flowMeasurement = (NZCFlwSFlowMeasurement)measurement;
			if (!m_lstSelectedMeasurements.Contains(flowMeasurement))
			{
				m_lstSelectedMeasurements.Add(flowMeasurement);
			}
			// The selection event is raised only inside AddSubjectToSelection, so adding one
			// measurement raises it once.
			AddSubjectToSelection(flowMeasurement.Subject);
		}

		public void AddSubjectToSelection(NZCBaseSSubjectBase subject)
		{
			NZCFlwSFlowSubject flowSubject = (NZCFlwSFlowSubject)subject;
			if (!m_lstSelectedSubjects.Contains(flowSubject))
			{
				m_lstSelectedSubjects.Add(flowSubject);
			}
			RaiseSelectionChanged();
		}

		public bool IsMeasurementSelected(NZCBaseSMeasurementBase measurement)
		{
			return m_lstSelectedMeasurements.Contains(measurement as NZCFlwSFlowMeasurement);
		}

		public void SetVariableValueForSelectedSubjects(int iVariableID, string strValue)
		{
			foreach (NZCFlwSFlowSubject subject in m_lstSelectedSubjects)
			{
				// Each call raises two events per subject, so five selected subjects raise ten.
				subject.SetVariableValue(iVariableID, strValue);
			}
		}

		public void DeleteVariableValueForSelectedSubjects(int iVariableID)
		{
			foreach (NZCFlwSFlowSubject subject in m_lstSelectedSubjects)
			{
				subject.DeleteVariableValue(iVariableID);
			}
		}

		public bool GetShowEditVariableValuesForSelectedSubjects()
		{
			return GetFlowVariables().Any();
		}

		/// <summary>
		/// Lets the user pick the flow variables' values for all selected subjects at once
		/// </summary>
		public void EditVariableValuesForSelectedSubjects()
		{
			List<NZCVlstSVariable> lstVariables = GetFlowVariables().ToList();
			using (NZCVlstUIEditVariableValuesDialog dialog = new NZCVlstUIEditVariableValuesDialog(lstVariables, GetCommonVariableValue))
			{
				// Cancel leaves every subject unchanged.
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				foreach (NZCVlstSVariable variable in lstVariables)
				{
					string strValue = dialog.GetChosenValue(variable);
					// The undefined choice removes the value, and any non-empty pick is written to
					// all selected subjects. The blank choice (an empty string) leaves the value
					// as it is.
					if (strValue == NZCTxtStrings.ValueUndefined)
					{
						DeleteVariableValueForSelectedSubjects(variable.ID);
					}
					else if (strValue.Length > 0)
					{
						SetVariableValueForSelectedSubjects(variable.ID, strValue);
					}
				}
			}
		}

		public void DeleteSelectedMeasurements(bool bWithoutConfirmation)
		{
			// The count in the question is taken before any removal.
			if (bWithoutConfirmation || Confirm(NZCTxtMessages.FormatDeleteMeasurementsQuestion, SelectedMeasurementsCount))
			{
				// Each removal refills the grid, which resets this selection, so work on a copy
				foreach (NZCFlwSFlowMeasurement measurement in m_lstSelectedMeasurements.ToList())
				{
					// Each removal goes through the measurement's own subject, which raises
					// FlowObserverRemoved and MeasurementChanged for that item.
					measurement.Subject.RemoveMeasurement(measurement);
				}
				// Clearing afterwards keeps deleted items out of the selection and raises the
				// selection event once more.
				ResetSelection();
			}
		}

		public void DeleteSelectedSubjects()
		{
			if (Confirm(NZCTxtMessages.FormatDeleteSubjectsQuestion, SelectedSubjectsCount))
			{
				foreach (NZCFlwSFlowSubject subject in m_lstSelectedSubjects.ToList())
				{
					// A subject is removed together with the measurements it holds.
					subject.Trial.RemoveSubject(subject);
				}
				ResetSelection();
			}
		}

		/// <summary>
		/// Deletes the selected measurements where there are any, else the selected subjects
		/// </summary>
		public void DeleteSelection()
		{
			// Measurements take priority. With two measurements and their subject selected, only
			// the measurements are deleted.
			if (SelectedMeasurementsCount > 0)
			{
				DeleteSelectedMeasurements(false);
			}
			else if (SelectedSubjectsCount > 0)
			{
				DeleteSelectedSubjects();
			}
		}

		public string GetDeleteMeasurementsItemString()
		{
			// A count of one gives the singular text, and any other count, zero included, gives
			// the formatted text; 3 gives "Delete 3 measurements".
			return SelectedMeasurementsCount == 1 ? NZCTxtStrings.DeleteMeasurement : string.Format(NZCTxtStrings.FormatDeleteMeasurements, SelectedMeasurementsCount);
		}

		public string GetDeleteSubjectsItemString()
		{
			return SelectedSubjectsCount == 1 ? NZCTxtStrings.DeleteSubject : string.Format(NZCTxtStrings.FormatDeleteSubjects, SelectedSubjectsCount);
		}

		private IEnumerable<NZCVlstSVariable> GetFlowVariables()
		{
			return m_mainInterface.Experiment.GetVariablesSelectedForMeasurementType(VariableType.IndependentVariable, MeasurementType.Flow);
		}

		/// <summary>
		/// The value that all selected subjects share (undefined when none has one), else blank
		/// </summary>
		private string GetCommonVariableValue(NZCVlstSVariable variable)
		{
			// Distinct keeps null as an entry of its own. Subjects holding "A" and no value give
			// two entries and so a blank start, while subjects that all lack a value give just
			// null, which is shown as undefined.
			List<string> lstValues = m_lstSelectedSubjects.Select(subject => subject.GetVariableValue(variable.ID)).Distinct().ToList();
			return lstValues.Count == 1 ? (lstValues[0] ?? NZCTxtStrings.ValueUndefined) : string.Empty;
		}

		private static bool Confirm(string strFormatQuestion, int iCount)
		{
			// Only the Yes answer confirms.
			return MessageBox.Show(string.Format(strFormatQuestion, iCount), NZCTxtStrings.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private static void RaiseSelectionChanged()
		{
			NZCBaseSEventService.RaiseApplicationEvent(ApplicationEvent.FlowMeasurementStatusChanged);
		}
	}
}
