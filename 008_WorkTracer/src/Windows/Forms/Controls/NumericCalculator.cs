/*
 * A borderless popup form works as a small calculator for a numeric value owned by its host.
 * Digits, the decimal separator and backspace usually go out through KeyPressed, so the host edits
 * the text and writes the result back into Value. Operators fold Value into storedValue through
 * Calculate, and equals applies the pending operator and hides the form. Escape restores the value
 * captured when the form first loaded. Focus is kept on an almost invisible button, so that every
 * key reaches Calculator_KeyDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Globalization;
using WorkTracer.Drawing;



namespace WorkTracer.Windows.Forms.Controls
{
	internal class NumericCalculator : Form
	{
        #region VARIABLES
		private System.Windows.Forms.Button equalsButton;
		private System.Windows.Forms.Button backspaceButton;
		private System.Windows.Forms.Button clearButton;
		private Button threeButton;
		private Button oneButton;
		private Button subtractButton;
		private Button eightButton;
		private Button nineButton;
		private Button divideButton;
		private Button sevenButton;
		private Button fiveButton;
		private Button sixButton;
		private Button multiplyButton;
		private Button fourButton;
		private Button decimalButton;
		private Button negateButton;
		private Button addButton;
		private Button zeroButton;
		private Button twoButton;
		private System.Windows.Forms.Button hiddenButton;

		private Container components;
		private ValueChangedEvent valueChanged;
		private KeyPressEventHandler keyPressed;
		private ErrorEvent error;
		/// <summary>
		/// storedValue is the left operand of the pending operation, and originalValue is the
		/// snapshot that Escape restores.
		/// </summary>
		private double storedValue = 0, originalValue = 0;
		private double currentValue;
		/// <summary>
		/// An empty string means no operator is pending, and Calculate then leaves Value unchanged.
		/// </summary>
		private string pendingOperator = "";
		/// <summary>
		/// While true, the next digit replaces Value instead of being passed to the host, and a
		/// repeated operator only swaps pendingOperator.
		/// </summary>
		private bool newEntry = false;
        #endregion

        public event ValueChangedEvent ValueChanged
		{
            // Synchronized makes each accessor lock on the form instance while it changes the
            // delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
			{
				valueChanged += value;
			}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
			{
				 valueChanged -= value;
			}
		}

        public event KeyPressEventHandler KeyPressed
		{
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
			{
				keyPressed += value;
			}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
			{
				 keyPressed -= value;
			}
		}

        public event ErrorEvent Error
		{
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
			{
				error += value;
			}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
			{
				 error -= value;
			}

		}

		public NumericCalculator()
		{
            // The designer sets "." on the decimal button, and the culture's separator then
            // replaces it, so the label matches the character that ProcessChar compares against.
            this.InitializeComponent();
            //Reads the decimal separator
			decimalButton.Text = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NumericCalculator));
            this.eightButton = new Button();
            this.nineButton = new Button();
            this.divideButton = new Button();
            this.sevenButton = new Button();
            this.fiveButton = new Button();
            this.sixButton = new Button();
            this.multiplyButton = new Button();
            this.fourButton = new Button();
            this.decimalButton = new Button();
            this.negateButton = new Button();
            this.addButton = new Button();
            this.zeroButton = new Button();
            this.twoButton = new Button();
            this.threeButton = new Button();
            this.subtractButton = new Button();
            this.oneButton = new Button();
            this.backspaceButton = new System.Windows.Forms.Button();
            this.equalsButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.hiddenButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // eightButton
            // 
            this.eightButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.eightButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.eightButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.eightButton.ForeColor = System.Drawing.Color.Blue;
            this.eightButton.Location = new System.Drawing.Point(31, 8);
            this.eightButton.Name = "沓";
            this.eightButton.SecondColor = System.Drawing.Color.DarkGray;
            this.eightButton.Size = new System.Drawing.Size(20, 20);
            this.eightButton.TabIndex = 7;
            this.eightButton.TabStop = false;
            this.eightButton.Text = "8";
            this.eightButton.Click += new System.EventHandler(this.EightButton_Click);
            this.eightButton.Enter += new System.EventHandler(this.Button_Enter);
            this.eightButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // nineButton
            // 
            this.nineButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.nineButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.nineButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.nineButton.ForeColor = System.Drawing.Color.Blue;
            this.nineButton.Location = new System.Drawing.Point(53, 8);
            this.nineButton.Name = "沔";
            this.nineButton.SecondColor = System.Drawing.Color.DarkGray;
            this.nineButton.Size = new System.Drawing.Size(20, 20);
            this.nineButton.TabIndex = 6;
            this.nineButton.TabStop = false;
            this.nineButton.Text = "9";
            this.nineButton.Click += new System.EventHandler(this.NineButton_Click);
            this.nineButton.Enter += new System.EventHandler(this.Button_Enter);
            this.nineButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // divideButton
            // 
            this.divideButton.BackColor = System.Drawing.Color.DarkGray;
            this.divideButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.divideButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.divideButton.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.divideButton.Location = new System.Drawing.Point(75, 8);
            this.divideButton.Name = "沕";
            this.divideButton.SecondColor = System.Drawing.Color.DarkGray;
            this.divideButton.Size = new System.Drawing.Size(20, 20);
            this.divideButton.TabIndex = 5;
            this.divideButton.TabStop = false;
            this.divideButton.Text = "/";
            this.divideButton.Click += new System.EventHandler(this.DivideButton_Click);
            this.divideButton.Enter += new System.EventHandler(this.Button_Enter);
            this.divideButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // sevenButton
            // 
            this.sevenButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.sevenButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.sevenButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.sevenButton.ForeColor = System.Drawing.Color.Blue;
            this.sevenButton.Location = new System.Drawing.Point(9, 8);
            this.sevenButton.Name = "沖";
            this.sevenButton.SecondColor = System.Drawing.Color.DarkGray;
            this.sevenButton.Size = new System.Drawing.Size(20, 20);
            this.sevenButton.TabIndex = 4;
            this.sevenButton.TabStop = false;
            this.sevenButton.Text = "7";
            this.sevenButton.Click += new System.EventHandler(this.SevenButton_Click);
            this.sevenButton.Enter += new System.EventHandler(this.Button_Enter);
            this.sevenButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // fiveButton
            // 
            this.fiveButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.fiveButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.fiveButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.fiveButton.ForeColor = System.Drawing.Color.Blue;
            this.fiveButton.Location = new System.Drawing.Point(31, 30);
            this.fiveButton.Name = "沗";
            this.fiveButton.SecondColor = System.Drawing.Color.DarkGray;
            this.fiveButton.Size = new System.Drawing.Size(20, 20);
            this.fiveButton.TabIndex = 11;
            this.fiveButton.TabStop = false;
            this.fiveButton.Text = "5";
            this.fiveButton.Click += new System.EventHandler(this.FiveButton_Click);
            this.fiveButton.Enter += new System.EventHandler(this.Button_Enter);
            this.fiveButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // sixButton
            // 
            this.sixButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.sixButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.sixButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.sixButton.ForeColor = System.Drawing.Color.Blue;
            this.sixButton.Location = new System.Drawing.Point(53, 30);
            this.sixButton.Name = "沘";
            this.sixButton.SecondColor = System.Drawing.Color.DarkGray;
            this.sixButton.Size = new System.Drawing.Size(20, 20);
            this.sixButton.TabIndex = 10;
            this.sixButton.TabStop = false;
            this.sixButton.Text = "6";
            this.sixButton.Click += new System.EventHandler(this.SixButton_Click);
            this.sixButton.Enter += new System.EventHandler(this.Button_Enter);
            this.sixButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // multiplyButton
            // 
            this.multiplyButton.BackColor = System.Drawing.Color.DarkGray;
            this.multiplyButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.multiplyButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.multiplyButton.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.multiplyButton.Location = new System.Drawing.Point(75, 30);
            this.multiplyButton.Name = "沙";
            this.multiplyButton.SecondColor = System.Drawing.Color.DarkGray;
            this.multiplyButton.Size = new System.Drawing.Size(20, 20);
            this.multiplyButton.TabIndex = 9;
            this.multiplyButton.TabStop = false;
            this.multiplyButton.Text = "*";
            this.multiplyButton.Click += new System.EventHandler(this.MultiplyButton_Click);
            this.multiplyButton.Enter += new System.EventHandler(this.Button_Enter);
            this.multiplyButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // fourButton
            // 
            this.fourButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.fourButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.fourButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.fourButton.ForeColor = System.Drawing.Color.Blue;
            this.fourButton.Location = new System.Drawing.Point(9, 30);
            this.fourButton.Name = "沚";
            this.fourButton.SecondColor = System.Drawing.Color.DarkGray;
            this.fourButton.Size = new System.Drawing.Size(20, 20);
            this.fourButton.TabIndex = 8;
            this.fourButton.TabStop = false;
            this.fourButton.Text = "4";
            this.fourButton.Click += new System.EventHandler(this.FourButton_Click);
            this.fourButton.Enter += new System.EventHandler(this.Button_Enter);
            this.fourButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // decimalButton
            // 
            this.decimalButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.decimalButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.decimalButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.decimalButton.ForeColor = System.Drawing.Color.Blue;
            this.decimalButton.Location = new System.Drawing.Point(31, 74);
            this.decimalButton.Name = "沛";
            this.decimalButton.SecondColor = System.Drawing.Color.DarkGray;
            this.decimalButton.Size = new System.Drawing.Size(20, 20);
            this.decimalButton.TabIndex = 19;
            this.decimalButton.TabStop = false;
            this.decimalButton.Text = ".";
            this.decimalButton.Click += new System.EventHandler(this.DecimalButton_Click);
            this.decimalButton.Enter += new System.EventHandler(this.Button_Enter);
            this.decimalButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // negateButton
            // 
            this.negateButton.BackColor = System.Drawing.Color.DarkGray;
            this.negateButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.negateButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.negateButton.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.negateButton.Location = new System.Drawing.Point(53, 74);
            this.negateButton.Name = "沜";
            this.negateButton.SecondColor = System.Drawing.Color.DarkGray;
            this.negateButton.Size = new System.Drawing.Size(20, 20);
            this.negateButton.TabIndex = 18;
            this.negateButton.TabStop = false;
            this.negateButton.Text = "±";
            this.negateButton.Click += new System.EventHandler(this.NegateButton_Click);
            this.negateButton.Enter += new System.EventHandler(this.Button_Enter);
            this.negateButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // addButton
            // 
            this.addButton.BackColor = System.Drawing.Color.DarkGray;
            this.addButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addButton.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.addButton.Location = new System.Drawing.Point(75, 74);
            this.addButton.Name = "沝";
            this.addButton.SecondColor = System.Drawing.Color.DarkGray;
            this.addButton.Size = new System.Drawing.Size(20, 20);
            this.addButton.TabIndex = 17;
            this.addButton.TabStop = false;
            this.addButton.Text = "+";
            this.addButton.Click += new System.EventHandler(this.AddButton_Click);
            this.addButton.Enter += new System.EventHandler(this.Button_Enter);
            this.addButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // zeroButton
            // 
            this.zeroButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.zeroButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.zeroButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.zeroButton.ForeColor = System.Drawing.Color.Blue;
            this.zeroButton.Location = new System.Drawing.Point(9, 74);
            this.zeroButton.Name = "沞";
            this.zeroButton.SecondColor = System.Drawing.Color.DarkGray;
            this.zeroButton.Size = new System.Drawing.Size(20, 20);
            this.zeroButton.TabIndex = 16;
            this.zeroButton.TabStop = false;
            this.zeroButton.Text = "0";
            this.zeroButton.Click += new System.EventHandler(this.ZeroButton_Click);
            this.zeroButton.Enter += new System.EventHandler(this.Button_Enter);
            this.zeroButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // twoButton
            // 
            this.twoButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.twoButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.twoButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.twoButton.ForeColor = System.Drawing.Color.Blue;
            this.twoButton.Location = new System.Drawing.Point(31, 52);
            this.twoButton.Name = "沟";
            this.twoButton.SecondColor = System.Drawing.Color.DarkGray;
            this.twoButton.Size = new System.Drawing.Size(20, 20);
            this.twoButton.TabIndex = 15;
            this.twoButton.TabStop = false;
            this.twoButton.Text = "2";
            this.twoButton.Click += new System.EventHandler(this.TwoButton_Click);
            this.twoButton.Enter += new System.EventHandler(this.Button_Enter);
            this.twoButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // threeButton
            // 
            this.threeButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.threeButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.threeButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.threeButton.ForeColor = System.Drawing.Color.Blue;
            this.threeButton.Location = new System.Drawing.Point(53, 52);
            this.threeButton.Name = "沐";
            this.threeButton.SecondColor = System.Drawing.Color.DarkGray;
            this.threeButton.Size = new System.Drawing.Size(20, 20);
            this.threeButton.TabIndex = 14;
            this.threeButton.TabStop = false;
            this.threeButton.Text = "3";
            this.threeButton.Click += new System.EventHandler(this.ThreeButton_Click);
            this.threeButton.Enter += new System.EventHandler(this.Button_Enter);
            this.threeButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // subtractButton
            // 
            this.subtractButton.BackColor = System.Drawing.Color.DarkGray;
            this.subtractButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.subtractButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.subtractButton.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.subtractButton.Location = new System.Drawing.Point(75, 52);
            this.subtractButton.Name = "沒";
            this.subtractButton.SecondColor = System.Drawing.Color.DarkGray;
            this.subtractButton.Size = new System.Drawing.Size(20, 20);
            this.subtractButton.TabIndex = 13;
            this.subtractButton.TabStop = false;
            this.subtractButton.Text = "-";
            this.subtractButton.Click += new System.EventHandler(this.SubtractButton_Click);
            this.subtractButton.Enter += new System.EventHandler(this.Button_Enter);
            this.subtractButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // oneButton
            // 
            this.oneButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this.oneButton.FirstColor = System.Drawing.Color.FromArgb(((int)(((byte)(144)))), ((int)(((byte)(160)))), ((int)(((byte)(192)))));
            this.oneButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.oneButton.ForeColor = System.Drawing.Color.Blue;
            this.oneButton.Location = new System.Drawing.Point(9, 52);
            this.oneButton.Name = "沑";
            this.oneButton.SecondColor = System.Drawing.Color.DarkGray;
            this.oneButton.Size = new System.Drawing.Size(20, 20);
            this.oneButton.TabIndex = 12;
            this.oneButton.TabStop = false;
            this.oneButton.Text = "1";
            this.oneButton.Click += new System.EventHandler(this.OneButton_Click);
            this.oneButton.Enter += new System.EventHandler(this.Button_Enter);
            this.oneButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // backspaceButton
            // 
            this.backspaceButton.BackColor = System.Drawing.Color.OliveDrab;
            this.backspaceButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("沎.BackgroundImage")));
            this.backspaceButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.backspaceButton.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.backspaceButton.Location = new System.Drawing.Point(31, 96);
            this.backspaceButton.Name = "沎";
            this.backspaceButton.Size = new System.Drawing.Size(20, 20);
            this.backspaceButton.TabIndex = 22;
            this.backspaceButton.TabStop = false;
            this.backspaceButton.Text = "←";
            this.backspaceButton.Click += new System.EventHandler(this.BackspaceButton_Click);
            this.backspaceButton.Enter += new System.EventHandler(this.Button_Enter);
            this.backspaceButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // equalsButton
            // 
            this.equalsButton.BackColor = System.Drawing.Color.DarkGray;
            this.equalsButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("沍.BackgroundImage")));
            this.equalsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.equalsButton.Location = new System.Drawing.Point(53, 96);
            this.equalsButton.Name = "沍";
            this.equalsButton.Size = new System.Drawing.Size(42, 20);
            this.equalsButton.TabIndex = 21;
            this.equalsButton.TabStop = false;
            this.equalsButton.Text = "=";
            this.equalsButton.Click += new System.EventHandler(this.EqualsButton_Click);
            this.equalsButton.Enter += new System.EventHandler(this.Button_Enter);
            this.equalsButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // clearButton
            // 
            this.clearButton.BackColor = System.Drawing.Color.OliveDrab;
            this.clearButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("沏.BackgroundImage")));
            this.clearButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.clearButton.Location = new System.Drawing.Point(9, 96);
            this.clearButton.Name = "沏";
            this.clearButton.Size = new System.Drawing.Size(20, 20);
            this.clearButton.TabIndex = 20;
            this.clearButton.TabStop = false;
            this.clearButton.Text = "C";
            this.clearButton.Click += new System.EventHandler(this.ClearButton_Click);
            this.clearButton.Enter += new System.EventHandler(this.Button_Enter);
            this.clearButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // hiddenButton
            // 
            this.hiddenButton.BackColor = System.Drawing.Color.OliveDrab;
            this.hiddenButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("沧.BackgroundImage")));
            this.hiddenButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.hiddenButton.Location = new System.Drawing.Point(-3, -3);
            this.hiddenButton.Name = "沧";
            this.hiddenButton.Size = new System.Drawing.Size(3, 3);
            this.hiddenButton.TabIndex = 20;
            this.hiddenButton.TabStop = false;
            this.hiddenButton.Text = "-";
            this.hiddenButton.Click += new System.EventHandler(this.EqualsButton_Click);
            this.hiddenButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            // 
            // NumericCalculator
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(104, 125);
            this.Controls.Add(this.backspaceButton);
            this.Controls.Add(this.equalsButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.decimalButton);
            this.Controls.Add(this.negateButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.zeroButton);
            this.Controls.Add(this.twoButton);
            this.Controls.Add(this.threeButton);
            this.Controls.Add(this.subtractButton);
            this.Controls.Add(this.oneButton);
            this.Controls.Add(this.fiveButton);
            this.Controls.Add(this.sixButton);
            this.Controls.Add(this.multiplyButton);
            this.Controls.Add(this.fourButton);
            this.Controls.Add(this.eightButton);
            this.Controls.Add(this.nineButton);
            this.Controls.Add(this.divideButton);
            this.Controls.Add(this.sevenButton);
            this.Controls.Add(this.hiddenButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "泿";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "[Numeric]";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            this.Load += new System.EventHandler(this.Calculator_Load);
            this.Leave += new System.EventHandler(this.HideCalculator);
            this.Deactivate += new System.EventHandler(this.HideCalculator);
            this.ResumeLayout(false);

        }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            // Width and height are pinned to the designed 104 by 125, so any resize snaps back to
            // the button grid.
            if(this.Height!=125)
            {
                this.Height=125;
            }
            if(this.Width!=104)
            {
                this.Width=104;
            }
            base.OnResize (e);
        }

        private void HideCalculator(object sender, EventArgs e)
		{
			// Only newEntry and storedValue are reset here, so a pending operator survives being
			// hidden by Leave or Deactivate.
			newEntry = false;
			storedValue = 0.0;
			Hide();
		}
        #region ACTIONS
        private void Calculator_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape throws away the calculation and restores the value captured in
			// Calculator_Load.
			if(e.KeyData == Keys.Escape)
			{
				newEntry = false;
				storedValue = 0.0;
				Value=originalValue;
                Hide();
			}
			switch(e.KeyData)
			{
				case Keys.D0:
				case Keys.NumPad0:
                    ProcessChar('0');
                    break;

                case Keys.D1:
				case Keys.NumPad1:
                    ProcessChar('1');
                    break;

				case Keys.D2:
				case Keys.NumPad2:
                    ProcessChar('2');
                    break;

				case Keys.D3:
				case Keys.NumPad3:
                    ProcessChar('3');
                    break;

				case Keys.D4:
				case Keys.NumPad4:
                    ProcessChar('4');
                    break;

				case Keys.D5:
				case Keys.NumPad5:
                    ProcessChar('5');
                    break;

				case Keys.D6:
				case Keys.NumPad6:
                    ProcessChar('6');
                    break;

				case Keys.D7:
				case Keys.NumPad7:
                    ProcessChar('7');
                    break;

				case Keys.D8:
				case Keys.NumPad8:
                    ProcessChar('8');
                    break;

				case Keys.D9:
				case Keys.NumPad9:
					ProcessChar('9');
                    break;
          
				case Keys.Decimal:
					ProcessChar(Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                    break;

				case Keys.Enter:
                    EqualsButton_Click(this,new EventArgs());
                    break;

				case Keys.Back:
					// Character 8 is backspace, which the host receives as a key press.
					ProcessChar(Convert.ToChar(8));
                    break;

				case Keys.Add:
					SetOperator("+");
                    break;

				case Keys.Divide:
					SetOperator("/");
                    break;

				case Keys.Multiply:
					SetOperator("*");
                    break;

				case Keys.Subtract:
					SetOperator("-");
					break;
			}
		}

		private void SevenButton_Click(object sender, EventArgs e)
		{
			ProcessChar('7');
		}

		private void EightButton_Click(object sender, EventArgs e)
		{
			ProcessChar('8');
		}

		private void NineButton_Click(object sender, EventArgs e)
		{
			ProcessChar('9');
		}

		/// <summary>
		/// At the start of a new entry, a digit becomes Value directly, and the separator resets
		/// Value to 0 before being forwarded. Any other character is dropped. Otherwise each
		/// character is forwarded to the host through keyPressed.
		/// </summary>
		private void ProcessChar(char c)
		{
            
			if(newEntry)
			{
                //Verificar que el punto decimal esta bien
				if(c==Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
				{
					Value=0.0;
					keyPressed(this,new KeyPressEventArgs(c));
					newEntry=false;
				}
				else if(char.IsDigit(c))
				{
					Value=double.Parse(c.ToString());
					newEntry=false;
				}
			}
			else
			{
				if(keyPressed!=null)
				{
					keyPressed(this,new KeyPressEventArgs(c));
				}
			}		
		}

		private void DivideButton_Click(object sender, EventArgs e)
		{
			SetOperator("/");
		}

		private void SetOperator(string op)
		{
			// Pressing a second operator before any digit only replaces the operator. For example,
			// "+" then "*" multiplies instead of adding twice.
			if (newEntry) { pendingOperator = op; return; }
			Calculate();
			pendingOperator = op;
		}

		/// <summary>
		/// The pending operator is applied as storedValue op Value, and the result becomes the new
		/// storedValue. For example, stored 6, Value 3 and "/" give Value 2 and storedValue 2, and
		/// newEntry is set to true.
		/// </summary>
		private void Calculate()
		{
			if (pendingOperator != "")
				switch (pendingOperator)
				{
					case "/":
						// On division by zero, Value keeps the divisor and the Error event is
						// raised instead.
						if (Value != 0)
							Value = storedValue / Value;
						else if (error != null)
                            error(this,"Attempted to divide by zero;Division by zero");
						break;
					case "*":
						Value = storedValue * Value;
						break;
					case "-":
						Value = storedValue - Value;
						break;
					case "+":
						Value = storedValue + Value;
						break;
				}
			newEntry = true;
			storedValue = Value;
		}

		private void FourButton_Click(object sender, EventArgs e)
		{
			ProcessChar('4');
		}

		private void FiveButton_Click(object sender, EventArgs e)
		{
			ProcessChar('5');
		}

		private void SixButton_Click(object sender, EventArgs e)
		{
			ProcessChar('6');
		}

		private void MultiplyButton_Click(object sender, EventArgs e)
		{
			SetOperator("*");
		}

		private void OneButton_Click(object sender, EventArgs e)
		{
			ProcessChar('1');
		}

		private void TwoButton_Click(object sender, EventArgs e)
		{
			ProcessChar('2');
		}

		private void ThreeButton_Click(object sender, EventArgs e)
		{
			ProcessChar('3');
		}

		private void SubtractButton_Click(object sender, EventArgs e)
		{
			SetOperator("-");
		}

		private void ZeroButton_Click(object sender, EventArgs e)
		{
			ProcessChar('0');
		}

		private void DecimalButton_Click(object sender, EventArgs e)
		{
			ProcessChar(Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
		}

		private void NegateButton_Click(object sender, EventArgs e)
		{
			Value=-Value;
		}

		private void AddButton_Click(object sender, EventArgs e)
		{
			SetOperator("+");
		}

		private void ClearButton_Click(object sender, EventArgs e)
		{
			// The pending operator is cleared and Value is zeroed, and newEntry makes the next
			// digit start a fresh number.
			pendingOperator = "";
			Value = 0.0;
			newEntry = true;
		}
        
		public void ShowWithKey(string key)
		{
            // The length check matters because IndexOf returns 0 for an empty string. For example,
            // with Value 5, "+" stores 5 and waits for the next operand, so typing 3 and pressing
            // Enter gives 8.
            if("+-*/".IndexOf(key)>=0 && key.Length==1)
            {
                newEntry=true;
                storedValue=Value;
                pendingOperator=key;
            }
            Show();
	    }

		private void BackspaceButton_Click(object sender, EventArgs e)
		{
			if(keyPressed!=null)
			{
				keyPressed(this,new KeyPressEventArgs(Convert.ToChar(8)));
			}
		}

		private void EqualsButton_Click(object sender, EventArgs e)
		{
			// With no pending operator, Calculate leaves Value as it is. The reset afterwards
			// means the next showing starts without an operand.
			Calculate();
			pendingOperator = "";
			newEntry = false;
			storedValue = 0.0;
			this.Hide();
		}

		private void Calculator_Load(object sender, EventArgs e)
		{
			// Load fires only before the form is first shown, so originalValue is captured once,
			// not on every show.
			originalValue=Value;
		}

		public double Value
		{
            get
			{
				return this.currentValue;
			}
            set
			{
				// ValueChanged is raised only on a real change. It is raised before the field is
				// assigned, so handlers that read Value still see the old number.
				if(currentValue!=value && valueChanged!=null)
					valueChanged(this,value);
				this.currentValue=value;
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			
			// The base paint runs first, and then the XP-style frame is drawn over the whole form
			// rectangle.
			Primitives.DrawRectXPBest(e.Graphics,new Rectangle(0,0,this.Width,this.Height));
		}

		private void DrawBorder(System.Drawing.Graphics g, System.Drawing.RectangleF bounds)
		{
			// The rectangle is inset by one pixel on each side. Several offset outlines then layer
			// a thick control-colored band, light and dark translucent edges, and a darker
			// right-hand line.
			System.Drawing.Rectangle r=new System.Drawing.Rectangle((int)bounds.X+1,(int)bounds.Y+1,
				(int)bounds.Width-2,(int)bounds.Height-2);
			using(System.Drawing.Pen t= new System.Drawing.Pen(Tools.ColorModif(SystemColors.ControlDark,-10)))
			using(System.Drawing.Pen t1= new System.Drawing.Pen(Tools.ColorModif(SystemColors.ControlDarkDark,20)))
			using(System.Drawing.Pen t2= new System.Drawing.Pen(SystemColors.Control,3f))
			using(System.Drawing.Pen t3= new System.Drawing.Pen(Color.FromArgb(100,SystemColors.ControlDark)))
			using(System.Drawing.Pen t4= new System.Drawing.Pen(Color.FromArgb(100,SystemColors.ControlLightLight)))
			{
				g.DrawRectangle(t2,r.X,r.Y,r.Width,r.Height);
				g.DrawRectangle(t4,r.X-1,r.Y-1,r.Width,r.Height);
				g.DrawRectangle(t3,r.X+1,r.Y+1,r.Width,r.Height);
				g.DrawRectangle(t4,r.X+1,r.Y+1,r.Width-2,r.Height-2);
				g.DrawRectangle(t,r);
				g.DrawLine(t1,r.Right,r.Top,r.Right,r.Bottom);
			}
		}

		private void Button_Enter(object sender, EventArgs e)
		{
			// Each button hands focus to the 3×3 button at (-3,-3). Its KeyDown is bound to
			// Calculator_KeyDown and its Click is bound to EqualsButton_Click, so keyboard input
			// keeps working wherever the user clicks.
			hiddenButton.Focus();
		}

        #endregion

		public delegate void ValueChangedEvent(object sender, double value);
		public delegate void ErrorEvent(object sender,string message);

	}
	
}
