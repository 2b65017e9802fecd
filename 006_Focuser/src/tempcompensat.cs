using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 温度補償
	/// </summary>
	public class tempcompensat : System.Windows.Forms.Form
	{
		private Controller pForm;
		private System.ComponentModel.IContainer components = null;

		public tempcompensat(Controller F)
		{
			InitializeComponent();
			pForm = F;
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
			this.SuspendLayout();
			// 
			// tempcompensat
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "tempcompensat";
			this.ShowInTaskbar = false;
			this.Text = "温度補償";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
