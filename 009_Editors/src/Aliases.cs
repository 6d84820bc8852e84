// The namespaces the editors' files name by prefix: the virtual EQ's model and GUI interfaces and the theme
// colours are 008_AppGrid's; the units (s4un) and the extended controls (s4gwe) are written in this part.
global using s4gvg = BRASATRA.GUI.VirtualEQ.GuiInterfaces;
global using s4dti = BRASATRA.Drawing.Themes.Interfaces;
global using s4un = BRASATRA.Units;
global using s4gwe = BRASATRA.GUI.WinForms.Extensions;
global using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
global using BRASATRA.Units;
global using BRASATRA.GUI.WinForms.Extensions;
global using S4.Drawing.TwoD.GuiInterfaces;
global using S4.Drawing.TwoD.WinForms;
