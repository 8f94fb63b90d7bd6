/*
 * Selection flag; ResizeThumb resizes all selected DesignerItems together.
 */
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
