using Melbelor.ZAF.Base.Service;
using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Base.UI
{
	/// <summary>
	/// What the main window offers the grid controllers
	/// </summary>
	public interface NZIBaseUIMainInterface
	{
		NZCBaseSExperiment Experiment { get; }
		bool IsAcquisitionStarted { get; }
		NZCBaseSVideoFileSource VideoFileSource { get; }
	}
}
