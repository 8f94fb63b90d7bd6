/*
 * One-method contract taking another IDuplicated and returning a success flag.
 */
namespace RemoteOnAir.Interfaces
{
    public interface IDuplicated
    {
        bool duplicate(IDuplicated duplicated);
    }
}
