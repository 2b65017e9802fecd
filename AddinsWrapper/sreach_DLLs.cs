using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace mivoTro
{
	/// <summary>
	/// DLL class
	/// </summary>
	/// <remarks> 
	/// Provid filename list for fullpath
	/// 
	/// Note:[(ex)]
	/// Array[] str = sreach_DLLs.get_list(<fullpath>,<interface name>);
	/// </remarks> 
	public class sreach_DLLs
	{
		/// <summary>
		/// GET file fullpath list
		/// </summary>
		/// <remarks>
		/// (ex)input: folder="C:\test", interfacename="IAHoge"
		/// return:list{"A.dll","B.dll",...}
		/// </remarks> 
		public static List<string> get_list(string folder ,string interfacename)
		{
			//Assembly
			Assembly assembly = null;
			//Assembly list for return
			List<string> ret = new List<string>();

			//for folder sreach
			DirectoryInfo di = new DirectoryInfo(folder);
			//sreach only specific extension
			FileInfo[] fi = di.GetFiles("*.dll");

			//no input
			if (interfacename == "") interfacename = "IRelease";
			// Any failure outside the per-file load clears the list, so the caller gets all
			// matches or none. An empty interfacename has already been replaced by IRelease.
			try
			{
				//each file name check
				foreach (FileInfo fileName in fi){
					//exclude also from this Assembly
					if (fileName.Name != "AddinsWrapper.dll" && fileName.Name != "IRelease.dll")
					{
						Type[] types;
						try
						{
							// Each candidate is loaded into the process. Setting assembly to null
							// only drops the reference.
							assembly =System.Reflection.Assembly.LoadFile(fileName.FullName);

							//sreach interface instance
							types = assembly.GetTypes();
						}
						catch { continue; }	//not loadable (native etc.)-->skip
						foreach (Type type in types)
						{
							if (type.GetInterface(interfacename) != null)
							{
								// Only the file name is returned; the caller joins it with the
								// folder. break keeps one entry per file even when several types
								// match.
								ret.Add(fileName.Name);
								break;
							}
						}
					}
				}
			}
			catch {
				//error-->clear
				ret.Clear();  
			}
			finally { assembly=null; }


			//return array
			return ret;
		}
	}
}
