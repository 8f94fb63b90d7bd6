namespace RemoteOnAir.Controls
{
    /// <summary>
    /// states
    /// </summary>
    internal static class ScheduleStateHelper
    {
        /// <summary>
        /// Ready is 0, so default(ScheduleStateDesc) has state Ready at position 0.
        /// </summary>
        public enum enumScheduleState
        {
            /// <summary>
            /// Чтение блоков эфирной сетки; Ожидание очистки;
            /// </summary>
            Ready = 0,
            /// <summary>
            /// Загрузка;
            /// </summary>
            Load = 1,
            /// <summary>
            /// Ошибка;
            /// </summary>
            Error = 2,
            /// <summary>
            /// Неправильное время пуска;
            /// </summary>
            Invalid = 3,
            /// <summary>
            /// Предупреждение;
            /// </summary>
            Warning = 4,
            /// <summary>
            /// Проигрывание;  Проигрывается титр
            /// </summary>
            Play = 5
        }
        /// <summary>
        /// Matching is exact and case-sensitive. Null, lowercase or unknown strings all map to
        /// Ready.
        /// </summary>
        public static enumScheduleState StateFromString(string state)
        {
            if (state == "LOAD")
                return enumScheduleState.Load;
            if (state == "READY")
                return enumScheduleState.Ready;
            if (state == "ERROR")
                return enumScheduleState.Error;
            if (state == "INVAL")
                return enumScheduleState.Invalid;
            if (state == "WARN")
                return enumScheduleState.Warning;
            if (state == "PLAY")
                return enumScheduleState.Play;
            return enumScheduleState.Ready;
        }
    }
    /// <summary>
    /// Состояние блока в строке
    /// </summary>
    internal struct ScheduleStateDesc
    {
        private readonly int _position;
        public int Position
        {
            get => _position;
        }

        private readonly ScheduleStateHelper.enumScheduleState _state;
        public ScheduleStateHelper.enumScheduleState State
        {
            get => _state;
        }

        /// <summary>
        /// Конструктор через ScheduleStateHelper.enumScheduleState
        /// </summary>
        /// <param name="position"></param>
        /// <param name="state"></param>
        public ScheduleStateDesc(int position, ScheduleStateHelper.enumScheduleState state)
        {
            _position = position;
            _state = state;
        }

        /// <summary>
        /// Конструктор через строку
        /// </summary>
        /// <param name="position"></param>
        /// <param name="state"></param>
        public ScheduleStateDesc(int position, string state)
        {
            _position = position;
            _state = ScheduleStateHelper.StateFromString(state);
        }

    }

}
