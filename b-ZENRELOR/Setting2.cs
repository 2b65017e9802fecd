using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// コントローラの詳細設定 (デバッグ用: 速度、トルク、オフセット)
	/// OK で ctrl.setval に書き戻し、setting2_dirty を立てる (Set2 で送信)
	/// </summary>
	public class Setting2 : System.Windows.Forms.Form
	{
		private Controller ctrl;
		private NumericUpDown[] values;
		private Button OK;
		private Button Cancel;
		private System.ComponentModel.IContainer components = null;

		private static readonly string[] names = {
			"最大pps", "最小pps", "トルク1", "トルク2", "トルク3",
			"オフセット1", "オフセット2", "オフセット3", "差動速度", "テンション・オフセット", "テンション・オフセット2" };

		public Setting2(Controller ctrl)
		{
			InitializeComponent();
			this.ctrl = ctrl;
			settings s = ctrl.setval;
			decimal[] v = { s.maxpps, s.minpps, s.TQs[0], s.TQs[1], s.TQs[2],
				s.poffsets[0], s.poffsets[1], s.poffsets[2], s.getback_rate,
				(decimal)s.tension_offset, (decimal)s.tension_offset2 };
			for (int i = 0; i < values.Length; i++)
				settingform.set(values[i], (double)v[i]);
			Text = ctrl.LC.get_message(Text);
			ctrl.LC.convert(Controls, null);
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
			this.values = new NumericUpDown[names.Length];
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			for (int i = 0; i < names.Length; i++)
			{
				Label l = new Label();
				l.Location = new System.Drawing.Point(10, 12 + i * 26);
				l.Size = new System.Drawing.Size(150, 20);
				l.Text = names[i];
				this.Controls.Add(l);
				NumericUpDown n = new NumericUpDown();
				n.Location = new System.Drawing.Point(165, 10 + i * 26);
				n.Name = "value" + i;
				n.Size = new System.Drawing.Size(80, 20);
				n.Maximum = i < 2 ? 65535 : 255;
				if (i >= 9)
				{
					n.DecimalPlaces = 2;
					n.Increment = 0.01M;
					n.Maximum = 2.55M;
				}
				this.values[i] = n;
				this.Controls.Add(n);
			}
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(40, 12 + names.Length * 26);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 25);
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(140, 12 + names.Length * 26);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 25);
			this.Cancel.Text = "キャンセル";
			// 
			// Setting2
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(260, 50 + names.Length * 26);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Setting2";
			this.ShowInTaskbar = false;
			this.Text = "詳細設定";
			this.ResumeLayout(false);
		}
		#endregion

		private void OK_Click(object sender, EventArgs e)
		{
			settings s = ctrl.setval;
			s.maxpps = (int)values[0].Value;
			s.minpps = (int)values[1].Value;
			for (int i = 0; i < 3; i++)
			{
				s.TQs[i] = (byte)values[2 + i].Value;
				s.poffsets[i] = (byte)values[5 + i].Value;
			}
			s.getback_rate = (int)values[8].Value;
			s.tension_offset = (double)values[9].Value;
			s.tension_offset2 = (double)values[10].Value;
			ctrl.setval = s;
			ctrl.setting2_dirty = true;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
