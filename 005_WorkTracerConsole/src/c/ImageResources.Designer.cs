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

		internal static System.Drawing.Bitmap WT
		{
			get
			{
				object obj = ResourceManager.GetObject("WT", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap PageWhiteCopy
		{
			get
			{
				object obj = ResourceManager.GetObject("PageWhiteCopy", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_ascending
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_ascending", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_attribute
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_attribute", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_contact
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_contact", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_copy
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_copy", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_descending
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_descending", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_remove
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_remove", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_contextmenu_rename
		{
			get
			{
				object obj = ResourceManager.GetObject("image_contextmenu_rename", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_copy_device
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_copy_device", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_copy_fax
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_copy_fax", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_copy_import
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_copy_import", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_copy_item
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_copy_item", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_copy_select
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_copy_select", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_fax_album
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_fax_album", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_fax_excel_import
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_fax_excel_import", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_config
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_config", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_exit
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_exit", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_new
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_new", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_open_folder
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_open_folder", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_output_setup
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_output_setup", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_file_save
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_file_save", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_output_csv_export
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_output_csv_export", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_output_database_output
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_output_database_output", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_output_filtering_save
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_output_filtering_save", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_output_preview_backup_filter
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_output_preview_backup_filter", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_output_print
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_output_print", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_menu_search_stop
		{
			get
			{
				object obj = ResourceManager.GetObject("image_menu_search_stop", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_print_preview
		{
			get
			{
				object obj = ResourceManager.GetObject("image_print_preview", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static System.Drawing.Bitmap image_print_setup
		{
			get
			{
				object obj = ResourceManager.GetObject("image_print_setup", resourceCulture);
				return (System.Drawing.Bitmap)obj;
			}
		}

		internal static string docent
		{
			get
			{
				return ResourceManager.GetString("docent", resourceCulture);
			}
		}

		internal static string kochegar
		{
			get
			{
				return ResourceManager.GetString("kochegar", resourceCulture);
			}
		}

		internal static string receptor
		{
			get
			{
				return ResourceManager.GetString("receptor", resourceCulture);
			}
		}

		internal static string paralelniy
		{
			get
			{
				return ResourceManager.GetString("paralelniy", resourceCulture);
			}
		}

		internal static string tarratahi
		{
			get
			{
				return ResourceManager.GetString("tarratahi", resourceCulture);
			}
		}

		internal static string silhouette
		{
			get
			{
				return ResourceManager.GetString("silhouette", resourceCulture);
			}
		}

		internal static string taxonomy
		{
			get
			{
				return ResourceManager.GetString("taxonomy", resourceCulture);
			}
		}

		internal static string extracranial
		{
			get
			{
				return ResourceManager.GetString("extracranial", resourceCulture);
			}
		}

		internal static string perseverance
		{
			get
			{
				return ResourceManager.GetString("perseverance", resourceCulture);
			}
		}

		/// <summary>
		/// The place of the named image among the images of this table, or -1.
		/// </summary>
		internal static int GetImageIndex(string name, int size)
		{
			int index = 0;
			foreach (System.Collections.DictionaryEntry entry in ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true))
			{
				if (!(entry.Value is System.Drawing.Image))
				{
					continue;
				}
				if ((string)entry.Key == name)
				{
					return index;
				}
				index++;
			}
			return -1;
		}
	}
}
