namespace Melbelor.ZAF.Base.Service.DataClasses
{
	/// <summary>
	/// Base class of the measurements taken on a subject
	/// </summary>
	public abstract class NZCBaseSMeasurementBase
	{
		public string Name { get; set; }
	}
}
