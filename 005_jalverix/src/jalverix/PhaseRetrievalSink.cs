/*
 * Turns the input's filter models into complex control coefficients. It runs a conjugate-gradient
 * solver once for each regularisation value from Iterations to Stride, and each run is
 * warm-started from the previous run's result. All runs share one flat array x, split into blocks
 * of 2 × MaxIterations doubles indexed by regularisation value, with real and imaginary parts
 * interleaved. After the last run, x is regrouped into one coefficient object per iteration index
 * and written to the output, and progress is reported as runs finish. An invalid output status
 * stops the work between solver steps.
 */
using s4fub;
using s4no;
using s4ob;
using s4si;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace jalverix
{
    internal class PhaseRetrievalSink : OptimizerBase
    {
        /// <summary>
        /// Caps both the outer Minimize loop and the solver's own iteration limit.
        /// </summary>
        private const Int32 maxsteps = 1000;

        private readonly OptimizationInput properties;
        private readonly ReceiverResponseSet data;
        private readonly ReceiverCollection graph;
        private double[] x;
        private IterativeSolver solver;

        public PhaseRetrievalSink(OptimizationInput properties, ReceiverResponseSet data) : base((IComputeNode)data)
        {
            this.graph = new ReceiverCollection();

            this.properties = properties;
            this.data = data;

            // Register as a listener to all properties that are relevant for computing the matrices:
            RegisterAsListenerTo((IComputeNode)this.properties);
            this.graph.Receivers.Add((IComputeNode)this.properties);
            this.graph.Output = (IComputeNode)this.data;

            Update();
        }

        internal ReceiverCollection Graph { get { return graph; } }

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> updatedSourceObjectsList)
        {
            // Without filter models there is nothing to solve, so the output is left untouched and
            // no alteration is begun.
            if (properties.Results.Count == 0) // if there are no filter models
            {
                return;
            }

            data.BeginDataAlteration();

            // With MaxIterations 4 and a config of 3 entries, x holds 24 doubles, forming three
            // blocks of 8.
            x = new double[2 * properties.MaxIterations * ((IReadOnlyCollection<double>)properties.Config).Count];
            InitializeX();

            // Solve for every step of the range
            ComputeX();

            // A run stopped by an invalid status skips writing output and progress, and no
            // end-alteration call follows.
            if (data.Status == DataObjectStatus.Invalid)
            {
                return;
            }

            // Store the matrices:
            ConvertToOutput();

            data.ReportProgress(1f);

            // Successfully finished
            System.Threading.Tasks.Task.Delay(200).Wait(); // Artificially slow down to give the GUI some time to update 
            data.EndDataAlteration();
        }

        private void InitializeX()
        {
            int N = 2 * properties.MaxIterations * ((IReadOnlyCollection<double>)properties.Config).Count; //2 coordinates per point

            x = new double[N];
            // Only the even slots, which hold real parts, are set to 1, so every coefficient
            // starts as 1 + 0i.
            for (int i = 0; i < N; i += 2)
            {
                x[i] = 1;
            }
        }

        private void ComputeX()
        {
            data.ReportProgress(0f);

            for (int regularisation_parameter = properties.Iterations; regularisation_parameter <= properties.Stride; regularisation_parameter++)
            {
                this.ComputeAndStoreSingleXVector(regularisation_parameter);

                this.Minimize(out var result, out var iterations, out var stop);

                if (stop) return;

                this.ShowIntermediateResult(regularisation_parameter);
            }
        }

        private void ComputeAndStoreSingleXVector(Int32 regularisation_parameter)
        {
            // Results is indexed from zero, so regularisation value Iterations uses Results[0].
            this.solver = this.CreateSolver(properties.Results[regularisation_parameter - properties.Iterations]);
            
            Int32 N = 2 * properties.MaxIterations;

            double[] x_initial = new double[N];

            // The first run starts from its own initialised block and passes no start value to its
            // constraint. Every later run copies the previous value's block, so with Iterations 2
            // the run for 3 starts from the result stored for 2.
            if (regularisation_parameter == properties.Iterations)
            {
                System.Array.Copy(x, regularisation_parameter * N, x_initial, 0, N);
                properties.Constraints[regularisation_parameter - properties.Iterations].SetStartValue(null);
            }
            else
            {
                System.Array.Copy(x, (regularisation_parameter - 1) * N, x_initial, 0, N);
                properties.Constraints[regularisation_parameter - properties.Iterations].SetStartValue(x_initial);
            }

            this.solver.X = x_initial;
        }

        private void Minimize(out SolveStatus result, out Int32 iterations, out Boolean stop)
        {
            stop = false;
            SolveStatus intermediate_result = SolveStatus.Success;
            Int32 iter = 0;

            // Keeps calling Minimize while it reports Success, up to maxsteps calls. Any other
            // status ends the loop and is returned in result.
            while (iter < maxsteps)
            {
                // Checked before every step, so a run can end unfinished; stop tells ComputeX to
                // skip the remaining values.
                if (data.Status == DataObjectStatus.Invalid)
                {
                    stop = true;
                    result = intermediate_result;
                    iterations = iter;
                    return;
                }

                intermediate_result = this.solver.Minimize();

                if (intermediate_result != SolveStatus.Success) break;
                
                iter++;
            }

            iterations = iter;
            result = intermediate_result;
        }

        private void ShowIntermediateResult(Int32 regularisation_parameter)
        {
            Int32 N = 2 * properties.MaxIterations;

            System.Array.Copy(this.solver.X, 0, x, regularisation_parameter * N, N);
            // Progress is the share of values done: with Iterations 2 and Stride 5, finishing
            // value 3 reports 2/4 = 0.5.
            this.data.ReportProgress((float)(regularisation_parameter - properties.Iterations + 1) / (float)(properties.Stride - properties.Iterations + 1));
        }

        private IterativeSolver CreateSolver(FilterModel control)
        {
            // Each run gets a fresh solver for its filter model, with fixed limits and a
            // regularisation of 10 whatever the loop's regularisation value.
            var solver = new ConjugateGradientSolver(control);
            ((ISolverConfigurable)solver).Settings = new SolverSettings
            {
                MaximumIterations = maxsteps,
                ConvergenceThreshold = 1e-3,
                StepSizeLimit = 1E3,
            };
            ((ISolverParameters)solver).Regularisation = 10d;
            ((ISolverParameters)solver).Mode = SolverMode.Auto;
            return solver;
        }

        private void ConvertToOutput()
        {
            //Convert x into control matrices
            List<IFilterCoefficient> X = new List<IFilterCoefficient>();
            for (Int32 i = 0; i < properties.MaxIterations; i++)
            {
                var controlMatrix = new IFilterCoefficient(properties.Config);
                for (Int32 j = 0; j < ((IReadOnlyCollection<double>)properties.Config).Count; j++)
                {
                    // Coefficient j of iteration i reads pair i of block j. With MaxIterations 3,
                    // i = 2 and j = 1 give index 10, so x[10] and x[11] are its real and imaginary
                    // parts.
                    Int32 txyIndex = 2 * (i + j * properties.MaxIterations);
                    controlMatrix[j] = new Complex(x[txyIndex], x[txyIndex + 1]);
                }

                X.Add(controlMatrix);
            }

            data.ReceiverResponses = X;
        }
    }
}
