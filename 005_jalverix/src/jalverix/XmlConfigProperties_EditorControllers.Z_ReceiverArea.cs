/*
 * Adapts an area design to the GUI's area-target info. Reads and writes pass straight through to
 * the design, and area kinds are translated between the two enums. The design's property changes
 * are raised again under the same names, with the adapter as sender. The small MEF-exported
 * factories below create this adapter, the level-decrease synchronizer, the objective-weights
 * controller and the area-target list controller, each with its injected dependencies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using IFilterDesign = DataSource;
using IFilterDesignCollection = IOptimizerInputs;
using IStageSource = IReceiversInAreasTracker;
using IStageBuilder = IAcousticLookup;
using IRunController = IBufferCycle;
using IFilterBuilder = IMaterialResolver;
using IDisposableResult = IBufferLease;
using IObjectiveSettings = OptimizationSettings;
using IStageFactory = ICoefficientSource;
using IReportBuilder = IResultSource;
using InputKind = BRASATRA.Simulation.SoundSystemOptimization.AreaKind;

namespace jalverix
{
    internal class ReceiverAreaTargetInfoAdapter : IFilterDesignHandle, s4sisigui.IAreaTargetInfo, IDisposable
    {
        /// <summary>
        /// Backing delegate for PropertyChanged, combined and removed by the explicit accessors.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private readonly IFilterDesign design;

        internal ReceiverAreaTargetInfoAdapter(IFilterDesign targetInfo)
        {
            design = targetInfo;
            // This subscription lasts until Dispose, and while it lasts the design holds a
            // reference to the adapter.
            design.PropertyChanged += this.OnDesignChanged;
        }

        public void Dispose()
        {
            design.PropertyChanged -= this.OnDesignChanged;
        }

        public string AreaName
        {
            get
            {
                return design.Name;
            }
        }

        public s4sisigui.AreaKind AreaType
        {
            get
            {
                // Mapping: Audience ↔ Audience, Excluded ↔ Always, Avoid ↔ NonAudience; the getter
                // and the setter use inverse switches.
                return this.ToAreaKind(design.AreaType);
            }
            set
            {
                design.AreaType = this.ToInputKind(value);
            }
        }

        public double Weight
        {
            get
            {
                return design.Weight;
            }
            set
            {
                design.Weight = value;
            }
        }

        public Bound RelativeTargetLevel
        {
            get
            {
                return design.RelativeTargetLevel;
            }
            set
            {
                design.RelativeTargetLevel = value;
            }
        }

        public IEnumerable<string> AssignedGroupNames
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IEnumerable<double> ChannelGroupAssignments
        {
            get
            {
                return design.ChannelGroupWeights;
            }
            set
            {
                // The incoming sequence is copied into a new list, so later changes to the
                // caller's collection do not reach the design.
                design.ChannelGroupWeights = new List<double>(value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(propertyChanged, value);
            }
            remove
            {
                propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(propertyChanged, value);
            }
        }

        private void OnDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            // Only these design property names are raised again; any other name throws, so a new
            // design property needs adding here.
            if (propertyName == "Name"
              || propertyName == "AreaType"
              || propertyName == "Weight"
              || propertyName == "RelativeTargetLevel"
              || propertyName == "LevelDecreaseFromFrontToBack"
              || propertyName == "CoherentChannelGroupAssign")
            {
                this.RaisePropertyChanged(e.PropertyName);
            }
            else
            {
                throw new Exception("Unknown property changed(ASC): "
                  + e.PropertyName);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The delegate is read into a local once, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private s4sisigui.AreaKind ToAreaKind(InputKind kind)
        {
            switch (kind)
            {
                case InputKind.Audience:
                    return s4sisigui.AreaKind.Audience;
                case InputKind.Excluded:
                    return s4sisigui.AreaKind.Always;
                case InputKind.Avoid:
                    return s4sisigui.AreaKind.NonAudience;
                default:
                    // Unknown values throw in both directions.
                    throw new Exception("Unknown area type.");
            }
        }

        private InputKind ToInputKind(s4sisigui.AreaKind kind)
        {
            switch (kind)
            {
                case s4sisigui.AreaKind.Audience:
                    return InputKind.Audience;
                case s4sisigui.AreaKind.Always:
                    return InputKind.Excluded;
                case s4sisigui.AreaKind.NonAudience:
                    return InputKind.Avoid;
                default:
                    throw new Exception("Unknown area type.");
            }
        }
    }

    [Export]
    [Export(typeof(IFilterDesignFactory))]
    public class AreaTargetInfoFactory : IFilterDesignFactory
    {
        /// <summary>
        /// Each call returns a new adapter that subscribes to the design; it stays subscribed until
        /// disposed.
        /// </summary>
        public IFilterDesignHandle Create(IFilterDesign design)
        {
            return new ReceiverAreaTargetInfoAdapter(design);
        }
    }

    [Export]
    [Export(typeof(IStageBuilder))]
    public class LevelDecreaseSynchronizerFactory : IStageBuilder
    {
        private readonly s4sisigui.IDataObjectProvider dataObjectProvider;

        [ImportingConstructor]
        public LevelDecreaseSynchronizerFactory(s4sisigui.IDataObjectProvider provider)
        {
            dataObjectProvider = provider;
        }

        /// <summary>
        /// Returns a new synchronizer for each call, bound to the given design collection.
        /// </summary>
        public IRunController Lookup(IFilterDesignCollection designs)
        {
            return new LevelDecreaseSynchronizer(dataObjectProvider, designs);
        }
    }

    [Export]
    [Export(typeof(IFilterBuilder))]
    public class ObjectiveWeightsControllerFactory : IFilterBuilder
    {
        private readonly s4sisigui.IGuiFrameworkProvider frameworkProvider;

        [ImportingConstructor]
        public ObjectiveWeightsControllerFactory(s4sisigui.IGuiFrameworkProvider provider)
        {
            frameworkProvider = provider;
        }

        public IDisposableResult Resolve(IObjectiveSettings settings)
        {
            // Returns a new controller for each call, built from the injected framework provider
            // and the given settings.
            return new ObjectiveWeightsController(frameworkProvider, settings);
        }
    }

    [Export]
    [Export(typeof(IStageFactory))]
    public class AreaTargetListControllerFactory : IStageFactory
    {
        private readonly IFilterDesignFactory designFactory;
        private readonly s4sisigui.IPluginSettings pluginSettings;

        [ImportingConstructor]
        public AreaTargetListControllerFactory(IFilterDesignFactory factory, s4sisigui.IPluginSettings settings)
        {
            pluginSettings = settings;
            designFactory = factory;
        }

        public IReportBuilder Fetch(IFilterDesignCollection designs, IStageSource stages)
        {
            // Passes the injected design factory on, and the list controller builds its rows with
            // it.
            return new AreaTargetListController(designFactory, pluginSettings, designs, stages);
        }
    }
}
