/*
 * Stores a user control's size and canvas position as attributes of an XML element and restores
 * them from one. save writes the type name, Width, Height, Canvas.Top and Canvas.Left as text.
 * load reads them back with the current culture, matching the culture used by the ToString calls
 * in save.
 */
using RemoteOnAir.Interfaces;
using System;
using System.Windows.Controls;
using System.Xml;

namespace RemoteOnAir.Controls
{
    public class StorableUserControl : UserControl, IStorable
    { 
        //Названия атрибутов для сохранения состояния UserControl-a
        static private readonly string s_name = "Name";
        static private readonly string s_width = "Width";
        static private readonly string s_height = "Height";
        static private readonly string s_top = "Canvas.Top";
        static private readonly string s_left = "Canvas.Left";

        public virtual bool load(XmlElement currElement)
        {
            if (currElement == null)
            {
                return false;
            }

            //Не проверяем имя класса, т.к. получать эл-т будем из документа, родное имя которого - UserControl, т.к. мы его грузим
            double valDouble = 0.0f;
            
            //Вычитываем размеры
            if (!double.TryParse(currElement.GetAttribute(s_width), out valDouble))
            {
                // A missing or unparsable size becomes NaN, which WPF treats as automatic sizing.
                valDouble = Double.NaN;
            }
            Width = valDouble;
            if (!double.TryParse(currElement.GetAttribute(s_height), out valDouble))
            {
                valDouble = Double.NaN;
            }
            Height = valDouble;
            
            //Вычитываем позицию
            if (double.TryParse(currElement.GetAttribute(s_top), out valDouble))
            {
                // Position changes only when the attribute parses; otherwise the control keeps its
                // current Canvas.Top and Canvas.Left.
                Canvas.SetTop(this, valDouble);
            } 
            if (double.TryParse(currElement.GetAttribute(s_left), out valDouble))
            {
                Canvas.SetLeft(this, valDouble);
            } 

            // Returns false only for a null element; bad attributes never fail the load.
            return true;
        }

        public virtual void save(XmlElement currElement, XmlDocument doc)
        {
            if (currElement == null)
            {
                // Unlike load, a null element here throws instead of returning false.
                throw new ArgumentNullException("currElement");
            }

            //Задаем имя класса
            currElement.SetAttribute(s_name, this.GetType().Name);

            currElement.SetAttribute(s_width, this.Width.ToString());
            currElement.SetAttribute(s_height, this.Height.ToString());

            currElement.SetAttribute(s_top, this.GetValue(Canvas.TopProperty).ToString());
            currElement.SetAttribute(s_left, this.GetValue(Canvas.LeftProperty).ToString());
        }
    }
}
