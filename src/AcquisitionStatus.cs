namespace Melbelor.ZAF.Flow.Service
{
	/// <summary>
	/// A trial's acquisition status, worked out from its subjects' measurements
	/// </summary>
	public enum AcquisitionStatus
	{
		Undefined,
		NextAcquire,
		PartiallyAcquired,
		Acquired,
		NextDrawAreas,
		NotAcquired,
		VideoError
	}
}
