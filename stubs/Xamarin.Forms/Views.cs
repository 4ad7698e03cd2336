// Stand-in for Xamarin.Forms' views: the elements that the app's XAML names and its code sets.
// Plain: no layout, no drawing, no bindings; each keeps its values and raises its events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Element
    {
        /// <summary>The x:Name the XAML gave it, if any.</summary>
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>The elements inside it, in the XAML's order.</summary>
        public List<Element> Children { get; } = new List<Element>();
    }

    public class Grid : Element { }

    public class StackLayout : Element { }

    public class Image : Element
    {
        public string Source { get; set; }
    }

    public class Label : Element
    {
        public string Text { get; set; }
        public List<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class TapGestureRecognizer
    {
        public event EventHandler Tapped;

        /// <summary>A tap on the view that holds it.</summary>
        public void SendTapped(Element view) => Tapped?.Invoke(view, EventArgs.Empty);
    }

    public class Entry : Element
    {
        public string Text { get; set; }
    }

    public class Button : Element
    {
        public string Text { get; set; }
        public event EventHandler Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class CheckBox : Element
    {
        public bool IsChecked { get; set; }
    }

    public class Picker : Element
    {
        int selectedIndex = -1;
        public string Title { get; set; }
        public List<string> Items { get; } = new List<string>();
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => selectedIndex;
            // This stub stores any index, where Xamarin.Forms clamps it to -1 through Items.Count
            // - 1; here an index past the items gives SelectedItem null.
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem => selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null;
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;
        public object SelectedItem { get; }
    }

    public class ListView : Element
    {
        IEnumerable itemsSource;
        object selectedItem;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public ICommand RefreshCommand { get; set; }
        public bool IsRefreshing { get; set; }

        /// <summary>New items leave nothing selected.</summary>
        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; selectedItem = null; }
        }

        /// <summary>Selecting another item raises ItemSelected.</summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value)) return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }
    }

    public class Command : ICommand
    {
        readonly Action execute;
        /// <summary>
        /// A null action is accepted here and fails only on Execute, where Xamarin.Forms' Command
        /// throws ArgumentNullException at once.
        /// </summary>
        public Command(Action execute) => this.execute = execute;
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute();
    }

    public struct Color
    {
        public string Hex { get; private set; }
        /// <summary>
        /// This stub keeps the hex text unparsed, where Xamarin.Forms parses it into color
        /// components.
        /// </summary>
        public static Color FromHex(string hex) => new Color { Hex = hex };
    }
}
