using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace mivoTro
{
	/// <summary>
	/// 画像ファイルごとの撮影位置 (データフォルダの PositionIndex.xml)
	/// </summary>
	internal static class PositionIndex
	{
		private const string filename = "PositionIndex.xml";
		private static object inuse = new object();

		private static XmlDocument load(string xml_path)
		{
			XmlDocument doc = new XmlDocument();
			string path = Path.Combine(xml_path, filename);
			try
			{
				if (File.Exists(path)) doc.Load(path);
			}
			catch { }
			if (doc.DocumentElement == null) doc.AppendChild(doc.CreateElement("positions"));
			return doc;
		}

		private static XmlElement find(XmlDocument doc, string file)
		{
			foreach (XmlElement e in doc.DocumentElement.ChildNodes)
				if (e.GetAttribute("file") == file) return e;
			return null;
		}

		/// <summary>
		/// 位置の記録
		/// </summary>
		internal static void write(string file, string position, string xml_path)
		{
			lock (inuse)
			{
				XmlDocument doc = load(xml_path);
				string full = Path.GetFullPath(file);
				XmlElement e = find(doc, full);
				if (e == null)
				{
					e = doc.CreateElement("image");
					e.SetAttribute("file", full);
					doc.DocumentElement.AppendChild(e);
				}
				e.SetAttribute("position", position);
				doc.Save(Path.Combine(xml_path, filename));
			}
		}

		/// <summary>
		/// 記録された位置 (無ければ "")
		/// </summary>
		internal static void read(string file, out string position, string xml_path)
		{
			lock (inuse)
			{
				XmlElement e = find(load(xml_path), Path.GetFullPath(file));
				position = e == null ? "" : e.GetAttribute("position");
			}
		}

		/// <summary>
		/// 撮影日時 (EXIF DateTimeOriginal、無ければファイルの時刻、読めなければ MinValue)
		/// key には記録された位置
		/// </summary>
		internal static DateTime get_File_date(string file, ref string key, string xml_path)
		{
			DateTime ret;
			try
			{
				using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					ret = File.GetLastWriteTime(file);
					try
					{
						using (Image img = Image.FromStream(fs, false, false))
						{
							if (Array.IndexOf(img.PropertyIdList, 0x9003) >= 0)
							{
								string s = System.Text.Encoding.ASCII.GetString(img.GetPropertyItem(0x9003).Value).TrimEnd('\0');
								ret = DateTime.ParseExact(s, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture);
							}
						}
					}
					catch { }
				}
			}
			catch
			{
				return DateTime.MinValue;
			}
			read(file, out key, xml_path);
			return ret;
		}
	}
}
