/*
 * Dialog that edits the finder ring's centre and its inner and outer diameters in the current PC
 * settings. Stored values are fractions, and the boxes show them as percentages with one decimal.
 * The constructor multiplies by 100 and OK divides by 100; Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// ファインダー設定 (リングの中心と内径・外径、画像に対する %)
	/// </summary>
	public class circles : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private NumericUpDown centerX;
		private NumericUpDown centerY;
		private NumericUpDown dia_in;
		private NumericUpDown dia_out;
		private Button OK;
		private Button Cancel;
		private System.ComponentModel.IContainer components = null;

		private static readonly string[] names = { "中心 X (%)", "中心 Y (%)", "内径 (対角線の%)", "外径 (対角線の%)" };

		public circles(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			PCsettings cs = pForm.PCset.current;
			// settingform.set clamps into the box range, which here stays at the NumericUpDown
			// default of 0–100; a stored 0.5 shows as 50.0.
			settingform.set(centerX, cs.finder_center.X * 100);
			settingform.set(centerY, cs.finder_center.Y * 100);
			settingform.set(dia_in, cs.finder_dia_in * 100);
			settingform.set(dia_out, cs.finder_dia_out * 100);
			Text = pForm.LC.get_message(Text);
			pForm.LC.convert(Controls, null);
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
			this.centerX = new System.Windows.Forms.NumericUpDown();
			this.centerY = new System.Windows.Forms.NumericUpDown();
			this.dia_in = new System.Windows.Forms.NumericUpDown();
			this.dia_out = new System.Windows.Forms.NumericUpDown();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			NumericUpDown[] n = { this.centerX, this.centerY, this.dia_in, this.dia_out };
			string[] nn = { "centerX", "centerY", "dia_in", "dia_out" };
			for (int i = 0; i < n.Length; i++)
			{
				Label l = new Label();
				l.Location = new System.Drawing.Point(10, 13 + i * 27);
				l.Size = new System.Drawing.Size(140, 20);
				l.Text = names[i];
				this.Controls.Add(l);
				n[i].DecimalPlaces = 1;
				n[i].Location = new System.Drawing.Point(155, 10 + i * 27);
				n[i].Name = nn[i];
				n[i].Size = new System.Drawing.Size(70, 22);
				this.Controls.Add(n[i]);
			}
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(30, 120);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 25);
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(125, 120);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 25);
			this.Cancel.Text = "キャンセル";
			// 
			// circles
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(240, 155);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "circles";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ファインダー設定";
			this.ResumeLayout(false);
		}
		#endregion

		private void OK_Click(object sender, EventArgs e)
		{
			PCsettings cs = pForm.PCset.current;
			// Example: an entry of 37.5 is stored as 0.375.
			cs.finder_center = new PointF((float)centerX.Value / 100, (float)centerY.Value / 100);
			cs.finder_dia_in = (double)dia_in.Value / 100;
			cs.finder_dia_out = (double)dia_out.Value / 100;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
