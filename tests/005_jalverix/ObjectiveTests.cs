/*
 * Checks objective-function terms. It covers their values on small inputs, their analytic
 * gradients against central differences, a composed objective, a fixed-step minimiser run, and the
 * rejection of bad dimensions. NumericGradient and AssertGradient are shared by the gradient
 * checks.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests.jalverix
{
    public class ObjectiveTests
    {
        // Central differences of the function's own value.
        static double[] NumericGradient(ObjectiveFunction f, double[] x)
        {
            // For each coordinate, copies of x are moved by +1e-6 and -1e-6, and the value
            // difference is divided by 2e-6. The clones leave x unchanged for the later
            // coordinates.
            return x.Select((_, i) =>
            {
                double[] a = (double[])x.Clone(), b = (double[])x.Clone();
                a[i] += 1e-6; b[i] -= 1e-6;
                return (f.Evaluate(a) - f.Evaluate(b)) / 2e-6;
            }).ToArray();
        }

        static void AssertGradient(ObjectiveFunction f, double[] x)
        {
            // Agreement to three places is loose enough to absorb the truncation error of the
            // difference.
            double[] analytic = f.EvaluateGradient(x), numeric = NumericGradient(f, x);
            for (int i = 0; i < x.Length; i++)
                Assert.Equal(numeric[i], analytic[i], 3);
        }

        [Fact]
        public void TermsGiveValueAndGradient()
        {
            // Values from the terms' own worked examples.
            Assert.Equal(3d, new SumOfSquaresFunction(4).Evaluate(new[] { 1d, 2, 0, 1 }), 12);
            Assert.Equal(25d, new PNormFunction(2, 1).Evaluate(new[] { 3d, 4, 0, 0 }), 12);
            // With the target at the origin, this term gives 4 at (1,1), with gradient (8,8).
            var target = new TargetHolder();
            target.Target(new[] { 0d, 0 });
            var power = new SpeakerPowerFunction(1, target, 2);
            Assert.Equal(4d, power.Evaluate(new[] { 1d, 1 }), 12);
            Assert.Equal(new[] { 8d, 8 }, power.EvaluateGradient(new[] { 1d, 1 }));

            var x = new[] { 0.3, -1.2, 2.0, 0.7 };
            AssertGradient(new SumOfSquaresFunction(4), x);
            AssertGradient(new PNormFunction(2, 20), x);
            // The target is re-set to four entries before the four-coordinate gradient check.
            target.Target(new[] { 1d, 0, 0, 1 });
            AssertGradient(new SpeakerPowerFunction(2, target, 3), x);
        }

        [Fact]
        public void CombinedObjectiveHasConsistentGradient()
        {
            // A headroom-like term: log(p-norm / mean power), plus a stability term (log power)^2.
            var sum = new SumOfSquaresFunction(4);
            var headroom = new LogarithmFunction(new CompositionFunction(new PNormFunction(2, 20), sum));
            var stability = new ProductFunction(new LogarithmFunction(sum), new LogarithmFunction(sum));
            var total = new SumFunction(new ObjectiveFunction[] { headroom, stability, new ProductFunction(new ConstantFunction(4, 0.5), new SquareRootFunction(sum)) });
            // None of the logarithms here sees zero, because x is not the zero vector.
            AssertGradient(total, new[] { 0.3, -1.2, 2.0, 0.7 });
            // The ratio term does not change with the overall scale of x.
            Assert.Equal(headroom.Evaluate(new[] { 1d, 2, 3, 4 }), headroom.Evaluate(new[] { 2d, 4, 6, 8 }), 9);
        }

        [Fact]
        public void MinimiserReducesObjective()
        {
            var target = new TargetHolder();
            target.Target(new[] { 1d, -2, 0.5, 3 });
            var objective = new SumFunction(new ObjectiveFunction[] { new SpeakerPowerFunction(2, target, 1), new ProductFunction(new ConstantFunction(4, 0.01), new SumOfSquaresFunction(4)) });
            // Fixed steps of size 10, capped at 1000 iterations.
            var optimizer = new SourceFitOptimizer(objective) { StepSize = 10d, StepMode = StepMode.Fixed };
            optimizer.StopCriteria = new StopCriteria { MaxIterations = 1000, Tolerance = 1e-9, MaxDuration = 10 };
            optimizer.Parameters = new double[4];
            double start = objective.Evaluate(new double[4]);
            IterationStatus status = IterationStatus.Running;
            // The loop stops as soon as Iterate reports anything but Running.
            for (int i = 0; i < 1000 && status == IterationStatus.Running; i++)
                status = optimizer.Iterate();
            Assert.NotEqual(IterationStatus.Failed, status);
            // Besides not failing, the run must cut the objective below 5% of its value at the
            // zero start.
            Assert.True(optimizer.Value < 0.05 * start);
            Assert.Equal(1d / 1.005, optimizer.Parameters[0], 3);
        }

        [Fact]
        public void TermsRejectBadShapes()
        {
            // Assert.Throws<Exception> passes only for exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new SumOfSquaresFunction(3));
            Assert.Throws<Exception>(() => new SumOfSquaresFunction(0));
            Assert.Throws<Exception>(() => new SpeakerPowerFunction(1, new TargetHolder(), 0));
            // Without a target the smoothness term is zero.
            Assert.Equal(0d, new SpeakerPowerFunction(1, new TargetHolder(), 2).Evaluate(new[] { 5d, 5 }));
        }
    }
}
