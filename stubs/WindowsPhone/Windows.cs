// Stand-in for Silverlight for Windows Phone 7 (System.Windows): the application, elements, events,
// navigation and the XAML loader, only as far as src/ and its XAML use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// LoadComponent builds a page or app from its embedded XAML by reflection. Fill sets each
    /// plain attribute as a property, or hooks it as an event to the component's method of that
    /// name. Create makes each child element from a type of this stub assembly found by name, and
    /// Add puts it into Children, Items, Buttons or Content. Every x:Name lands in the component's
    /// Names.
    /// </summary>
    public class Application
    {
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application() { Current = this; }

        // The host hands every exception it catches here; true when a handler set Handled.
        public bool RaiseUnhandledException(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // Reads the XAML embedded in the component's assembly under the URI's path into the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var path = resourceLocator.OriginalString.Split(";component/").Last().TrimStart('/');
            var root = XDocument.Load(component.GetType().Assembly.GetManifestResourceStream(path)).Root;
            Fill(component, root, component, (component as FrameworkElement)?.Names ?? new Dictionary<string, object>());
        }

        static void Fill(object target, XElement e, object component, Dictionary<string, object> names)
        {
            foreach (var a in e.Attributes())
            {
                if (a.Name == X + "Name") names[a.Value] = target;
                // Prefixed attributes and dotted ones, the attached properties such as Grid.Row,
                // are skipped, where Silverlight applies them. A markup extension such as
                // {StaticResource} is not evaluated but passed to Convert as plain text.
                if (a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None || a.Name.LocalName.Contains('.')) continue;
                var ev = target.GetType().GetEvent(a.Name.LocalName);
                if (ev != null) ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                else
                {
                    var p = target.GetType().GetProperty(a.Name.LocalName);
                    p.SetValue(target, Convert(a.Value, p.PropertyType));
                }
            }
            foreach (var c in e.Elements())
            {
                var dot = c.Name.LocalName.IndexOf('.');
                if (dot < 0) Add(target, new[] { "Children", "Items", "Buttons", "Content" }.First(n => target.GetType().GetProperty(n) != null), Create(c, component, names));
                else foreach (var g in c.Elements()) Add(target, c.Name.LocalName.Substring(dot + 1), Create(g, component, names));
            }
        }

        static object Create(XElement e, object component, Dictionary<string, object> names)
        {
            var ns = e.Name.NamespaceName;
            var clr = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : null;
            var type = typeof(Application).Assembly.GetTypes().First(t => t.Name == e.Name.LocalName && (clr == null ? t.Namespace.StartsWith("System.Windows") : t.Namespace == clr));
            var o = Activator.CreateInstance(type);
            Fill(o, e, component, names);
            return o;
        }

        static void Add(object parent, string property, object child)
        {
            var p = parent.GetType().GetProperty(property);
            if (child is FrameworkElement f) f.Parent = parent;
            if (p.GetValue(parent) is IList list && !p.PropertyType.IsInstanceOfType(child)) list.Add(child);
            else p.SetValue(parent, child);
        }

        static object Convert(string s, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (t == typeof(object)) return s;
            // Brushes and colours have no converter here, so a value such as Background="Red"
            // throws, where Silverlight makes it a brush.
            if (t != typeof(Thickness)) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            var v = s.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            return v.Length == 1 ? new Thickness(v[0]) : new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        // The names that x:Name gives in this element's XAML, in document order.
        public Dictionary<string, object> Names { get; } = new Dictionary<string, object>();
        public object Parent { get; internal set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public object FindName(string name) => Names.TryGetValue(name, out var o) ? o : null;
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public ExceptionRoutedEventArgs(Exception error) { ErrorException = error; }
        public Exception ErrorException { get; private set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Only prints the text, whereas Silverlight's MessageBox.Show blocks until it is dismissed
        /// and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Console.WriteLine("MessageBox: " + messageBoxText);
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri) { Content = content; Uri = uri; }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

// Named in src/'s using lines, used by nothing there.
namespace System.Windows.Ink { internal class Stroke { } }
namespace System.Windows.Media.Animation { internal class Storyboard { } }
namespace System.Windows.Threading { internal class Dispatcher { } }
