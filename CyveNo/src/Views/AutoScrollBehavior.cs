/*
 * Keeps the selected entry of a ListBox in view: once attached it listens to SelectionChanged and,
 * whenever an item is selected, queues work on the list's dispatcher. That work scrolls first to
 * the last item and then to the selected one.
 */
using System;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace CyveNo.Views
{
    public class AutoScrollBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox listbox = sender as ListBox;

                if (listbox.SelectedItem != null)
                {
                    // BeginInvoke defers the scrolling until the selection change has been
                    // handled. Calling UpdateLayout before each ScrollIntoView makes the item
                    // containers current.
                    listbox.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            listbox.UpdateLayout();
                            // Jumping to the end first means the second ScrollIntoView always
                            // approaches the selection from below.
                            listbox.ScrollIntoView(listbox.Items[listbox.Items.Count - 1]);

                            listbox.UpdateLayout();
                            listbox.ScrollIntoView(listbox.SelectedItem);
                        }));
                }
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unsubscribing here stops the handler from firing on a list it is no longer attached
            // to.
            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }
    }
}
