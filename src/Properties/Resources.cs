/*
 * Loads the interface images from the assembly's embedded resources on first use and keeps each
 * one in a static cache, so each property below returns the same Bitmap object on every call. The
 * resource name is built from the class's namespace, the Images folder and the property's own
 * name: Copy16 gives Dravidor.Cooperative.WindowsUI.Properties.Images.Copy16.png.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Dravidor.Cooperative.WindowsUI.Properties
{
    /// <summary>
    /// The images of the user interface, embedded as PNG files under Properties/Images (blank
    /// 16x16 placeholders).
    /// </summary>
    internal class Resources
    {
        static readonly Dictionary<string, Bitmap> s_images = new Dictionary<string, Bitmap>();

        static Bitmap GetImage(string name)
        {
            // The lock covers both the lookup and the load, so two threads asking for the same
            // image at once still create only one Bitmap.
            lock (s_images)
            {
                if (!s_images.TryGetValue(name, out Bitmap image))
                {
                    using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + ".Images." + name + ".png"))
                        image = new Bitmap(stream);
                    // Only a loaded image reaches the cache. If the resource is missing or
                    // unreadable, the Bitmap constructor throws before this line, and a later call
                    // tries again.
                    s_images.Add(name, image);
                }
                return image;
            }
        }

        internal static Bitmap ArrowDown16 => GetImage(nameof(ArrowDown16));
        internal static Bitmap ArrowUp16 => GetImage(nameof(ArrowUp16));
        internal static Bitmap Browse16 => GetImage(nameof(Browse16));
        internal static Bitmap Copy16 => GetImage(nameof(Copy16));
        internal static Bitmap Delete16 => GetImage(nameof(Delete16));
        internal static Bitmap Drawing16 => GetImage(nameof(Drawing16));
        internal static Bitmap Edit16 => GetImage(nameof(Edit16));
        internal static Bitmap Folder16 => GetImage(nameof(Folder16));
        internal static Bitmap FolderAdd16 => GetImage(nameof(FolderAdd16));
        internal static Bitmap GenericObject16 => GetImage(nameof(GenericObject16));
        internal static Bitmap GenericObjectFolder16 => GetImage(nameof(GenericObjectFolder16));
        internal static Bitmap Job16 => GetImage(nameof(Job16));
        internal static Bitmap Menu16 => GetImage(nameof(Menu16));
        internal static Bitmap New16 => GetImage(nameof(New16));
        internal static Bitmap Open16 => GetImage(nameof(Open16));
        internal static Bitmap Plus16 => GetImage(nameof(Plus16));
        internal static Bitmap Project16 => GetImage(nameof(Project16));
        internal static Bitmap Refresh16 => GetImage(nameof(Refresh16));
        internal static Bitmap Report16 => GetImage(nameof(Report16));
        internal static Bitmap View16 => GetImage(nameof(View16));
    }
}
