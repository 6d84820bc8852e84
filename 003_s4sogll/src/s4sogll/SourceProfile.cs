/*
 * Builds a read-only route entry from a source node and its project, computing every value once in
 * the constructor. It copies the name, label, activity, geometry, weight, timing and pick points
 * from the node, and finds the node's frame rank by matching labels. It folds the project's limit
 * records that target this node or all nodes into one rule per kind, keeping the tightest value
 * when several records apply. LimitsByName hands out the live dictionary.
 */
using s3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
	public class SourceProfile : IRouteEntry
	{
		private readonly eaba.Amount value;
		private readonly Vector3 start;
		private readonly eaba.SourceNode source;
		private readonly int rank;
		private readonly bool isActive;
		private readonly string title;
		private readonly string subtitle;
		private readonly LimitRule lower;
		private readonly Dictionary<string, LimitRule> limitsByName;
		private readonly LimitRule minimum;
		private readonly LimitRule upper;
		private readonly LimitRule maximum;
		private readonly LimitRule threshold;
		private readonly List<FilterSlot> steps;
		private readonly Vector3 end;
		private readonly double score;
		internal SourceProfile(eaba.SourceNode node, eaba.ProjectModel project)
			: base()
		{
			// Each rule starts as a placeholder; the limits loop replaces it and combines with the
			// earlier amount only when IsValid is true.
			lower = new LimitRule(AccessMode.Read, false, "", "");
			limitsByName = new Dictionary<string, LimitRule>();
			minimum = new LimitRule(AccessMode.Read, false, "", "");
			upper = new LimitRule(AccessMode.Read, false, "", "");
			maximum = new LimitRule(AccessMode.Read, false, "", "");
			threshold = new LimitRule(AccessMode.Read, false, "", "");
			source = node;
			title = node.Name;
			subtitle = source.Label;
			// The last frame whose label matches wins; if none match, rank keeps its default of 0.
			for (int index = 0; index < project.Frames.xaqz; ++index)
				if (project.Frames[index].Label == node.Label)
					rank = index;

			isActive = source.IsActive;

			for (int index = 0; index < project.Limits.xaqz; ++index) {
				eaba.ArgumentRecord argument = project.Limits[index];
				string target = argument.Target, name = argument.BoxType, label = "";
				// A box type label is looked up only when the record names a type.
				if (name != "")
					label = project.FindBoxType(name).Label;
				var kind = argument.Kind;
				double amount = argument.Value;
				// An empty target applies the record to every node.
				if (target == title || target == "") {
					switch (kind) {
						case eaba.ArgumentRecord.ArgumentKind.MaxCount:
							// Maximums keep the smaller amount and minimums the larger. MaxCount
							// records of 5 and then 3 leave a scale of 3, while MinCount records
							// of 2 and 4 leave 4. Record kinds not listed here are ignored.
							amount = lower.IsValid ? Math.Min(amount, lower.Scale) : amount;
							lower = new LimitRule(AccessMode.Read, amount, true, "", "");
							break;
						case eaba.ArgumentRecord.ArgumentKind.MinCount:
							amount = upper.IsValid ? Math.Max(amount, upper.Scale) : amount;
							upper = new LimitRule(AccessMode.MinCount, amount, true, "", "");
							break;
						case eaba.ArgumentRecord.ArgumentKind.MaxTilt:
							amount = minimum.IsValid ? Math.Min(amount, minimum.Scale) : amount;
							minimum = new LimitRule(AccessMode.Append, amount, true, "", "");
							break;
						case eaba.ArgumentRecord.ArgumentKind.MinTilt:
							amount = maximum.IsValid ? Math.Max(amount, maximum.Scale) : amount;
							maximum = new LimitRule(AccessMode.Write, amount, true, "", "");
							break;
						case eaba.ArgumentRecord.ArgumentKind.MaxWeight:
							amount = threshold.IsValid ? Math.Min(amount, threshold.Scale) : amount;
							threshold = new LimitRule(AccessMode.Truncate, amount, true, "", "");
							break;
						case eaba.ArgumentRecord.ArgumentKind.MaxCountOfType:
							// Per-type maximums are kept by box type name and combined the same
							// way, with the smaller amount winning.
							if (limitsByName.ContainsKey(name)) {
								var oldLimit = limitsByName[name];
								amount = oldLimit.IsValid ? Math.Min(amount, oldLimit.Scale) : amount;
							}
							limitsByName[name] = new LimitRule(AccessMode.NamedMaxCount, amount, true, name, label);
							break;
					}
				}
			}
			end = source.Anchor;
			start = source.CenterOfMass;
			score = source.Weight;
			steps = new System.Collections.Generic.List<FilterSlot>();
			// Each slot's index is its position in the node's pick point list.
			for (int index = 0; index < source.PickPoints.xaqz; ++index)
				steps.Add(new FilterSlot(index, source.PickPoints[index].Name, source.PickPoints[index].Position));

			value = source.Timing;
		}
		public eaba.Amount Value
		{
			get
			{
				return value;
			}
		}
		public Vector3 Start
		{
			get
			{
				return start;
			}
		}
		public string Title
		{
			get
			{
				return title;
			}
		}
		public string Subtitle
		{
			get
			{
				return subtitle;
			}
		}
		public bool IsActive
		{
			get
			{
				return isActive;
			}
		}
		public IEnumerable<FilterSlot> Steps
		{
			get { return steps; }
		}
		public Vector3 End
		{
			get
			{
				return end;
			}
		}
		public double Score
		{
			get
			{
				return score;
			}
		}
		public override string ToString()
		{
			return subtitle;
		}
		public int Rank
		{
			get
			{
				return rank;
			}
		}

		public LimitRule Lower
		{
			get
			{
				return lower;
			}
		}
		public LimitRule Upper
		{
			get
			{
				return upper;
			}
		}
		public LimitRule Minimum
		{
			get
			{
				return minimum;
			}
		}
		public LimitRule Maximum
		{
			get
			{
				return maximum;
			}
		}
		public LimitRule Threshold
		{
			get
			{
				return threshold;
			}
		}
		public IDictionary<string, LimitRule> LimitsByName
		{
			get
			{
				return limitsByName;
			}
		}
	}
}
