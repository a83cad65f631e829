// Stand-in for the phone that runs the app: it starts App as the phone does, then takes the user's input
// from standard input, a line each, and prints the screen after each line.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Avatar_Downloader;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

/// <summary>
/// Runs the app as the phone would, one input line at a time. Each pass runs the pending action,
/// pumps UiContext until the app's asynchronous work has finished, prints the screen, then parses
/// the next line into the next action. An exception from a pass goes first to
/// Application.UnhandledException, and the process exits with 1 only where no handler sets Handled.
/// End of input, or back on the first page, raises Closing and exits with 0.
/// </summary>
static class PhoneHost
{
    const string Commands = "type NAME TEXT | tap NAME | appbar N | pivot N | back | deactivate | activate";

    static int Main(string[] args)
    {
        var ui = new UiContext();
        SynchronizationContext.SetSynchronizationContext(ui);
        App app = null;
        var running = true;
        Action act = () =>
        {
            app = new App();
            PhoneApplicationService.Current.Launch();
            app.RootFrame.Navigate(new Uri(args.Length > 0 ? args[0] : "/" + XDocument.Load(typeof(App).Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"))
                .Descendants("DefaultTask").First().Attribute("NavigationPage").Value, UriKind.Relative));
        };
        while (true)
        {
            try
            {
                act();
                ui.Pump();
            }
            catch (Exception e) when (Application.Current?.RaiseUnhandledException(e) == true) { }
            catch (Exception e)
            {
                Console.WriteLine("The app has ended on an unhandled exception: " + e);
                return 1;
            }
            if (!running) return 0;
            PrintScreen();
            var line = Console.ReadLine();
            try
            {
                act = line == null ? null : Parse(app, line);
            }
            catch (Exception)
            {
                Console.WriteLine("Not on this screen, or not a command: " + line + " (" + Commands + ")");
                act = () => { };
            }
            act ??= () => { PhoneApplicationService.Current.Close(); running = false; };
        }
    }

    // What a line does; null where it ends the app (Back on the first page, or the end of the input).
    static Action Parse(App app, string line)
    {
        var words = line.Split(' ', 3);
        var page = (PhoneApplicationPage)app.RootFrame.Content;
        switch (words[0])
        {
            case "type":
                var box = (TextBox)page.Names[words[1]];
                return () => box.Text = words.Length > 2 ? words[2] : "";
            case "tap":
                return ((ButtonBase)page.Names[words[1]]).Tap;
            case "appbar":
                return ((ApplicationBarIconButton)page.ApplicationBar.Buttons[int.Parse(words[1])]).Tap;
            case "pivot":
                var pivot = page.Names.Values.OfType<Pivot>().First();
                var index = int.Parse(words[1]);
                return () => pivot.SelectedIndex = index;
            case "back":
                return app.RootFrame.CanGoBack ? app.RootFrame.GoBack : null;
            case "deactivate":
                return PhoneApplicationService.Current.Deactivate;
            case "activate":
                return PhoneApplicationService.Current.Activate;
        }
        throw new FormatException();
    }

    // The screen shows RootVisual; until the app sets it, the splash screen.
    static void PrintScreen()
    {
        if (!(Application.Current.RootVisual is PhoneApplicationFrame frame))
        {
            Console.WriteLine("[splash screen]");
            return;
        }
        var page = (PhoneApplicationPage)frame.Content;
        Console.WriteLine("[" + page.GetType().Name + "]");
        foreach (var (name, element) in page.Names) Console.WriteLine("  " + name + ": " + Describe(element));
        var buttons = page.ApplicationBar?.Buttons.Cast<ApplicationBarIconButton>().ToList();
        for (var i = 0; i < buttons?.Count; i++)
            Console.WriteLine("  appbar " + i + ": " + buttons[i].Text + (buttons[i].IsEnabled ? "" : ", disabled"));
    }

    static string Describe(object element)
    {
        var text = element switch
        {
            TextBox box => "text box \"" + box.Text + "\"",
            TextBlock block => "\"" + block.Text + "\"",
            RadioButton radio => "radio button \"" + radio.Content + "\"" + (radio.IsChecked == true ? ", checked" : ""),
            ButtonBase button => "button \"" + button.Content + "\"",
            Image image => "image showing " + Describe(image.Source),
            Panel panel => "panel" + (panel.Background is ImageBrush brush ? " on " + Describe(brush.ImageSource) : ""),
            Pivot pivot => "pivot \"" + pivot.Title + "\" at page " + pivot.SelectedIndex + " \"" + ((PivotItem)pivot.Items[pivot.SelectedIndex]).Header + "\"",
            _ => element.GetType().Name,
        };
        if (element is Control { IsEnabled: false }) text += ", disabled";
        if (element is UIElement { Visibility: Visibility.Collapsed }) text += ", collapsed";
        return text;
    }

    static string Describe(ImageSource source) => source switch
    {
        BitmapImage bitmap => (bitmap.UriSource?.ToString() ?? "a photo") + (bitmap.PixelWidth > 0 ? " " + bitmap.PixelWidth + "x" + bitmap.PixelHeight : " (not loaded)"),
        BitmapSource bitmap => "a bitmap " + bitmap.PixelWidth + "x" + bitmap.PixelHeight,
        _ => "nothing",
    };
}

// The phone's UI thread: what the app's asynchronous work posts back runs here, between the user's lines.
sealed class UiContext : SynchronizationContext
{
    readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    int operations;

    public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));
    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted() => Interlocked.Decrement(ref operations);

    // Runs the posted work until no asynchronous operation of the app's is under way.
    public void Pump()
    {
        while (Volatile.Read(ref operations) > 0 || queue.Count > 0) queue.Take()();
    }
}
