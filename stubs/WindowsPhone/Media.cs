// Stand-in for Silverlight for Windows Phone 7's imaging (System.Windows.Media, its Imaging) and for
// XNA's media library (Microsoft.Xna.Framework.Media), only as far as src/ uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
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
        readonly List<FrameworkElement> rendered = new List<FrameworkElement>();

        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            Bitmap = new SKBitmap(pixelWidth, pixelHeight);
            Bitmap.Erase(SKColors.Transparent);
        }

        // The element as it is now, at its pixel size; a collapsed element has none.
        public WriteableBitmap(UIElement element, Transform transform) : this(Extent(element, ((FrameworkElement)element).Width), Extent(element, ((FrameworkElement)element).Height))
        {
            Render(element, transform);
            Invalidate();
        }

        // Drawn, at its own coordinates, when Invalidate() is next called.
        public void Render(UIElement element, Transform transform) => rendered.Add((FrameworkElement)element);

        public void Invalidate()
        {
            using var canvas = new SKCanvas(Bitmap);
            foreach (var element in rendered) Draw(canvas, element, SKRect.Create(Size(element.Width, Bitmap.Width), Size(element.Height, Bitmap.Height)));
            rendered.Clear();
        }

        static int Extent(UIElement element, double size) => element.Visibility == Visibility.Collapsed ? 0 : (int)size;

        static float Size(double size, float room) => (float)(double.IsNaN(size) ? room : size);

        // The phone's renderer, plainly: an Image draws its Source by its Stretch; a Panel its background
        // brush, then each child at its Margin; a collapsed element nothing.
        static void Draw(SKCanvas canvas, FrameworkElement element, SKRect box)
        {
            if (element.Visibility == Visibility.Collapsed) return;
            canvas.Save();
            canvas.ClipRect(box);
            if (element is Image { Source: BitmapSource { Bitmap: not null } source } image) Draw(canvas, source.Bitmap, box, image.Stretch);
            if (element is Panel panel)
            {
                if (panel.Background is ImageBrush { ImageSource: BitmapSource { Bitmap: not null } brush }) Draw(canvas, brush.Bitmap, box, Stretch.Fill);
                foreach (FrameworkElement child in panel.Children)
                    Draw(canvas, child, SKRect.Create(box.Left + (float)child.Margin.Left, box.Top + (float)child.Margin.Top, Size(child.Width, box.Width), Size(child.Height, box.Height)));
            }
            canvas.Restore();
        }

        static void Draw(SKCanvas canvas, SKBitmap bitmap, SKRect box, Stretch stretch)
        {
            float scaleX = box.Width / bitmap.Width, scaleY = box.Height / bitmap.Height;
            if (stretch == Stretch.None) scaleX = scaleY = 1;
            if (stretch == Stretch.Uniform) scaleX = scaleY = Math.Min(scaleX, scaleY);
            if (stretch == Stretch.UniformToFill) scaleX = scaleY = Math.Max(scaleX, scaleY);
            float width = bitmap.Width * scaleX, height = bitmap.Height * scaleY;
            canvas.DrawBitmap(bitmap, SKRect.Create(box.MidX - width / 2, box.MidY - height / 2, width, height));
        }
    }

    public static class Extensions
    {
        // The bitmap's pixels, at the width and height given, as a JPEG of that quality.
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using var target = new SKBitmap(targetWidth, targetHeight);
            using (var canvas = new SKCanvas(target)) canvas.DrawBitmap(bitmap.Bitmap, SKRect.Create(targetWidth, targetHeight));
            target.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    // The phone's picture library: its Saved Pictures are a folder of that name in the user's data folder.
    public class MediaLibrary
    {
        public void SavePicture(string name, Stream source)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Saved Pictures"));
            using var file = File.Create(Path.Combine(folder.FullName, name));
            source.CopyTo(file);
        }
    }
}
