// Stand-in for the controls of Silverlight for Windows Phone 7 (System.Windows.Controls) and of
// Microsoft.Phone.Controls (frame, page, pivot), only as far as src/ and its XAML use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Controls
{
    /// <summary>
    /// Controls here are bare properties and events with no layout or templates. Unlike
    /// Silverlight, setting TextBox.Text or Pivot.SelectedIndex raises nothing, since TextChanged
    /// and SelectionChanged do not exist in this stub.
    /// </summary>
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        // A tap of the user's, from the host; a disabled control does not react.
        public void Tap()
        {
            if (IsEnabled) OnClick();
        }

        protected virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Button : ButtonBase { }

    public class RadioButton : ButtonBase
    {
        bool? isChecked = false;
        public string GroupName { get; set; }
        public event RoutedEventHandler Checked;

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value != true) return;
                // Unchecks only RadioButtons with the same GroupName that share this parent Panel,
                // and it needs that parent to be a Panel. Silverlight groups a named GroupName
                // across the whole visual tree and also raises Unchecked, which this stub lacks.
                foreach (var other in ((Panel)Parent).Children.OfType<RadioButton>())
                    if (other != this && other.GroupName == GroupName) other.IsChecked = false;
                Checked?.Invoke(this, new RoutedEventArgs());
            }
        }

        protected override void OnClick()
        {
            IsChecked = true;
            base.OnClick();
        }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
        public Brush Background { get; set; }
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class Image : FrameworkElement
    {
        ImageSource source;
        public Stretch Stretch { get; set; } = Stretch.Uniform;
        public event RoutedEventHandler ImageOpened;
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        public ImageSource Source
        {
            get => source;
            set
            {
                source = value;
                if (value is BitmapImage { UriSource: not null } bitmap) Open(bitmap);
            }
        }

        // The picture comes asynchronously: ImageOpened once it is decoded, ImageFailed where it can't be.
        async void Open(BitmapImage bitmap)
        {
            try
            {
                await bitmap.Load();
            }
            catch (Exception e)
            {
                ImageFailed?.Invoke(this, new ExceptionRoutedEventArgs(e));
                return;
            }
            ImageOpened?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace Microsoft.Phone.Controls
{
    using System.Windows.Controls;

    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<NavigationEventArgs> backStack = new Stack<NavigationEventArgs>();
        NavigationEventArgs current;
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        // Loads the page whose XAML the application embeds under the URI's path; with none, raises
        // NavigationFailed, and unhandled the error goes on.
        public bool Navigate(Uri source)
        {
            var assembly = Application.Current.GetType().Assembly;
            var xaml = assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/'));
            if (xaml == null)
            {
                var failed = new NavigationFailedEventArgs(source, new InvalidOperationException("No XAML was found at the location '" + source + "'."));
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled) throw failed.Exception;
                return false;
            }
            var type = assembly.GetType(XDocument.Load(xaml).Root.Attribute(Application.X + "Class").Value);
            if (current != null) backStack.Push(current);
            // Navigated is raised before Navigate returns, whereas Silverlight navigates
            // asynchronously, and the page's OnNavigatedTo is never called here.
            Show(new NavigationEventArgs(Activator.CreateInstance(type), source));
            return true;
        }

        public bool CanGoBack => backStack.Count > 0;

        public void GoBack() => Show(backStack.Pop());

        void Show(NavigationEventArgs e)
        {
            current = e;
            Content = e.Content;
            Navigated?.Invoke(this, e);
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class Pivot : Control
    {
        public string Title { get; set; }
        public List<object> Items { get; } = new List<object>();
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}
