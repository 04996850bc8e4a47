using CyraTia.DataBase;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Элемент управления, связанный с атрибутом объекта базы данных.
    /// </summary>
    public interface IDbBaseControl
    {
        /// <summary>Имя атрибута, связанного с элементом управления.</summary>
        string AttributeName { get; set; }

        /// <summary>Объект базы данных, с которым связан элемент управления.</summary>
        BaseObject Object { get; set; }

        /// <summary>Только для чтения.</summary>
        bool ReadOnly { get; set; }

        /// <summary>Был ли изменен атрибут.</summary>
        bool WasModified { get; }

        /// <summary>Сохраняет состояние элемента в объект базы данных.</summary>
        void SaveState();
    }
}
