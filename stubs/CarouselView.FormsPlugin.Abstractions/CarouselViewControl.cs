// Stands in for CarouselView.FormsPlugin.Abstractions.CarouselViewControl (CarouselView.FormsPlugin): a pager over
// ItemsSource that shows one item at a time, the one at Position, built from ItemTemplate with the item as its
// binding context. It follows changes of the collection; every change of Position (set by code, or by Swipe
// as a user's swipe would) raises PositionSelected with the new index.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    /// <summary>
    /// Shows only the item at Position as its Content, built from ItemTemplate (or the template a
    /// DataTemplateSelector picks) with the item as binding context, and rebuilds it after
    /// ItemsSource is replaced or changes; unlike the plugin, no neighbouring pages are built.
    /// </summary>
    public class CarouselViewControl : ContentView
    {
        /// <summary>
        /// Orientation is only stored in this stub: Swipe moves by page index whatever its value,
        /// unlike the plugin, where it sets the swipe direction.
        /// </summary>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);

        public static readonly BindableProperty IsSwipeEnabledProperty =
            BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselViewControl), true);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
                propertyChanged: OnPositionChanged);

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowCurrent());

        /// <summary>
        /// ShowIndicators, AnimateTransition and ShowArrows are only stored in this stub; nothing
        /// draws indicators or arrows or animates a page change, unlike the plugin, which does.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty AnimateTransitionProperty =
            BindableProperty.Create(nameof(AnimateTransition), typeof(bool), typeof(CarouselViewControl), true);

        public static readonly BindableProperty ShowArrowsProperty =
            BindableProperty.Create(nameof(ShowArrows), typeof(bool), typeof(CarouselViewControl), false);

        private object _shownItem;

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public CarouselViewOrientation Orientation
        {
            get { return (CarouselViewOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public bool IsSwipeEnabled
        {
            get { return (bool)GetValue(IsSwipeEnabledProperty); }
            set { SetValue(IsSwipeEnabledProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public bool ShowIndicators
        {
            get { return (bool)GetValue(ShowIndicatorsProperty); }
            set { SetValue(ShowIndicatorsProperty, value); }
        }

        public bool AnimateTransition
        {
            get { return (bool)GetValue(AnimateTransitionProperty); }
            set { SetValue(AnimateTransitionProperty, value); }
        }

        public bool ShowArrows
        {
            get { return (bool)GetValue(ShowArrowsProperty); }
            set { SetValue(ShowArrowsProperty, value); }
        }

        /// <summary>A user's swipe: moves by delta pages (+1 to the next, -1 to the previous) when swiping is
        /// enabled and that page exists. Returns whether it moved.</summary>
        public bool Swipe(int delta)
        {
            var target = Position + delta;
            if (!IsSwipeEnabled || delta == 0 || target < 0 || target >= Count())
                return false;
            Position = target;
            return true;
        }

        private int Count()
        {
            return ItemsSource?.Cast<object>().Count() ?? 0;
        }

        private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            carousel.ShowCurrent();
            carousel.PositionSelected?.Invoke(carousel, new PositionSelectedEventArgs((int)newValue));
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= carousel.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += carousel.OnCollectionChanged;
            carousel.ShowCurrent();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowCurrent();
        }

        /// <summary>Shows the item at Position (none when out of range), building its view only when the item changed.</summary>
        private void ShowCurrent()
        {
            var item = ItemsSource?.Cast<object>().ElementAtOrDefault(Position);
            if (item == null)
            {
                _shownItem = null;
                Content = null;
                return;
            }
            if (ReferenceEquals(item, _shownItem) && Content != null)
                return;
            _shownItem = item;
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template?.CreateContent() as View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }
    }
}
