/*
 * Base for view models shown as flyouts, holding the open state that raises a change notification.
 */
namespace Client.ViewModel
{
    public abstract class FlyoutViewModel : ViewModelBase
    {
        private bool _isOpen;
        public bool IsOpen
        {
            get => _isOpen;
            set => Set(ref _isOpen, value);
        }
    }
}
