using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace jalverix
{
    internal class ReceiverAreaTargetInfoAdapter : IFilterDesignHandle, s4sisigui.IAreaTargetInfo, IDisposable
    {
        private PropertyChangedEventHandler propertyChanged;
        private readonly IFilterDesign design;

        internal ReceiverAreaTargetInfoAdapter(IFilterDesign targetInfo)
        {
            design = targetInfo;
            design.Changed += this.OnDesignChanged;
        }

        public void Dispose()
        {
            design.Changed -= this.OnDesignChanged;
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
                return this.ToAreaKind(design.Kind);
            }
            set
            {
                design.Kind = this.ToInputKind(value);
            }
        }

        public double Weight
        {
            get
            {
                return design.Scale;
            }
            set
            {
                design.Scale = value;
            }
        }

        public s4si.DecibelValue RelativeTargetLevel
        {
            get
            {
                return design.Low;
            }
            set
            {
                design.Low = value;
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
                return design.Gains;
            }
            set
            {
                design.Gains = new List<double>(value);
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
            if (propertyName == "Name"
              || propertyName == "AreaType"
              || propertyName == "Weight"
              || propertyName == "RelativeTargetLevel"
              || propertyName == "LevelDecreasePerDoublingDistance"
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
                case InputKind.Always:
                    return s4sisigui.AreaKind.Always;
                case InputKind.NonAudience:
                    return s4sisigui.AreaKind.NonAudience;
                default:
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
                    return InputKind.Always;
                case s4sisigui.AreaKind.NonAudience:
                    return InputKind.NonAudience;
                default:
                    throw new Exception("Unknown area type.");
            }
        }
    }

    [Export]
    public class AreaTargetInfoFactory : IFilterDesignFactory
    {
        public IFilterDesignHandle Create(IFilterDesign design)
        {
            return new ReceiverAreaTargetInfoAdapter(design);
        }
    }

    [Export]
    public class LevelDecreaseSynchronizerFactory : IStageBuilder
    {
        private readonly s4sisigui.IDataObjectProvider dataObjectProvider;

        public LevelDecreaseSynchronizerFactory(s4sisigui.IDataObjectProvider provider)
        {
            dataObjectProvider = provider;
        }

        public IRunController Build(IFilterDesignCollection designs)
        {
            return new LevelDecreaseSynchronizer(dataObjectProvider, designs);
        }
    }

    [Export]
    public class ObjectiveWeightsControllerFactory : IFilterBuilder
    {
        private readonly s4sisigui.IGuiFrameworkProvider frameworkProvider;

        public ObjectiveWeightsControllerFactory(s4sisigui.IGuiFrameworkProvider provider)
        {
            frameworkProvider = provider;
        }

        public IDisposableResult Build(IObjectiveSettings settings)
        {
            return new ObjectiveWeightsController(frameworkProvider, settings);
        }
    }

    [Export]
    public class AreaTargetListControllerFactory : IStageFactory
    {
        private readonly IFilterDesignFactory designFactory;
        private readonly s4sisigui.IPluginSettings pluginSettings;

        public AreaTargetListControllerFactory(IFilterDesignFactory factory, s4sisigui.IPluginSettings settings)
        {
            pluginSettings = settings;
            designFactory = factory;
        }

        public IReportBuilder Create(IFilterDesignCollection designs, IStageSource stages)
        {
            return new AreaTargetListController(designFactory, pluginSettings, designs, stages);
        }
    }
}
