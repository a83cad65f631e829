// Stand-in for Silverlight for Windows Phone 7's imaging (System.Windows.Media, its Imaging) and for
// XNA's media library (Microsoft.Xna.Framework.Media), only as far as src/ uses them.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using SkiaSharp;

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
        internal SKBitmap Bitmap { get; set; }
        public int PixelWidth => Bitmap?.Width ?? 0;
        public int PixelHeight => Bitmap?.Height ?? 0;
    }

    public class BitmapImage : BitmapSource
    {
        static readonly HttpClient Http = new HttpClient();
        Task loading;
        public Uri UriSource { get; set; }

        // Fetches UriSource once, for every Image that shows this bitmap; HttpClient honours http_proxy.
        internal Task Load() => loading ??= Fetch();

        async Task Fetch() => SetSource(new MemoryStream(await Http.GetByteArrayAsync(UriSource)));

        public void SetSource(Stream streamSource) => Bitmap = SKBitmap.Decode(streamSource) ?? throw new InvalidDataException("The stream holds no picture.");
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
