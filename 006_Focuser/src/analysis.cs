using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// フォーカス解析 (画像を Hdev×Vdev の領域に分けて領域ごとのフォーカス)
	/// </summary>
	public class analysis : System.Windows.Forms.Form
	{
		private Focuser pForm;
		internal Hashtable images = new Hashtable();	// "n" -> sampleImage
		internal Hashtable samples = new Hashtable();	// "n-r" -> int[9]
		private System.ComponentModel.IContainer components = null;

		public analysis(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			Text = pForm.LC.get_massage(Text);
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
			// analysis
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(20, 10, 0);
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "analysis";
			this.ShowInTaskbar = false;
			this.Text = "フォーカス解析";
			this.ResumeLayout(false);
		}
		#endregion

		internal void sample_init(Bitmap bitmap, int Hdev, int Vdev)
		{
			images.Clear();
			samples.Clear();
		}

		internal void sampling(Trial t)
		{
		}
	}

	/// <summary>
	/// フォーカス解析の画像一枚
	/// </summary>
	internal class sampleImage
	{
		internal double position;
	}
}
