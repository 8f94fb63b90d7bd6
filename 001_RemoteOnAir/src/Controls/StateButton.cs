using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir.Controls
{
    public class StateButton : Button
    {
        /// <summary>
        ///  Состояние кнопки отображается с цветом: нажатое - на нем анимация; не нажатое - цвет по умолчанию
        /// </summary>
        public bool ButtonState
        {
            // Defaults to false; it is a dependency property so styles and triggers can bind to
            // it.
            get { return (bool)GetValue(ButtonStateProperty); }
            set { SetValue(ButtonStateProperty, value); }
        }
        public static readonly DependencyProperty ButtonStateProperty = 
            DependencyProperty.Register("ButtonState", typeof(bool), typeof(StateButton), new PropertyMetadata(false));
    }
}
