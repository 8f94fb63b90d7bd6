namespace RemoteOnAir.Interfaces
{
    public interface IDuplicated
    {
        bool duplicate(IDuplicated duplicated);
    }
}
