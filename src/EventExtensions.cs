namespace EventExtensions
{
	public delegate void EventDelegate();

	public delegate void EventDelegate<T>(T arg);

	public delegate void EventDelegate<T1, T2>(T1 arg1, T2 arg2);

	/// <summary>
	/// Fire raises an event only if it has subscribers, so callers need no null check.
	/// </summary>
	public static class EventExtensions
	{
		public static void Fire(this EventDelegate e)
		{
			if (e != null)
			{
				e();
			}
		}

		public static void Fire<T>(this EventDelegate<T> e, T arg)
		{
			if (e != null)
			{
				e(arg);
			}
		}

		public static void Fire<T1, T2>(this EventDelegate<T1, T2> e, T1 arg1, T2 arg2)
		{
			if (e != null)
			{
				e(arg1, arg2);
			}
		}
	}
}
