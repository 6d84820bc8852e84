/*
 * Event host that raises a parameterless Triggered event.
 */
using System;

public interface IEventNotifier : IEventHost
	{
		event Action Triggered;
	}
