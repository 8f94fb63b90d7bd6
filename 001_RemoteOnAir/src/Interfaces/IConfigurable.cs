namespace RemoteOnAir.Interfaces
{
    /// <summary>
    /// A block with its own settings dialog, opened from the designer item's context menu.
    /// </summary>
    public interface IConfigurable
    {
        void ShowConfigurationDialog();
    }
}
