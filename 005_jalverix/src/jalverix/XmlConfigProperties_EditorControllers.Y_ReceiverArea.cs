using System;
using System.ComponentModel;

namespace jalverix
{
    [System.ComponentModel.Composition.Export]
    internal class AreaSettingsControllerFactory : IHandleFactory
    {
        private readonly s4sisigui.IAreaSettingsEditorFactory editorFactory;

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
            s4ut.Guard.NotNull(editorFactory, "editorFactory");
            s4ut.Guard.NotNull(receiverAreaTargetInfo, "receiverAreaTargetInfo");
            editor = editorFactory.Create();
            design = receiverAreaTargetInfo;
            editor.SetAreaName(design.Name);
            editor.IsAlwaysArea = design.Kind == InputKind.Always;
            editor.AlwaysAreaChanged += this.OnAlwaysAreaChanged;
            design.Changed += this.OnDesignChanged;
        }

        public object Value()
        {
            return editor.GetView();
        }

        public void Dispose()
        {
            design.Changed -= this.OnDesignChanged;
        }

        private void OnDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            editor.SetAreaName(design.Name);
            editor.IsAlwaysArea = (design.Kind == InputKind.Always);
        }

        private void OnAlwaysAreaChanged()
        {
            design.Kind = editor.IsAlwaysArea
              ? InputKind.Always
              : InputKind.Audience;
        }
    }
}
