/*
 * Shows the product name and assembly version in a small dark window. The constructor picks one of
 * two modes. Mode 1 is borderless and closes itself when the 2000 ms timer ticks. Any other mode
 * keeps the title bar, translates the title and sits centred over the main form. Clicks on the
 * window or either label, and the timer tick, all go to one handler that stops the timer and
 * closes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// バージョン表示 (mode 1: 起動時のスプラッシュ、0: バージョン・メニュー)
	/// </summary>
	public class Version : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private int mode;
		private Label product;
		private Label version;
		private Timer closetimer;
		private System.ComponentModel.IContainer components = null;

		public Version(Focuser F, int mode)
		{
			InitializeComponent();
			pForm = F;
			this.mode = mode;
			product.Text = Application.ProductName;
			version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
			if (mode == 1)
			{
				FormBorderStyle = FormBorderStyle.None;
				closetimer.Start();
			}
			else
			{
				Text = pForm.LC.get_message(Text);
				StartPosition = FormStartPosition.Manual;
				moveTOposition();
			}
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
			this.product = new System.Windows.Forms.Label();
			this.version = new System.Windows.Forms.Label();
			this.closetimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// product
			// 
			this.product.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
			this.product.Location = new System.Drawing.Point(10, 20);
			this.product.Name = "product";
			this.product.Size = new System.Drawing.Size(280, 30);
			this.product.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.product.Click += new System.EventHandler(this.Version_Click);
			// 
			// version
			// 
			this.version.Location = new System.Drawing.Point(10, 60);
			this.version.Name = "version";
			this.version.Size = new System.Drawing.Size(280, 20);
			this.version.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.version.Click += new System.EventHandler(this.Version_Click);
			// 
			// closetimer
			// 
			this.closetimer.Interval = 2000;
			this.closetimer.Tick += new System.EventHandler(this.Version_Click);
			// 
			// Version
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(0, 10, 20);
			this.ClientSize = new System.Drawing.Size(300, 100);
			this.Controls.Add(this.product);
			this.Controls.Add(this.version);
			this.ForeColor = System.Drawing.Color.Silver;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Version";
			this.ShowInTaskbar = false;
			this.Text = "バージョン";
			this.Click += new System.EventHandler(this.Version_Click);
			this.ResumeLayout(false);
		}
		#endregion

		private void Version_Click(object sender, EventArgs e)
		{
			closetimer.Stop();
			Close();
		}

		/// <summary>
		/// メイン画面の中央に置く
		/// </summary>
		internal void moveTOposition()
		{
			// Example: with pForm at Left 100 and Width 800, and this form 300 wide, X is 100 +
			// (800 - 300) / 2 = 350.
			Location = new Point(pForm.Left + (pForm.Width - Width) / 2, pForm.Top + (pForm.Height - Height) / 2);
		}
	}
}
