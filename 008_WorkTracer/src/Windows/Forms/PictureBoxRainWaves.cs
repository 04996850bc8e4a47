/*
 * A PictureBox that animates ripples over its image. The image is flattened against BackColor into
 * a FastBitmap and copied into two int pixel streams, one for the source and one for the output.
 * Two height-map planes in heightBuffers, selected by _currentHeightBuffer and _newHeightBuffer,
 * hold the water surface. Drops, placed by clicks or by the rain timer picking from waveDrops,
 * stamp cosine bumps into the current plane. The freeze timer then calls recalculateWaves, which
 * advances the surface, refracts source pixels into the output stream, copies it into the bitmap
 * and swaps the planes. unFreezeControl builds this state and starts the timers, freezeControl
 * stops and drops it, and WndProc paints the bitmap itself, including CenterImage margins.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkTracer.Windows.Forms
{
	[ToolboxBitmap(typeof(PictureBox))]
	public class PictureBoxRainWaves : PictureBox
	{
		//Members

		#region Members

		#region Standard Members

		private ControlThemes theme = ControlThemes.XP;

		public ControlThemes Theme
		{
			get
			{
				return theme;
			}
			set
			{
				// A theme that shares no flag with SupportedThemes is ignored and the current
				// theme stays.
				if ( ( value & SupportedThemes ) == ControlThemes.None )
				{
					return;
				}

				theme = value;
				Refresh();
			}
		}

		public ControlThemes SupportedThemes
		{
			get
			{
				return ControlThemes.Windows98 | ControlThemes.XP | ControlThemes.Luna;
			}
		}

		#endregion

		#region Specific Members

		private Color firstColor;
		private Color secondColor;

		[Obsolete()]
		public Color FirstColor
		{
			get
			{
				// An unset colour is replaced on first read by the default, which is then stored.
				if (firstColor.IsEmpty)
				{
					firstColor = Color.FromArgb(144, 160, 192);
				}

				return firstColor;
			}
			set
			{
				firstColor = value;
				Refresh();
			}
		}

		[Obsolete()]
		public Color SecondColor
		{
			get
			{
				if (secondColor.IsEmpty)
				{
					secondColor = Color.DarkGray;
				}

				return secondColor;
			}
			set
			{
				secondColor = value;
				Refresh();
			}
		}

		public new Image Image
		{
			get
			{
				return base.Image;
			}
			set
			{
				// If the control is running, it is torn down and rebuilt for the new image,
				// including timers and height buffers. Otherwise the size, the height buffers
				// and the pixel buffers are rebuilt, and no timer starts.
				if ( this.isControlReady )
				{
					freezeControl();

					unFreezeControl( value );
				}
				else
				{
					freezeControl();

					if ( value != null )
					{
						// heightBuffers must match the new image size before initializeBuffers
						// runs, because that method ends in recalculateWaves, which indexes the
						// planes across the full width and height.
						width = value.Width;
						height = value.Height;
						heightBuffers = new int[width, height, 2];
					}

					initializeBuffers( value );
				}

				base.Image = value;
			}
		}

		private int dropCount = 5;

		/// <summary>
		/// Количество капель
		/// </summary>
		public int DropCount
		{
			get
			{
				return dropCount;
			}
			set
			{
				// Negative values fall back to 5. Zero is kept and makes unFreezeControl leave the
				// control idle.
				if ( value < 0 )
				{
					dropCount = 5;

					return;
				}

				dropCount = value;
			}
		}

		private int wavesRadius = -1;

		/// <summary>
		/// Если wavesRadius = -1, то радиус рассчитывается на основании
		/// размера изображения
		/// </summary>
		public int WavesRadius
		{
			get
			{
				return wavesRadius;
			}
			set
			{
				// No check is made here: any negative value, not only -1, selects the size-based
				// radius in initializeSingeDrop and a fixed radius of 10 for clicks.
				wavesRadius = value;
			}
		}

		private int wavesHeight = 130;
		
		/// <summary>
		/// Высота капли
		/// </summary>
		public int WavesHeight
		{
			get
			{
				return wavesHeight;
			}
			set
			{
				if ( value < 0 )
				{
					wavesHeight = 130;

					return;
				}

				wavesHeight = value;
			}
		}

		private float rainIntensity = 0.25f;

		/// <summary>
		/// Интенсивность дождя от 0 до 1
		/// </summary>
		public float RainIntensity
		{
			get
			{
				return rainIntensity;
			}
			set
			{
				// Clamped into 0..1: a negative value resets to 0.25 and a value above 1 becomes
				// 1.
				if ( value < 0 )
				{
					rainIntensity = 0.25f;
				}
				else
				{
					rainIntensity = value;
				}

				if ( rainIntensity > 1 )
				{
					rainIntensity = 1;
				}
			}
		}

		private bool enableWaves = true;
		/// <summary>
		/// Включить\выключить волны на картинке
		/// </summary>
		public bool EnableWaves
		{
			get
			{
				return enableWaves;
			}
			set
			{
				enableWaves = value;

				if ( value )
				{
					// Waves only start here once the window handle exists. Before that, WM_CREATE
					// starts them.
					if ( !isControlReady && IsHandleCreated )
					{
						unFreezeControl( Image );
					}
				}
				else
				{
					// Tearing down sets bitmap to null, so WndProc falls back to drawing the plain
					// Image.
					if ( isControlReady )
					{
						freezeControl();
					}
				}

				Refresh();
			}
		}

		private bool enableAutoRain = true;
		/// <summary>
		/// Включить/выключить авто дождь
		/// </summary>
		public bool EnableAutoRain
		{
			get
			{
				return enableAutoRain;
			}
			set
			{
				enableAutoRain = value;
			}
		}

		private bool enableColorWaveEffect = true;
		/// <summary>
		/// Установка режима рендеринга карты высот
		/// при рассчете затенения, true - цветной режим, false - черно/белый режим
		/// </summary>
		public bool EnableColorWaveEffect
		{
			get
			{
				return enableColorWaveEffect;
			}
			set
			{
				enableColorWaveEffect = value;
			}
		}

		#endregion

		#region Private Struct

		/// <summary>
		/// FastBitmap locks at 32bpp with this value, so each pixel fills exactly one int in the
		/// pixel streams.
		/// </summary>
		private int bytesPerPixel = 4;

		/// <summary>
		/// One raindrop: its centre, radius and remaining height. The rain tick subtracts 20 from
		/// the height each time the drop fires.
		/// </summary>
		private struct wDrop
		{
			public int x;
			public int y;
			public int radius;
			public int height;
		}

		#endregion

		#region Private Members

		private Random randMe = new Random();

		private int width;
		private int height;

		private int[,,] heightBuffers;
		private wDrop[] waveDrops;

		private WorkTracer.Drawing.FastBitmap bitmap;

		/// <summary>
		/// Selects the third-index plane of heightBuffers holding the latest surface. The other
		/// plane, _newHeightBuffer, receives the next step.
		/// </summary>
		public int _currentHeightBuffer;
		public int _newHeightBuffer;

		/// <summary>
		/// Row-major, one int per pixel and width ints per row. pixelStreamIn keeps the unchanged
		/// image and pixelStreamOut receives the refracted frame.
		/// </summary>
		private int[] pixelStreamIn;
		private int[] pixelStreamOut;

		private Timer freezeTimer;
		private Timer rainTimer;

		private bool isControlReady;
		/// <summary>
		/// Set whenever something may still be moving. The freeze tick only recalculates and
		/// repaints while it is true.
		/// </summary>
		private bool doFreeze;

		private Rectangle areaRect;

		#endregion

	#endregion

		//Constructor

		#region Constructors

		public PictureBoxRainWaves()
		{
			InitializeMyComponent();
		}

		#endregion

		//Methods

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				// Stops the timers and disposes the flattened bitmap copy before the base control
				// is disposed.
				freezeControl();
			}

			base.Dispose( disposing );
		}

		#endregion

		//Events

		#region Events

		private void InitializeMyComponent()
		{
			this.Click += new EventHandler(this.PictureBoxRainWaves_Click);
		}

		private void PictureBoxRainWaves_Click(object sender, EventArgs e)
		{
			// A click on an idle control first tries to start it, so that first click already
			// makes a ripple.
			if ( !isControlReady && EnableWaves && Enabled )
			{
				unFreezeControl( Image );
			}

			if ( waveDrops == null )
			{
				return;
			}

			// Clicks always reuse slot 0 of waveDrops. They overwrite that drop's position, radius
			// and height, which later rain ticks then fire from.
			int idx = 0;
			waveDrops[idx].x = PointToClient(Cursor.Position).X;
			waveDrops[idx].y = PointToClient(Cursor.Position).Y;

			int offsetX = 0;
			int offsetY = 0;

			if ( SizeMode == PictureBoxSizeMode.CenterImage && bitmap != null )
			{
				// Maps client coordinates onto the centred image. For example, a control 300 wide
				// showing a 200-wide bitmap gives an offset of 50, so a click at client x 120
				// lands on image x 70.
				offsetX = this.Width / 2 - bitmap.Bitmap.Width / 2;
				offsetY = this.Height / 2 - bitmap.Bitmap.Height / 2;
			}

			waveDrops[idx].x -= offsetX;
			waveDrops[idx].y -= offsetY;

			if ( WavesRadius < 0 )
			{
				waveDrops[idx].radius = 10;
			}
			else
			{
				waveDrops[idx].radius = WavesRadius;
			}

			waveDrops[idx].height = WavesHeight;

			createSingleWave( waveDrops[idx].x, waveDrops[idx].y, waveDrops[idx].radius, waveDrops[idx].height );
		}

		private void unFreezeControl( Image img )
		{
			// Without an image or with zero drops nothing is allocated and the control stays not
			// ready.
			if ( img == null || DropCount <= 0 )
			{
				isControlReady = false;
				return;
			}

			this.SetStyle(ControlStyles.UserPaint, true);

			width = img.Width;
			height = img.Height;

			//Initialize heightbuffers[,,]
			//[x,y,2] - это 2 матрицы, для каждой точки[x,y] расчитываем волну
			heightBuffers = new int[width, height, 2];

			initializeBuffers( img );

			initializeDrops();

			//Таймер заморозки контрола
			freezeTimer = new Timer();
			freezeTimer.Tick += new EventHandler(this.freezeTimer_Tick);
			// 17 ms between frames is about 59 recalculations per second.
			freezeTimer.Interval = 17;

			//Таймер дождя
			if ( EnableAutoRain )
			{
				rainTimer = new Timer();
				rainTimer.Tick += new EventHandler(this.rainTimer_Tick);
				// Higher intensity shortens the random wait. At 0.25, 1/(0.015625+0.001) truncates
				// to 60, so the interval falls in 15..74 ms. At 1 it truncates to 0, and
				// Random.Next(0) returns 0, leaving a steady 15 ms.
				rainTimer.Interval = 15 + randMe.Next( (int)( 1f / ( RainIntensity * RainIntensity * RainIntensity + 0.001f ) ) );
			}

			//запускаем таймеры
			freezeTimer.Enabled = true;

			if ( EnableAutoRain )
			{
				rainTimer.Enabled = true;
			}

			isControlReady = true;
		}

		private void freezeControl()
		{
			try
			{
				//Останавливаем таймеры
				if ( freezeTimer != null )
				{
					// Ticks already running check these fields for null before restarting, so
					// nulling them ends each loop.
					freezeTimer.Stop();
				}
				freezeTimer = null;

				if ( rainTimer != null )
				{
					rainTimer.Stop();
				}
				rainTimer = null;

				//Освобождаем FastBitmap
				if ( bitmap != null )
				{
					// Release runs before Dispose so the pixel lock is dropped before the image
					// goes away.
					bitmap.Release();
					bitmap.Bitmap.Dispose();
					bitmap = null;
				}

				//Очищаем буффер
				pixelStreamOut = null;
				pixelStreamIn = null;
			}
			catch
			{
			}

			// Runs even when teardown threw, since the catch above swallows the error.
			isControlReady = false;
		}

		private void initializeBuffers( Image img )
		{
			try
			{
				if ( bitmap != null )
				{
					// The previous flattened copy is disposed before a new one replaces it.
					bitmap.Bitmap.Dispose();
				}

				bitmap = null;
			}
			catch
			{
			}

			if ( img == null )
			{
				return;
			}

			// The wave effect runs on the bitmap returned by ImageTools.GetImageWithOutAplha for
			// img and BackColor, never on img itself.
			bitmap = new WorkTracer.Drawing.FastBitmap( (Bitmap)ImageTools.GetImageWithOutAplha( img, this.BackColor ), bytesPerPixel );

			pixelStreamIn = new int[bitmap.Width() * bitmap.Height()];
			pixelStreamOut = new int[bitmap.Width() * bitmap.Height()];

			// At 32bpp the stride is width * 4, so the rows are contiguous and width * height ints
			// copy the whole image.
			bitmap.LockBits();

			//Копируем битмап в буффер чтоб работала фильтрация волн
			System.Runtime.InteropServices.Marshal.Copy(
				bitmap.Data().Scan0,
				pixelStreamIn,
				0,
				pixelStreamIn.Length );

			//Копируем битмап в буффер чтоб мы могли менять картинку
			System.Runtime.InteropServices.Marshal.Copy(
				bitmap.Data().Scan0,
				pixelStreamOut,
				0,
				pixelStreamOut.Length );

			bitmap.Release();

			// Renders a first frame at once. With a still surface every pixel maps onto itself, so
			// the output equals the source inside the border.
			recalculateWaves();
		}

		private void initializeDrops()
		{
			//Устанавливаем капли в рандомных местах
			waveDrops = new wDrop[DropCount];

			if ( !EnableAutoRain )
			{
				return;
			}

			int idx = 0;

			for ( idx = 0; idx < waveDrops.Length; ++idx )
			{
				initializeSingeDrop( idx );
			}
		}

		private void initializeSingeDrop( int idx )
		{
			double prob = 0.0015;
			// sizeFactor scales with the image. For example, width + height = 800 gives (int)1.2 =
			// 1, so the automatic radius is Next(3), which is 0..2 and then raised to the minimum
			// of 4.
			int wC = width + height;

			int sizeFactor = (int)( prob * wC );

			//определяем положение капли x и y
			int x = randMe.Next( width - 2 ) + 1;
			int y = randMe.Next( height - 2 ) + 1;

			//определяем высоту капли
			int heightWave = randMe.Next( WavesHeight );

			//определяем радиус капли
			int radius = 0;

			if ( WavesRadius >= 0 )
			{
				radius = randMe.Next( WavesRadius );
			}
			else
			{
				radius = randMe.Next( 3 * sizeFactor );
			}

			//минимальный радиус волны
			if ( radius < 4 )
			{
				radius = 4;
			}

			waveDrops[idx].x = x;
			waveDrops[idx].y = y;
			waveDrops[idx].radius = radius;
			waveDrops[idx].height = heightWave;

			// Makes the next freeze tick recalculate so the new drop is not skipped.
			doFreeze = true;
		}


		private void createSingleWave( int xPos, int yPos, int radius, int height )
		{
			// A zero height stamps nothing. A negative height still stamps a trough but does not
			// set doFreeze.
			if ( height == 0 )
			{
				return;
			}
			else if ( height > 0 )
			{
				doFreeze = true;
			}

			//Draw wave
			long distance;
			int x, y;
			float factor;

			// Squared distances are compared so points outside the circle skip the square root.
			int radius2 = radius * radius;

			factor = (float)( Math.PI / (float)radius );

			int wW = width - 1;
			int wH = this.height - 1;

			for( int xx = 0; xx <= radius; ++xx )
			{
				for( int yy = 0; yy <= radius; ++yy )
				{
					distance = xx * xx + yy * yy;

					if ( distance < radius2 )
					{
						// Cosine profile: full height at the centre, zero halfway out and -height
						// at the rim. For example, with radius 10 and distance 25, sqrt gives 5,
						// times pi/10 is pi/2, and cos is 0.
						int calcedHeight = (int)( height * Math.Cos( (float)Math.Sqrt( distance ) * factor ) );

						//handle corner 1
						x = xPos + xx;
						y = yPos + yy;

						// Each (xx, yy) offset is mirrored into four quadrants around the centre.
						// Points off the image are dropped by these bounds checks.
						if ( x >= 0 && x <= wW && y >= 0 && y <= wH )
						{
							heightBuffers[x, y, _currentHeightBuffer] = calcedHeight;
						}

						//handle corner 2
						x = xPos - xx;

						if ( x >= 0 && x <= wW && y >= 0 && y <= wH )
						{
							heightBuffers[x, y, _currentHeightBuffer] = calcedHeight;
						}

						//handle corner 3
						y = yPos - yy;

						if ( x >= 0 && x <= wW && y >= 0 && y <= wH )
						{
							heightBuffers[x, y, _currentHeightBuffer] = calcedHeight;
						}

						//handle corner 4
						x = xPos + xx;

						if ( x >= 0 && x <= wW && y >= 0 && y <= wH )
						{
							heightBuffers[x, y, _currentHeightBuffer] = calcedHeight;
						}
					}
				}
			}
		}

		private void recalculateWaves()
		{
			// The new plane alternates between 0 and 1 on each call.
			_newHeightBuffer = ( _currentHeightBuffer + 1 ) % 2;
			doFreeze = false;
			int result = 0;
			int width1 = width - 1;
			int height1 = height - 1;

			int idx, idy;

			//обнуляем верхнюю и нижнюю границы картинки
			for ( idx = 0; idx < width; idx++ )
			{
				heightBuffers[idx, 0, _newHeightBuffer] = 0;
				heightBuffers[idx, height1, _newHeightBuffer] = 0;
			}

			//обнуляем боковые границы картинки
			for ( idy = 0; idy < height; idy++ )
			{
				heightBuffers[0, idy, _newHeightBuffer] = 0;
				heightBuffers[width1, idy, _newHeightBuffer] = 0;
			}

			//X, Y == смещения для каждого пикселя
			int sourceX, sourceY;
 
			if ( EnableColorWaveEffect )
			{
				int x = 1;
				int left = 0;
				int right = 2;

				// left and right are the columns beside x, and rowStart = y * width is the row's start
				// in the pixel streams.
				while ( x < width1 )
				{
					int y = 1;
					int rowStart = width;

					while ( y < height1 )
					{
						//This expression calculates average value of neighbours and subtracts
						//old (_new)height buffer value from it
						result = (
							( 
								heightBuffers[left, y, _currentHeightBuffer] + 
								heightBuffers[left, y - 1, _currentHeightBuffer] + 
								heightBuffers[x, y - 1, _currentHeightBuffer] + 
								heightBuffers[right, y - 1, _currentHeightBuffer] + 
								heightBuffers[right, y, _currentHeightBuffer] + 
								heightBuffers[right, y + 1, _currentHeightBuffer] + 
								heightBuffers[x, y + 1, _currentHeightBuffer] + 
								heightBuffers[left, y + 1, _currentHeightBuffer] 
							) >> 2 
						) -
							heightBuffers[x, y, _newHeightBuffer];
			
						//Делаем фильтрацию чтобы выровнять нерегулярности в обработке 
						//в результате получаем максимальную дифракцию у самого гребня  
						heightBuffers[x, y, _newHeightBuffer] = result - (result >> 5);

						//Смещения для точек
						sourceX = heightBuffers[left, y, _newHeightBuffer] - heightBuffers[right, y, _newHeightBuffer];
						sourceY = heightBuffers[x, y - 1, _newHeightBuffer] - heightBuffers[x, y + 1, _newHeightBuffer];

						// The slope picks which source pixel shows through. For example, a left
						// neighbour of 40 and a right one of 8 give 32 >> 4 = 2, so the pixel at x
						// is copied from x + 2.
						sourceX >>= 4;
						sourceY >>= 4;

						sourceX += x;
						sourceY += y;

						//x и y больше ширины и высоты картинки?
						if ( sourceX > 0 )
						{
							if ( sourceX < width1 )
							{
								if ( sourceY > 0 )
								{
									if ( sourceY < height1 )
									{
										//To Raster image array

										int color = pixelStreamIn[sourceX + sourceY * width];

										// A rising cell ORs 7 into each of the blue, green and red
										// bytes and a falling one clears those bits, so slopes
										// shift the colour by up to 7 per channel.
										if ( result != 0 )
										{
											doFreeze = true;

											if ( result > 0 )
											{
												color = color | 0x070707;
											}
											else
											{
												color = color & ( ~0x070707 );
											}
										}

										pixelStreamOut[x + rowStart] = color;
									}
								}
							}
						}
						
						y++;
						rowStart += width;
					}
					x++;
					left++;
					right++;
				}
			}
			else
			{
				//**************************************************
				//Рендеринг без дополнительных цветов
				//**************************************************

				int x = 1;
				int left = 0;
				int right = 2;

				while ( x < width1 )
				{
					int y = 1;
					int rowStart = width;

					while ( y < height1 )
					{
						//This expression calculates average value of neighbours and subtracts
						//old (_new)height buffer value from it
						result = (
							( 
								//left
								heightBuffers[left, y, _currentHeightBuffer] + 
								heightBuffers[left, y - 1, _currentHeightBuffer] + 
								heightBuffers[x, y - 1, _currentHeightBuffer] + 
								heightBuffers[right, y - 1, _currentHeightBuffer] + 
								heightBuffers[right, y, _currentHeightBuffer] + 
								heightBuffers[right, y + 1, _currentHeightBuffer] + 
								heightBuffers[x, y + 1, _currentHeightBuffer] + 
								heightBuffers[left, y + 1, _currentHeightBuffer] 
							) >> 2 
							) -
							//new
							heightBuffers[x, y, _newHeightBuffer];
			
						// In this branch any nonzero result keeps the animation running, whether
						// or not the source pixel lies in range.
						if ( result != 0 )
						{
							doFreeze = true;
						}
						heightBuffers[x, y, _newHeightBuffer] = result - (result >> 5);

						sourceX = heightBuffers[left, y, _newHeightBuffer] - heightBuffers[right, y, _newHeightBuffer];
						sourceY = heightBuffers[x, y - 1, _newHeightBuffer] - heightBuffers[x, y + 1, _newHeightBuffer];

						sourceX >>= 4;
						sourceY >>= 4;

						sourceX += x;
						sourceY += y;

						//x и y больше ширины и высоты картинки?
						if ( sourceX > 0 )
						{
							if ( sourceX < width1 )
							{
								if ( sourceY > 0 )
								{
									if ( sourceY < height1 )
									{
										//To Raster image array
										pixelStreamOut[x + rowStart] = pixelStreamIn[sourceX + sourceY * width];
									}
								}
							}
						}
						
						y++;
						rowStart += width;
					}
					x++;
					left++;
					right++;
				}
			}

			//Копируем рассчитанный новый растр в битмап для вывода на экран
			bitmap.LockBits();

			System.Runtime.InteropServices.Marshal.Copy(
				pixelStreamOut,
				0,
				bitmap.Data().Scan0,
				pixelStreamOut.Length );

			bitmap.Release();

			//Указываем new height буфер как current height буфер, чтобы при фильтрации
			//не происходило абберации
			_currentHeightBuffer = _newHeightBuffer;
		}


		//Timers

		private void freezeTimer_Tick(object sender, EventArgs e)
		{
			if ( !this.Visible )
			{
				return;
			}

			// While the bitmap is locked its pixels are being copied, so this tick is skipped.
			if ( bitmap.IsLocked() )
			{
				return;
			}

			// The timer stays stopped while recalculating so that slow frames do not pile up
			// ticks. It restarts only if freezeControl has not nulled it meanwhile.
			freezeTimer.Stop();

			try
			{
				//Заморозка игнорируется если не установлены некотоые параметры
				if ( doFreeze )
				{
					//Происходит трансляция рекалькулированного битмапа в PictureBox
					recalculateWaves();

					Invalidate();
				}
			}
			catch
			{
			}


			if ( freezeTimer == null )
			{
				return;
			}

			freezeTimer.Start();
		}

		private void rainTimer_Tick(object sender, EventArgs e)
		{
			if ( !this.Visible )
			{
				return;
			}

			rainTimer.Enabled = false;

			// Rain per tick grows with the image size. For example, intensity 0.25 and width +
			// height = 400 give (0.005 + 0.0025) * 400 = 3, so Next(3) fires 0..2 drops.
			int prob = (int)( ( 0.005 + RainIntensity / 100 ) * ( width + height ) );

			//Высчитываем случайное количество дождя
			int howRain = randMe.Next( prob );

			int idWaveDrop = 0;

			try
			{

				//Выполняем интенсивность дождя
				for ( int idx = 0; idx < howRain; ++idx )
				{
					//рандомно выбираем одну из волн
					idWaveDrop = randMe.Next( waveDrops.Length );

					//Если волна не затухла, то запускаем волну и уменьшаем её высоту на 20 пунктов
					if ( waveDrops[idWaveDrop].height > 20 )
					{
						createSingleWave(
							waveDrops[idWaveDrop].x,
							waveDrops[idWaveDrop].y,
							waveDrops[idWaveDrop].radius,
							waveDrops[idWaveDrop].height );

						waveDrops[idWaveDrop].height -= 20;

					}
					else if ( EnableAutoRain )
					{
						//Если волна затухла, то инициализируем новую каплю

						initializeSingeDrop( idWaveDrop );
					}
				}
			}
			catch
			{
			}


			//Таймер дождя
			if ( rainTimer == null )
			{
				return;
			}

			// Each tick reschedules itself with a freshly drawn interval, using the same formula
			// as unFreezeControl.
			rainTimer.Interval = 15 + randMe.Next( (int)( 1f / ( RainIntensity * RainIntensity * RainIntensity + 0.001f ) ) );
			rainTimer.Enabled = true;
		}

		#endregion

		#region Windows Messages

		private const int WM_CREATE = 0x0001;
		private const int WM_DESTROY = 0x0002;
		private const int WM_PAINT = 0x000F;
		private const int WM_CLOSE = 0x0010;
		private const int WM_ERASEBKGND = 0x0014;

		protected override void WndProc(ref Message m)
		{
			switch ( m.Msg )
			{
				case WM_CREATE :
				{
					// With auto rain the full animation starts. Without it only the buffers are
					// built, and the timers wait for a click.
					if ( EnableWaves )
					{
						if ( EnableAutoRain )
						{
							unFreezeControl( Image );
							break;
						}

						initializeBuffers( Image );
					}

					break;
				}
				case WM_DESTROY :
				{
					freezeControl();
					break;
				}
				case WM_CLOSE :
				{
					freezeControl();
					// Returns without calling base.WndProc, so the base handler never sees
					// WM_CLOSE.
					return;
				}
				case WM_PAINT :
				{
					if ( Image == null )
					{
						break;
					}

					Win32.RECT updateArea = new Win32.RECT();
					
					// A zero result means the update region is empty, so there is nothing to
					// paint.
					if ( Win32.GetUpdateRect( m.HWnd, ref updateArea, false ) == 0 )
					{
						break;
					}

					Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();

					try
					{
						areaRect = Rectangle.FromLTRB( updateArea.Left, updateArea.Top, updateArea.Right, updateArea.Bottom );

						IntPtr hdc = Win32.BeginPaint( m.HWnd, ref ps );

						using ( Graphics g = Graphics.FromHdc( hdc ) )
						{
							//Снимаем смещения для SizeMode == CenterImage
							int offsetX = 0;
							int offsetY = 0;

							if ( SizeMode == PictureBoxSizeMode.CenterImage )
							{
								offsetX = this.Width / 2 - ( bitmap == null ? Image : bitmap.Bitmap ).Width / 2;
								offsetY = this.Height / 2 - ( bitmap == null ? Image : bitmap.Bitmap ).Height / 2;
							}

							// Margins around a centred image are filled with BackColor, limited to
							// the rows or columns of the update area.
							if ( offsetX > 0 || offsetY > 0 )
							{
								using ( SolidBrush sb = new SolidBrush( this.BackColor ) )
								{
									if ( offsetX > 0 )
									{
										g.FillRectangle(
											sb,
											Rectangle.FromLTRB( 0, updateArea.Top, offsetX, updateArea.Bottom ) );

										g.FillRectangle(
											sb,
											Rectangle.FromLTRB(
												this.Width - offsetX,
												updateArea.Top,
												this.Width,
												updateArea.Bottom ) );
									}

									if ( offsetY > 0 )
									{
										g.FillRectangle(
											sb,
											Rectangle.FromLTRB(
												updateArea.Left,
												0,
												updateArea.Right,
												offsetY ) );

										g.FillRectangle(
											sb,
											Rectangle.FromLTRB(
												updateArea.Left,
												this.Height - offsetY,
												updateArea.Right,
												this.Height ) );
									}
								}
							}

							if ( bitmap != null && EnableWaves && this.Enabled )
							{
								// Skips drawing while the bitmap is locked. The freeze tick
								// invalidates again after unlocking.
								if ( !bitmap.IsLocked() )
								{
									g.DrawImage(
										bitmap.Bitmap,
										Rectangle.FromLTRB(
											updateArea.Left,
											updateArea.Top,
											updateArea.Right,
											updateArea.Bottom ),
										Rectangle.FromLTRB(
											updateArea.Left - offsetX,
											updateArea.Top - offsetY,
											updateArea.Right - offsetX,
											updateArea.Bottom - offsetY ),
										GraphicsUnit.Pixel );
								}
							}
							else
							{
								// Draws the plain Image when no bitmap exists. When waves or the
								// control are disabled but a bitmap remains, it draws that
								// bitmap's last frame instead.
								g.DrawImage(
									bitmap == null ? Image : bitmap.Bitmap,
									Rectangle.FromLTRB(
										updateArea.Left,
										updateArea.Top,
										updateArea.Right,
										updateArea.Bottom ),
									Rectangle.FromLTRB(
										updateArea.Left - offsetX,
										updateArea.Top - offsetY,
										updateArea.Right - offsetX,
										updateArea.Bottom - offsetY ),
									GraphicsUnit.Pixel );
							}
						}
					}
					catch
					{
					}

					// EndPaint pairs with BeginPaint. Returning afterwards keeps the base
					// PictureBox from painting over the frame.
					Win32.EndPaint( m.HWnd, ref ps );

					return;
				}

				case WM_ERASEBKGND :
				{
					//Устанавливаем свое отображение для компонента
					if ( Image != null )
					{
						// With an image present the background erase is skipped, because WM_PAINT
						// covers the area itself.
						return;
					}
				}
				break;

			}

			base.WndProc( ref m );
		}

		#endregion

	}
}
