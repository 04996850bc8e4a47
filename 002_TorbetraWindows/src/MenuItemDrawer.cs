/*
 * Owner-draws one MenuItem for a DrawItem event. DrawItem first paints a background: a selection
 * highlight, or white with a gradient strip on the left. Then it adds a check box when the item is
 * checked, then the text and shortcut, and last the item image under high-quality smoothing. Each
 * layer paints over the ones before it, so the steps have to run in this order. Per-item colour
 * and image come from MenuItem.GetFirstColor and MenuItem.GetImage, and widths and font come from
 * ColorHelper. The only state kept between calls is the image attributes used to fade disabled
 * images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Torbetra.Windows
{
	#region 父菜单项自绘ParentMenuDrawing
	class MenuItemDrawer {
		/// <summary>
		/// Both fields are set together the first time a disabled image is drawn, and are reused
		/// for every later disabled item.
		/// </summary>
		private static System.Drawing.Imaging.ColorMatrix disabledMatrix = null;
		private static System.Drawing.Imaging.ImageAttributes disabledAttributes = null;
		public static void DrawItem(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			// Only enabled items get the highlight. A selected but disabled item falls through to
			// the white background and gradient strip.
			if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected && mi.Enabled) {
				DrawSelection(e, mi);
			}
			else {
				using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
					e.Graphics.FillRectangle(whiteBrush, e.Bounds);
				}
				DrawGradientArea(e, mi);
			}

			if ((e.State & System.Windows.Forms.DrawItemState.Checked) == System.Windows.Forms.DrawItemState.Checked) {
				DrawCheck(e, mi);
			}

			DrawText(e, mi);//文本和快捷键

			// The smoothing mode is saved and restored so the high-quality setting covers only the
			// image and stays out of later drawing on the same Graphics.
			SmoothingMode oldSmooth = e.Graphics.SmoothingMode;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			DrawMenuImage(e, mi);//图片
			e.Graphics.SmoothingMode = oldSmooth;
		}

		private static void DrawText(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
            // When the text equals this 嚛 result, the item draws a gray horizontal line through
            // its vertical middle, starting one pixel right of the gradient strip. It draws no
            // text and no shortcut.
            if (mi.Text == 儸.兢.嚛("ᚊ")) {
                using (Pen pen = new Pen(Color.Gray))
                {
                    e.Graphics.DrawLine(pen, e.Bounds.X + ColorHelper.GradientAreaWidth + 1, e.Bounds.Y + e.Bounds.Height / 2, e.Bounds.Width, e.Bounds.Y + e.Bounds.Height / 2);
                }
            }
            else {
                using (Brush brush = new SolidBrush(mi.Enabled ? ColorHelper.TextColor : ColorHelper.TextDisabledColor)) {
                    using (StringFormat format = new StringFormat()) {
                        format.LineAlignment = StringAlignment.Center;
                        // Text starts 2 pixels right of the gradient strip, and
                        // LineAlignment.Center centres it vertically in the item.
                        RectangleF rectText = new Rectangle(ColorHelper.GradientAreaWidth + 2, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                        // The text is drawn once with every copy of the "ᚃ" result removed. If
                        // that result is present, a second string is drawn over the same rectangle
                        // from the same left edge: the text up to its first occurrence, followed
                        // by the "ᚼ" result.
                        string  normalText = mi.Text.Replace(儸.兢.嚛("ᚃ"), "");
                        e.Graphics.DrawString(normalText, ColorHelper.menuFont, brush, rectText, format);

                        if (mi.Text.IndexOf(儸.兢.嚛("ᚃ")) >= 0) {
                            string s = mi.Text.Substring(0, mi.Text.IndexOf(儸.兢.嚛("ᚃ"))) + 儸.兢.嚛("ᚼ");
                            e.Graphics.DrawString(s, ColorHelper.menuFont, brush, rectText, format);
                        }
                        //绘制快捷键
                        DrawShortcut(e, mi);
                    }

                }
            }

		}

		private static void DrawShortcut(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			// A Shortcut value of 0 is Shortcut.None. So only items with an assigned shortcut and
			// ShowShortcut set get the right-hand label, and the label is the enum name from
			// ToString.
			if ((int)mi.Shortcut != 0 && mi.ShowShortcut) {
				SizeF size = e.Graphics.MeasureString(mi.Shortcut.ToString(), ColorHelper.menuFont);

			    // The left edge sits the measured width plus the strip width in from the right,
			    // and the box is 5 pixels wider than the text. Example: width 200, text 60 and
			    // strip 24 give X 116 and width 65.
			    Rectangle rectf = new Rectangle(e.Bounds.Width - Convert.ToInt32(size.Width) - ColorHelper.GradientAreaWidth, e.Bounds.Y, (Convert.ToInt32(size.Width) + 5), e.Bounds.Height);

				using (Brush brush = new SolidBrush(mi.Enabled? ColorHelper.TextColor : ColorHelper.TextDisabledColor)) {
					using (StringFormat shortcutFormat = new StringFormat()) {
						// The right-to-left flag makes near alignment fall on the right, so the
						// label hugs the right side of its box.
						shortcutFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
						shortcutFormat.LineAlignment = StringAlignment.Center;
						e.Graphics.DrawString(mi.Shortcut.ToString(), ColorHelper.menuFont, brush, rectf, shortcutFormat);
					}
				}
			}

		}

		private static void DrawGradientArea(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			Rectangle gradientRect = new Rectangle(e.Bounds.X, e.Bounds.Y, ColorHelper.GradientAreaWidth, e.Bounds.Height);

			Color firstColor = MenuItem.GetFirstColor(mi);

			// The brush rectangle starts at 0,0 and is 1 pixel tall; with a horizontal gradient
			// only its X span matters. Colour runs from GetDeltaColor(firstColor, 80) on the left
			// to firstColor on the right, and it lines up with the strip when e.Bounds.X is 0.
			using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, ColorHelper.GradientAreaWidth, 1), ColorHelper.GetDeltaColor(firstColor, 80), firstColor, LinearGradientMode.Horizontal)) {
				e.Graphics.FillRectangle(brush, gradientRect);
			}

		}

		private static void DrawMenuImage(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			Image img = MenuItem.GetImage(mi);
			if (img != null) {
				// Each side is capped at 16 separately, so aspect ratio is not kept. The image is
				// centred horizontally in the strip and vertically in the item. Example: strip 24,
				// height 22 and a 16x16 image give left X+4 and top Y+3.
				int imgWidth = (img.Width > 16) ? 16 : img.Width;
				int imgHeight = (img.Height > 16) ? 16 : img.Height;
				int iImageLeft = e.Bounds.X + (ColorHelper.GradientAreaWidth / 2 - imgWidth / 2);
				int iImageTop = e.Bounds.Y + (e.Bounds.Height - imgHeight) / 2;
				if (mi.Enabled) {
					e.Graphics.DrawImage(img, iImageLeft, iImageTop, imgWidth, imgHeight);
				}
				else {
					//Disable菜单项
					if (disabledMatrix == null) {
						disabledMatrix = new System.Drawing.Imaging.ColorMatrix();
						// The matrix keeps RGB unchanged and scales alpha by 0.4, so disabled
						// images draw at 40 percent of their opacity.
						disabledMatrix.Matrix00 = 1.0F; disabledMatrix.Matrix11 = 1.0F; disabledMatrix.Matrix22 = 1.0F;
						disabledMatrix.Matrix33 = 0.4F; disabledMatrix.Matrix44 = 1.0F;

						disabledAttributes = new System.Drawing.Imaging.ImageAttributes();
						disabledAttributes.SetColorMatrix(disabledMatrix);
					}

					Rectangle rc = new Rectangle(iImageLeft, iImageTop, imgWidth, imgHeight);
					// The enabled branch scales the whole image into the box. This overload
					// instead takes only the top-left imgWidth by imgHeight source pixels.
					e.Graphics.DrawImage(img, rc, 0, 0, imgWidth, imgHeight,GraphicsUnit.Pixel, disabledAttributes);
				}
			}
		}

		private static void DrawSelection(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			// Fills with GetDeltaColor(firstColor, 50) and draws a 1-pixel border in
			// GetDeltaColor(firstColor, -140). Width and height are reduced by one because
			// DrawRectangle draws one pixel past the right and bottom of the given size.
			if (mi.Enabled) {
				Color firstColor = MenuItem.GetFirstColor(mi);
				Pen selectPen = new Pen(Color.Gray);
				Pen selectPen2 = new Pen(ColorHelper.GetDeltaColor(firstColor, -140), 1.0F);
				Brush brush = new SolidBrush(ColorHelper.GetDeltaColor(firstColor, 50));

				try {
					e.Graphics.FillRectangle(brush, e.Bounds);
					e.Graphics.DrawRectangle(selectPen2, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
				}
				finally {
					selectPen.Dispose();
					selectPen2.Dispose();
					brush.Dispose();
				}
			}
		}



		private static void DrawCheck(System.Windows.Forms.DrawItemEventArgs e, System.Windows.Forms.MenuItem mi) {
			// The box is square and one pixel narrower than the strip, and its height is clamped
			// to the item height minus one.
			int iBoxWidth = ColorHelper.GradientAreaWidth - 1;//方框的宽度
			int iBoxHeight = ColorHelper.GradientAreaWidth - 1;//方框的高度

            if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) {
				iBoxWidth = ColorHelper.GradientAreaWidth - 1;
			}

            if (iBoxHeight >= e.Bounds.Height) {
				iBoxHeight = e.Bounds.Height - 1;
			}

            Image img = MenuItem.GetImage(mi);
			SmoothingMode oldSmooth = e.Graphics.SmoothingMode;
			// Smoothing is turned off so box edges and check strokes stay crisp single pixels; it
			// is restored at the end.
			e.Graphics.SmoothingMode = SmoothingMode.None;
			//绘制边框并填充
            Rectangle rcBox;
            // Without an image the box starts at e.Bounds.X, and with one at absolute X 0.
            // Selected items get the full box; unselected ones are inset 1 pixel on every side.
            // Example: strip 24 and height 22 give a 23 box clamped to 21, top Y+0 when selected,
            // or 19x19 at Y+1 otherwise.
            if (img == null) {
				if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) {
					rcBox = new Rectangle(e.Bounds.X, e.Bounds.Y + (e.Bounds.Height - iBoxHeight) / 2, iBoxWidth, iBoxHeight);
				}
				else {
					rcBox = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + (e.Bounds.Height - iBoxHeight) / 2 + 1, iBoxWidth - 2, iBoxHeight - 2);
				}
			}
			else {
				if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected) {
					rcBox = new Rectangle(0, e.Bounds.Y + (e.Bounds.Height - iBoxHeight) / 2, iBoxWidth, iBoxHeight);
				}
				else {
					rcBox = new Rectangle(1, e.Bounds.Y + (e.Bounds.Height - iBoxHeight) / 2 + 1, iBoxWidth - 2, iBoxHeight - 2);
				}
			}

			Color firstColor = MenuItem.GetFirstColor(mi);

#region 填充

			Brush brushBox = new SolidBrush(ColorHelper.GetDeltaColor(firstColor, 50));

			try {
				
				Pen borderPen = new Pen(Color.Black, 1.0F);//边框线
				Pen outPen = new Pen(ColorHelper.GetDeltaColor(firstColor, -60), 1.0F);	

				try {
					e.Graphics.FillRectangle(brushBox, rcBox);
					e.Graphics.DrawRectangle(outPen, rcBox);

					// The tick is drawn only when there is no image; with an image, the box just
					// sits behind the image, which DrawItem paints later. Three passes shift the
					// strokes up one pixel each for a 3-pixel-thick mark. Each pass draws 2 right
					// and 2 down, then 5 right and 5 up. The offsets are fixed and do not scale
					// with the strip width.
					if (img == null) {
                        for (int iTimes = 0; iTimes < 3; iTimes++)
                        {
                            int iLeft = e.Bounds.X + 7, iTop = e.Bounds.Y + 9 - iTimes + 2;
                            e.Graphics.DrawLine(borderPen, iLeft, iTop + 2, iLeft + 2, iTop + 4);
                            e.Graphics.DrawLine(borderPen, iLeft + 2, iTop + 4, iLeft + 7, iTop - 1);
                        }
                    }
				}
				finally {
					// The nested finally blocks free the pens and the brush even if a draw call
					// throws.
					borderPen.Dispose();
					outPen.Dispose();					
				}
			}
			finally {
				brushBox.Dispose();
			}
#endregion

			e.Graphics.SmoothingMode = oldSmooth;
		}

	}
	#endregion
}
