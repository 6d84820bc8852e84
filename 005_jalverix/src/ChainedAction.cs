/*
 * Holds a four-argument action. Bind stores the first three arguments and returns the same
 * instance, and Execute supplies the fourth and calls the action.
 */
using System;

internal class ChainedAction<T1, T2, T3, T4>
{
    private readonly Action<T1, T2, T3, T4> action;
    private T1 first;
    private T2 second;
    private T3 third;

    public ChainedAction(Action<T1, T2, T3, T4> action)
    {
        this.action = action;
    }

    public ChainedAction<T1, T2, T3, T4> Bind(T1 first, T2 second, T3 third)
    {
        this.third = third;
        this.second = second;
        this.first = first;
        return this;
    }

    public void Execute(T4 last)
    {
        action(first, second, third, last);
    }
}
