/*
 * Adds ListView GridView column helpers: an attached Width property for fixed-width columns, and
 * two abstract column types that display each row item through their own value conversion.
 * FixedColumn stores the width as an attached double, and the shared LayoutColumn helpers read it
 * back only when a local double value is present. ConverterGridViewColumn makes a text cell
 * through DisplayMemberBinding and its subclass's ConvertValue. ImageGridViewColumn builds an
 * Image cell template and gets its picture from the subclass's GetImageSource.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace RemoteOnAir.Controls
{
    ///**
    /// <summary>
    /// レイアウトカラムの抽象クラス
    /// </summary>
    /// */
    public abstract class LayoutColumn
    {
        /// <summary>
        /// DependencyPropertyの値設定判断
        /// 指定したDependencyPropertyの値が設定値か判断します。
        /// </summary>
        /// <param name="column">GridViewColumn</param>
        /// <param name="dp">DependencyProperty</param>
        /// <returns></returns>
        protected static bool HasPropertyValue(GridViewColumn column, DependencyProperty dp)
        {
            // A null column throws here, so callers that must accept null (such as IsFixedColumn)
            // check for it first.
            if (column == null) throw new ArgumentNullException("column");

            // GridViewColumnの対象のDependencyPropertyの値がdouble型の場合にのみ値を返却します。
            var v = column.ReadLocalValue(dp);
            // ReadLocalValue gives DependencyProperty.UnsetValue, not null, when nothing is set
            // locally; comparing the runtime type with the property's declared type rejects that
            // marker and any non-value result, so only a real local value counts. Example:
            // FixedColumn.Width="100" stores a boxed 100.0 of type double, which matches and
            // returns true.
            if (v != null && v.GetType().Equals(dp.PropertyType))
                return true;

            // それ以外の型だった場合は、値はセットされていない
            return false;
        }

        /// <summary>
        /// DependencyPropertyの値を取得
        /// 指定したDependencyPropertyの値を返します。
        /// </summary>
        /// <param name="column">GridViewColumn</param>
        /// <param name="dp">DependencyProperty</param>
        /// <returns></returns>
        protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null) throw new ArgumentNullException("column");

            // GridViewColumnの対象のDependencyPropertyの値がdouble型の場合にのみ値を返却します。
            var v = column.ReadLocalValue(dp);
            // The unboxing cast is valid only when dp is a double property;
            // FixedColumn.WidthProperty is registered as double, so the matching type guarantees a
            // boxed double here.
            if (v != null && v.GetType().Equals(dp.PropertyType))
                return (double)v;

            // それ以外の型だった場合は、nullを返却する
            return null;
        }
    }

    ///**
    /// <summary>
    /// 固定幅のカラム設定クラス
    /// ListViewの[View→GridView]のカラム幅を指定します。
    /// <example>
    /// <GridViewColumn local:FixedColumn.Width="100">
    /// </example>
    /// </summary>
    /// */
    public sealed class FixedColumn : LayoutColumn
    {
        /// <summary>
        /// The private constructor means the class is used only through its static members and the
        /// attached property.
        /// </summary>
        private FixedColumn()
        {
            // Widthプロパティのセットのみしか許されない
        }

        /// <summary>
        /// Widthプロパティ
        /// </summary>
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof(double), typeof(FixedColumn));

        /// <summary>
        /// 値取得
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double GetWidth(DependencyObject obj)
        {
            // With no metadata given at registration, an unset column reads as 0.0 here; use
            // IsFixedColumn to tell "unset" from an explicit 0.
            return (double)obj.GetValue(WidthProperty);
        }

        /// <summary>
        /// 値設定
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="width"></param>
        public static void SetWidth(DependencyObject obj, double width)
        {
            obj.SetValue(WidthProperty, width);
        }

        /// <summary>
        /// 値設定判断
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static bool IsFixedColumn(GridViewColumn column)
        {
            // Unlike the base helper, a null column here answers false instead of throwing.
            if (column == null)
                return false;

            return HasPropertyValue(column, WidthProperty);
        }

        /// <summary>
        /// 値取得
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static double? GetFixedWidth(GridViewColumn column)
        {
            // Returns null when no local double width is set; a null column reaches GetColumnWidth
            // and throws ArgumentNullException.
            return GetColumnWidth(column, WidthProperty);
        }

        /// <summary>
        /// 幅設定
        /// </summary>
        /// <param name="gridViewColumn"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static GridViewColumn ApplyWidth(GridViewColumn gridViewColumn, double width)
        {
            // Sets the attached Width and returns the same column, so a column can be created and
            // given a fixed width in one expression.
            FixedColumn.
                SetWidth(gridViewColumn, width);
            return gridViewColumn;
        }
    }

    /// <summary>
    /// 値を他の値に変換する方法を定義します。
    /// </summary>
    public abstract class ConverterGridViewColumn : GridViewColumn, IValueConverter
    {
        private readonly Type bindingType;

        /// <summary>
        /// 値を変換します。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected abstract object ConvertValue(object value);

        /// <summary>
        /// 値を変換するコンストラクタ
        /// </summary>
        /// <param name="bindingType"></param>
        protected ConverterGridViewColumn(Type bindingType)
        {
            // The type is kept so Convert can reject row items of any other type.
            if (bindingType == null)
            {
                throw new ArgumentNullException("bindingType");
            }

            this.bindingType = bindingType;

            // A Binding with no Path binds to the whole row item, so each cell's text is
            // ConvertValue applied to the row object; OneWay because ConvertBack is not supported.
            var binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            binding.Converter = this;
            DisplayMemberBinding = binding;
        }

        /// <summary>
        /// Binding型
        /// </summary>
        public Type BindingType { get { return bindingType; } }

        /// <summary>
        /// 値を変換します。
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A row item whose runtime type is not bindingType or derived from it throws
            // InvalidOperationException instead of reaching ConvertValue.
            if (!bindingType.IsAssignableFrom(value.GetType()))
                throw new System.InvalidOperationException();

            return ConvertValue(value);
        }

        /// <summary>
        /// 変換された値を元に戻します。
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The column is display-only, so converting back always throws.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// イメージ物理。
    /// </summary>
    public abstract class ImageGridViewColumn : GridViewColumn, IValueConverter
    {
        /// <summary>
        /// 値を変換する。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected abstract ImageSource GetImageSource(object value);

        /// <summary>
        /// By default the image is shown at its natural size, without stretching.
        /// </summary>
        protected ImageGridViewColumn()
            : this(Stretch.None)
        {
        }

        /// <param name="imageStretch"></param>
        protected ImageGridViewColumn(Stretch imageStretch)
        {
            // Each cell gets an Image whose Source binds, with no Path, to the row item through
            // this converter, so GetImageSource receives the whole row object.
            var factory = new FrameworkElementFactory(typeof(Image));
            var imageBinding = new Binding()
            {
                Converter = this,
                Mode = BindingMode.OneWay,
            };
            factory.SetBinding(Image.SourceProperty, imageBinding);
            // A Binding with a Source and no Path yields the Source value itself, so every cell
            // gets the same Stretch passed to the constructor.
            var stretchBindingSource = new Binding() { Source = imageStretch };
            factory.SetBinding(Image.StretchProperty, stretchBindingSource);

            // The factory becomes the cell template's visual tree, so a new Image is created for
            // each row.
            CellTemplate = new DataTemplate() { VisualTree = factory };
        }

        /// <summary>
        /// 値を変換する。
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return GetImageSource(value);
        }

        /// <summary>
        /// 変換された値を元に戻す。
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
