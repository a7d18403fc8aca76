namespace Melbelor.ZAF.Base.Service.DataClasses
{
	/// <summary>
	/// Extra information that comes with an application event
	/// </summary>
	public abstract class NZCBaseSEventHintBase
	{
	}

	/// <summary>
	/// An event hint that carries the object the event is about
	/// </summary>
	public class NZCBaseSEventHint<T> : NZCBaseSEventHintBase
	{
		public NZCBaseSEventHint(T data)
		{
			Data = data;
		}

		public T Data { get; private set; }
	}
}
