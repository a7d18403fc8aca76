/*
 * Sets a DataGridView up the same way for every derived controller. The constructor fixes the grid
 * options, calls the derived CreateColumns and subscribes the derived OnApplicationEvent to the
 * static event service until the grid is disposed. The column helpers all go through one generic
 * AddColumn, which sets the header, name and read-only state and greys read-only columns.
 * Experiment and VideoFileSource are read through the main interface on each access rather than
 * stored.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;
using Melbelor.ZAF.Text;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// Base of the grid controllers: sets the grid up, creates its columns and passes it the application events
	/// </summary>
	public abstract class NZCBaseUIGridControllerBase
	{
		protected NZCBaseUIGridControllerBase(DataGridView dataGridView, NZIBaseUIMainInterface mainInterface)
		{
			Grid = dataGridView;
			MainInterface = mainInterface;

			Grid.AllowUserToAddRows = false;
			Grid.AllowUserToDeleteRows = false;
			Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			Grid.MultiSelect = true;
			Grid.AutoGenerateColumns = false;

			// This runs from the base constructor, so derived overrides run before their own
			// constructor bodies and cannot use fields set there.
			CreateColumns();

			NZCBaseSEventService.ApplicationEventRaised += OnApplicationEvent;
			// Unsubscribing on Disposed stops the static event from keeping this controller alive
			// and calling it for a grid that is gone.
			Grid.Disposed += (sender, e) => NZCBaseSEventService.ApplicationEventRaised -= OnApplicationEvent;
		}

		public DataGridView Grid { get; private set; }
		public NZIBaseUIMainInterface MainInterface { get; private set; }

		public NZCBaseSExperiment Experiment
		{
			get { return MainInterface.Experiment; }
		}

		public NZCBaseSVideoFileSource VideoFileSource
		{
			get { return MainInterface.VideoFileSource; }
		}

		/// <summary>
		/// Raised while the grid is being filled, so that handlers can tell the fill from user edits
		/// </summary>
		protected bool IsFillingGrid { get; set; }

		protected Color BackgroundColorReadOnlyCells
		{
			get { return NZCBaseUIColors.GridReadOnlyCell; }
		}

		protected abstract void CreateColumns();
		protected abstract void FillGrid();
		protected abstract void OnApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint);

		protected DataGridViewTextBoxColumn AddTextBoxColumn(string strHeader, string strName, bool bReadOnly, bool bSortable,
			DataGridViewAutoSizeColumnMode autoSizeMode = DataGridViewAutoSizeColumnMode.AllCells)
		{
			DataGridViewTextBoxColumn column = AddColumn(new DataGridViewTextBoxColumn(), strHeader, strName, bReadOnly);
			// Automatic lets a header click sort the column; NotSortable turns that off.
			column.SortMode = bSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
			column.AutoSizeMode = autoSizeMode;
			return column;
		}

		protected DataGridViewComboBoxColumn AddComboBoxColumn(string strHeader, string strName, IList<string> lstValues)
		{
			DataGridViewComboBoxColumn column = AddColumn(new DataGridViewComboBoxColumn(), strHeader, strName, false);
			// The items are copied once, so later changes to lstValues do not reach the column.
			column.Items.AddRange(lstValues.ToArray());
			return column;
		}

		protected DataGridViewButtonColumn AddButtonColumn(string strHeader, string strName)
		{
			return AddColumn(new DataGridViewButtonColumn(), strHeader, strName, false);
		}

		protected DataGridViewCheckBoxColumn AddCheckBoxColumn(string strHeader, string strName)
		{
			return AddColumn(new DataGridViewCheckBoxColumn(), strHeader, strName, false);
		}

		/// <summary>
		/// Shows a number with two decimals, or the missing value for NaN
		/// </summary>
		protected void SetCellDoubleValue(DataGridViewCell cell, double dValue)
		{
			// For example, 3.14159 shows as "3.14" with the current culture's decimal sign, and
			// NaN shows as "-".
			cell.Value = double.IsNaN(dValue) ? NZCTxtStrings.MissingValue : dValue.ToString("F2");
		}

		private T AddColumn<T>(T column, string strHeader, string strName, bool bReadOnly) where T : DataGridViewColumn
		{
			column.HeaderText = strHeader;
			column.Name = strName;
			column.ReadOnly = bReadOnly;
			if (bReadOnly)
			{
				// This is set before the column is added, so its cells take the grey default
				// style.
				column.DefaultCellStyle.BackColor = BackgroundColorReadOnlyCells;
			}
			Grid.Columns.Add(column);
			return column;
		}
	}
}
