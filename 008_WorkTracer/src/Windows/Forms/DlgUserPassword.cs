/*
 * Shows a modal dialog that asks for a user name and password. The last accepted name and password
 * are kept in static fields, so each new instance starts from them. On load, the user combo box is
 * filled with the non-empty names from Kernel.GetUsers. Choosing a name there copies its stored
 * password into Password. OK saves the entered values to both the properties and the statics,
 * while Cancel clears the properties. Both ShowDialog overloads return Abort without showing
 * anything if the owner's handle is no longer a window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace WorkTracer.Windows.Forms
{
  public class DlgUserPassword : System.Windows.Forms.Form
  {
    /// <summary>
    /// Static, so values accepted in one instance carry over to later ones; starts as the current
    /// Windows account name.
    /// </summary>
    private static string sLastUserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
    private static string sLastPassword = null;

    private delegate System.Windows.Forms.DialogResult ShowDialogHandler(IWin32Window o);
    private DlgUserPassword.ShowDialogHandler mShowDialogHandler;
    private string[] mUserNames, mPasswords;
    private System.Windows.Forms.Label mLblUser;
    private System.Windows.Forms.Label mLblPassword;
    private System.Windows.Forms.TextBox mTxtPassword;
    private Button mButOK;
    private Button mButCancel;
    private PictureBox mPictureBox;
    private System.Windows.Forms.ComboBox mCmbUser;
    private System.ComponentModel.Container components = null;

    public DialogResult ShowDialog(IWin32Window o)
    {
      DialogResult result;
      if (o != null)
      {
        if (!Win32.IsWindow(o.Handle))
          return DialogResult.Abort;
      }
      result = base.ShowDialog(o);
      return result;
    }

    public DialogResult ShowDialog(Control o)
    {
      if (o != null && !Win32.IsWindow(o.Handle))
      {
        return DialogResult.Abort;
      }
      if (mShowDialogHandler == null)
      {
        mShowDialogHandler = new DlgUserPassword.ShowDialogHandler(ShowDialogInternal);
      }
      if (o == null)
      {
        return base.ShowDialog();
      }
      // Invoke runs ShowDialogInternal on the owner's thread and blocks until the dialog closes,
      // so callers on other threads still get the result.
      return (DialogResult)o.Invoke(mShowDialogHandler, new object[]
			{
				o
			});
    }

    private DialogResult ShowDialogInternal(IWin32Window o)
    {
      if (o != null && !Win32.IsWindow(o.Handle))
      {
        return DialogResult.Abort;
      }
      return base.ShowDialog(o);
    }
    /// <summary>
    /// Copied from the statics when the instance is built, before the constructor body runs.
    /// </summary>
    private string mUserName = sLastUserName;
    private string mPassword = sLastPassword;
    public string UserName
    {
      get
      {
        return mUserName;
      }
      set
      {
        mUserName = value;
      }
    }
    public string Password
    {
      get
      {
        return mPassword;
      }
      set
      {
        mPassword = value;
      }
    }

    public DlgUserPassword()
    {
      InitializeComponent();
      mLblUser.Text = Tools.毳(mLblUser.Text);
      mLblPassword.Text = Tools.毳(mLblPassword.Text);
      mButOK.Text = Tools.毳(mButOK.Text);
      mButCancel.Text = Tools.毳(mButCancel.Text);
      Text = Tools.毳(Text);
    }

    private void DlgUserPassword_Load(object o, EventArgs k)
    {
      mPictureBox.Image = Tools.毫(儼.刉.漢(""));
      mCmbUser.Text = UserName;
      if (Password != null)
      {
        mTxtPassword.Text = 儼.刉.漢("");
      }
      else
      {
        mTxtPassword.Text = "";
      }
      // The two arrays are used together: a name's position in mUserNames picks its password in
      // mPasswords.
      Kernel.GetUsers(out mUserNames, out mPasswords);
      if (mUserNames != null)
      {
        for (int i = 0; i < mUserNames.Length; i++)
        {
          // Null or empty names are skipped, so combo indices can differ from array indices, which
          // is why the selection handler looks the name up by value.
          if (mUserNames[i] != null && mUserNames[i].Length > 0)
          {
            mCmbUser.Items.Add(mUserNames[i]);
          }
        }
      }
    }

    protected override void Dispose(bool o)
    {
      if (o && components != null)
      {
        components.Dispose();
      }
      base.Dispose(o);
    }

    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgUserPassword));

      mLblUser = new Label();
      mLblPassword = new Label();
      mTxtPassword = new TextBox();
      mButOK = new Button();
      mButCancel = new Button();
      mCmbUser = new ComboBox();
      mPictureBox = new PictureBox();

      SuspendLayout();
			mLblUser.Location = new Point(0, 86);
			mLblUser.Name = 儼.刉.漢("");
			mLblUser.Size = new Size(94, 20);
			mLblUser.TabIndex = 0;
			mLblUser.Text = 儼.刉.漢("");
			mLblUser.TextAlign = ContentAlignment.MiddleRight;
			mLblPassword.Location = new Point(0, 114);
			mLblPassword.Name = 儼.刉.漢("");
			mLblPassword.Size = new Size(94, 20);
			mLblPassword.TabIndex = 1;
			mLblPassword.Text = 儼.刉.漢("");
			mLblPassword.TextAlign = ContentAlignment.MiddleRight;
			mTxtPassword.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			mTxtPassword.Location = new Point(96, 114);
			mTxtPassword.Name = 儼.刉.漢("");
			mTxtPassword.PasswordChar = '*';
			mTxtPassword.Size = new Size(176, 20);
			mTxtPassword.TabIndex = 3;
			mTxtPassword.Text = 儼.刉.漢("");
			mButOK.Anchor = (AnchorStyles.Bottom);
      mButOK.BackgroundImage = ((Image)(resources.GetObject(儼.刉.漢(""))));
			mButOK.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			mButOK.FlatStyle = FlatStyle.Popup;
			mButOK.Location = new Point(63, 144);
			mButOK.Name = 儼.刉.漢("");
			mButOK.SecondColor = System.Drawing.Color.DarkGray;
			mButOK.Size = new Size(75, 20);
			mButOK.TabIndex = 4;
			mButOK.Text = 儼.刉.漢("");
			mButOK.Click += new EventHandler(mButOK_Click);
			mButCancel.Anchor = (AnchorStyles.Bottom);
      mButCancel.BackgroundImage = ((Image)(resources.GetObject(儼.刉.漢(""))));
			mButCancel.DialogResult = DialogResult.Cancel;
			mButCancel.FirstColor = System.Drawing.Color.FromArgb(144, 160, 192);
			mButCancel.FlatStyle = FlatStyle.Popup;
			mButCancel.Location = new Point(143, 144);
			mButCancel.Name = 儼.刉.漢("");
			mButCancel.SecondColor = System.Drawing.Color.DarkGray;
			mButCancel.Size = new Size(75, 20);
			mButCancel.TabIndex = 5;
			mButCancel.Text = 儼.刉.漢("");
			mButCancel.Click += new EventHandler(mButCancel_Click);
			mCmbUser.Location = new Point(96, 86);
			mCmbUser.Name = 儼.刉.漢("");
			mCmbUser.Size = new Size(176, 21);
			mCmbUser.TabIndex = 7;
			mCmbUser.SelectionChangeCommitted += new EventHandler(mCmbUser_SelectionChangeCommitted);
			mPictureBox.BorderStyle = BorderStyle.Fixed3D;
			mPictureBox.Dock = DockStyle.Top;
			mPictureBox.Location = new Point(0, 0);
			mPictureBox.Name = 儼.刉.漢("");
			mPictureBox.Size = new Size(280, 74);
			mPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			mPictureBox.TabIndex = 8;
			mPictureBox.TabStop = false;
			AcceptButton = this.mButOK;
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = this.mButCancel;
			ClientSize = new Size(280, 173);
			Controls.Add(this.mPictureBox);
			Controls.Add(this.mCmbUser);
			Controls.Add(this.mButCancel);
			Controls.Add(this.mButOK);
			Controls.Add(this.mTxtPassword);
			Controls.Add(this.mLblPassword);
			Controls.Add(this.mLblUser);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = ((Icon)(resources.GetObject(儼.刉.漢(""))));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = 儼.刉.漢("");
			StartPosition = FormStartPosition.CenterParent;
			Text = 儼.刉.漢("");
			Load += new EventHandler(DlgUserPassword_Load);
      ResumeLayout(false);
    }

    private void mButOK_Click(object o, EventArgs k)
    {
      UserName = mCmbUser.Text;
      // Compared with the same call used to fill the box on load and on selection, so Password is
      // replaced only when the box holds something else.
      if (mTxtPassword.Text != 儼.刉.漢(""))
      {
        Password = mTxtPassword.Text;
      }
      sLastUserName = UserName;
      sLastPassword = Password;
      DialogResult = DialogResult.OK;
    }

    private void mButCancel_Click(object o, EventArgs k)
    {
      // Only the properties are cleared; the statics keep the last accepted values for the next
      // dialog.
      UserName = null;
      Password = null;
      DialogResult = DialogResult.Cancel;
    }

    private void mCmbUser_SelectionChangeCommitted(object o, EventArgs k)
    {
      if (mPasswords != null && mCmbUser.SelectedIndex >= 0 && mCmbUser.SelectedIndex < mPasswords.Length)
      {
        Password = mPasswords[Array.IndexOf(mUserNames, mCmbUser.SelectedItem)];
        mTxtPassword.Text = 儼.刉.漢("");
      }
      else
      {
        mTxtPassword.Text = "";
      }
    }
  }
}
