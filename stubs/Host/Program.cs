// The phone stand-in's console: starts the app, shows its screen as text, and takes the user's
// commands one line at a time, each once the app is idle (see README.md).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MELRATOR.Host
{
    public static class Program
    {
        const string HELP = "commands: tap N, tab N, back, swipe, web URL, post TEXT, location LAT LON ZIP, location off, network on|off, show, quit";

        public static void Main()
        {
            var phone = Phone.Start(Console.WriteLine);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            phone.WaitIdle();
            Console.Write(phone.Renderers.Render());
            phone.DialogOpened = false;
            while (true)
            {
                // Commands wait for the app to be idle; a dialog that opens meanwhile is shown.
                phone.RunUntil(() => (phone.IsIdle && (lines.Count > 0 || lines.IsCompleted)) || (phone.IsIdle && phone.DialogOpened), TimeSpan.FromDays(1));
                if (phone.DialogOpened && lines.Count == 0 && !lines.IsCompleted)
                {
                    phone.DialogOpened = false;
                    Console.Write(phone.Renderers.Render());
                    continue;
                }
                if (!lines.TryTake(out var command)) return;
                command = command.Trim();
                if (command.Length == 0) continue;
                Console.WriteLine("> " + command);
                if (command == "quit") return;
                try
                {
                    if (!Run(phone, command)) Console.WriteLine(HELP);
                }
                catch (Exception e)
                {
                    Console.WriteLine("app error: " + e);
                }
                phone.WaitIdle();
                phone.DialogOpened = false;
                Console.Write(phone.Renderers.Render());
            }
        }

        /// <summary>Does what the user did on the phone.</summary>
        public static bool Run(Phone phone, string command)
        {
            var parts = command.Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            var tabs = phone.App.MainPage as TabbedPage;

            // While any dialog is open, every command except show is taken as the answer to the
            // top dialog, much as a modal alert on a phone takes every touch until it is
            // dismissed.
            if (phone.Dialogs.Count > 0 && parts[0] != "show")
            {
                phone.Answer(command);
                return true;
            }
            switch (parts[0])
            {
                case "show":
                    return true;
                case "tap" when int.TryParse(argument, out var number):
                    phone.Renderers.Render();
                    phone.Do(() =>
                    {
                        if (!phone.Renderers.Tap(number)) Console.WriteLine("nothing numbered " + number);
                    });
                    return true;
                case "tab" when int.TryParse(argument, out var tab) && tab >= 1 && tab <= tabs.Children.Count:
                    phone.Do(() => tabs.CurrentPage = tabs.Children[tab - 1]);
                    return true;
                case "back":
                    phone.Do(() =>
                    {
                        if (tabs.CurrentPage is NavigationPage navigation && navigation.StackDepth > 1) navigation.PopAsync();
                        else Console.WriteLine("nothing to go back to");
                    });
                    return true;
                case "swipe":
                    phone.Do(() => Swipe(phone));
                    return true;
                case "web" when argument.Length > 0:
                    phone.Do(() => phone.Renderers.Navigate(WebViewOf(phone), argument));
                    return true;
                case "post" when argument.Length > 0:
                    phone.Do(() => (WebViewOf(phone) as Controls.HybridWebView)?.InvokeAction(argument));
                    return true;
                case "location" when argument == "off":
                    DeviceState.Location = null;
                    return true;
                case "location":
                    var values = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (values.Length != 3 || !double.TryParse(values[0], out var latitude) || !double.TryParse(values[1], out var longitude)) return false;
                    DeviceState.Location = new Location(latitude, longitude);
                    DeviceState.PostalCode = values[2];
                    return true;
                case "network" when argument == "on" || argument == "off":
                    DeviceState.NetworkAccess = argument == "on" ? NetworkAccess.Internet : NetworkAccess.None;
                    return true;
            }
            return false;
        }

        static WebView WebViewOf(Phone phone) =>
            (phone.VisiblePage as ContentPage)?.Content as WebView
            ?? throw new InvalidOperationException("no web view on this page");

        /// <summary>A swipe on the carousel: the gesture starts, the next card comes, it ends.</summary>
        static void Swipe(Phone phone)
        {
            var carousel = Descendants((phone.VisiblePage as ContentPage)?.Content).OfType<PanCardView.CardsView>().FirstOrDefault();
            if (carousel == null || !carousel.IsUserInteractionEnabled)
            {
                Console.WriteLine("nothing to swipe");
                return;
            }
            // The carousel moves straight to the next index between the Started and Ended signals,
            // with no drag or animation, whereas on a phone the card follows the finger.
            carousel.OnUserInteracted(PanCardView.Enums.UserInteractionStatus.Started);
            carousel.SelectedIndex++;
            carousel.OnUserInteracted(PanCardView.Enums.UserInteractionStatus.Ended);
        }

        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            element == null ? Enumerable.Empty<Element>() :
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
    }
}
