/*
 * Extends the WinForms button with an extended-style mode. When the mode is on, the button
 * switches to popup flat style and loads a background image through Tools; when it is off, callers
 * can set their own background image. The constructor and the color setters reassign
 * EnableExtendedStyle to its current value, which reloads the image and refreshes the button.
 * mBackgroundImageOwner decides whether the control disposes its current background image when it
 * replaces it, is disposed, or loses its handle. Images assigned from outside are marked as not
 * owned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Diagnostics;
using System.Windows.Forms;


namespace WorkTracer.Windows.Forms
{
	[ToolboxBitmap(typeof(System.Windows.Forms.Button))]
	public class Button:System.Windows.Forms.Button
	{
		//是否系统的button
		private Boolean mEnableExtendedStyle = true;
		/// <summary>
		/// A change of value first drops the current background image, disposing it only when
		/// owned. Assigning the same value skips that step but still reloads the image when true,
		/// which the color setters and constructor depend on.
		/// </summary>
		public Boolean EnableExtendedStyle
		{
			get
			{
				return mEnableExtendedStyle;
			}
			set
			{
				if (mEnableExtendedStyle != value)
				{
					if (base.BackgroundImage != null)
					{
						try
						{
							if (mBackgroundImageOwner)
							{
								base.BackgroundImage.Dispose();
							}
						}
						catch
						{
						}
						base.BackgroundImage	= null;
					}

				}
				mEnableExtendedStyle = value;

				if ( mEnableExtendedStyle )
				{					
					if ( base.BackgroundImage !=null)
					{
						try
						{
							if (mBackgroundImageOwner)
							{
								base.BackgroundImage.Dispose();
							}
						}
						catch
						{
						}
						base.BackgroundImage = null;
					}
			
					this.FlatStyle=FlatStyle.Popup;
					// The load is tried twice; if both attempts return null, the background stays
					// empty.
					base.BackgroundImage=Tools.毫(儼.刉.漢(""));
					if ( base.BackgroundImage==null )
					{
						base.BackgroundImage = Tools.毫(儼.刉.漢(""));
					}
					mBackgroundImageOwner=false;
				}
				// Refresh is skipped before the handle exists, and any exception it throws is
				// swallowed.
				if ( this.Created ) 
				{
					try
					{
						Refresh();
					}
					catch
					{
					}
				}
			}
		}

		private Boolean mBackgroundImageOwner=false;

		//第一个颜色
    private Color mFirstColor;
		public Color FirstColor
		{
			get
			{
        if (mFirstColor.IsEmpty)
        {
          mFirstColor=Color.FromArgb(144,160,192);
        
        }
				return mFirstColor;
			}
			set
			{
			  mFirstColor = value;
				// Reassigning the flag to itself reapplies the extended style so the color change
				// is redrawn.
				EnableExtendedStyle = EnableExtendedStyle;
			}
		}
		
		//第二个颜色
		private Color mSecondColor;
		public Color SecondColor
		{
			get
			{
        if (mSecondColor.IsEmpty)
        {
          mSecondColor=Color.DarkGray;
        
        }
				return mSecondColor;
			}
			set
			{
			 mSecondColor = value;
				EnableExtendedStyle = EnableExtendedStyle;			
			}
		}


		//属性背景图片
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				// While the extended style is on, outside images are ignored; accepted images are
				// not owned, so this control does not dispose them.
				if (EnableExtendedStyle) return;
				mBackgroundImageOwner = false;
				base.BackgroundImage = value;
			}
		} // End of BackgroundImage property


		//构造函数
		public Button()  
		{
			InitializeComponent();
			// Process the EnableExtendedStyle flag
			EnableExtendedStyle = EnableExtendedStyle ;
		}


		/// <summary>
		/// Only an owned image is disposed, but the reference is cleared in either case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ( base.BackgroundImage != null )
				{
					if ( mBackgroundImageOwner )
						base.BackgroundImage.Dispose();
					base.BackgroundImage = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Releases an owned background image when the window handle goes away; an image that is
		/// not owned is kept.
		/// </summary>
		protected override void DestroyHandle()
		{
			if (base.BackgroundImage != null && mBackgroundImageOwner)
			{
				base.BackgroundImage.Dispose();
				base.BackgroundImage = null;
			}
			base.DestroyHandle();
		} //End of DestroyHandle



		private void InitializeComponent() 
		{
		}


	}//class
}//namespace
