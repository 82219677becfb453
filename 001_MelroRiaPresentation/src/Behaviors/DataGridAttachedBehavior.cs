namespace MelroRia.Presentation.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Attached properties that keep a grid's selected row, or an ItemsControl's highlighted item,
    /// scrolled into view.
    /// </summary>
    public static class DataGridAttachedBehavior
    {
        /// <summary>
        /// Gets the ScrollToSelectedRow property. This dependency property 
        /// indicates whether the attached DataGrid should scroll the currently
        /// selected row into view when the selection changes.
        /// </summary>
        public static readonly DependencyProperty ScrollToSelectedRowProperty =
            DependencyProperty.RegisterAttached("ScrollToSelectedRow", typeof(bool), typeof(DataGridAttachedBehavior),
            new PropertyMetadata(OnScrollToSelectedRowPropertyChanged));

        /// <summary>
        /// Gets the value of the ScrollToSelectedRow property for the specified dependency object.
        /// </summary>
        public static bool GetScrollToSelectedRow(DataGrid dataGrid)
        {
            return (bool)dataGrid.GetValue(ScrollToSelectedRowProperty);
        }

        /// <summary>
        /// Sets the ScrollToSelectedRow property for a particular DataGrid
        /// </summary>
        public static void SetScrollToSelectedRow(DataGrid dataGrid, bool value)
        {
            dataGrid.SetValue(ScrollToSelectedRowProperty, value);
        }

        /// <summary>
        /// Handles changes to the ScrollToSelectedRow property.
        /// </summary>
        private static void OnScrollToSelectedRowPropertyChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)d;
            // Only this property is registered with this callback, so the check always passes
            // here.
            if (e.Property == ScrollToSelectedRowProperty)
            {
                if ((bool)e.NewValue)
                {
                    // New handler instances are equal delegates, so the removal in the false
                    // branch detaches the same method.
                    dataGrid.SelectionChanged +=
                      new SelectionChangedEventHandler(OnSelectionChanged);
                }
                else
                {
                    dataGrid.SelectionChanged -=
                      new SelectionChangedEventHandler(OnSelectionChanged);
                }
            }
        }

        /// <summary>
        /// Called when the selection has changed on a DataGrid for 
        /// which the ScrollToSelectedRow dependency property is set to True.
        /// </summary>
        private static void OnSelectionChanged(object sender,
          SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            if (dataGrid.SelectedItem != null)
            {
                // If the newly selected item is being added to the collection
                // wait until it has been loaded before trying to scroll the 
                // DataItem into view

                if ((e.AddedItems.Count > 0) && (e.AddedItems[0] is DependencyObject))
                {
                    return;
                }

                // Ensure the current item is scrolled into view
                dataGrid.ScrollIntoView(dataGrid.SelectedItem);
            }
        }
    }

    /// <summary>
    /// Binding HighlightedItem to a data item brings its generated container into view.
    /// </summary>
    public static class ItemsControlAttachedBehavior
    {
        public static readonly DependencyProperty HighlightedItemProperty =
            DependencyProperty.RegisterAttached("HighlightedItem", typeof(object),
                typeof(ItemsControlAttachedBehavior), new PropertyMetadata(null, OnHighlightedItemChanged));

        public static object GetHighlightedItem(ItemsControl itemsControl)
        {
            return itemsControl.GetValue(HighlightedItemProperty);
        }

        public static void SetHighlightedItem(ItemsControl itemsControl, object value)
        {
            itemsControl.SetValue(HighlightedItemProperty, value);
        }

        private static void OnHighlightedItemChanged(DependencyObject d,
                                                     DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == HighlightedItemProperty)
            {
                ItemsControl itemsControl = (ItemsControl)d;
                // Clearing the value to null does not scroll.
                if (e.NewValue != null)
                {
                    FrameworkElement container = itemsControl.ItemContainerGenerator.ContainerFromItem(e.NewValue) as FrameworkElement;
                    // Items without a generated container, such as virtualized ones outside the
                    // view, are skipped without scrolling.
                    if (container != null)
                    {
                        container.BringIntoView();
                    }
                }
            }
        }
    }
}
