// Stand-in for Xamarin.Forms' XAML loading, called by the InitializeComponent that Xamarin.Forms.targets generates.
// It creates the elements that the stand-in has a type for, sets their plain attributes, hooks the page's handlers
// and sets its x:Name fields; elements it has no type for pass their children through, item templates are left out.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Load(Page page, string xaml) => Fill(page, page, XElement.Parse(xaml));

        static object Create(Page page, XElement element)
        {
            var instance = Activator.CreateInstance(typeof(Element).Assembly.GetType("Xamarin.Forms." + element.Name.LocalName));
            Fill(page, instance, element);
            return instance;
        }

        static void Fill(Page page, object target, XElement element)
        {
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    var field = page.GetType().GetField(attribute.Value, Members)
                        ?? throw new InvalidOperationException($"{page.GetType()} has no field for x:Name {attribute.Value}");
                    field.SetValue(page, target);
                    ((Element)target).Name = attribute.Value;
                }
                else if (attribute.Name.Namespace != XNamespace.None)
                {
                    continue;
                }
                else if (target.GetType().GetEvent(name) is EventInfo handled)
                {
                    var handler = page.GetType().GetMethod(attribute.Value, Members)
                        ?? throw new InvalidOperationException($"{page.GetType()} has no handler {attribute.Value} for {name}");
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, page, handler));
                }
                else if (target.GetType().GetProperty(name) is PropertyInfo property && property.CanWrite)
                {
                    // Only string and bool properties are set, a string taking the attribute's
                    // text as written; other property types are skipped, where Xamarin.Forms
                    // converts the text to them.
                    if (property.PropertyType == typeof(string)) property.SetValue(target, attribute.Value);
                    else if (property.PropertyType == typeof(bool)) property.SetValue(target, bool.Parse(attribute.Value));
                }
            }
            foreach (var child in element.Elements())
                Add(page, target, child);
        }

        static void Add(Page page, object parent, XElement child)
        {
            var name = child.Name.LocalName;
            var dot = name.IndexOf('.');
            if (dot >= 0)
            {
                if (name.EndsWith(".ItemTemplate")) return;
                var property = parent.GetType().GetProperty(name.Substring(dot + 1));
                if (property?.GetValue(parent) is IList list)
                    foreach (var item in child.Elements())
                        list.Add(item.Name == X + "String" ? item.Value : Create(page, item));
                else if (property != null)
                    property.SetValue(parent, Create(page, child.Elements().Single()));
                else
                    foreach (var item in child.Elements()) Add(page, parent, item);
            }
            else if (typeof(Element).Assembly.GetType("Xamarin.Forms." + name) is Type type && typeof(Element).IsAssignableFrom(type))
            {
                ((Element)parent).Children.Add((Element)Create(page, child));
            }
            else
            {
                foreach (var item in child.Elements()) Add(page, parent, item);
            }
        }
    }
}
