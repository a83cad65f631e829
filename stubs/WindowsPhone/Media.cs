// Stand-in for Silverlight for Windows Phone 7's imaging (System.Windows.Media, its Imaging) and for
// XNA's media library (Microsoft.Xna.Framework.Media), only as far as src/ uses them.
using System;
using System.IO;
using System.Windows;

namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }
    public class Transform { }
    public class ImageSource { }
    public class Brush { }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public Uri UriSource { get; set; }
        public void SetSource(Stream streamSource) { }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight) { }
        public WriteableBitmap(UIElement element, Transform transform) { }
        public void Render(UIElement element, Transform transform) { }
        public void Invalidate() { }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) { }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        public void SavePicture(string name, Stream source) { }
    }
}
