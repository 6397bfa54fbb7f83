/*
 * Pairs an item's context with its parent's so one object can carry both.
 */
namespace Client.Control {
    public class CustomContextMenuDataContext {
        public object ParentContext { get; set; }
        public object ItemContext { get; set; }
    }
}
