using Melbelor.ZAF.Base.Service.DataClasses;

namespace Melbelor.ZAF.Base.Service
{
	/// <summary>
	/// Handles an application event; the hint carries the changed object where the event has one
	/// </summary>
	public delegate void ApplicationEventHandler(ApplicationEvent e, NZCBaseSEventHintBase hint);

	/// <summary>
	/// Hands the application events raised by the data classes on to every listener
	/// </summary>
	public static class NZCBaseSEventService
	{
		public static event ApplicationEventHandler ApplicationEventRaised;

		public static void RaiseApplicationEvent(ApplicationEvent e, NZCBaseSEventHintBase hint = null)
		{
			ApplicationEventRaised?.Invoke(e, hint);
		}
	}
}
