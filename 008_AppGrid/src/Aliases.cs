// The names the chart's files use, joined once for the whole part: s4co is 007_Core (points are its Vector2,
// ids its UniqueId), outlines and rectangles are 004_Geometry's Polygon and BoundingBox2D, and the other
// prefixes are the namespaces of the missing scene graph, theme and virtual EQ types written in this part.
global using Core;
global using S4.Drawing;
global using S4.Drawing.TwoD.GuiInterfaces;
global using BRASATRA.Drawing.Themes.Interfaces;
global using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
global using BRASATRA.GUI.VirtualEQ.Model;
global using s4co = Core;
global using s4dtd = S4.Drawing;
global using s4dtg = S4.Drawing.TwoD.GuiInterfaces;
global using s4dr = S4.Drawing;
global using s4dti = BRASATRA.Drawing.Themes.Interfaces;
global using s4ge = BRASATRA.Geometry;
global using s4gvg = BRASATRA.GUI.VirtualEQ.GuiInterfaces;
global using s4gvm = BRASATRA.GUI.VirtualEQ.Model;
global using s4un = BRASATRA.Units;
global using CurvePoint = Core.Vector2;
global using CurveShape = Core.UniqueId;
global using CurvePoints = Geometry.Polygon;
global using Rect2 = Geometry.BoundingBox2D;
global using BandContext = BRASATRA.Geometry.BandContext;
global using DefaultHostAdapter = BRASATRA.Geometry.DefaultHostAdapter;
global using ChannelRouter = BRASATRA.Geometry.ChannelRouter;
global using IHostBand = BRASATRA.GUI.VirtualEQ.GuiInterfaces.BandSettings;
global using ServiceResolver = BRASATRA.GUI.VirtualEQ.GuiInterfaces.IViewFactory;
global using DisplayService = BRASATRA.GUI.VirtualEQ.GuiInterfaces.IGraphHost;
global using ExportService = BRASATRA.GUI.VirtualEQ.GuiInterfaces.IMasterEditor;
global using CurveFactory = BRASATRA.GUI.VirtualEQ.GuiInterfaces.IMasterViewer;
global using BandStyle = BRASATRA.GUI.VirtualEQ.GuiInterfaces.IFilterEditor;
global using BRASATRA.Units;
