/*
 * Six canvas guides: edge alignment (Vert1/2, Hor1/2) and attachment stubs.
 */
namespace RemoteOnAir
{
    public enum DesignerLine
    {
        Vert1 = 0,
        Vert2 = 1,
        Hor1 = 2,
        Hor2 = 3,
        VertAttach = 4,
        HorAttach = 5,
    }
}
