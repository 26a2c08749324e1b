// Stand-in for PanCardView: a carousel of items built from a template, the selected index that
// wraps round the items, and the user-interaction event. Swiping is the platform's part: the phone
// stand-in raises the event and moves the index as a swipe does.
using System.Collections;
using PanCardView.Enums;
using PanCardView.EventArgs;
using Xamarin.Forms;

namespace PanCardView
{
    public delegate void CardsViewUserInteractedHandler(CardsView view, UserInteractedEventArgs args);

    public class CardsView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView));
        public static readonly BindableProperty IsUserInteractionEnabledProperty = BindableProperty.Create(nameof(IsUserInteractionEnabled), typeof(bool), typeof(CardsView), true);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
            coerceValue: (bindable, value) =>
            {
                // Cyclical, as the carousel is: moving past either end comes round to the other.
                var count = ((CardsView)bindable).ItemsSource?.Count ?? 0;
                return count == 0 ? 0 : (((int)value % count) + count) % count;
            });

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool IsUserInteractionEnabled
        {
            get => (bool)GetValue(IsUserInteractionEnabledProperty);
            set => SetValue(IsUserInteractionEnabledProperty, value);
        }

        public event CardsViewUserInteractedHandler UserInteracted;

        /// <summary>Called by the platform as the user's gesture starts, runs and ends.</summary>
        public void OnUserInteracted(UserInteractionStatus status)
        {
            UserInteracted?.Invoke(this, new UserInteractedEventArgs(status));
        }
    }

    public class CarouselView : CardsView
    {
    }
}

namespace PanCardView.Enums
{
    public enum UserInteractionStatus { Started, Ended }
}

namespace PanCardView.EventArgs
{
    public class UserInteractedEventArgs : System.EventArgs
    {
        public UserInteractedEventArgs(UserInteractionStatus status) => Status = status;

        public UserInteractionStatus Status { get; }
    }
}

namespace PanCardView.Controls
{
    /// <summary>The dots under the carousel; drawn by the platform.</summary>
    public class IndicatorsControl : StackLayout
    {
    }
}
