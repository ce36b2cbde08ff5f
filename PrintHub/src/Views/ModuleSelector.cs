/*
 * Chooses the view template for a module's view model. SelectTemplate tests the item against five
 * view model types in turn and looks up the DataTemplate with the matching resource key, starting
 * from the container element. Items that match none of them, including null, get null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrintHub.ViewModel;
using PrintHub.ViewModel.Tabs;

namespace PrintHub.Views
{
    /// <summary>
    ///     Module selecting DataTemplateSelector
    /// </summary>
    public class ModuleSelector : DataTemplateSelector
    {
        /// <summary>
        ///     Select the Module DataTemplate
        /// </summary>
        /// <param name="item">
        ///     The Datacontext
        /// </param>
        /// <param name="container">
        ///     the container
        /// </param>
        /// <returns>
        ///     The DataTemplate to use for the Module
        /// </returns>
        public override DataTemplate SelectTemplate(
            object item,
            DependencyObject container)
        {
            // FindResource is only available on FrameworkElement, so a container of any other
            // type, or a null container, raises ArgumentNullException.
            var element = container as FrameworkElement;
            if (element == null)
            {
                throw new ArgumentNullException("container");
            }

            // The first matching type wins, so a subclass of an earlier-checked type gets that
            // earlier type's template.
            if (item is QueueViewModel)
            {
                // FindResource throws if the key is not found. The "as" cast yields null if the
                // resource exists but is not a DataTemplate.
                return element.FindResource("Queue") as DataTemplate;
            }

            if (item is PrinterSettingsViewModel)
            {
                return
                    element.FindResource("PrinterSettings") as
                    DataTemplate;
            }

            if (item is LabelFeedViewModel)
            {
                return element.FindResource("LabelFeed") as DataTemplate;
            }

            if (item is PrintAlignmentViewModel)
            {
                return element.FindResource("PrintAlignment") as DataTemplate;
            }

            if (item is RfidViewModel)
            {
                return element.FindResource("Rfid") as DataTemplate;
            }

            return null;
        }
    }
}
