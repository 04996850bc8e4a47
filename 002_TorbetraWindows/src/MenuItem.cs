using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Torbetra.Windows
{
    /// <summary>
    /// Элемент пункта контекстного меню
    /// </summary>
    public class MenuItem : System.Windows.Forms.MenuItem
    {
        /// <summary>
        /// Свойство. Иконка, закрепленная за элементом
        /// </summary>
        public Image Image
        {
            set {  _image = value; }
            get { return _image; }
        }
        
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int ID
        {
            set {  _id = value; }
            get { return _id; }
        }
        
        /// <summary>
        /// Значение объекта
        /// </summary>
        public object Value {
            set { 
                _value = value; }
            get {
                return _value; }
        }

        private Image _image;
        private int _id;
        private object _value;
        
        /// <summary>
        /// Первый цвет элемента
        /// </summary>
        public Color FirstColor = ColorHelper.FirstColor;
        
        /// <summary>
        /// Второй цвет элемента
        /// </summary>
        public Color SecondColor = ColorHelper.SecondColor;

        public MenuItem()
            : base()
        {
        }

        public MenuItem(string text)
        {
            Text = text;
        }

        public MenuItem(string text, Image image)
        {
            Text = text;
            if (image != null)
                Image = image;
        }

        public MenuItem(string text, Image image, EventHandler click_event)
            : base(text, click_event)
        {
            if (image != null)
                Image = image;
        }

        public MenuItem(string text, Image image, EventHandler click_event, Shortcut shortcut, int id)
            : base(text, click_event, shortcut)
        {
            this.Text = text;
            if (image != null)
                Image = image;
            ID = id;
        }
        #region [static methods]

        /// <summary>
        /// метод, вызываемый для прорисовки иконок
        /// </summary>
        /// <param name="item">MenuItem по которому надо прорисовать иконку</param>
        public static Image GetImage(System.Windows.Forms.MenuItem item)
        {
            MenuItem tp = (item as MenuItem);
            if (tp == null)
                return null;
            return tp.Image;
        }

        /// <summary>
        /// Метод, возвращащий первый и второй цвета функциональному элементу меню.
        /// </summary>
        /// <param name="item">Объект, цвета которого необходимо прорисовать</param>
        /// <param name="FirstColor">Первоначальный цвет объекта</param>
        /// <param name="SecondColor">Второй цвет объекта</param>
        public static void GetColors(System.Windows.Forms.MenuItem item, out Color FirstColor, out Color SecondColor)
        {
            FirstColor = ColorHelper.FirstColor;
            SecondColor = ColorHelper.SecondColor;
            
            MenuItem tp = item as MenuItem;
            if (tp == null)
                return;
            
            FirstColor = tp.FirstColor;
            SecondColor = tp.SecondColor;
        }

        /// <summary>
        /// Метод, возвращающий первоначальный цвет функционального элемента меню.
        /// </summary>
        /// <param name="item">Объект, цвета которого надо прорисовать</param>
        public static Color GetFirstColor(System.Windows.Forms.MenuItem item)
        {
            var tp = (item as MenuItem);
            if (tp == null)
                return ColorHelper.FirstColor;
            
            return tp.FirstColor;
        }

        /// <summary>
        /// Метод, возвращающий вторую часть цвета элемента.
        /// </summary>
        /// <param name="item">Объект, цвета которого надо включить</param>
        public static Color GetSecondColor(System.Windows.Forms.MenuItem item)
        {
            MenuItem tp = (item as MenuItem);
            if (tp == null)
                return ColorHelper.SecondColor;
            return tp.SecondColor;
        }

        /// <summary>
        /// Включает цвета для функционального элемента меню.
        /// </summary>
        /// <param name="item">Объект, цвета которого надо включить</param>
        /// <param name="FirstColor">Первоначальный цвет объкта</param>
        /// <param name="SecondColor">Второй цвет объекта</param>
        public static void SetColors(System.Windows.Forms.Menu item, Color FirstColor, Color SecondColor)
        {
            MenuItem tp = (item as MenuItem);
            if (tp == null)
                return;
            tp.FirstColor = FirstColor;
            tp.SecondColor = SecondColor;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            _image = null;
            Unreg(this);
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Очищает память
        /// </summary>
        private void Unreg(System.Windows.Forms.MenuItem item)
        {
            if (item == null)
                return;
            for (int i = (item.MenuItems.Count - 1); i >= 0; i--)
            {
                MenuItem current_item = (item.MenuItems[i] as MenuItem);
                if (current_item != null)
                {
                    item.MenuItems.Remove(current_item);
                    Unreg(current_item);
                    current_item.Dispose();
                }
            }
        }

    }
}
