namespace RemoteOnAir.Controls
{
    // Names of blocks whose files are still out of the build (see RemoteOnAir.csproj), so that
    // OnAirToolTipStorage compiles meanwhile. Each empty part merges with the real partial class
    // once its file is in; the issue that brings a block in deletes its line here.
    public partial class TitleSmallBlock { }    // issue 7
}
