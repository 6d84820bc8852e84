/*
 * A dictionary of named actions that falls back to a default action when a key is absent.
 */
using System;
using System.Collections.Generic;

internal class ActionRegistry : Dictionary<string, Action>
{
    private readonly Action defaultAction;

    public ActionRegistry(Action action = null)
    {
        // With no argument, the default is DefaultActions.DoNothing.
        this.defaultAction = action ?? DefaultActions.DoNothing;
    }

    public Action GetActionOrDefault(string key)
    {
        if (!this.ContainsKey(key))
        {
            return this.defaultAction;
        }
        return this[key];
    }
}
