using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Avatar_Downloader.Tests
{
    public class MainPageTests : IDisposable
    {
        readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        readonly string proxy;

        public MainPageTests()
        {
            _ = AvatarServer.Serve(server, Path.Combine(AppContext.BaseDirectory, "../../../../stubs/avatars"));
            proxy = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
        }

        public void Dispose() => server.Stop();

        // The screen after the user's last line.
        string LastScreen(string input, string proxy)
        {
            var screen = Phone.Run(input, proxy: proxy).Screen;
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
            var screen = LastScreen(input + "tap radioButton1\ntap button1\n", serverThere ? proxy : "http://127.0.0.1:1");
            Assert.Contains("imageLoadingText: \"Ooops. Looks like you don't have a data connection\"\n", screen);
            Assert.Contains("button2: button \"choose background\", disabled\n", screen);
            Assert.Contains("appbar 0: save, disabled\n", screen);
        }
    }
}
