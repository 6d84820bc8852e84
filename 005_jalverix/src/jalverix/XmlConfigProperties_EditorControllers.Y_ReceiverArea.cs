/*
 * Binds each area design to a small editor showing the area's name and an include flag; a
 * MEF-exported factory creates one controller per design. The controller writes the flag into the
 * design's AreaType and refreshes the name and flag from the design's change events until it is
 * disposed.
 */
using System;
using System.ComponentModel;

using IFilterDesign = DataSource;
using InputKind = BRASATRA.Simulation.SoundSystemOptimization.AreaKind;

namespace jalverix
{
    [System.ComponentModel.Composition.Export]
    [System.ComponentModel.Composition.Export(typeof(IHandleFactory))]
    internal class AreaSettingsControllerFactory : IHandleFactory
    {
        private readonly s4sisigui.IAreaSettingsEditorFactory editorFactory;

        [System.ComponentModel.Composition.ImportingConstructor]
        public AreaSettingsControllerFactory(s4sisigui.IAreaSettingsEditorFactory factory)
        {
            editorFactory = factory;
        }

        public IDisposableHandle Create(IFilterDesign design)
        {
            return new AreaSettingsController(editorFactory, design);
        }
    }

    internal class AreaSettingsController : IDisposableHandle, IDisposable
    {
        private readonly s4sisigui.IAreaSettingsEditor editor;
        private readonly IFilterDesign design;

        public AreaSettingsController(s4sisigui.IAreaSettingsEditorFactory editorFactory
          , IFilterDesign receiverAreaTargetInfo)
        {
            ArgumentGuard.NotNull(editorFactory, "editorFactory");
            ArgumentGuard.NotNull(receiverAreaTargetInfo, "receiverAreaTargetInfo");
            editor = editorFactory.Create();
            design = receiverAreaTargetInfo;
            editor.SetAreaName(design.Name);
            // Every type other than Excluded shows as included, so Audience and Avoid areas both
            // appear included.
            editor.IncludeArea = design.AreaType != InputKind.Excluded;
            editor.Changed += this.OnAlwaysAreaChanged;
            design.PropertyChanged += this.OnDesignChanged;
        }

        public object Value()
        {
            return editor.GetView();
        }

        public void Dispose()
        {
            design.PropertyChanged -= this.OnDesignChanged;
        }

        private void OnDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            editor.SetAreaName(design.Name);
            editor.IncludeArea = (design.AreaType != InputKind.Excluded);
        }

        private void OnAlwaysAreaChanged()
        {
            // Not included maps to Excluded and included maps to Audience. An Avoid area switched
            // off and on again therefore ends up as Audience.
            design.AreaType = !editor.IncludeArea
              ? InputKind.Excluded
              : InputKind.Audience;
        }
    }
}
