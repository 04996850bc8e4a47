/*
 * Text box that accepts only digits and, when AllowFractions is true, one decimal separator that
 * is not the first character. Typed keys are filtered in OnKeyPress through AcceptChar. Text that
 * arrives any other way, such as pasting or assignment, is rescanned in OnTextChanged with the
 * same AcceptChar rule. The DoubleValue, IntegerValue and DecimalValue properties parse or format
 * Text directly, so they throw on empty or unparsable text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Torbetra.Windows.Forms
{
    public class NumTextBox : TextBox
    {
        private bool fraction = true;
        private string format = @"#0.##";

        public NumTextBox()
        {
            AllowFractions = AllowFractions;
            Format = Format;
        }

        [DefaultValue(true)]
        public bool AllowFractions
        {
            get { return this.fraction; }
            set
            {
                this.fraction = value;
            }
        }

        [DefaultValue("#0.##")]
        public string Format
        {
            get { return this.format; }
            set
            {
                this.format = value;
            }
        }

        public double DoubleValue
        {
            get { return Double.Parse(this.Text); }
            set { this.Text = value.ToString(); }
        }

        public int IntegerValue
        {
            get { return Int32.Parse(this.Text); }
            set { this.Text = value.ToString(); }
        }

        public decimal DecimalValue
        {
            get
            {
                // Both '.' and the Arabic decimal separator '٫' are turned into the current UI
                // culture's separator before converting. For example, "3.5" becomes "3,5" in a
                // culture that uses a comma.
                string Value = Text.Replace(".", System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator).Replace("٫", System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                return (decimal)Convert.ChangeType(Value, typeof(decimal));
            }
            set { this.Text = value.ToString(); }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                char c = e.KeyChar;
                // Characters whose byte value is 27 or below, such as backspace (8) or Escape
                // (27), are never marked handled, so editing keys keep working. Every other
                // character must pass AcceptChar.
                e.Handled = ((byte)e.KeyChar) > 27 && !AcceptChar(ref c, this.SelectionStart, this.Text);
                // AcceptChar may have replaced the character, so a typed '.' or ',' is inserted as
                // the culture's own separator.
                e.KeyChar = c;
                base.OnKeyPress(e);
            }
            catch { }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Rebuilds the text one accepted character at a time, checking each against what has
            // been kept so far. This means only the first separator survives. With a ','
            // separator, "1.2.3" becomes "1,23".
            string cleanText = string.Empty;
            for (int i = 0; i < this.Text.Length; i++)
            {
                char c = this.Text[i];
                if (AcceptChar(ref c, cleanText.Length, cleanText))
                {
                    cleanText += c;
                }
            }

            // Text is reassigned only when something was dropped. The reassignment raises this
            // handler again, but the second pass drops nothing, so it stops there. A text that
            // only had separators swapped, with no character removed, is left as it was.
            if (cleanText.Length < this.Text.Length)
            {
                this.Text = cleanText;
            }
        }

        /// <summary>
        /// Digits are always accepted. A '.' or ',' is accepted only when fractions are allowed, it
        /// is not at position 0, and the existing text holds no '.', no '٫' and no culture
        /// separator. In that case c is rewritten to the first character of the culture separator.
        /// </summary>
        private bool AcceptChar(ref char c, int position, string value)
        {
            if (c >= '0' && c <= '9')
            {
                return true;
            }
            else if (this.AllowFractions)
            {
                if (c == '.' || c == ',')
                {
                    if (position > 0 && !value.Contains(".") && !value.Contains("٫") && !value.Contains(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator))
                    {
                        c = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0];
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
