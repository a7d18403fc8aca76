/*
 * Builds the main window: a top bar with the video buttons, an acquisition toggle and a
 * current-frame spinner, above a horizontal split that holds the trials grid and the measurements
 * grid. The trials and measurements controllers get their grids and this form, which gives them
 * the experiment, the acquisition state and the video source through the main interface. The
 * measurements controller also gets the selection object created just before it. The spinner
 * passes its value to the video source, and the button flips a flag and raises the matching
 * application event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Base.UI;
using Melbelor.ZAF.Text;

namespace Melbelor.ZAF.Flow.UI
{
	/// <summary>
	/// The main window: the video buttons, acquisition and current frame above the trials grid, and the measurements grid below
	/// </summary>
	public class NZCFlwUIMainForm : Form, NZIBaseUIMainInterface
	{
		internal NZCFlwUISubjectAndMeasurementSelection m_selection;
		private Button m_btnStartAcquisition;
		private NumericUpDown m_numCurrentFrame;

		public NZCFlwUIMainForm(NZCBaseSExperiment experiment)
		{
			Experiment = experiment;
			VideoFileSource = new NZCBaseSVideoFileSource();
			Text = NZCTxtStrings.ApplicationName;
			Size = new Size(1000, 600);

			Button btnAddVideos = new Button { Name = "AddVideosButton", Text = NZCTxtStrings.AddVideos, AutoSize = true };
			Button btnRemoveVideos = new Button { Name = "RemoveVideosButton", Text = NZCTxtStrings.RemoveVideos, AutoSize = true };
			m_btnStartAcquisition = new Button { Name = "StartAcquisitionButton", Text = NZCTxtStrings.StartAcquisition, AutoSize = true };
			m_btnStartAcquisition.Click += new EventHandler(m_btnStartAcquisition_Click);
			Label lblCurrentFrame = new Label { Text = NZCTxtStrings.CurrentFrame, AutoSize = true, Anchor = AnchorStyles.Left };
			// The default maximum of 100 frames is far too small for a video
			m_numCurrentFrame = new NumericUpDown { Name = "CurrentFrameUpDown", Maximum = int.MaxValue };
			m_numCurrentFrame.ValueChanged += new EventHandler(m_numCurrentFrame_ValueChanged);

			FlowLayoutPanel panelTop = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			panelTop.Controls.AddRange(new Control[] { btnAddVideos, btnRemoveVideos, m_btnStartAcquisition, lblCurrentFrame, m_numCurrentFrame });

			DataGridView gridTrials = new DataGridView { Name = "TrialsGrid", Dock = DockStyle.Fill };
			DataGridView gridMeasurements = new DataGridView { Name = "MeasurementsGrid", Dock = DockStyle.Fill };
			SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			splitContainer.Panel1.Controls.Add(gridTrials);
			splitContainer.Panel2.Controls.Add(gridMeasurements);

			// The Fill split container is added before the top panel on purpose: docking is laid
			// out from the last-added control back to the first, so the panel takes its strip at
			// the top and the split fills what is left.
			Controls.Add(splitContainer);
			Controls.Add(panelTop);

			// The controllers stay alive through their application event subscriptions
			new NZCFlwUIGridControllerTrials(gridTrials, btnAddVideos, btnRemoveVideos, this);
			// The selection must exist before the measurements controller is built, since that
			// controller is handed it.
			m_selection = new NZCFlwUISubjectAndMeasurementSelection(this);
			new NZCFlwUIGridControllerMeasurements(gridMeasurements, this, m_selection);
		}

		public NZCBaseSExperiment Experiment { get; private set; }
		public bool IsAcquisitionStarted { get; private set; }
		public NZCBaseSVideoFileSource VideoFileSource { get; private set; }

		/// <summary>
		/// Starts or ends the acquisition; the flow analysis engine is not part of this program, so only the state changes
		/// </summary>
		private void m_btnStartAcquisition_Click(object sender, EventArgs e)
		{
			// The flag flips first, so the button text and any listener to the event raised below
			// already see the new state.
			IsAcquisitionStarted = !IsAcquisitionStarted;
			m_btnStartAcquisition.Text = IsAcquisitionStarted ? NZCTxtStrings.StopAcquisition : NZCTxtStrings.StartAcquisition;
			NZCBaseSEventService.RaiseApplicationEvent(IsAcquisitionStarted ? ApplicationEvent.AcquisitionStarted : ApplicationEvent.AcquisitionEnded);
		}

		private void m_numCurrentFrame_ValueChanged(object sender, EventArgs e)
		{
			// NumericUpDown gives a decimal; the int cast cannot overflow because the range runs
			// from the default minimum of 0 to int.MaxValue.
			VideoFileSource.CurrentFrame = (int)m_numCurrentFrame.Value;
		}
	}
}
