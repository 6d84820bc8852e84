/*
 * The five-argument counterpart of ChainedAction: BindArguments stores four arguments and returns
 * this, and Execute supplies the fifth and calls the action at once. Calling Execute before
 * binding passes default values.
 */
using System;

internal class WideChainedAction<T1, T2, T3, T4, T5>
{
    private readonly Action<T1, T2, T3, T4, T5> action;
    private T1 first;
    private T2 second;
    private T3 third;
    private T4 fourth;

    public WideChainedAction(Action<T1, T2, T3, T4, T5> action)
    {
        this.action = action;
    }

    public WideChainedAction<T1, T2, T3, T4, T5> BindArguments(T1 first, T2 second, T3 third, T4 fourth)
    {
        this.fourth = fourth;
        this.third = third;
        this.second = second;
        this.first = first;
        return this;
    }

    public void Execute(T5 last)
    {
        action(first, second, third, fourth, last);
    }
}
