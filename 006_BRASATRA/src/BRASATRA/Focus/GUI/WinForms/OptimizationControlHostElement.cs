/*
 * Hosts a WPF element that is detached while the host has no parent and reattached when it gets
 * one, keeping it meanwhile only through a weak reference.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace BRASATRA.Focus.GUI.WinForms
{
    internal class OptimizationControlHostElement : ElementHost
    {
        private WeakReference<UIElement> element;

        public OptimizationControlHostElement()
        {
            using (CreateGraphics())
            {
            }
            ParentChanged += OnParentChanged;
            // Running the handler once here assigns element before any parent exists, so the later
            // TryGetTarget call always has a reference to test.
            OnParentChanged(null, null);
        }

        private void OnParentChanged(object sender, EventArgs args)
        {
            if (Parent == null)
            {
                element = new WeakReference<UIElement>(Child);
                Child = null;
            }
            else if (element.TryGetTarget(out var target))
            {
                Child = target;
            }

            Invalidate();
        }
    }
}
