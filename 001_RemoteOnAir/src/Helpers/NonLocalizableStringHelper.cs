namespace RemoteOnAir.Helpers
{
    /// <summary>
    /// Содержит строки, которые не будут преобразовываться
    /// </summary>
    internal static class NonLocalizableStringHelper
    {
        /// <summary>
        /// Kept out of localization, so this text is the same in every language.
        /// </summary>
        public static readonly string s_appHeader = "RemoteOnAir";
        //Расширение файла ПУ
        public static readonly string s_projectExtension = ".SLRemOnAirCfg";
    }
}
