using System.Collections.Generic;
using System.Drawing;
using BRASATRA.Drawing.Themes.Interfaces;

namespace BRASATRA.Drawing.Themes.Interfaces
{
    /// <summary>An icon of the current theme.</summary>
    public interface IIcon
    {
        Image Image { get; }
    }

    public interface IIconLoader
    {
        IIcon GetIcon(string name);
    }

    public interface IThemeManager
    {
        IIcon GetTheme(string name);
    }

    /// <summary>Images by name, for toolbar buttons.</summary>
    public interface IImageDictionary
    {
        Image GetImage(string name);
    }

    /// <summary>The controller of a drawing view, handed to the toolbar buttons that act on it.</summary>
    public interface IViewController
    {
    }
}

namespace BRASATRA.Drawing.Themes
{
    /// <summary>
    /// The default icons: the system's error, warning and information icons; every other name (the
    /// theme's own images are not in the repo) gets a blank 16x16 placeholder. Each name is made once.
    /// </summary>
    public class IconLoader : IIconLoader, IThemeManager, IImageDictionary
    {
        private readonly Dictionary<string, IIcon> _icons = new Dictionary<string, IIcon>();

        public IIcon GetIcon(string name)
        {
            IIcon icon;
            if (!_icons.TryGetValue(name ?? string.Empty, out icon))
            {
                icon = new Icon(Create(name));
                _icons[name ?? string.Empty] = icon;
            }
            return icon;
        }

        public IIcon GetTheme(string name)
        {
            return GetIcon(name);
        }

        public Image GetImage(string name)
        {
            return GetIcon(name).Image;
        }

        private static Image Create(string name)
        {
            switch (name)
            {
                case "error":
                    return new Bitmap(SystemIcons.Error.ToBitmap(), 16, 16);
                case "warning":
                    return new Bitmap(SystemIcons.Warning.ToBitmap(), 16, 16);
                case "info":
                    return new Bitmap(SystemIcons.Information.ToBitmap(), 16, 16);
                default:
                    return new Bitmap(16, 16);
            }
        }

        private class Icon : IIcon
        {
            public Icon(Image image)
            {
                Image = image;
            }

            public Image Image { get; }
        }
    }
}
