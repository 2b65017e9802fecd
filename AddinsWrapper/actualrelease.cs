using System;
using System.Reflection;
using System.IO;

namespace mivoTro
{
	/// <summary>
	/// actualrelease (alias) class
	/// </summary>
	/// <remarks> 
	/// Provideing actual operaton class
	/// 
	/// Note: [IMPORTANT]
	/// Require "AddinsWrapper.dll" as link DLL class  via control other DLLs
	/// 
	/// Note:[(ex)]
	/// actualrelease arel = new actualrelease();
	/// </remarks> 
	public class actualrelease : IRelease
	{
		//Plug in DLL path
		private string DLLfullpath = "";

		/// <summary>
		/// Relative folder handed to the plugin constructor; it is "\addinXMLs" when parent is
		/// empty, otherwise "\&lt;parent&gt;\addinXMLs".
		/// </summary>
		private string dll_folder = "";

		//DLL Assembley
		private static Assembly assembly = null;

		//DLL instance
		private static object instance = null;

		private ConstructorInfo constructor = null;
		bool make_inst = true;

		/// <summary>
		/// operate method whitch corresponding interface IRelease
		/// </summary>
		private enum method
		{
			/// <summary>
			/// Names must match the plugin's public method names exactly, because link looks them
			/// up with Enum.GetName. The values index Methods.
			/// </summary>
			release = 0,
			setup = 1,
			dispose = 2
		}

		/// <summary>
		/// operate property whitch corresponding interface IRelease
		/// </summary>
		private enum property
		{
			/// <summary>
			/// Names must match the plugin's public property names exactly. The values index
			/// Properties.
			/// </summary>
			connect = 0,
			filter = 1,
			xmlpath = 2,
			mylocation = 3
		}

		//Method data
		private static MethodInfo[] Methods = null;

		//property data
		private static PropertyInfo[] Properties = null;

		#region method
		public actualrelease(string parent)
		{
			// For example, parent "b-ZENRELOR" gives "\b-ZENRELOR\addinXMLs". An empty parent
			// gives "\addinXMLs".
			if (parent != "")
				dll_folder = @"\"+parent;
			dll_folder += @"\addinXMLs";
		}
		public actualrelease(string parent, bool make_inst)
		{
			this.make_inst = make_inst;
			if (parent != "")
				dll_folder = @"\" +parent;
			dll_folder += @"\addinXMLs";
		}

		/// <summary>
		/// link KL class
		/// </summary>
		/// <param name="dll_path">DLL full path</param>
		/// <returns></returns>
		private bool link(string dll_path)
		{
			// Loads dll_path and creates the plugin through its (string, bool) constructor. It
			// returns false when the file is missing or no type qualifies. Any exception,
			// including a type without that constructor, ends in the catch, which disposes and
			// returns false.
			FileInfo fi = new FileInfo(dll_path);

			//is file exist?
			if (fi.Exists)
			{
				try
				{
					// instance, assembly, Methods and Properties are static, so all actualrelease
					// objects share one plugin. Any earlier plugin is disposed before the next one
					// is loaded.
					if (instance != null) dispose();
					assembly = Assembly.LoadFrom(dll_path);

					//sreach interface instance
					Type[] types = assembly.GetTypes();
					foreach (Type type in types)
					{
						// Matching by interface name rather than type identity lets a plugin built
						// against its own copy of IRelease qualify. The first such type wins.
						if (type.GetInterface("IRelease") != null)
						{

							Methods = new MethodInfo[Enum.GetNames(typeof(method)).Length];

							//optain all method instance
							foreach (method md in Enum.GetValues(typeof(method)))
							{
								try
								{
									// A missing member leaves its slot null. dispose and the
									// property accessors check the slot before use.
									Methods[(int)md] = type.GetMethod(Enum.GetName(typeof(method), md));
								}
								catch { }
							}

							Properties = new PropertyInfo[Enum.GetNames(typeof(property)).Length];

							//optain all method instance
							foreach (property pt in Enum.GetValues(typeof(property)))
							{
								try
								{
									Properties[(int)pt] = type.GetProperty(Enum.GetName(typeof(property), pt));
								}
								catch { }
							}

							constructor = type.GetConstructor(new Type[2] { typeof(string), typeof(bool) });

							instance = constructor.Invoke(new object[2] { dll_folder, make_inst });
							if (instance != null)
								return true;
						}
					}
				}
				catch (Exception expt)
				{
					//fail / internal faield
					Console.WriteLine(expt.ToString());
					dispose();
				}
			}
			return false;
		}
		#endregion

