using System.Collections.Generic;

using Melbelor.ZAF.Base.Service;

namespace Melbelor.ZAF.VariableList.Service.DataClasses
{
	/// <summary>
	/// A variable of the experiment, with its predefined values and the measurement types it is selected for
	/// </summary>
	public class NZCVlstSVariable
	{
		public NZCVlstSVariable(int iID, string strName, VariableType type)
		{
			ID = iID;
			Name = strName;
			Type = type;
		}

		public int ID { get; private set; }
		public string Name { get; private set; }
		public VariableType Type { get; private set; }
		public List<string> PredefinedValueStrings { get; } = new List<string>();
		public List<MeasurementType> MeasurementTypes { get; } = new List<MeasurementType>();
	}
}
