namespace Melbelor.ZAF.Flow.Service.DataClasses
{
	/// <summary>
	/// A flow measurement's acquisition status
	/// </summary>
	public enum MeasurementAcquisitionStatus
	{
		NextToAcquire,
		Acquired,
		VideoErrorMissingFrames
	}
}
