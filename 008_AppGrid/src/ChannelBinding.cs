/*
 * Keeps a CurveFactory's gain, delay, bypass and polarity in step with the matching global values
 * of a HostContext. The constructor subscribes to the host and copies all four values at once.
 * After that, OnHostPropertyChanged pushes each later change by property name. Dispose detaches
 * the handler, so dispose the binding before dropping the host, or the host keeps calling into it.
 */
using System;
using System.ComponentModel;

namespace App.Grid
{
    public class ChannelBinding : IEditorSession, IDisposable
    {
        private readonly HostContext host;
        private readonly CurveFactory handle;

        public ChannelBinding(HostContext host, CurveFactory handle)
        {
            this.host = host;
            this.host.PropertyChanged += OnHostPropertyChanged;
            this.handle = handle;

            // Initial copy, because only later changes arrive through the event; GlobalGain is a
            // wrapper and only its Value is stored.
            this.handle.Gain = this.host.GlobalGain.Value;
            this.handle.Delay = this.host.GlobalDelay;
            this.handle.Bypass = this.host.GlobalBypass;
            this.handle.InvertPolarity = this.host.InvertPolarity;
        }

        public CurveFactory Handle
        {
            get { return handle; }
        }

        public void Dispose()
        {
            host.PropertyChanged -= OnHostPropertyChanged;
        }

        private void OnHostPropertyChanged(object
            sender, PropertyChangedEventArgs e)
        {
            // Host property names outside these four cases are ignored.
            switch (e.PropertyName)
            {
                case "GlobalGain":
                    handle.Gain =
                       host.GlobalGain.Value;
                    break;
                case "GlobalDelay":
                    handle.Delay = host.GlobalDelay;
                    break;
                case "GlobalBypass":
                    handle.Bypass = host.GlobalBypass;
                    break;
                case "InvertPolarity":
                    handle.InvertPolarity = host.InvertPolarity;
                    break;
            }
        }
    }
}
