using System;
using System.Collections.Generic;

namespace mivoTro
{
	/// <summary>
	/// exposure & Shutter actuall control wrapper
	/// </summary>
	/// <remarks> 
	/// Provideing actual operaton class
	/// 
	/// Note: [IMPORTANT]
	/// Require "AddinsWrapper.dll" as link DLL class  via control other DLLs
	/// All of other DLL must be named as [Parent]*.dll
	/// 
	/// Note:[(ex)]
	/// exShutter ex = new exShutter();
	/// ex.path = <link DLL path>;
	/// ex.connect = true;
	/// ex.expose(3);
	/// ex.setup();
	/// ex.connect = false;
	/// ex.dispose();
	/// ex.filter = 0 or 1 or n;
	/// ex.mylocation = Point(x,y)
	/// ex.Parent = <Exposure DLL path> or <Shutter DLL path>
	/// 
	/// Materials")
	///
	/// Array[] str = get_list(<fullpath>,<interface name>);
	/// ex.path = dll_path;
	/// </remarks> 
	public class exShutter
	{
		/// <summary>
		/// Static, so every exShutter shares one actualrelease. It is built on the first connect =
		/// true with the Parent and Make_inst current at that moment; later changes to them do not
		/// reach it.
		/// </summary>
		private static actualrelease AREL;

		private bool make_inst = true;
		private string parent = "";
		private string dLLfullpath = "";

		public exShutter()
		{

		}

		public string Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		public bool Make_inst
		{
			get { return make_inst; }
			set { make_inst = value; }
		}

		public string path
		{
			get { return dLLfullpath; }
			set
			{
				dLLfullpath = value;
				// Before AREL exists, the path is only stored and is applied when connect creates
				// it.
				if (AREL != null)
					AREL.path = value;
			}
		}

		public bool connect
		{
			get
			{
				if (AREL == null)
					return false;
				return AREL.connect;
			}
			set
			{
				// connect = false before any connect = true does nothing.
				if (AREL == null && value)
				{
					AREL = new actualrelease(parent, make_inst);
					AREL.path = dLLfullpath;
				}
				if (AREL != null)
					AREL.connect = value;
			}
		}

		public bool expose(int sec)
		{
			if (AREL != null)
				return AREL.release(sec);
			else
				return false;
		}

		public bool setup()
		{
			if (AREL != null)
			{
				return AREL.setup();
			}
			return false;
		}

		/// <summary>
		/// AREL is kept, so a later connect = true relinks through the same object.
		/// </summary>
		public void dispose()
		{
			if (AREL != null)
			{
				AREL.dispose();
			}
		}

		public int filter
		{
			get
			{
				if (AREL != null)
					return AREL.filter;
				else
					return -1;
			}
			set
			{
				if (AREL != null)
				{
					AREL.filter = value;
				}
			}
		}

		public System.Drawing.Point mylocation
		{
			get
			{
				if (AREL != null)
					return AREL.mylocation;
				else
					return new System.Drawing.Point(0, 0);
			}
			set
			{
				if (AREL != null)
				{
					AREL.mylocation = value;
				}
			}
		}
		public static List<string> get_list(string folder, string interfacename)
		{
			return sreach_DLLs.get_list(folder, interfacename);
		}

	}
}
