/*
 * Shows its image through a simulated water surface. A 32-bit working copy of the image lives in a
 * FastBitmap plus two int arrays: one holds the untouched pixels, the other holds displaced pixels
 * that are copied back into the bitmap. _currentWaveMap holds two height layers per pixel. Each
 * UpdateWaterEffect call computes the next layer from the current one and the one before it, then
 * swaps their roles. Mouse presses, SetDrop(Point) and the rain timer handler feed drops into the
 * four-argument SetDrop. The water timer handler recomputes only while _updateShadePatternCheckBit
 * is set, and WndProc paints the working bitmap itself instead of letting PictureBox draw it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Torbetra.Drawing;

namespace Torbetra.Windows.Forms
{
    /// <summary>
    /// Wavy Effect Picture box
    /// </summary>
    [ToolboxBitmap(typeof(PictureBox))]
    public partial class PictureBoxRainWaves : PictureBox
    {
        /// <summary>
        /// Win32 message code handled in WndProc to set up the effect once the window handle
        /// exists.
        /// </summary>
        private const int WM_CREATE = 0x0001;

        private bool _EnableAutoRain;
        private int _imageWidth;
        private int _imageHeight;
        /// <summary>
        /// Indexed [x, y, layer], where layer 0 or 1 selects one of the two height buffers. Sized
        /// to the image by the Image setter.
        /// </summary>
        private int[, ,] _currentWaveMap;
        /// <summary>
        /// Drop slots. Slot 0 is overwritten by every click or SetDrop(Point); the rain handler
        /// picks slots at random.
        /// </summary>
        private DropPosition[] _positions;
        private FastBitmap _image;
        /// <summary>
        /// Layer index holding the last computed surface. UpdateWaterEffect reads from it and then
        /// moves it to the layer it just wrote.
        /// </summary>
        public int _currentHeightBuffer;
        /// <summary>
        /// The other layer, always (_currentHeightBuffer + 1) % 2. Before a step it holds the
        /// surface from two steps back, and the step overwrites it.
        /// </summary>
        public int _newHeightBuffer;
        /// <summary>
        /// Original image pixels, one int per pixel in row-major order. Sampled at ripple-displaced
        /// coordinates.
        /// </summary>
        private int[] _shadedPositionsDefault;
        /// <summary>
        /// Displaced pixels built each step and copied into _image's bitmap.
        /// </summary>
        private int[] _shadedPositions;
        private Timer timerUpdateWater;
        private Timer timerNewRain;
        private bool _isStarted;
        /// <summary>
        /// Set whenever a drop is added or any cell changed in the last step. The water timer
        /// handler recomputes only while it is true, so a settled surface causes no work.
        /// </summary>
        private bool _updateShadePatternCheckBit;
        private Rectangle rect;

        [Description("Количество капель")]
        [Browsable(true)]
        [Category("Theme")]
        public int DropCount
        {
            get { return _DropCount; }
            set
            {
                // A negative count falls back to the default of 5.
                if (value < 0)
                    _DropCount = 5;
                else
                    _DropCount = value;
            }
        }

        /// <summary>
        /// A negative radius means automatic: clicks use 10, and random drops scale their radius
        /// with the image size in AddDropRandomPos.
        /// </summary>
        [Description("Радиус волн")]
        [Browsable(true)]
        [Category("Theme")]
        public int WavesRadius
        {
            get { return _WavesRadius; }
            set
            {
                _WavesRadius = value;
            }
        }

        [Description("Высота волн")]
        [Browsable(true)]
        [Category("Theme")]
        public int WavesHeight
        {
            get { return _WavesHeight; }
            set
            {
                // A negative height falls back to the default of 130.
                if (value < 0)
                    _WavesHeight = 130;
                else
                    _WavesHeight = value;
            }
        }

        [Description("Интенсивность дождя")]
        [Browsable(true)]
        [Category("Theme")]
        public float RainIntensity
        {
            get { return _RainIntensity; }
            set
            {
                // Negative values fall back to 0.25 and anything above 1 is clamped, so the value
                // always stays in 0..1.
                if (value < 0)
                    _RainIntensity = 0.25f;
                else
                    _RainIntensity = value;
                if (_RainIntensity > 1f)
                    _RainIntensity = 1f;
            }
        }

        [Description("Разрешить волны")]
        [Browsable(true)]
        [Category("Theme")]
        public bool EnableWaves
        {
            get { return _EnableWaves; }
            set
            {
                _EnableWaves = value;
                if (value)
                {
                    // Starts only when a handle exists. Before that, the WM_CREATE branch of
                    // WndProc takes care of startup.
                    if (!_isStarted && IsHandleCreated)
                        StartAsync(Image);
                }
                else
                    if (_isStarted)
                        FreeResources();
                // Repaints in both cases so the view switches between the plain and the rippled
                // image at once.
                Refresh();
            }
        }

        [Description("Идет дождь")]
        [Browsable(true)]
        [Category("Theme")]
        public bool EnableAutoRain
        {
            get { return _EnableAutoRain; }
            set
            {
                _EnableAutoRain = value;
            }
        }

        [Description("Разрешить цета для волн")]
        [Browsable(true)]
        [Category("Theme")]
        public bool EnableColorWaveEffect
        {
            get { return _EnableColorWaveEffect; }
            set
            {
                _EnableColorWaveEffect = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        public new Image Image
        {
            get { return base.Image; }
            set
            {
                // While the effect runs, everything is torn down and StartAsync is called with the
                // new image. The map is not resized on this path.
                if (_isStarted)
                {
                    FreeResources();
                    StartAsync(value);
                }
                else
                {
                    FreeResources();
                    if (value != null)
                    {
                        _imageWidth = value.Width;
                        _imageHeight = value.Height;
                        // A fresh map is zero-filled, so ripples from the previous image are
                        // discarded.
                        _currentWaveMap = new int[_imageWidth, _imageHeight, 2];
                    }
                    ReleaseImageData(value);
                }
                // base.Image is set last, after the working copy has been built from value.
                base.Image = value;
            }
        }

        /// <summary>
        /// These defaults match the fallbacks used by the property setters above.
        /// </summary>
        private int _DropCount = 5;
        private int _WavesRadius = -1;
        private int _WavesHeight = 130;
        private float _RainIntensity = 0.25f;
        private bool _EnableWaves = true;
        private bool _EnableColorWaveEffect = true;

        /// <summary>
        /// Four bytes per pixel makes FastBitmap lock 32-bit pixels. This lets Marshal.Copy move
        /// exactly one int per pixel, because a 32-bit stride is always width × 4.
        /// </summary>
        private int bytesPerPixel = 4;


        /// <summary>
        /// A drop in image coordinates, with its spread radius and its remaining height. The rain
        /// handler spends the height 20 at a time.
        /// </summary>
        struct DropPosition
        {
            public int x;
            public int y;
            public int radius;
            public int height;
        }

        private Random rand = new Random();

        public PictureBoxRainWaves()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Finalizer and Dispose(true) both route to FreeResources so the timers and the working
        /// bitmap are dropped.
        /// </summary>
        ~PictureBoxRainWaves()
        {
            FreeResources();
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing)
                FreeResources();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // WaveEffect_PB
            // 
            this.Click += new System.EventHandler(this.WaveEffect_PB_Click);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.WaveEffect_PB_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private void WaveEffect_PB_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Converts the press from control to image coordinates the same way SetDrop(Point) does.
        /// For example, with CenterImage, a control 300 wide and an image 200 wide, left = 150 −
        /// 100 = 50, so a click at x 120 lands at image x 70.
        /// </summary>
        private void WaveEffect_PB_MouseDown(object sender, MouseEventArgs e)
        {
            StartAsync(Image);
            if (_positions == null || _positions.Length == 0)
                return;

            int i = 0;
            _positions[i].x = e.X;
            _positions[i].y = e.Y;

            int left = 0;
            int top = 0;
            // Only CenterImage shifts the image. Every other SizeMode is treated as drawn unscaled
            // at the top-left.
            if (SizeMode == PictureBoxSizeMode.CenterImage && _image != null)
            {
                left = this.Width / 2 - _image.Bitmap.Width / 2;
                top = this.Height / 2 - _image.Bitmap.Height / 2;
            }
            _positions[i].x -= left;
            _positions[i].y -= top;

            // A negative WavesRadius means automatic, which gives clicks a fixed radius of 10.
            if (_WavesRadius < 0)
                _positions[i].radius = 10;
            else
                _positions[i].radius = _WavesRadius;
            _positions[i].height = _WavesHeight;
            SetDrop(_positions[i].x, _positions[i].y, _positions[i].radius, _positions[i].height);
        }

        /// <summary>
        /// Public entry point taking a point in control coordinates. It fills slot 0 and disturbs
        /// the water there, exactly like a mouse press.
        /// </summary>
        public void SetDrop(Point p)
        {
            StartAsync(Image);
            if (_positions == null || _positions.Length == 0)
                return;

            int i = 0;
            _positions[i].x = p.X;
            _positions[i].y = p.Y;

            int left = 0;
            int top = 0;
            if (SizeMode == PictureBoxSizeMode.CenterImage && _image != null)
            {
                left = this.Width / 2 - _image.Bitmap.Width / 2;
                top = this.Height / 2 - _image.Bitmap.Height / 2;
            }
            _positions[i].x -= left;
            _positions[i].y -= top;

            if (_WavesRadius < 0)
                _positions[i].radius = 10;
            else
                _positions[i].radius = _WavesRadius;
            _positions[i].height = _WavesHeight;
            SetDrop(_positions[i].x, _positions[i].y, _positions[i].radius, _positions[i].height);
        }

        /// <summary>
        /// Each step sits in its own try, so a failure while stopping one timer does not skip the
        /// rest. The wave map and the drop slots are kept.
        /// </summary>
        private void FreeResources()
        {
            
            try
            {
                try
                {
                    if (timerUpdateWater != null)
                        timerUpdateWater.Stop();
                    timerUpdateWater.Dispose();
                }
                catch { }
                timerUpdateWater = null;
                try
                {
                    if (timerNewRain != null)
                        timerNewRain.Stop();
                    timerNewRain.Dispose();
                }
                catch { }
                timerNewRain = null;
                if (_image != null)
                {
                    try
                    {
                        _image.Release();
                    }
                    catch { }
                    _image.Bitmap.Dispose();
                    _image = null;
                }
                _shadedPositions = null;
                _shadedPositionsDefault = null;
            }
            catch { }
            // Cleared even when a step failed, so later calls to EnableWaves, Image and WM_CREATE
            // treat the effect as stopped.
            _isStarted = false;
        }

        /// <summary>
        /// Rebuilds the working copy. It disposes the previous FastBitmap's bitmap, builds a new
        /// one through ImageTools.GetImageWithOutAplha with BackColor, and loads its pixels into
        /// both int arrays. A null image leaves _image null and the arrays untouched.
        /// </summary>
        private void ReleaseImageData(Image image)
        {
            try
            {
                if (_image != null)
                    _image.Bitmap.Dispose();
                _image = null;
            }
            catch { }
            if (image == null)
                return;
            // _currentWaveMap must already match this image's size, because UpdateWaterEffect
            // below indexes it with _imageWidth and _imageHeight. The Image setter sets those
            // first.
            _image = new FastBitmap((Bitmap)ImageTools.GetImageWithOutAplha(image, BackColor), bytesPerPixel);
            _shadedPositions = new int[_image.Width() * _image.Height()];
            _shadedPositionsDefault = new int[_image.Width() * _image.Height()];
            _image.LockBits();
            // The bitmap must stay locked while Scan0 is read. It is released right after both
            // arrays are filled.
            Marshal.Copy(_image.Data().Scan0, _shadedPositions, 0, _shadedPositions.Length);
            Marshal.Copy(_image.Data().Scan0, _shadedPositionsDefault, 0, _shadedPositionsDefault.Length);
            _image.Release();
            // One step is run at once so the bitmap holds a computed frame before the first paint.
            UpdateWaterEffect();
        }

        private void AddDrops()
        {
            // Allocates DropCount slots. Without auto rain they stay zeroed, with height 0, so the
            // rain handler never fires them.
            _positions = new DropPosition[DropCount];
            if (!EnableAutoRain)
                return;
            for (int i = 0; i < _positions.Length; i ++)
            {
                AddDropRandomPos(i);
            }
        }

        private void AddDropRandomPos(int ind)
        {
            // k grows with image size. For 400×300, k = (int)(0.0015 × 800) = 1, so rand.Next(3)
            // gives 0..2, which is raised to 4. For 2000×1500, k = 5, so radii fall in 4..14.
            int k = (int)(0.0015 * (_imageWidth + _imageHeight + 100));
            // Random centres fall in 1..size−2, keeping drops off the border cells that
            // UpdateWaterEffect holds at zero.
            int x = rand.Next(_imageWidth - 2) + 1;
            int y = rand.Next(_imageHeight - 2) + 1;
            int height = rand.Next(WavesHeight);
            int radius = WavesRadius < 0 ? rand.Next(3 * k) : rand.Next(WavesRadius);
            // Radius never goes below 4, even when WavesRadius is 0.
            if (radius < 4)
                radius = 4;

            _positions[ind].x = x;
            _positions[ind].y = y;
            _positions[ind].radius = radius;
            _positions[ind].height = height;

            // Wakes the water timer so the new drop gets simulated.
            _updateShadePatternCheckBit = true;
        }

        private void UpdateWaterEffect()
        {
            // Alternates between layers 0 and 1. The flag is cleared here and set again only if
            // some cell changes.
            _newHeightBuffer = (_currentHeightBuffer + 1) % 2;
            _updateShadePatternCheckBit = false;


            int num2;
            int i2, i4, i7 = _imageWidth - 1, num10 = _imageHeight - 1;


            // The border rows and columns of the new layer are forced to zero. This absorbs waves
            // at the edges and lets the 3×3 reads below stay in range.
            for (int i3 = 0; i3 < _imageWidth; i3 ++)
            {
                _currentWaveMap[i3, 0, _newHeightBuffer] = 0;
                _currentWaveMap[i3, num10, _newHeightBuffer] = 0;
            }
            for (int i5 = 0; i5 < _imageHeight; i5 ++)
            {
                _currentWaveMap[0, i5, _newHeightBuffer] = 0;
                _currentWaveMap[i7, i5, _newHeightBuffer] = 0;
            }

            if (EnableColorWaveEffect)
            {
                int i = 1;
                int i3 = 0;
                int i5 = 2;

                // The outer loop walks columns: i is the column, with i3 = i − 1 and i5 = i + 1.
                // The inner loop walks rows num14 from 1 to height − 2, and num12 is that row's
                // offset num14 × width.
                for (int y = 1; y < i7; y++)
                {
                    int num14 = 1;
                    int num12 = _imageWidth;
                    while (num14 < num10)
                    {
                        // Sums the eight neighbours in the current layer, shifts right by 2, and
                        // subtracts this cell's value from two steps back. For example, eight
                        // neighbours of 8 give 64 >> 2 = 16, and with an old value of 6 the result
                        // is num2 = 10.
                        num2 = (((((_currentWaveMap[i3, num14, _currentHeightBuffer] + _currentWaveMap[i3, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i5, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i5, num14, _currentHeightBuffer]) + _currentWaveMap[i5, num14 + 1, _currentHeightBuffer] + _currentWaveMap[i, num14 + 1, _currentHeightBuffer] + _currentWaveMap[i3, num14 + 1, _currentHeightBuffer] >> 2) - _currentWaveMap[i, num14, _newHeightBuffer];
                        // Damping removes about 1/32 each step: 64 becomes 62. Because >> floors
                        // negatives, −10 becomes −9, so values decay toward zero from both sides.
                        _currentWaveMap[i, num14, _newHeightBuffer] = num2 - (num2 >> 5);
                        // The left-minus-right height difference, divided by 16, becomes a
                        // horizontal offset. The next line does the same vertically with the cells
                        // above and below.
                        i2 = _currentWaveMap[i3, num14, _newHeightBuffer] - _currentWaveMap[i5, num14, _newHeightBuffer] >> 4;
                        i4 = _currentWaveMap[i, num14 - 1, _newHeightBuffer] - _currentWaveMap[i, num14 + 1, _newHeightBuffer] >> 4;
                        // Adding the cell's own position turns the slope offsets into the source
                        // pixel to sample.
                        i2 += i;
                        i4 += num14;
                        // Sources outside the interior are skipped, so that output pixel keeps
                        // whatever it held before.
                        if ((((i2 > 0) && (i2 < i7)) && (i4 > 0)) && (i4 < num10))
                        {
                            int num9 = _shadedPositionsDefault[i2 + (i4 * _imageWidth)];
                            // Any non-zero num2 means the surface is still moving, which keeps the
                            // timer recomputing.
                            if (num2 != 0)
                            {
                                _updateShadePatternCheckBit = true;
                                if (num2 > 0)
                                {
                                    // While moving, the sampled pixel gets a fixed bit mask ORed
                                    // in where num2 is positive. Where it is negative, the AND
                                    // with the mask's complement clears those bits.
                                    num9 |= 460551;
                                }
                                else
                                {
                                    num9 &= -460552;
                                }
                            }
                            // Written at the cell's own index i + num12, taking the colour from
                            // the displaced source.
                            _shadedPositions[i + num12] = num9;
                        }
                        num14++;
                        num12 += _imageWidth;
                    }
                    i++;
                    i3++;
                    i5++;
                }
            }
            else
            {
                int i = 1;
                int i3 = 0;
                int i5 = 2;

                for (int y = 1; y < i7; y++)
                {
                    int num14 = 1;
                    int num12 = _imageWidth;
                    while (num14 < num10)
                    {
                        num2 = (((((_currentWaveMap[i3, num14, _currentHeightBuffer] + _currentWaveMap[i3, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i5, num14 - 1, _currentHeightBuffer]) + _currentWaveMap[i5, num14, _currentHeightBuffer]) + _currentWaveMap[i5, num14 + 1, _currentHeightBuffer] + _currentWaveMap[i, num14 + 1, _currentHeightBuffer] + _currentWaveMap[i3, num14 + 1, _currentHeightBuffer] >> 2) - _currentWaveMap[i, num14, _newHeightBuffer];
                        // Same step as the branch above but with no tint: the displaced pixel is
                        // copied as it is.
                        if (num2 != 0)
                            _updateShadePatternCheckBit = true;

                        _currentWaveMap[i, num14, _newHeightBuffer] = num2 - (num2 >> 5);
                        i2 = _currentWaveMap[i3, num14, _newHeightBuffer] - _currentWaveMap[i5, num14, _newHeightBuffer] >> 4;
                        i4 = _currentWaveMap[i, num14 - 1, _newHeightBuffer] - _currentWaveMap[i, num14 + 1, _newHeightBuffer] >> 4;
                        i2 += i;
                        i4 += num14;
                        if ((((i2 > 0) && (i2 < i7)) && (i4 > 0)) && (i4 < num10))
                        {
                            _shadedPositions[i + num12] = _shadedPositionsDefault[i2 + (i4 * _imageWidth)];
                        }
                        num14++;
                        num12 += _imageWidth;
                    }
                    i++;
                    i3++;
                    i5++;
                }
                
            }
            // Scan0 is only valid while locked. Releasing afterwards matters because the paint
            // handler skips drawing while the bitmap is locked.
            _image.LockBits();
            Marshal.Copy(_shadedPositions, 0, _image.Data().Scan0, _shadedPositions.Length);
            _image.Release();
            // The layer just written becomes the current one for the next step.
            _currentHeightBuffer = _newHeightBuffer;
        }

        private void OnTimedEventWater(Object sender, EventArgs e)
        {
            // While hidden, or while the bitmap is locked, the tick is skipped and the timer is
            // left running as it was.
            if (!Visible)
                return;
            if (_image.IsLocked())
                return;
            // Stopping the timer during the step keeps ticks from piling up if a step takes longer
            // than the interval.
            timerUpdateWater.Stop();
            try
            {
                if (_updateShadePatternCheckBit)
                {
                    UpdateWaterEffect();
                    Invalidate();
                }
            }
            catch { }
            // The timer may have been nulled by FreeResources during the step, so it is restarted
            // only if it still exists.
            if (timerUpdateWater != null)
                timerUpdateWater.Start();
        }

        private void OnTimedEventRain(Object sender, EventArgs e)
        {
            if (!Visible)
                return;
            timerNewRain.Enabled = false;
            // Caps the number of drop attempts per tick. For 400×300 at intensity 0.25: (0.005 +
            // 0.0025) × 700 = 5.25, which gives 5, so rand.Next(5) yields 0..4 attempts.
            int num = (int)((0.005 + RainIntensity / 100f) * (_imageWidth + _imageHeight));
            int i = rand.Next(num);

            int n = 0;
            try
            {
                for (int j = 0; j < i; j++)
                {
                    n = rand.Next(_positions.Length);
                    // A drop fires while its height is above 20 and loses 20 each time. A drop of
                    // 130 fires six times (130, 110, 90, 70, 50, 30) and then rests at 10.
                    if (_positions[n].height > 20)
                    {
                        SetDrop(_positions[n].x, _positions[n].y, _positions[n].radius, _positions[n].height);
                        _positions[n].height -= 20;
                    }
                    else if (EnableAutoRain)
                        AddDropRandomPos(j);
                }
            }
            catch { }
            if (timerNewRain != null)
            {
                // The next delay is 15 ms plus a random part that shrinks with intensity cubed. At
                // 1 the delay is exactly 15 ms. At 0.25 it is 1/(0.015625 + 0.001) = 60, giving
                // 15..74 ms. At 0 it is up to about a second.
                timerNewRain.Interval = 15 + rand.Next((int)(1 / ((RainIntensity * RainIntensity * RainIntensity) + 0.001f)));
                timerNewRain.Enabled = true;
            }
        }

        protected override void WndProc(ref Message message)
        {
            switch (message.Msg)
            {
                // Waves are switched off when Win32.IsRemoteSession() returns true. With auto rain
                // the animation is started; otherwise only the working bitmap is prepared, and
                // ripples appear only after a drop is set.
                case WM_CREATE:
                    if (EnableWaves)
                    {
                        if (Win32.IsRemoteSession())
                            EnableWaves = false;
                        if (EnableAutoRain)
                            StartAsync(Image);
                        else ReleaseImageData(Image);
                    }
                    break;
                // Returns without calling base, so PictureBox never receives WM_CLOSE.
                case Win32.WM_CLOSE:
                    FreeResources();
                    return;
                case Win32.WM_DESTROY:
                    FreeResources();
                    break;
                // Painting is done here with BeginPaint and EndPaint. When GetUpdateRect reports
                // nothing to update, the message falls through to the base handler.
                case Win32.WM_PAINT:
                    if (Image != null)
                    {
                        Win32.RECT prect = new Win32.RECT();
                        int num = Win32.GetUpdateRect(message.HWnd, ref prect, false);
                        if (num == 0)
                            break;
                        Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                        try
                        {
                            #region Draw

                            rect = new Rectangle(prect.Left, prect.Top, prect.Right - prect.Left, prect.Bottom - prect.Top);
                            IntPtr hdc = Win32.BeginPaint(message.HWnd, ref ps);
                            using (Graphics g = Graphics.FromHdc(hdc))
                            {
                                int left = 0;
                                int top = 0;
                                // The centring offset comes from the working bitmap when it
                                // exists, otherwise from Image. A larger image yields a negative
                                // offset and no margin fill.
                                if (SizeMode == PictureBoxSizeMode.CenterImage)
                                {
                                    left = this.Width / 2 - (_image != null ? _image.Bitmap : Image).Width / 2;
                                    top = this.Height / 2 - (_image != null ? _image.Bitmap : Image).Height / 2;
                                }
                                // Only the margins inside the update rectangle are filled with
                                // BackColor. The image is drawn over the rest.
                                if (left > 0 || top > 0)
                                {
                                    using (SolidBrush brush = new SolidBrush(BackColor))
                                    {
                                        if (left > 0)
                                        {
                                            g.FillRectangle(brush, Rectangle.FromLTRB(0, prect.Top, left, prect.Bottom));
                                            g.FillRectangle(brush, Rectangle.FromLTRB(this.Width - left, prect.Top, this.Width, prect.Bottom));
                                        }
                                        if (top > 0)
                                        {
                                            g.FillRectangle(brush, Rectangle.FromLTRB(prect.Left, 0, prect.Right, top));
                                            g.FillRectangle(brush, Rectangle.FromLTRB(prect.Left, Height - top, prect.Right, Height));
                                        }
                                    }
                                }
                                // The rippled bitmap is drawn only while waves are on and the
                                // control is enabled. A locked bitmap skips the frame, and the
                                // next invalidation repaints it.
                                if (_image != null && _EnableWaves && Enabled)
                                {
                                    if (!_image.IsLocked())
                                        g.DrawImage(_image.Bitmap, Rectangle.FromLTRB(prect.Left, prect.Top, prect.Right, prect.Bottom),
                                            Rectangle.FromLTRB(prect.Left - left, prect.Top - top, prect.Right - left, prect.Bottom - top),
                                            GraphicsUnit.Pixel);
                                }
                                else g.DrawImage(_image != null ? _image.Bitmap : Image, Rectangle.FromLTRB(prect.Left, prect.Top, prect.Right, prect.Bottom),
                                    Rectangle.FromLTRB(prect.Left - left, prect.Top - top, prect.Right - left, prect.Bottom - top),
                                    GraphicsUnit.Pixel);
                            }

                            #endregion
                        }
                        catch { }
                        // Called outside the try so the paint cycle always ends. The return keeps
                        // PictureBox from painting over the result.
                        Win32.EndPaint(message.HWnd, ref ps);
                        return;
                    }
                    break;

                // Background erase is skipped while an image exists, because the paint handler
                // fills the margins itself and draws the image over the rest.
                case Win32.WM_ERASEBKGND:
                    if (Image != null)
                        return;
                    break;

                default:
                    break;
            }

            base.WndProc(ref message);
        }


    }
}
