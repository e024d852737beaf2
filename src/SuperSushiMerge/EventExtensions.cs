/*
 * Each Fire overload takes a delegate with zero to three parameters and passes its arguments
 * through in order; a null delegate is skipped silently, so callers need no null check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SuperSushiMerge
{
	/// <summary>
	/// Extension methods that fire event delegates only when they have subscribers.
	/// </summary>
	public static class EventExtensions
	{
		public static void Fire (this EventDelegate eventDelegate)
		{
			// The parameter is read once for the check and once for the call, so the delegate
			// cannot become null in between.
			if (eventDelegate != null) {
				eventDelegate ();
			}
		}

		public static void Fire<T> (this EventDelegate<T> eventDelegate, T param)
		{
			if (eventDelegate != null) {
				eventDelegate (param);
			}
		}

		public static void Fire<T, U> (this EventDelegate<T, U> eventDelegate, T param1, U param2)
		{
			if (eventDelegate != null) {
				eventDelegate (param1, param2);
			}
		}

		public static void Fire<T, U, W> (this EventDelegate<T, U, W> eventDelegate, T param1, U param2, W param3)
		{
			if (eventDelegate != null) {
				eventDelegate (param1, param2, param3);
			}
		}
	}
}
