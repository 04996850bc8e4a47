/*
 * Renders a flame-like animation over a PictureBox. The Image is copied into a FastBitmap. Each
 * frame, disturb averages neighbouring pixels taken from rows below, copies the result into the
 * bitmap and reseeds the bottom four rows with random orange tones, so colour climbs up the
 * picture. InitEngine starts a 17 ms draw timer and, with auto rain, a droplet timer. Clicks,
 * SetDrop and droplet ticks call DisturbHeight to stamp cosine mounds into a two-plane height
 * buffer and set _needUpdate, which gates each draw tick. WndProc paints the bitmap itself,
 * centring it for CenterImage, and CloseEngineData tears everything down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Torbetra.Drawing;
using System.Threading;
using System.Runtime.InteropServices;

namespace Torbetra.Windows.Forms
{
    [ToolboxBitmap(typeof(PictureBox))]
    public class FireBox : PictureBox
    {
        /// <summary>
        /// Win32 message numbers intercepted by WndProc; WM_CLOSE is consumed there without
        /// reaching the base handler.
        /// </summary>
        private const int WM_CREATE = 0x0001;
        private const int WM_DESTROY = 0x0002;
        private const int WM_PAINT = 0x000F;
        private const int WM_CLOSE = 0x0010;
        private const int WM_ERASEBKGND = 0x0014;

        private bool _enableAutoRain;
        private int _imageWidth;
        private int _imageHeight;
        /// <summary>
        /// Two height planes per pixel, indexed [x, y, plane], allocated as width × height × 2
        /// whenever an image is taken; _currentHeightBuffer names the plane DisturbHeight writes,
        /// and disturb flips to the other one each frame.
        /// </summary>
        private int[,,] _heightBufferArray;
        /// <summary>
        /// Drop slots, DropCount long; slot 0 is reused for clicks and SetDrop, and with auto rain
        /// every slot holds a random drop whose height falls by 20 each time it fires.
        /// </summary>
        private RippleObject[] _rippleObjects;
        /// <summary>
        /// Plane indexes, always 0 or 1: disturb sets _newHeightBuffer to the other plane and makes
        /// it current at the end of the frame.
        /// </summary>
        public int _currentHeightBuffer;
        public int _newHeightBuffer;
        /// <summary>
        /// Working copy of the image whose pixel data each frame overwrites and WM_PAINT draws;
        /// null whenever the engine data is closed or no image is set.
        /// </summary>
        private FastBitmap _fb;
        /// <summary>
        /// Previous frame plus the freshly seeded bottom rows; disturb reads it to build the next
        /// frame.
        /// </summary>
        private int[] _pixels;
        /// <summary>
        /// Next frame, built by averaging _pixels and then copied into both _pixels and the bitmap;
        /// both arrays hold one ARGB int per pixel.
        /// </summary>
        private int[] _pixelsBuffer;
        private System.Windows.Forms.Timer timerUpdateDraw;
        private System.Windows.Forms.Timer timerAutoDroplets;
        /// <summary>
        /// True only while InitEngine's timers are running; InitEngine returns at once while it is
        /// set, and CloseEngineData clears it.
        /// </summary>
        private bool _enablePercussion;
        /// <summary>
        /// Set by a new or fired drop and cleared by disturb; the draw timer skips frames while it
        /// is false, so the picture only changes after drops.
        /// </summary>
        private bool _needUpdate;
        private int _dropCount = 5;
        /// <summary>
        /// Negative means automatic: clicks then use a radius of 10 and random drops use a size
        /// derived from the image dimensions.
        /// </summary>
        private int _wavesRadius = -1;
        private int _wavesHeight = 130;
        private float _rainIntensity = 0.25f;
        private bool _enableWaves = true;
        private bool _enableColorWaveEffect = true;
        /// <summary>
        /// Passed to FastBitmap; disturb copies one int per pixel into Scan0, which relies on 4
        /// bytes per pixel.
        /// </summary>
        private int bytesPerPixel = 4;
        /// <summary>
        /// rnd drives drop positions, drop counts and timer intervals; rnd2 is used only for the
        /// seeded flame colours.
        /// </summary>
        private Random rnd = new Random();
        private Random rnd2 = new Random();
        private Rectangle _paintRect;
        [ReadOnly(false)]
        [Browsable(true)]
        public new Image Image
        {
            get
            {
                return base.Image;
            }
            // A running engine is closed and restarted on the new image, and InitEngine closes it
            // again for a null one. Otherwise the old data is closed and, for a non-null image,
            // the height planes are sized and OpenEngineData renders one frame without starting
            // timers. base.Image is set last in both cases.
            set
            {
                if (this._enablePercussion)
                {
                    this.CloseEngineData();
                    this.InitEngine(value);
                }
                else
                {
                    this.CloseEngineData();
                    if (value != null)
                    {
                        this._imageWidth = value.Width;
                        this._imageHeight = value.Height;
                        this._heightBufferArray = new int[this._imageWidth, this._imageHeight, 2];
                    }
                    this.OpenEngineData(value);
                }
                base.Image = value;
            }
        }
        /// <summary>
        /// Finalizer path; CloseEngineData catches its own exceptions, so nothing is thrown from
        /// here.
        /// </summary>
        ~FireBox()
        {
            this.CloseEngineData();
        }

#region public properties
        [
        Category("Theme"),
        Browsable(true),
        Description("Количество капель"),
        ]
        public int DropCount
        {
            get
            {
                return this._dropCount;
            }
            // Negative values fall back to 5; zero is kept, and InitEngine then closes the engine
            // instead of starting it.
            set
            {
                if (value < 0)
                {
                    this._dropCount = 5;
                    return;
                }
                this._dropCount = value;
            }
        }

        [
        Category("Theme"),
        Description("Радиус волн"),
        Browsable(true),
        ]
        public int WavesRadius
        {
            get
            {
                return this._wavesRadius;
            }
            set
            {
                this._wavesRadius = value;
            }
        }

        [
        Browsable(true),
        Description("Высота волн"),
        Category("Theme"),
        ]
        public int WavesHeight
        {
            get
            {
                return this._wavesHeight;
            }
            // Negative values fall back to 130; the value is the peak of a click's mound and the
            // exclusive upper bound for random drop heights.
            set
            {
                if (value < 0)
                {
                    this._wavesHeight = 130;
                    return;
                }
                this._wavesHeight = value;
            }
        }

        [
        Description("Интенсивность дождя"),
        Browsable(true),
        Category("Theme"),
        ]
        public float RainIntensity
        {
            get
            {
                return this._rainIntensity;
            }
            // Keeps the value in [0, 1]: negatives become 0.25 and anything above 1 becomes 1.
            // Zero is allowed and gives the longest intervals between rain ticks.
            set
            {
                if (value < 0)
                {
                    this._rainIntensity = 0.25f;
                }
                else
                {
                    this._rainIntensity = value;
                }
                if (this._rainIntensity > 1f)
                {
                    this._rainIntensity = 1f;
                }
            }
        }

        [
        Browsable(true),
        Category("Theme"),
        Description("Разрешить волны")
        ]
        public bool EnableWaves
        {
            get
            {
                return this._enableWaves;
            }
            // Turning waves on starts the engine only once a window handle exists, because
            // WM_CREATE handles start-up before that; turning them off closes a running engine.
            // Refresh repaints either way.
            set
            {
                this._enableWaves = value;
                if (value)
                {
                    if (!this._enablePercussion && this.IsHandleCreated)
                    {
                        this.InitEngine(this.Image);
                    }
                }
                else if (this._enablePercussion)
                {
                    this.CloseEngineData();
                }
                this.Refresh();
            }
        }

        [
        Description("Идет дождь"),
        Browsable(true),
        Category("Theme"),
        ]
        public bool EnableAutoRain
        {
            get
            {
                return this._enableAutoRain;
            }
            set
            {
                this._enableAutoRain = value;
            }
        }

        [
        Browsable(true),
        Description("Разрешить цета для волн"),
        Category("Theme"),
        ]
        public bool EnableColorWaveEffect
        {
            get
            {
                return this._enableColorWaveEffect;
            }
            set
            {
                this._enableColorWaveEffect = value;
            }
        }
#endregion

        public FireBox()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Managed disposal releases the timers and bitmap before the PictureBox disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.CloseEngineData();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One drop: its centre in image pixels, its mound radius and its peak height.
        /// </summary>
        private struct RippleObject
        {
            public int x;
            public int y;
            public int radius;
            public int height;
        }

        /// <summary>
        /// Wires the empty Click handler and MouseDown, which is what starts drops on a click.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.Click += new EventHandler(this.FireBox_Click);
            this.MouseDown += new MouseEventHandler(this.FireBox_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private void FireBox_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts the engine if it is not already running, which is a no-op otherwise, and stamps
        /// one mound at the pointer through slot 0. Nothing happens when no drop slots exist, for
        /// example with no image or with a DropCount of zero.
        /// </summary>
        private void FireBox_MouseDown(object sender, MouseEventArgs e)
        {
            this.InitEngine(this.Image);
            if (this._rippleObjects == null)
            {
                return;
            }
            if (this._rippleObjects.Length < 1)
            {
                return;
            }
            int i = 0;
            this._rippleObjects[i].x = e.X;
            this._rippleObjects[i].y = e.Y;
            int dx = 0;
            int dy = 0;
            // With CenterImage the bitmap is drawn offset by half the size difference, so the
            // click is shifted into image coordinates: a 300-pixel-wide control showing a
            // 200-pixel bitmap gives dx = 50, and a click at x = 120 lands on image column 70.
            if (SizeMode == PictureBoxSizeMode.CenterImage && this._fb != null)
            {
                dx = (this.Width / 2) - (this._fb.Bitmap.Width / 2);
                dy = (this.Height / 2) - (this._fb.Bitmap.Height / 2);
            }
            this._rippleObjects[i].x -= dx;
            this._rippleObjects[i].y -= dy;
            // An automatic (negative) radius becomes a fixed 10 pixels for clicks.
            if (WavesRadius < 0)
            {
                this._rippleObjects[i].radius = 10;
            }
            else
            {
                this._rippleObjects[i].radius = WavesRadius;
            }
            this._rippleObjects[i].height = WavesHeight;
            this.DisturbHeight(this._rippleObjects[i].x, this._rippleObjects[i].y, this._rippleObjects[i].radius, this._rippleObjects[i].height);
        }
        
        /// <summary>
        /// Public counterpart of a click: the point is in control coordinates and goes through the
        /// same start-up, CenterImage shift and slot-0 mound as FireBox_MouseDown.
        /// </summary>
        public void SetDrop(Point p)
        {
            Image img = Image;
            this.InitEngine(img);
            if (this._rippleObjects == null)
            {
                return;
            }
            if (this._rippleObjects.Length < 1)
            {
                return;
            }
            int i = 0;
            int height, center_x, center_y, dx = 0, dy = 0;
            this._rippleObjects[i].x = p.X;
            this._rippleObjects[i].y = p.Y;
            if (SizeMode == PictureBoxSizeMode.CenterImage && this._fb != null)
            {
                center_x = this.Width / 2;
                Bitmap bitmap = this._fb.Bitmap;
                dx = center_x - (bitmap.Width / 2);
                height = Height;
                center_y = height / 2;
                dy = center_y - (this._fb.Bitmap.Height / 2);
            }
            this._rippleObjects[i].x -= dx;
            this._rippleObjects[i].y -= dy;
            if (WavesRadius < 0)
            {
                this._rippleObjects[i].radius = 10;
            }
            else
            {
                this._rippleObjects[i].radius = WavesRadius;
            }
            this._rippleObjects[i].height = WavesHeight;
            this.DisturbHeight(this._rippleObjects[i].x, this._rippleObjects[i].y, this._rippleObjects[i].radius, this._rippleObjects[i].height);
        }

        /// <summary>
        /// Does nothing when the engine is already running, when waves are off or when the control
        /// is disabled; a null image or a DropCount of zero or less closes the engine instead.
        /// Otherwise it sizes the height planes, builds the bitmap and a first frame, fills the
        /// drop slots and starts the timers, setting _enablePercussion last so later calls return
        /// early.
        /// </summary>
        private void InitEngine(System.Drawing.Image image)
        {
            if (this._enablePercussion || !this.EnableWaves || !this.Enabled)
            {
                return;
            }
            if (image == null || this.DropCount <= 0)
            {
                this.CloseEngineData();
                return;
            }
            this.SetStyle(ControlStyles.UserPaint, true);
            this._imageWidth = image.Width;
            this._imageHeight = image.Height;
            this._heightBufferArray = new int[this._imageWidth, this._imageHeight, 2];
            this.OpenEngineData(image);
            this.CreateDroplets();
            this.timerUpdateDraw = new System.Windows.Forms.Timer();
            this.timerUpdateDraw.Tick += new EventHandler(this.timerUpdateDraw_Tick);
            // 17 ms gives roughly 59 ticks per second.
            this.timerUpdateDraw.Interval = 17;
            if (this.EnableAutoRain)
            {
                this.timerAutoDroplets = new System.Windows.Forms.Timer();
                this.timerAutoDroplets.Tick += new EventHandler(this.timerAutoDroplets_Tick);
                // The interval is 15 ms plus a random share of 1 / (intensity³ + 0.001). Intensity
                // 0.25 gives about 60, so 15 to 74 ms; intensity 1 truncates to 0, so always 15
                // ms; intensity 0 gives roughly 1000. The 0.001 keeps the divisor above zero.
                this.timerAutoDroplets.Interval = 15 + rnd.Next((int)(1f / (this.RainIntensity * this.RainIntensity * this.RainIntensity + 0.001f)));
            }
            this.timerUpdateDraw.Enabled = true;
            if (this.EnableAutoRain)
            {
                this.timerAutoDroplets.Enabled = true;
            }
            this._enablePercussion = true;
        }

        /// <summary>
        /// Stops and disposes both timers, releases and disposes the bitmap and drops the pixel
        /// arrays, with each step wrapped so one failure does not stop the rest; the height planes
        /// and drop slots are kept. _enablePercussion is cleared last, so the next InitEngine
        /// starts fresh.
        /// </summary>
        private void CloseEngineData()
        {
            try
            {
                try
                {
                    if (this.timerUpdateDraw != null)
                    {
                        this.timerUpdateDraw.Stop();
                    }
                    this.timerUpdateDraw.Dispose();
                }
                catch
                {
                }
                this.timerUpdateDraw = null;
                try
                {
                    if (this.timerAutoDroplets != null)
                    {
                        this.timerAutoDroplets.Stop();
                    }
                    this.timerAutoDroplets.Dispose();
                }
                catch
                {
                }
                this.timerAutoDroplets = null;
                if (this._fb != null)
                {
                    try
                    {
                        this._fb.Release();
                    }
                    catch
                    {
                    }
                    this._fb.Bitmap.Dispose();
                    this._fb = null;
                }
                this._pixelsBuffer = null;
                this._pixels = null;
            }
            catch
            {
            }
            this._enablePercussion = false;
        }

        /// <summary>
        /// Replaces the working bitmap with a copy of the image built by ImageTools against
        /// BackColor, allocates both pixel arrays at width × height, and runs one disturb frame so
        /// the bitmap has content before any timer fires. Callers must allocate _heightBufferArray
        /// first, because disturb writes its borders. A null image leaves _fb null.
        /// </summary>
        private void OpenEngineData(Image image)
        {
            try
            {
                if (this._fb != null)
                {
                    this._fb.Bitmap.Dispose();
                }
                this._fb = null;
            }
            catch
            {
            }
            if (image == null)
            {
                return;
            }
            this._fb = new FastBitmap((Bitmap)WorkTracer.ImageTools.GetImageWithOutAplha(image, this.BackColor), this.bytesPerPixel);
            this._pixels = new int[this._fb.Width() * this._fb.Height()];
            this._pixelsBuffer = new int[this._fb.Width() * this._fb.Height()];
            this._fb.LockBits();
            this._fb.Release();
            this.disturb();
        }

        /// <summary>
        /// Allocates DropCount zeroed slots; only with auto rain are they filled with random drops,
        /// otherwise they stay zero until a click or SetDrop writes slot 0.
        /// </summary>
        private void CreateDroplets()
        {
            this._rippleObjects = new RippleObject[this.DropCount];
            if (!this.EnableAutoRain)
            {
                return;
            }
            for (int i = 0; i < _rippleObjects.Length; i++)
            {
                this.RenewRainDrops(i);
            }
        }

        /// <summary>
        /// Places drop ind at a random point at least one pixel inside the edges, with a random
        /// height below WavesHeight, and marks a frame as needed. An image narrower or shorter than
        /// 2 pixels passes a negative bound to Random.Next, which throws.
        /// </summary>
        private void RenewRainDrops(int ind)
        {
            int x, y, radius, height;
            // Base for the automatic radius: for a 400 × 300 image, h = (int)(0.0015 × 800) = 1,
            // so the radius is drawn from 0 to 2 and then raised to the minimum of 4.
            int h = (int)(0.0015 * (_imageWidth + _imageHeight + 100));
            x = rnd.Next(_imageWidth - 2) + 1;
            y = rnd.Next(_imageHeight - 2) + 1;
            height = rnd.Next(this.WavesHeight);
            if (WavesRadius < 0)
            {
                radius = rnd.Next(3 * h);
            }
            else
            {
                radius = rnd.Next(WavesRadius);
            }
            // 4 is the smallest radius any random drop gets, including when WavesRadius is 0.
            if (radius < 4)
            {
                radius = 4;
            }
            _rippleObjects[ind].x = x;
            _rippleObjects[ind].y = y;
            _rippleObjects[ind].radius = radius;
            _rippleObjects[ind].height = height;
            this._needUpdate = true;
        }

        /// <summary>
        /// Writes a mound into the current height plane. Its value at distance d from (x, y) is
        /// height × cos(d × π / radius) for d &lt; radius, so the centre gets height, d = radius /
        /// 2 gets 0 and the rim nears −height. With radius 10 and height 130, d = 9 gives about
        /// −123. Each (xr, yr) offset is mirrored into four quadrants, and cells outside the image
        /// are skipped.
        /// </summary>
        private void DisturbHeight(int x, int y, int radius, int height)
        {
            // Zero height stamps nothing; negative heights are written but, unlike positive ones,
            // do not request a frame.
            if (height == 0)
            {
                return;
            }
            if (height > 0)
            {
                this._needUpdate = true;
            }
            long d;
            int bx, by;
            float k;
            double h;
            // A radius of 0 writes nothing, since d < 0 never holds.
            int r2 = radius * radius;
            k = (float)(Math.PI / (float)radius);
            int maxWidth = _imageWidth - 1;
            int maxHeight = _imageHeight - 1;
            for (int xr = 0; xr <= radius; xr++)
            {
                for (int yr = 0; yr <= radius; yr++)
                {
                    d = xr * xr + yr * yr;
                    if (d < r2)
                    {
                        // This truncated value goes to all four mirror points below. Each block
                        // changes only one coordinate of the one before, so the order gives (+xr,
                        // +yr), (−xr, +yr), (−xr, −yr), (+xr, −yr).
                        h = (int)(height * (Math.Cos(((float)Math.Sqrt(d) * k))));
                        // b1
                        bx = x + xr;
                        by = y + yr;
                        if (bx >= 0 && bx <= maxWidth && by >= 0 && by <= maxHeight)
                        {
                            _heightBufferArray[bx, by, this._currentHeightBuffer] = (int)h;
                        }
                        // b2
                        bx = x - xr;
                        if (bx >= 0 && bx <= maxWidth && by >= 0 && by <= maxHeight)
                        {
                            _heightBufferArray[bx, by, this._currentHeightBuffer] = (int)h;
                        }
                        // b3
                        by = y - yr;
                        if (bx >= 0 && bx <= maxWidth && by >= 0 && by <= maxHeight)
                        {
                            _heightBufferArray[bx, by, this._currentHeightBuffer] = (int)h;
                        }
                        // b4
                        bx = x + xr;
                        if (bx >= 0 && bx <= maxWidth && by >= 0 && by <= maxHeight)
                        {
                            _heightBufferArray[bx, by, this._currentHeightBuffer] = (int)h;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one frame. Each interior pixel of rows 1 to height − 5 becomes the channel-wise
        /// mean of its left and right neighbours and the pixels two and three rows below it, so
        /// colour moves upward and blurs. The result replaces _pixels, random orange blocks are
        /// seeded into the bottom four rows of _pixels for the next frame, and the averaged frame
        /// is copied into the bitmap. The border of the other height plane is zeroed and that plane
        /// becomes current.
        /// </summary>
        private void disturb()
        {
            _newHeightBuffer = (_currentHeightBuffer + 1) % 2;
            this._needUpdate = false;
            int x2 = _imageWidth - 1;
            int y2 = _imageHeight - 1;
            int i, j;
            for (i = 0; i < _imageWidth; i++)
            {
                _heightBufferArray[i, 0, _newHeightBuffer] = 0;
                _heightBufferArray[i, y2, _newHeightBuffer] = 0;
            }
            for (j = 0; j < _imageHeight; j++)
            {
                _heightBufferArray[0, j, _newHeightBuffer] = 0;
                _heightBufferArray[x2, j, _newHeightBuffer] = 0;
            }
            int yf = 1;
            int yw = _imageWidth;
            int x;
            // These bounds keep every lookup in range: the deepest read, three rows below row
            // height − 5, is row height − 2, and columns 2 to width − 3 keep both side neighbours
            // inside the row.
            for (; yf < _imageHeight - 4; yf++)
            {
                for (x = 2; x < x2 - 1; x++)
                {
                    Color color1, color2, color3, color4;
                    color1 = Color.FromArgb(_pixels[x + yw - 1]);
                    color2 = Color.FromArgb(_pixels[x + yw + 1]);
                    color3 = Color.FromArgb(_pixels[x + yw + _imageWidth * 2]);
                    color4 = Color.FromArgb(_pixels[x + yw + _imageWidth * 3]);
                    // Color.FromArgb with three channels gives alpha 255, so every averaged pixel
                    // is opaque; for example, red values 200, 100, 40 and 0 average to 85.
                    Color color = Color.FromArgb((color1.R + color2.R + color3.R + color4.R) / 4, (color1.G + color2.G + color3.G + color4.G) / 4, (color1.B + color2.B + color3.B + color4.B) / 4);
                    int c = color.ToArgb();
                    _pixelsBuffer[(int)(x + yw)] = c;
                }
                yw += _imageWidth;
            }
            // Copying the whole buffer also overwrites the previous seed rows in _pixels, which
            // the loop below then reseeds.
            for (i = 0; i < _pixelsBuffer.Length; i++)
            {
                _pixels[i] = _pixelsBuffer[i];
            }
            // Column 0 satisfies y2 % 10 == 0, so these starting ranges are replaced by 100 and 50
            // before the first pixel is painted; the three draws only advance rnd2.
            int bodyRedColor = rnd2.Next(100);
            int bodyGreenColor = rnd2.Next(100);
            rnd2.Next(100);
            // y2 is reused as a column index stepping by 4. Each step paints five pixels, columns
            // y2 to y2 + 4, in each of the bottom four rows, so neighbouring blocks share one
            // column. The last step starts at width − 5 at most, keeping y2 + 4 inside the row.
            for (y2 = 0; y2 < _imageWidth - 4; y2 += 4)
            {
                int add1, add2;
                add1 = _imageHeight - 4;
                add2 = _imageWidth * (_imageHeight - 4);
                while (add1 < _imageHeight)
                {
                    // Columns that are multiples of both 4 and 10 (0, 20, 40, …) set the ranges to
                    // 100 and 50, giving red 150 to 249, green 80 to 129 and blue 25; the ranges
                    // keep those values for the rest of the call.
                    if (y2 % 10 == 0)
                    {
                        bodyRedColor = 100; bodyGreenColor = 50;
                    }
                    _pixels[(int)(y2 + add2)] = (Color.FromArgb(rnd2.Next(bodyRedColor) + 150, rnd2.Next(bodyGreenColor) + 80, 25)).ToArgb();
                    _pixels[(int)(y2 + add2 + 1)] = _pixels[(int)(y2 + add2)];
                    _pixels[(int)(y2 + add2 + 2)] = _pixels[(int)(y2 + add2)];
                    _pixels[(int)(y2 + add2 + 3)] = _pixels[(int)(y2 + add2)];
                    _pixels[(int)(y2 + add2 + 4)] = _pixels[(int)(y2 + add2)];
                    add1++;
                    add2 += _imageWidth;
                }
            }
            // Copies the averaged frame, not the seeded rows, into the bitmap as width × height
            // ints starting at Scan0.
            _fb.LockBits();
            Marshal.Copy(_pixelsBuffer, 0, _fb.Data().Scan0, _pixelsBuffer.Length);
            _fb.Release();
            _currentHeightBuffer = _newHeightBuffer;
        }

        /// <summary>
        /// Skips the tick while the control is hidden or the bitmap is locked. Otherwise the timer
        /// is stopped while the frame is built, so a slow frame cannot overlap the next tick, and
        /// the finally block restarts it unless CloseEngineData has nulled it. A frame is built and
        /// a repaint requested only when _needUpdate is set.
        /// </summary>
        private void timerUpdateDraw_Tick(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }
            if (_fb.IsLocked())
            {
                return;
            }
            timerUpdateDraw.Stop();
            try
            {
                if (!_needUpdate)
                {
                    return;
                }
                this.disturb();
                this.Invalidate();
            }
            catch
            {
            }
            finally
            {
                if (timerUpdateDraw != null)
                {
                    timerUpdateDraw.Start();
                }
            }
        }

        /// <summary>
        /// Pauses itself, then fires a random number of drops below (0.005 + intensity / 100) ×
        /// (width + height): intensity 0.25 on a 400 × 300 image gives (int)(0.0075 × 700) = 5, so
        /// 0 to 4 drops. A picked drop taller than 20 stamps its mound and loses 20 of height, and
        /// a spent one is replaced at a new random spot. The interval is re-randomised as in
        /// InitEngine before the timer resumes.
        /// </summary>
        private void timerAutoDroplets_Tick(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }
            this.timerAutoDroplets.Enabled = false;
            int dropCount = (int)((0.005 + this.RainIntensity / 100.0f) * (this._imageWidth + this._imageHeight));
            dropCount = rnd.Next(dropCount);
            int n = 0;
            try
            {
                for (int i = 0; i < dropCount; i++)
                {
                    n = rnd.Next(_rippleObjects.Length);
                    if (_rippleObjects[n].height > 20)
                    {
                        this.DisturbHeight(_rippleObjects[n].x, _rippleObjects[n].y, _rippleObjects[n].radius, _rippleObjects[n].height);
                        _rippleObjects[n].height -= 20;
                    }
                    else if (this.EnableAutoRain)
                    {
                        this.RenewRainDrops(n);
                    }
                }
            }
            catch
            {
            }
            if (timerAutoDroplets != null)
            {
                timerAutoDroplets.Interval = 15 + rnd.Next((int)(1f / (this.RainIntensity * this.RainIntensity * this.RainIntensity + 0.001f)));
                timerAutoDroplets.Enabled = true;
            }
        }

        /// <summary>
        /// Takes over creation, teardown, painting and background erasing; messages it fully
        /// handles return without calling base.WndProc, and all others fall through to it.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            WorkTracer.Win32.RECT r;
            WorkTracer.Win32.PAINTSTRUCT ps;
            IntPtr hdc;
            System.Drawing.Graphics g;
            int dx, dy;
            switch (message.Msg)
            {
                case WM_CREATE:
                    // On creation the engine starts only with auto rain; otherwise only the bitmap
                    // and first frame are prepared, and a click starts the engine later. Remote
                    // sessions switch waves off first, and InitEngine then returns early.
                    if (this.EnableWaves)
                    {
                        if (WorkTracer.Win32.IsRemoteSession())
                        {
                            this.EnableWaves = false;
                        }
                        if (this.EnableAutoRain)
                        {
                            this.InitEngine(Image);
                        }
                        else
                        {
                            this.OpenEngineData(Image);
                        }
                    }
                    break;
                // Consumed here: the data is released and the base handler never sees the message.
                case WM_CLOSE:
                    this.CloseEngineData();
                    return;
                case WM_DESTROY:
                    this.CloseEngineData();
                    break;
                case WM_PAINT:
                    // Without an image, or with an empty update region, the normal PictureBox
                    // painting runs instead.
                    if (this.Image == null)
                    {
                        break;
                    }
                    r = new WorkTracer.Win32.RECT();
                    if (WorkTracer.Win32.GetUpdateRect(message.HWnd, ref r, false) == 0)
                    {
                        break;
                    }
                    ps = new WorkTracer.Win32.PAINTSTRUCT();
                    // BeginPaint will return the DC which we can use to create a Graphics object. The
                    // Graphics object we can work with as we want, and EndPaint will make the changes
                    // appear on screen. BeginPaint also validates the invalid area, so windows won't
                    // send us a new WM_PAINT in response to what we do to the DC.
                    try
                    {
                        _paintRect = new Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
                        hdc = WorkTracer.Win32.BeginPaint(message.HWnd, ref ps);
                        g = System.Drawing.Graphics.FromHdc(hdc);
                        try
                        {
                            dx = 0;
                            dy = 0;
                            
                            // The offsets are half the size difference between control and bitmap.
                            // They are negative when the bitmap is larger; then no margins are
                            // filled and the source rectangle shifts into the bitmap.
                            if (this.SizeMode == PictureBoxSizeMode.CenterImage)
                            {
                                dx = (this.Width / 2) - (((this._fb == null) ? Image : this._fb.Bitmap).Width / 2);
                                dy = (this.Height / 2) - (((this._fb == null) ? Image : this._fb.Bitmap).Height / 2);
                            }
                            // Only the margins within the update rectangle's span are filled with
                            // BackColor, because the image is drawn over the middle.
                            if (dx > 0 || dy > 0)
                            {
                                using (SolidBrush brush = new SolidBrush(this.BackColor))
                                {
                                    if (dx > 0)
                                    {
                                        g.FillRectangle(brush, Rectangle.FromLTRB(0, r.Top, dx, r.Bottom));
                                        g.FillRectangle(brush, Rectangle.FromLTRB(this.Width - dx, r.Top, this.Width, r.Bottom));
                                    }
                                    if (dy > 0)
                                    {
                                        g.FillRectangle(brush, Rectangle.FromLTRB(r.Left, 0, r.Right, dy));
                                        g.FillRectangle(brush, Rectangle.FromLTRB(r.Left, this.Height - dy, r.Right, this.Height));
                                    }
                                }
                            }
                           
                            // The animated bitmap is drawn only while waves are on and the control
                            // is enabled. If the bitmap is locked, that region stays as it is
                            // until the next repaint request. Otherwise the working bitmap, or the
                            // raw Image when there is none, is drawn.
                            if (this._fb != null && this.EnableWaves && this.Enabled)
                            {
                                if (!this._fb.IsLocked())
                                {
                                    // The source rectangle is the update rectangle moved by (−dx,
                                    // −dy), which maps control pixels to bitmap pixels.
                                    g.DrawImage(this._fb.Bitmap, Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom),
                                        Rectangle.FromLTRB((int)r.Left - dx, (int)r.Top - dy,(int)r.Right - dx, 
                                            (int)r.Bottom - dy), GraphicsUnit.Pixel);
                                }
                            }
                            else
                            {
                                g.DrawImage((this._fb == null) ? Image : this._fb.Bitmap, Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom),
                                        Rectangle.FromLTRB((int)r.Left - dx, (int)r.Top - dy, (int)r.Right - dx,
                                            (int)r.Bottom - dy), GraphicsUnit.Pixel);
                            }
                        }
                        finally
                        {
                            g.Dispose();
                        }
                    }
                    catch
                    {
                    }
                    // EndPaint follows the guarded drawing whether or not it failed, pairing the
                    // BeginPaint above; returning keeps the base PictureBox from painting over the
                    // result.
                    WorkTracer.Win32.EndPaint(message.HWnd, ref ps);
                    return;
                case WM_ERASEBKGND:
                    // With an image, erasing is skipped, since WM_PAINT fills the margins and
                    // draws the picture itself; without one, the base erases normally.
                    if (this.Image != null)
                    {
                        return;
                    }
                    break;
            }
            base.WndProc(ref message);
        }
    }
}
