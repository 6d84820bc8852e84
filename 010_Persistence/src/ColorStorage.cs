using System.Drawing;

namespace Persistence
{
    public static class ColorStorage
    {
        /// <summary><para>Loads an object of type <see cref="System.Drawing.Color"/> from a LoadSave dictionary.</para></summary>
        /// <param name="dictionary"><para>The supplied LoadSave dictionary.</para></param>
        /// <param name="key"><para>The key with that to access the color within the LoadSave dictionary.</para></param>
        /// <param name="color"><para>Returns the loaded object of type <see cref="System.Drawing.Color"/>.</para></param>
        public static void LoadColor(ValueCodecBase dictionary, StorageKey key, out Color color)
        {
            dictionary.ExchangePrimitive(key + "Color", out int argb, Color.Empty.ToArgb());
            color = Color.FromArgb(argb);
            dictionary.ExchangePrimitive(key + "Empty", out bool isEmpty, false);
            if (isEmpty)
            {
                color = Color.Empty;
            }
        }

        /// <summary><para>Saves an object of type <see cref="System.Drawing.Color"/> with a LoadSave dictionary.</para></summary>
        /// <param name="dictionary"><para>The supplied LoadSave dictionary.</para></param>
        /// <param name="key"><para>The key with that to access the color within the LoadSave dictionary.</para></param>
        /// <param name="color"><para>The supplied object of type <see cref="System.Drawing.Color"/>.</para></param>
        public static void SaveColor(ValueCodecBase dictionary, StorageKey key, Color color)
        {
            dictionary.WriteValue(key + "Color", color.ToArgb());
            dictionary.WriteValue(key + "Empty", color.IsEmpty);
        }
    }
}
