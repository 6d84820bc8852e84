using System.Collections.Generic;
using System.Linq;

namespace s4sogll {
    /// <summary>
    ///   Class ClusterPreset represents a preset of GLL clusters that can be applied using the Set methods
    /// </summary>
    public class ClusterPreset : IProductDescriptor {
        /// <summary>
        ///   list of popParams
        /// </summary>
        private readonly List<IDataSet> dataSets;

        /// <summary>
        ///   The generator model
        /// </summary>
        private readonly eaba.Quantity generatorModel;

        /// <summary>
        ///   The name of the preset
        /// </summary>
        private readonly string name;

        /// <summary>
        ///   The description of the preset
        /// </summary>
        private readonly string description;

        /// <summary>
        ///   An IList containing the sub-cluster creator types, numbers and indices
        /// </summary>
        private readonly List<string> boxNames;

        /// <summary>
        ///   The orientations of the sub-clusters
        /// </summary>
        private readonly List<Duration> orientations;

        /// <summary>
        ///   The positions of the sub-clusters
        /// </summary>
        private readonly List<Vector3> positions;

        /// <summary>
        ///   Initializes a new instance of the <see cref="ClusterPreset" /> class
        /// </summary>
        /// <param name="availableDataSets">
        ///   Available pop parameter definitions
        /// </param>
        /// <param name="release">
        ///   The generator model release
        /// </param>
        internal ClusterPreset(IDictionary<string, IDataSet> availableDataSets, eaba.ataz release) {
            name = release.Name; //Name
            description = release.Description; //Description
            generatorModel = release.Layout; //GeneratorModel
            boxNames = new List<string>(); // popNameList
            dataSets = new List<IDataSet>(); // popParams
            positions = new List<Vector3>(); // positions
            orientations = new List<Duration>(); // orientations

            for (int i = 0; i < release.Layout.eqmk.xaqz; i++) {
                boxNames.Add(release.Layout.eqmk.get_xaqz(i).Name); // name
                string popName = release.Layout.eqmk.get_xaqz(i).TypeName; // popName

                dataSets.Add(availableDataSets[popName]); // popParams
                positions.Add(new Vector3(release.Layout.eqmk.get_xaqz(i).Position[0], release.Layout.eqmk.get_xaqz(i).Position[1], release.Layout.eqmk.get_xaqz(i).Position[2]));
                orientations.Add(new Duration(release.Layout.eqmk.get_xaqz(i).Orientation[0], release.Layout.eqmk.get_xaqz(i).Orientation[1], release.Layout.eqmk.get_xaqz(i).Orientation[2]));
            }
        }
        #region IProductDescriptor members

        public string Code => name;

        public string Label => description;

        public IEnumerable<string> Tags => new List<string>(boxNames);

        public IEnumerable<IDataSet> Sources => new List<IDataSet>(dataSets);

        public IEnumerable<Vector3> Moments => positions.Select(p => new Vector3(p[0], p[1], p[2])).ToList();

        public IEnumerable<Duration> Durations => orientations.Select(o => new Duration(o[0], o[1], o[2])).ToList();

        public eaba.Quantity Total => generatorModel;

        #endregion
    }
}
