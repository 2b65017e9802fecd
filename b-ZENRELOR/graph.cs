/*
 * Plots a measured value against position for each of nine slice levels, fits a quadratic per
 * level, and marks the fitted vertex as the estimated focus position. The data source depends on
 * `index`. A negative `index` reads the owner's `samples` under the `samples_inuse` mutex. Values
 * 0–999 read `Analysis`, and 1000 and above read `finder`. Every redraw goes through `draw_graph`,
 * called by resize, move, `clear_graph` and the context menu with the remembered `CM_now` and
 * `auto`. It rebuilds `DATA`, picks an evaluation level, writes it back to the settings and to
 * every `Trial`, and renders a fresh bitmap into `graphbox`. `check_nearest` then highlights the
 * trial nearest the estimated focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;


namespace mivoTro
{
	public class graph : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owning form that supplies the text translation (`LC`), the sample collections, the
		/// current settings (`PCset`) and the `samples_inuse` mutex.
		/// </summary>
		private Focuser pForm;
		/// <summary>
		/// Holds one row per position and slice level: the measured value, the fitted value and the
		/// level's fit error. It is cleared and refilled on every `draw_graph` call.
		/// </summary>
		private System.Data.DataTable DATA = new DataTable("DATA");
		private System.Data.DataView dataview;
		/// <summary>
		/// Vertex of the last computed fit. `double.MinValue` means none has been computed yet, and
		/// `check_nearest` then does nothing.
		/// </summary>
		internal double focusHere = double.MinValue;
		/// <summary>
		/// Bitmap currently shown in `graphbox`. Each draw replaces it and disposes the previous
		/// image.
		/// </summary>
		internal Bitmap Gbitmap;
		private System.Windows.Forms.PictureBox graphbox;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// `index` selects both the data source and the window style: negative gives a larger
		/// taskbar window, and 0–999 or 1000 and above give small windows with different tints.
		/// </summary>
		public graph(Focuser F, int index)
		{
			InitializeComponent();
			pForm = F;
			this.index = index;

			InitTable();
			HelpButton = false;

			if (index < 0)
			{
				ClientSize = new Size(320, 240);
				this.BackColor = Color.FromArgb(0, 10, 20);
			}
			else if (index < 1000)
			{
				ClientSize = new Size(160, 120);
				ShowInTaskbar = false;
				this.BackColor = Color.FromArgb(20, 10, 0);
			}
			else
			{
				ClientSize = new Size(160, 120);
				ShowInTaskbar = false;
				this.BackColor = Color.FromArgb(0, 20, 10);
			}
			translate_texts();
		}

		private void translate_texts()
		{	
			// The lookup is keyed by the current title, so this must run after
			// `InitializeComponent` has set the source text.
			this.Text = pForm.LC.get_message(this.Text);  

			pForm.LC.convert(this.Controls, null);
			// `draw_graph` later keeps only the first three characters of each level item, so
			// translated labels must still begin with text like "10%".
			pForm.LC.convert2(contextMenu.Items, true);
		}					


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// `components` is always created by `InitializeComponent`, so on normal disposal
				// the table and bitmap are released here too.
				if (components != null) 
				{
					components.Dispose();
					DATA.Dispose();
					if (Gbitmap != null) Gbitmap.Dispose();	
				}
								
			}
			base.Dispose( disposing );	
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(graph));
			this.graphbox = new System.Windows.Forms.PictureBox();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.CM10 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM20 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM30 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM40 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM50 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM60 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM70 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM80 = new System.Windows.Forms.ToolStripMenuItem();
			this.CM90 = new System.Windows.Forms.ToolStripMenuItem();
			this.CMall = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.graphbox)).BeginInit();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// graphbox
			// 
			this.graphbox.BackColor = System.Drawing.Color.FromArgb(0, 10, 20);
			this.graphbox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphbox.Location = new System.Drawing.Point(0, 0);
			this.graphbox.Name = "graphbox";
			this.graphbox.Size = new System.Drawing.Size(492, 366);
			this.graphbox.TabIndex = 0;
			this.graphbox.TabStop = false;
			this.graphbox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.graphbox_MouseClick);
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CM10,
            this.CM20,
            this.CM30,
            this.CM40,
            this.CM50,
            this.CM60,
            this.CM70,
            this.CM80,
            this.CM90,
            this.CMall});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(92, 224);
			// 
			// CM10
			// 
			this.CM10.Name = "CM10";
			this.CM10.Size = new System.Drawing.Size(91, 22);
			this.CM10.Text = "10%";
			this.CM10.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM20
			// 
			this.CM20.Name = "CM20";
			this.CM20.Size = new System.Drawing.Size(91, 22);
			this.CM20.Text = "20%";
			this.CM20.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM30
			// 
			this.CM30.Name = "CM30";
			this.CM30.Size = new System.Drawing.Size(91, 22);
			this.CM30.Text = "30%";
			this.CM30.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM40
			// 
			this.CM40.Name = "CM40";
			this.CM40.Size = new System.Drawing.Size(91, 22);
			this.CM40.Text = "40%";
			this.CM40.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM50
			// 
			this.CM50.Name = "CM50";
			this.CM50.Size = new System.Drawing.Size(91, 22);
			this.CM50.Text = "50%";
			this.CM50.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM60
			// 
			this.CM60.Name = "CM60";
			this.CM60.Size = new System.Drawing.Size(91, 22);
			this.CM60.Text = "60%";
			this.CM60.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM70
			// 
			this.CM70.Name = "CM70";
			this.CM70.Size = new System.Drawing.Size(91, 22);
			this.CM70.Text = "70%";
			this.CM70.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM80
			// 
			this.CM80.Name = "CM80";
			this.CM80.Size = new System.Drawing.Size(91, 22);
			this.CM80.Text = "80%";
			this.CM80.Click += new System.EventHandler(this.CM_Click);
			// 
			// CM90
			// 
			this.CM90.Name = "CM90";
			this.CM90.Size = new System.Drawing.Size(91, 22);
			this.CM90.Text = "90%";
			this.CM90.Click += new System.EventHandler(this.CM_Click);
			// 
			// CMall
			// 
			this.CMall.Name = "CMall";
			this.CMall.Size = new System.Drawing.Size(91, 22);
			this.CMall.Text = "全て";
			this.CMall.Click += new System.EventHandler(this.CM_Click);
			// 
			// graph
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(0, 10, 20);
			this.ClientSize = new System.Drawing.Size(492, 366);
			this.Controls.Add(this.graphbox);
			this.ForeColor = System.Drawing.Color.Silver;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "graph";
			this.Text = "フォーカス評価グラフ";
			this.Closed += new System.EventHandler(this.graph_Closed);
			this.Move += new System.EventHandler(this.graph_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.graph_FormClosing);
			this.Resize += new System.EventHandler(this.graph_Resize);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.graph_PreviewKeyDown);
			((System.ComponentModel.ISupportInitialize)(this.graphbox)).EndInit();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Column order matters because `draw_graph` reads and writes cells by index: 0 position, 1
		/// slicelevel, 2 focus (measured), 3 approx (fitted), 4 error.
		/// </summary>
		void InitTable()
		{
			DataColumn colw = new DataColumn("position", System.Type.GetType("System.Double"));
			DATA.Columns.Add(colw);

			colw = new DataColumn("slicelevel", System.Type.GetType("System.Int32"));
			DATA.Columns.Add(colw);

			colw = new DataColumn("focus", System.Type.GetType("System.Int32"));
			DATA.Columns.Add(colw);

			colw = new DataColumn("approx", System.Type.GetType("System.Double"));
			DATA.Columns.Add(colw);

			colw = new DataColumn("error", System.Type.GetType("System.Double"));
			DATA.Columns.Add(colw);

			dataview = DATA.DefaultView;

			dataview.Sort = "position";
		}

		/// <summary>
		/// Pushes a client area narrower than 250 or shorter than 200 back up. Each check builds
		/// the new size from the current client size.
		/// </summary>
		private void graph_Resize(object sender, System.EventArgs e)
		{
			bool resize = false;
			Size hope = ClientSize;

			// While minimized the client area can collapse to zero, and `new Bitmap` with a zero
			// dimension throws, so drawing is skipped.
			if (this.WindowState == FormWindowState.Minimized)
			{
				return;
			}
			SuspendLayout();
			if (ClientSize.Width < 250)
			{
				resize = true;
				hope = new Size(250,ClientSize.Height);
			}
			if (ClientSize.Height < 200)
			{
				resize = true;
				hope = new Size(ClientSize.Width, 200);
			}

			// Redraws at the new size with the same level selection and auto flag as the previous
			// draw.
			draw_graph(false, CM_now,auto);

			if (resize)
			{
				// The handler is detached while setting `ClientSize`, so the corrective resize
				// does not re-enter this method.
				Resize -= new EventHandler(this.graph_Resize);
				ClientSize = hope;
				Resize += new EventHandler(this.graph_Resize);
			}
			ResumeLayout();
		}

		private void graph_Move(object sender, System.EventArgs e)
		{
			draw_graph(false, CM_now, auto);
		}			

		internal void clear_graph()
		{	
			// `draw_graph` clears and repopulates the table itself, so the redraw reflects the
			// current contents of the source collections.
			DATA.Clear();
			draw_graph(false, CM_now, auto);
		}

		/// <summary>
		/// `All` and `auto` keep the flags of the last draw, and event-driven redraws reuse `auto`.
		/// `error` is scratch space for each level's fit error.
		/// </summary>
		bool All = false;
		bool auto = false;
		double error;

		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem CM10;
		private System.Windows.Forms.ToolStripMenuItem CM20;
		private System.Windows.Forms.ToolStripMenuItem CM30;
		private System.Windows.Forms.ToolStripMenuItem CM40;
		private System.Windows.Forms.ToolStripMenuItem CM50;
		private System.Windows.Forms.ToolStripMenuItem CM60;
		private System.Windows.Forms.ToolStripMenuItem CM70;
		private System.Windows.Forms.ToolStripMenuItem CM80;
		private System.Windows.Forms.ToolStripMenuItem CM90;
		private System.Windows.Forms.ToolStripMenuItem CMall;

		/// <summary>
		/// Level 0–8 selects one slice level (10%–90%), 9 or more draws all levels, and a negative
		/// level lets the lowest-error fit supply the focus coefficients. With level 9, `a0` stays
		/// zero, so no focus marker is drawn.
		/// </summary>
		internal void draw_graph(bool all, int level, bool auto)
		{
			if (level >= 9)
			{
				all = true;
			}
			All = all;
			this.auto = auto;
			
			string fg_ = pForm.LC.get_message("フォーカス評価") + " ";
			string sl_ = pForm.LC.get_message("スライスレベル") + "=";
			
			string font_name = "MS UI Gothic";
			string position_str = pForm.LC.get_message("撮影位置") + " (mm)";
			string focus_str = pForm.LC.get_message("実効面積") + " (pixels)";

			string measure = pForm.LC.get_message("：実測値");
			string approx = pForm.LC.get_message("：推定値");
			string focus_here = pForm.LC.get_message("推定フォーカス位置");
			string err_str = pForm.LC.get_message("平均近似誤差") + " ";
			string min_er = " " + pForm.LC.get_message("最小誤差");

			int width = graphbox.ClientSize.Width;
			int height = graphbox.ClientSize.Height;

			DATA.Clear();

			double max_pos = double.MinValue;
			double min_pos = double.MaxValue;
			// Per-level extremes of the measured values. A level with no rows keeps `int.MinValue`
			// and `int.MaxValue`.
			int[] max_focus =new int[9]{int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue};
			int[] min_focus =new int[9]{int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue};



			if (index < 0)
			{
				// `samples` is shared, so it is read under the mutex. Trials at or below position
				// -90, and the trial whose path is the dialog's current file, are skipped.
				pForm.samples_inuse.WaitOne();
				foreach (string key in pForm.samples.Keys)
				{	
					Trial trial = (Trial)pForm.samples[key];

					if (trial.Tposition > -90 && trial.Tpath != pForm.filedia.FileName)
					{
						for (int i = 0; i < 9; i++)
						{
							DataRow colval = DATA.NewRow();
							colval[0] = trial.Tposition;
							colval[1] = i;
							colval[2] = trial.Tfsize[i];
							colval[3] = double.MinValue;
							colval[4] = 0;
							DATA.Rows.Add(colval);
							if (max_pos < trial.Tposition)	max_pos = trial.Tposition;
							if (min_pos > trial.Tposition)	min_pos = trial.Tposition;
							if (max_focus[i] < trial.Tfsize[i])	max_focus[i] = trial.Tfsize[i];
							if (min_focus[i] > trial.Tfsize[i])	min_focus[i] = trial.Tfsize[i];
						}
					}
				}
				pForm.samples_inuse.ReleaseMutex();
			}
			else if (pForm.Analysis != null && index < 1000)
			{

				sampleImage simg = null;


				int[] simgSz=new int[9]{int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue};
				for (int i = 0; i < pForm.Analysis.images.Count; i++)
				{
					string key = i.ToString();
					// Image entries use key "i" and measurements use "i-index". A position
					// contributes rows only when both entries exist.
					string key2 =  i.ToString() + "-"+ index.ToString();
					
					if(pForm.Analysis.images.Contains(key))	simg = (sampleImage)pForm.Analysis.images[key];
					else simg = null;

					if(pForm.Analysis.samples.Contains(key2))	simgSz = (int[])pForm.Analysis.samples[key2];
					else simgSz = null;

					if (simg != null )
					{
						if (simgSz != null)
						{
							for (int i2 = 0; i2 < 9; i2++)
							{
								DataRow colval = DATA.NewRow();
								colval[0] = simg.position;
								colval[1] = i2;
								colval[2] = simgSz[i2];
								colval[3] = double.MinValue;
								colval[4] = 0;
								DATA.Rows.Add(colval);
								if (max_pos < simg.position)	max_pos = simg.position;
								if (min_pos > simg.position)	min_pos = simg.position;
								if (max_focus[i2] < simgSz[i2])	max_focus[i2] = simgSz[i2];
								if (min_focus[i2] > simgSz[i2])	min_focus[i2] = simgSz[i2];
							}
						}
					}
				}
			}

			else
			{
				// Used only when the caller's auto flag and the autofocus setting are both on. The
				// number of position steps is `Samples.Count / SampleScope.Length`; for example,
				// 30 samples over 3 scopes gives 10 steps, and `index` 1002 reads keys "0-2" to
				// "9-2".
				if(auto && pForm.PCset.current.autofocus && pForm.finder != null && pForm.finder.Samples != null)
				{
					for (int i =pForm.finder.Samples.Count /pForm.finder.SampleScope.Length, i2=0; i2<i; i2++)
					{
						string key = i2 + "-" + (index - 1000);

						if(pForm.finder.Samples.Contains(key))
						{
							sample_data sampledata = (sample_data)pForm.finder.Samples[key];
							int[] measuresize = sampledata.measuresize;
							for (int i3 = 0; i3 < 9; i3++)
							{
								DataRow colval = DATA.NewRow();
								colval[0] = sampledata.position;
								colval[1] = i3;
								colval[2] = measuresize[i3];
								colval[3] = double.MinValue;
								colval[4] = 0;
								DATA.Rows.Add(colval);
								if (max_pos < sampledata.position)	max_pos = sampledata.position;
								if (min_pos > sampledata.position)	min_pos = sampledata.position;
								if (max_focus[i3] < measuresize[i3])	max_focus[i3] = measuresize[i3];
								if (min_focus[i3] > measuresize[i3])	min_focus[i3] = measuresize[i3];
							}
						}
					}
					// The title is cleared here and set again further down.
					this.Text = "";
				}
			}

			// `data_err` and `min_level` track the best-scoring level. `a0` and `b0` are the
			// coefficients later used to place the focus marker.
			double data_err = double.MaxValue;
			int min_level = -1;

			double a = 0 ;
			double b = 0 ;
			double cc = 0 ;

			double a0 = 0 ;
			double b0 = 0 ;
			int eval_level = 0;

			for (int i = 0; i < 9; i++)
			{
				dataview.RowFilter = "slicelevel=" + i;

				// A quadratic fit needs at least three points and some spread in the measured
				// values, otherwise the level is skipped.
				if (dataview.Count > 2 && max_focus[i] != min_focus[i])
				{
					double[,] data = new double[dataview.Count,2];

					dataview.Sort = "position";
					for (int j = 0; j < dataview.Count; j++)
					{
						// Cells are boxed double and int values, so they are turned into doubles
						// through text.
						data[j,0] = double.Parse(dataview[j][0].ToString());
						data[j,1] = double.Parse(dataview[j][2].ToString());
					}

					// Fits y = a·x² + b·x + cc. An all-zero result counts as no fit, and the
					// approx column then stays at `double.MinValue`, which hides the fitted curve.
					Dai1math.GLS(data, out a, out b, out cc);
					if (a != 0 || b != 0 || cc != 0)
					{
						error = 0;
						for (int j = 0; j < dataview.Count; j++)
						{
							double x = data[j,0];
							// Fitted values are written back through the view so the drawing loop
							// can plot them beside the measurements.
							double y = a * x*x + b * x + cc;
							double e = data[j,1] - y;
							error += e*e;
							DataRowView colval = dataview[j];
							colval.BeginEdit();
							colval[3] = y;
							colval.EndEdit();
						}
				
						double o = 0 ;
						// A level scores only if the parabola opens upward with its vertex inside
						// the measured positions; otherwise its error is `double.MaxValue`. The
						// score is sqrt(sum of squared residuals) / (point count × value range).
						// For example, a sum of 400 over 5 points with a range of 100 gives 20 /
						// 500 = 0.04.
						double vertex = -b/(2*a);
						if (a > 0 && min_pos - o <= vertex && vertex <= max_pos + o)
								error = Math.Sqrt(error)/(dataview.Count * ((max_focus[i] != min_focus[i]) ?(max_focus[i] - min_focus[i]) : 1));
						else error = double.MaxValue;

						// The same error goes into every row of the level, so the drawing code can
						// read it from the first row.
						for (int j = 0; j < dataview.Count; j++)
						{
							DataRowView colval = dataview[j];
							colval.BeginEdit();
							colval[4] = error;
							colval.EndEdit();
						}

						// The strict comparison keeps the lower level on ties. A `double.MaxValue`
						// error never wins, so `min_level` stays -1 when no level qualifies.
						if (data_err > error)
						{
							data_err = error;
							min_level = i;
							if (level < 0)
							{
								a0 = a;
								b0 = b;
							}
						}

						// An explicitly chosen level supplies the marker coefficients regardless
						// of its error.
						if (i == level)
						{
							a0 = a;
							b0 = b;
						}

					}
					data = null;
				}
			}
			// With auto-level on, an explicit level wins, then the lowest-error level, then the
			// configured slice level if no level qualified.
			if (pForm.PCset.current.autolevel)
			{
				if (0 <= level && level < 9)
					eval_level = level;
				else
					eval_level = min_level;
				if (eval_level<0)
					eval_level = pForm.PCset.current.slicelevel;

				pForm.PCset.current.evalslicelevel = eval_level;
			}
			else
			{
				if (0 <= level && level < 9)
					eval_level = level;
				else
					eval_level = pForm.PCset.current.slicelevel;
				// Without auto-level, the stored evaluation level is always the configured one,
				// even while another level is displayed.
				pForm.PCset.current.evalslicelevel = pForm.PCset.current.slicelevel;
			}

			// Remembered so that resize, move and `clear_graph` redraw the same selection.
			CM_now = level;
			
			// Trimming to three characters removes a suffix added by an earlier draw before a new
			// one is appended.
			this.CM10.Text = this.CM10.Text.Substring(0,3);
			this.CM20.Text = this.CM20.Text.Substring(0,3);
			this.CM30.Text = this.CM30.Text.Substring(0,3);
			this.CM40.Text = this.CM40.Text.Substring(0,3);
			this.CM50.Text = this.CM50.Text.Substring(0,3);
			this.CM60.Text = this.CM60.Text.Substring(0,3);
			this.CM70.Text = this.CM70.Text.Substring(0,3);
			this.CM80.Text = this.CM80.Text.Substring(0,3);
			this.CM90.Text = this.CM90.Text.Substring(0,3);

			this.CM10.Checked = false;
			this.CM20.Checked = false;
			this.CM30.Checked = false;
			this.CM40.Checked = false;
			this.CM50.Checked = false;
			this.CM60.Checked = false;
			this.CM70.Checked = false;
			this.CM80.Checked = false;
			this.CM90.Checked = false;

			switch(min_level)
			{
				case 0:this.CM10.Text += min_er;break;
				case 1:this.CM20.Text += min_er;break;
				case 2:this.CM30.Text += min_er;break;
				case 3:this.CM40.Text += min_er;break;
				case 4:this.CM50.Text += min_er;break;
				case 5:this.CM60.Text += min_er;break;
				case 6:this.CM70.Text += min_er;break;
				case 7:this.CM80.Text += min_er;break;
				case 8:this.CM90.Text += min_er;break;
			}

			// The check mark follows the configured slice level, not the level being displayed.
			switch(pForm.PCset.current.slicelevel)
			{
				case 0:this.CM10.Checked = true;break;
				case 1:this.CM20.Checked = true;break;
				case 2:this.CM30.Checked = true;break;
				case 3:this.CM40.Checked = true;break;
				case 4:this.CM50.Checked = true;break;
				case 5:this.CM60.Checked = true;break;
				case 6:this.CM70.Checked = true;break;
				case 7:this.CM80.Checked = true;break;
				case 8:this.CM90.Checked = true;break;
			}

			// Every trial receives the evaluation level, under the same mutex used when reading
			// `samples`.
			pForm.samples_inuse.WaitOne();
			foreach (string key in pForm.samples.Keys)
			{	
				Trial trial = (Trial)pForm.samples[key];
				trial.slice_level = eval_level;
			}
			pForm.samples_inuse.ReleaseMutex();

			// Level indices map to percentages as (level+1)×10; for example, level 4 gives "50%".
			string str = sl_ + ((eval_level+1)*10) + "%";

			if (index < 0)
			{
				if (0 <= level && level < 9)
					this.Text = fg_ + str;
				else
					this.Text = fg_ + min_er + str;
			}
			else
			{
				if (pForm.Analysis != null && index < 1000)
				{
					if (0 <= level && level < 9)
						this.Text = "  " + index + fg_ + str;
					else
						this.Text = "  " + index + fg_ + min_er + str;
				}
				else 
				if(auto && pForm.PCset.current.autofocus && pForm.finder != null && pForm.finder.Samples != null)
				{
					if (0 <= level && level < 9)
						this.Text = "  " + (index-999) + fg_ + str;
					else
						this.Text = "  " + (index-999) + fg_ + min_er + str;
				}
			}
		
			if (Gbitmap != null) Gbitmap.Dispose();

			Gbitmap = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(Gbitmap);


			g.Clear(this.BackColor);
			Pen p = new Pen(Color.White);
			Pen p_s = new Pen(Color.LightGreen, 2.0f);
			Pen p_a = new Pen(Color.LightCoral, 2.0f);
			Pen p_h = new Pen(Color.Silver);
			p_h.DashStyle = DashStyle.Custom;
			p_h.DashPattern = new float[]{2.5f, 2.5f};

			Font c = null;
			SolidBrush sb = new SolidBrush(Color.Silver);
			StringFormat f = new StringFormat();
			f.LineAlignment = StringAlignment.Near;

			// Margins are 5% of each dimension, at least 1 pixel. For a 500×400 box, `m_x` = 25
			// and `m_y` = 20, so the frame spans x 50–475 and y 20–340, with `w` = 425 and `h` =
			// 320.
			int m_y = 5 * height / 100;
			int m_x = 5 * width / 100;
			if (m_y == 0) m_y = 1;
			if (m_x == 0) m_x = 1;

			int h = height - 4 * m_y;
			int w = width - 3 * m_x;

			g.DrawLine(p, new Point(2*m_x,height-3*m_y), new Point(width-1*m_x, height-3*m_y));
			g.DrawLine(p, new Point(width-1*m_x,height-3*m_y), new Point(width-1*m_x, 1*m_y));
			g.DrawLine(p, new Point(width-1*m_x,1*m_y), new Point(2*m_x, 1*m_y));
			g.DrawLine(p, new Point(2*m_x, 1*m_y), new Point(2*m_x, height-3*m_y));

			c = new Font(font_name, m_y / 2.0F, FontStyle.Bold);
			g.DrawString(position_str ,c, sb, new Point(width/2 - (int)(4.0 * c.Size), height - c.Height), f);

            f.FormatFlags = System.Drawing.StringFormatFlags.DirectionVertical;
			g.DrawString(focus_str ,c, sb, new Point(m_x/2, height/2 - (int)(6.00F * c.Size)), f);

			f.Dispose(); f = new StringFormat();
			f.LineAlignment = StringAlignment.Near;

			c.Dispose(); c = new Font(font_name, m_y / 2.0F, FontStyle.Bold);
			// Legend entries for measured and fitted values, each with a small circle drawn in its
			// pen colour.
			int y_p = m_y/2;
			int txp = width/3 - (int)(4.0 * c.Size);
			g.DrawString(measure, c, sb, new Point(txp, m_y/4), f);
			g.DrawArc(p_s, new Rectangle(new Point(txp - (int)c.Size, y_p), new Size(4,4)), 0.0F, 360.0F);
			txp = width * 2/3 - (int)(4.0 * c.Size);
			g.DrawString(approx, c, sb, new Point(txp, m_y/4), f);
			g.DrawArc(p_a, new Rectangle(new Point(txp - (int)c.Size,  y_p), new Size(4,4)), 0.0F, 360.0F);


			// The view is still filtered to level 8 from the fit loop. Every source adds all nine
			// levels per position, so this is non-empty whenever any data was loaded.
			if (dataview.Count > 0)
			{
				int max_y = int.MinValue;
				int min_y = int.MaxValue;
				
				// The vertical scale spans all levels when drawing all, otherwise only the
				// evaluation level.
				if (all)
				{
					for (int i = 0; i < 9; i++)
					{
						if (max_y < max_focus[i]) max_y = max_focus[i];
						if (min_y > min_focus[i]) min_y = min_focus[i];
					}
				}
				else
				{
					max_y = max_focus[eval_level];
					min_y = min_focus[eval_level];
				}

				// Equal extremes divide by 1 instead of zero, which puts every point on the bottom
				// or left edge.
				double yrate = (double)h / ((max_y != min_y) ?(max_y - min_y) : 1);
				double xrate = (double)w / ((max_pos != min_pos) ?(max_pos - min_pos) : 1);
				
				c.Dispose(); c = new Font("Arial", m_y / 2.0F);

				f.Dispose(); f = new StringFormat();

				string num = max_y.ToString("#0");
				g.DrawString(num ,c, sb, new Point(2*m_x - (int)(num.Length*c.Size), m_y-c.Height/2), f);
				num = min_y.ToString("#0");
				g.DrawString(num,c, sb, new Point(2*m_x - (int)(num.Length*c.Size), height-3*m_y-c.Height/2), f); 

				f.FormatFlags = System.Drawing.StringFormatFlags.DirectionVertical;

				c.Dispose(); c = new Font("Arial", m_y / 2.0F);


				bool approx_drawn = false;

				// When drawing all levels this covers indices 0–8; otherwise it covers only the
				// evaluation level.
				int bgn = all ? 0 : eval_level;
				int end = all ? 9 : (eval_level+1);
				for (int i = bgn; i < end; i++)
				{
					// `int.MinValue` coordinates mean "no previous point", so the first point of a
					// level gets no connecting line.
					Point p_p = new Point(int.MinValue, int.MinValue);
					Point p_n = new Point(0, 0);
					
					Point p_a_p = new Point(int.MinValue, int.MinValue);
					Point p_a_n = new Point(0, 0);

					approx_drawn = false;

 					dataview.RowFilter = "slicelevel=" + i;
					dataview.Sort = "position";

					for (int j = 0; j < dataview.Count; j ++)
					{
						double x = (double)dataview[j][0];
						int y = (int)dataview[j][2];
						double a_y = (double)dataview[j][3];
					
						// Positions map right from the frame's left edge, and values map up from
						// its bottom edge. With the example frame and positions 10–20, `xrate` is
						// 42.5, so x = 14 lands at pixel 50 + 170 = 220.
						p_n = new Point(2*m_x + (int)((x-min_pos)*xrate), height-3*m_y - (int)((y-min_y)*yrate));
						// A dashed vertical guide marks each sample position, except where it
						// would overlap the frame's side edges.
						if (p_n.X != 2*m_x && p_n.X != width-1*m_x) g.DrawLine(p_h, new Point(p_n.X,height-3*m_y), new Point(p_n.X,1*m_y));
						if (p_p.X != int.MinValue && p_p.Y != int.MinValue )
							g.DrawLine(p_s, p_p, p_n);
						g.DrawArc(p_s, new Rectangle(new Point(p_n.X - 2, p_n.Y - 2), new Size(4,4)), 0.0F, 360.0F);
						g.DrawString(x.ToString("##0.000"), c, sb, new Point(p_n.X - (int)(c.Size),  height-3*m_y + (int)c.Size/2), f);
						
						p_p = p_n;

						// A value above `double.MinValue` means this level has a fitted curve.
						if (a_y > double.MinValue)
						{
							p_a_n = new Point(2*m_x + (int)((x-min_pos)*xrate), height-3*m_y - (int)((a_y-min_y)*yrate));
							if (p_a_p.X != int.MinValue && p_a_p.Y != int.MinValue)
							{
								g.DrawLine(p_a, p_a_p, p_a_n);
								approx_drawn = true;
							}
							g.DrawArc(p_a, new Rectangle(new Point(p_a_n.X - 2, p_a_n.Y - 2), new Size(4,4)), 0.0F, 360.0F);
							p_a_p = p_a_n;
						}
					}
				}
				// `approx_drawn` reflects only the last level drawn. The marker also needs nonzero
				// `a0`, an upward opening and a vertex inside the plotted range.
				if (approx_drawn)
				{
					if (a0 != 0)
					{
						p_h.Color = Color.LightCoral;
						sb.Color = Color.LightCoral;
						// `focusHere` is updated even when the vertex falls outside the range, and
						// `check_nearest` uses it either way.
						focusHere = -b0/(2*a0);

						if (min_pos <= focusHere && focusHere <= max_pos && a0 > 0)
						{
							int fx = 2*m_x + (int)((focusHere-min_pos)*xrate);
							g.DrawLine(p_h, new Point(fx,height-3*m_y), new Point(fx,1*m_y));

							f.Dispose(); f = new StringFormat();
							f.LineAlignment = StringAlignment.Center;
							c.Dispose(); c = new System.Drawing.Font(font_name, (float)(2*m_y/3.3), System.Drawing.FontStyle.Bold);

							g.DrawString(focus_here ,c, sb, new Point(fx-(int)(5.0F * c.Size), height/2 - (int)(c.Size*2.0F)), f);

							c.Dispose(); c = new System.Drawing.Font(font_name, (float)(4*m_y/3.3), System.Drawing.FontStyle.Bold);
							g.DrawString(focusHere.ToString("##0.000") ,c, sb, new Point(fx - (int)(1.5 * c.Size), height/2), f);

							dataview.RowFilter = "slicelevel=" + eval_level;
							// Row 0 holds the level's error, shared by all of its rows. It is
							// shown multiplied by 100 to three decimals, and values of 10 or more
							// are shown as asterisks.
							double err = (double)dataview[0][4];

							c.Dispose(); c = new System.Drawing.Font(font_name, (float)(2*m_y/3.3), System.Drawing.FontStyle.Bold);
							string str_err = (err < 10.0) ? (err*100).ToString("#0.000") : "*****"; 
							g.DrawString(err_str + str_err ,c, sb, new Point(fx-(int)(5.0F * c.Size), height/2 + (int)(c.Size*3)), f);
						}
					}
				}
			}


			// The previous image is disposed before the new bitmap takes its place, and `Gbitmap`
			// keeps the reference for later disposal.
			if (graphbox.Image != null) graphbox.Image.Dispose();
			graphbox.Image = Gbitmap;
			g.Dispose();			
			p.Dispose(); p_s.Dispose(); p_a.Dispose(); p_h.Dispose(); sb.Dispose(); c.Dispose(); f.Dispose();
			// Only the sample-list graph highlights the trial nearest the estimated focus.
			if (index < 0)	check_nearest();

		}

		/// <summary>
		/// Sets or clears a 3D border on a trial's picture box. Empty or unknown keys are ignored.
		/// </summary>
		private void draw_Border(bool on, string key)
		{
			if (key == "") return;
			if (pForm.samples.Count == 0) return;
			if (!pForm.samples.Contains(key)) return;

			Trial trial = (Trial)pForm.samples[key];
			if (on)
				trial.Tpbox.BorderStyle = BorderStyle.Fixed3D;
			else
				trial.Tpbox.BorderStyle = BorderStyle.None;

		}

		string last_nearest = "";

		/// <summary>
		/// Picks the trial with the smallest distance to `focusHere`, excluding the dialog's
		/// current file; the first one found wins ties. The highlight then moves from the previous
		/// trial to this one.
		/// </summary>
		private void check_nearest()
		{
			if (focusHere == double.MinValue) return;
			double focus_diff = double.MaxValue;
			string nearest = "";

			foreach (string key in pForm.samples.Keys)
			{
				Trial trial = (Trial)pForm.samples[key];
				if (trial.Tpath != pForm.filedia.FileName)
				{
					double p = Math.Abs(trial.Tposition - focusHere);
					if (p < focus_diff)
					{
						focus_diff = p;
						nearest = key;
					}
				}
			}
			if (nearest != "")
			{
				draw_Border(false, last_nearest);
				draw_Border(true, nearest);
				last_nearest = nearest;
			}
		}

		/// <summary>
		/// F6 closes the window.
		/// </summary>
		private void graph_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F6:
					Close();
					break;
				default:
					break;
			}
		}

		private void graph_Closed(object sender, System.EventArgs e)
		{
			// Restores the owner's menu text and removes the border from the highlighted trial
			// before the form is disposed.
			pForm.setting_menu_control2_text(true);
			draw_Border(false, last_nearest);
			base.Dispose();
		}

		private int index = -1;
		internal int CM_now = -1;
		/// <summary>
		/// Each menu item maps to a level index. The "all" item passes 9, which `draw_graph` treats
		/// as drawing every level.
		/// </summary>
		private void CM_Click(object sender, System.EventArgs e)
		{
			switch(((System.Windows.Forms.ToolStripMenuItem)sender).Name)
			{
				case "CM10": draw_graph(false, 0, auto);break;
				case "CM20": draw_graph(false, 1, auto);break;
				case "CM30": draw_graph(false, 2, auto);break;
				case "CM40": draw_graph(false, 3, auto);break;
				case "CM50": draw_graph(false, 4, auto);break;
				case "CM60": draw_graph(false, 5, auto);break;
				case "CM70": draw_graph(false, 6, auto);break;
				case "CM80": draw_graph(false, 7, auto);break;
				case "CM90": draw_graph(false, 8, auto);break;
				case "CMall":draw_graph(false, 9, auto);break;
				default:break;
			}
		}

		private void graphbox_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The context menu opens on right-click at the cursor position.
			if (e.Button == MouseButtons.Right)
				this.contextMenu.Show(graphbox, e.Location);
		}

		private void graph_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Only the sample-list graph saves its window location and size to the current
			// settings.
			if (index < 0)
			{
				pForm.PCset.current.graph_position = this.Location;
				pForm.PCset.current.graph_size = this.ClientSize;
			}
		}
	}
}
