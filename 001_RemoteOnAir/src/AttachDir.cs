/*
 * Sides on which a moved item attaches to a neighbour; None means no attachment.
 */
namespace RemoteOnAir
{
    public enum AttachDir
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
    }
}
