using System;

/// <summary>
/// Handler of a received packet; obj is the packet read into the registered type.
/// </summary>
public delegate void RecvCallback(object obj);

/// <summary>
/// Called when a looped send goes unanswered.
/// </summary>
public delegate void DisconnectCallback();

/// <summary>
/// A handler registered for one PacketType, with the packet class its bytes are read into.
/// </summary>
public class RecvTypeCallback
{
	public RecvCallback callback;
	public Type callbackType;

	public RecvTypeCallback(RecvCallback cb, Type type)
	{
		callback = cb;
		callbackType = type;
	}
}
