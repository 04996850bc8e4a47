namespace c
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class ImageResources
	{
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal ImageResources()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("c.ImageResources", typeof(ImageResources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static System.Drawing.Bitmap Image01
		{
			get
			{
				object obj = ResourceManager.GetObject("Image01", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image02
		{
			get
			{
				object obj = ResourceManager.GetObject("Image02", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image03
		{
			get
			{
				object obj = ResourceManager.GetObject("Image03", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image04
		{
			get
			{
				object obj = ResourceManager.GetObject("Image04", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image05
		{
			get
			{
				object obj = ResourceManager.GetObject("Image05", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image06
		{
			get
			{
				object obj = ResourceManager.GetObject("Image06", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image07
		{
			get
			{
				object obj = ResourceManager.GetObject("Image07", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image08
		{
			get
			{
				object obj = ResourceManager.GetObject("Image08", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image09
		{
			get
			{
				object obj = ResourceManager.GetObject("Image09", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image10
		{
			get
			{
				object obj = ResourceManager.GetObject("Image10", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image11
		{
			get
			{
				object obj = ResourceManager.GetObject("Image11", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image12
		{
			get
			{
				object obj = ResourceManager.GetObject("Image12", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image13
		{
			get
			{
				object obj = ResourceManager.GetObject("Image13", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image14
		{
			get
			{
				object obj = ResourceManager.GetObject("Image14", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image15
		{
			get
			{
				object obj = ResourceManager.GetObject("Image15", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image16
		{
			get
			{
				object obj = ResourceManager.GetObject("Image16", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image17
		{
			get
			{
				object obj = ResourceManager.GetObject("Image17", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image18
		{
			get
			{
				object obj = ResourceManager.GetObject("Image18", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image19
		{
			get
			{
				object obj = ResourceManager.GetObject("Image19", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image20
		{
			get
			{
				object obj = ResourceManager.GetObject("Image20", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image21
		{
			get
			{
				object obj = ResourceManager.GetObject("Image21", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image22
		{
			get
			{
				object obj = ResourceManager.GetObject("Image22", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image23
		{
			get
			{
				object obj = ResourceManager.GetObject("Image23", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image24
		{
			get
			{
				object obj = ResourceManager.GetObject("Image24", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image25
		{
			get
			{
				object obj = ResourceManager.GetObject("Image25", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image26
		{
			get
			{
				object obj = ResourceManager.GetObject("Image26", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image27
		{
			get
			{
				object obj = ResourceManager.GetObject("Image27", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image28
		{
			get
			{
				object obj = ResourceManager.GetObject("Image28", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image29
		{
			get
			{
				object obj = ResourceManager.GetObject("Image29", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image30
		{
			get
			{
				object obj = ResourceManager.GetObject("Image30", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image31
		{
			get
			{
				object obj = ResourceManager.GetObject("Image31", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image32
		{
			get
			{
				object obj = ResourceManager.GetObject("Image32", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image33
		{
			get
			{
				object obj = ResourceManager.GetObject("Image33", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap Image34
		{
			get
			{
				object obj = ResourceManager.GetObject("Image34", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}
	}
}
