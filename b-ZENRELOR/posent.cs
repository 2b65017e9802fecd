/*
 * Asks for the capture position of an image that lacks one, prefilled with the previous value to
 * three decimals. The answer goes to pForm.PS_pos: the parsed number on OK, and double.MaxValue
 * otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 撮影位置の入力 (位置の分からない画像に)
	/// </summary>
	/// <remarks>
	/// OK: pForm.PS_pos に位置、キャンセル: double.MaxValue (キャプチャ停止)
	/// </remarks>
	public class posent : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private Label label1;
		private TextBox position;
		private Label message;
		private Button OK;
		private Button Cancel;
		private System.ComponentModel.IContainer components = null;

		public posent(Focuser F, double lastposition)
		{
			InitializeComponent();
			pForm = F;
			// Set before the dialog shows, so closing it any other way also leaves
			// double.MaxValue.
			pForm.PS_pos = double.MaxValue;
			position.Text = lastposition.ToString("##0.000");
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
			this.label1 = new System.Windows.Forms.Label();
			this.position = new System.Windows.Forms.TextBox();
			this.message = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(110, 20);
			this.label1.Text = "撮影位置 (mm)";
			// 
			// position
			// 
			this.position.Location = new System.Drawing.Point(125, 12);
			this.position.Name = "position";
			this.position.Size = new System.Drawing.Size(100, 20);
			this.position.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// message
			// 
			this.message.ForeColor = System.Drawing.Color.Red;
			this.message.Location = new System.Drawing.Point(12, 40);
			this.message.Name = "message";
			this.message.Size = new System.Drawing.Size(213, 20);
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(40, 65);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(75, 25);
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(130, 65);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 25);
			this.Cancel.Text = "キャンセル";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// posent
			// 
			this.AcceptButton = this.OK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(240, 100);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.position);
			this.Controls.Add(this.message);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "posent";
			this.ShowInTaskbar = false;
			this.Text = "撮影位置の入力";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void OK_Click(object sender, EventArgs e)
		{
			double p;
			// TryParse uses the current culture; on failure the dialog stays open and shows a
			// message.
			if (!double.TryParse(position.Text, out p))
			{
				message.Text = pForm.LC.get_message("数値を入力してください。");
				return;
			}
			pForm.PS_pos = p;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			pForm.PS_pos = double.MaxValue;
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
