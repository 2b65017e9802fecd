using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using forUNIVclicker;

namespace mivoTro
{
	/// <summary>
	/// NewWindow の概要の説明です。
	/// </summary>
	public class Sample : System.Windows.Forms.Form
	{

		internal System.Windows.Forms.Label conrtol_sample;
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
            this.ClientSize = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top-SystemInformation.CaptionHeight )/2 );
            this.Text="["+text+"]";
            this.conrtol_sample.Visible=false;
            this.Visible=true;
        }
		public void chage_point(RECT R, int no)
		{
            this.conrtol_sample.Location = new Point( R.Left / 2, R.Top / 2 );
			this.conrtol_sample.Size = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top )/2);
            this.conrtol_sample.Text = no.ToString();
            this.conrtol_sample.Visible=true;
        }
		public void add_control(RECT R, int no)
        {
			Label lb =new Label();
			lb.BorderStyle=BorderStyle.FixedSingle;
			lb.Location= new Point( R.Left / 2, R.Top / 2 );
			lb.Name="lc"+no;
			lb.Click += new EventHandler(control_sample_Click);
			lb.Size = new Size( (R.Right-R.Left)/2 ,(R.Bottom-R.Top )/2);
			lb.Font= conrtol_sample.Font;
			lb.TextAlign = conrtol_sample.TextAlign;
			lb.Text = no.ToString();

			this.Controls.Add( lb );
			lb.BringToFront();
			this.conrtol_sample.BringToFront();
		}
        public void remove_control(int no)
        {
            foreach (Control c in this.Controls)
            {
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
                int no = int.Parse(c.Name.Substring(2,c.Name.Length-2));
                sampleClick(no);
            }
        }

        private void InitializeComponent()
        {
            conrtol_sample = new Label();
            this.SuspendLayout();
            //
            // conrtol_sample
            //
            conrtol_sample.BackColor = Color.Salmon;
            conrtol_sample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            conrtol_sample.Font = new Font("ＭＳ Ｐゴシック", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            conrtol_sample.Location = new Point(244, 29);
            conrtol_sample.Name = "conrtol_sample";
            conrtol_sample.Size = new Size(33, 31);
            conrtol_sample.TabIndex = 0;
            conrtol_sample.Text = "no";
            conrtol_sample.TextAlign = ContentAlignment.MiddleCenter;
            conrtol_sample.Visible = false;
            //
            // Sample
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new Size(288, 262);
            this.ControlBox = false;
            this.Controls.Add(this.conrtol_sample);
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
