/*
 * Owner-draws the rows of a custom menu. A row gets a colored gradient strip on the left for icons
 * and check marks, its text, and an optional right-aligned shortcut. DrawItem is the only entry
 * point and draws in a fixed order: background, check box, text with shortcut, then icon. Each
 * later layer paints over the earlier ones. Colors derive from the item's first color through
 * Torbetra.Windows.ColorHelper.GetDeltaColor, and sizes from its GradientAreaWidth. The
 * alpha-reducing image attributes for disabled icons are built once and shared by every later
 * call.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
    internal class MenuItemPainter
    {        
        private static ColorMatrix disabledMatrix;

        private static ImageAttributes disabledAttributes;

        public static void DrawItem(DrawItemEventArgs o, MenuItem k)
        {
            // Only an enabled, selected item gets the highlight. A selected disabled item falls to
            // the else branch and looks like an unselected one.
            if ((o.State & DrawItemState.Selected) == DrawItemState.Selected && k.Enabled) {
                DrawSelection(o, k);
            } else {
                using (SolidBrush brush = new SolidBrush(System.Drawing.Color.White)) {
                    o.Graphics.FillRectangle(brush, o.Bounds);
                }

                DrawGradientArea(o, k);
            }
            if ((o.State & DrawItemState.Checked) == DrawItemState.Checked) {
                DrawCheck(o, k);
            }
            DrawText(o, k);

            // The icon is drawn last with high-quality smoothing. The caller's smoothing mode is
            // restored afterwards, so it leaks into no later drawing.
            SmoothingMode smode = o.Graphics.SmoothingMode;
            o.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            DrawIcon(o, k);
            o.Graphics.SmoothingMode = smode;
        }

        private static void DrawText(DrawItemEventArgs o, MenuItem k)
        {
            // A "-" item is a separator: a gray line across the vertical middle, from just right
            // of the gradient strip to the right edge. The early return skips the text and
            // shortcut.
            if(k.Text=="-")	{
                using(Pen p=new Pen(Color.Gray)){
                    o.Graphics.DrawLine(p,o.Bounds.X+Torbetra.Windows.ColorHelper.GradientAreaWidth+1,o.Bounds.Y+o.Bounds.Height/2,o.Bounds.Width,o.Bounds.Y+o.Bounds.Height/2);
                }
                return;
            }
            
            using(Brush textBrush=new SolidBrush((k.Enabled)?Torbetra.Windows.ColorHelper.TextColor:Torbetra.Windows.ColorHelper.TextDisabledColor))
            using (StringFormat sFormat = new StringFormat()) {
                sFormat.LineAlignment = StringAlignment.Center;
                RectangleF rectStr = new Rectangle(Torbetra.Windows.ColorHelper.GradientAreaWidth + 2, o.Bounds.Y, o.Bounds.Width, o.Bounds.Height);

                // Only the text before the first tab is drawn left-aligned, starting two pixels
                // right of the strip.
                string normalText = k.Text.Split('\t')[0];
                o.Graphics.DrawString(normalText, Torbetra.Windows.ColorHelper.menuFont, textBrush, rectStr,sFormat);
                if (k.Text.IndexOf("\t") >= 0) {
                    // the text after the tab (the shortcut's) ends at the right edge, where DrawShortcut puts a shortcut
                    string todrawt=k.Text.Substring(k.Text.IndexOf("\t")+1);
                    sFormat.Alignment = StringAlignment.Far;
                    // Right alignment in a rectangle narrowed by twice the strip width keeps the
                    // tab text clear of the right margin.
                    rectStr.Width = o.Bounds.Width - 2 * Torbetra.Windows.ColorHelper.GradientAreaWidth;
                    o.Graphics.DrawString(todrawt,Torbetra.Windows.ColorHelper.menuFont,textBrush,rectStr,sFormat);
                }
                DrawShortcut(o, k);
            }
        }

        private static void DrawShortcut(DrawItemEventArgs o, MenuItem k)
        {
            // Nothing is drawn when the item has no shortcut or ShowShortcut is off.
            if((int) k.Shortcut!=0 && k.ShowShortcut) {
                SizeF size = o.Graphics.MeasureString(k.Shortcut.ToString(), Torbetra.Windows.ColorHelper.menuFont);
                // The box is as wide as the measured text plus 5 pixels and ends one strip width
                // from the right edge. With Bounds.Width 200, a 40-pixel string and a 24-pixel
                // strip, it starts at x 136 and is 45 wide.
                Rectangle rectangle = new Rectangle(
                    o.Bounds.Width - System.Convert.ToInt32(size.Width) - Torbetra.Windows.ColorHelper.GradientAreaWidth,
                    o.Bounds.Y,
                    Convert.ToInt32(size.Width) + 5,
                    o.Bounds.Height);
                using (Brush sBrush = new SolidBrush((k.Enabled) ? Torbetra.Windows.ColorHelper.TextColor : Torbetra.Windows.ColorHelper.TextDisabledColor))
                using (StringFormat sFormat = new StringFormat()) {
                    sFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
                    sFormat.LineAlignment = StringAlignment.Center;

                    o.Graphics.DrawString(k.Shortcut.ToString(), Torbetra.Windows.ColorHelper.menuFont, sBrush, rectangle,sFormat);
                }
            }
        } 
        
        
        private static void DrawGradientArea(DrawItemEventArgs o, MenuItem k)
        {
            Rectangle leftRect = new Rectangle(
                o.Bounds.X,
                o.Bounds.Y,
                Torbetra.Windows.ColorHelper.GradientAreaWidth,
                o.Bounds.Height);

            Color c=MenuItem.GetFirstColor(k);
            // The brush rectangle is one pixel high because a horizontal gradient varies only with
            // x. The strip fades from the lightened color at its left edge to the item's first
            // color at its right edge.
            using (Brush brush = new LinearGradientBrush(new Rectangle(0, 0, Torbetra.Windows.ColorHelper.GradientAreaWidth, 1),Torbetra.Windows.ColorHelper.GetDeltaColor(c,80),c, LinearGradientMode.Horizontal)) {
                o.Graphics.FillRectangle(brush, leftRect);  
            }
        }

        private static void DrawIcon(DrawItemEventArgs o, MenuItem k)
        {
            Image icon = MenuItem.GetImage(k);
            if(icon!=null)	{
                // Icons larger than 16 pixels are drawn at 16 and centered in the strip. For a
                // 32×32 icon, a 24-pixel strip and a 22-pixel row, x = X + 4 and y = Y + 3.
                int width =(icon.Width>16)?16:icon.Width;
                int height=(icon.Height>16)?16:icon.Height;
                int x=o.Bounds.X+(Torbetra.Windows.ColorHelper.GradientAreaWidth/2-width/2);
                int y=o.Bounds.Y+(o.Bounds.Height-height)/2;
                if(k.Enabled) {
                    o.Graphics.DrawImage(icon,x,y,width,height);  
                    return;
                }

                // The shared attributes are created on the first disabled icon and reused
                // afterwards. The colors are kept and only alpha is scaled.
                if (disabledMatrix == null) {
                    disabledMatrix = new ColorMatrix();
                    disabledMatrix.Matrix00 = 1; //红 
                    disabledMatrix.Matrix11 = 1; //绿 
                    disabledMatrix.Matrix22 = 1; //蓝 
                    disabledMatrix.Matrix33 = 0.4F; //透明度 
                    disabledMatrix.Matrix44 = 1;
                    disabledAttributes = new ImageAttributes();
                    disabledAttributes.SetColorMatrix(disabledMatrix);
                }

                Rectangle area = new Rectangle(x, y, width, height);
                o.Graphics.DrawImage(icon, 
                    area, 
                    0, 
                    0, 
                    width, 
                    height, 
                    GraphicsUnit.Pixel, 
                    disabledAttributes);
            }
        }

        private static void DrawSelection(DrawItemEventArgs o, MenuItem k)
        {
            // The row is filled with a lightened first color and outlined with a much darker one.
            // The outline is one pixel smaller in each direction because DrawRectangle covers
            // width + 1 pixels.
            if(k.Enabled) {
                Color c=MenuItem.GetFirstColor(k);
                using(Pen pen=new Pen(Color.Gray)){
                    using(Pen p=new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(c,-140),1))	{
                        using(Brush b=new SolidBrush(Torbetra.Windows.ColorHelper.GetDeltaColor(c,50))){
                            o.Graphics.FillRectangle(b,o.Bounds);
                            o.Graphics.DrawRectangle(p,o.Bounds.X,o.Bounds.Y,o.Bounds.Width-1,o.Bounds.Height-1);
                        }
                    }
                }
            }
        }

        private static void DrawCheck(DrawItemEventArgs o, MenuItem k)
        {
            // The check box is a square one pixel narrower than the strip. Its height is capped
            // below the row height so it fits inside the row.
            int halfWidth=Torbetra.Windows.ColorHelper.GradientAreaWidth-1;
            int halfHeight=Torbetra.Windows.ColorHelper.GradientAreaWidth-1;
            if((o.State & DrawItemState.Selected)==DrawItemState.Selected)	{
                halfWidth=Torbetra.Windows.ColorHelper.GradientAreaWidth-1;
            }
            if(halfHeight>=o.Bounds.Height) {
                halfHeight=o.Bounds.Height-1;
            }
            Image icon=MenuItem.GetImage(k);
            SmoothingMode smode=o.Graphics.SmoothingMode;
            // Smoothing is off here so the box edges and tick lines stay one pixel sharp. The
            // previous mode is restored at the end.
            o.Graphics.SmoothingMode=SmoothingMode.None;
            Rectangle halfRect=new Rectangle(0,0,0,0);
            // A selected item gets the full box and an unselected one a box inset by one pixel on
            // each side. Without an icon the box starts at Bounds.X; with an icon it starts at x 0
            // or 1.
            if(icon==null) {
                if((o.State & DrawItemState.Selected)==DrawItemState.Selected)	{
                    halfRect=new Rectangle(
                        o.Bounds.X,
                        o.Bounds.Y+(o.Bounds.Height-halfHeight)/2,
                        halfWidth,
                        halfHeight);
                } else {
                    halfRect=new Rectangle(
                        o.Bounds.X+1,
                        o.Bounds.Y+(o.Bounds.Height-halfHeight)/2+1,
                        halfWidth-2,
                        halfHeight-2);
                }
            } else {
                if((o.State & DrawItemState.Selected)==DrawItemState.Selected)	{
                    halfRect=new Rectangle(
                        0,
                        o.Bounds.Y+(o.Bounds.Height-halfHeight)/2,
                        halfWidth,
                        halfHeight);
                } else {
                    halfRect=new Rectangle(
                        1,
                        o.Bounds.Y+(o.Bounds.Height-halfHeight)/2+1,
                        halfWidth-2,
                        halfHeight-2);
                }
            }

            Color c=MenuItem.GetFirstColor(k);
            using(Brush brush=new SolidBrush(Torbetra.Windows.ColorHelper.GetDeltaColor(c,50)))
            using (Pen blackPen = new Pen(Color.Black, 1)) 
            using(Pen p=new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(c,-60),1)) {
                o.Graphics.FillRectangle(brush,halfRect);
                o.Graphics.DrawRectangle(p,halfRect);
                // The check mark is drawn only when there is no icon, as two lines stacked three
                // times one pixel apart to make it three pixels thick. For i = 0, top = Y + 11 and
                // the tick runs (X+7, Y+13) → (X+9, Y+15) → (X+14, Y+10).
                if (icon == null) {
                    for (int i = 0x0; i < 3; i++) {

                        int leftPoint = o.Bounds.X + 7;//三个点离最左边的距离
                        int top = (o.Bounds.Y + 9 - i) + 2;

                        o.Graphics.DrawLine(blackPen, leftPoint, top + 2, leftPoint + 2, top + 4);
                        o.Graphics.DrawLine(blackPen, leftPoint + 2, top + 4, leftPoint + 7, top - 1);
                    }
                }
            }
            o.Graphics.SmoothingMode=smode;
        }
    }
}
