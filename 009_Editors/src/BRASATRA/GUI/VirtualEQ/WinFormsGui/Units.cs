// Unit formatting of the editors' values (BRASATRA.Units, s4un): a formatter per parameter name, grouped and
// bound to the up-down controls, which show and step values by their parameter's formatter.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BRASATRA.Units
{
    public enum FormatMode
    {
        /// <summary>Always Decimals decimals.</summary>
        Default,
        /// <summary>Rounded to Decimals decimals, without trailing zeros.</summary>
        Rounded,
        /// <summary>At least MinimumDecimals and at most MaximumDecimals decimals.</summary>
        Variable
    }

    public class GainFormatter
    {
        public FormatMode Mode { get; set; }
        public int Decimals { get; set; }
        public double StepValue { get; set; } = 1;
        public int MaximumDecimals { get; set; } = int.MaxValue;
        public int MinimumDecimals { get; set; }

        /// <summary>The decimals an up-down shows.</summary>
        public int DisplayDecimals => Mode == FormatMode.Variable ? MinimumDecimals : Decimals;

        public string Format(double value)
        {
            switch (Mode)
            {
                case FormatMode.Rounded:
                    return Math.Round(value, Math.Min(Decimals, 15)).ToString(CultureInfo.InvariantCulture);
                case FormatMode.Variable:
                    string text = Math.Round(value, Math.Min(MaximumDecimals, 15)).ToString("0." + new string('0', MinimumDecimals) + new string('#', 15 - Math.Min(MinimumDecimals, 15)), CultureInfo.InvariantCulture);
                    return text.TrimEnd('.');
                default:
                    return value.ToString("F" + Math.Min(Decimals, 15), CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>A delay in its unit (ms).</summary>
    public sealed class DelayUnit
    {
    }

    public sealed class DelayValue
    {
    }

    public class DelayFormatter<TUnit, TValue> : GainFormatter
    {
    }

    /// <summary>The formatters of a group of parameters, by name.</summary>
    public class ParameterGroup
    {
        private readonly Dictionary<string, GainFormatter> scales = new Dictionary<string, GainFormatter>();

        public ParameterGroup() : this("Medium")
        {
        }

        public ParameterGroup(string size)
        {
            Size = size;
        }

        public string Size { get; }

        public void SetScale(string name, GainFormatter formatter)
        {
            scales[name] = formatter;
        }

        public GainFormatter GetScale(string name)
        {
            return scales[name];
        }
    }

    /// <summary>Binds controls to a parameter group: formats their values by parameter name.</summary>
    public class ParameterBinding
    {
        private ParameterGroup group;

        public void SetGroup(ParameterGroup parameterGroup)
        {
            group = parameterGroup;
        }

        public GainFormatter GetScale(string name)
        {
            return group.GetScale(name);
        }

        public string Format(string name, double value)
        {
            return group.GetScale(name).Format(value);
        }
    }
}

namespace BRASATRA.GUI.VirtualEQ.WinFormsGui
{
    public static class Strings
    {
        public static string TextSlopeUnit => "dB/oct";
        public static string TextInvertPolarity => "Inv. Polarity";
    }
}
