namespace RemoteOnAir.Interfaces
{
    public interface ISelectable
    {
        bool IsSelected
        {
            get;
            set;
        }
    }
}
