/*
 * Routes a value that holds one of several outcomes to exactly one handler supplied by the caller.
 * For every size from two to sixteen outcomes there are four forms: Switch runs an Action,
 * SwitchAsync returns the handler's Task, Match returns the handler's value, and MatchAsync
 * returns the handler's Task of a value. Every method walks the same chain. It asks obj.Is once
 * for each type argument in declaration order and passes the ItemN at that position to the handler
 * at the same position. The first true answer wins, and the last slot has no check of its own. No
 * state is kept; obj and the handlers are only read.
 */
using System;
using System.Threading.Tasks;

namespace Core
{
    public static class UnionExtensions
    {
        /// <summary>
        /// Accepts two parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant2{Success, Error}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error>(this
            IVariant2<Success, Error> obj,
                Action<Success> success, Action<Error> error
            )
        {
            // The branch depends only on whether obj reports holding the first type argument. Any
            // other answer sends control to the error handler below, so the two slots are treated
            // as exhaustive. If Success and Error are the same type, for example both string, then
            // a test for either one would be the same call, Is<string>(). Only the order of the
            // checks then decides which handler such a value reaches.
            if (obj.Is<Success>())
            {
                // Only Item1 is read on this path, and only the success delegate is invoked.
                // Because error is never touched here, a null error delegate does no harm for a
                // success value. A null success delegate throws NullReferenceException at this
                // call.
                success(obj.Item1);
                // The return keeps control from falling through to the error call. Without it, a
                // success value would run both handlers, and the error handler would be given
                // Item2 from a value that did not hold it.
                return;
            }
            // Reached whenever the success check returned false, with no second check. The error
            // handler therefore also receives any value the first check did not claim. Exceptions
            // thrown by either handler are not caught here and reach the caller unchanged.
            error(obj.Item2);
        }
        /// <summary>
        /// Accepts two parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant2{Success, Error}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error>(this
            IVariant2<Success, Error> obj,
                Func<Success, Task> success, Func<Error, Task> error
            )
        {
            // Uses the same order as the synchronous Switch: success is tested, and error is the
            // unchecked fallback. The method is not marked async and awaits nothing, so the chosen
            // handler's Task is passed back exactly as the handler produced it.
            if (obj.Is<Success>())
            {
                // The caller gets the success handler's own task, with no wrapper. If the handler
                // throws before it produces a task, the exception leaves SwitchAsync at once
                // instead of being stored in a faulted task. If the handler returns null, the
                // caller gets null.
                return success(obj.Item1);
            }
            // An async lambda passed as error runs on the caller's thread up to its first
            // incomplete await, and only then does this line return its task.
            return error(obj.Item2);
        }
        /// <summary>
        /// Accepts two parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant2{Success, Error}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Result>(this
            IVariant2<Success, Error> obj,
                Func<Success, Result> success, Func<Error, Result> error
            )
        {
            // Dispatches exactly like Switch but returns the chosen handler's value unchanged.
            // Result is inferred from both delegates, so they must agree on one type. Handlers
            // returning int and string do not compile together unless Result is given explicitly.
            if (obj.Is<Success>())
            {
                // Example: for a value holding success 5, with handlers x => x * 2 and e => -1,
                // this line returns 10, and the error delegate is never invoked.
                return success(obj.Item1);
            }
            // Every value the success check does not claim ends here. Match therefore always
            // returns a value produced by exactly one handler and never supplies a default of its
            // own.
            return error(obj.Item2);
        }
        /// <summary>
        /// Accepts two parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant2{Success, Error}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Result>(this
            IVariant2<Success, Error> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error
            )
        {
            // Combines Match with SwitchAsync. The chosen handler's Task<Result> is returned
            // without being awaited, so the caller awaits it to get the value.
            if (obj.Is<Success>())
            {
                // Nothing is chained onto the task. The status, exceptions and cancellation the
                // caller observes are exactly the handler's own.
                return success(obj.Item1);
            }
            // A synchronous throw inside the error delegate, before it returns a task, escapes
            // MatchAsync immediately rather than appearing at the caller's await.
            return error(obj.Item2);
        }
        /// <summary>
        /// Accepts three parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant3{Success, Error,Inconclusive}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive>(this
            IVariant3<Success, Error, Inconclusive> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive
            )
        {
            // The checks run in declaration order and stop at the first true answer. Example: for
            // a value holding an Inconclusive, Is<Success> and Is<Error> both return false, so two
            // checks run and the inconclusive handler is called without a third check.
            if (obj.Is<Success>())
            {
                // The ItemN suffix matches the position of the type argument being tested. Item1
                // therefore always goes to the first handler; pairing a check with another suffix
                // would hand a handler the contents of a different slot.
                success(obj.Item1);
                // Returning here ends the chain. Without it, a success value would go on to the
                // Error test and, if that failed, fall into the inconclusive call as well.
                return;
            }
            // Reached only after the Success test returned false. When Success and Error are the
            // same type, this is the same call as the one above, so checking order alone decides
            // where such a value goes.
            if (obj.Is<Error>())
            {
                // Item2 is read only after the Error test succeeds; Item1 and Item3 are never read
                // on this path.
                error(obj.Item2);
                // Without this return, an error value would also run the inconclusive handler with
                // Item3.
                return;
            }
            // The fallback has no check of its own. It receives Item3 for every value the first
            // two checks did not claim, including a value for which Is answers false for all three
            // types.
            inconclusive(obj.Item3);
        }
        /// <summary>
        /// Accepts three parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant3{Success, Error,Inconclusive}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive>(this
            IVariant3<Success, Error, Inconclusive> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive
            )
        {
            // The dispatch order matches Switch. Each branch returns the handler's task at once,
            // so no later check runs after one returns true.
            if (obj.Is<Success>())
            {
                // The task is not awaited here. The caller must await or otherwise observe it,
                // because nothing in this method sees a failure that happens inside that task.
                return success(obj.Item1);
            }
            // Reached only when Is<Success> returned false. This is the last check made, since the
            // third slot is chosen by elimination.
            if (obj.Is<Error>())
            {
                // Passes Item2 to the error delegate and returns its task unchanged, including a
                // null task if the delegate returns one.
                return error(obj.Item2);
            }
            // Chosen after two false checks. An exception that the inconclusive delegate throws
            // before producing a task leaves SwitchAsync directly.
            return inconclusive(obj.Item3);
        }
        /// <summary>
        /// Accepts three parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant3{Success, Error,Inconclusive}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Result>(this
            IVariant3<Success, Error, Inconclusive> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive
            )
        {
            // Uses the same three-way chain as Switch, and the chosen handler's value becomes the
            // result. Example: with handlers s => "ok", e => "fail" and i => "unknown", a value
            // holding an Error yields "fail" after two checks.
            if (obj.Is<Success>())
            {
                // Returns at once, so the Error test is never evaluated for a success value.
                return success(obj.Item1);
            }
            // Error is tested before Inconclusive. Swapping these two checks would change the
            // outcome only for a value on which Is answers true for both types.
            if (obj.Is<Error>())
            {
                // Only the error delegate runs on this path; the inconclusive delegate may be null
                // without effect.
                return error(obj.Item2);
            }
            // Every path ends by returning a handler's value, so no default Result is ever
            // produced by this method.
            return inconclusive(obj.Item3);
        }
        /// <summary>
        /// Accepts three parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant3{Success, Error,Inconclusive}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Result>(this
            IVariant3<Success, Error, Inconclusive> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive
            )
        {
            // Same chain as Match, but the handlers return Task<Result>, and the selected task is
            // handed back without an await or a continuation.
            if (obj.Is<Success>())
            {
                // The caller sees the success handler's own task, so any cancellation or fault
                // recorded in it passes through untouched.
                return success(obj.Item1);
            }
            // Second and final check; a false answer here commits the value to the inconclusive
            // handler.
            if (obj.Is<Error>())
            {
                // Only Item2 is read on this path; Item1 and Item3 are not read.
                return error(obj.Item2);
            }
            // Chosen by elimination after two false checks; a null task from the inconclusive
            // delegate is returned as null.
            return inconclusive(obj.Item3);
        }
        /// <summary>
        /// Accepts four parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant4{Success, Error,Inconclusive,Excepton}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception>(this
            IVariant4<Success, Error, Inconclusive, Exception> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception
            )
        {
            // Within this method, the name Exception refers to the fourth type argument, not
            // System.Exception. A catch clause or throw written here with that name would bind to
            // the type parameter. The checks still run in declaration order.
            if (obj.Is<Success>())
            {
                // Example: for a success value, exactly one Is call is made, and the other three
                // delegates are never invoked, so any of them may be null.
                success(obj.Item1);
                return;
            }
            // Reached after one false check. Moving this test below the Inconclusive test would
            // change results only where Is answers true for both types.
            if (obj.Is<Error>())
            {
                // The handler gets Item2; the slot suffix must stay aligned with the position of
                // Error in the type argument list.
                error(obj.Item2);
                return;
            }
            // The third and final check. Example: a value holding the fourth kind fails Success,
            // Error and Inconclusive, so three Is calls run before the exception handler is
            // chosen.
            if (obj.Is<Inconclusive>())
            {
                // Item3 is read only on this path.
                inconclusive(obj.Item3);
                // Without this return, an inconclusive value would also be passed to the exception
                // handler with Item4.
                return;
            }
            // Fallback for the fourth slot; it is never tested by Is, so it also receives any
            // value that all three earlier checks rejected.
            exception(obj.Item4);
        }
        /// <summary>
        /// Accepts four parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant4{Success, Error,Inconclusive,Excepton}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception>(this
            IVariant4<Success, Error, Inconclusive, Exception> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception
            )
        {
            // Uses the same four-way order as Switch. Each branch returns the handler's task at
            // once, and nothing is awaited inside this method.
            if (obj.Is<Success>())
            {
                // A success value costs one Is call, and its task comes straight back from the
                // success delegate.
                return success(obj.Item1);
            }
            // Only reached after Is<Success> returned false.
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            // After three false answers, no check remains, so a false result here routes to the
            // exception delegate.
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // Exception is the type parameter here, so the delegate receives Item4 typed as the
            // fourth type argument. A synchronous throw inside it leaves SwitchAsync before any
            // task exists.
            return exception(obj.Item4);
        }
        /// <summary>
        /// Accepts four parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant4{Success, Error,Inconclusive,Excepton}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Result>(this
            IVariant4<Success, Error, Inconclusive, Exception> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception
            )
        {
            // Returns the chosen handler's value. All four delegates must produce the same Result
            // type, which is inferred from them unless it is given explicitly.
            if (obj.Is<Success>())
            {
                // Example: with a success value of 3 and s => s + 1, this returns 4 after one Is
                // call.
                return success(obj.Item1);
            }
            // Second in line; it is evaluated only for values that the Success test rejected.
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            // Item3 reaches the inconclusive delegate only after the Success and Error tests have
            // both returned false.
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // Every value unclaimed by the three checks above yields the exception delegate's
            // value, so this method always returns a handler's result.
            return exception(obj.Item4);
        }
        /// <summary>
        /// Accepts four parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant4{Success, Error,Inconclusive,Excepton}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Result>(this
            IVariant4<Success, Error, Inconclusive, Exception> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception
            )
        {
            // Same chain as Match over four slots; the selected Task<Result> is returned directly,
            // and the caller awaits it to get the value.
            if (obj.Is<Success>())
            {
                // No continuation is attached, so the task's outcome is exactly the success
                // handler's.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            // The last check made. A false answer here means the value goes to the fourth handler
            // with no further test.
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // A null task returned by the exception delegate reaches the caller as null.
            return exception(obj.Item4);
        }
        /// <summary>
        /// Accepts five parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant5{Success, Error,Inconclusive,Excepton,Cancellation}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation>(this
            IVariant5<Success, Error, Inconclusive, Exception, Cancellation> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation
            )
        {
            // Five slots tested in order: Success, Error, Inconclusive, Exception and then
            // Cancellation by elimination. Inside this method, Exception names the fourth type
            // argument and hides System.Exception.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                // The early return is what guarantees that only one handler runs per call. Each
                // branch in this method ends the same way.
                return;
            }
            // Reached after exactly one false check.
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            // Example: a value holding the third kind passes through two false checks and is
            // claimed here on the third Is call.
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            // This tests the fourth type argument, whatever type the caller supplied for it. It is
            // a check for System.Exception only when that is the supplied type.
            if (obj.Is<Exception>())
            {
                // Item4 goes to the exception delegate; Item5 is not read on this path.
                exception(obj.Item4);
                return;
            }
            // Four false answers lead here. The cancellation delegate then receives Item5 without
            // a check of its own, so a value that none of the four checks claimed also lands here.
            cancellation(obj.Item5);
        }
        /// <summary>
        /// Accepts five parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant5{Success, Error,Inconclusive,Excepton,Cancellation}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation>(this
            IVariant5<Success, Error, Inconclusive, Exception, Cancellation> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation
            )
        {
            // Same order as Switch with five slots. The method never awaits, so each branch hands
            // back the handler's task immediately.
            if (obj.Is<Success>())
            {
                // One Is call is enough for a success value, and its task is returned as is.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            // The third check runs only after the Success and Error tests have both failed.
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // The fourth and last check; whatever it rejects goes to the cancellation delegate.
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // Chosen by elimination. A synchronous exception from the cancellation delegate leaves
            // SwitchAsync directly instead of faulting a task.
            return cancellation(obj.Item5);
        }
        /// <summary>
        /// Accepts five parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant5{Success, Error,Inconclusive,Excepton,Cancellation}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Result>(this
            IVariant5<Success, Error, Inconclusive, Exception, Cancellation> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation
            )
        {
            // Returns the value of the one handler the chain selects. All five delegates must
            // share the inferred Result type.
            if (obj.Is<Success>())
            {
                // Example: with s => "done", a success value returns "done" after one Is call, and
                // the other four delegates are not touched.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            // Third test; reaching it means the first two returned false.
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // Example: a value holding the fourth kind makes four Is calls in total, the last of
            // them this one, and returns the exception delegate's value for Item4.
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // Every path returns a handler's value; for the fifth slot, that happens after exactly
            // four false checks.
            return cancellation(obj.Item5);
        }
        /// <summary>
        /// Accepts five parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant5{Success, Error,Inconclusive,Excepton,Cancellation}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Result>(this
            IVariant5<Success, Error, Inconclusive, Exception, Cancellation> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation
            )
        {
            // MatchAsync over five slots; the selected Task<Result> is returned without an await,
            // so awaiting it is the caller's job.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned as is, with no extra continuation.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            // The last check made; a false answer leaves only the cancellation slot.
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // Item5 goes to the cancellation delegate, and its task, or null, is what the caller
            // receives.
            return cancellation(obj.Item5);
        }
        /// <summary>
        /// Accepts six parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant6{Success, Error,Inconclusive,Excepton,Cancellation,Timeout}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout>(this
            IVariant6<Success, Error, Inconclusive, Exception, Cancellation, Timeout> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout
            )
        {
            // Six slots checked in declaration order; the sixth, Timeout, is the unchecked
            // fallback. As in the smaller overloads, the first true answer decides, and only that
            // handler runs.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                // Ends the call after the success handler, so none of the five remaining checks
                // runs for a success value.
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            // Example: an inconclusive value is claimed here on the third Is call, and its handler
            // gets Item3.
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            // Exception here is the fourth type argument of this method, not System.Exception.
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            // The final check. Example: a value holding the fifth kind is claimed here after four
            // false checks, on the fifth Is call.
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            // Reached after five false answers; the timeout delegate receives Item6 for every
            // value that the five checks above did not claim.
            timeout(obj.Item6);
        }
        /// <summary>
        /// Accepts six parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant6{Success, Error,Inconclusive,Excepton,Cancellation,Timeout}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout>(this
            IVariant6<Success, Error, Inconclusive, Exception, Cancellation, Timeout> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout
            )
        {
            // Six-way dispatch returning the chosen handler's task directly; no check runs after
            // the first true answer.
            if (obj.Is<Success>())
            {
                // A success value costs one Is call; its task is returned untouched.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // The last check made; a false answer routes the value to the timeout delegate.
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // Chosen after five false checks; if the timeout delegate throws before returning a
            // task, the exception propagates out of SwitchAsync immediately.
            return timeout(obj.Item6);
        }
        /// <summary>
        /// Accepts six parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant6{Success, Error,Inconclusive,Excepton,Cancellation,Timeout}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Result>(this
            IVariant6<Success, Error, Inconclusive, Exception, Cancellation, Timeout> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout
            )
        {
            // Six-slot Match; the chosen handler's value is returned unchanged, and all six
            // delegates must agree on Result.
            if (obj.Is<Success>())
            {
                // Example: with s => 1 and the other handlers returning 0, a success value yields
                // 1 after a single check.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // Fifth and final test; it runs only when the four tests above returned false.
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // Reached after five false checks. Both the fifth and sixth slots therefore cost five
            // Is calls, and the sixth has no test of its own.
            return timeout(obj.Item6);
        }
        /// <summary>
        /// Accepts six parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="IVariant6{Success, Error,Inconclusive,Excepton,Cancellation,Timeout}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Result>(this
            IVariant6<Success, Error, Inconclusive, Exception, Cancellation, Timeout> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout
            )
        {
            // Six-slot MatchAsync; the selected Task<Result> is passed back without awaiting, so
            // its faults surface at the caller's await.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned unchanged.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            // The last of five checks.
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // The timeout delegate's task, including a null one, is returned as is.
            return timeout(obj.Item6);
        }
        /// <summary>
        /// Accepts seven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union7{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition>(this
            Union7<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition
            )
        {
            // From seven slots up, the receiver is the Union7 type rather than an IVariant
            // interface, so this overload applies to receivers whose static type is, or converts
            // to, Union7 with these type arguments. The dispatch chain itself is unchanged:
            // ordered checks, first true answer wins, and the last slot is the fallback.
            if (obj.Is<Success>())
            {
                // Only the success delegate runs for a success value; the six other delegates may
                // be null without effect.
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            // Example: a value holding the fifth kind fails the first four checks and is claimed
            // here on the fifth Is call.
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            // The last check made. Item6 is read only when it answers true.
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            // Reached after six false checks. The precondition delegate receives Item7 for any
            // value that none of the six type checks claimed.
            precondition(obj.Item7);
        }
        /// <summary>
        /// Accepts seven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union7{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition>(this
            Union7<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition
            )
        {
            // Seven-way dispatch on Union7, returning the chosen handler's task without awaiting
            // it.
            if (obj.Is<Success>())
            {
                // One Is call, and then the success delegate's task is returned unchanged.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // Sixth and final check; any value rejected here is committed to the precondition
            // slot.
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // A synchronous exception from the precondition delegate leaves SwitchAsync directly
            // rather than faulting a task.
            return precondition(obj.Item7);
        }
        /// <summary>
        /// Accepts seven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union7{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, Result>(this
            Union7<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition
            )
        {
            // Seven-slot Match on Union7; the chosen delegate's Result is returned unchanged, and
            // all seven must share that type.
            if (obj.Is<Success>())
            {
                // Returns at once, so the remaining six checks are skipped for a success value.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // Example: a timeout value goes through five false checks before this one returns
            // true, six Is calls in total, and the delegate gets Item6.
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // The fallback; the precondition delegate's value is returned after six false checks.
            return precondition(obj.Item7);
        }
        /// <summary>
        /// Accepts seven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union7{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, Result>(this
            Union7<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition
            )
        {
            // Seven-slot MatchAsync on Union7; the selected Task<Result> is returned directly, and
            // the caller awaits it.
            if (obj.Is<Success>())
            {
                // The success handler's own task is returned, with no continuation added.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // The last test; a false answer leaves only the precondition slot.
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // Item7 goes to the precondition delegate, whose task is returned as is.
            return precondition(obj.Item7);
        }
        /// <summary>
        /// Accepts eight parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union8{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck>(this
            Union8<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck
            )
        {
            // Eight slots on Union8, tested in declaration order, with SecurityCheck as the
            // unchecked fallback. If two type arguments are the same type, their tests are the
            // same Is call, and the earlier position is tried first.
            if (obj.Is<Success>())
            {
                // A success value makes one Is call and runs only this delegate.
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            // Example: a value holding the sixth kind is claimed here on the sixth Is call after
            // five false answers.
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            // The seventh and last check. Both the seventh and eighth slots are reached after
            // seven Is calls; this one claims the seventh.
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            // Reached after seven false checks; Item8 goes to the securityCheck delegate even
            // though no Is<SecurityCheck> test is ever made.
            securityCheck(obj.Item8);
        }
        /// <summary>
        /// Accepts eight parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union8{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck>(this
            Union8<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck
            )
        {
            // Eight-way dispatch returning the chosen handler's task directly, with nothing
            // awaited in this method.
            if (obj.Is<Success>())
            {
                // The success delegate's task is returned unchanged after a single check.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // The last of seven checks; values it rejects go to the securityCheck delegate.
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // Chosen by elimination. A null task from the delegate reaches the caller as null.
            return securityCheck(obj.Item8);
        }
        /// <summary>
        /// Accepts eight parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union8{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Result>(this
            Union8<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck
            )
        {
            // Eight-slot Match on Union8; all eight delegates must produce the same inferred
            // Result.
            if (obj.Is<Success>())
            {
                // Example: with s => true and the rest returning false, a success value returns
                // true after one check.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // The seventh check runs only when the first six returned false.
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // The securityCheck delegate's value is returned for every value the seven checks
            // above did not claim.
            return securityCheck(obj.Item8);
        }
        /// <summary>
        /// Accepts eight parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union8{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Result>(this
            Union8<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck
            )
        {
            // Eight-slot MatchAsync on Union8; the selected Task<Result> is returned without
            // awaiting.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned exactly as produced.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            // The final check before the fallback slot.
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // Item8 goes to the securityCheck delegate, and its task is returned unchanged.
            return securityCheck(obj.Item8);
        }
        /// <summary>
        /// Accepts nine parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union9{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden>(this
            Union9<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden
            )
        {
            // Nine slots on Union9, with Forbidden as the unchecked fallback. Checks run in
            // declaration order, and each branch returns after its handler, so exactly one
            // delegate runs.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                // Without this return, a success value would continue through the eight remaining
                // checks and could run a second handler.
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            // Example: a value holding the seventh kind is claimed here on the seventh Is call;
            // the two later slots are not tested.
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            // The eighth and final check; a false answer means the ninth slot.
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            // Reached after eight false checks. The forbidden delegate gets Item9 for any value
            // that none of the eight tests claimed.
            forbidden(obj.Item9);
        }
        /// <summary>
        /// Accepts nine parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union9{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden>(this
            Union9<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden
            )
        {
            // Nine-way dispatch returning the chosen handler's task directly. The task is not
            // awaited, so faults inside it surface only where the caller observes it.
            if (obj.Is<Success>())
            {
                // A single Is call, and then the success delegate's task is returned.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // The last check; values it rejects go to the forbidden delegate.
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // A synchronous exception thrown by the forbidden delegate escapes SwitchAsync before
            // any task exists.
            return forbidden(obj.Item9);
        }
        /// <summary>
        /// Accepts nine parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union9{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, Result>(this
            Union9<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden
            )
        {
            // Nine-slot Match on Union9; the chosen delegate's value is returned unchanged.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            // Example: a timeout value fails five checks and is claimed on this sixth Is call,
            // returning the timeout delegate's value for Item6.
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // The eighth check runs only after seven false answers.
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // Every unclaimed value yields the forbidden delegate's result, so Match always
            // returns some handler's value.
            return forbidden(obj.Item9);
        }
        /// <summary>
        /// Accepts nine parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union9{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, Result>(this
            Union9<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden
            )
        {
            // Nine-slot MatchAsync on Union9; the selected Task<Result> is handed back without an
            // await.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned as is.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            // The last of eight checks.
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // Item9 goes to the forbidden delegate, and its task is returned unchanged.
            return forbidden(obj.Item9);
        }
        /// <summary>
        /// Accepts ten parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union10{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest>(this
            Union10<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest
            )
        {
            // Ten slots on Union10, with BadRequest as the unchecked fallback. The cost grows with
            // position: the slot at position k, for k below ten, takes k Is calls, and the tenth
            // takes nine.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                // Returning stops the remaining nine checks from running for a success value.
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            // The ninth and final check. Example: a forbidden value is claimed here after eight
            // false answers.
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            // Reached after nine false checks; the badRequest delegate receives Item10 for any
            // value that no earlier test claimed.
            badRequest(obj.Item10);
        }
        /// <summary>
        /// Accepts ten parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union10{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest>(this
            Union10<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest
            )
        {
            // Ten-way dispatch returning the chosen handler's task without awaiting it.
            if (obj.Is<Success>())
            {
                // One check, and then the success delegate's task is returned unchanged.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // The last check made; a false answer commits the value to the badRequest slot.
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // Chosen by elimination; a null task from the badRequest delegate is returned as null.
            return badRequest(obj.Item10);
        }
        /// <summary>
        /// Accepts ten parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union10{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, Result>(this
            Union10<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest
            )
        {
            // Ten-slot Match on Union10; all ten delegates must share the inferred Result type.
            if (obj.Is<Success>())
            {
                // Example: with s => 200 and the other handlers returning other numbers, a success
                // value returns 200 after one Is call.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // The ninth check runs only when the first eight have returned false.
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // Item10 reaches the badRequest delegate after nine false checks, and its value is
            // returned.
            return badRequest(obj.Item10);
        }
        /// <summary>
        /// Accepts ten parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union10{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, Result>(this
            Union10<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest
            )
        {
            // Ten-slot MatchAsync on Union10; the selected Task<Result> is returned directly, and
            // the caller awaits it for the value.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned with no continuation.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            // The last of nine checks.
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // The badRequest delegate's task is returned exactly as produced.
            return badRequest(obj.Item10);
        }
        /// <summary>
        /// Accepts eleven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union11{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound>(this
            Union11<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound
            )
        {
            // Eleven slots on Union11, with NotFound as the unchecked fallback. Inside this
            // method, Exception and Timeout are type parameters; Exception hides System.Exception
            // here.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            // The tenth and final check. Example: a value holding the tenth kind fails nine checks
            // and is claimed on this tenth Is call.
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            // Reached after ten false checks; the notFound delegate gets Item11 for any value that
            // none of the ten tests claimed.
            notFound(obj.Item11);
        }
        /// <summary>
        /// Accepts eleven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union11{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound>(this
            Union11<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound
            )
        {
            // Eleven-way dispatch returning the chosen handler's task directly, without awaiting
            // it.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // The last check; values it rejects go to the notFound delegate.
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // A synchronous throw from the notFound delegate leaves SwitchAsync at once rather
            // than faulting a task.
            return notFound(obj.Item11);
        }
        /// <summary>
        /// Accepts eleven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union11{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, Result>(this
            Union11<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound
            )
        {
            // Eleven-slot Match on Union11; the selected delegate's value is returned unchanged.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // The tenth check runs only after nine false answers.
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // Every value unclaimed above yields the notFound delegate's value for Item11.
            return notFound(obj.Item11);
        }
        /// <summary>
        /// Accepts eleven parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union11{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, Result>(this
            Union11<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound
            )
        {
            // Eleven-slot MatchAsync on Union11; the selected Task<Result> is returned without an
            // await.
            if (obj.Is<Success>())
            {
                // The success handler's task is returned as produced after one Is call.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            // The last of ten checks.
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // Item11 goes to the notFound delegate; its task, or null, is what the caller
            // receives.
            return notFound(obj.Item11);
        }
        /// <summary>
        /// Accepts twelve parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union12{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule>(this
            Union12<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound, Action<DomainRule> domainRule
            )
        {
            // Twelve slots on Union12, with DomainRule as the unchecked fallback. With repeated
            // type arguments, the earlier position always gets the first chance at the shared Is
            // call.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            // The eleventh and final check. Example: a value holding the eleventh kind is claimed
            // here after ten false answers.
            if (obj.Is<NotFound>())
            {
                notFound(obj.Item11);
                return;
            }
            // Reached after eleven false checks; the domainRule delegate receives Item12 for any
            // value the tests above did not claim.
            domainRule(obj.Item12);
        }
        /// <summary>
        /// Accepts twelve parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union12{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule>(this
            Union12<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound, Func<DomainRule, Task> domainRule
            )
        {
            // Twelve-way dispatch returning the chosen handler's task directly.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // The last check made; a false answer leaves only the domainRule slot.
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // Chosen by elimination; the domainRule delegate's task is returned unchanged.
            return domainRule(obj.Item12);
        }
        /// <summary>
        /// Accepts twelve parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union12{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Result>(this
            Union12<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound, Func<DomainRule, Result> domainRule
            )
        {
            // Twelve-slot Match on Union12; all twelve delegates must agree on Result.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // The eleventh check, reached only after ten false answers.
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // The domainRule delegate's value is returned after eleven false checks.
            return domainRule(obj.Item12);
        }
        /// <summary>
        /// Accepts twelve parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union12{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Result>(this
            Union12<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound, Func<DomainRule, Task<Result>> domainRule
            )
        {
            // Twelve-slot MatchAsync on Union12; the selected Task<Result> is returned without
            // awaiting.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            // The last of eleven checks.
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // Item12 goes to the domainRule delegate, and its task is returned as is.
            return domainRule(obj.Item12);
        }
        /// <summary>
        /// Accepts thirteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union13{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict>(this
            Union13<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound, Action<DomainRule> domainRule, Action<Conflict> conflict
            )
        {
            // Thirteen slots on Union13, with Conflict as the unchecked fallback. Only the
            // delegate for the winning slot is invoked, so the other twelve may be null without
            // effect.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            if (obj.Is<NotFound>())
            {
                notFound(obj.Item11);
                return;
            }
            // The twelfth and final check. Example: a domainRule value fails eleven checks and is
            // claimed here on the twelfth Is call.
            if (obj.Is<DomainRule>())
            {
                domainRule(obj.Item12);
                return;
            }
            // Reached after twelve false checks; the conflict delegate gets Item13 for any value
            // that no earlier test claimed.
            conflict(obj.Item13);
        }
        /// <summary>
        /// Accepts thirteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union13{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict>(this
            Union13<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound, Func<DomainRule, Task> domainRule, Func<Conflict, Task> conflict
            )
        {
            // Thirteen-way dispatch returning the chosen handler's task without an await.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // The last check; values it rejects go to the conflict delegate.
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // A synchronous exception from the conflict delegate escapes SwitchAsync before any
            // task is returned.
            return conflict(obj.Item13);
        }
        /// <summary>
        /// Accepts thirteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union13{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, Result>(this
            Union13<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound, Func<DomainRule, Result> domainRule, Func<Conflict, Result> conflict
            )
        {
            // Thirteen-slot Match on Union13; the chosen delegate's value is returned unchanged.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // The twelfth check runs only after eleven false answers.
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // Every value unclaimed by the twelve tests yields the conflict delegate's value.
            return conflict(obj.Item13);
        }
        /// <summary>
        /// Accepts thirteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union13{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, Result>(this
            Union13<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound, Func<DomainRule, Task<Result>> domainRule, Func<Conflict, Task<Result>> conflict
            )
        {
            // Thirteen-slot MatchAsync on Union13; the selected Task<Result> is returned directly.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            // The last of twelve checks.
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // Item13 goes to the conflict delegate, whose task is returned unchanged.
            return conflict(obj.Item13);
        }
        /// <summary>
        /// Accepts fourteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union14{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit>(this
            Union14<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound, Action<DomainRule> domainRule, Action<Conflict> conflict, Action<RateLimit> rateLimit
            )
        {
            // Fourteen slots on Union14, with RateLimit as the unchecked fallback. Each branch
            // returns right after its handler, so exactly one delegate runs per call.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            if (obj.Is<NotFound>())
            {
                notFound(obj.Item11);
                return;
            }
            if (obj.Is<DomainRule>())
            {
                domainRule(obj.Item12);
                return;
            }
            // The thirteenth and final check. Example: a conflict value is claimed here after
            // twelve false answers.
            if (obj.Is<Conflict>())
            {
                conflict(obj.Item13);
                return;
            }
            // Reached after thirteen false checks; the rateLimit delegate receives Item14 for any
            // value the tests above did not claim.
            rateLimit(obj.Item14);
        }
        /// <summary>
        /// Accepts fourteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union14{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit>(this
            Union14<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound, Func<DomainRule, Task> domainRule, Func<Conflict, Task> conflict, Func<RateLimit, Task> rateLimit
            )
        {
            // Fourteen-way dispatch returning the chosen handler's task directly, with nothing
            // awaited.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // The last check made; a false answer routes to the rateLimit slot.
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // Chosen by elimination; a null task from the rateLimit delegate reaches the caller as
            // null.
            return rateLimit(obj.Item14);
        }
        /// <summary>
        /// Accepts fourteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union14{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, Result>(this
            Union14<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound, Func<DomainRule, Result> domainRule, Func<Conflict, Result> conflict, Func<RateLimit, Result> rateLimit
            )
        {
            // Fourteen-slot Match on Union14; all fourteen delegates must produce the same Result
            // type.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // The thirteenth check runs only when the twelve before it returned false.
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // The rateLimit delegate's value is returned after thirteen false checks.
            return rateLimit(obj.Item14);
        }
        /// <summary>
        /// Accepts fourteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union14{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, Result>(this
            Union14<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound, Func<DomainRule, Task<Result>> domainRule, Func<Conflict, Task<Result>> conflict, Func<RateLimit, Task<Result>> rateLimit
            )
        {
            // Fourteen-slot MatchAsync on Union14; the selected Task<Result> is returned without
            // awaiting.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            // The last of thirteen checks.
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // Item14 goes to the rateLimit delegate, and its task is returned unchanged.
            return rateLimit(obj.Item14);
        }
        /// <summary>
        /// Accepts fifteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union15{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError>(this
            Union15<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound, Action<DomainRule> domainRule, Action<Conflict> conflict, Action<RateLimit> rateLimit, Action<TechnicalError> technicalError
            )
        {
            // Fifteen slots on Union15, with TechnicalError as the unchecked fallback. Order is
            // fixed by declaration, and the first true answer decides the handler.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            if (obj.Is<NotFound>())
            {
                notFound(obj.Item11);
                return;
            }
            if (obj.Is<DomainRule>())
            {
                domainRule(obj.Item12);
                return;
            }
            if (obj.Is<Conflict>())
            {
                conflict(obj.Item13);
                return;
            }
            // The fourteenth and final check. Example: a rateLimit value is claimed here on the
            // fourteenth Is call after thirteen false answers.
            if (obj.Is<RateLimit>())
            {
                rateLimit(obj.Item14);
                return;
            }
            // Reached after fourteen false checks; the technicalError delegate gets Item15 for any
            // value that no test claimed.
            technicalError(obj.Item15);
        }
        /// <summary>
        /// Accepts fifteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union15{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError>(this
            Union15<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound, Func<DomainRule, Task> domainRule, Func<Conflict, Task> conflict, Func<RateLimit, Task> rateLimit, Func<TechnicalError, Task> technicalError
            )
        {
            // Fifteen-way dispatch returning the chosen handler's task directly.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // The last check; values it rejects go to the technicalError delegate.
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // A synchronous throw from the technicalError delegate leaves SwitchAsync immediately.
            return technicalError(obj.Item15);
        }
        /// <summary>
        /// Accepts fifteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union15{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, Result>(this
            Union15<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound, Func<DomainRule, Result> domainRule, Func<Conflict, Result> conflict, Func<RateLimit, Result> rateLimit, Func<TechnicalError, Result> technicalError
            )
        {
            // Fifteen-slot Match on Union15; the chosen delegate's value is returned unchanged.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // The fourteenth check, reached after thirteen false answers.
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // Every value unclaimed above yields the technicalError delegate's value for Item15.
            return technicalError(obj.Item15);
        }
        /// <summary>
        /// Accepts fifteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union15{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, Result>(this
            Union15<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound, Func<DomainRule, Task<Result>> domainRule, Func<Conflict, Task<Result>> conflict, Func<RateLimit, Task<Result>> rateLimit, Func<TechnicalError, Task<Result>> technicalError
            )
        {
            // Fifteen-slot MatchAsync on Union15; the selected Task<Result> is returned without an
            // await.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            // The last of fourteen checks.
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // Item15 goes to the technicalError delegate, whose task is returned as is.
            return technicalError(obj.Item15);
        }
        /// <summary>
        /// Accepts sixteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union16{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError,UnhandledError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Switch(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod, MyUnhandledErrorMethod);
        /// </code>
        /// </summary>
        public static void Switch<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError>(this
            Union16<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError> obj,
                Action<Success> success, Action<Error> error, Action<Inconclusive> inconclusive, Action<Exception> exception, Action<Cancellation> cancellation, Action<Timeout> timeout, Action<Precondition> precondition, Action<SecurityCheck> securityCheck, Action<Forbidden> forbidden, Action<BadRequest> badRequest, Action<NotFound> notFound, Action<DomainRule> domainRule, Action<Conflict> conflict, Action<RateLimit> rateLimit, Action<TechnicalError> technicalError, Action<UnhandledError> unhandledError
            )
        {
            // Sixteen slots on Union16, the largest form, with UnhandledError as the unchecked
            // fallback. The last two slots each cost fifteen Is calls; every earlier slot at
            // position k costs k calls.
            if (obj.Is<Success>())
            {
                success(obj.Item1);
                // Ending here skips all fifteen remaining checks for a success value.
                return;
            }
            if (obj.Is<Error>())
            {
                error(obj.Item2);
                return;
            }
            if (obj.Is<Inconclusive>())
            {
                inconclusive(obj.Item3);
                return;
            }
            if (obj.Is<Exception>())
            {
                exception(obj.Item4);
                return;
            }
            if (obj.Is<Cancellation>())
            {
                cancellation(obj.Item5);
                return;
            }
            if (obj.Is<Timeout>())
            {
                timeout(obj.Item6);
                return;
            }
            if (obj.Is<Precondition>())
            {
                precondition(obj.Item7);
                return;
            }
            if (obj.Is<SecurityCheck>())
            {
                securityCheck(obj.Item8);
                return;
            }
            if (obj.Is<Forbidden>())
            {
                forbidden(obj.Item9);
                return;
            }
            if (obj.Is<BadRequest>())
            {
                badRequest(obj.Item10);
                return;
            }
            if (obj.Is<NotFound>())
            {
                notFound(obj.Item11);
                return;
            }
            if (obj.Is<DomainRule>())
            {
                domainRule(obj.Item12);
                return;
            }
            if (obj.Is<Conflict>())
            {
                conflict(obj.Item13);
                return;
            }
            if (obj.Is<RateLimit>())
            {
                rateLimit(obj.Item14);
                return;
            }
            // The fifteenth and final check. Example: a technicalError value fails fourteen checks
            // and is claimed on this fifteenth Is call.
            if (obj.Is<TechnicalError>())
            {
                technicalError(obj.Item15);
                return;
            }
            // Reached after fifteen false checks; the unhandledError delegate receives Item16 for
            // any value that none of the fifteen tests claimed.
            unhandledError(obj.Item16);
        }
        /// <summary>
        /// Accepts sixteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union16{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError,UnhandledError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.SwitchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod, MyUnhandledErrorMethod);
        /// </code>
        /// </summary>
        public static Task SwitchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError>(this
            Union16<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError> obj,
                Func<Success, Task> success, Func<Error, Task> error, Func<Inconclusive, Task> inconclusive, Func<Exception, Task> exception, Func<Cancellation, Task> cancellation, Func<Timeout, Task> timeout, Func<Precondition, Task> precondition, Func<SecurityCheck, Task> securityCheck, Func<Forbidden, Task> forbidden, Func<BadRequest, Task> badRequest, Func<NotFound, Task> notFound, Func<DomainRule, Task> domainRule, Func<Conflict, Task> conflict, Func<RateLimit, Task> rateLimit, Func<TechnicalError, Task> technicalError, Func<UnhandledError, Task> unhandledError
            )
        {
            // Sixteen-way dispatch returning the chosen handler's task directly, with no await and
            // no continuation.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // The last check made; a false answer commits the value to the unhandledError slot.
            if (obj.Is<TechnicalError>())
            {
                return technicalError(obj.Item15);
            }
            // Chosen by elimination; a synchronous exception from the unhandledError delegate
            // escapes SwitchAsync before any task exists.
            return unhandledError(obj.Item16);
        }
        /// <summary>
        /// Accepts sixteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union16{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError,UnhandledError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.Match(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod, MyUnhandledErrorMethod);
        /// </code>
        /// </summary>
        public static Result Match<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError, Result>(this
            Union16<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError> obj,
                Func<Success, Result> success, Func<Error, Result> error, Func<Inconclusive, Result> inconclusive, Func<Exception, Result> exception, Func<Cancellation, Result> cancellation, Func<Timeout, Result> timeout, Func<Precondition, Result> precondition, Func<SecurityCheck, Result> securityCheck, Func<Forbidden, Result> forbidden, Func<BadRequest, Result> badRequest, Func<NotFound, Result> notFound, Func<DomainRule, Result> domainRule, Func<Conflict, Result> conflict, Func<RateLimit, Result> rateLimit, Func<TechnicalError, Result> technicalError, Func<UnhandledError, Result> unhandledError
            )
        {
            // Sixteen-slot Match on Union16; all sixteen delegates must share the inferred Result
            // type.
            if (obj.Is<Success>())
            {
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // The fifteenth check, reached only after fourteen false answers.
            if (obj.Is<TechnicalError>())
            {
                return technicalError(obj.Item15);
            }
            // The unhandledError delegate's value is returned after fifteen false checks, so Match
            // always yields a handler's result.
            return unhandledError(obj.Item16);
        }
        /// <summary>
        /// Accepts sixteen parameters consisting of delegates with handling for success and error.
        /// <para/>Matches the result of an <see cref="Union16{Success, Error,Inconclusive,Excepton,Cancellation,Timeout,Precondition,SecurityCheck,Forbidden,BadRequest,NotFound,DomainRule,Conflict,RateLimit,TechnicalError,UnhandledError}"/> instance against its inner types.
        /// <para/>For example:
        /// <code>
        /// myResult.MatchAsync(
        ///     MySuccessMethod, MyErrorMethod, MyInconclusiveMethod, MyExceptionMethod, MyCancellationMethod, MyTimeoutMethod, MyPreconditionMethod, MySecurityCheckMethod, MyForbiddenMethod, MyBadRequestMethod, MyNotFoundMethod, MyDomainRuleMethod, MyConflictMethod, MyRateLimitMethod, MyTechnicalErrorMethod, MyUnhandledErrorMethod);
        /// </code>
        /// </summary>
        public static Task<Result> MatchAsync<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError, Result>(this
            Union16<Success, Error, Inconclusive, Exception, Cancellation, Timeout, Precondition, SecurityCheck, Forbidden, BadRequest, NotFound, DomainRule, Conflict, RateLimit, TechnicalError, UnhandledError> obj,
                Func<Success, Task<Result>> success, Func<Error, Task<Result>> error, Func<Inconclusive, Task<Result>> inconclusive, Func<Exception, Task<Result>> exception, Func<Cancellation, Task<Result>> cancellation, Func<Timeout, Task<Result>> timeout, Func<Precondition, Task<Result>> precondition, Func<SecurityCheck, Task<Result>> securityCheck, Func<Forbidden, Task<Result>> forbidden, Func<BadRequest, Task<Result>> badRequest, Func<NotFound, Task<Result>> notFound, Func<DomainRule, Task<Result>> domainRule, Func<Conflict, Task<Result>> conflict, Func<RateLimit, Task<Result>> rateLimit, Func<TechnicalError, Task<Result>> technicalError, Func<UnhandledError, Task<Result>> unhandledError
            )
        {
            // Sixteen-slot MatchAsync on Union16; the selected Task<Result> is returned without
            // awaiting, and the caller awaits it for the value.
            if (obj.Is<Success>())
            {
                // One Is call, and then the success handler's own task is returned.
                return success(obj.Item1);
            }
            if (obj.Is<Error>())
            {
                return error(obj.Item2);
            }
            if (obj.Is<Inconclusive>())
            {
                return inconclusive(obj.Item3);
            }
            if (obj.Is<Exception>())
            {
                return exception(obj.Item4);
            }
            if (obj.Is<Cancellation>())
            {
                return cancellation(obj.Item5);
            }
            if (obj.Is<Timeout>())
            {
                return timeout(obj.Item6);
            }
            if (obj.Is<Precondition>())
            {
                return precondition(obj.Item7);
            }
            if (obj.Is<SecurityCheck>())
            {
                return securityCheck(obj.Item8);
            }
            if (obj.Is<Forbidden>())
            {
                return forbidden(obj.Item9);
            }
            if (obj.Is<BadRequest>())
            {
                return badRequest(obj.Item10);
            }
            if (obj.Is<NotFound>())
            {
                return notFound(obj.Item11);
            }
            if (obj.Is<DomainRule>())
            {
                return domainRule(obj.Item12);
            }
            if (obj.Is<Conflict>())
            {
                return conflict(obj.Item13);
            }
            if (obj.Is<RateLimit>())
            {
                return rateLimit(obj.Item14);
            }
            // The last of fifteen checks.
            if (obj.Is<TechnicalError>())
            {
                return technicalError(obj.Item15);
            }
            // Item16 goes to the unhandledError delegate; its task, or null, is returned exactly
            // as produced.
            return unhandledError(obj.Item16);
        }
    }
}
