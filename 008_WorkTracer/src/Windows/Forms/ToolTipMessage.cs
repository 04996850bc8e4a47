/*
 * Shows a Win32 balloon-style tooltip with a title, icon and text next to a WinForms control or at
 * given coordinates, and hides it again. Each Show first hides any balloon, then creates a new
 * tooltips_class32 window through the NativeWindow wrapper, registers one tracking tool with
 * TTM_ADDTOOLW, sets the maximum width and the title, moves it with TTM_TRACKPOSITION, and finally
 * activates tracking and brings it to the foreground. Hide deactivates and destroys that window
 * and gives the foreground back to the parent control's top-level form; the wrapper's DeActivated
 * event also calls Hide. The static ShowToolTipInfo/Warning/Error helpers pass the request to the
 * control's UI thread with BeginInvoke and keep one current instance for each overload family,
 * disposing the old one before building the next. Most steps run inside empty catch blocks, so a
 * failure leaves no balloon and raises nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// WindowsのToolTipのようなメッセージを表示します。
    /// </summary>
    public class ToolTipMessage : IDisposable
    {
        /// <summary>
        /// ToolTipMessageの生成するための情報
        /// </summary> 
        private delegate void ToolTipMessageCreater( Control o, string s, string t, TooltipIcon icon );
        /// <summary>
        /// Same shape as the coordinate overload of createToolTip, so BeginInvoke can pass the
        /// extra x and y through to it.
        /// </summary>
        private delegate void ToolTipMessageCreater2(Control o, string s, string t, TooltipIcon icon,int x,int y);

        #region Win32

        /// <summary>
        /// Window class name given to CreateParams, so the handle the NativeWindow creates is a
        /// common-controls tooltip.
        /// </summary>
        const string WC_TOOLTIP = "tooltips_class32";
        const int WS_EX_TOPMOST = unchecked( ( int ) 0x80000000 );
        /// <summary>Creates a child window</summary>
        /// <remarks>WS_CHILD</remarks>
        public const int WS_CHILD = 0x40000000;
        const int TOOLINFO_RETRIEVE_HWND = 0x0400;
        const int TTS_ALWAYSTIP = 0x0001;
        const int TTS_NOPREFIX = 0x0002;
        const int TTS_NOANIMATE = 0x0010;
        const int TOOLTIP_FIXEDWIDTH_TIP = 0x0004;
        const int TOOLTIP_SHOW = 0x0001;
        const int TOOLTIP_PADDING = 0x0002;
        const int TOOLINFO_CENTER_TIP = 0x0040;
        const int TTS_CLOSE = 0x0080;
        /// <summary>
        /// Tooltip messages are WM_USER offsets; each is sent with SendMessage to the tooltip
        /// handle, never to the parent control.
        /// </summary>
        private const int TTM_TRACKPOSITION = (WindowsMessaging.WM_USER + 18);
        private const int TTM_SETMAXTIPWIDTH = (WindowsMessaging.WM_USER + 24);
        private const int TTM_TRACKACTIVATE = (WindowsMessaging.WM_USER + 17);
        private const int TTM_ADDTOOLW = (WindowsMessaging.WM_USER + 50);
        private const int TTM_SETTITLEW = (WindowsMessaging.WM_USER + 33);
        /// <summary>Indicates that the uId member is the window handle to the tool</summary>
        /// <remarks>TTF_IDISHWND</remarks>
        const int TOOLINFO_ID_ISHWND = 0x0001;
        /// <summary>Makes the ToolTip subclass the tool window to intercept its messages</summary>
        /// <remarks>TTF_SUBCLASS</remarks>
        const int TOOLINFO_SUBCLASS = 0x0010;
        /// <summary>Positions the ToolTip by the coordinates of TTM_TRACKPOSITION</summary>
        /// <remarks>TTF_TRACK</remarks>
        const int TOOLINFO_TRACK = 0x0020;
        /// <summary>Indicates that the coordinates are from Screen rather then Form</summary>
        /// <remarks>TTF_ABSOLUTE</remarks>
        const int TOOLINFO_ABS_COORDINATES = 0x0080;
        const int TTF_TRANSPARENT = 0x0100;
        const int TOOLTIP_ONLY_POSITION = 0x0002;
        const int BALLOON_TOOLTIP_STYLE = 0x1000;
        
        /// <summary>
        /// Used only to raise the tooltip to the topmost band before the tool is added.
        /// </summary>
        [DllImport( "User32", SetLastError = true )]
        private static extern int SetWindowPos( IntPtr hWnd,
                                               IntPtr hWndInsertAfter,
                                               int X,
                                               int Y,
                                               int cx,
                                               int cy,
                                               int uFlags );

        /// <summary>
        /// Fills the RECT with the parent's client area, whose left and top are 0 and whose right
        /// and bottom are its width and height.
        /// </summary>
        [DllImport( "user32.dll", SetLastError = true )]
        private static extern int GetClientRect( IntPtr hWnd, ref RECT lpRect );

        /// <summary>
        /// The native function takes a POINT, so through this RECT signature only left and top are
        /// converted to screen coordinates, while right and bottom keep the client width and
        /// height.
        /// </summary>
        [DllImport( "user32.dll", SetLastError = true )]
        private static extern int ClientToScreen( IntPtr hWnd, ref RECT lpRect );
        [DllImport( "user32.dll", SetLastError = true )]
        private static extern int SendMessage( IntPtr hWnd, int Msg, int wParam, IntPtr lParam );

        /// <summary>
        /// Field order must match the native RECT, because the struct is marshaled into TOOLINFO by
        /// layout.
        /// </summary>
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Field order mirrors the native TOOLINFO, because Marshal.StructureToPtr copies it field
        /// by field into the block sent with TTM_ADDTOOLW and TTM_TRACKACTIVATE.
        /// </summary>
        private struct TOOLINFO
        {
            /// <summary>
            /// Filled from Marshal.SizeOf before sending, so the control can tell which structure
            /// size it was given.
            /// </summary>
            public int cbSize;
            public int uFlags;
            /// <summary>
            /// Handle of the window that owns the tool; it stays zero when no parent control is
            /// set.
            /// </summary>
            public IntPtr hwnd;
            /// <summary>
            /// With the ID-is-HWND flag this holds a window handle; here it is the tooltip's own
            /// handle.
            /// </summary>
            public IntPtr uId;
            public RECT rect;
            public IntPtr hinst;
            [MarshalAs( UnmanagedType.LPTStr )]
            public string lpszText;
            public uint lParam;
        }

        #endregion
        #region data

        /// <summary>
        /// Wrapper that owns the tooltip HWND; CreateHandle runs again on each show, and
        /// DestroyHandle in Hide.
        /// </summary>
        private NativeWindow m_toolTipWindow;
        private Control m_Parent;
        /// <summary>
        /// Copy of the tool as the control read it back after TTM_ADDTOOLW; ShowBalloonInfo(int)
        /// sends it again to name the tool to activate or deactivate.
        /// </summary>
        private TOOLINFO m_ToolInfo;
        private TooltipIcon m_TitleIcon;
        private bool m_bUseAbsolutePositioning;
        private bool m_bCenterStem;
        private bool m_bDisposed;
        /// <summary>
        /// Once set to true by Hide, nothing in this class sets it back to false.
        /// </summary>
        private bool m_bHidden;
        /// <summary>
        /// Pixel width passed with TTM_SETMAXTIPWIDTH; with a maximum width set, the tooltip wraps
        /// long text and breaks lines at the newlines that createToolTip inserts.
        /// </summary>
        private int m_nMaxTipWidth = 250;
        private string m_text = String.Empty;
        private string m_title = String.Empty;
        /// <summary>
        /// Chooses the corner or edge point of the parent rectangle that CalcBaloonPosition points
        /// the balloon at.
        /// </summary>
        private BalloonAlignment m_Alignment = BalloonAlignment.TopRight;
        /// <summary>
        /// Value -1 given to SetWindowPos as the insert-after handle, which places the window in
        /// the topmost band.
        /// </summary>
        private readonly IntPtr HWND_TOPMOST = new IntPtr( -1 );

        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolTipMessage()
        {
            // When the tooltip window is deactivated, for example because another window takes the
            // foreground, Hide runs and takes the balloon away.
            m_toolTipWindow = new NativeWindow();
            m_toolTipWindow.DeActivated += Hide;
        }
        /// <summary>
        /// 親を指定
        /// </summary>
        public ToolTipMessage( Control o )
        {
            // Parent stays null in the parameterless form until the Parent property is set; Show
            // and Hide skip every parent-related step while it is null.
            m_Parent = o;
            m_toolTipWindow = new NativeWindow();
            m_toolTipWindow.DeActivated += Hide;
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ToolTipMessage()
        {
            // Runs on the finalizer thread and goes through the same Hide path as Dispose.
            Dispose( false );
        }

        #endregion
        #region Method

        /// <summary>
        /// IDisposableインターフェイスの実装
        /// </summary>
        public void Dispose()
        {
            // Both paths only hide the balloon; the flag argument makes no difference in
            // Dispose(bool).
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        /// <summary>
        /// IDisposableインターフェイスの実装
        /// </summary>
        protected virtual void Dispose( bool bCallFromDispose )
        {
            if( !m_bDisposed ) Hide();
            // Set even when Hide returned early, so a second Dispose does nothing.
            m_bDisposed = true;
        }
        /// <summary>
        /// ToolTipMessageを表示する
        /// </summary>
        /// <param name="bCurrent">親コントロールと相対位置</param>
        private void ShowBalloonInfo( bool bCurrent )
        {
            // Any exception in the steps below is swallowed, and the balloon is then simply not
            // shown.
            try
            {
                //Create dummy windows form class to show tool tip
                CreateParams initParams = new CreateParams();
                initParams.ClassName = WC_TOOLTIP;
                initParams.Style = unchecked( ( int ) 0xC00000C3 );
                //Pass HWND to tool tip class every time because it is able to display in thread no equal owner's thread
                if( m_Parent != null ) initParams.Parent = m_Parent.Handle;
                // Creates a new native tooltip window for every show; Hide destroys the previous
                // one first.
                m_toolTipWindow.CreateHandle( initParams );

                //We now build the TOOLINFO structure
                m_ToolInfo = new TOOLINFO();
                m_ToolInfo.cbSize = Marshal.SizeOf( m_ToolInfo );
                // Track mode lets the code place the tip itself with TTM_TRACKPOSITION instead of
                // following the mouse.
                m_ToolInfo.uFlags = BALLOON_TOOLTIP_STYLE | TOOLINFO_TRACK | TOOLINFO_SUBCLASS | TOOLINFO_ID_ISHWND;
                // Both options come from properties set before Show; createToolTip always clears
                // them.
                if( m_bUseAbsolutePositioning ) m_ToolInfo.uFlags |= TOOLINFO_ABS_COORDINATES;
                if( m_bCenterStem ) m_ToolInfo.uFlags |= TOOLTIP_ONLY_POSITION;
                // The tool is identified by the tooltip's own handle, because the ID-is-HWND flag
                // is set.
                m_ToolInfo.uId = m_toolTipWindow.Handle;
                m_ToolInfo.lpszText = m_text;
                if( m_Parent != null )
                {
                    m_ToolInfo.hwnd = m_Parent.Handle;
                    // These two calls leave the rect as screen left/top plus client width/height.
                    // Example: a 120×40 client area at screen point (300,200) gives left=300,
                    // top=200, right=120, bottom=40.
                    GetClientRect( m_Parent.Handle, ref m_ToolInfo.rect );
                    ClientToScreen( m_Parent.Handle, ref m_ToolInfo.rect );
                }

                //We now tell the window to tell the tooltip about it's new tool
                SetWindowPos( m_toolTipWindow.Handle, HWND_TOPMOST, 0, 0, 0, 0, 0x0001 );

                //Marshal our parameter from a managed structure to an unmanaged block of memory
                IntPtr pToolInfo = Marshal.AllocHGlobal( Marshal.SizeOf( m_ToolInfo ) );
                // The struct is copied into unmanaged memory because TTM_ADDTOOLW expects a
                // pointer in lParam.
                Marshal.StructureToPtr( m_ToolInfo, pToolInfo, false );
                //We pass it to our window in the lParam, as required by the protocol
                SendMessage( m_toolTipWindow.Handle, TTM_ADDTOOLW, 0, pToolInfo );

                // Reads the block back so m_ToolInfo holds exactly what was registered, ready for
                // the later TTM_TRACKACTIVATE.
                m_ToolInfo = ( TOOLINFO ) Marshal.PtrToStructure( pToolInfo, typeof( TOOLINFO ) );

                //Set the maximum width of the tool tip
                SendMessage( m_toolTipWindow.Handle, TTM_SETMAXTIPWIDTH, 0, new IntPtr( this.m_nMaxTipWidth ) );

                //Convert to unmanaged memory and set the title and icon type
                IntPtr pszTitle = Marshal.StringToHGlobalAuto( m_title );
                
                // wParam carries the TooltipIcon value as the title icon type, and lParam points
                // to the title string.
                SendMessage( m_toolTipWindow.Handle, TTM_SETTITLEW, ( int ) m_TitleIcon, pszTitle );

                //Choose where to point the balloon
                RECT rc = m_ToolInfo.rect;
                // Sends TTM_TRACKPOSITION with the point chosen from the parent rectangle and
                // m_Alignment.
                CalcBaloonPosition( rc );

                //Free the tooloinfo memories
                Marshal.FreeHGlobal( pToolInfo );
                // Both blocks are freed only after the last SendMessage that uses them, and only
                // when no earlier step threw.
                Marshal.FreeHGlobal( pszTitle );


            }
            catch
            {

            }
        }
        /// <summary>
        /// ToolTipMessageを表示する
        /// </summary>
        /// <param name="bCurrent">親コントロールと相対位置</param>
        private void ShowBalloonInfo( bool bCurrent, int x, int y)
        {
            // Same steps as ShowBalloonInfo(bool) except the tool rectangle and the track point,
            // which come from the caller's x and y instead of the parent's client area.
            try
            {
                //Create dummy windows form class to show tool tip
                CreateParams initParams = new CreateParams();
                initParams.ClassName = WC_TOOLTIP;
                initParams.Style = unchecked((int)0xC00000C3);
                //Pass HWND to tool tip class every time because it is able to display in thread no equal owner's thread
                if (m_Parent != null) initParams.Parent = m_Parent.Handle;
                m_toolTipWindow.CreateHandle(initParams);

                //We now build the TOOLINFO structure
                m_ToolInfo = new TOOLINFO();
                m_ToolInfo.cbSize = Marshal.SizeOf(m_ToolInfo);
                m_ToolInfo.uFlags = BALLOON_TOOLTIP_STYLE | TOOLINFO_TRACK | TOOLINFO_SUBCLASS | TOOLINFO_ID_ISHWND;
                if (m_bUseAbsolutePositioning) m_ToolInfo.uFlags |= TOOLINFO_ABS_COORDINATES;
                if (m_bCenterStem) m_ToolInfo.uFlags |= TOOLTIP_ONLY_POSITION;
                m_ToolInfo.uId = m_toolTipWindow.Handle;
                m_ToolInfo.lpszText = m_text;
                if (m_Parent != null)
                {
                    m_ToolInfo.hwnd = m_Parent.Handle;
                }
                // Makes a 100×100 tool rectangle whose top-left corner is (x, y); the parent's
                // client area is not read here.
                m_ToolInfo.rect.left = x;
                m_ToolInfo.rect.right = x + 100;
                m_ToolInfo.rect.top = y;
                m_ToolInfo.rect.bottom = y + 100;
                
                //We now tell the window to tell the tooltip about it's new tool
                SetWindowPos(m_toolTipWindow.Handle, HWND_TOPMOST, 0, 0, 0, 0, 0x0001);

                //Marshal our parameter from a managed structure to an unmanaged block of memory
                IntPtr pToolInfo = Marshal.AllocHGlobal(Marshal.SizeOf(m_ToolInfo));
                Marshal.StructureToPtr(m_ToolInfo, pToolInfo, false);
                //We pass it to our window in the lParam, as required by the protocol
                SendMessage(m_toolTipWindow.Handle, TTM_ADDTOOLW, 0, pToolInfo);

                m_ToolInfo = (TOOLINFO)Marshal.PtrToStructure(pToolInfo, typeof(TOOLINFO));

                //Set the maximum width of the tool tip
                SendMessage(m_toolTipWindow.Handle, TTM_SETMAXTIPWIDTH, 0, new IntPtr(this.m_nMaxTipWidth));

                //Convert to unmanaged memory and set the title and icon type
                IntPtr pszTitle = Marshal.StringToHGlobalAuto(m_title);

                SendMessage(m_toolTipWindow.Handle, TTM_SETTITLEW, (int)m_TitleIcon, pszTitle);

                //Choose where to point the balloon
                int l = MAKELPARAM(x, y);
                 IntPtr  lp = new IntPtr(l);
                 SendMessage(m_toolTipWindow.Handle,
                              TTM_TRACKPOSITION,
                              0,
                              lp);

                //Free the tooloinfo memories
                Marshal.FreeHGlobal(pToolInfo);
                Marshal.FreeHGlobal(pszTitle);


            }
            catch
            {

            }
        }

        /// <summary>
        /// ToolTipMessageの表示する位置を計算する
        /// </summary>
        private void CalcBaloonPosition( RECT rc )
        {
            // For an unlisted alignment value the point stays (0, 0).
            int x = 0;
            int y = 0;
            // Works with the rect from ShowBalloonInfo(bool), where right and bottom hold width
            // and height. Example with left=300, top=200, right=120, bottom=40: BottomMiddle gives
            // x=300+60=360 and y=200+40=240.
            switch( m_Alignment )
            {
                case BalloonAlignment.TopLeft:
                    x = rc.left;
                    y = rc.top;
                    break;
                case BalloonAlignment.TopMiddle:
                    x = ( rc.left + ( rc.right / 2 ) );
                    y = rc.top;
                    break;
                case BalloonAlignment.TopRight:
                    x = ( rc.left + rc.right );
                    y = rc.top;
                    break;
                case BalloonAlignment.LeftMiddle:
                    x = rc.left;
                    y = ( rc.top + ( rc.bottom / 2 ) );
                    break;
                case BalloonAlignment.RightMiddle:
                    x = ( rc.left + rc.right );
                    y = ( rc.top + ( rc.bottom / 2 ) );
                    break;
                case BalloonAlignment.BottomLeft:
                    x = rc.left;
                    y = ( rc.top + rc.bottom );
                    break;
                case BalloonAlignment.BottomMiddle:
                    x = ( rc.left + ( rc.right / 2 ) );
                    y = ( rc.top + rc.bottom );
                    break;
                case BalloonAlignment.BottomRight:
                    x = ( rc.left + rc.right );
                    y = ( rc.top + rc.bottom );
                    break;
            }
            // Packs the point into the one lParam value that TTM_TRACKPOSITION takes.
            int l = MAKELPARAM( x, y );
            IntPtr lp = new IntPtr( l );
            SendMessage( m_toolTipWindow.Handle,
                         TTM_TRACKPOSITION,
                         0,
                         lp );
        }
        /// <summary>
        /// 指定した位置からLPARAMを作成する
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private int MAKELPARAM( int x, int y )
        {
            // Puts y in the high 16 bits and the low 16 bits of x in the low word. Example: x=100,
            // y=50 gives 50<<16 | 100 = 3276900 (0x00320064); a negative x keeps its
            // two's-complement low word, because of the mask.
            return ( y << 16 ) | ( x & 0xffff );
        }
        /// <summary>
        /// ToolTipMessageの表示状態を切り替える
        /// </summary>
        private void ShowBalloonInfo( int flag )
        {
            // The field is assigned in both constructors and never cleared in this class.
            if( m_toolTipWindow == null ) return;
            // Sends the m_ToolInfo read back after TTM_ADDTOOLW, so the control finds the same
            // tool by its hwnd and uId.
            IntPtr lp = Marshal.AllocHGlobal( Marshal.SizeOf( m_ToolInfo ) );
            Marshal.StructureToPtr( m_ToolInfo, lp, false );
            SendMessage( m_toolTipWindow.Handle, TTM_TRACKACTIVATE, flag, lp );
            // Runs for both activation and deactivation. Making the tooltip the foreground window
            // lets a later change of foreground raise DeActivated, which calls Hide.
            Win32.SetForegroundWindow( m_toolTipWindow.Handle );
            Marshal.FreeHGlobal( lp );
        }


        /// <summary>
        /// ToolTipMessageを消去する
        /// </summary>
        public void Hide()
        {
            // Returns at once when already hidden or when the wrapper's handle is no longer a
            // window, for example before the first show.
            if( m_bHidden || m_toolTipWindow == null || !Win32.IsWindow( m_toolTipWindow.Handle ) ) return;
            m_bHidden = true;
            try
            {
                // Tracking must be turned off while the handle still exists, so this comes before
                // DestroyHandle.
                ShowBalloonInfo( 0 );
                m_toolTipWindow.DestroyHandle();
                // Walks GetParent from the current foreground window up to its top-level ancestor;
                // it stays zero when no window has the foreground.
                IntPtr parentHandle = Win32.GetForegroundWindow();
                if( parentHandle != IntPtr.Zero )
                {
                    for( ; ; )
                    {
                        if( Win32.GetParent( parentHandle ) == IntPtr.Zero )
                            break;
                        parentHandle = Win32.GetParent( parentHandle );
                    }
                }
                if( m_toolTipWindow != null && m_Parent != null )
                {
                    // Climbs Control.Parent to the parent control's top-level container, such as
                    // its form.
                    Control c = m_Parent;
                    for( ; ; )
                    {
                        if( c.Parent == null )
                            break;
                        c = c.Parent;
                    }
                    // Foreground goes back to that container only when some other top-level window
                    // has it, such as the tooltip itself after ShowBalloonInfo(int).
                    if( parentHandle != c.Handle )
                    {
                        Win32.SetForegroundWindow( c.Handle );
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// タイトルを取得／設定
        /// </summary>
        public string Title
        {
            get { return m_title; }
            // Read only when the next show sends TTM_SETTITLEW; changing it while the balloon is
            // visible has no effect until then.
            set { m_title = value; }
        }
        /// <summary>
        /// アイコン種類を取得／設定
        /// </summary>
        public TooltipIcon TitleIcon
        {
            get { return m_TitleIcon; }
            // Sent as the wParam of TTM_SETTITLEW on the next show.
            set { m_TitleIcon = value; }
        }
        /// <summary>
        /// ToolTipが対象とするテキスト
        /// </summary>
        public string Text
        {
            get { return m_text; }
            // Copied into TOOLINFO.lpszText on the next show; createToolTip turns literal
            // backslash-r-backslash-n sequences into newlines before setting it.
            set { m_text = value; }
        }
        /// <summary>
        /// ToolTipMessageを表示させる対象コントロールを取得・設定
        /// </summary>
        public Control Parent
        {
            get { return m_Parent; }
            // The handle is read during show for the window parent, the tool owner and the client
            // rectangle, and in Hide to find the top-level form.
            set { m_Parent = value; }
        }
        public BalloonAlignment Align
        {
            get { return m_Alignment; }
            // Used only by Show(); Show(int, int) places the balloon at its own point.
            set { m_Alignment = value; }
        }

        /// <summary>
        /// マウスポインタの絶対位置にToolTipを出すかどうか 
        /// </summary>
        public bool UseAbsolutePositioning
        {
            get { return m_bUseAbsolutePositioning; }
            // Adds the absolute-coordinates flag to the tool when the next show builds it.
            set { m_bUseAbsolutePositioning = value; }
        }
        /// <summary>
        /// 吹き出しの軸を中央に置くかどうか
        /// </summary>
        public bool CenterStem
        {
            get { return m_bCenterStem; }
            // Adds the flag kept in TOOLTIP_ONLY_POSITION to the tool when the next show builds
            // it.
            set { m_bCenterStem = value; }
        }

        #endregion
        /// <summary>
        /// Windowsのフォアグラウンドを移行すると消えます
        /// </summary>
        public void Show()
        {
            //メッセージボックスと判別するには親コントロールがVisibleじゃないとダメ、コントロール関係なくツールチップの出せるメッセージも処理してしまう問題が発生したからだ
            if( Parent != null &&
                ( !Parent.Visible ||
                Parent.Location.X < 0 ||
                Parent.Location.Y < 0 ||
                Parent.Location.X >= SystemInformation.VirtualScreen.Width ||
                Parent.Location.Y >= SystemInformation.VirtualScreen.Height ) )
                return;

            // Removes any earlier balloon from this instance before a new window is created.
            this.Hide();
            // Builds, registers and positions the tool; the next line then shows it through
            // TTM_TRACKACTIVATE.
            ShowBalloonInfo( false );
            ShowBalloonInfo( 5000 );
        }

        /// <summary>
        /// Passes x and y straight to TTM_TRACKPOSITION and also uses them as the corner of the
        /// tool rectangle.
        /// </summary>
        public void Show(int x, int y)
        {
            //メッセージボックスと判別するには親コントロールがVisibleじゃないとダメ、コントロール関係なくツールチップの出せるメッセージも処理してしまう問題が発生したからだ
            if (Parent != null &&
                (!Parent.Visible ||
                Parent.Location.X < 0 ||
                Parent.Location.Y < 0 ||
                Parent.Location.X >= SystemInformation.VirtualScreen.Width ||
                Parent.Location.Y >= SystemInformation.VirtualScreen.Height))
                return;

            this.Hide();
            ShowBalloonInfo(false,x,y);
            ShowBalloonInfo(5000);
        }


        #region static area

        /// <summary>
        /// Created on first use and then shared by the three parameterless-position helpers.
        /// </summary>
        static ToolTipMessageCreater static_creater;

        /// <summary>
        /// InputItemでRequiredなアイテムに入力がない時に表示する
        /// </summary>
        public static void ShowToolTipInfo( Control ctrl, string text, string title )
        {
            // Sends the request only when the control exists, has a live window and is visible;
            // BeginInvoke queues createToolTip on the control's UI thread and returns at once, and
            // any exception is swallowed.
            if( static_creater == null ) static_creater = new ToolTipMessageCreater( createToolTip );
            try
            {
                if( ( ctrl != null ) && ( ctrl.Created ) && ( Win32.IsWindow( ctrl.Handle ) ) && ( ctrl.Visible ) )
                    ctrl.BeginInvoke( static_creater, new Object[]{ ctrl,
                                                            text,
                                                            title,
                                                            TooltipIcon.Info} );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same as ShowToolTipInfo, but with the warning icon.
        /// </summary>
        public static void ShowToolTipWarning( Control ctrl, string text, string title )
        {
            if( static_creater == null ) static_creater = new ToolTipMessageCreater( createToolTip );
            try
            {
                if( ( ctrl != null ) && ( ctrl.Created ) && ( Win32.IsWindow( ctrl.Handle ) ) && ( ctrl.Visible ) )
                    ctrl.BeginInvoke( static_creater, new Object[]{ ctrl,
                                                             text,
                                                             title,
                                                             TooltipIcon.Warning } );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same as ShowToolTipInfo, but with the error icon.
        /// </summary>
        public static void ShowToolTipError( Control ctrl, string text, string title )
        {
            if( static_creater == null ) static_creater = new ToolTipMessageCreater( createToolTip );
            try
            {
                if( ( ctrl != null ) && ( ctrl.Created ) && ( Win32.IsWindow( ctrl.Handle ) ) && ( ctrl.Visible ) )
                    ctrl.BeginInvoke( static_creater, new Object[]{ ctrl,
                                                             text,
                                                             title,
                                                             TooltipIcon.Error } );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Holds the only balloon made by the helpers without coordinates; each new request
        /// disposes the one before it.
        /// </summary>
        static ToolTipMessage m_currentToolTip;
        /// <summary>
        /// ToolTipＭｅｓｓａｇｅを生成し、表示する
        /// </summary>
        private static void createToolTip( Control ctrl, string text, string title, TooltipIcon icon )
        {
            // Disposing hides the earlier balloon, so at most one balloon from this family stays
            // visible.
            if( m_currentToolTip != null )
            {
                try
                {
                    m_currentToolTip.Dispose();
                    m_currentToolTip = null;
                }
                catch
                {
                }
            }
            //タイトルを変更する場合中のメッセージを変更すると表示されないため、新たに生成する。
            m_currentToolTip = new ToolTipMessage();
            m_currentToolTip.Title = title;
            m_currentToolTip.Parent = ctrl;
            m_currentToolTip.TitleIcon = icon;
            // The pattern "\\r\\n" is the four literal characters backslash, r, backslash, n, not
            // a real line break; a null text is left null.
            if( text != null ) text = text.Replace( "\\r\\n", "\n" );
            m_currentToolTip.Text = text;
            // These fixed settings replace any alignment, stem or positioning choice for
            // helper-made balloons.
            m_currentToolTip.Align = BalloonAlignment.TopLeft;
            m_currentToolTip.CenterStem = false;
            m_currentToolTip.UseAbsolutePositioning = false;
            m_currentToolTip.Show();
        }

        /// <summary>
        /// Created on first use and then shared by the three helpers that take coordinates.
        /// </summary>
        static ToolTipMessageCreater2 static_creater2;

        /// <summary>
        /// InputItemでRequiredなアイテムに入力がない時に表示する
        /// </summary>
        public static void ShowToolTipInfo(Control ctrl, string text, string title,int x,int y)
        {
            // Same checks and BeginInvoke as the helpers without coordinates, plus x and y as
            // extra arguments for the coordinate overload of createToolTip.
            if (static_creater2 == null) static_creater2 = new ToolTipMessageCreater2(createToolTip);
            try
            {
                if ((ctrl != null) && (ctrl.Created) && (Win32.IsWindow(ctrl.Handle)) && (ctrl.Visible))
                    ctrl.BeginInvoke(static_creater2, new Object[]{ ctrl,
                                                            text,
                                                            title,
                                                            TooltipIcon.Info,x,y} );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same as the coordinate ShowToolTipInfo, but with the warning icon.
        /// </summary>
        public static void ShowToolTipWarning(Control ctrl, string text, string title, int x, int y)
        {
            if (static_creater2 == null) static_creater2 = new ToolTipMessageCreater2(createToolTip);
            try
            {
                if ((ctrl != null) && (ctrl.Created) && (Win32.IsWindow(ctrl.Handle)) && (ctrl.Visible))
                    ctrl.BeginInvoke(static_creater2, new Object[]{ ctrl,
                                                             text,
                                                             title,
                                                             TooltipIcon.Warning,x,y } );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same as the coordinate ShowToolTipInfo, but with the error icon.
        /// </summary>
        public static void ShowToolTipError(Control ctrl, string text, string title, int x, int y)
        {
            if (static_creater2 == null) static_creater2 = new ToolTipMessageCreater2(createToolTip);
            try
            {
                if ((ctrl != null) && (ctrl.Created) && (Win32.IsWindow(ctrl.Handle)) && (ctrl.Visible))
                    ctrl.BeginInvoke(static_creater2, new Object[]{ ctrl,
                                                             text,
                                                             title,
                                                             TooltipIcon.Error,x,y } );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Separate from m_currentToolTip, so one balloon from each family can be visible at the
        /// same time.
        /// </summary>
        static ToolTipMessage m_currentToolTip2;

        /// <summary>
        /// ToolTipＭｅｓｓａｇｅを生成し、表示する
        /// </summary>
        private static void createToolTip(Control ctrl, string text, string title, TooltipIcon icon,int x,int y)
        {
            // Disposing hides the earlier coordinate balloon before the new one is built.
            if (m_currentToolTip2 != null)
            {
                try
                {
                    m_currentToolTip2.Dispose();
                    m_currentToolTip2 = null;
                }
                catch
                {
                }
            }
            //タイトルを変更する場合中のメッセージを変更すると表示されないため、新たに生成する。
            m_currentToolTip2 = new ToolTipMessage();
            m_currentToolTip2.Title = title;
            m_currentToolTip2.Parent = ctrl;
            m_currentToolTip2.TitleIcon = icon;
            // Same literal backslash-sequence replacement as in the other createToolTip.
            if (text != null) text = text.Replace("\\r\\n", "\n");
            m_currentToolTip2.Text = text;
            m_currentToolTip2.Align = BalloonAlignment.TopLeft;
            m_currentToolTip2.CenterStem = false;
            m_currentToolTip2.UseAbsolutePositioning = false;
            // Align is set above, but Show(int, int) places the balloon at (x, y) without reading
            // it.
            m_currentToolTip2.Show(x,y);
        }
        #endregion
    }
}
