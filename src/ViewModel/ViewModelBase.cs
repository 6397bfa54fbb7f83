namespace Client.ViewModel
{
    public abstract class ViewModelBase : ObservableObject
    {
    }
}
