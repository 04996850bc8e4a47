/*
 * Owner-draws a single-row tab strip in one of three themes (Flat, Standart, XP) on top of the
 * WinForms tab control, and custom-paints the native scroll-button child window by subclassing it.
 * OnPaint hands the Graphics to DrawTabControl. That method paints the background and the page
 * border, clips to the area left of the scroll buttons, and draws each tab through DrawTab, with
 * the selected tab drawn last. HookUpDown finds the child window whose class name matches a
 * resource string and attaches a SubEditClass, whose WM_PAINT callback paints the buttons through
 * DrawUpDown. A right-click menu switches pages or toggles tab text, and ViewState saves and
 * restores the text flag and the selected index as a delimited string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace WorkTracer.Windows.Forms
{
	/// <summary>
	/// タブコントロールクラス
	/// </summary>
	/// <remarks>
	/// [注意事項]
	/// 本実装では、<see cref="System.Windows.Forms.TabControl"/> の基底となっている
	/// コモンコントロールのウインドウプロセスのサブクラス化を行っています。
	/// </remarks>
	[ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
	public class TabControl : System.Windows.Forms.TabControl, IControlTheme, IViewStateSerialize
	{
		#region 定数

		/// <summary>
		/// タブ領域の高さ補正定数
		/// </summary>
		private const int EDIT_TABREGIONHEIGHT = 5;

		/// <summary>
		/// 描画メッセージ
		/// </summary>
		private const int WM_PAINT = 0x000F;

		#endregion

		#region 定義

		/// <summary>
		/// デザイナからのインスタンス削除処理のための変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// <see cref="System.Windows.Forms.TabControl"/> の基底となっている
		/// コモンコントロールのウインドウプロセスのサブクラス化をするためのクラス
		/// </summary>
		private Controls.SubEditClass wScroller;

		/// <summary>
		/// サブクラス化がされているかを示す変数
		/// </summary>
		private bool wHasSubClass = false;

		/// <summary>
		/// イメージリスト
		/// </summary>
		private ImageList imgList = null;

		/// <summary>
		/// コンテキストメニュー
		/// </summary>
		private ContextMenu cmnMenu = null;

		/// <summary>
		/// テーマカラー1
		/// </summary>
		private System.Drawing.Color color1;

		/// <summary>
		/// テーマカラー2
		/// </summary>
		private System.Drawing.Color color2;

		#endregion

		#region プロパティ

		/// <summary>
		/// タブヘッダの表示場所
		/// </summary>
		public new TabAlignment Alignment
		{
			get { return base.Alignment; }
			set
			{
				TabAlignment align = value;
				// Only Top and Bottom reach the base control; Left or Right is replaced by Top, so
				// setting Right yields a top tab row.
				if (align != TabAlignment.Top && align != TabAlignment.Bottom)
					align = TabAlignment.Top;
				base.Alignment = align;
			}
		}

		/// <summary>
		/// 複数行でタブを表示するかを表す値（常に false）
		/// </summary>
		public new bool Multiline
		{
			get { return base.Multiline; }
			// The setter ignores its value and always writes false, which keeps a single tab row
			// and therefore the native scroll buttons that DrawUpDown paints.
			set { base.Multiline = false; }
		}

		/// <summary>
		/// 背景色
		/// </summary>
		public new System.Drawing.Color BackColor
		{
			// Hides the base BackColor: the value lives only in mBackColor, which DrawTabControl
			// uses to fill the client area, and the base control's own BackColor is left
			// unchanged.
			get { return this.mBackColor; }
			set
			{
				this.mBackColor = value;
				// Invalidate queues a repaint so the next DrawTabControl call uses the new color.
				this.Invalidate();
			}
		}
		private System.Drawing.Color mBackColor = SystemColors.Control;

		/// <summary>
		/// テーマ色。
		/// </summary>
		public ControlThemes Theme
		{
			get { return this.Theme_; }
			set
			{
				// サポートしていないテーマの場合は設定しない
				if ((value & this.SupportedThemes) == 0)
					return;

				this.Theme_ = value;
				// Refresh repaints immediately; DrawTabControl, DrawTab and DrawUpDown all switch
				// on Theme.
				this.Refresh();
			}
		}
		private ControlThemes Theme_ = ControlThemes.XP;

		/// <summary>
		/// サポートしている<see cref="Theme"/>をあらわす、<see cref="ControlThemes"/>値。
		/// </summary>
		public ControlThemes SupportedThemes
		{
			get
			{
				// A fixed mask that the Theme setter tests with a bitwise AND.
				return (ControlThemes)15;
			}
		}
		
		/// <summary>
		/// テーマ1色目。
		/// </summary>
		public System.Drawing.Color FirstColor
		{
			get
			{
				// An unset Color field reads as Color.Empty, so the default is stored on first
				// read; assigning Color.Empty later brings the default back on the next read. XP
				// draws the selected tab's gradient with this color.
				if (this.color1.IsEmpty)
					this.color1 = Color.FromArgb(144, 160, 192);
				return this.color1;
			}
			set
			{
				this.color1 = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// テーマ２色目。
		/// </summary>
		public System.Drawing.Color SecondColor
		{
			get
			{
				// Same lazy default as FirstColor; XP draws the gradient of every unselected tab
				// with this color.
				if (this.color2.IsEmpty)
					this.color2 = Color.DarkGray;
				return this.color2;
			}
			set
			{
				this.color2 = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// タブにテキストを表示するかどうかを表す値。
		/// </summary>
		public bool EnableShowTabText
		{
			get { return enableShowTabText_; }
			set
			{
				enableShowTabText_ = value;
				// With text hidden, Fixed size mode keeps the tabs at ItemSize instead of sizing
				// them to the text; DrawTab then widens ItemSize to fit a TabPageEx image.
				if (this.EnableShowTabText)
					base.SizeMode = TabSizeMode.Normal;
				else
					base.SizeMode = TabSizeMode.Fixed;
			}
		}
		private bool enableShowTabText_ = true;

		#endregion


		#region TabControl コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TabControl() : base()
		{
			// Goes through the Multiline property, whose setter always writes false.
			this.Multiline = false;

			// このメソッドは、Windows フォーム デザイナで必要です。
			InitializeComponent();
			// Normal size mode matches the default of enableShowTabText_, which is true.
			base.SizeMode = TabSizeMode.Normal;

			// UserPaint routes tab drawing to OnPaint. AllPaintingInWmPaint and DoubleBuffer skip
			// the separate background erase and draw off-screen, and ResizeRedraw repaints the
			// whole control on resize. The scroll button is its own native window and is painted
			// through the subclass instead.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			
			this.wHasSubClass = false;

			// イベントの参照
			this.ControlAdded += new ControlEventHandler(this.OnControlAdded);
			// Adding or removing pages can change whether the tab row overflows, so both handlers
			// rerun HookUpDown and then repaint the scroll button.
			this.ControlRemoved += new ControlEventHandler(this.OnControlRemoved);
			this.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);

			Image imgPrev = Tools.LoadBitmap(Properties.Resources.Prev);
			Image imgNext = Tools.LoadBitmap(Properties.Resources.Next);
			Image imgPrevDisabled = Tools.LoadBitmap(Properties.Resources.PrevDisabled);
			Image imgNextDisabled = Tools.LoadBitmap(Properties.Resources.NextDisabled);

			// The order of these images is a contract: DrawUpDown uses index 0 for next, 1 for
			// previous, 2 for disabled next and 3 for disabled previous, and it draws nothing
			// unless exactly four images are present.
			imgList = new ImageList();
			imgList.Images.Add(imgNext);
			imgList.Images.Add(imgPrev);
			imgList.Images.Add(imgNextDisabled);
			imgList.Images.Add(imgPrevDisabled);
		}

		/// <summary>
		/// デザイナ生成用メソッドで呼ばれるメソッド
		/// </summary>
		private void InitializeComponent()
		{
		}

		#endregion

		#region Dispose

		/// <summary>
		/// 使用されているすべてのリソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// Errors during disposal are swallowed by the outer catch, and errors disposing the
			// menu by the inner one.
			try
			{
				if ( disposing )
				{
					if (components != null)
						components.Dispose();

					// メニューの破棄
					try
					{
						if (this.cmnMenu != null)
							this.cmnMenu.Dispose();
						// Clearing the field means a later disposal does not touch the same menu
						// again.
						this.cmnMenu = null;
					}
					catch {}
				}
				base.Dispose( disposing );
			}
			catch {}
		}

		#endregion


		#region OnPaint

		/// <summary>
		/// ペイントイベントをオーバーライドします。
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			// The base paint runs first, and DrawTabControl then paints over the whole client
			// area.
			base.OnPaint(pe);

			// ペイント処理
			this.DrawTabControl(pe.Graphics);
		}
		
		/// <summary>
		/// マウスアップイベントをオーバーライドします。
		/// </summary>
		/// <param name="mevent"></param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// 右クリックされた場合はコンテキストメニューを表示する
			if (mevent.Button == MouseButtons.Right)
			{
				// Only the right button is handled. The previous menu is disposed before a new one
				// is built, so the control holds at most one live menu.
				base.OnMouseUp(mevent);
				if (this.cmnMenu != null)
					this.cmnMenu.Dispose();

				this.cmnMenu = this.MakeContextMenu();
				// Cursor.Position is in screen coordinates, while Show expects a point relative to
				// this control, hence PointToClient.
				this.cmnMenu.Show(this, this.PointToClient(Cursor.Position));
			}
		}

		/// <summary>
		/// ペイントの開始
		/// </summary>
		/// <param name="g"></param>
		internal void DrawTabControl(Graphics g)
		{
			// 表示されているかどうかチェック
			if (this.Visible == false)
				return;

			// 設定
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

			// クライアント領域
			Rectangle rcClient = this.ClientRectangle;

			// タブページ領域
			Rectangle rcTabPage = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);

			// タブヘッダ領域
			Rectangle rcTabControl = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);

			// 背景色で塗潰し
			using (Brush brush = new SolidBrush(mBackColor))
				g.FillRectangle(brush, rcClient);

			// タブページ領域周りの描画
			int xBorder = SystemInformation.Border3DSize.Width;
			// DisplayRectangle is the page area; inflating it by the 3D border width makes the
			// border lines fall just outside the page.
			rcTabPage.Inflate(xBorder, xBorder);

			switch (this.Theme)
			{
				case ControlThemes.Flat:	// フラット
					using (Pen pen = new Pen(SystemColors.ControlDark))
						g.DrawRectangle(pen, rcTabPage);
					break;
				case ControlThemes.Standart:	// スタンダード
					// With no pages the empty rectangle has height 0, so the raised border covers
					// the whole client area; otherwise it starts below the tab row, using the
					// first tab's height, and is inset 2 px on the left.
					Rectangle tab = this.TabCount > 0 ? this.GetTabRect(0) : Rectangle.Empty;
					rcTabControl.X += 2;
					rcTabControl.Width -= 2;
					rcTabControl.Y += tab.Height;
					rcTabControl.Height -= tab.Height;
					ControlPaint.DrawBorder3D(g, rcTabControl, Border3DStyle.Raised);
					break;
				case ControlThemes.XP:		// XP
					// XP draws three outlines: a translucent light one shifted up and left by 1, a
					// translucent dark one shifted down and right by 1, and a solid dark one on
					// the page rectangle; alpha 100 lets the background show through.
					using (Pen pen1 = new Pen(SystemColors.ControlDark), pen2 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)), pen3 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
					{
						g.DrawRectangle(pen3, rcTabPage.X - 1, rcTabPage.Y - 1, rcTabPage.Width, rcTabPage.Height);
						g.DrawRectangle(pen2, rcTabPage.X + 1, rcTabPage.Y + 1, rcTabPage.Width, rcTabPage.Height);
						g.DrawRectangle(pen1, rcTabPage);
					}
					break;
			}

			// This is the default right edge for tab drawing; when the scroll button is visible
			// its left edge replaces it, so tabs scrolled beneath the buttons are not painted over
			// them.
			int nBorder = rcTabPage.Width + 5;

			// スクロールボタンが表示されていれば、その左端まで描画
			if (this.wHasSubClass && Win32.IsWindowVisible(this.wScroller.Handle))
			{
				Rectangle rc = new Rectangle();
				// GetWindowRect reports screen coordinates; RectangleToClient converts them so
				// nBorder is relative to this control.
				Win32.GetWindowRect(this.wScroller.Handle, ref rc);
				Rectangle rcNextPrev = this.RectangleToClient(rc);
				nBorder = rcNextPrev.X;
			}

			// タブに表示されているタブページ以外はマスクする
			Region rgnClip = g.Clip;
			// The clip starts 1 px left of the page border and spans nBorder - 1 pixels; with Left
			// 0 and nBorder 200 it runs from x = -1 to x = 198.
			Rectangle rgnRect = new Rectangle(rcTabPage.Left - 1, rcClient.Top, nBorder - 1, rcClient.Height);

			g.SetClip(rgnRect);

			int selIndex = 0;
			// Unselected tabs are drawn first and the selected index is only recorded, so the
			// selected tab, drawn last, overlaps its neighbors.
			for (int i=0; i<this.TabCount; i++)
			{
				if (this.SelectedTab != this.TabPages[i])
				{
					// タブページの描画
					this.DrawTab(g, this.TabPages[i], i);
				}
				else
				{
					selIndex = i;
				}
			}

			if (this.SelectedTab != null)
				this.DrawTab(g, this.SelectedTab, selIndex);

			// The saved clip is restored before the border touch-up below, which must not be
			// limited to the tab row.
			g.Clip = rgnClip;

			// 選択しているタブページのところの境界線は、選択するタブページと
			// 同じ色にしておく
			if (this.SelectedTab != null)
			{
				TabPage tabPage = this.SelectedTab;
				Color fillColor = tabPage.BackColor;

				// The rectangle is moved 1 px inside the inflated border. In Flat, two outlines in
				// the page's back color are painted there so the inner edge blends into the page.
				rcTabPage.Offset(1, 1);
				rcTabPage.Width -= 2;
				rcTabPage.Height -= 2;

				switch (this.Theme)
				{
					case ControlThemes.Flat:
						using (Pen pen = new Pen(fillColor))
						{
							g.DrawRectangle(pen, rcTabPage);
							--rcTabPage.Width; --rcTabPage.Height;
							g.DrawRectangle(pen, rcTabPage);
						}
						break;
				}
			}
		}

		/// <summary>
		/// タブページ描画関数
		/// </summary>
		/// <param name="g"></param>
		/// <param name="tabPage"></param>
		/// <param name="index"></param>
		internal void DrawTab(Graphics g, TabPage tabPage, int index)
		{
			// The selected state is decided by index, while the later checks compare the page
			// object with SelectedTab.
			bool bSelect = this.SelectedIndex == index;

			Rectangle rcSel = this.GetTabRect(index);
			// A tab lying wholly outside the control means the row has scrolled, so a scroll
			// button should exist by now. HookUpDown is tried if no subclass is attached yet, and
			// the off-screen tab is not drawn.
			if (rcSel.Right < 0 || rcSel.Left > this.Width)
			{
				if (!this.wHasSubClass)
					this.HookUpDown();

				return;
			}

			// The first tab is never widened; another selected tab whose X is more than 10 grows 3
			// px on each side so it covers its neighbors' edges.
			if (index > 0 )
			{
				// 選択タブは、他のタブと重なる部分まで広げて描く
				if (bSelect && rcSel.X > 10)
				{
					rcSel.X -= 3;
					rcSel.Width += 6;
				}
			}

			// The label rectangle comes from the unwidened tab bounds, so the text stays centered
			// on the tab's own area.
			RectangleF rcLabelF = this.GetTabRect(index);

			switch (this.Theme)
			{
				// An unselected tab moves down 2 px and loses 2 px of height, so the selected tab
				// stands taller; lift 3 bevels its upper corners.
				case ControlThemes.Flat:
					if (this.SelectedTab != tabPage)
					{
						rcSel.Y += 2;
						rcSel.Height -= 2;
						rcLabelF.Y += 2;
						rcLabelF.Height -= 2;
					}

					Point[] ptSel = this.MakeTabPoints(rcSel, 3);

					using (Brush brush = new SolidBrush(tabPage.BackColor))
						g.FillPolygon(brush, ptSel);
					g.DrawPolygon(System.Drawing.SystemPens.ControlDark, ptSel);
					ptSel = null;

					// 選択しているタブページのところの境界線はタブページと同じ色にしておく
					if (bSelect)
					{
						// Repainting the edge next to the page in the page's color removes the
						// outline there, joining the selected tab to its page.
						using (Pen pen = new Pen(tabPage.BackColor))
						{
							switch (this.Alignment)
							{
								case TabAlignment.Top:
									g.DrawLine(pen, rcSel.Left + 1, rcSel.Bottom, rcSel.Right-1, rcSel.Bottom);
									break;
								case TabAlignment.Bottom:
									g.DrawLine(pen, rcSel.Left + 1, rcSel.Top, rcSel.Right-1, rcSel.Top);
									break;
							}
						}
					}
					break;
				case ControlThemes.Standart:
					if (this.SelectedTab != tabPage)
					{
						rcSel.Y += 2;
						rcSel.Height -= 2;
						rcLabelF.Y += 2;
						rcLabelF.Height -= 2;
					}

					using (Brush brush = new SolidBrush(tabPage.BackColor))
						g.FillRectangle(brush, rcSel);

					// The left and right sides always get a raised edge; the side away from the
					// page is added according to Alignment.
					Border3DSide sides = Border3DSide.Left | Border3DSide.Right;

					switch (this.Alignment)
					{
						case TabAlignment.Top:
							sides |= Border3DSide.Top;
							break;
						case TabAlignment.Bottom:
							sides |= Border3DSide.Bottom;
							break;
					}
					ControlPaint.DrawBorder3D(g, rcSel, Border3DStyle.Raised, sides);

					// 選択されていない場合
					if (!bSelect)
					{
						// 選択されていないタブは下辺を透明にする
						switch (this.Alignment)
						{
							case TabAlignment.Top:
								sides = Border3DSide.Top;
								break;
							case TabAlignment.Bottom:
								sides = Border3DSide.Bottom;
								break;
						}
						// For an unselected tab, a raised strip 2 px high is drawn along the
						// bottom of the tab rectangle.
						ControlPaint.DrawBorder3D(g, rcSel.X + 1, rcSel.Bottom-2, rcSel.Width, 2, Border3DStyle.Raised, sides);
					}
					break;
				case ControlThemes.XP:
					// For Top, an unselected tab moves down; for Bottom, it only shrinks, so its
					// top edge stays against the page.
					if (this.SelectedTab != tabPage)
					{
						switch (this.Alignment)
						{
							case TabAlignment.Top:
								rcSel.Y += 2;
								rcSel.Height -= 2;
								rcLabelF.Y += 2;
								rcLabelF.Height -= 2;
								break;
							case TabAlignment.Bottom:
								rcSel.Height -= 2;
								rcLabelF.Height -= 2;
								break;
						}
					}

					// タブ矩形の座標を取得する
					Point[] pt = this.MakeTabPoints(rcSel, 1);
					// ptL and ptD drop the last point, which repeats the first, so DrawLines
					// traces an open outline. ptL is shifted right by 1 and down by 1, except for
					// points on the bottom edge; ptD is shifted up and left by 1. For rcSel
					// (10,0,50,20) with lift 1, point (11,0) gives ptL (12,1) and ptD (10,-1), and
					// (10,20) gives ptL (11,20).
					Point[] ptL = new Point[pt.Length - 1];
					Point[] ptD = new Point[pt.Length - 1];

					// グラデーション描画用の矩形の座標を取得する
					for (int i = 0; i < pt.Length - 1; i++)
					{
						ptL[i].X = pt[i].X + 1;
						if (pt[i].Y < rcSel.Bottom)
							ptL[i].Y = pt[i].Y + 1;
						else
							ptL[i].Y = pt[i].Y;
						ptD[i].X = pt[i].X - 1;
						ptD[i].Y = pt[i].Y - 1;
					}

					// The gradient runs from the theme color to white: top to bottom for Top,
					// white first for Bottom, and horizontally for Left and Right. The selected
					// tab uses FirstColor and the others use SecondColor.
					Color firstColor = this.SecondColor;
					Color secondColor = Color.White;
					LinearGradientMode mode = LinearGradientMode.Vertical;

					switch (this.Alignment)
					{
						case TabAlignment.Top:
							firstColor = bSelect ? this.FirstColor : this.SecondColor;
							secondColor = Color.White;
							break;
						case TabAlignment.Bottom:
							firstColor = Color.White;
							secondColor = bSelect ? this.FirstColor : this.SecondColor;
							break;
						case TabAlignment.Left:
							firstColor = bSelect ? this.FirstColor : this.SecondColor;
							secondColor = Color.White;
							mode = LinearGradientMode.Horizontal;
							break;
						case TabAlignment.Right:
							firstColor = Color.White;
							secondColor = bSelect ? this.FirstColor : this.SecondColor;
							mode = LinearGradientMode.Horizontal;
							break;
					}

					using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rcSel, firstColor, secondColor, mode))
						g.FillPolygon(brush, pt);

					using (Pen pen1 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)), pen2 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
					{
						// A solid dark outline comes first, then a faint light line on the ptD
						// offsets and a faint dark line on the ptL offsets.
						g.DrawPolygon(System.Drawing.SystemPens.ControlDark, pt);
						g.DrawLines(pen2, ptD);
						g.DrawLines(pen1, ptL);
					}
					ptL = null;
					ptD = null;
					pt = null;

					// 選択しているタブページのところの境界線はタブページと同じ色にしておく
					if (bSelect)
					{
						// For Top, a white line runs along the bottom edge of the selected tab,
						// with a line in the page color 1 px below it.
						using (Pen pen1 = new Pen(Color.White), pen2 = new Pen(tabPage.BackColor))
						{
							switch (this.Alignment)
							{
								case TabAlignment.Top:
									g.DrawLine(pen1, rcSel.Left + 1, rcSel.Bottom, rcSel.Right - 1, rcSel.Bottom);
									g.DrawLine(pen2, rcSel.Left + 1, rcSel.Bottom + 1, rcSel.Right - 1, rcSel.Bottom + 1);
									break;
								case TabAlignment.Bottom:
									g.DrawLine(pen1, rcSel.Left + 1, rcSel.Top + 1, rcSel.Right - 1, rcSel.Top + 1);
									g.DrawLine(pen1, rcSel.Left + 1, rcSel.Top, rcSel.Right - 1, rcSel.Top);
									break;
							}
						}
					}
					break;
			}

			// アイコンの描画
			Image img = null;
			// A TabPageEx image takes priority over the ImageList. At run time, Padding and
			// ItemSize are enlarged to fit it: a 24×24 image with Padding.X 6 sets Padding.X to
			// 14, and with ItemSize height 18 it sets ItemSize to (34,26).
			if (tabPage is TabPageEx)
			{
				img = (tabPage as TabPageEx).Image;
				if (img != null && DesignMode == false)
				{
					if (this.Padding != Point.Empty)
					{
						if (img.Width / 2 > this.Padding.X)
							this.Padding = new Point(img.Width / 2 + 2, this.Padding.Y);
					}

					if (this.ItemSize != Size.Empty)
					{
						if (img.Height + 2 > this.ItemSize.Height)
							this.ItemSize = new Size(img.Width + 10, img.Height + 2);
					}
					else
					{
						if (this.EnableShowTabText == false)
						{
							if (img.Height + 2 > this.ItemSize.Height)
								this.ItemSize = new Size(this.ItemSize.Width, img.Height + 2);

							if (img.Width + 10 > this.ItemSize.Width)
								this.ItemSize = new Size(this.ItemSize.Width + 10, this.ItemSize.Height);
						}
					}
				}
			}

			// Falls back to the ImageList only when the page's ImageIndex is within the list and
			// the entry is not null.
			if (img == null && tabPage.ImageIndex >= 0 && this.ImageList != null && tabPage.ImageIndex < this.ImageList.Images.Count && this.ImageList.Images[tabPage.ImageIndex] != null)
				img = this.ImageList.Images[tabPage.ImageIndex];

			if (img != null)
			{
				// The image sits 8 px from the tab's left edge (5 px for the first tab) and is
				// centered vertically. The label then moves right and narrows by 8 + width + 2, so
				// a 16 px image shifts the text 26 px.
				int xOffset = 8;
				int yOffset = 2;
				Rectangle rcImage = new Rectangle(rcSel.X + xOffset, rcSel.Y + 1, img.Width, img.Height);

				if (index == 0)
					rcImage.X -= 3;

				float ofs = xOffset + img.Width + yOffset;
				rcImage.Y += (rcSel.Height - img.Height) / 2;
				rcLabelF.X += ofs;
				rcLabelF.Width -= ofs;

				g.DrawImage(img, rcImage);
			}

			// The text is centered both ways in the label rectangle, using the control's Font and
			// the page's ForeColor; nothing is drawn when EnableShowTabText is false.
			if (this.EnableShowTabText)
			{
				// 文字列の描画
				StringFormat stf = new StringFormat();
				using (Brush brush = new SolidBrush(tabPage.ForeColor))
				{
					stf.Alignment = StringAlignment.Center;
					stf.LineAlignment = StringAlignment.Center;
					g.DrawString(tabPage.Text, this.Font, brush, rcLabelF, stf);
				}
				stf.Dispose();
			}
		}

		/// <summary>
		/// コモンコントロールのウインドウプロセスのサブクラス化をして
		/// カスタムで描画する新たなバージョンの上下スクロールボタンを描画
		/// </summary>
		/// <param name="g"></param>
		internal void DrawUpDown(Graphics g)
		{
			// Returns without drawing unless the constructor's four images are present.
			if (this.imgList == null || this.imgList.Images.Count != 4)
				return;

			// クライアントの矩形領域
			Rectangle rcClient = this.ClientRectangle;

			// 個々のウィンドウの矩形領域
			Rectangle rcWindow;

			rcWindow = new Rectangle();
			// The size comes from the scroll window's client rectangle, and the Graphics is built
			// on its window DC, so coordinates start at that window's top-left corner.
			Win32.GetClientRect(this.wScroller.Handle, ref rcWindow);

			// 描画
			if (this.Alignment == TabAlignment.Top)
			{
				// For Top, 2 px are trimmed from the top; for Bottom, 2 px from the bottom.
				rcWindow.Y += 2;
				rcWindow.Height -= 2;
			}
			else if (this.Alignment == TabAlignment.Bottom)
			{
				rcWindow.Height -= 2;
			}

			using (Brush brush = new SolidBrush(SystemColors.Control))
				g.FillRectangle(brush, rcWindow);

			switch (this.Theme)
			{
				// Flat and Standart both draw a single dark outline inset 1 px.
				case ControlThemes.Flat:
					Pen penFlat = new Pen(SystemColors.ControlDark);
					try
					{
						Rectangle rcFlat = rcWindow;
						rcFlat.Inflate(-1, -1);

						g.DrawRectangle(penFlat, rcFlat);
					}
					finally
					{
						if (penFlat != null)
							((IDisposable)(penFlat)).Dispose();
					}
					break;
				case ControlThemes.Standart:
				{
					Pen pen = new Pen(SystemColors.ControlDark);
					try
					{
						Rectangle rc = rcWindow;
						rc.Inflate(-1, -1);

						g.DrawRectangle(pen, rc);
					}
					finally
					{
						if (pen != null)
							((IDisposable)(pen)).Dispose();
					}
					break;
				}
				case ControlThemes.XP:
				{
					// XP insets the rectangle by 1, moves it up 1 and narrows it 1, then adds
					// faint light and dark outlines offset by 1 px to either side.
					Rectangle rcXP = rcWindow;
					rcXP.Inflate(-1, -1);
					rcXP.Y -= 1;
					rcXP.Width -= 1;

					Rectangle rcBack = rcXP;
					Rectangle rcShadow = rcXP;
					rcBack.X -= 1; rcBack.Y -= 1;
					rcShadow.X += 1; rcShadow.Y += 1;

					Pen penBack = new Pen(Color.FromArgb(100, SystemColors.ControlDark));
					try
					{
						Pen penShadow = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight));
						try
						{
							g.DrawRectangle(System.Drawing.SystemPens.ControlDark, rcXP);
							g.DrawRectangle(penShadow, rcBack);
							g.DrawRectangle(penBack, rcShadow);
						}
						finally
						{
							if (penShadow != null)
								((IDisposable)(penShadow)).Dispose();
						}
					}
					finally
					{
						if (penBack != null)
							((IDisposable)(penBack)).Dispose();
					}
					break;
				}
			}

			// 上下のカーソル移動をするスピンボタンを描画する
			int xMid = rcWindow.Width / 2;
			// The window is split into two halves, and a 16×16 image is centered in each. A 40×24
			// window gives xMid 20, yMid 4 and xMyStart 2, so for Top the previous image goes at
			// (2,6) and the next at (22,6); for Bottom the y is 4.
			int yMid = (rcWindow.Height - 16) / 2;
			int xMyStart = (xMid - 16) / 2;
			Rectangle rcPrev = new Rectangle(xMyStart, yMid + 2, 16, 16);
			Rectangle rcNext = new Rectangle(xMid + xMyStart, yMid + 2, 16, 16);

			if (this.Alignment == TabAlignment.Top)
			{
				rcWindow.Y += 2;
				rcWindow.Height -= 2;
			}
			else if (this.Alignment == TabAlignment.Bottom)
			{
				rcPrev = new Rectangle(xMyStart, yMid, 16, 16);
				rcNext = new Rectangle(xMid + xMyStart, yMid, 16, 16);
			}

			// The enabled previous image shows only when the first tab starts left of the client
			// area, meaning the row is scrolled; otherwise image 3, the disabled one, is drawn.
			Image imgPrev = this.imgList.Images[1];
			if (imgPrev != null && this.TabCount > 0)
			{
				Rectangle rcFirstTabPage = this.GetTabRect(0);
				if (rcFirstTabPage.Left < rcClient.Left)
					g.DrawImage(imgPrev, rcPrev);
				else
				{
					imgPrev = this.imgList.Images[3];
					if (imgPrev != null)
						g.DrawImage(imgPrev, rcPrev);
				}
			}

			// The enabled next image shows only when the last tab ends past the client width minus
			// the button width, that is, under or beyond the buttons; otherwise image 2 is drawn.
			Image imgNext = this.imgList.Images[0];
			if (imgNext != null && this.TabCount > 0)
			{
				Rectangle rcLastTabPage = this.GetTabRect(this.TabCount - 1);
				if (rcLastTabPage.Right > rcClient.Width - rcWindow.Width)
					g.DrawImage(imgNext, rcNext);
				else
				{
					imgNext = this.imgList.Images[2];
					if (imgNext != null)
						g.DrawImage(imgNext, rcNext);
				}
			}
		}

		#endregion

		#region リストコントロールのサブクラス化

		/// <summary>
		/// OnCreateControlを取得します。
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// The native handle exists once base.OnCreateControl has run, so the child windows can
			// be enumerated.
			this.HookUpDown();
		}

		/// <summary>
		/// コントロール追加時の処理を記述
		/// </summary>
		private void OnControlAdded(object sender, ControlEventArgs e)
		{
			this.HookUpDown();
			this.InvalidateUpDown();
		}

		/// <summary>
		/// コントロール削除時の処理を記述
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnControlRemoved(object sender, ControlEventArgs e)
		{
			this.HookUpDown();
			this.InvalidateUpDown();
		}

		/// <summary>
		/// タブページの選択状態が変更したときの処理を記述
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			// A new selection can scroll the row and change which buttons are enabled, so both the
			// buttons and the tabs are repainted.
			this.InvalidateUpDown();
			this.Invalidate();
		}

		/// <summary>
		/// コモンコントロールのウインドウプロセスのサブクラス化をして
		/// カスタムで描画する新たなタブコントロール
		/// </summary>
		private void HookUpDown()
		{
			bool bFound = false;

			// Walks the direct child windows, starting with GW_CHILD and following GW_HWNDNEXT,
			// until a null handle is reached.
			for (IntPtr hwnd = Win32.GetWindow(this.Handle, Win32.GW_CHILD); hwnd != IntPtr.Zero; hwnd = Win32.GetWindow(hwnd, Win32.GW_HWNDNEXT))
			{
				char[] achClassName = new char[33];
				// The buffer holds 33 chars, but at most 32 are requested; the returned length
				// trims the string to the copied name.
				int length = Win32.GetClassName(hwnd, achClassName, 32);
				string szClassName = new String(achClassName, 0, length);

				if (szClassName == Properties.Resources.UpDownClassName)
				{
					bFound = true;

					// The first matching window is kept: once a subclass is attached, later calls
					// stop without attaching another.
					if (this.wHasSubClass == true)
						break;

					// サブクラス化
					this.wScroller = new Controls.SubEditClass(hwnd, true);
					this.wScroller.SubEditClassWndProc += new Controls.SubEditClass.SubEditClassWndProcEventHandler(OnSubClassWndProc);
					this.wHasSubClass = true;
					break;
				}
			}

			// When no matching child exists, only the flag is cleared; wScroller keeps its last
			// instance, and every use of it is guarded by wHasSubClass.
			if (bFound == false && this.wHasSubClass == true)
				this.wHasSubClass = false;
		}

		/// <summary>
		/// コモンコントロールのウインドウの描画更新を行う
		/// </summary>
		private void InvalidateUpDown()
		{
			// Nothing is done unless a subclass is attached and its window is visible; the true
			// argument asks for the background to be erased as well.
			if (this.wHasSubClass && Win32.IsWindowVisible(this.wScroller.Handle) )
			{
				// クライアント領域
				Rectangle rc = new Rectangle();
				Win32.GetClientRect(this.wScroller.Handle, ref rc);

				// 再描画の要求
				Win32.InvalidateRect(this.wScroller.Handle, ref rc, true);
			}
		}

		/// <summary>
		/// サブクラス化されたウインドウでのイベント処理
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		private int OnSubClassWndProc(ref Message m)
		{
			// Only WM_PAINT is handled, returning 1; every other message returns 0.
			switch (m.Msg)
			{
				case WM_PAINT:
				{
					IntPtr hdc = Win32.GetWindowDC(this.wScroller.Handle);
					Graphics g = Graphics.FromHdc(hdc);
					this.DrawUpDown(g);
					// The Graphics is disposed before ReleaseDC, so the DC is not released while
					// still wrapped.
					g.Dispose();

					Win32.ReleaseDC(this.wScroller.Handle, hdc);

					// UIを描画したことを返す
					m.Result = IntPtr.Zero;

					// 描画されてきた領域をクリアしておく
					Rectangle rect = new Rectangle();
					Win32.GetClientRect(this.wScroller.Handle, ref rect);
					// Validating the client area tells Windows the region is painted; otherwise it
					// would keep posting WM_PAINT for the same area.
					Win32.ValidateRect(this.wScroller.Handle, ref rect);

					return 1;
				}
			}

			return 0;
		}

		#endregion


		#region Util

		/// <summary>
		/// タブの矩形領域から指定した引数によってタブ矩形の座標を取得し返す。
		/// </summary>
		/// <param name="rc">タブの矩形領域</param>
		/// <param name="lift">上下または左右が何ピクセル分切り取られるか</param>
		/// <returns>タブ矩形の座標</returns>
		public Point[] MakeTabPoints(Rectangle rc, int lift)
		{
			Point[] points = null;

			// For Top, seven points trace the tab with both upper corners beveled by lift and
			// return to the start to close the outline; rc (10,0,50,20) with lift 3 gives
			// (10,20),(10,3),(13,0),(57,0),(60,3),(60,20),(10,20).
			if (this.Alignment == TabAlignment.Top)
			{
				points = new Point[7];
				points[0] = new Point(rc.Left, rc.Bottom);
				points[1] = new Point(rc.Left, rc.Top + lift);	// lift
				points[2] = new Point(rc.Left + lift, rc.Top);	// lift
				points[3] = new Point(rc.Right - lift, rc.Top);	// lift
				points[4] = new Point(rc.Right, rc.Top + lift);	// lift
				points[5] = new Point(rc.Right, rc.Bottom);
				points[6] = new Point(rc.Left, rc.Bottom);
			}
			else if (this.Alignment == TabAlignment.Bottom)
			{
				// Bottom mirrors Top, beveling the lower corners instead.
				points = new Point[7];
				points[0] = new Point(rc.Left, rc.Top);
				points[1] = new Point(rc.Right, rc.Top);
				points[2] = new Point(rc.Right, rc.Bottom - lift);	// lift
				points[3] = new Point(rc.Right - lift, rc.Bottom);	// lift
				points[4] = new Point(rc.Left + lift, rc.Bottom);	// lift
				points[5] = new Point(rc.Left, rc.Bottom - lift);	// lift
				points[6] = new Point(rc.Left, rc.Top);
			}
			else if (this.Alignment == TabAlignment.Left)
			{
				// Left and Right give a plain closed rectangle of five points with no bevel; any
				// other alignment returns null.
				points = new Point[5];
				points[0] = new Point(rc.Right, rc.Bottom);
				points[1] = new Point(rc.Left, rc.Bottom);
				points[2] = new Point(rc.Left, rc.Top);
				points[3] = new Point(rc.Right, rc.Top);
				points[4] = new Point(rc.Right, rc.Bottom);
			}
			else if (this.Alignment == TabAlignment.Right)
			{
				points = new Point[5];
				points[0] = new Point(rc.Left, rc.Top);
				points[1] = new Point(rc.Right, rc.Top);
				points[2] = new Point(rc.Right, rc.Bottom);
				points[3] = new Point(rc.Left, rc.Bottom);
				points[4] = new Point(rc.Left, rc.Top);
			}


			return points;
		}

		/// <summary>
		/// コンテキストメニューを作成します。
		/// </summary>
		/// <returns></returns>
		public ContextMenu MakeContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			int i;
			MenuItem item;

			// タブ切替メニュー作成ループ
			for (i=0; i<this.TabPages.Count; i++)
			{
				item = new MenuItem(this.TabPages[i].Text, this.TabPages[i] is TabPageEx ? (this.TabPages[i] as TabPageEx).Image : null);
				// Item positions follow page order from 0, and OnTabChanged reads Index back as
				// the page to select; the separator and mode items come after, so the page items
				// keep their positions.
				item.Index = i;
				if (this.SelectedIndex == i)
					item.Checked = true;
				menu.MenuItems.Add(item);

				item.Click += new EventHandler(this.OnTabChanged);
			}

			menu.MenuItems.Add(new MenuItem("-"));

			// 表示モード切替メニュー作成
			MenuItem modeSelectItem = new MenuItem(Tools.LoadStringResource(Properties.Resources.ModeSelect));
			// The check mark mirrors EnableShowTabText at the moment the menu is built.
			modeSelectItem.Checked = this.EnableShowTabText;
			menu.MenuItems.Add(modeSelectItem);

			modeSelectItem.Click += new EventHandler(this.OnModeSelectChanged);
			return menu;
		}

		/// <summary>
		/// TabPageの選択時の処理。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		private void OnTabChanged(object sender, EventArgs arg)
		{
			MenuItem item = sender as MenuItem;
			if (item == null) return;
			// Selecting by index raises SelectedIndexChanged, which repaints the tabs and the
			// scroll buttons.
			this.SelectedIndex = item.Index;
		}
		
		/// <summary>
		/// モード選択の処理。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arg"></param>
		private void OnModeSelectChanged(object sender, EventArgs arg)
		{
			MenuItem item = sender as MenuItem;
			if (item == null) return;
			// Toggles the flag through the property, so SizeMode follows, then syncs the check
			// mark with the new state.
			this.EnableShowTabText = !this.EnableShowTabText;
			item.Checked = this.EnableShowTabText;
		}

		#endregion


		#region IViewState実装

		/// <summary>
		/// ViewStateを設定/取得を設定/取得する。
		/// </summary>
		public string ViewState
		{
			get
			{
				// コントロールの状態の保存
				string strView = "";
				// The string has the form key1 + flag + delimiter + key2 + index + delimiter, with
				// keys and delimiter from resources; text shown on page 2 gives key1 "True",
				// delimiter, key2 "2", delimiter.
				strView += Properties.Resources.ControlTabState1 + this.EnableShowTabText.ToString() + Properties.Resources.ControlStateInterval;
				strView += Properties.Resources.ControlTabState2 + this.SelectedIndex.ToString() + Properties.Resources.ControlStateInterval;

				return strView;
			}
			set
			{
				string lpszBuf = value;
				// An empty or null string leaves the state unchanged.
				if (lpszBuf == null || lpszBuf.Length == 0) return;

				// コントロールの状態の取り出し
				string strValue = Tools.GetValueFromSprList(lpszBuf, Properties.Resources.ControlTabState1, Properties.Resources.ControlStateInterval);
				string strValue2 = Tools.GetValueFromSprList(lpszBuf, Properties.Resources.ControlTabState2, Properties.Resources.ControlStateInterval);

				if ( strValue != null )
				{
					// Only "false", in any letter case, hides the text; any other value found
					// shows it.
					if ( strValue.ToLower() == "false" )
						this.EnableShowTabText = false;
					else
						this.EnableShowTabText = true;
				}

				if ( strValue2 != null )
				{
					int nValue = 0;
					try
					{
						// An index that fails to parse is swallowed and becomes 0, selecting the
						// first page.
						nValue = int.Parse(strValue2);
					}
					catch
					{}
					this.SelectedIndex = nValue;
				}
			}
		}

		#endregion
	}	// end of class
}
