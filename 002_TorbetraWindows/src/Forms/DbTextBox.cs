using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Представляет прямоугольную область ввода с возможностью связывания с базой данных
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(Control), "DbTextBox")]
    public class DbTextBox : TextBox, IDbBaseControl
    {
        /// <summary>
        /// Инициализирует экземпляр класса и подписывается на событие ValueChanged управляющего элемента.
        /// </summary>
        public DbTextBox()
        {
            this.InitializeComponent();
        }
        bool isLoading;
        string attributeName;
        CyraTia.DataBase.BaseObject obj = null;
        bool isNumber;
        bool isDecimal;
        bool wasModified;

        /// <summary>
        /// Получает или задает имя атрибута, связанного с элементом управления.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public string AttributeName
        {
            get { return this.attributeName; }
            set { this.attributeName = value; }
        }

        /// <summary>
        /// Получает или задает объект базы данных, с которым связан элемент управления.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public CyraTia.DataBase.BaseObject Object
        {
            get { return this.obj; }
            set
            {
                try
                {
                    isLoading = true;
                    this.obj = value;
                    if (this.obj == null)
                    {
                        this.Text = null;
                    }
                    else
                    {
                        this.Text = this.obj[AttributeName] != null ?
                                    this.obj[AttributeName].ToString() : null;
                    }
                    this.WasModified = false;
                }
                finally
                {
                    isLoading = false;
                }
            }
        }

        /// <summary>
        /// Возвращает или задает признак того, что в процессе заполнения разрешен только ввод цифр
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsNumber
        {
            get { return this.isNumber; }
            set { this.isNumber = value; }
        }

        /// <summary>
        /// Возвращает или задает признак того, что в процессе заполнения разрешен только ввод вещественных чисел
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsDecimal
        {
            get
            {
                return this.isDecimal;
            }
            set
            {
                this.isDecimal = value;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее, был ли изменен атрибут.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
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
            set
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

            try
            {
                if (this.IsNumber)
                {
                    this.Object[this.AttributeName] = int.Parse(this.Text);
                }
                else if (this.IsDecimal)
                {
                    this.Object[this.AttributeName] = decimal.Parse(this.Text);
                }
                else
                {
                    this.Object[AttributeName] = this.Text;
                }
            }
            catch
            {
                this.Text = null;
            }
            this.WasModified = false;
        }

        /// <summary>
        /// Способ инициализации компонентов.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.TextChanged += new System.EventHandler(this.ManagedControl_ValueChanged);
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

        #region Обработчики событий

        /// <summary>
        /// Обработчик события изменения состояния Checked для управляющего контрола, указанного чека-бокса 
        /// </summary>
        /// <param name="cb_control">Чек-бокс управляющий элементом</param>
        public void SetCheckBoxControl(CheckBox cb_control)
        {
            cb_control.CheckedChanged += new EventHandler(cb_control_CheckedChanged);
            cb_control_CheckedChanged(cb_control, EventArgs.Empty);
        }

        /// <summary>
        /// Обработчик события изменения значения
        /// </summary>
        /// <param name="sender">Объект (контрол), вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void cb_control_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb.Checked)
            {
                this.Enabled = true;
                return;
            }
            this.Enabled = false;
        }

        /// <summary>
        /// Возвращает или задает десятичное значение, введенное в поле ввода
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                try
                {
                    string text = Text.Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator).Replace("p", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                    return (Decimal)Convert.ChangeType(text, typeof(Decimal));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                Text = value.ToString();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!this.IsDecimal)
            {
                return;
            }
            try
            {
                char ch = e.KeyChar;
                e.Handled = (((byte)e.KeyChar > 27) && (!this.GetFilteredChar(ref ch, this.SelectionStart, Text)));
                e.KeyChar = ch;
                base.OnKeyPress(e);
            }
            catch
            {
            }
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!IsDecimal)
                return;

            string res=string.Empty;
			for(int i=0;i<this.Text.Length;i++)
			{
				char ch = this.Text[i];
				if (GetFilteredChar(ref ch, res.Length, res))
					res += ch;
            }
            if (res.Length < this.Text.Length)
            {
                this.Text = res;
            }
        }

        private bool GetFilteredChar(ref char c, int position, string value)
        {
            if (c >= '0' && c <= '9')
            {
                return true;
            }
            if (c == '.' || c == ',')
            {
                if ((position > 0) && !(value.Contains(".") || value.Contains(",")))
                {
                    c = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0];
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IDbBaseControl Members

        bool IDbBaseControl.ReadOnly
        {
            get { return this.ReadOnly; }
            set { this.ReadOnly = value; }
        }
        #endregion
    }
}
