// Stand-in for the phone: its launcher creates the app on the main thread, then it shows the page on top and does
// what each line of the console says, until the input ends. No layout or drawing: a page is shown as its visible
// elements in order. An exception that escapes the app's handlers ends the run, as a crash would on a phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using altevik;
using Xamarin.Forms;

public static class Phone
{
    public static int Run()
    {
        try
        {
            UiThread.Run(() => new App());
            for (Show(); Console.ReadLine() is string line; Show())
                UiThread.Run(() => Do(line.Trim()));
            return 0;
        }
        catch (Exception error)
        {
            Console.WriteLine("The app crashed: " + error);
            return 1;
        }
    }

    // The pages on screen: a NavigationPage shows its page on top, a MasterDetailPage its menu and then its detail.
    static IEnumerable<Page> Pages(Page page) => page switch
    {
        NavigationPage navigation => Pages(navigation.CurrentPage),
        MasterDetailPage master => new[] { page }.Concat(Pages(master.Master)).Concat(Pages(master.Detail)),
        _ => new[] { page },
    };

    static IEnumerable<Element> Visible(Element parent)
    {
        foreach (var child in parent.Children.Where(child => child.IsVisible))
        {
            yield return child;
            foreach (var inner in Visible(child)) yield return inner;
        }
    }

    static void Show()
    {
        foreach (var page in Pages(Application.Current.TopPage))
        {
            Console.WriteLine("== " + (page.Title ?? page.GetType().Name));
            foreach (var element in Visible(page))
            {
                switch (element)
                {
                    case Label label when !string.IsNullOrEmpty(label.Text):
                        Console.WriteLine("   " + label.Text);
                        break;
                    case Entry entry:
                        Console.WriteLine($"   [{entry.Name}: {entry.Text}]");
                        break;
                    case Button button:
                        Console.WriteLine($"   <{button.Name ?? button.Text}: {button.Text}>");
                        break;
                    case CheckBox box:
                        Console.WriteLine($"   [{(box.IsChecked ? "x" : " ")}] {box.Name}");
                        break;
                    case Picker picker:
                        Console.WriteLine($"   {picker.Name} ({picker.Title}): {string.Join(" | ", picker.Items)}; selected: {picker.SelectedItem}");
                        break;
                    case ListView list:
                        Console.WriteLine($"   {list.Name}:");
                        var number = 0;
                        foreach (var item in list.ItemsSource ?? Array.Empty<object>())
                            Console.WriteLine($"     {++number}. " + string.Join(", ", item.GetType().GetProperties()
                                .Select(property => (property.Name, Value: property.GetValue(item)?.ToString()))
                                .Where(property => !string.IsNullOrEmpty(property.Value))
                                .Select(property => $"{property.Name}: {property.Value}")));
                        break;
                }
            }
        }
    }

    // NAME=TEXT types into an Entry or picks a Picker's item; NAME taps a Button, flips a CheckBox or taps a Label;
    // NAME N taps a ListView's item N; NAME refresh pulls a ListView down.
    static void Do(string line)
    {
        var elements = Pages(Application.Current.TopPage).SelectMany(Visible).ToList();
        var words = line.Split(' ');
        var name = line.Split('=')[0];
        var text = line.Contains('=') ? line.Substring(name.Length + 1) : null;
        var list = words.Length == 2 ? elements.OfType<ListView>().FirstOrDefault(view => view.Name == words[0]) : null;
        var items = list?.ItemsSource?.Cast<object>().ToList();
        if (text != null && elements.OfType<Entry>().FirstOrDefault(entry => entry.Name == name) is Entry typed)
            typed.Text = text;
        else if (text != null && elements.OfType<Picker>().FirstOrDefault(picker => picker.Name == name && picker.Items.Contains(text)) is Picker picked)
            picked.SelectedIndex = picked.Items.IndexOf(text);
        else if (list != null && words[1] == "refresh")
            list.RefreshCommand?.Execute(null);
        else if (items != null && int.TryParse(words[1], out var number) && number >= 1 && number <= items.Count)
            list.SelectedItem = items[number - 1];
        else if (elements.OfType<Button>().FirstOrDefault(button => (button.Name ?? button.Text) == line) is Button tapped)
            tapped.SendClicked();
        else if (elements.OfType<CheckBox>().FirstOrDefault(box => box.Name == line) is CheckBox box)
            box.IsChecked = !box.IsChecked;
        else if (elements.OfType<Label>().FirstOrDefault(label => label.Text == line && label.GestureRecognizers.Count > 0) is Label label)
            label.GestureRecognizers.ForEach(gesture => gesture.SendTapped(label));
        else
            Console.WriteLine($"?? Nothing on this page matches \"{line}\"");
    }
}
