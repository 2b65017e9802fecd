/*
 * Dialog for the settings that no other window changes. The constructor loads each field of
 * pForm.PCset.current into a control, clamping numbers to that control's range. OK writes every
 * field back in one step and closes; Cancel closes without writing. add places controls in rows
 * counted by row, and the window height follows the final row count. Colours are edited as button
 * backgrounds and saved as R, G, B arrays. Closing either way calls setting_menu_form_text(true)
 * and re-enables ctrl when it exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 設定画面 (他の画面では変えない設定項目)
	/// </summary>
	public class settingform : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private ComboBox slicelevel;
		private CheckBox autolevel;
		private NumericUpDown errorlimit;
		private NumericUpDown Hdev;
		private NumericUpDown Vdev;
		private NumericUpDown sensitization;
		private NumericUpDown expiration;
		private NumericUpDown waitting;
		private NumericUpDown waitting_time;
		private CheckBox approach;
		private NumericUpDown offset;
		private CheckBox no_margin;
		private Button scopecolor;
		private Button autocolor;
		private Button backgroundcolor;
		private TextBox p_ID;
		private TextBox v_ID;
		private NumericUpDown TC_factor;
		private NumericUpDown TC_threshold;
		private ComboBox releaseAddin;
		private Button addin_setup;
		private Button OK;
		private Button Cancel;
		private System.ComponentModel.IContainer components = null;

		public settingform(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			PCsettings cs = pForm.PCset.current;
			// Items run from "10%" to "90%", and the setting holds the index, so 4 selects "50%";
			// out-of-range values clamp to 0 or 8.
			for (int i = 1; i <= 9; i++) slicelevel.Items.Add((i * 10).ToString() + "%");
			slicelevel.SelectedIndex = Math.Max(0, Math.Min(8, cs.slicelevel));
			autolevel.Checked = cs.autolevel;
			set(errorlimit, cs.errorlimit);
			set(Hdev, cs.Hdev);
			set(Vdev, cs.Vdev);
			set(sensitization, cs.sensitization);
			set(expiration, cs.expiration);
			set(waitting, cs.waitting);
			set(waitting_time, cs.waitting_time);
			approach.Checked = cs.approach;
			set(offset, cs.offset);
			// The box shows the inverse of no_margin, and OK inverts it back on saving.
			no_margin.Checked = !cs.no_margin;		// 「マージン」: マージンを取る
			scopecolor.BackColor = pForm.get_defcolor();
			autocolor.BackColor = pForm.get_defcolor2();
			backgroundcolor.BackColor = Color.FromArgb(cs.backgroundcolor[0], cs.backgroundcolor[1], cs.backgroundcolor[2]);
			p_ID.Text = cs.p_ID;
			v_ID.Text = cs.v_ID;
			set(TC_factor, cs.TC_factor);
			set(TC_threshold, cs.TC_threshold);
			releaseAddin.Items.Add("none");
			// Lists the add-in files that exShutter.get_list finds in the program's folder for
			// "IRelease".
			foreach (string dll in exShutter.get_list(exe_folder(), "IRelease")) releaseAddin.Items.Add(dll);
			// A saved add-in that is no longer listed falls back to "none".
			releaseAddin.SelectedItem = releaseAddin.Items.Contains(cs.releaseAddin) ? cs.releaseAddin : "none";
			Text = pForm.LC.get_message(Text);
			pForm.LC.convert(Controls, null);
		}

		/// <summary>
		/// 範囲に収めて数値欄に入れる
		/// </summary>
		internal static void set(NumericUpDown n, double v)
		{
			// Example: errorlimit has a range of 0–1000, so 1500 shows as 1000 and -5 shows as 0.
			n.Value = Math.Max(n.Minimum, Math.Min(n.Maximum, (decimal)v));
		}

		private static string exe_folder()
		{
			return Path.GetDirectoryName(typeof(settingform).Assembly.Location);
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
		/// <summary>
		/// Shared by add and InitializeComponent. Each row is 27 pixels, and the final count sizes
		/// the window as 50 + row × 27.
		/// </summary>
		private int row = 0;

		/// <summary>
		/// 見出しと入力欄を一行に並べる
		/// </summary>
		private void add(string text, Control c, int x)
		{
			// x 0 starts a row and gets a label. Any other control goes x pixels right of the
			// first column, and its text argument is ignored.
			if (x == 0)
			{
				Label l = new Label();
				l.Location = new System.Drawing.Point(10, 13 + row * 27);
				l.Size = new System.Drawing.Size(170, 20);
				l.Text = text;
				this.Controls.Add(l);
			}
			// OK uses x -100, which puts it at 85, left of Cancel at 185 on the last row.
			c.Location = new System.Drawing.Point(185 + x, 10 + row * 27);
			// Buttons keep their own size. A combo box that starts a row below the first gets 110
			// pixels; everything else gets 80.
			if (!(c is Button)) c.Size = new System.Drawing.Size(c is ComboBox && x == 0 && row > 0 ? 110 : 80, 22);
			this.Controls.Add(c);
		}

		private NumericUpDown number(string name, decimal min, decimal max, int decimals)
		{
			NumericUpDown n = new NumericUpDown();
			n.Name = name;
			n.Minimum = min;
			n.Maximum = max;
			n.DecimalPlaces = decimals;
			// Example: three decimals give a step of 0.001.
			n.Increment = decimals == 0 ? 1 : 1 / (decimal)Math.Pow(10, decimals);
			return n;
		}

		private void InitializeComponent()
		{
			this.slicelevel = new System.Windows.Forms.ComboBox();
			this.autolevel = new System.Windows.Forms.CheckBox();
			this.errorlimit = number("errorlimit", 0, 1000, 1);
			this.Hdev = number("Hdev", 1, 20, 0);
			this.Vdev = number("Vdev", 1, 20, 0);
			this.sensitization = number("sensitization", 0, 99, 0);
			this.expiration = number("expiration", 1, 3600, 0);
			this.waitting = number("waitting", 1, 6000, 0);
			this.waitting_time = number("waitting_time", 0, 600, 0);
			this.approach = new System.Windows.Forms.CheckBox();
			this.offset = number("offset", -1000, 1000, 3);
			this.no_margin = new System.Windows.Forms.CheckBox();
			this.scopecolor = new System.Windows.Forms.Button();
			this.autocolor = new System.Windows.Forms.Button();
			this.backgroundcolor = new System.Windows.Forms.Button();
			this.p_ID = new System.Windows.Forms.TextBox();
			this.v_ID = new System.Windows.Forms.TextBox();
			this.TC_factor = number("TC_factor", -10, 10, 3);
			this.TC_threshold = number("TC_threshold", 0, 10, 3);
			this.releaseAddin = new System.Windows.Forms.ComboBox();
			this.addin_setup = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// slicelevel
			// 
			this.slicelevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.slicelevel.Name = "slicelevel";
			add("スライスレベル", this.slicelevel, 0);
			// 
			// autolevel
			// 
			this.autolevel.Name = "autolevel";
			this.autolevel.Text = "自動";
			add("", this.autolevel, 85);
			row++;
			add("近似誤差の上限 (%)", this.errorlimit, 0);
			row++;
			add("解析の分割数 (横×縦)", this.Hdev, 0);
			add("", this.Vdev, 85);
			row++;
			add("重心に使う輝度 (%)", this.sensitization, 0);
			row++;
			add("画像待ち時間 (秒)", this.expiration, 0);
			row++;
			add("タイムアウト (0.1秒)", this.waitting, 0);
			row++;
			add("撮影間隔 (秒)", this.waitting_time, 0);
			// 
			// approach
			// 
			this.approach.Name = "approach";
			this.approach.Text = "近い方から";
			add("", this.approach, 85);
			row++;
			add("位置オフセット (mm)", this.offset, 0);
			// 
			// no_margin
			// 
			this.no_margin.Name = "no_margin";
			this.no_margin.Text = "マージン";
			add("", this.no_margin, 85);
			row++;
			// 
			// scopecolor, autocolor, backgroundcolor
			// 
			this.scopecolor.Name = "scopecolor";
			this.scopecolor.Size = new System.Drawing.Size(50, 22);
			this.scopecolor.Click += new System.EventHandler(this.color_Click);
			add("色 (スコープ/自動/背景)", this.scopecolor, 0);
			this.autocolor.Name = "autocolor";
			this.autocolor.Size = new System.Drawing.Size(50, 22);
			this.autocolor.Click += new System.EventHandler(this.color_Click);
			add("", this.autocolor, 55);
			this.backgroundcolor.Name = "backgroundcolor";
			this.backgroundcolor.Size = new System.Drawing.Size(50, 22);
			this.backgroundcolor.Click += new System.EventHandler(this.color_Click);
			add("", this.backgroundcolor, 110);
			row++;
			// 
			// p_ID, v_ID
			// 
			this.p_ID.Name = "p_ID";
			this.p_ID.MaxLength = 4;
			add("プロダクトID/ベンダーID", this.p_ID, 0);
			this.v_ID.Name = "v_ID";
			this.v_ID.MaxLength = 4;
			add("", this.v_ID, 85);
			row++;
			add("温度係数 (mm/ﾟC)/閾値 (mm)", this.TC_factor, 0);
			add("", this.TC_threshold, 85);
			row++;
			// 
			// releaseAddin
			// 
			this.releaseAddin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.releaseAddin.Name = "releaseAddin";
			this.releaseAddin.Size = new System.Drawing.Size(110, 22);
			add("レリーズ・アドイン", this.releaseAddin, 0);
			// 
			// addin_setup
			// 
			this.addin_setup.Name = "addin_setup";
			this.addin_setup.Size = new System.Drawing.Size(60, 22);
			this.addin_setup.Text = "設定";
			this.addin_setup.Click += new System.EventHandler(this.addin_setup_Click);
			add("", this.addin_setup, 115);
			row++;
			// 
			// OK
			// 
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 25);
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			add("", this.OK, -100);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 25);
			this.Cancel.Text = "キャンセル";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			add("", this.Cancel, 0);
			// 
			// settingform
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(360, 50 + row * 27);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "settingform";
			this.ShowInTaskbar = false;
			this.Text = "設定";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.settingform_FormClosed);
			this.ResumeLayout(false);
		}
		#endregion

		private void color_Click(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			using (ColorDialog cd = new ColorDialog())
			{
				cd.Color = b.BackColor;
				if (cd.ShowDialog() == DialogResult.OK) b.BackColor = cd.Color;
			}
		}

		private static int[] rgb(Color c)
		{
			return new int[] { c.R, c.G, c.B };
		}

		/// <summary>
		/// 選んだアドインの設定画面 (exShutter 経由)
		/// </summary>
		private void addin_setup_Click(object sender, EventArgs e)
		{
			// "none" means no add-in, so there is nothing to set up.
			if ((string)releaseAddin.SelectedItem == "none") return;
			exShutter ex = new exShutter();
			ex.Parent = "b-ZENRELOR";
			ex.path = Path.Combine(exe_folder(), (string)releaseAddin.SelectedItem);
			ex.connect = true;
			ex.mylocation = new Point(Left + 20, Top + 20);
			ex.setup();
			// The exShutter is disposed as soon as its setup returns.
			ex.dispose();
		}

		private void OK_Click(object sender, EventArgs e)
		{
			PCsettings cs = pForm.PCset.current;
			// Stores the index, matching how the constructor loads it.
			cs.slicelevel = slicelevel.SelectedIndex;
			cs.autolevel = autolevel.Checked;
			cs.errorlimit = (double)errorlimit.Value;
			cs.Hdev = (int)Hdev.Value;
			cs.Vdev = (int)Vdev.Value;
			cs.sensitization = (int)sensitization.Value;
			cs.expiration = (int)expiration.Value;
			cs.waitting = (int)waitting.Value;
			cs.waitting_time = (int)waitting_time.Value;
			cs.approach = approach.Checked;
			cs.offset = (double)offset.Value;
			cs.no_margin = !no_margin.Checked;
			cs.scopecolor = rgb(scopecolor.BackColor);
			cs.autocolor = rgb(autocolor.BackColor);
			cs.backgroundcolor = rgb(backgroundcolor.BackColor);
			cs.p_ID = p_ID.Text;
			cs.v_ID = v_ID.Text;
			cs.TC_factor = (double)TC_factor.Value;
			cs.TC_threshold = (double)TC_threshold.Value;
			cs.releaseAddin = (string)releaseAddin.SelectedItem;
			Close();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void settingform_FormClosed(object sender, FormClosedEventArgs e)
		{
			pForm.setting_menu_form_text(true);
			// ctrl can be null, so it is checked before being enabled.
			if (pForm.ctrl != null) pForm.ctrl.Enabled = true;
		}
	}
}
