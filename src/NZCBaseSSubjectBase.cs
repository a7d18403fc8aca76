namespace Melbelor.ZAF.Base.Service.DataClasses
{
	/// <summary>
	/// Base class of the subjects that measurements are taken on
	/// </summary>
	public abstract class NZCBaseSSubjectBase
	{
		public string Name { get; set; }
	}
}
