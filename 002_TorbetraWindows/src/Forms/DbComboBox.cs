using System;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Представляет выпадающее поле со списком, связанное с объектом базы данных
    /// </summary>
    public class DbComboBox : System.Windows.Forms.ComboBox, IDbBaseControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса и подписывается на событие ValueChanged управляющего элемента.
        /// </summary>
        public DbComboBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Способ инициализации компонентов.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SelectionChangeCommitted += ManagedControl_ValueChanged;
            this.SelectedIndexChanged += ManagedControl_ValueChanged;
            this.TextChanged += ManagedControl_ValueChanged;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Обработчик события изменения значения управляющего контрола.
        /// </summary>
        /// <param name="sender">Объект (контрол), вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        void ManagedControl_ValueChanged(object sender, EventArgs e)
        {
            if (this.Object == null || isLoading)
            {
                return;
            }
            this.WasModified = true;
        }

        bool isLoading;
        string attributeName;
        CyraTia.DataBase.BaseObject obj = null;
        bool wasModified = false;

        /// <summary>
        /// Возвращает или задает наименование атрибута, связанного с элементом управления.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public string AttributeName
        {
            get { return this.attributeName; }
            set { this.attributeName = value; }
        }

        /// <summary>
        /// Возвращает или задает объект базы данных, с которым связан элемент управления.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public CyraTia.DataBase.BaseObject Object
        {
            get { return this.obj; }
            set
            {
                try
                {
                    isLoading = true;
                    this.obj = value;
                    object val = null;
                    if (this.obj != null)
                    {
                        val = this.obj[AttributeName] != null ?
                            this.obj[AttributeName].ToString() : null;
                    }

                    if (this.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDownList)
                    {
                        SelectedIndex = FindString((string)val);
                    }
                    this.Text = (string)val;

                    this.WasModified = false;
                }
                finally
                {
                    isLoading = false;
                }
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее, будет ли атрибут сохраняться при сохранении связанного объекта.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public bool ReadOnly
        {
            get { return !base.Enabled; }
            set { base.Enabled = !value; }
        }

        /// <summary>
        /// Возвращает значение, указывающее, был ли изменен атрибут.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public bool WasModified
        {
            get
            {
                if (this.Object == null)
                {
                    return false;
                }
                return this.wasModified;
            }
            private set
            {
                this.wasModified = value;
            }
        }

        /// <summary>
        /// Способ сохранения текущего состояния контрола в объект базы данных.
        /// </summary>
        public void SaveState()
        {
            if (this.ReadOnly || this.Object == null || !this.WasModified)
            {
                return;
            }

            this.Object[this.AttributeName] = this.Text;
            this.WasModified = false;
        }
    }
}