		#region getter/setter
		/// <summary>
		/// DLL full path
		/// </summary>
		/// <remarks> 
		/// </remarks> 
		public string path
		{
			get { return DLLfullpath; }
			set
			{
				// A different path drops the loaded plugin, so the next connect = true links the
				// new file.
				if (instance != null && DLLfullpath != value)
					dispose();
				DLLfullpath = value;
			}
		}

		/// <summary>
		/// Exposure/Operation time in seconds 
		/// </summary>
		/// <remarks> 
		/// </remarks> 
		public bool release(int sec)
		{
			if (instance != null)
			{
				return (bool)Methods[(int)method.release].Invoke(instance, new object[1] { sec });
			}
			return false;
		}
		/// <summary>
		/// Connect/Shut Down  
		/// </summary>
		/// <remarks> 
		/// </remarks> 
		public bool connect
		{
			get
			{
				if (instance != null && Properties[(int)property.connect] != null)
					return (bool)Properties[(int)property.connect].GetValue(instance, null);
				return false;
			}
			set
			{
				// true links lazily, and only when a path is set. false disposes first, so the
				// plugin gets its dispose call instead of connect = false.
				if (value)
				{
					if (instance == null && DLLfullpath != "")
						link(DLLfullpath);
				}
				else
				{
					if (instance != null)
						dispose();
				}
				if (instance != null && Properties[(int)property.connect] != null)
					Properties[(int)property.connect].SetValue(instance, value, null);
			}
		}

		/// <summary>
		/// show configuration window
		/// </summary>
		/// <remarks> 
		/// </remarks> 
		public bool setup()
		{
			if (instance != null)
			{
				return (bool)Methods[(int)method.setup].Invoke(instance, new object[0] { });
			}
			return false;
		}

		/// <summary>
		/// Escape DLL
		/// </summary>
		/// <remarks> 
		/// </remarks> 
		public void dispose()
		{
			try
			{
				if (instance != null)
				{
					//dispose DLL-window
					MethodInfo mi = Methods[(int)method.dispose];
					if (mi != null)
						mi.Invoke(instance, new object[0] { });
				}
			}
			catch (Exception expt)
			{
				Console.WriteLine(expt.ToString());
			}
			finally
			{
				// Runs even when the plugin's dispose throws, so the shared state is always
				// cleared.
				instance = null;
				constructor = null;
				Methods = null;
				Properties = null;
				assembly = null;
			}
		}

		/// <summary>
		/// Filter No.
		/// </summary>
		/// <remarks> 
		/// get/set Filter
		/// </remarks> 
		public int filter
		{
			get
			{
				if (instance != null && Properties[(int)property.filter] != null)
					return (int)Properties[(int)property.filter].GetValue(instance, null);
				// Returns -1 when no plugin is loaded or it has no filter property.
				return -1;
			}
			set
			{
				if (instance != null && Properties[(int)property.filter] != null)
					Properties[(int)property.filter].SetValue(instance, value, null);
			}
		}

		/// <summary>
		/// window location for position
		/// </summary>
		/// <remarks> 
		/// get/set this whindow location
		/// </remarks> 
		public System.Drawing.Point mylocation
		{
			get
			{
				if (instance != null && Properties[(int)property.mylocation] != null)
					return (System.Drawing.Point)Properties[(int)property.mylocation].GetValue(instance, null);
				return new System.Drawing.Point(0, 0);
			}
			set
			{
				if (instance != null && Properties[(int)property.mylocation] != null)
					Properties[(int)property.mylocation].SetValue(instance, value, null);
			}
		}
		#endregion
	}
}
