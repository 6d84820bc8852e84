using System;
using System.Collections.Generic;
using System.Linq;
using eaba;

namespace s4sogll {
	/// <summary>Dictionaries for a GLL-file of type cluster</summary>
	/// <remarks>Holds/provides dictionaries built from the GLL-file</remarks>
	public class ClusterLoader {

        /// <summary>The gll file instance</summary>
        private readonly ProjectModel project;

        /// <summary>Holds the data sets of the GLL-file, built on construction</summary>
        private readonly Dictionary<string, IDataSet> dataSets;

        /// <summary>Holds the presets of the GLL-file, built on construction</summary>
        private readonly Dictionary<string, ClusterPreset> presets;

		/// <summary>ClusterLoader</summary>
		/// <remarks>General constructur - usually used by helpers</remarks>
		/// <param name="project">project</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentException"/>
		internal ClusterLoader(ProjectModel project) { 
			if ((object)project == null)
                throw new ArgumentNullException();
            
            if (project.Kind != ProjectModel.GllKind.Cluster) 
                throw new ArgumentException("gll-file is not of gll-type Cluster!");
            
            this.project = project;

            //Hier werden die Dictionaries aufgebaut
            dataSets = new Dictionary<string, IDataSet>();

            for (int i = 0; i < project.BoxTypes.xaqz; i++)
                dataSets.Add(project.BoxTypes[i].Name, new InputModel(project, project.BoxTypes[i]));       

            presets = new Dictionary<string, ClusterPreset>();

            for (int i = 0; i < project.Presets.xaqz; i++)
                presets.Add(project.Presets[i].Name, new ClusterPreset(dataSets, project.Presets[i]));
        }

        /// <summary>Elements</summary>
        /// <returns>The GLL-file object</returns>
        public ProjectModel Elements => project;    


        /// <summary>DataSets</summary>
        /// <returns>A copy of the dictionary of data sets</returns>
        public Dictionary<string, IDataSet> DataSets => new Dictionary<string, IDataSet>(dataSets);

        /// <summary>Presets</summary>
        /// <returns>A copy of the dictionary of presets</returns>
        public Dictionary<string, ClusterPreset> Presets => new Dictionary<string, ClusterPreset>(presets);

		/// <summary>CreateClusterView</summary>
		/// <remarks>Returns a new instance based on this loader</remarks>
		/// <returns>Returns the ModelRunner</returns>
		public ModelRunner CreateClusterView() {
			return new ModelRunner(this);
		}
	}
}
