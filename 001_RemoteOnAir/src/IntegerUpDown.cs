using System;
using System.Windows;
using Xceed.Wpf.Toolkit;
using System.Windows.Input;
using System.Text.RegularExpressions;
using RemoteOnAir.ViewModels;

namespace RemoteOnAir
{
    /// <summary>
    /// Integer spinner whose typed characters are filtered by a regular expression and whose text
    /// length is capped by MaxLength.
    /// </summary>
    public class IntegerUpDown : Xceed.Wpf.Toolkit.IntegerUpDown
    {
        #region Dependency properties
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(Int32), typeof(IntegerUpDown), new PropertyMetadata(0));
        /// <summary>
        /// The setter writes the inner TextBox directly once the template has made it, but bindings
        /// and styles bypass this CLR setter, so the length is also reapplied on each keystroke.
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set {
                if (this.TextBox != null)
                    this.TextBox.MaxLength = value;
                SetValue(MaxLengthProperty, value);
            }
        }

        public static readonly DependencyProperty RegExStringProperty =
            DependencyProperty.Register("RegExString", typeof(String), typeof(IntegerUpDown), new PropertyMetadata(String.Empty));
        public string RegExString
        {
            get { return (string)GetValue(RegExStringProperty); }
            set { SetValue(RegExStringProperty, value); }
        }
        #endregion
        public IntegerUpDown():base()
        {
            PreviewTextInput += IntegerUpDown_PreviewTextInput;
        }
        /// <summary>
        /// A character is rejected when it matches RegExString, so the pattern describes forbidden
        /// input, not allowed input. An empty pattern, which would match everything, blocks
        /// nothing.
        /// </summary>
        private void IntegerUpDown_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (TextBox !=null)
            {
                // TextBox is null until the template is applied, hence the check before copying
                // MaxLength.
                this.TextBox.MaxLength = this.MaxLength;
            }
            Regex reg = new Regex(RegExString);
            e.Handled = RegExString.Length > 0 && reg.IsMatch(e.Text);
        }
    }
}
