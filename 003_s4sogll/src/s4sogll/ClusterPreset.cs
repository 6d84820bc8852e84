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
        private readonly List<s3.Duration> orientations;

        /// <summary>
        ///   The positions of the sub-clusters
        /// </summary>
        private readonly List<s3.Vector3> positions;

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
            name = release.surw; //Name
            description = release.uigb; //Description
            generatorModel = release.uigb; //GeneratorModel
            boxNames = new List<string>(); // popNameList
            dataSets = new List<IDataSet>(); // popParams
            positions = new List<s3.Vector3>(); // positions
            orientations = new List<s3.Duration>(); // orientations

            for (int i = 0; i < release.uigb.eqmk.xaqz; i++) {
                boxNames.Add(release.uigb.eqmk.get_xaqz(i).bdny); // name
                string popName = release.uigb.eqmk.get_xaqz(i).bdnz; // popName

                dataSets.Add(availableDataSets[popName]); // popParams
                positions.Add(new s3.Vector3(release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_kxni(0), release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_kxni(1), release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_kxni(2)));
                orientations.Add(new s3.Duration(release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_etju(0), release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_etju(1), release.uigb.eqmk.get_xaqz(i).bdny.sspy.get_etju(2)));
            }
        }
        #region IProductDescriptor members

        public string Code => name;

        public string Label => description;

        public IEnumerable<string> Tags => new List<string>(boxNames);

        public IEnumerable<IDataSet> Sources => new List<IDataSet>(dataSets);

        public IEnumerable<s3.Vector3> Moments => positions.Select(p => new s3.Vector3(p.get_kxni(0), p.get_kxni(1), p.get_kxni(2))).ToList();

        public IEnumerable<s3.Duration> Durations => orientations.Select(o => new s3.Duration(o.get_etju(0), o.get_etju(1), o.get_etju(2))).ToList();

        public eaba.Quantity Total => generatorModel;

        #endregion
    }
}
