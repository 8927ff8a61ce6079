// Stand-in for the Silverlight 2 runtime's XAML reader behind Application.LoadComponent: it builds a view
// embedded by Silverlight.targets onto its component, joins event attributes to the component's handlers
// and registers each x:Name for FindName.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public partial class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // "/Assembly;component/Page.xaml"
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            var names = new Dictionary<string, object>();
            Build(XElement.Load(stream), component, component, names);
            if (component is FrameworkElement root)
            {
                root.NameScope = names;
            }
        }

        static object Build(XElement element, object target, object component, Dictionary<string, object> names)
        {
            target ??= Activator.CreateInstance(TypeOf(element, component));
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None || a.Name == X + "Name"))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    (target as FrameworkElement)?.Name = attribute.Value;
                }
                else if (type.GetProperty(name) is PropertyInfo property && property.CanWrite)
                {
                    property.SetValue(target, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
                else if (type.GetEvent(name) is EventInfo handled)
                {
                    // As in Silverlight, a handler that the component lacks is an error.
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, attribute.Value));
                }
                // Layout and appearance attributes that the stand-in has no property for are passed over.
            }
            foreach (XElement child in element.Elements())
            {
                string[] owner = child.Name.LocalName.Split('.');
                if (owner.Length == 2)
                {
                    // A property element such as UserControl.Resources.
                    var resources = (ResourceDictionary)type.GetProperty(owner[1]).GetValue(target);
                    foreach (XElement item in child.Elements())
                    {
                        resources.Add((string)item.Attribute(X + "Key") ?? (string)item.Attribute(X + "Name"), Build(item, null, component, names));
                    }
                    continue;
                }
                object value = Build(child, null, component, names);
                switch (target)
                {
                    case Panel panel: panel.Children.Add((UIElement)value); break;
                    case ListBox list: list.Items.Add(value); break;
                    case ContentControl control: control.Content = value; break;
                }
            }
            return target;
        }

        // The default xmlns names the stand-in's types; a clr-namespace prefix the application's own.
        static Type TypeOf(XElement element, object component)
        {
            string ns = element.Name.NamespaceName;
            if (ns.StartsWith("clr-namespace:"))
            {
                return component.GetType().Assembly.GetType(ns.Substring(14).Split(';')[0] + "." + element.Name.LocalName, true);
            }
            return typeof(Application).Assembly.GetExportedTypes().Single(t => t.Name == element.Name.LocalName);
        }
    }
}
