// Stand-in for the Silverlight 2 runtime: only the types and members that the game and its XAML use.
// Nothing is drawn; BrowserPlugin raises the events and reads the elements as text.
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception) { ExceptionObject = exception; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public partial class Application
    {
        public UIElement RootVisual { get; set; }
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
        internal void OnExit() { Exit?.Invoke(this, EventArgs.Empty); }

        internal bool OnUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event KeyEventHandler KeyUp;

        internal void OnMouseLeftButtonUp() { MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs()); }
        internal void OnKeyUp(Key key) { KeyUp?.Invoke(this, new KeyEventArgs { Key = key }); }
    }

    public class FrameworkElement : UIElement
    {
        // Set on the root of a loaded view: every x:Name in it, resources included.
        internal Dictionary<string, object> NameScope;
        public string Name { get; set; }
        public double Height { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public object FindName(string name) { return NameScope?.GetValueOrDefault(name); }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        // Run by BrowserPlugin after the start and after each input.
        internal readonly Queue<Action> Queue = new Queue<Action>();
        /// <summary>
        /// Unlike Silverlight, whose BeginInvoke returns a DispatcherOperation and runs the action
        /// on the UI thread by itself, this one returns nothing and the action waits until
        /// BrowserPlugin drains the queue.
        /// </summary>
        public void BeginInvoke(Action action) { Queue.Enqueue(action); }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        internal static Control Focused;
        public Brush Foreground { get; set; }
        /// <summary>
        /// Always takes focus and returns true, where Silverlight returns false for a control that
        /// cannot take focus.
        /// </summary>
        public bool Focus() { Focused = this; return true; }
    }

    public class ContentControl : Control { public object Content { get; set; } }
    public class UserControl : ContentControl { }
    public class ListBoxItem : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void OnClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class TextBox : Control { public string Text { get; set; } = string.Empty; }
    public class TextBlock : FrameworkElement { public string Text { get; set; } = string.Empty; }
    public class Image : FrameworkElement { }
    public class ListBox : Control { public List<object> Items { get; } = new List<object>(); }
    public class Panel : FrameworkElement { public List<UIElement> Children { get; } = new List<UIElement>(); }
    public class Grid : Panel { }
    public class StackPanel : Panel { }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement { }
}

namespace System.Windows.Media
{
    public class Brush { }
    public class SolidColorBrush : Brush { public Color Color { get; set; } }

    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
        public event EventHandler Completed;

        // Nothing animates: the storyboard completes at the dispatcher's next turn.
        public void Begin() { Deployment.Current.Dispatcher.BeginInvoke(() => Completed?.Invoke(this, EventArgs.Empty)); }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Only two keys exist here, while Silverlight's Key has one for each key, so "key" with any
    /// other name fails to parse.
    /// </summary>
    public enum Key { Unknown, Enter }
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public class KeyEventArgs : RoutedEventArgs { public Key Key { get; internal set; } }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

namespace System.Windows.Browser
{
    public static class HtmlPage { public static HtmlWindow Window { get; } = new HtmlWindow(); }

    public class HtmlWindow
    {
        // The stand-in browser runs no script: it writes the script it is handed to standard error.
        public object Eval(string code) { Console.Error.WriteLine(code); return null; }
    }
}
