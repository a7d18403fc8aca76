namespace Melbelor.ZAF.Base.Service
{
	/// <summary>
	/// The kinds of measurement that variables and media folders belong to
	/// </summary>
	public enum MeasurementType
	{
		Flow
	}
}
