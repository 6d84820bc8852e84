using System;
using System.Collections.Generic;
using System.Linq;

namespace s4sogll {
	/// <summary>
	/// Class ValueScale represents the data of a GUI slider
	/// </summary>
	public class ValueScale {
		/// <summary>
		/// The various values
		/// @pure
		/// </summary>
		private readonly Tuple<string, double>[] values;

		/// <summary>
		/// Name of the slider
		/// @pure
		/// </summary>
		private readonly string name;

		/// <summary>
		/// Caption of the minimum value
		/// @pure
		/// </summary>
		private readonly string minCaption;

		/// <summary>
		/// Caption of the maximum value
		/// @pure
		/// </summary>
		private readonly string maxCaption;

		internal ValueScale(eaba.atbb source) {
			values = new Tuple<string, double>[source.Angles.xaqz];
			for (int i = 0; i < source.Angles.xaqz; i++) {
				values[i] = new Tuple<string, double>(source.Angles.get_xaqz(i).Item1, source.Angles.get_xaqz(i).Item2);
			}
			maxCaption = source.Upper;
			minCaption = source.Lower;
			name = source.Name; // Name
		}

		/// <summary>
		/// Gets the various values
		/// </summary>
		public IEnumerable<Tuple<string, double>> Entries {
			get { return values.Select(entry => new Tuple<string, double>(entry.Item1, entry.Item2)).ToList(); }
		}

		/// <summary>
		/// Gets the name of the slider
		/// </summary>
		public string Name => name;

		/// <summary>
		/// Gets the caption of the maximum value
		/// </summary>
		public string TrueLabel => maxCaption;

		/// <summary>
		/// Gets the caption of the minimum value
		/// </summary>
		public string FalseLabel => minCaption;

		/// <summary>
		/// Returns the index of the value that is closest to the argument
		/// </summary>
		/// <param name="value">
		/// Value to which the closest value should be searched
		/// </param> 
		/// <returns>
		/// The index of the value that is closest to the argument
		/// </returns>
		public int IndexOfNearest(double value) {
			int index = -1;

			double bestDistance = double.MaxValue;
			for (int i = 0; i < values.Length; i++) {
				var distance = Math.Abs(values[i].Item2 - value);
				if (distance < bestDistance) {
					index = i;
					bestDistance = distance;
				}
			}

			return index;
		}

		/// <summary>
		/// Gets the maximum value
		/// </summary>
		/// <returns>
		/// The maximum value
		/// </returns>
		public double Maximum() { return values.Select(entry => entry.Item2).Concat(new[] {(double) double.MinValue}).Max(); }

		/// <summary>
		/// Gets the minimum value
		/// </summary>
		/// <returns>
		/// The minimum value
		/// </returns>
		public double Minimum() { return values.Select(entry => entry.Item2).Concat(new[] {(double) double.MaxValue}).Min(); }

		/// <summary>
		/// Gets the caption for the minimum or maximum
		/// </summary>
		/// <param name="fromMaximum">
		/// False for invoking from the minimum using -, true for invoking from the maximum using +
		/// </param> 
		/// <returns>
		/// The minimum caption or the maximum caption
		/// </returns>
		public string GetLabel(bool fromMaximum) {
			if (fromMaximum == false) {
				return minCaption;
			}
			return maxCaption;
		}

		/// <summary>
		/// Gets the caption for the minimum or maximum
		/// </summary>
		/// <param name="fromMinimum">
		/// False for invoking from the maximum using +, true for invoking from the minimum using -
		/// </param> 
		/// <returns>
		/// The minimum caption or the maximum caption
		/// </returns>
		public string GetOppositeLabel(bool fromMinimum) {
			if (fromMinimum == false) {
				return maxCaption;
			}
			return minCaption;
		}
	}
}
