/*
 * Holds a named input definition with its kind and one InputBinding per source input. Cloning
 * copies name and kind and clones each binding.
 */
using System.Collections.Generic;

namespace s4sogll
{
    public class InputDefinition : s4ob.CloneableModel, s4sogll.IRegionInfo
    {
        private readonly List<InputBinding> bindings;
        private string kind;
        private string name;

        private InputDefinition()
        {
            bindings = new List<InputBinding>();
        }

        internal InputDefinition(eaba.ProjectModel project, eaba.atag source, eaba.LinkedNode node)
        {
            name = source.Name;
            kind = source.Kind;

            bindings = new List<InputBinding>();
            for (var i = 0; i < source.Inputs.Count; i++)
            {
                bindings.Add(new InputBinding(project, source.Inputs[i], node));
            }

            // The bindings are still built first and then replaced by an empty list, so a
            // definition named noinput has no children.
            if (source.Name == "noinput")
            {
                bindings = new List<InputBinding>();
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        public string Kind
        {
            get
            {
                return kind;
            }
        }
        public IEnumerable<s4sogll.IZoneGroup> Children
        {
            get
            {
                // Returns a copy, so callers can't change the binding list.
                return new List<InputBinding>(bindings);
            }
        }

        protected override void LockForCloneImpl()
        {
            foreach (var binding in bindings)
            {
                binding.LockForClone();
            }
        }

        protected override void UnlockAfterCloneImpl()
        {
            foreach (var binding in bindings)
            {
                binding.UnlockAfterClone();
            }
        }

        protected override object GetEmptyClone()
        {
            return new InputDefinition();
        }

        /// <summary>
        /// The clone starts with the empty list from the private constructor and receives a clone
        /// of each binding, in order.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<s4ob.CloneKey, object> clones)
        {
            var clone = target as InputDefinition;
            clone.name = name;
            clone.kind = kind;
            foreach (var binding in bindings)
            {
                clone.bindings.Add(binding.Clone(clones) as InputBinding);
            }
        }
    }
}
