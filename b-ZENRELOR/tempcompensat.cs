/*
 * Tool window for temperature compensation. It shows the controller's current temperature, its
 * factor and threshold, and the present compensation amount, and its timer refreshes these once a
 * second. Its one button turns compensation on or off in the given Controller, which holds all of
 * this state; the window keeps none of its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 温度補償: 開始時の温度からの変化 × 係数 が閾値を超えるとコントローラが警告する
	/// </summary>
	public class tempcompensat : System.Windows.Forms.Form
	{
		private Controller ctrl;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label temperature;
		private Label factor;
		private Label value;
		private Button Start;
		private Button Close_;
		private Timer update;
		private System.ComponentModel.IContainer components = null;

		public tempcompensat(Controller ctrl)
		{
			InitializeComponent();
			this.ctrl = ctrl;
			// This runs after InitializeComponent, whose Japanese caption and texts get_message
			// and convert then replace.
			Text = ctrl.LC.get_message(Text);
			ctrl.LC.convert(Controls, null);
			show_values();
			update.Start();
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
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.temperature = new System.Windows.Forms.Label();
			this.factor = new System.Windows.Forms.Label();
			this.value = new System.Windows.Forms.Label();
			this.Start = new System.Windows.Forms.Button();
			this.Close_ = new System.Windows.Forms.Button();
			this.update = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 12);
			this.label1.Size = new System.Drawing.Size(120, 20);
			this.label1.Text = "温度";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 37);
			this.label2.Size = new System.Drawing.Size(120, 20);
			this.label2.Text = "係数/閾値";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 62);
			this.label3.Size = new System.Drawing.Size(120, 20);
			this.label3.Text = "補償量";
			// 
			// temperature
			// 
			this.temperature.Location = new System.Drawing.Point(135, 12);
			this.temperature.Name = "temperature";
			this.temperature.Size = new System.Drawing.Size(130, 20);
			// 
			// factor
			// 
			this.factor.Location = new System.Drawing.Point(135, 37);
			this.factor.Name = "factor";
			this.factor.Size = new System.Drawing.Size(130, 20);
			// 
			// value
			// 
			this.value.Location = new System.Drawing.Point(135, 62);
			this.value.Name = "value";
			this.value.Size = new System.Drawing.Size(130, 20);
			// 
			// Start
			// 
			this.Start.Location = new System.Drawing.Point(20, 92);
			this.Start.Name = "Start";
			this.Start.Size = new System.Drawing.Size(110, 25);
			this.Start.Click += new System.EventHandler(this.Start_Click);
			// 
			// Close_
			// 
			this.Close_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close_.Location = new System.Drawing.Point(145, 92);
			this.Close_.Name = "Close_";
			this.Close_.Size = new System.Drawing.Size(110, 25);
			this.Close_.Text = "閉じる";
			// 
			// update
			// 
			this.update.Interval = 1000;
			this.update.Tick += new System.EventHandler(this.update_Tick);
			// 
			// tempcompensat
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.Close_;
			this.ClientSize = new System.Drawing.Size(275, 127);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.temperature);
			this.Controls.Add(this.factor);
			this.Controls.Add(this.value);
			this.Controls.Add(this.Start);
			this.Controls.Add(this.Close_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "tempcompensat";
			this.ShowInTaskbar = false;
			this.Text = "温度補償";
			this.ResumeLayout(false);
		}
		#endregion

		private void show_values()
		{
			PCsettings cs = ctrl.pForm.PCset.current;
			temperature.Text = ctrl.setval.Temp.ToString("##0.0") + " " + ctrl.LC.get_message("ﾟC");
			factor.Text = cs.TC_factor.ToString("0.000") + " / " + cs.TC_threshold.ToString("0.000") + " mm";
			value.Text = ctrl.get_TCval().ToString("0.000") + " mm";
			Start.Text = ctrl.LC.get_message(ctrl.TCactive ? "補償停止" : "補償開始");
		}

		private void Start_Click(object sender, EventArgs e)
		{
			if (!ctrl.TCactive)
			{
				// The baseline temperature is stored before the flag is set, so compensation is
				// measured from the reading taken at the moment of starting.
				ctrl.TC_temp = ctrl.setval.Temp;
				ctrl.TCactive = true;
			}
			else
			{
				ctrl.TCactive = false;
				ctrl.TC_alarm = false;
			}
			show_values();
		}

		private void update_Tick(object sender, EventArgs e)
		{
			show_values();
		}
	}
}
