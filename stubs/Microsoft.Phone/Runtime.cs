// Stand-in for the phone's Silverlight runtime, which is not to be had here: the types and members that
// the app and its XAML use, with no drawing or layout; and a UI thread for the phone host and the tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds pages from the XAML embedded as resources, using reflection to create elements,
    /// record x:Name entries and hook events or set properties. The frame creates pages by their
    /// x:Class, keeps a back stack and raises Loaded through each shown page's tree. UiThread
    /// queues posted callbacks for RunUntilIdle to run.
    /// </summary>
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            return names.GetValueOrDefault(name);
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>This element and all the elements in it.</summary>
        public IEnumerable<FrameworkElement> Tree()
        {
            IEnumerable<FrameworkElement> children = this is Panel ? ((Panel)this).Children : new[] { (this as UserControl)?.Content };
            return new[] { this }.Concat(children.Where(child => child != null).SelectMany(child => child.Tree()));
        }
    }

    public class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        internal static XElement Xaml(Assembly assembly, Uri uri)
        {
            using (var stream = assembly.GetManifestResourceStream(uri.OriginalString.Substring(uri.OriginalString.LastIndexOf('/') + 1)))
                return XElement.Load(stream);
        }

        internal static Type PageType(Uri uri)
        {
            var assembly = Current.GetType().Assembly;
            return assembly.GetType((string)Xaml(assembly, uri).Attribute(X + "Class"));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var root = (FrameworkElement)component;
            Apply(root, root, Xaml(component.GetType().Assembly, resourceLocator));
        }

        static void Apply(FrameworkElement root, FrameworkElement element, XElement xaml)
        {
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                    root.names[attribute.Value] = element;
                else if (attribute.Name.Namespace == XNamespace.None)
                {
                    var handler = element.GetType().GetEvent(attribute.Name.LocalName);
                    if (handler != null)
                        handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                    else
                        element.GetType().GetProperty(attribute.Name.LocalName).SetValue(element, attribute.Value);
                }
            }
            foreach (var child in xaml.Elements())
            {
                string space = child.Name.NamespaceName.StartsWith("clr-namespace:") ? child.Name.NamespaceName.Substring(14).Split(';')[0] : "System.Windows.Controls";
                string type = space + "." + child.Name.LocalName;
                var created = (FrameworkElement)Activator.CreateInstance(root.GetType().Assembly.GetType(type) ?? typeof(Application).Assembly.GetType(type));
                Apply(root, created, child);
                if (element is Panel)
                    ((Panel)element).Children.Add(created);
                else
                    ((UserControl)element).Content = created;
            }
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class UserControl : FrameworkElement
    {
        public FrameworkElement Content { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Media.SolidColorBrush Foreground { get; set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ListBox : FrameworkElement
    {
        int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public string DisplayMemberPath { get; set; }

        public object SelectedItem { get; private set; }

        public IEnumerable ItemsSource { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                SelectedItem = value < 0 ? null : ItemsSource.Cast<object>().ElementAt(value);
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>Kept in memory, for as long as the process runs.</summary>
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static readonly IsolatedStorageSettings ApplicationSettings = new IsolatedStorageSettings();

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public PhoneApplicationFrame NavigationService { get; internal set; }
    }

    /// <summary>Shows one page as its Content; the pages it leaves wait on a back stack.</summary>
    public class PhoneApplicationFrame : UserControl
    {
        readonly Stack<FrameworkElement> backStack = new Stack<FrameworkElement>();

        /// <summary>Creates the page that the embedded XAML of that name's x:Class names.</summary>
        public bool Navigate(Uri source)
        {
            // The page is built and shown before Navigate returns, unlike the phone, which
            // navigates asynchronously.
            var page = (PhoneApplicationPage)Activator.CreateInstance(Application.PageType(source));
            page.NavigationService = this;
            if (Content != null)
                backStack.Push(Content);
            Show(page);
            return true;
        }

        /// <summary>The phone's back key: shows the previous page again, if there is one.</summary>
        public void GoBack()
        {
            if (backStack.Count > 0)
                Show(backStack.Pop());
        }

        void Show(FrameworkElement page)
        {
            Content = page;
            foreach (var element in page.Tree())
                element.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone
{
    /// <summary>
    /// The phone's UI thread, which WebClient posts its completed handlers to. RunUntilIdle runs them
    /// until no operation is in flight and none is left.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int inFlight;

        /// <summary>
        /// Posted callbacks run only when RunUntilIdle is called, on its caller's thread, unlike
        /// the phone's UI thread, which runs them as its dispatcher reaches them.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref inFlight);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref inFlight);
            queue.Add(() => { });
        }

        public void RunUntilIdle()
        {
            Action work;
            while (queue.TryTake(out work, Volatile.Read(ref inFlight) > 0 ? Timeout.Infinite : 0))
                work();
        }
    }
}
