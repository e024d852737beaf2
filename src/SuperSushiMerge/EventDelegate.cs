namespace SuperSushiMerge
{
	/// <summary>
	/// Event signatures with up to three parameters, fired through EventExtensions.
	/// </summary>
	public delegate void EventDelegate ();
	public delegate void EventDelegate<T> (T param);
	public delegate void EventDelegate<T, U> (T param1, U param2);
	public delegate void EventDelegate<T, U, W> (T param1, U param2, W param3);
}
