/*
 * Runs the app end to end through Phone.Run, which starts the host process and returns its exit
 * code and everything it printed, to check the start page, application bar navigation, hand-offs
 * to phone tasks and the crash on a failed navigation. Two tests instead build App and
 * ItemViewModel in this process to check loading on activation and change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Shell;
using Xunit;

namespace Avatar_Downloader.Tests
{
    public class AppTests
    {
        [Fact]
        public void StartLandsOnTheManifestsPageOrTheOneGiven()
        {
            // With empty input and no start page, the host opens its default page and exits with 0
            // once input ends.
            var (exitCode, screen) = Phone.Run("");
            Assert.Equal(0, exitCode);
            Assert.StartsWith("[MainPage]", screen);
            Assert.StartsWith("[about]", Phone.Run("", "/ViewModels/about.xaml").Screen);
        }

        [Fact]
        public void InfoOpensFromTheApplicationBarAndBackReturns()
        {
            // Each printed screen begins with "[page]", so splitting on '[' leaves an empty first
            // piece and the main page at index 1, the info page at 2 after application bar button
            // 1, and the main page at 3 after back.
            var screens = Phone.Run("appbar 1\nback\n").Screen.Split('[');
            Assert.StartsWith("info]", screens[2]);
            Assert.StartsWith("MainPage]", screens[3]);
        }

        [Theory]
        [InlineData("appbar 1\n", null)]
        [InlineData("", "/ViewModels/about.xaml")]
        public void PageButtonsHandOffToThePhonesApps(string toPage, string startPage)
        {
            // The same three buttons are tapped both on the page reached with appbar 1 and on the
            // about page opened directly.
            var screen = Phone.Run(toPage + "tap emailButton\ntap webButton\ntap appsButton\n", startPage).Screen;
            Assert.Contains("EmailComposeTask: mail to support@pinewood.example, subject WP7 Avatar Downloader v1.0\n", screen);
            Assert.Contains("WebBrowserTask: browser at http://pinewood.example/wp7-app.php\n", screen);
            Assert.Contains("MarketplaceSearchTask: search for Pinewood Apps\n", screen);
        }

        [Fact]
        public void ActivatedLoadsTheViewModelOnce()
        {
            // Constructing App sets up PhoneApplicationService.Current and App.ViewModel; the
            // second Activate must not load items again, or the list would be longer than three.
            new App();
            PhoneApplicationService.Current.Deactivate();
            PhoneApplicationService.Current.Activate();
            PhoneApplicationService.Current.Activate();
            Assert.True(App.ViewModel.IsDataLoaded);
            Assert.Equal(new[] { "Body", "Large head", "Small head" }, App.ViewModel.Items.Select(i => i.LineOne));
        }

        [Fact]
        public void AFailedNavigationEndsTheApp()
        {
            // A start page with no XAML throws out of navigation, which the host prints as
            // unhandled before exiting with 1.
            var (exitCode, screen) = Phone.Run("", "/missing.xaml");
            Assert.Equal(1, exitCode);
            Assert.Contains("unhandled exception: System.InvalidOperationException: No XAML was found at the location '/missing.xaml'", screen);
        }

        [Fact]
        public void ItemViewModelNotifiesRealChangesOnly()
        {
            var item = new ItemViewModel();
            var changed = new List<string>();
            item.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            item.LineOne = "Body";
            item.LineOne = "Body";
            item.LineTwo = "avatar-body.png";
            // LineThree is still unset here, so assigning null is no change and raises nothing;
            // only the later real value counts.
            item.LineThree = null;
            item.LineThree = "AvatarBody.jpg";
            Assert.Equal(new[] { "LineOne", "LineTwo", "LineThree" }, changed);
        }
    }
}
