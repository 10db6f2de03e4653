// Stand-in for the Windows Phone host (Silverlight and Microsoft.Phone), a whole host program that is not
// rebuilt here: a plain stand-in with only the members MiniJi calls, enough for the app's own code to run.
// Stubs.PhoneHost is the host's side: its isolated-storage folder, the answers its message box gives,
// the launch it raises, the taps it makes and the keys it presses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Stubs
{
    public static class PhoneHost
    {
        /// <summary>The folder that stands for the phone's isolated storage.</summary>
        public static string IsolatedStorageFolder { get; set; } = "isostore";

        /// <summary>Answers the message box gives, in turn; OK when none is queued.</summary>
        public static readonly Queue<MessageBoxResult> MessageBoxAnswers = new Queue<MessageBoxResult>();

        /// <summary>Every text the message box has shown.</summary>
        public static readonly List<string> MessagesShown = new List<string>();

        public static void RaiseLaunching() => PhoneApplicationService.Current.RaiseLaunching();

        /// <summary>The element of a control's applied template that has this name.</summary>
        public static T TemplateChild<T>(Control control, string name) where T : class => control.FindTemplateChild(name) as T;

        /// <summary>Taps a button: its Click is raised.</summary>
        public static void Tap(Button button) => button.RaiseClick();

        /// <summary>Presses a key in a text box: its KeyDown is raised; whether a handler kept the key from the box.</summary>
        public static bool Press(TextBox box, System.Windows.Input.Key key) => box.RaiseKeyDown(key);

        /// <summary>The assembly's embedded XAML whose resource name ends so, or null.</summary>
        internal static XDocument LoadXaml(Assembly assembly, string nameEnd)
        {
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(nameEnd, StringComparison.OrdinalIgnoreCase));
            if (name == null)
                return null;
            using (Stream s = assembly.GetManifestResourceStream(name))
                return XDocument.Load(s);
        }

        internal static XElement FindStyleTemplate(Type controlType)
        {
            XDocument doc = LoadXaml(controlType.Assembly, "Themes.generic.xaml");
            if (doc == null)
                return null;
            foreach (XElement style in doc.Root.Elements().Where(e => e.Name.LocalName == "Style"))
            {
                string target = (string)style.Attribute("TargetType") ?? "";
                if (target.Split(':').Last() != controlType.Name)
                    continue;
                XElement setter = style.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter" && (string)e.Attribute("Property") == "Template");
                return setter?.Descendants().FirstOrDefault(e => e.Name.LocalName == "ControlTemplate");
            }
            return null;
        }
    }
}

