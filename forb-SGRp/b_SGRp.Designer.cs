using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mivoTro
{
    public partial class b_SGRp : protoRelease
    {
        private Timer keepalivetimer;
        private TextBox URL;
        private NumericUpDown ListenPort;
        private Label label1;
        private Label label2;
        private Button test;
        private Button close;
        private CheckBox IP_V6;
        private Button button1;
        private IContainer components;
        private bool make_inst;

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
            this.keepalivetimer = new System.Windows.Forms.Timer(this.components);
            this.URL = new System.Windows.Forms.TextBox();
            this.ListenPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.test = new System.Windows.Forms.Button();
            this.close = new System.Windows.Forms.Button();
            this.IP_V6 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ListenPort)).BeginInit();
            this.SuspendLayout();
            // 
            // keepalivetimer
            // 
            this.keepalivetimer.Interval = 5000;
            this.keepalivetimer.Tick += new System.EventHandler(this.keepalive_Tick);
            // 
            // URL
            // 
            this.URL.Location = new System.Drawing.Point(105, 22);
            this.URL.Name = "URL";
            this.URL.Size = new System.Drawing.Size(169, 21);
            this.URL.TabIndex = 0;
            this.URL.Text = "127.0.0.1";
            // 
            // ListenPort
            // 
            this.ListenPort.Location = new System.Drawing.Point(105, 47);
            this.ListenPort.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.ListenPort.Minimum = new decimal(new int[] {
            8000,
            0,
            0,
            0});
            this.ListenPort.Name = "ListenPort";
            this.ListenPort.Size = new System.Drawing.Size(51, 21);
            this.ListenPort.TabIndex = 1;
            this.ListenPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ListenPort.Value = new decimal(new int[] {
            8181,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Server Address";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "Listen Port";
            // 
            // test
            // 
            this.test.Location = new System.Drawing.Point(14, 85);
            this.test.Name = "test";
            this.test.Size = new System.Drawing.Size(72, 24);
            this.test.TabIndex = 7;
            this.test.Text = "Test";
            this.test.UseVisualStyleBackColor = true;
            this.test.Click += new System.EventHandler(this.test_Click);
            // 
            // close
            // 
            this.close.Location = new System.Drawing.Point(192, 85);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(72, 24);
            this.close.TabIndex = 8;
            this.close.Text = "Close";
            this.close.UseVisualStyleBackColor = true;
            this.close.Click += new System.EventHandler(this.button2_Click);
            // 
            // IP_V6
            // 
            this.IP_V6.AutoSize = true;
            this.IP_V6.Location = new System.Drawing.Point(192, 48);
            this.IP_V6.Name = "IP_V6";
            this.IP_V6.Size = new System.Drawing.Size(54, 19);
            this.IP_V6.TabIndex = 122;
            this.IP_V6.Text = "IP V6";
            this.IP_V6.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(105, 85);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 24);
            this.button1.TabIndex = 123;
            this.button1.Text = "Accept";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // b_SGRp
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 133);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.IP_V6);
            this.Controls.Add(this.test);
            this.Controls.Add(this.close);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ListenPort);
            this.Controls.Add(this.URL);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "b_SGRp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "b_SGRp レリーズ設定";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.b_SGRp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ListenPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
