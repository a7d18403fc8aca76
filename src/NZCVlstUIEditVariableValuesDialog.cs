using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Melbelor.ZAF.Text;
using Melbelor.ZAF.VariableList.Service.DataClasses;

namespace Melbelor.ZAF.VariableList.UI
{
	/// <summary>
	/// Dialog with a drop-down per variable to pick a value for it; a blank choice leaves the variable as it is
	/// </summary>
	public class NZCVlstUIEditVariableValuesDialog : Form
	{
		private Dictionary<NZCVlstSVariable, ComboBox> m_mapVariableToComboBox = new Dictionary<NZCVlstSVariable, ComboBox>();

		/// <param name="lstVariables">the variables to edit</param>
		/// <param name="getStartValue">the value each drop-down starts on</param>
		public NZCVlstUIEditVariableValuesDialog(IList<NZCVlstSVariable> lstVariables, Func<NZCVlstSVariable, string> getStartValue)
		{
			Text = NZCTxtStrings.EditVariableValues;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
			foreach (NZCVlstSVariable variable in lstVariables)
			{
				ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
				comboBox.Items.Add(string.Empty);
				comboBox.Items.AddRange(variable.PredefinedValueStrings.ToArray());
				comboBox.Items.Add(NZCTxtStrings.ValueUndefined);
				comboBox.SelectedIndex = Math.Max(0, comboBox.Items.IndexOf(getStartValue(variable)));
				m_mapVariableToComboBox.Add(variable, comboBox);

				table.Controls.Add(new Label { Text = variable.Name, AutoSize = true, Anchor = AnchorStyles.Left });
				table.Controls.Add(comboBox);
			}

			Button btnOK = new Button { Text = NZCTxtStrings.OK, DialogResult = DialogResult.OK };
			Button btnCancel = new Button { Text = NZCTxtStrings.Cancel, DialogResult = DialogResult.Cancel };
			FlowLayoutPanel panelButtons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
			panelButtons.Controls.AddRange(new Control[] { btnOK, btnCancel });
			table.Controls.Add(panelButtons);
			table.SetColumnSpan(panelButtons, 2);

			Controls.Add(table);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// The value picked for the variable; empty when left blank
		/// </summary>
		public string GetChosenValue(NZCVlstSVariable variable)
		{
			return (string)m_mapVariableToComboBox[variable].SelectedItem;
		}
	}
}
