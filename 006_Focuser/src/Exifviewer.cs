using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 現在の画像の EXIF
	/// </summary>
	public class Exifviewer : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private System.ComponentModel.IContainer components = null;

		public Exifviewer(Focuser F)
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
			// Exifviewer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Exifviewer";
			this.ShowInTaskbar = false;
			this.Text = "エグジフ・ビュアー";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
