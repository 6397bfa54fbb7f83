/*
 * Adds a TabHeaderRightContent property to the tab control, holding any object and defaulting to
 * null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Control {
    public class CustomTabControl : TabControl {
        /// <summary>
        /// Registered with RegisterAttached rather than Register; the instance wrapper below reads
        /// and writes it on this control like any dependency property.
        /// </summary>
        public static readonly DependencyProperty TabHeaderRightContentProperty =
            DependencyProperty.RegisterAttached("TabHeaderRightContent", typeof(object), typeof(CustomTabControl),
                new PropertyMetadata(null));

        public object TabHeaderRightContent {
            get => GetValue(TabHeaderRightContentProperty);
            set => SetValue(TabHeaderRightContentProperty, value);
        }
    }
}
