/*
 * Builds a read-only zone group from a project source and a linked node. It holds one zone per
 * setting of the source's filter bank, the source's element names as aliases, and, as the code for
 * each alias, the position of the node segment with that name. The group counts as enabled only
 * when a bank is found for the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
    public class InputBinding : s4ob.CloneableModel, s4sogll.IZoneGroup
    {
        private readonly Dictionary<string, s4sogll.IZoneDetail> zones;
        private readonly bool isEnabled;
        private readonly string name;

        private readonly int[] codes;
        private readonly string[] aliases;

        internal InputBinding(eaba.ProjectModel project, eaba.atae source, eaba.LinkedNode node)
        {
            name = source.Name;
            zones = new Dictionary<string, s4sogll.IZoneDetail>();

            // The bank is looked up by the second name returned from FirstFilter. A null result
            // leaves the group disabled and without zones.
            var filterData = FindFilterData(project, source as eaba.atae);
            isEnabled = (filterData != null);
            if (isEnabled)
            {
                isEnabled = true;
                for (var i = 0; i < filterData.Settings.Count; i++)
                {
                    // Zones are keyed by setting name, so two settings with the same name throw.
                    // Each zone gets the per-alias banks for that setting's position.
                    zones.Add(filterData.Settings[i].Name, new LinkedFilterMap(filterData.Settings[i].Name, filterData.Settings[i].Description, GetBandGains(project, source as eaba.atae, i), new SpectrumConverter(), new SourceFactory()));
                }
            }

            aliases = source.Elements();
            var indexByName = new Dictionary<string, int>();
            for (var i = 0; i < node.Segments.Count; i++)
            {
                indexByName.Add(node.Segments[i].Name, i);
            }
            codes = new int[aliases.Count()];
            // Each alias maps to the position of the segment with its name. With segments A, B, C
            // and aliases C, A, the codes are 2 and 0. An alias with no matching segment throws,
            // as do duplicate segment names above.
            for (var i = 0; i < aliases.Count(); i++)
            {
                codes[i] = indexByName[aliases[i]];
            }
        }

        /// <summary>
        /// For one setting position, collects each alias's bank from that alias's own filter, keyed
        /// by alias; a repeated alias throws.
        /// </summary>
        private Dictionary<string, s3.BoxGain> GetBandGains(eaba.ProjectModel project, eaba.atae source, int band)
        {
            var result = new Dictionary<string, s3.BoxGain>();
            string filterName = null;
            foreach (var alias in source.Elements())
            {
                source.FilterOf(alias, ref filterName);
                var filterData = FindFilterData(project, filterName);
                result.Add(alias, filterData.Settings[band].Bank);
            }
            return result;
        }

        private eaba.atar FindFilterData(eaba.ProjectModel project, eaba.atae source)
        {
            string first, second;
            (source as eaba.atae).FirstFilter(out first, out second);
            return FindFilterData(project, second);
        }
        private eaba.atar FindFilterData(eaba.ProjectModel project, string filterName)
        {
            return project.FindBank(filterName);
        }
        public string[] Aliases
        {
            get
            {
                return aliases;
            }
        }
        public int[] Codes
        {
            get
            {
                return codes;
            }
        }
        public Dictionary<string, IZoneDetail> Zones
        {
            get
            {
                // Returns a new dictionary on each call, so callers can't change the group's
                // zones; the zone objects themselves are shared.
                return new Dictionary<string, IZoneDetail>(zones);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
        }
    }
}
