/*
 * A toggle button that opens its assigned ContextMenu next to itself when clicked and shows as
 * checked while that menu is open. Each time the menu opens, the ItemContext and ParentContext
 * values are copied into a new CustomContextMenuDataContext that becomes the menu's DataContext.
 * The checked state is driven by a binding set in the constructor, not by the toggle itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Control {
    public class DropDownButton : ToggleButton {
        public static readonly DependencyProperty MenuProperty = DependencyProperty.Register(
            nameof(Menu), typeof(ContextMenu), typeof(DropDownButton));

        public static readonly DependencyProperty ItemContextProperty =
            DependencyProperty.Register(nameof(ItemContext), typeof(object), typeof(DropDownButton));
        
        public static readonly DependencyProperty ParentContextProperty =
            DependencyProperty.Register(nameof(ParentContext), typeof(object), typeof(DropDownButton));

        public DropDownButton() {
            // The binding path Menu.IsOpen, with this control as source, keeps IsChecked in step
            // with the menu, so the button unchecks when the menu closes.
            var bindingMenu = new System.Windows.Data.Binding("Menu.IsOpen") {
                Source = this
            };
            SetBinding(IsCheckedProperty, bindingMenu);
        }

        public ContextMenu Menu {
            get => (ContextMenu) GetValue(MenuProperty);
            set => SetValue(MenuProperty, value);
        }

        public object ItemContext {
            get => GetValue(ItemContextProperty);
            set => SetValue(ItemContextProperty, value);
        }

        public object ParentContext {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        /// <summary>
        /// Base OnClick is not called, so the toggle never flips by itself; without a Menu a click
        /// does nothing.
        /// </summary>
        protected override void OnClick() {
            if(Menu == null)
                return;
            Menu.PlacementTarget = this;
            Menu.Placement = PlacementMode.Relative;
            // With relative placement these offsets are measured from the button's top-left
            // corner: 212 units to the left and 32 down.
            Menu.HorizontalOffset = -212;
            Menu.VerticalOffset = 32;
            // A new context object is built on every open, so the menu always sees the values the
            // properties hold at the moment of the click.
            Menu.DataContext = new CustomContextMenuDataContext {
                ItemContext = ItemContext,
                ParentContext = ParentContext
            };
            Menu.IsOpen = true;
        }
    }
}
