/*
 * Serves a distorted JPEG for the text that AntiSpamImage encrypts into a URL. ProcessRequest
 * reads the cipher text, the size and the background colour from the query string, then decrypts
 * the text with the same application-wide password and time-based salt. It hands everything to
 * MemoryImage, which draws the picture once, in its constructor: background, coloured noise dots,
 * the text as a filled path in a contrasting colour, then a sine and cosine warp. Any bad or
 * missing parameter falls back to a default instead of failing the request.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
namespace Torbetra.Web
{
    public class ImageSecurity : IHttpHandler
    {
        #region IHttpHandler 成员
        public void ProcessRequest(HttpContext context)
        {
            // The response is marked uncacheable so each request gets a newly drawn image, and
            // buffering is off so the JPEG streams straight to the client.
            context.Response.ContentType = StringDecoder.Decode("ፀኴቈኳ");
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.BufferOutput = false;
            // Fallback text, drawn when the query has no cipher text or the cipher text fails to
            // decrypt.
            string drawString = StringDecoder.Decode("ܑ");
            if (context.Request.QueryString[StringDecoder.Decode("ᛀ")] != null && context.Request.QueryString[StringDecoder.Decode("ᛀ")] != "")
            {
                string strParameter = context.Request.QueryString[StringDecoder.Decode("ᛀ")].ToString();
                // One character in the parameter is swapped for another before Decrypt does the
                // Base64 decode.
                strParameter = strParameter.Replace(StringDecoder.Decode("ᙽ"), StringDecoder.Decode("ᚈ"));
                try
                {
                    string encrypt_flag_string = StringDecoder.Decode("刎刏刑刌冎刑");
                    try
                    {
                        // Unlike Generate, this only reads the shared password; if the entry is
                        // missing, the built-in default is used, the same one Generate falls back
                        // to.
                        if (HttpContext.Current.Application[StringDecoder.Decode("刎刏")] != null)
                        {
                            encrypt_flag_string = (string)(HttpContext.Current.Application[StringDecoder.Decode("刎刏")]);
                        }
                    }
                    catch
                    {
                    }
                    // The salt is rebuilt from the current time with the same pattern as in
                    // Generate, so a URL decrypts only while that formatted time is unchanged; any
                    // failure leaves the fallback text.
                    drawString = TextCipher.Decrypt(strParameter, encrypt_flag_string, System.Text.Encoding.Unicode.GetBytes(System.DateTime.Now.ToString(StringDecoder.Decode("刋刍刍刍刋刍刏"))));
                }
                catch { }
            }
            // Default size in pixels, also used when a supplied value cannot be parsed or is out
            // of range.
            int width = 120;
            int height = 50;
            if (context.Request.QueryString[StringDecoder.Decode("ᛔ")] != null && context.Request.QueryString[StringDecoder.Decode("ᛔ")] != "")
            {
                try
                {
                    // Convert.ToInt32 throws on non-numeric text or overflow, and the catch keeps
                    // the default.
                    width = Convert.ToInt32(context.Request.QueryString[StringDecoder.Decode("ᛔ")]);
                }
                catch
                {
                }
            }
            if (context.Request.QueryString[StringDecoder.Decode("ᛅ")] != null && context.Request.QueryString[StringDecoder.Decode("ᛅ")] != "")
            {
                try
                {
                    height = Convert.ToInt32(context.Request.QueryString[StringDecoder.Decode("ᛅ")]);
                }
                catch
                {
                }
            }
            // a size out of this range would exhaust memory or fail to draw: the default is kept
            if (width < 16 || width > 1000) width = 120;
            if (height < 16 || height > 1000) height = 50;
            //文字背景色
            Color oBackgroundColor = System.Drawing.Color.White;
            if (context.Request.QueryString[StringDecoder.Decode("ᚿᛁ")] != null && context.Request.QueryString[StringDecoder.Decode("ᚿᛁ")] != "")
            {
                try
                {
                    string strH = context.Request.QueryString[StringDecoder.Decode("ᚿᛁ")].ToString();
                    // A fixed prefix is put in front of the supplied value before
                    // ColorTranslator.FromHtml parses it; a colour that cannot be parsed leaves
                    // the background white.
                    strH = strH.Insert(0, StringDecoder.Decode("\u1680"));
                    oBackgroundColor = System.Drawing.ColorTranslator.FromHtml(strH);
                }
                catch
                {
                }
            }
            // The image is fully drawn inside this constructor; Dispose then releases the bitmap
            // once it has been written to the response.
            MemoryImage mi = new MemoryImage(drawString, oBackgroundColor, width, height);
            mi.Image.Save(context.Response.OutputStream, ImageFormat.Jpeg);
            mi.Dispose();
        }

        /// <summary>
        /// Reuse is possible because the handler has no fields, and all per-request data lives in
        /// locals.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Owns one Bitmap generated from the given text, background colour and size; the caller must
    /// call Dispose to free it.
    /// </summary>
    internal class MemoryImage
    {
        #region "成员变量"
        private string mstrString;
        private System.Drawing.Color mBackgroundColor;
        private int mintWidth;
        private int mintHeight;
        private Bitmap mbImage;
        #endregion
        #region "属性"
        public string Text
        {
            get
            {
                return mstrString;
            }
        }
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return mBackgroundColor;
            }
        }
        public Bitmap Image
        {
            get
            {
                return mbImage;
            }
        }
        public int Width
        {
            get
            {
                return mintWidth;
            }
        }
        public int Height
        {
            get
            {
                return mintHeight;
            }
        }
        #endregion
        #region "公开方法"
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="s"></param>
        /// <param name="bc"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public MemoryImage(
           string s,
           Color bc,
           int width,
           int height)
        {
            this.mstrString = s;
            this.mBackgroundColor = bc;
            this.mintWidth = width;
            this.mintHeight = height;
            GeneratedImage();
        }
        #endregion
        #region 释放资源
        /// <summary>
        /// 析构函数
        /// </summary>
        ~MemoryImage()
        {
            // The finalizer passes false, which frees nothing; only an explicit Dispose releases
            // the bitmap.
            Dispose(false);
        }
        /// <summary>
        /// Release资源
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed first, so the finalizer will not run later for an object
            // that has already been disposed.
            GC.SuppressFinalize(this);
            Dispose(true);
        }
        /// <summary>
        /// Release资源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                mbImage.Dispose();
            }
        }
        #endregion

        #region "私有函数"
        /// <summary>
        /// Candidate typefaces, created anew for every MemoryImage; one is picked at random for
        /// each image.
        /// </summary>
        System.Drawing.FontFamily[] fonts = { new
        System.Drawing.FontFamily("Times New Roman"),
        new System.Drawing.FontFamily("Georgia"),
                                   new System.Drawing.FontFamily("Arial"),
                                   new System.Drawing.FontFamily("Comic Sans MS") };

        /// <summary>
        /// 生成图片
        /// </summary>
        private void GeneratedImage()
        {
            // 32-bit ARGB is used because SetPixel, which the noise and the warp both rely on,
            // throws on indexed pixel formats.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(this.mintWidth,
                                          this.mintHeight,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g =
             System.Drawing.Graphics.FromImage(image);
            Rectangle rect = new Rectangle(0, 0, this.mintWidth, this.mintHeight);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(this.mBackgroundColor))
            {
                // After the background fill, the noise loop runs width * height / 40 times, for
                // example 150 dots on the default 120 by 50 image.
                g.FillRectangle(brush, rect);//填充图片
                                             //绘制噪点

                for (int i = 0; i <
                     (this.mintHeight * this.mintWidth) / 40; i++)
                {
                    int x = TrueRandom.Next(mintWidth - 2);
                    int y = TrueRandom.Next(mintHeight - 2);
                    int tx = 4 * ((x + 1) / 4) - 1;
                    int ty = 4 * ((y + 1) / 4) - 1;
                    if (tx < this.mintWidth && ty < this.mintHeight)
                    {
                        int red = TrueRandom.Next(255);
                        int green = TrueRandom.Next(255);
                        int blue = TrueRandom.Next(255);
                        Pen p = new System.Drawing.Pen(Color.FromArgb(red, green, blue));
                        // Each dot is three pixels in an L shape whose corner snaps to the grid 2,
                        // 5, 8, and so on. For x = 10, (10 - 2) / 3 * 3 + 2 = 8, so pixels (8,
                        // y'), (9, y') and (8, y' + 1) are set. Because x is at most width - 2,
                        // the corner is at most width - 2 and its neighbour at most width - 1, so
                        // SetPixel stays in bounds. The same holds for y.
                        image.SetPixel(((x - 2) / 3 * 3) + 2, ((y - 2) / 3 * 3) + 2, Color.FromArgb(red, green, blue));
                        image.SetPixel(((x - 2) / 3 * 3) + 2 + 1, ((y - 2) / 3 * 3) + 2, Color.FromArgb(red, green, blue));
                        image.SetPixel(((x - 2) / 3 * 3) + 2, ((y - 2) / 3 * 3) + 2 + 1, Color.FromArgb(red, green, blue));
                    }
                }
            }

            //使用随机的字体
            int intFontSize = (this.mintWidth * 2) /
            this.mstrString.Length;
            // The starting font size is twice the width divided by the text length, for example
            // 120 * 2 / 4 = 60 for four characters; Next(fonts.Length - 1) yields 0 to 3, so any
            // of the four families can be chosen.
            System.Drawing.FontFamily family = fonts[TrueRandom.Next(fonts.Length - 1)];
            Font font = new System.Drawing.Font(family,
                        intFontSize);
            SizeF totalSize = new SizeF(0f, 0f);
            SizeF containerSize = new SizeF(this.mintWidth,
                                           this.mintHeight);
            //当字符串长度大于图片宽度的时候使用递归计算字体的
            //大小
            while ((intFontSize > 2 && (totalSize = g.MeasureString(this.mstrString, font)).Width > containerSize.Width)
                   || totalSize.Height > containerSize.Height)
            {
                //字体大小递减
                font.Dispose();
                // Each pass lowers the size by 2, for example 60, 58, 56, and the text is
                // re-measured only while the size is above 2; the loop ends once the text fits the
                // image's width and height.
                font = new System.Drawing.Font(family, intFontSize -= 2);
            }
            //绘制字符串
            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // The string is added as a path centred in the whole image rectangle at the final font
            // size, so it can be filled and then warped along with the other pixels.
            path.AddString(this.mstrString,
                           font.FontFamily,
                           (int)font.Style,
                           font.Size,
                           rect,
                           sFormat);
            //此处要注意torgb的转换
            //第一步转换为256色
            int i256 = System.Convert.ToInt32(this.mBackgroundColor.R);
            //第二步转换对应的RGB序列
            int iRed = TrueRandom.Next(255);
            int iGreen = TrueRandom.Next(255);
            int iBlue = TrueRandom.Next(255);
            // Redraws the red channel until it is more than 20 away from the background's red, so
            // the text contrasts at least on that channel. On the default white background (R =
            // 255), values 235 to 255 are rejected, leaving 0 to 234. Green and blue are not
            // constrained.
            while ((iRed >= i256 && iRed - 20 <= i256) || (iRed < i256 && iRed + 20 >= i256))
            {
                iRed = TrueRandom.Next(0, 255);
            }
            SolidBrush strBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(iRed, iGreen, iBlue));
            g.FillPath(strBrush, path);
            //填充图片
            double distortion = TrueRandom.Next(5, 10) * (TrueRandom.Next(10) == 1 ? 1 : -1);
            // The warp reads from a copy so that every source pixel is still unwarped; reading
            // from image itself would pick up pixels already moved. The distortion set just before
            // is 5 to 10 in size, and it is positive only when Next(10) returns 1, one of eleven
            // outcomes, so it is usually negative.
            using (Bitmap copy = (Bitmap)image.Clone())
            {
                for (int i = 0; i < this.mintHeight; i++)
                {
                    for (int j = 0; j < this.mintWidth; j++)
                    {
                        // Each destination pixel (j, i) takes its colour from a source shifted
                        // horizontally by a sine of the row and vertically by a cosine of the
                        // column; for example, with distortion -7 at row 42, sin(π/2) = 1 gives
                        // intX = j - 7.
                        int intX = (int)(j + distortion * Math.Sin(Math.PI * i / 84.0));
                        int intY = (int)(i + distortion * Math.Cos(Math.PI * j / 44.0));
                        // A source coordinate outside the image is set to 0, not to the nearest
                        // edge. In the example above, columns j < 7 of that row all copy column 0.
                        if (intX < 0 || intX >= this.mintWidth)
                        {
                            intX = 0;
                        }
                        if (intY < 0 || intY >= this.mintHeight)
                        {
                            intY = 0;
                        }
                        Color color = copy.GetPixel(intX, intY);
                        image.SetPixel(j, i, color);
                    }
                }
            }
            // The font, brush and graphics are released here, while the bitmap is kept in mbImage
            // and freed by Dispose.
            font.Dispose();
            strBrush.Dispose();
            g.Dispose();
            this.mbImage = image;
        }
        #endregion
    }
}
