namespace s4ob
{
    /// <summary>
    /// Base of the reporter states. A state hands control to another with ChangeState; the
    /// StateHolder that the states share then points at the new state.
    /// </summary>
    public abstract class ReporterBase
    {
        internal IStateOwner Owner;

        /// <summary>Runs when the state becomes current.</summary>
        public virtual void OnSetup()
        {
        }

        /// <summary>Runs when the state stops being current.</summary>
        public virtual void OnTeardown()
        {
        }

        /// <summary>Entering the state: by default its setup.</summary>
        public virtual void Initialize()
        {
            OnSetup();
        }

        /// <summary>Leaving the state: by default its teardown.</summary>
        public virtual void Cleanup()
        {
            OnTeardown();
        }

        /// <summary>Hands control back to a state that was current before, without setting it up again.</summary>
        protected void Initialize(ReporterBase previous)
        {
            Cleanup();
            previous.Owner = Owner;
            Owner.Set(previous);
        }

        /// <summary>Leaves this state and enters the next one.</summary>
        protected void ChangeState(ReporterBase next)
        {
            Cleanup();
            next.Owner = Owner;
            Owner.Set(next);
            next.Initialize();
        }
    }

    internal interface IStateOwner
    {
        void Set(ReporterBase state);
    }

    /// <summary>Holds the current state of a group of states.</summary>
    public class StateHolder<T> : IStateOwner where T : ReporterBase
    {
        public StateHolder(T initial)
        {
            initial.Owner = this;
            Current = initial;
            initial.Initialize();
        }

        public T Current { get; private set; }

        void IStateOwner.Set(ReporterBase state)
        {
            Current = (T)state;
        }
    }
}
