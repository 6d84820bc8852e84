using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
namespace App.Grid {
	internal class BandPresenter {
		private readonly s4gvg.BandSettings bandSettings;
		private readonly s4gvg.IFilterViewer selectionHost;
		internal BandPresenter(s4gvg.BandSettings settings, s4gvg.IFilterViewer host) {
			bandSettings = settings;
			bandSettings.PropertyChanged += OnBandPropertyChanged;
			selectionHost = host;
			selectionHost.BindModel(bandSettings);
		}
		internal s4gvg.BandSettings Band {
			get {
				return bandSettings;
			}
			set {
				selectionHost.BindModel(value);
			}
		}
		internal CurveShape BandId {
			get {
				return bandSettings.Id;
			}
		}
		internal event EventHandler SelectedChanged;
		private void OnBandPropertyChanged(object sender, PropertyChangedEventArgs e) {
			var settings = sender as s4gvg.BandSettings;
			switch(e.PropertyName) {
			case "Selected":
				Band = settings;
				if(settings.Selected) { 
					SelectedChanged?.Invoke(this,new EventArgs());
				}
				break;
			case "ShortLabel":
			case "Frequency":
			case "Gain":
			case "SelectedSlopeIndex":
			case "QFactor":
			case "Bypass":
			case "Solo":
			case "Active":
			case "ThemeColor":
			case "ThemeColorDark":
			case "Type":
			case "SlopeList":
			case "Label":
			case "All":
				Band = settings;
				break;
			case "HasSlope":
			case "HasGain":
			case "HasQFactor":
				break;
			default:
				throw new NotImplementedException($"Property {e.PropertyName} not supported");
			}
		}
		public object GetBandSelector() {
			return selectionHost;
		}
		internal void Detach() {
			bandSettings.PropertyChanged -= OnBandPropertyChanged;
		}
	}
	internal class ChannelStripSet : IChannelGroup {
		private readonly BandNode firstNode;
		private readonly CircleBand firstBand;
		private readonly BandNode secondNode;
		private readonly CircleBand secondBand;
		private readonly ChartSeries series;
		private readonly ShelfBand shelfBand;
		internal ChannelStripSet(ChartSeries chartSeries, ShelfBand shelf, BandNode node1, CircleBand band1, BandNode node2, CircleBand band2) {
			series=chartSeries;
			shelfBand=shelf;
			firstNode=node1;
			firstBand=band1;
			secondNode=node2;
			secondBand=band2;
		}
		public IList<s4dtg.CanvasNode> GetPrimaryItems() {
			return new List<s4dtg.CanvasNode> { firstNode, secondNode,series };
		}
		public IList<s4dtd.IFilterBand> GetSecondaryItems() {
			return new List<s4dtd.IFilterBand> { firstBand,secondBand,shelfBand };
		}
		public IList<CurveShape> GetSecondaryIds() {
			return new List<CurveShape> { firstBand.Hub, secondBand.Hub, shelfBand.Hub };
		}
		public IList<CurveShape> GetPrimaryIds() {
			return new List<CurveShape> { firstNode.PlotArea, secondNode.PlotArea, series.PlotArea };
		}
		public void ApplyChanges() {
			series.Detach();
			shelfBand.DetachSettings();
			firstNode.Detach();
			firstBand.DetachSettings();
			secondNode.Detach();
			secondBand.DetachSettings();
		}
	}
	internal class SingleChannelSet : IChannelGroup {
		private readonly ChartSeries series;
		private readonly ShelfBand shelfBand;
		internal SingleChannelSet(ChartSeries chartSeries, ShelfBand shelf) {
			series=chartSeries;
			shelfBand=shelf;
		}
		public IList<s4dtg.CanvasNode> GetPrimaryItems() {
			return new List<s4dtg.CanvasNode> { series };
		}
		public IList<s4dtd.IFilterBand> GetSecondaryItems() {
			return new List<s4dtd.IFilterBand> { shelfBand };
		}
		public IList<CurveShape> GetSecondaryIds() {
			return new List<CurveShape> { shelfBand.Hub };
		}
		public IList<CurveShape> GetPrimaryIds() {
			return new List<CurveShape> { series.PlotArea };
		}
		public void ApplyChanges() {
			series.Detach();
			shelfBand.DetachSettings();
		}
	}
	internal class MonoChannelSet : IChannelGroup {
		private readonly ChartSeries series;
		private readonly ShelfBand shelfBand;
		internal MonoChannelSet(ChartSeries chartSeries, ShelfBand shelf) {
			series=chartSeries;
			shelfBand=shelf;
		}
		public IList<s4dtg.CanvasNode> GetPrimaryItems() {
			return new List<s4dtg.CanvasNode> { series };
		}
		public IList<s4dtd.IFilterBand> GetSecondaryItems() {
			return new List<s4dtd.IFilterBand> { shelfBand };
		}
		public IList<CurveShape> GetSecondaryIds() {
			return new List<CurveShape> { shelfBand.Hub };
		}
		public IList<CurveShape> GetPrimaryIds() {
			return new List<CurveShape> { series.PlotArea };
		}
		public void ApplyChanges() {
			series.Detach();
			shelfBand.DetachSettings();
		}
	}
}
namespace App.Grid {
	internal sealed class Fnv1aHasher {
		internal static uint ComputeHash(string text) {
			uint hash = default;
			if(text!=null) {
				hash=2166136261;
				for(int i=0;i<text.Length;i++) {
					hash=(text[i]^hash)*16777619;
				}
			}
			return hash;
		}
	}
	internal static class BuildInfo {
		internal const string Version = "3.1.310.3249";
		internal const string Suffix = "";
		internal const string BuildYear = "2025";
		internal const string BuildMonth = "11";
		internal const string BuildDay = "25";
	}
}
namespace App.Grid {
	internal interface IProcessingStep {
		void Prepare();
		void Execute();
		void Cleanup();
	}
	internal enum ProcessingMode {
		Idle,
		Active,
		Bypassed
	}
	/// <summary>
	/// This interface is provided by a Visual Equalser.
	/// 
	/// It is constructed by calling the method OpenSession
	/// provided by the corresponding factory interface.
	/// 
	/// Since this class implements IDisposable, 
	/// it is important to dispose of this interface 
	/// when you are done with it, for example by
	/// calling the Dispose method, which is provided by any IDisposable.
	/// </summary>
	public interface IEditorSession : IDisposable {
		/// <summary>
		/// This must be implemented by the provider of the IEditorSession.
		/// 
		/// It `dispatches` events to the provider's model code. To this end it must 
		/// somehow keep track of changes made by the model code.
		/// </summary>
		s4gvg.IMasterViewer Handle { get; }
	}
	public interface IEditorSessionFactory {
		/// <summary>
		/// This must be implemented by the provider of a Visual EQ Wrapper
		/// </summary>
		/// <param name="host">The host, which needs to request the creation of new visual Equalizer</param>
		/// <param name="dispatcher">
		/// A visual EQ wrapper needs to know how to dispatch requests
		/// sent from the GUI to the model layer, for example
		/// to add a band, to remove a band, to change parameters or a band.
		/// The dispatcher is the interface used to enact such changes
		/// </param>
		/// <returns>a newly instantiated Visual EQ Wrapper</returns>
		IEditorSession OpenSession(s4gvm.HostContext host,s4gvg.IMasterViewer dispatcher);
	}	
	internal interface IChannelGroup {
		IList<s4dtd.IFilterBand> GetSecondaryItems();
		IList<CurveShape> GetSecondaryIds();
		IList<s4dtg.CanvasNode> GetPrimaryItems();

		IList<CurveShape> GetPrimaryIds();
		void ApplyChanges();
	}
}
