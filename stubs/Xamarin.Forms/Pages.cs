// Stand-in for Xamarin.Forms' application, pages and navigation: the phone's screen.
// Navigation keeps real stacks: modal pages over Application.MainPage, pages pushed inside their NavigationPage.
// DisplayAlert is the phone's dialog, on the console: it writes the alert, and with two buttons reads the answer line.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application
    {
        Page mainPage;

        public Application() => Current = this;

        public static Application Current { get; private set; }
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public List<Page> ModalStack { get; } = new List<Page>();

        /// <summary>A new main page replaces every page shown over it.</summary>
        public Page MainPage
        {
            get => mainPage;
            set { mainPage = value; ModalStack.Clear(); }
        }

        /// <summary>The page on top now: the last modal page, else the main page.</summary>
        public Page TopPage => ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : MainPage;
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    public class Page : Element, INavigation
    {
        public string Title { get; set; }
        public Page Parent { get; internal set; }
        public INavigation Navigation => this;

        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine($"** {title}: {message} [{cancel}]");
            // Unlike Xamarin.Forms, whose task finishes once the alert is dismissed, this stub
            // returns a finished task at once, after only writing the alert.
            return Task.CompletedTask;
        }

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Console.WriteLine($"** {title}: {message} [{accept}] [{cancel}]");
            return Task.FromResult(Console.ReadLine()?.Trim() == accept);
        }

        NavigationPage NavigationPage()
        {
            for (var page = this; page != null; page = page.Parent)
                if (page is NavigationPage navigation) return navigation;
            throw new InvalidOperationException("PushAsync and PopAsync need a page inside a NavigationPage.");
        }

        Task INavigation.PushAsync(Page page)
        {
            var navigation = NavigationPage();
            page.Parent = navigation;
            navigation.Stack.Add(page);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopAsync()
        {
            var stack = NavigationPage().Stack;
            var top = stack[stack.Count - 1];
            // With only the root left, this stub keeps the root and returns it, where
            // Xamarin.Forms' NavigationPage pops nothing and returns null.
            if (stack.Count > 1) stack.RemoveAt(stack.Count - 1);
            return Task.FromResult(top);
        }

        Task INavigation.PushModalAsync(Page page)
        {
            Application.Current.ModalStack.Add(page);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync()
        {
            var stack = Application.Current.ModalStack;
            var top = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            return Task.FromResult(top);
        }
    }

    public class ContentPage : Page { }

    public class NavigationPage : Page
    {
        public NavigationPage(Page root)
        {
            root.Parent = this;
            Stack.Add(root);
        }

        public List<Page> Stack { get; } = new List<Page>();
        public Page CurrentPage => Stack[Stack.Count - 1];
        public Color BarBackgroundColor { get; set; }
    }

    public class MasterDetailPage : Page
    {
        Page detail;
        public Page Master { get; set; }
        public bool IsPresented { get; set; }

        public Page Detail
        {
            get => detail;
            set { detail = value; value.Parent = this; }
        }
    }
}
