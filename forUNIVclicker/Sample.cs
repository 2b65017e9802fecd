/*
 * Shows a half-scale preview of another window's layout, in which each numbered rectangle becomes
 * a bordered label placed at half its coordinates. chage_size sizes and shows the form,
 * add_control and remove_control keep one label per number, and chage_point moves the salmon
 * highlight label over a rectangle. Clicking a numbered label passes its number to sampleClick, if
 * one is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using forUNIVclicker;

namespace mivoTro
{
	/// <summary>
	/// Sample の概要の説明です。
	/// </summary>
	public class Sample : System.Windows.Forms.Form
	{

		internal System.Windows.Forms.Label control_sample;
        /// <summary> 必要なデザイナ変数です。 </summary>
		private System.ComponentModel.IContainer components = null;
		public sample_Click  sampleClick=null;
		public Sample()
		{
			//
            // Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

        /// <summary> 使用中のリソースをすべてクリーンアップします。 </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        public void chage_size(RECT R ,string text){
            // Caption height is removed before halving, so a 400 by 300 rectangle with a 20-pixel
            // caption gives a 200 by 140 client area.
            this.ClientSize = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top-SystemInformation.CaptionHeight )/2 );
            this.Text="["+text+"]";
            this.control_sample.Visible=false;
            this.Visible=true;
        }
		public void chage_point(RECT R, int no)
		{
            // Integer division halves each coordinate, so odd values lose half a pixel.
            this.control_sample.Location = new Point( R.Left / 2, R.Top / 2 );
			this.control_sample.Size = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top )/2);
            this.control_sample.Text = no.ToString();
            this.control_sample.Visible=true;
        }
		public void add_control(RECT R, int no)
        {
			Label lb =new Label();
			lb.BorderStyle=BorderStyle.FixedSingle;
			lb.Location= new Point( R.Left / 2, R.Top / 2 );
			// The "lc" prefix plus number is how remove_control finds the label and how the click
			// handler recovers its number.
			lb.Name="lc"+no;
			lb.Click += new EventHandler(control_sample_Click);
			lb.Size = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top )/2);
			lb.Font= control_sample.Font;
			lb.TextAlign = control_sample.TextAlign;
			lb.Text = no.ToString();

			this.Controls.Add( lb );
			lb.BringToFront();
			// Keeps the highlight above the newly added label.
			this.control_sample.BringToFront();
		}
        public void remove_control(int no)
        {
            foreach (Control c in this.Controls)
            {
                // Only the first label with a matching name is removed, and the loop stops at
                // once, so the collection is not enumerated after it changes.
                if (c.Name== "lc"+no)
                {
                    this.Controls.Remove(c);
                    c.Dispose();
                    break;
                }
            }
        }

        private void control_sample_Click(object sender, EventArgs e)
        {
            if(sampleClick!=null){
                Control c = (Control)sender;
                // For example, "lc12" gives Substring(2, 2), which is "12", so the number 12 is
                // passed on.
                int no = int.Parse(c.Name.Substring(2,c.Name.Length-2));
                sampleClick(no);
            }
        }

        private void InitializeComponent()
        {
            control_sample = new Label();
            this.SuspendLayout();
            //
            // control_sample
            //
            control_sample.BackColor = Color.Salmon;
            control_sample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            control_sample.Font = new Font("ＭＳ Ｐゴシック", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            control_sample.Location = new Point(244, 29);
            control_sample.Name = "control_sample";
            control_sample.Size = new Size(33, 31);
            control_sample.TabIndex = 0;
            control_sample.Text = "no";
            control_sample.TextAlign = ContentAlignment.MiddleCenter;
            control_sample.Visible = false;
            //
            // Sample
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new Size(288, 262);
            this.ControlBox = false;
            this.Controls.Add(this.control_sample);
            this.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Sample";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "コントロールの位置";
            this.TopMost = true;
        
            this.ResumeLayout(false);
        }
	}
}
