/*
 * The helpers of s4ut (BRASATRA.Utils) that copy B calls, declared nowhere in the repository: the
 * argument guard, the polling wait, the quiet logger, the guarded call and the resolver dictionary.
 */
namespace s4ut
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;

    internal static class ArgumentChecks
    {
        public static void NotNull(object argument, string name)
        {
            if (argument == null)
                throw new ArgumentNullException(name);
        }

        public static void RefNonnull(object argument, string name)
        {
            NotNull(argument, name);
        }
    }

    internal static class Delay
    {
        public static void Sleep(TimeSpan duration)
        {
            Thread.Sleep(duration);
        }

        /// <summary>
        /// Polls the predicate every interval until it holds or the timeout passes; then runs
        /// lambda (it held) or stopLambda (timed out), and completeLambda in either case.
        /// </summary>
        public static void Sleep(Func<bool> predicate, TimeSpan timeout, Action lambda = null, Action stopLambda = null, Action completeLambda = null, TimeSpan interval = default(TimeSpan))
        {
            var watch = Stopwatch.StartNew();
            var reached = predicate();
            while (!reached && watch.Elapsed < timeout)
            {
                Thread.Sleep(interval);
                reached = predicate();
            }

            if (reached)
                lambda?.Invoke();
            else
                stopLambda?.Invoke();

            completeLambda?.Invoke();
        }
    }

    internal static class Logger
    {
        public static void WriteLine()
        {
        }

        public static void WriteLine<T>(T message)
        {
            Debug.WriteLine(message);
        }
    }

    internal static class SafeInvoker
    {
        /// <summary>
        /// Runs the function; an exception goes to the error callback and default(TResult) is returned.
        /// </summary>
        public static TResult Run<T, TResult>(Func<T, TResult> function, T argument, Action<Exception> onError)
        {
            try
            {
                return function(argument);
            }
            catch (Exception exception)
            {
                onError(exception);
                return default(TResult);
            }
        }

        public static void Run<T>(Action<T> action, T argument, Action<Exception> onError)
        {
            try
            {
                action(argument);
            }
            catch (Exception exception)
            {
                onError(exception);
            }
        }
    }

    internal class ResolverDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
