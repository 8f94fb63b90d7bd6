namespace RemoteOnAir.Interfaces
{
    /// <summary>
    /// Описывает действие, которое может сделать плагин
    /// </summary>
    public class ActionDesc
    {
        //Метод, который будет вызван плагином при активации действия
        public string Name { get; set; }

        //Информация об действии, которую может отобразить плагин, при выделении курсором мышки
        public string Comment { get; set; }

        /// <summary>
        /// Both strings start empty, so a freshly built instance never returns null until a caller
        /// sets one.
        /// </summary>
        public ActionDesc()
        {
            Name = string.Empty;
            Comment = string.Empty;
        }
    }
}
