using System;
using System.Collections.Generic;
using System.Linq;
using eaba;

namespace s4sogll {
	/// <summary>Dictionaries for a GLL-file of type cluster</summary>
	/// <remarks>Holds/provides dictionaries built from the GLL-file</remarks>
	public class ClusterLoader {

        /// <summary>The gll file instance</summary>
        private readonly ProjectModel lvib;

        /// <summary>Holds the data sets of the GLL-file, built on construction</summary>
        private readonly Dictionary<string, IDataSet> lvic;

        /// <summary>Holds the presets of the GLL-file, built on construction</summary>
        private readonly Dictionary<string, ClusterPreset> lvid;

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
            
            lvib = project;

            //Hier werden die Dictionaries aufgebaut
            lvic = new Dictionary<string, IDataSet>();

            for (int i = 0; i < lvib.BoxTypes.xaqz; i++)
                lvic.Add(lvib.BoxTypes[i].Name, new InputModel(lvib, lvib.BoxTypes[i]));       

            lvid = new Dictionary<string, ClusterPreset>();

            for (int i = 0; i < lvib.Presets.xaqz; i++)
                lvid.Add(lvib.Presets[i].Name, new ClusterPreset(lvic, lvib.Presets[i]));
        }

        /// <summary>Elements</summary>
        /// <returns>The GLL-file object</returns>
        public ProjectModel Elements => lvib;    


        /// <summary>ioc1Handle</summary>
        /// <returns>A copy of the dictionary of data sets</returns>
        public Dictionary<string, IDataSet> ioc1Handle => new Dictionary<string, IDataSet>(lvic);

        /// <summary>ioc2Handle</summary>
        /// <returns>A copy of the dictionary of presets</returns>
        public Dictionary<string, ClusterPreset> ioc2Handle => new Dictionary<string, ClusterPreset>(lvid);

		/// <summary>CreateClusterView</summary>
		/// <remarks>Returns a new instance based on this loader</remarks>
		/// <returns>Returns the ModelRunner</returns>
		public ModelRunner CreateClusterView() {
			return new ModelRunner(this);
		}
	}
}
