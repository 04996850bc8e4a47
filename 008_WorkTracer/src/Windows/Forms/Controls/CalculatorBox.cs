/*
 * Provides a numeric input control made of a borderless text box, a thin gray divider and a
 * picture-box drop-down button that opens a NumericCalculator popup placed just under the control.
 * Keystrokes in the text box are checked against double.Parse before they are accepted, and typing
 * an arithmetic operator opens the popup with that operator as its first key. Values move both
 * ways: the popup's ValueChanged rewrites textBox1, and keys pressed inside the popup edit
 * textBox1 and send the result back through set_Value. SubEditClass subclasses a native window
 * handle and, while its flag is set, lets a subscriber consume messages before default processing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;



namespace WorkTracer.Windows.Forms.Controls
{

  // 内部クラス：パスワードボックス表示中の管理用
  class SubEditClass : NativeWindow
  {
    /// <summary>
    /// Handler signature; a nonzero return tells WndProc the message was consumed and must not
    /// reach default processing.
    /// </summary>
    public delegate int SubEditClassWndProcEventHandler(ref Message m);
    bool _PasswordChar;

    public event SubEditClassWndProcEventHandler SubEditClassWndProc;

    /// <summary>
    /// Subclasses the handle right away, so messages go through WndProc from construction on.
    /// </summary>
    public SubEditClass(IntPtr Handle, bool PasswordChar)
    {
      AssignHandle(Handle);
      _PasswordChar = PasswordChar;
    }

    public bool PasswordChar
    {
      get { return _PasswordChar; }
      set { _PasswordChar = value; }
    }

    /// <summary>
    /// While the flag is set, the event gets the first look; a nonzero result skips base
    /// processing, and zero or no subscriber falls through.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (_PasswordChar)
      {
        if (FireSubEdifClassWndProc(ref m) != 0)
          return;
      }

      base.WndProc(ref m);
    }
    /// <summary>
    /// Lets a handler run default processing itself for a message it then reports as consumed.
    /// </summary>
    public void wndProc(ref Message m)
    {
      base.WndProc(ref m);
    }

    /// <summary> HIWORD を取得する </summary>
    /// <param name="wParam">wParam</param>
    /// <returns>HIWORD</returns>
    public int HIWORD(int wParam)
    {
      // Masking after the shift keeps the result in 0..65535 even for a negative wParam; e.g.
      // 0x00050003 gives 5.
      return (wParam >> 16) & 0xffff;
    }

    /// <summary> LOWORD を取得する </summary>
    /// <param name="lParam">lParam</param>
    /// <returns>LOWORD</returns>
    public int LOWORD(int lParam)
    {
      return lParam & 0xffff;
    }


    /// <summary> LoWord/HiWord から lParam を作成する	</summary>
    /// <param name="loWord">下位ワード</param>
    /// <param name="hiWord">上位ワード</param>
    /// <returns>作成した lParam</returns>
    public int MAKELPARAM(int loWord, int hiWord)
    {
      // Example: loWord 3 and hiWord 5 give 0x00050003; loWord is masked so its sign bits cannot
      // spill into the high word.
      return (hiWord << 16) | (loWord & 0xffff);
    }

    public IntPtr MAKELPARAMPtr(int loWord, int hiWord)
    {
      return new IntPtr((hiWord << 16) | (loWord & 0xffff));
    }
    /// <summary>
    /// Returns 0 when nobody subscribed, which WndProc treats as not handled.
    /// </summary>
    private int FireSubEdifClassWndProc(ref Message m)
    {
      if (SubEditClassWndProc != null)
        return SubEditClassWndProc(ref m);
      else
        return 0;
    }

  }
  /// <summary> ドロップダウンボタン付き数値入力ボックスクラス </summary>
  [ToolboxBitmap(typeof(System.Windows.Forms.Control), "CalculatorBox")]
  public class CalculatorBox : System.Windows.Forms.UserControl
  {
    public delegate void ErrorEvent(object sender, string str);
    public delegate void ValueChangedEvent(object sender, double value);

    private System.Windows.Forms.TextBox textBox1;
    /// <summary>
    /// The popup used by every show path; its Value is written through set_Value, and its events
    /// feed back into textBox1.
    /// </summary>
    private NumericCalculator mControl;
    private ValueChangedEvent ValueChangedHandler;
    private System.ComponentModel.IContainer components;
    private ErrorEvent ErrEvent;
    private System.Windows.Forms.PictureBox panelCalculatorDummy;
    private System.Windows.Forms.Label panel2;
    /// <summary>
    /// The button images for idle, hover and pressed/open, swapped by the mouse handlers and by
    /// popup visibility.
    /// </summary>
    private Image _DropDown = Tools.mayaku(Properties.CCRHMLang.PointDropDown);
    private Image _DropDown2 = Tools.mayaku(Properties.CCRHMLang.PointDropDown2);
    private Image _DropDown3 = Tools.mayaku(Properties.CCRHMLang.PointDropDown3);
    public void add_ValueChanged(ValueChangedEvent value)
    {
      ValueChangedHandler += value;
    }

    public void remove_ValueChanged(ValueChangedEvent value)
    {
      ValueChangedHandler -= value;
    }

    public void add_ErrorOccured(ErrorEvent value)
    {
      ErrEvent += value;
    }

    public void remove_ErrorOccured(ErrorEvent value)
    {
      ErrEvent -= value;
    }

    public CalculatorBox()
    {
      /* このコードの設計に必要です */
      InitializeComponent();

      /* InitializeComponent 状態では子コンポーネントの初期化を行う */
      mControl = new NumericCalculator();
      // The popup is created here rather than in InitializeComponent, so its handlers are wired
      // only after it exists; the resize handler reads mControl.Width.
      mControl.ValueChanged += new NumericCalculator.ValueChangedEvent(Calculator_OnChangedValue);
      mControl.KeyPressed += new KeyPressEventHandler(CalcPopup_KeyPress);
      mControl.Error += new NumericCalculator.ErrorEvent(ConstCalcPopup_OnError);
      mControl.VisibleChanged += new System.EventHandler(ConstCalcPopup_VisibleChanged);

      textBox1.SelectionStart = 1;
      panelCalculatorDummy.Image = _DropDown;
      // UserPaint lets OnPaint draw the sunken border, and ResizeRedraw repaints it fully after
      // each resize.
      this.SetStyle(ControlStyles.UserPaint, true);
      this.SetStyle(ControlStyles.ResizeRedraw, true);
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components is object)
        {
          components.Dispose();
        }
        // mControl is not in components, so it is disposed explicitly.
        mControl.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      textBox1 = new System.Windows.Forms.TextBox();
      panelCalculatorDummy = new System.Windows.Forms.PictureBox();
      panel2 = new System.Windows.Forms.Label();
      {
        SuspendLayout();
        // 
        // textBox1
        // 
        textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        textBox1.Location = new System.Drawing.Point(2, 2);
        textBox1.Multiline = true;
        textBox1.Name = Properties.CCRHMLang.ConstValueTxtbox;
        textBox1.Size = new System.Drawing.Size(81, 16);
        textBox1.TabIndex = 0;
        textBox1.Text = Properties.CCRHMLang.TextDigit;
        textBox1.KeyPress += new KeyPressEventHandler(textBox1_KeyPress);
        textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
        // 
        // panelCalculatorDummy
        // 
        panelCalculatorDummy.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        panelCalculatorDummy.Location = new System.Drawing.Point(83, 2);
        panelCalculatorDummy.Name = Properties.CCRHMLang.SplitPan;
        panelCalculatorDummy.Size = new System.Drawing.Size(20, 16);
        panelCalculatorDummy.SizeMode = PictureBoxSizeMode.CenterImage;
        panelCalculatorDummy.TabIndex = 3;
        panelCalculatorDummy.TabStop = false;
        panelCalculatorDummy.Click += new System.EventHandler(panelCalculatorDummy_Click);
        panelCalculatorDummy.MouseMove += new MouseEventHandler(panelCalculatorDummy_MouseMove);
        panelCalculatorDummy.MouseLeave += new System.EventHandler(panelCalculatorDummy_MouseLeave);
        // 
        // panel2
        // 
        panel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        panel2.BackColor = Color.Gray;
        panel2.Location = new System.Drawing.Point(83, 2);
        panel2.Name = Properties.CCRHMLang.SplitPan;
        panel2.Size = new System.Drawing.Size(1, 16);
        panel2.TabIndex = 5;
        // 
        // CalculatorBox
        // 
        Controls.Add(panel2);
        Controls.Add(panelCalculatorDummy);
        Controls.Add(textBox1);
        Name = Properties.CCRHMLang.ValueTextBox;
        Size = new System.Drawing.Size(104, 20);
        SizeChanged += new System.EventHandler(ConstValueTxtBox_SizeChanged);
        ResumeLayout(false);
      }
    }

    /// <summary>
    /// Pins height to 20 and keeps width at least two pixels below the popup width; e.g. a popup
    /// 150 wide forces width to at least 148.
    /// </summary>
    private void ConstValueTxtBox_SizeChanged(object sender, EventArgs e)
    {
      if (Height != 20)
        Height = 20;
      if (Width < (mControl.Width - 2))
        Width = mControl.Width - 2;
    }

    /// <summary>
    /// Comparing first avoids reassigning the image on every mouse move.
    /// </summary>
    private void panelCalculatorDummy_MouseMove(object sender, MouseEventArgs e)
    {
      if (panelCalculatorDummy.Image != _DropDown2)
        panelCalculatorDummy.Image = _DropDown2;
    }

    private void panelCalculatorDummy_MouseLeave(object sender, System.EventArgs e)
    {
      // Restores the idle image only while the popup is hidden, so the pressed image stays while
      // it is open.
      if (panelCalculatorDummy.Image != _DropDown & mControl.Visible == false)
        panelCalculatorDummy.Image = _DropDown;
    }
    private void panelCalculatorDummy_Click(object sender, System.EventArgs e)
    {
      panelCalculatorDummy.Image = _DropDown3;
      ShowCalcPopup();
    }
    /// <summary>
    /// Seeds the popup with the parsed text, or resets the text to the TextDigit placeholder and
    /// the value to 0 when it does not parse, then positions it and opens it with the typed
    /// operator.
    /// </summary>
    private void ShowCalcPopup(string FirstText)
    {
      if (Check((textBox1.Text)))
        set_Value(double.Parse(textBox1.Text));
      else
      {
        textBox1.Text = Properties.CCRHMLang.TextDigit;
        set_Value(0);
      }
      ShowWindowPos();
      mControl.ShowWithKey(FirstText);
    }
    private void ShowCalcPopup()
    {
      if (Check((textBox1.Text)))
        set_Value(double.Parse(textBox1.Text));
      else
      {
        textBox1.Text = Properties.CCRHMLang.TextDigit;
        set_Value(0);
      }
      ShowWindowPos();
      mControl.Show();
    }
    /// <summary>
    /// Places the popup below the control, right-aligned with it; e.g. screen left 500, width 104,
    /// popup width 200 gives X = 500 - 200 + 104 = 404.
    /// </summary>
    private void ShowWindowPos()
    {
      Win32.RECT DropDown = new Win32.RECT();
      Win32.GetWindowRect(this.Handle, ref DropDown);
      Point WPoint;
      WPoint = new Point(DropDown.Left, DropDown.Top + this.Height);

      if (DropDown.Left + this.Width - (mControl.Width) < 0)
        WPoint.X = 0;
      else
        WPoint.X = DropDown.Left - mControl.Width + this.Width;
      // Keeps the popup inside the working area horizontally; if it would run past the bottom, it
      // flips above the control.
      if (WPoint.X + mControl.Width > SystemInformation.WorkingArea.Right)
      {
        Rectangle r = SystemInformation.WorkingArea;
        WPoint.X = r.Right - mControl.Width;
      }
      else if (WPoint.X < 0)
      {
        WPoint.X = 0;
      }
      if (WPoint.Y + mControl.Height > SystemInformation.WorkingArea.Bottom)
      {
        WPoint.Y = DropDown.Top - mControl.Height;
      }
      if (WPoint.Y < 0)
      {
        WPoint.Y = 0;
      }

      if (WPoint.X < 0)
        WPoint.X = 0;

      mControl.Location = WPoint;
    }


    /// <summary>
    /// Each key is checked by building the text that would result and rejecting the key if that
    /// text does not parse.
    /// </summary>
    private void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      string Expression;
      TextBox T = (TextBox)sender;

      // Backspace (8) always passes through unchecked.
      if (e.KeyChar == 8)
        return;

      if (T.Text == "")
      {
        T.Text = Properties.CCRHMLang.TextDigit;
        e.Handled = true;
        T.SelectionStart = 1;
      }
      // An operator typed over the bare placeholder replaces the whole text with that operator.
      if (T.Text == Properties.CCRHMLang.TextDigit)
      {
        if (Properties.CCRHMLang.CalcSymbol.IndexOf(e.KeyChar.ToString()) >= 0)
        {
          T.Text = e.KeyChar.ToString();
          e.Handled = true;
          T.SelectionStart = 1;
        }
      }
      Expression = T.Text;
      // Simulates the edit: the selection is removed, then the key is inserted at the caret.
      if (T.SelectionLength > 0)
        Expression = T.Text.Remove(T.SelectionStart, T.SelectionLength);
      Expression = Expression.Insert(T.SelectionStart, e.KeyChar.ToString());

      // A lone minus is tested as minus plus placeholder so starting a negative number is not
      // rejected.
      if (Expression == "-")
        Expression = "-".ToString() + Properties.CCRHMLang.TextDigit;
      // A lone decimal separator becomes placeholder plus separator, with the caret placed after
      // it.
      if (Expression == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
      {
        Expression = Properties.CCRHMLang.TextDigit + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        T.Text = Expression;
        e.Handled = true;
        T.SelectionStart = 2;
      }
      if (!Check(Expression))	      // Check
      {
        e.Handled = true;
      }
      // Operator keys open the popup, except when the would-be text is the negative-sign start, so
      // a leading minus types a sign instead.
      if (Expression != "-".ToString() + Properties.CCRHMLang.TextDigit)
      {
        switch (e.KeyChar)
        {
          case '+':
          case '-':
          case '*':
          case '/':
            {
              ShowCalcPopup(e.KeyChar.ToString());
              break;
            }
        }
      }
    }

    /// <summary>
    /// Parses with the current culture; any exception, including for empty text, means invalid.
    /// </summary>
    private bool Check(string str)
    {
      try
      {
        double.Parse(str);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    /// <summary>
    /// Empty text is left alone; invalid text is replaced by the placeholder and selected so the
    /// next key overwrites it; the value change is then raised.
    /// </summary>
    private void textBox1_TextChanged(object sender, System.EventArgs e)
    {
      TextBox t = (TextBox)sender;
      string Expression;

      Expression = t.Text;

      if (Expression == "")
        return;

      if (Expression == "-")
        Expression = "-".ToString() + Properties.CCRHMLang.TextDigit;

      if (!Check(Expression))
      {
        t.Text = Properties.CCRHMLang.TextDigit;
        t.SelectionStart = 0;
        t.SelectionLength = 1;
      }
      OnValueChanged(this, get_Value());
    }
    /// <summary>
    /// The Value argument is ignored; subscribers receive a freshly read get_Value.
    /// </summary>
    public virtual void OnValueChanged(object sender, double Value)
    {
      if (ValueChangedHandler != null)
        ValueChangedHandler(this, get_Value());
    }
    /// <summary>
    /// Acts only when the text really differs, and moves the caret to the end.
    /// </summary>
    private void Calculator_OnChangedValue(object sender, double value)
    {
      if (textBox1.Text != value.ToString())
      {
        textBox1.Text = value.ToString();
        textBox1.SelectionLength = 0;
        textBox1.SelectionStart = textBox1.Text.Length;
        if (ValueChangedHandler != null)
          ValueChangedHandler(this, get_Value());
      }
    }
    /// <summary>
    /// Keys typed inside the popup edit textBox1: a second separator is ignored, a non-separator
    /// key replaces the placeholder, backspace drops the last character, and anything else is
    /// appended; the result is pushed back or reset to 0.
    /// </summary>
    private void CalcPopup_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
      if (e.KeyChar == Convert.ToChar(separator) && textBox1.Text.IndexOf(separator) >= 0)
        return;

      if (textBox1.Text == Properties.CCRHMLang.TextDigit && e.KeyChar != Convert.ToChar(separator))
        textBox1.Text = e.KeyChar.ToString();
      else if (e.KeyChar == 8)
      {
        if (textBox1.Text.Length > 0)
          textBox1.Text = textBox1.Text.Substring(0, textBox1.Text.Length - 1);
      }
      else
        textBox1.Text = textBox1.Text + e.KeyChar.ToString();

      if (Check(textBox1.Text))
        set_Value(double.Parse(textBox1.Text));
      else
      {
        textBox1.Text = Properties.CCRHMLang.TextDigit;
        set_Value(0);
      }
    }
    /// <summary>
    /// Shows the popup's error text in the box and forwards it to ErrorOccured subscribers.
    /// </summary>
    private void ConstCalcPopup_OnError(object sender, string str)
    {
      textBox1.Text = str;
      if (ErrEvent != null)
        ErrEvent(this, str);
    }
    /// <summary>
    /// Resets the button image once the popup closes.
    /// </summary>
    private void ConstCalcPopup_VisibleChanged(object sender, System.EventArgs e)
    {
      if (mControl.Visible == false)
        panelCalculatorDummy.Image = _DropDown;
    }
    public override string Text
    {
      get
      {
        return textBox1.Text;
      }

      set
      {
        textBox1.Text = value;
      }
    }

    /// <summary>
    /// Returns 0 for any text that does not parse.
    /// </summary>
    public double get_Value()
    {
      double val = 0;

      if (Check(textBox1.Text))
        val = double.Parse(textBox1.Text);
      else
        val = 0;
      return val;
    }

    /// <summary>
    /// Writes the popup's value, not textBox1 directly.
    /// </summary>
    public void set_Value(double value)
    {
      mControl.Value = value;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      drawOutline(e.Graphics);
    }

    /// <summary>
    /// Skips drawing when hidden or when either side is 3 pixels or less; otherwise draws a sunken
    /// 3D border over the whole control.
    /// </summary>
    private void drawOutline(Graphics g)
    {
      if (Visible == false)
        return;
      var l = 0;
      var t = 0;
      var w = Width;
      var h = Height;

      if (Width <= 3 | Height <= 3)
        return;

      var outlineRect = new RectangleF(l, t, w, h);
      Border3DOutline(g, outlineRect);
    }

    private void Border3DOutline(Graphics g, RectangleF r)
    {
      var rect = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
      ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
    }

    /// <summary>
    /// Message 0x14 is dropped here; every other message goes to base processing.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      int return_value = m.Msg;
      if (return_value == 0x14)
        return;

      base.WndProc(ref m);
    }
  }
}
