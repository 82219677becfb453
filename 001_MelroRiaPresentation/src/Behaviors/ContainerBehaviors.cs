/*
 * Lets a Panel or ItemsControl show only as many children as fit in its current width or height
 * and collapse the rest. Setting either attached flag to true hooks Loaded, IsVisibleChanged and
 * changes of ActualWidth or ActualHeight to one fitting pass; setting it to false unhooks the same
 * handlers. The pass gets the children from GetChildrenList, takes the first child's size once per
 * container and keeps it in a static dictionary, then walks the children in order and spends that
 * size from the remaining space. Every child is measured against the first child's size, not its
 * own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MelroRia.Presentation.Behaviors
{
    public static class ContainerBehaviors
    {
        /// <summary>
        /// A container's first child width is stored by the first pass that finds children, and
        /// later passes reuse it even if the children change size. Entries are never removed in
        /// this class.
        /// </summary>
        private static Dictionary<FrameworkElement, double> _itemWidthCache = new Dictionary<FrameworkElement, double>();
        private static Dictionary<FrameworkElement, double> _itemHeightCache = new Dictionary<FrameworkElement, double>();

        public static readonly DependencyProperty HideInvisibleChildrenHorizontallyProperty =
            DependencyProperty.RegisterAttached("HideInvisibleChildrenHorizontally"
                , typeof(bool)
                , typeof(ContainerBehaviors)
                , new PropertyMetadata(OnHideInvisibleChildrenHorizontallyPropertyChanged));

        public static bool GetHideInvisibleChildrenHorizontally(DependencyObject obj)
        {
            return (bool)obj.GetValue(HideInvisibleChildrenHorizontallyProperty);
        }

        public static void SetHideInvisibleChildrenHorizontally(DependencyObject obj, bool value)
        {
            obj.SetValue(HideInvisibleChildrenHorizontallyProperty, value);
        }

        private static void OnHideInvisibleChildrenHorizontallyPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The cast means the property can only be set on a FrameworkElement. Any other target
            // throws InvalidCastException.
            var container = (FrameworkElement)d;
            if ((bool)e.NewValue)
            {
                container.Loaded += HideInvisibleChildrenHorizontally;
                container.IsVisibleChanged += OnHorizontalContainerVisibleChanged;

                // The pass reruns whenever the container's ActualWidth changes, for example when
                // the window is resized.
                DependencyPropertyDescriptor
                    .FromProperty(FrameworkElement.ActualWidthProperty, typeof(FrameworkElement))
                    .AddValueChanged(container, HideInvisibleChildrenHorizontally);
            }
            else
            {
                container.Loaded -= HideInvisibleChildrenHorizontally;
                container.IsVisibleChanged -= OnHorizontalContainerVisibleChanged;

                DependencyPropertyDescriptor
                    .FromProperty(FrameworkElement.ActualWidthProperty, typeof(FrameworkElement))
                    .RemoveValueChanged(container, HideInvisibleChildrenHorizontally);
            }
        }

        /// <summary>
        /// This adapts the IsVisibleChanged handler signature to the shared pass.
        /// </summary>
        private static void OnHorizontalContainerVisibleChanged(object s, DependencyPropertyChangedEventArgs arg)
        {
            HideInvisibleChildrenHorizontally(s, EventArgs.Empty);
        }

        private static void HideInvisibleChildrenHorizontally(object sender, EventArgs e)
        {
            var container = (FrameworkElement)sender;
            // Size changes that happen before Loaded are ignored. The Loaded subscription runs the
            // pass once the container is in the tree.
            if (container.IsLoaded == false)
            {
                return;
            }

            var childrenList = GetChildrenList(container);
            // No children means nothing is cached, so a later pass that does find children still
            // stores a real width.
            if (childrenList.Any() == false)
            {
                return;
            }

            ScrollViewer.SetVerticalScrollBarVisibility(container, ScrollBarVisibility.Hidden);

            double itemWidth;
            if (_itemWidthCache.TryGetValue(container, out itemWidth) == false)
            {
                // If the first child's ActualWidth is 0 when it is cached, every child stays
                // visible on every later pass, because leftWidth >= 0 always holds.
                itemWidth = childrenList.First().ActualWidth;
                _itemWidthCache.Add(container, itemWidth);
            }

            // For example, with a container 350 wide and a first child 100 wide, children 1 to 3
            // become visible and 50 is left over, so children 4 onward are collapsed.
            var leftWidth = container.ActualWidth;
            foreach (var item in childrenList)
            {
                // Once one child fails to fit, leftWidth stops shrinking and every later child is
                // compared with the same width, so all remaining children collapse too.
                if (leftWidth >= itemWidth)
                {
                    leftWidth -= itemWidth;
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        public static readonly DependencyProperty HideInvisibleChildrenVerticallyProperty =
            DependencyProperty.RegisterAttached("HideInvisibleChildrenVertically"
                , typeof(bool)
                , typeof(ContainerBehaviors)
                , new PropertyMetadata(OnHideInvisibleChildrenVerticallyPropertyChanged));

        public static bool GetHideInvisibleChildrenVertically(DependencyObject obj)
        {
            return (bool)obj.GetValue(HideInvisibleChildrenVerticallyProperty);
        }

        public static void SetHideInvisibleChildrenVertically(DependencyObject obj, bool value)
        {
            obj.SetValue(HideInvisibleChildrenVerticallyProperty, value);
        }

        private static void OnHideInvisibleChildrenVerticallyPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var container = (FrameworkElement)d;
            if ((bool)e.NewValue)
            {
                container.Loaded += HideInvisibleChildrenVertically;
                container.IsVisibleChanged += OnVerticalContainerVisibleChanged;

                DependencyPropertyDescriptor
                    .FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement))
                    .AddValueChanged(container, HideInvisibleChildrenVertically);
            }
            else
            {
                container.Loaded -= HideInvisibleChildrenVertically;
                container.IsVisibleChanged -= OnVerticalContainerVisibleChanged;

                DependencyPropertyDescriptor
                    .FromProperty(FrameworkElement.ActualHeightProperty, typeof(FrameworkElement))
                    .RemoveValueChanged(container, HideInvisibleChildrenVertically);
            }
        }

        private static void OnVerticalContainerVisibleChanged(object s, DependencyPropertyChangedEventArgs arg)
        {
            HideInvisibleChildrenVertically(s, EventArgs.Empty);
        }

        /// <summary>
        /// This mirrors the horizontal pass using ActualHeight and hides the horizontal scrollbar
        /// instead.
        /// </summary>
        private static void HideInvisibleChildrenVertically(object sender, EventArgs e)
        {
            var container = (FrameworkElement)sender;
            if (container.IsLoaded == false)
            {
                return;
            }

            var childrenList = GetChildrenList(container);
            if (childrenList.Any() == false)
            {
                return;
            }

            ScrollViewer.SetHorizontalScrollBarVisibility(container, ScrollBarVisibility.Hidden);

            double itemHeight;
            if (_itemHeightCache.TryGetValue(container, out itemHeight) == false)
            {
                itemHeight = childrenList.First().ActualHeight;
                _itemHeightCache.Add(container, itemHeight);
            }

            // For example, with a container 95 high and items 30 high, three items are shown, 5 is
            // left over, and the rest are collapsed.
            var leftHeight = container.ActualHeight;
            foreach (var item in childrenList)
            {
                if (leftHeight >= itemHeight)
                {
                    leftHeight -= itemHeight;
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A Panel yields its direct FrameworkElement children, and an ItemsControl yields its
        /// generated item containers. Any other element yields an empty list, so the pass returns
        /// early.
        /// </summary>
        private static List<FrameworkElement> GetChildrenList(FrameworkElement container)
        {
            var panel = container as Panel;
            if (panel != null)
            {
                return panel.Children.OfType<FrameworkElement>().ToList();
            }

            var control = container as ItemsControl;
            if (control == null)
            {
                return new List<FrameworkElement>();
            }

            var list = new List<FrameworkElement>();
            int i = 0;
            // Containers are looked up by index for each item, whether from ItemsSource or added
            // directly. An item without a generated container yet is left out.
            foreach (var item in control.Items)
            {
                if (control.ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement itemContainer)
                {
                    list.Add(itemContainer);
                }
                i++;
            }

            return list;
        }
    }
}
