// Stand-in for Plugin.Segmented: a segmented control with its options and the selected segment.
// Drawing and tapping it is the platform's part; the phone stand-in selects a segment as a tap does.
using System;
using System.Collections.Generic;
using Plugin.Segmented.Event;
using Xamarin.Forms;

namespace Plugin.Segmented.Control
{
    [ContentProperty(nameof(Children))]
    public class SegmentedControl : View
    {
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
                ((SegmentedControl)bindable).OnSegmentSelected?.Invoke(bindable, new SegmentSelectEventArgs { NewValue = (int)newValue }));
        public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedControl), Color.Default);
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl), Color.Default);

        public IList<SegmentedControlOption> Children { get; } = new List<SegmentedControlOption>();

        public int SelectedSegment
        {
            get => (int)GetValue(SelectedSegmentProperty);
            set => SetValue(SelectedSegmentProperty, value);
        }

        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public event EventHandler<SegmentSelectEventArgs> OnSegmentSelected;
    }

    public class SegmentedControlOption : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SegmentedControlOption));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}

namespace Plugin.Segmented.Event
{
    public class SegmentSelectEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }
}
