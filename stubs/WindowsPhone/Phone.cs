// Stand-in for Microsoft.Phone.Shell (application service, application bar) and Microsoft.Phone.Tasks
// (the launchers and choosers that hand off to the phone's own apps), only as far as src/ uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        // What the phone does to the application, from the host.
        public void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());
        public void Activate() => Activated?.Invoke(this, new ActivatedEventArgs());
        public void Deactivate()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
            // Tombstoning keeps State by serializing it.
            foreach (var value in State.Values) new DataContractSerializer(value.GetType()).WriteObject(Stream.Null, value);
        }
        public void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class ApplicationBar
    {
        public List<object> Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        // A tap of the user's, from the host; a disabled button does not react.
        public void Tap()
        {
            if (IsEnabled) Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; set; }
        public Stream ChosenPhoto { get; set; }
    }

    public class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        // The phone's photo picker: asks on the host's input for a photo's path; an empty answer cancels.
        public async void Show()
        {
            await Task.Yield();
            Console.WriteLine("PhotoChooserTask: the path of a photo (empty to cancel)?");
            var path = Console.ReadLine();
            Completed?.Invoke(this, string.IsNullOrEmpty(path) ? new PhotoResult { TaskResult = TaskResult.Cancel } : new PhotoResult { TaskResult = TaskResult.OK, ChosenPhoto = File.OpenRead(path) });
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public void Show() => Console.WriteLine("EmailComposeTask: mail to " + To + ", subject " + Subject);
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() => Console.WriteLine("WebBrowserTask: browser at " + Uri);
    }

    public class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }
        public void Show() => Console.WriteLine("MarketplaceSearchTask: search for " + SearchTerms);
    }
}
