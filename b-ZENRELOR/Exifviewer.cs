using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// エグジフ・ビュアー (メイン画面の画像の EXIF 項目)
	/// </summary>
	/// <remarks>ファイルから読む (Mono はストリームから読んだ画像に EXIF を付けない)</remarks>
	public class Exifviewer : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private ListView items;
		private System.ComponentModel.IContainer components = null;

		public Exifviewer(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			Text = pForm.LC.get_message(Text);
			try
			{
				// Read from the file itself; any failure to open or read leaves the list empty.
				using (Image img = Image.FromFile(pForm.currentfile))
					foreach (PropertyItem p in img.PropertyItems)
						items.Items.Add(new ListViewItem(new string[] { "0x" + p.Id.ToString("X4"), value(p) }));
			}
			catch { }
		}

		/// <summary>
		/// 項目の値 (文字、整数、分数、その他は16進)
		/// </summary>
		private static string value(PropertyItem p)
		{
			// A null Value is treated as no bytes.
			byte[] v = p.Value ?? new byte[0];
			StringBuilder s = new StringBuilder();
			switch (p.Type)
			{
				case 2:
					// ASCII text; the trailing NUL terminator is trimmed.
					return Encoding.ASCII.GetString(v).TrimEnd('\0');
				case 3:
					// Loop bounds drop trailing bytes that do not make a whole element.
					for (int i = 0; i + 1 < v.Length; i += 2) s.Append(BitConverter.ToUInt16(v, i)).Append(' ');
					break;
				case 4:
				case 9:
					for (int i = 0; i + 3 < v.Length; i += 4) s.Append(int32(v, i, p.Type == 9)).Append(' ');
					break;
				case 5:
				case 10:
					for (int i = 0; i + 7 < v.Length; i += 8)
						s.Append(int32(v, i, p.Type == 10)).Append('/').Append(int32(v, i + 4, p.Type == 10)).Append(' ');
					break;
				default:
					// Any other type shows at most its first 32 bytes, i.e. up to 64 hex
					// characters.
					for (int i = 0; i < v.Length && i < 32; i++) s.Append(v[i].ToString("X2"));
					break;
			}
			return s.ToString().Trim();
		}

		/// <summary>
		/// 4 バイトの整数 (LONG/RATIONAL は符号なし、SLONG/SRATIONAL は符号付き)
		/// </summary>
		private static long int32(byte[] v, int i, bool signed)
		{
			// Unsigned values are widened to long so values above int.MaxValue do not turn
			// negative. BitConverter uses the machine's byte order.
			return signed ? BitConverter.ToInt32(v, i) : (long)BitConverter.ToUInt32(v, i);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.items = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// items
			// 
			this.items.Columns.Add("Tag", 70);
			this.items.Columns.Add("Value", 220);
			this.items.Dock = System.Windows.Forms.DockStyle.Fill;
			this.items.FullRowSelect = true;
			this.items.Name = "items";
			this.items.View = System.Windows.Forms.View.Details;
			// 
			// Exifviewer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 300);
			this.Controls.Add(this.items);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "Exifviewer";
			this.ShowInTaskbar = false;
			this.Text = "エグジフ・ビュアー";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
