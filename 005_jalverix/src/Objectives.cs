/*
 * Written from its callers (the first commit has no copy): the objective-function algebra and the
 * minimiser of the optimiser. An objective maps a real vector x (real and imaginary parts of the
 * channel weights) to a value and its gradient. The combinators build one objective per frequency
 * out of terms. IterationOptimizer minimises one
 * objective by nonlinear conjugate gradients with a backtracking line search.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// A source of the scene: something that can be fitted.
/// </summary>
public abstract class SoundSource
{
	public abstract int Dimension { get; }
}

/// <summary>
/// A source whose value at a parameter vector can be evaluated.
/// </summary>
public abstract class ParametricSoundSource : SoundSource
{
	public abstract double Evaluate(double[] x);

	public abstract double[] EvaluateGradient(double[] x);
}

/// <summary>
/// Value and analytic gradient of a function of Dimension real variables.
/// </summary>
public abstract class ObjectiveFunction : ParametricSoundSource
{
	public override double Evaluate(double[] x) => ComputeValue(x);

	public override double[] EvaluateGradient(double[] x) => ComputeGradient(x);

	/// <summary>No symbolic form is built; the functions are evaluated numerically.</summary>
	public virtual Expression BuildValueExpression() => null;

	public virtual Expression BuildGradientExpression(int i) => null;

	protected abstract double ComputeValue(double[] x);

	protected abstract double[] ComputeGradient(double[] x);

	internal double Value(double[] x) => ComputeValue(x);

	internal double[] Gradient(double[] x) => ComputeGradient(x);
}

public static class VectorMath
{
	public static double[] Scale(double[] vector, double factor) => vector.Select(v => v * factor).ToArray();

	internal static double Dot(double[] a, double[] b)
	{
		double sum = 0;
		for (int i = 0; i < a.Length; i++)
		{
			sum += a[i] * b[i];
		}
		return sum;
	}
}

/// <summary>f · g.</summary>
public class ProductFunction : ObjectiveFunction
{
	private readonly ObjectiveFunction first;
	private readonly ObjectiveFunction second;

	public ProductFunction(ObjectiveFunction first, ObjectiveFunction second)
	{
		this.first = first;
		this.second = second;
	}

	public override int Dimension => first.Dimension;

	protected override double ComputeValue(double[] x) => first.Value(x) * second.Value(x);

	protected override double[] ComputeGradient(double[] x)
	{
		double f = first.Value(x), g = second.Value(x);
		double[] df = first.Gradient(x), dg = second.Gradient(x);
		return df.Select((d, i) => d * g + f * dg[i]).ToArray();
	}
}

/// <summary>The sum of the terms; an empty sum is zero.</summary>
public class SumFunction : ObjectiveFunction
{
	private readonly List<ObjectiveFunction> terms;

	public SumFunction(IEnumerable<ObjectiveFunction> terms)
	{
		this.terms = terms.ToList();
	}

	public override int Dimension => terms.Count > 0 ? terms[0].Dimension : 0;

	protected override double ComputeValue(double[] x) => terms.Sum(t => t.Value(x));

	protected override double[] ComputeGradient(double[] x)
	{
		var result = new double[x.Length];
		foreach (ObjectiveFunction term in terms)
		{
			double[] g = term.Gradient(x);
			for (int i = 0; i < result.Length; i++)
			{
				result[i] += g[i];
			}
		}
		return result;
	}
}

/// <summary>A constant of the given dimension.</summary>
public class ConstantFunction : ObjectiveFunction
{
	private readonly int dimension;
	private readonly double value;

	public ConstantFunction(int dimension, double value)
	{
		this.dimension = dimension;
		this.value = value;
	}

	public override int Dimension => dimension;

	protected override double ComputeValue(double[] x) => value;

	protected override double[] ComputeGradient(double[] x) => new double[x.Length];
}

/// <summary>ln f.</summary>
public class LogarithmFunction : ObjectiveFunction
{
	private readonly ObjectiveFunction inner;

	public LogarithmFunction(ObjectiveFunction inner)
	{
		this.inner = inner;
	}

	public override int Dimension => inner.Dimension;

	protected override double ComputeValue(double[] x) => Math.Log(inner.Value(x));

	protected override double[] ComputeGradient(double[] x) => VectorMath.Scale(inner.Gradient(x), 1d / inner.Value(x));
}

/// <summary>f − g.</summary>
public class DifferenceFunction : ObjectiveFunction
{
	private readonly ObjectiveFunction first;
	private readonly ObjectiveFunction second;

	public DifferenceFunction(ObjectiveFunction first, ObjectiveFunction second)
	{
		this.first = first;
		this.second = second;
	}

	public override int Dimension => first.Dimension;

	protected override double ComputeValue(double[] x) => first.Value(x) - second.Value(x);

	protected override double[] ComputeGradient(double[] x)
	{
		double[] dg = second.Gradient(x);
		return first.Gradient(x).Select((d, i) => d - dg[i]).ToArray();
	}
}

/// <summary>√f.</summary>
public class SquareRootFunction : ObjectiveFunction
{
	private readonly ObjectiveFunction inner;

	public SquareRootFunction(ObjectiveFunction inner)
	{
		this.inner = inner;
	}

	public override int Dimension => inner.Dimension;

	protected override double ComputeValue(double[] x) => Math.Sqrt(inner.Value(x));

	protected override double[] ComputeGradient(double[] x) => VectorMath.Scale(inner.Gradient(x), 0.5 / Math.Sqrt(inner.Value(x)));
}

/// <summary>
/// f / g. The terms that use it (peak over mean power, change against the previous frequency over
/// power) are ratios of functions of the same degree, so the objective does not depend on the
/// overall scale of the weights.
/// </summary>
public class CompositionFunction : ObjectiveFunction
{
	private readonly ObjectiveFunction outer;
	private readonly ObjectiveFunction inner;

	public CompositionFunction(ObjectiveFunction outer, ObjectiveFunction inner)
	{
		this.outer = outer;
		this.inner = inner;
	}

	public override int Dimension => outer.Dimension;

	protected override double ComputeValue(double[] x) => outer.Value(x) / inner.Value(x);

	protected override double[] ComputeGradient(double[] x)
	{
		double f = outer.Value(x), g = inner.Value(x);
		double[] df = outer.Gradient(x), dg = inner.Gradient(x);
		return df.Select((d, i) => (d * g - f * dg[i]) / (g * g)).ToArray();
	}
}

public enum IterationStatus
{
	Running,
	Converged,
	MaxIterationsReached,
	TimedOut,
	Failed
}

public enum StepMode
{
	/// <summary>Every line search starts from StepSize.</summary>
	Fixed,
	/// <summary>Every line search starts from twice the step the previous one accepted.</summary>
	Adaptive
}

public class StopCriteria
{
	public int MaxIterations { get; set; } = 1000;

	/// <summary>Relative decrease of the value below which an iteration counts as converged.</summary>
	public double Tolerance { get; set; } = 1e-3;

	/// <summary>Seconds.</summary>
	public double MaxDuration { get; set; } = 1000d;
}

/// <summary>
/// Minimises one objective step by step: each Iterate call does one conjugate-gradient step
/// (Polak–Ribière, restarted on loss of descent) with a backtracking (Armijo) line search.
/// </summary>
public abstract class IterationOptimizer
{
	private readonly ParametricSoundSource objective;
	private double[] parameters;
	private double[] gradient;
	private double[] direction;
	private double value;
	private double lastStep;
	private int iterations;
	private Stopwatch clock;

	protected IterationOptimizer(ParametricSoundSource objective)
	{
		this.objective = objective;
	}

	public StopCriteria StopCriteria { get; set; } = new StopCriteria();

	public double StepSize { get; set; } = 1d;

	public StepMode StepMode { get; set; } = StepMode.Fixed;

	public double Value => value;

	public double[] Parameters
	{
		get => (double[])parameters.Clone();
		set
		{
			parameters = (double[])value.Clone();
			gradient = null;
			iterations = 0;
			clock = null;
		}
	}

	public IterationStatus Iterate()
	{
		if (gradient == null)
		{
			value = objective.Evaluate(parameters);
			gradient = objective.EvaluateGradient(parameters);
			direction = VectorMath.Scale(gradient, -1d);
			lastStep = StepSize;
			clock = Stopwatch.StartNew();
		}
		if (iterations >= StopCriteria.MaxIterations)
		{
			return IterationStatus.MaxIterationsReached;
		}
		if (clock.Elapsed.TotalSeconds > StopCriteria.MaxDuration)
		{
			return IterationStatus.TimedOut;
		}
		if (double.IsNaN(value) || gradient.Any(double.IsNaN))
		{
			return IterationStatus.Failed;
		}
		double slope = VectorMath.Dot(gradient, direction);
		if (slope >= 0)
		{
			direction = VectorMath.Scale(gradient, -1d);
			slope = VectorMath.Dot(gradient, direction);
		}
		if (slope == 0)
		{
			return IterationStatus.Converged;
		}
		double step = StepMode == StepMode.Fixed ? StepSize : 2d * lastStep;
		double[] candidate = null;
		double candidateValue = double.NaN;
		for (int trial = 0; trial < 60; trial++)
		{
			candidate = parameters.Select((p, i) => p + step * direction[i]).ToArray();
			candidateValue = objective.Evaluate(candidate);
			if (!double.IsNaN(candidateValue) && candidateValue <= value + 1e-4 * step * slope)
			{
				break;
			}
			step *= 0.5;
			candidate = null;
		}
		iterations++;
		if (candidate == null)
		{
			return IterationStatus.Converged;
		}
		double previous = value;
		double[] newGradient = objective.EvaluateGradient(candidate);
		double beta = Math.Max(0d, VectorMath.Dot(newGradient, newGradient.Select((g, i) => g - gradient[i]).ToArray()) / Math.Max(VectorMath.Dot(gradient, gradient), double.Epsilon));
		direction = newGradient.Select((g, i) => -g + beta * direction[i]).ToArray();
		parameters = candidate;
		gradient = newGradient;
		value = candidateValue;
		lastStep = step;
		if (Math.Abs(previous - value) <= StopCriteria.Tolerance * Math.Max(Math.Abs(previous), 1e-12))
		{
			return IterationStatus.Converged;
		}
		return IterationStatus.Running;
	}
}

/// <summary>
/// The minimiser EqualizationSink fits each frequency's source with.
/// </summary>
public class SourceFitOptimizer : IterationOptimizer
{
	public SourceFitOptimizer(SoundSource source) : base((ParametricSoundSource)source)
	{
	}
}
