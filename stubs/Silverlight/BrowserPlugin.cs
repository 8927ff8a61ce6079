// Stand-in for the Silverlight browser plug-in: it starts an application, hands it typed keys and clicks,
// runs the dispatcher's queue and shows what is visible as text. stubs/Host runs it on standard input.
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Interop
{
    public class BrowserPlugin
    {
        readonly Application application;

        public BrowserPlugin(Func<Application> create)
        {
            // The plug-in resolves a relative path such as App_Data/Words.xml in the application's package.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            application = create();
            Guard(application.OnStartup);
            RunQueue();
        }

        public static void Run(Func<Application> create, TextReader input, TextWriter output)
        {
            var plugin = new BrowserPlugin(create);
            output.Write(plugin.Screen());
            for (string action = input.ReadLine(); action != null; action = input.ReadLine())
            {
                plugin.Act(action);
                output.Write(plugin.Screen());
            }
            plugin.application.OnExit();
        }

        /// <summary>
        /// "type TEXT": each character into the focused TextBox, with a KeyUp after each; "key Enter": a
        /// KeyUp on the focused element; "click NAME": Click on a named Button, MouseLeftButtonUp on others.
        /// </summary>
        public void Act(string action)
        {
            string[] words = action.Split(' ', 2);
            switch (words[0])
            {
                case "type":
                    foreach (char typed in words[1])
                    {
                        if (Control.Focused is TextBox box)
                        {
                            box.Text += typed;
                            Guard(() => box.OnKeyUp(Key.Unknown));
                        }
                    }
                    break;
                case "key":
                    Key key = Enum.Parse<Key>(words[1]);
                    Guard(() => Control.Focused?.OnKeyUp(key));
                    break;
                case "click":
                    object clicked = (application.RootVisual as FrameworkElement)?.FindName(words[1]);
                    Guard(() => { if (clicked is Button button) button.OnClick(); else (clicked as UIElement)?.OnMouseLeftButtonUp(); });
                    break;
            }
            RunQueue();
        }

        /// <summary>Each visible element's text, one a line; a collapsed element hides all it holds.</summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            Show(application.RootVisual, screen);
            return screen.ToString();
        }

        static void Show(object element, StringBuilder screen)
        {
            if ((element as UIElement)?.Visibility == Visibility.Collapsed)
            {
                return;
            }
            switch (element)
            {
                case string text: screen.AppendLine(text); break;
                case TextBlock block: screen.AppendLine(block.Text); break;
                case TextBox box: screen.AppendLine(box.Text); break;
                case Image image: screen.AppendLine(image.Name); break;
                case ListBoxItem row: screen.AppendLine(row.Content + " " + ((SolidColorBrush)row.Foreground).Color); break;
                case ContentControl control: Show(control.Content, screen); break;
                case ListBox list: list.Items.ForEach(item => Show(item, screen)); break;
                case Panel panel: panel.Children.ForEach(child => Show(child, screen)); break;
            }
        }

        void RunQueue()
        {
            var queue = Deployment.Current.Dispatcher.Queue;
            while (queue.Count > 0)
            {
                Guard(queue.Dequeue());
            }
        }

        // An exception from the application goes to Application.UnhandledException; unhandled there, it ends the host.
        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                if (!application.OnUnhandledException(exception))
                {
                    throw;
                }
            }
        }
    }
}
