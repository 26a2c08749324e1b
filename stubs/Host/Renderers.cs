// Stand-in for Xamarin.Forms' platform renderers: on a phone each element gets a native view that
// draws it and passes the user's taps in. Here each element is drawn as lines of text, every
// tappable thing gets a number, and a tap does what the native view does with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MELRATOR.Controls;
using MELRATOR.Util;
using PanCardView;
using PanCardView.Enums;
using Plugin.Segmented.Control;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MELRATOR.Host
{
    public class Renderers
    {
        readonly Phone _phone;
        readonly HashSet<Element> _attached = new HashSet<Element>();
        readonly Dictionary<WebView, Stack<string>> _history = new Dictionary<WebView, Stack<string>>();
        readonly List<Action> _taps = new List<Action>();
        StringBuilder _screen;

        public Renderers(Phone phone) => _phone = phone;

        /// <summary>Gives each new element its renderer.</summary>
        public void Attach(Element element)
        {
            if (element == null) return;
            if (_attached.Add(element))
            {
                if (element is VisualElement visual) visual.IsPlatformEnabled = true;
                if (element is WebView webView) AttachWebView(webView);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Attach(child);
        }

        #region Web view

        void AttachWebView(WebView webView)
        {
            _history[webView] = new Stack<string>();
            IWebViewController controller = webView;
            // Scripts the page asks to run are only written to the log and never run, unlike a
            // real web view, which executes them in the loaded page.
            controller.EvalRequested += (s, e) => _phone.Write("script: " + string.Join(" ", e.Script.Split('\n').Select(l => l.Trim())));
            controller.GoBackRequested += (s, e) =>
            {
                var history = _history[webView];
                if (history.Count < 2) return;
                history.Pop();
                Navigate(webView, history.Pop(), WebNavigationEvent.Back);
            };
            webView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName && webView.Source is UrlWebViewSource source)
                    Navigate(webView, source.Url, WebNavigationEvent.NewPage);
            };
            if (webView.Source is UrlWebViewSource first) Navigate(webView, first.Url, WebNavigationEvent.NewPage);
        }

        /// <summary>The web view loads an address: Navigating, then Navigated unless cancelled.</summary>
        public void Navigate(WebView webView, string url, WebNavigationEvent navigationEvent = WebNavigationEvent.NewPage)
        {
            IWebViewController controller = webView;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(navigationEvent, source, url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel) return;
            _history[webView].Push(url);
            controller.CanGoBack = _history[webView].Count > 1;
            // Navigated always reports Success right after Navigating, and nothing is fetched; a
            // real web view loads the page and can report Failure or Timeout.
            controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, source, url, WebNavigationResult.Success));
        }

        public string Address(WebView webView) => _history.TryGetValue(webView, out var history) && history.Count > 0 ? history.Peek() : null;

        #endregion

        #region Screen

        /// <summary>Draws the visible page as text and numbers what can be tapped.</summary>
        public string Render()
        {
            _taps.Clear();
            _screen = new StringBuilder();
            var page = _phone.VisiblePage;
            page.Layout(new Rectangle(0, 0, 360, 640));

            if (_phone.App.MainPage is TabbedPage tabs)
            {
                _screen.AppendLine("tabs: " + string.Join("  ", tabs.Children.Select((p, i) =>
                    $"{i + 1} {p.Title}{(p == tabs.CurrentPage ? "*" : "")}")));
            }
            _screen.AppendLine($"== {page.Title} ==");
            foreach (var item in page.ToolbarItems)
            {
                Tappable(item.Text + (item.IsEnabled ? "" : " (disabled)"), () => ((IMenuItemController)item).Activate());
            }
            if (page is ContentPage content) Draw(content.Content, "");

            foreach (var dialog in _phone.Dialogs)
            {
                _screen.AppendLine($"-- {dialog.Kind}: {dialog.Title}");
                if (!string.IsNullOrEmpty(dialog.Message)) _screen.AppendLine("   " + dialog.Message);
                _screen.AppendLine(dialog.Accept != null ? $"   [1] {dialog.Accept}  [2] {dialog.Cancel}" : $"   [1] {dialog.Cancel}");
            }
            if (_phone.IsLoadingShowing) _screen.AppendLine("(loading)");
            return _screen.ToString();
        }

        public bool Tap(int number)
        {
            if (number < 1 || number > _taps.Count) return false;
            _taps[number - 1]();
            return true;
        }

        void Line(string indent, string text) => _screen.AppendLine(indent + text);

        void Tappable(string text, Action tap, string indent = "")
        {
            _taps.Add(tap);
            _screen.AppendLine($"{indent}[{_taps.Count}] {text}");
        }

        static TapGestureRecognizer TapOf(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        /// <summary>Off screen: hidden, or moved by its own width out of sight.</summary>
        static bool Hidden(VisualElement element) =>
            !element.IsVisible || (element.Width > 0 && Math.Abs(element.TranslationX) >= element.Width);

        void Draw(Element element, string indent)
        {
            if (element == null || (element is VisualElement visual && Hidden(visual))) return;
            var view = element as View;
            var tap = view != null ? TapOf(view) : null;

            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    // One tap fires the recognizer whatever its NumberOfTapsRequired is, whereas a
                    // phone waits for that many taps.
                    if (tap != null) Tappable(label.Text, () => tap.SendTapped(label), indent);
                    else Line(indent, label.Text);
                    return;
                case Button button:
                    Tappable("button: " + (button.Text ?? SourceName(button.ImageSource)), () => ((IButtonController)button).SendClicked(), indent);
                    return;
                case ImageButton imageButton:
                    Tappable("button: " + SourceName(imageButton.Source), () => ((IButtonController)imageButton).SendClicked(), indent);
                    return;
                case Image image when image.Source != null:
                    Line(indent, "image: " + SourceName(image.Source));
                    return;
                case BoxView box:
                    Line(indent, "box " + box.BackgroundColor.ToHex());
                    return;
                case WebView webView:
                    Line(indent, "web: " + (Address(webView) ?? "(blank)"));
                    return;
                case ListView list:
                    DrawList(list, indent);
                    return;
                case TableView table:
                    DrawTable(table, indent);
                    return;
                case SegmentedControl segments:
                    for (var i = 0; i < segments.Children.Count; i++)
                    {
                        var index = i;
                        Tappable($"({(segments.SelectedSegment == i ? "*" : " ")}) {segments.Children[i].Text}", () => segments.SelectedSegment = index, indent);
                    }
                    return;
                case CardsView cards:
                    DrawCarousel(cards, indent);
                    return;
                case Xamarin.Forms.Maps.Map map:
                    DrawMap(map, indent);
                    return;
            }

            if (tap != null)
            {
                Tappable("tap area:", () => tap.SendTapped(view), indent);
                indent += "    ";
            }
            else if (element is StackLayout row && row.Orientation == StackOrientation.Horizontal)
            {
                // A row of plain texts reads as one line, as it does on the phone.
                var screen = _screen;
                var taps = _taps.Count;
                _screen = new StringBuilder();
                foreach (var child in row.Children) Draw(child, "");
                var lines = _screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
                _screen = screen;
                if (_taps.Count == taps)
                {
                    if (lines.Length > 0) Line(indent, string.Join("  ", lines));
                    return;
                }
                _taps.RemoveRange(taps, _taps.Count - taps);
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Draw(child, indent);
        }

        void DrawList(ListView list, string indent)
        {
            ITemplatedItemsList<Cell> items = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    DrawCell(list, group.HeaderContent, indent, null);
                    for (var i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, index = i;
                        var cell = group[i];
                        DrawCell(list, cell, indent + "  ", () => ((IListViewController)list).NotifyRowTapped(groupIndex, index, cell));
                    }
                }
                return;
            }
            for (var i = 0; i < items.Count; i++)
            {
                var index = i;
                var cell = items[i];
                DrawCell(list, cell, indent, () => ((IListViewController)list).NotifyRowTapped(index, cell));
            }
        }

        /// <summary>A row is tappable as a whole unless its list takes no selection or it holds
        /// tappable labels of its own.</summary>
        void DrawCell(ListView list, Cell cell, string indent, Action tapRow)
        {
            if (!(cell is ViewCell viewCell)) return;
            var labels = Texts(viewCell.View).ToList();
            if (tapRow != null && cell.IsEnabled && list.SelectionMode != ListViewSelectionMode.None && labels.All(l => TapOf(l) == null))
            {
                Tappable(string.Join(" | ", labels.Select(l => l.Text)), tapRow, indent);
                return;
            }
            var plain = labels.Where(l => TapOf(l) == null).Select(l => l.Text).ToList();
            if (plain.Count > 0) Line(indent, string.Join(" | ", plain));
            foreach (var label in labels.Where(l => TapOf(l) != null))
            {
                var tap = TapOf(label);
                Tappable(label.Text, () => tap.SendTapped(label), indent + "  ");
            }
        }

        void DrawTable(TableView table, string indent)
        {
            foreach (var section in table.Root)
            {
                foreach (var cell in section)
                {
                    var texts = cell is ViewCell viewCell ? Texts(viewCell.View).Select(l => l.Text) : Enumerable.Empty<string>();
                    Tappable(string.Join(" | ", texts), () => ((ITableViewController)table).Model.RowSelected(cell), indent);
                }
            }
        }

        void DrawCarousel(CardsView cards, string indent)
        {
            var items = cards.ItemsSource;
            if (items == null || items.Count == 0) return;
            var item = items[cards.SelectedIndex];
            var image = item?.ToString();
            if (cards.ItemTemplate?.CreateContent() is View card)
            {
                card.BindingContext = item;
                image = SourceName(Descendants(card).OfType<Image>().FirstOrDefault()?.Source) ?? image;
            }
            Line(indent, $"carousel {cards.SelectedIndex + 1}/{items.Count}: {image}");
        }

        void DrawMap(Xamarin.Forms.Maps.Map map, string indent)
        {
            // The map is one line with no tiles or region. Each pin becomes a numbered line whose
            // tap raises the marker click, whereas a real map shows pins at their positions.
            Line(indent, "map" + (map.IsShowingUser ? " (showing you)" : ""));
            foreach (var pin in map.Pins)
            {
                Tappable($"pin: {pin.Label} - {pin.Address}", () => pin.SendMarkerClick(), indent + "  ");
            }
            if (map is OutageMap outageMap && outageMap.OutageDetails?.Sections != null)
            {
                foreach (var section in outageMap.OutageDetails.Sections)
                {
                    // The renderer colours each section by the map's colour ranges.
                    var color = OutageMapUtil.ColorForOutageSection(section, outageMap.OutageDetails.ColorRanges ?? new List<Models.ColorRange>());
                    Tappable($"section: {section.CustomerCount} customers, {color.HexColor ?? "no colour"}",
                        () => outageMap.DidSelectOutageInfoWindow(outageMap, new OutageSectionDetailClickedEventArgs(section)), indent + "  ");
                }
            }
        }

        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        static IEnumerable<Label> Texts(View view) =>
            Descendants(view).OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text));

        static string SourceName(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            _ => null,
        };

        #endregion
    }
}
