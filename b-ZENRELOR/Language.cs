using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 表示言語の切り替え
	/// </summary>
	/// <remarks>
	/// Language.dat : 一行に「日本語キー[TAB]英語」
	/// 日本語環境ではキーをそのまま、それ以外では英語を返す。
	/// </remarks>
	public class Language
	{
		private static Hashtable messages = new Hashtable();
		private static bool loaded = false;

		public Language()
		{
		}

		/// <summary>
		/// 現在のUI言語 (二文字)
		/// </summary>
		public string current_language
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}

		/// <summary>
		/// メッセージファイルの読込み
		/// </summary>
		public void load_message(string path)
		{
			lock (messages)
			{
				messages.Clear();
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					int tab = line.IndexOf('\t');
					if (tab <= 0) continue;
					messages[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
				loaded = true;
			}
		}

		public string get_message(string key)
		{
			return get_string(key);
		}

		/// <summary>
		/// キー(日本語)に対する現在の言語の文字列
		/// </summary>
		public static string get_string(string key)
		{
			if (key == null) return key;
			if (!loaded && File.Exists("Language.dat")) new Language().load_message("Language.dat");
			string ret = key;
			if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "ja" && messages.Contains(key))
				ret = (string)messages[key];
			return ret.Replace("%r%n", "\r\n");
		}

		/// <summary>
		/// コントロールのテキストとツールチップ (子コントロールも)
		/// </summary>
		public void convert(Control.ControlCollection controls, ToolTip tip)
		{
			foreach (Control c in controls)
			{
				c.Text = get_message(c.Text);
				if (tip != null)
				{
					string t = tip.GetToolTip(c);
					if (t != "") tip.SetToolTip(c, get_message(t));
				}
				convert(c.Controls, tip);
			}
		}

		/// <summary>
		/// ツールストリップの項目 (sub: ドロップダウンの中も)
		/// </summary>
		public void convert2(ToolStripItemCollection items, bool sub)
		{
			foreach (ToolStripItem item in items)
			{
				item.Text = get_message(item.Text);
				item.ToolTipText = get_message(item.ToolTipText);
				if (sub && item is ToolStripDropDownItem)
					convert2(((ToolStripDropDownItem)item).DropDownItems, sub);
			}
		}

		/// <summary>
		/// メニューの項目 (sub: サブメニューも)
		/// </summary>
		public void convert3(Menu.MenuItemCollection items, bool sub)
		{
			foreach (MenuItem item in items)
			{
				item.Text = get_message(item.Text);
				if (sub) convert3(item.MenuItems, sub);
			}
		}
	}
}