namespace System.Windows
{
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }
    public enum MessageBoxResult { OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText);
            lock (Stubs.PhoneHost.MessagesShown)
            {
                Stubs.PhoneHost.MessagesShown.Add(messageBoxText);
                // Nothing is shown and nothing waits for a user: the text goes to the console and
                // the next queued answer, or OK, returns at once, unlike the phone's modal message
                // box.
                return Stubs.PhoneHost.MessageBoxAnswers.Count > 0 ? Stubs.PhoneHost.MessageBoxAnswers.Dequeue() : MessageBoxResult.OK;
            }
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public System.Windows.Threading.Dispatcher Dispatcher { get; } = new System.Windows.Threading.Dispatcher();
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public System.Windows.Threading.Dispatcher Dispatcher => Deployment.Current.Dispatcher;

        public object GetValue(DependencyProperty dp) => _values.TryGetValue(dp, out object v) ? v : dp.Metadata?.DefaultValue;
        /// <summary>
        /// SetValue only stores the value; unlike Silverlight, no property-changed callback runs
        /// and no binding sees the change.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value) => _values[dp] = value;
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public object DefaultValue { get; }
    }

    public sealed class DependencyProperty
    {
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
            => new DependencyProperty { Metadata = typeMetadata };
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject { }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public event RoutedEventHandler Loaded;
        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object v) ? v : null;
            set => base[key] = value;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        /// <summary>
        /// Nothing in this stub raises UnhandledException, unlike Silverlight, which raises it for
        /// exceptions the app leaves unhandled.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Reads the application's embedded App.xaml: its keyed resources and its lifetime objects.</summary>
        protected void InitializeComponent()
        {
            Assembly assembly = GetType().Assembly;
            XDocument doc = Stubs.PhoneHost.LoadXaml(assembly, "App.xaml");
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (XElement e in doc.Root.Elements())
            {
                if (e.Name.LocalName == "Application.Resources")
                {
                    foreach (XElement r in e.Elements())
                    {
                        Type type = ClrType(r.Name, assembly);
                        string key = (string)r.Attribute(x + "Key");
                        if (type != null && key != null)
                            Resources[key] = Activator.CreateInstance(type, true);
                    }
                }
                else if (e.Name.LocalName == "Application.ApplicationLifetimeObjects")
                {
                    foreach (XElement o in e.Elements().Where(o => o.Name.LocalName == nameof(Microsoft.Phone.Shell.PhoneApplicationService)))
                    {
                        var service = new Microsoft.Phone.Shell.PhoneApplicationService();
                        foreach (XAttribute a in o.Attributes().Where(a => a.Name.Namespace == XNamespace.None))
                        {
                            EventInfo ev = service.GetType().GetEvent(a.Name.LocalName);
                            MethodInfo handler = GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            if (ev != null && handler != null)
                                ev.AddEventHandler(service, Delegate.CreateDelegate(ev.EventHandlerType, this, handler));
                        }
                    }
                }
            }
        }

        private static Type ClrType(XName name, Assembly appAssembly)
        {
            string ns = name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
                return null;
            string[] parts = ns.Substring("clr-namespace:".Length).Split(';');
            string asm = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly=", StringComparison.Ordinal));
            Assembly assembly = asm == null ? appAssembly : Assembly.Load(asm.Substring("assembly=".Length));
            return assembly.GetType(parts[0] + "." + name.LocalName);
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// BeginInvoke runs the action at once on the calling thread, unlike Silverlight, which queues
    /// it for the UI thread; work posted here runs on whatever worker thread posted it.
    /// </summary>
    public class Dispatcher
    {
        /// <summary>Runs the action (the host has one thread of its own for the UI: the caller's).</summary>
        public void BeginInvoke(Action a) => a();
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs { }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

namespace System.Windows.Input
{
    public enum Key { None = 0, Back = 1, D0 = 20, D1, D2, D3, D4, D5, D6, D7, D8, D9, Unknown = 255 }
    public enum InputScopeNameValue { Number = 29 }

    public class InputScopeName
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public class InputScope
    {
        public List<InputScopeName> Names { get; } = new List<InputScopeName>();
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private Dictionary<string, FrameworkElement> _templateParts;

        public object DefaultStyleKey { get; set; }

        public virtual void OnApplyTemplate() { }

        protected DependencyObject GetTemplateChild(string childName) => FindTemplateChild(childName);

        internal DependencyObject FindTemplateChild(string childName)
            => _templateParts != null && _templateParts.TryGetValue(childName, out FrameworkElement e) ? e : null;

        /// <summary>Builds the named TextBox and Button parts of the control's default style, then calls OnApplyTemplate.</summary>
        internal void ApplyTemplate()
        {
            _templateParts = new Dictionary<string, FrameworkElement>();
            XElement template = Stubs.PhoneHost.FindStyleTemplate(DefaultStyleKey as Type ?? GetType());
            foreach (XElement e in template?.Descendants() ?? Enumerable.Empty<XElement>())
            {
                string name = (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name");
                if (name == null)
                    continue;
                if (e.Name.LocalName == nameof(TextBox))
                    _templateParts[name] = new TextBox { Name = name, Text = Bound((string)e.Attribute("Text")) as string ?? "" };
                else if (e.Name.LocalName == nameof(Button))
                    _templateParts[name] = new Button { Name = name, Content = Bound((string)e.Attribute("Content")) };
            }
            OnApplyTemplate();
        }

        private object Bound(string value)
        {
            if (value == null || !value.StartsWith("{TemplateBinding ", StringComparison.Ordinal))
                return value;
            // TemplateBinding values are read once when the template is applied and not kept in
            // step afterwards, unlike Silverlight.
            return GetType().GetProperty(value.Substring("{TemplateBinding ".Length).TrimEnd('}').Trim())?.GetValue(this);
        }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        public int SelectionStart { get; set; }
        public event System.Windows.Input.KeyEventHandler KeyDown;
        /// <summary>
        /// Focus moves no focus and always reports success, unlike Silverlight, where it returns
        /// false when the control cannot take focus.
        /// </summary>
        public bool Focus() => true;

        internal bool RaiseKeyDown(System.Windows.Input.Key key)
        {
            var e = new System.Windows.Input.KeyEventArgs { Key = key };
            KeyDown?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class Button : Control
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;
        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ListBox : Control
    {
        /// <summary>
        /// SelectedIndex and SelectedItem are independent here, whereas Silverlight keeps them in
        /// step.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
        public object SelectedItem { get; set; }
        public object SelectedValue => SelectedItem;
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        private bool _isOpen;

        public UIElement Child { get; set; }

        /// <summary>Opening applies the child's template and raises its Loaded.</summary>
        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                bool opening = value && !_isOpen;
                _isOpen = value;
                // The template is applied and Loaded raised synchronously inside the setter,
                // whereas Silverlight raises Loaded later.
                if (opening && Child is Control c)
                {
                    c.ApplyTemplate();
                    c.RaiseLoaded();
                }
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled = 0, Disabled = 1 }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; private set; }

        public PhoneApplicationService()
        {
            Current = this;
        }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// Only Launching can be raised here; Activated, Deactivated and Closing never fire, unlike
        /// on the phone.
        /// </summary>
        internal void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
    }
}

namespace Microsoft.Phone.Controls
{
    using System.Windows.Navigation;

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<Uri> _history = new Stack<Uri>();
        private Uri _source;

        public bool CanGoBack => _history.Count > 0;

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>Goes only to a page the app's assembly holds (its query aside); else fails, as the phone closes the app.</summary>
        public bool Navigate(Uri source)
        {
            string page = source.OriginalString.Split('?')[0].TrimStart('/');
            if (!Application.Current.GetType().Assembly.GetManifestResourceNames().Contains(page))
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                throw new InvalidOperationException("No page at " + source.OriginalString);
            }
            if (_source != null)
                _history.Push(_source);
            _source = source;
            // Navigated is raised synchronously and no page is created, unlike the phone, where
            // navigation completes asynchronously once the page loads.
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
        }

        public void GoBack()
        {
            _source = _history.Pop();
            Navigated?.Invoke(this, new NavigationEventArgs());
        }
    }
}
