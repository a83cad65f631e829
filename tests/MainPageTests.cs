/*
 * Each test instance starts a loopback avatar server on a free port and points the host's
 * http_proxy at it, so avatar URLs are answered from local files. It also writes a green 480x800
 * PNG and a text file for the photo chooser to return. Tests type a gamertag, pick a radio button
 * and download, then check the last MainPage screen, the JPEGs saved under a per-run data folder,
 * or the error text shown when downloading fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace Avatar_Downloader.Tests
{
    public class MainPageTests : IDisposable
    {
        /// <summary>
        /// Port 0 asks the system for any free port; the chosen port is read from LocalEndpoint in
        /// the constructor once Serve has been called.
        /// </summary>
        readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        readonly string proxy;

        public MainPageTests()
        {
            // The returned task is discarded: the server keeps running in the background until
            // Dispose stops the listener, and xUnit makes a new instance, and so a new server, for
            // each test.
            _ = AvatarServer.Serve(server, Path.Combine(AppContext.BaseDirectory, "../../../../stubs/avatars"));
            proxy = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
            using var photo = new SKBitmap(480, 800);
            photo.Erase(SKColors.Green);
            // The photo is 480x800, the size the wallpaper tests expect to see as "panel on a
            // photo 480x800".
            using (var file = File.Create(Path.Combine(AppContext.BaseDirectory, "photo.png"))) photo.Encode(file, SKEncodedImageFormat.Png, 100);
            // A file that is not an image, used to reach the chooser's error path.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "notes.txt"), "no picture");
        }

        public void Dispose() => server.Stop();

        // The screen after the user's last line.
        static string LastScreen(string input, string proxy)
        {
            var screen = Phone.Run(input, proxy: proxy).Screen;
            // Screens are printed in order, so the last "[MainPage]" starts the state after the
            // final input line.
            return screen.Substring(screen.LastIndexOf("[MainPage]"));
        }

        [Theory]
        [InlineData("tap radioButton1\n", "image1: image showing http://avatar.xboxlive.com/avatar/PixelFox/avatar-body.png 150x300")]
        [InlineData("tap radioButton2\n", "image2: image showing http://avatar.xboxlive.com/avatar/PixelFox/avatarpic-l.png 64x64")]
        [InlineData("tap radioButton3\n", "image3: image showing http://avatar.xboxlive.com/avatar/PixelFox/avatarpic-s.png 32x32")]
        [InlineData("", null)]
        public void DownloadShowsTheChosenPictureAndThePreview(string choice, string picture)
        {
            var screen = LastScreen("type textBox1 PixelFox\n" + choice + "tap button1\n", proxy);
            if (picture != null) Assert.Contains(picture + "\n", screen);
            // The pattern needs a colon right after the digit, so it counts image1 to image3 but
            // not image5_preview; with no radio button tapped none of them shows a picture, yet
            // the preview still shows the body image.
            Assert.Equal(picture == null ? 0 : 1, Regex.Matches(screen, @"image\d: image showing http").Count);
            Assert.Contains("image5_preview: image showing http://avatar.xboxlive.com/avatar/PixelFox/avatar-body.png 150x300\n", screen);
            Assert.Contains("imageLoadingText: \"Loading...\", collapsed\n", screen);
            Assert.Contains("button2: button \"choose background\"\n", screen);
            Assert.Contains("appbar 0: save\n", screen);
        }

        [Theory]
        [InlineData("type textBox1 PixelFox\ntap button1\ntype textBox1 Nobody\n", true)]
        [InlineData("type textBox1 PixelFox\n", false)]
        public void AFailedDownloadSaysThereIsNoConnection(string input, bool serverThere)
        {
            // One path downloads PixelFox, then fails with the unknown name Nobody; the other
            // points the proxy at port 1, where nothing listens. Both must leave button2 and save
            // disabled, even after an earlier success.
            var screen = LastScreen(input + "tap radioButton1\ntap button1\n", serverThere ? proxy : "http://127.0.0.1:1");
            Assert.Contains("imageLoadingText: \"Ooops. Looks like you don't have a data connection\"\n", screen);
            Assert.Contains("button2: button \"choose background\", disabled\n", screen);
            Assert.Contains("appbar 0: save, disabled\n", screen);
        }
    
        // A saved JPEG of that size whose pixel at x, y is the sample avatar's orange.
        static SKBitmap AssertJpeg(string path, int width, int height, int x, int y)
        {
            // FF D8 is the JPEG start-of-image marker, so this proves the file is JPEG whatever
            // its extension.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path)[..2]);
            var bitmap = SKBitmap.Decode(path);
            Assert.Equal((width, height), (bitmap.Width, bitmap.Height));
            var pixel = bitmap.GetPixel(x, y);
            // The bounds are loose because JPEG compression shifts colours slightly.
            Assert.True(pixel.Red > 200 && pixel.Green > 80 && pixel.Green < 140 && pixel.Blue < 60, pixel.ToString());
            return bitmap;
        }

        [Theory]
        [InlineData("tap radioButton1\n", "AvatarBody.jpg", 150, 300)]
        [InlineData("tap radioButton2\n", "AvatarHead.jpg", 64, 64)]
        [InlineData("tap radioButton3\n", "AvatarBody_small.jpg", 32, 32)]
        public void SaveWritesTheChosenPictureToSavedPictures(string choice, string file, int width, int height)
        {
            var data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A fresh dataHome means Saved Pictures holds only this run's file; deactivate after
            // saving must still end with exit code 0.
            var run = Phone.Run("type textBox1 PixelFox\n" + choice + "tap button1\nappbar 0\ndeactivate\n", proxy: proxy, dataHome: data);
            Assert.Contains("MessageBox: Image Saved...\n", run.Screen);
            Assert.Equal(0, run.ExitCode);
            AssertJpeg(Path.Combine(data, "Saved Pictures", file), width, height, width / 2, height / 2);
        }

        [Fact]
        public void SaveAfterChoosingAnotherPictureSavesNothing()
        {
            var data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The download fetched only radio button 1's picture, so saving after switching to
            // radio button 2 must not even create the Saved Pictures folder.
            Assert.Equal(0, Phone.Run("type textBox1 PixelFox\ntap radioButton1\ntap button1\ntap radioButton2\nappbar 0\n", proxy: proxy, dataHome: data).ExitCode);
            Assert.False(Directory.Exists(Path.Combine(data, "Saved Pictures")));
        }

        [Theory]
        [InlineData("photo.png", "MessageBox: Custom background set!\n[", 2)]
        [InlineData("notes.txt", "MessageBox: Custom background set!\nMessageBox: Sorry something seems to have gone wrong. Please email me.\n[", 0)]
        [InlineData("", "[", 0)]
        public void AChosenPhotoBecomesBothBackgrounds(string answer, string messages, int backgrounds)
        {
            var path = answer == "" ? "" : Path.Combine(AppContext.BaseDirectory, answer);
            // "pivot 1" moves to the wallpaper page; the next line answers the photo chooser's
            // prompt, and an empty line cancels it.
            var screen = Phone.Run("type textBox1 PixelFox\ntap button1\npivot 1\ntap button2\n" + path + "\n", proxy: proxy).Screen;
            // For notes.txt the success message is printed before the error message and no
            // background appears; a cancel prints no message at all.
            Assert.Contains("PhotoChooserTask: the path of a photo (empty to cancel)?\n" + messages, screen);
            Assert.Equal(backgrounds, Regex.Matches(screen.Substring(screen.LastIndexOf("[MainPage]")), "panel on a photo 480x800\n").Count);
        }

        [Fact]
        public void SaveOnTheWallpaperPageWritesTheAvatarOverThePhoto()
        {
            var data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var photo = Path.Combine(AppContext.BaseDirectory, "photo.png");
            var screen = Phone.Run("type textBox1 PixelFox\ntap button1\npivot 1\ntap button2\n" + photo + "\nappbar 0\n", proxy: proxy, dataHome: data).Screen;
            // The save message must be the last thing printed before the final MainPage screen.
            Assert.EndsWith("MessageBox: Image Saved...\n", screen.Substring(0, screen.LastIndexOf("[MainPage]")));
            var saved = Directory.GetFiles(data, "AvatarWallpaper.jpg", SearchOption.AllDirectories);
            // The wallpaper is written twice, once to the app's own files and once to Saved
            // Pictures.
            Assert.Equal(new[] { "AppFiles", "Saved Pictures" }, saved.Select(f => Path.GetFileName(Path.GetDirectoryName(f))).Order());
            foreach (var file in saved)
            {
                // (240, 550) must land on the avatar and (10, 10) on the green photo, with loose
                // bounds for JPEG colour shifts.
                var background = AssertJpeg(file, 480, 800, 240, 550).GetPixel(10, 10);
                Assert.True(background.Green > 100 && background.Red < 40, background.ToString());
            }
        }
    }
}
