/*
 * Scrolls a ListBox's inner ScrollViewer whenever its selection changes, driven by an attached
 * bool flag. Non-ListBox targets are ignored. AutoScroll passes the items view's CurrentPosition
 * to OnAutoScrollToCurrentItem, which is public and can also be called directly with any index.
 */
using System.Windows;
using System.Windows.Controls;
using MelroRia.Presentation.Utils;

namespace MelroRia.Presentation.Behaviors
{
    public class ListBoxBehavior : DependencyObject
    {
        public static readonly DependencyProperty AutoScrollToCurrentItemProperty =
            DependencyProperty.RegisterAttached("AutoScrollToCurrentItem", typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(false, OnAutoScrollToCurrentItemChanged));

        public static bool GetAutoScrollToCurrentItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToCurrentItemProperty);
        }

        public static void SetAutoScrollToCurrentItem(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToCurrentItemProperty, value);
        }

        public static void OnAutoScrollToCurrentItemChanged(DependencyObject s,
            DependencyPropertyChangedEventArgs e)
        {
            var listBox = s as ListBox;
            if (listBox != null)
            {
                if ((bool)e.NewValue)
                {
                    // Removing the handler before adding it keeps repeated true values from
                    // subscribing twice.
                    listBox.SelectionChanged -= AutoScroll;
                    listBox.SelectionChanged += AutoScroll;
                }
                else
                {
                    listBox.SelectionChanged -= AutoScroll;
                }
            }
        }

        private static void AutoScroll(object sender, SelectionChangedEventArgs e)
        {
            var listBox = (ListBox)sender;
            // This uses the items view's current position rather than SelectedIndex. It can be -1,
            // which the next method ignores.
            OnAutoScrollToCurrentItem(listBox, listBox.Items.CurrentPosition);
        }

        public static void OnAutoScrollToCurrentItem(ListBox listBox, int index)
        {
            if (listBox != null && listBox.Items != null)
            {
                // Nothing happens without a selection or when the index is out of range. For
                // example, with Count 5, an index of 5 or -1 is skipped.
                if (listBox.SelectedItem != null && listBox.Items.Count > index && index >= 0)
                {
                    var scrollViewer = listBox.GetChild<ScrollViewer>();
                    // The index is passed unchanged as the vertical offset. If no ScrollViewer is
                    // found, scrolling is skipped.
                    scrollViewer?.ScrollToVerticalOffset(index);
                }
            }
        }
    }
}
