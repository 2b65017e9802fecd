/*
 * Main window of an image-focusing tool: it loads a reference image, lets the user place a square
 * scope on it, and in capture mode keeps picking up newer image files from the same folder,
 * measuring each as a Trial and showing it as a thumbnail. The half-second Scan_interval timer
 * drives the flow: with capture off it only opens a file that image_wait_worker put in new_file,
 * and with capture on it runs get_new, getImage, get_Trial, set_info and add_samples in that order
 * for the next file. Shared state includes the samples table guarded by samples_inuse, the
 * thumbnail layout guarded by layout_inuse, the FILES table of folder files already seen, and the
 * scope centre pc and size ss, which capture start copies into wc and wss and capture stop copies
 * back. Scope redraws the scope overlay as the picture's foreground image and refreshes the loupe,
 * and it is called after most changes of position, size or image. Settings are read from
 * PCset.current and saved when the window closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Imaging;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Drawing.Drawing2D;

namespace mivoTro
{
	/// <summary>
	/// Focuser の概要の説明です。
	/// </summary>
	public class Focuser : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static so the named mutex stays referenced for the whole process; while this process
		/// holds it, a second start fails its WaitOne in Main.
		/// </summary>
		private static System.Threading.Mutex mymutex;
		internal mivoTro.Language LC;
		/// <summary>
		/// Starts at 0x04 but the constructor replaces it with the value read by get_configuration.
		/// </summary>
		internal byte OEMid = 0x04;
		internal string UserName = "";
		/// <summary>
		/// When false, what_kind reports every file as kind 1, the open dialog offers only the
		/// common image filter, image_wait_worker ignores FITS and RAW files, and block_buttons
		/// disables the controller and analysis commands.
		/// </summary>
		internal bool Authorized;
		internal string Btitle = "TITLE";
		/// <summary>
		/// Scope centre in image pixel coordinates; the mouse and arrow-key handlers clamp it so
		/// that a square of side ss around it stays inside the image.
		/// </summary>
		private Point pc = new Point(0,0);
		/// <summary>
		/// Output size handed to every Trial; it follows the loupe box size whenever the loupe is
		/// read.
		/// </summary>
		internal Size wb = new Size(0,0);
		/// <summary>
		/// Scope centre frozen at capture start and used for every captured file; capture stop and
		/// open_original copy it back into pc.
		/// </summary>
		private Point wc = new Point(0,0);
		/// <summary>
		/// Scope size used while capturing; Scope draws with it instead of ss while capture_start
		/// is true.
		/// </summary>
		private int wss;
	    /// <summary>
	    /// Trials keyed by their file path; each Trial's order field is its slot in the thumbnail
	    /// grid, assigned as the count at insertion.
	    /// </summary>
	    internal Hashtable samples = new Hashtable();
		/// <summary>
		/// Folder files seen so far, with columns path, name, creation date and photo date, filled
		/// by get_new.
		/// </summary>
		private DataTable FILES = new DataTable("FILES");
		/// <summary>
		/// Sorted by name, so get_new can walk it in file-name order to find the file after the
		/// current one.
		/// </summary>
		private DataView fileview;
		internal string currentfile = "";
		private string pickupfile = "";
		/// <summary>
		/// Set by image_wait_worker and consumed by the next timer tick while capture is off.
		/// </summary>
		private string new_file = "";
		private string input_file = "";
		/// <summary>
		/// Path of the last file, in name order, that already existed with the reference file's
		/// extension when capture started; files that sort after it count as new for set_info and
		/// release_wait.
		/// </summary>
		private string thelastfile ="";
		private Point srlsav = new Point(0,0);
		private Mutex layout_inuse = new Mutex();
		internal Mutex samples_inuse = new Mutex();
		internal OpenFileDialog filedia = new OpenFileDialog();
		private loupe Loupe;
		private bool LoupeON;
		private Size loupeDEFsize = new Size(0,0);
		/// <summary>
		/// Histogram data returned by the last FITS read; FIT_pixels copies them into the Trial
		/// built from that same file.
		/// </summary>
		private int[] dosuu = new int[0];
	    private int[] maxmin = new int[4];
		private Version Verform;
		private Hashtable graphs = new Hashtable();
		internal graph Graph;
		private Exifviewer Exif;
		private settingform Setting;
		internal Controller ctrl;
		internal analysis Analysis;
		internal bool capture_start = false;
		/// <summary>
		/// True while profile graphs are overlaid on the thumbnails; the context menu uses it to
		/// choose between adding and clearing them.
		/// </summary>
		private bool addgraph = false;
		/// <summary>
		/// Most recently captured image; replaced and disposed on each tick that finds a new file.
		/// </summary>
		private Bitmap workbitmap;
		internal Bitmap mainbitmap;
		/// <summary>
		/// Copy of the reference image kept while a thumbnail's own image is shown by
		/// open_original; close_original puts it back.
		/// </summary>
		private Bitmap refbitmap;
		/// <summary>
		/// Re-entry guard for Focuser_Resize, which changes ClientSize itself.
		/// </summary>
		private bool sizeChanging = false;
		internal PCsetting PCset;
		/// <summary>
		/// Scope side length in image pixels; the wheel and page keys keep it a multiple of 10
		/// between 10 and 500.
		/// </summary>
		internal int ss = 0;
		internal DateTime Autostart;
		/// <summary>
		/// Read by set_info after the posent dialog closes; double.MaxValue there means capture
		/// must stop.
		/// </summary>
		internal double PS_pos;
		private double lastposition;
		/// <summary>
		/// True while Scope runs; mouse moves are ignored meanwhile because Scope pumps messages
		/// with DoEvents.
		/// </summary>
		private bool Scopebusy = false;
		/// <summary>
		/// Client size handled by the last Focuser_Resize pass; setting it to 0,0 forces the next
		/// pass to redo the layout.
		/// </summary>
		private Size OSIZE;
		internal distribution dist = null;
		internal bool eval_success = false;
		internal Finder finder = null;
		internal PictureBox originalpicture;
		private MainMenu mainMenu1;
		internal ContextMenu contextMenu1;
		private MenuItem file_menu;
		private MenuItem file_menu_input;
		private MenuItem setting_menu;
		private MenuItem version_menu;
		private MenuItem file_menu_exit;
		internal MenuItem setting_menu_control;
		internal MenuItem setting_menu_control2;
		internal MenuItem setting_menu_control4;
		private MenuItem folder_clear;
		internal MenuItem setting_menu_form;
		internal MenuItem setting_menu_control5;
		internal ToolStrip toolStrip1;
		private ToolStripButton toolStripButton1;
		private ToolStripButton toolStripButton2;
		private ToolStripButton toolStripButton3;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton toolStripButton4;
		private ToolStripButton toolStripButton5;
		private ToolStripButton toolStripButton6;
		private ToolStripButton toolStripButton7;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripTextBox toolStripTextBox1;
		private ToolStripTextBox toolStripTextBox2;
		private Panel capturepanel;
		private ToolTip toolTip1;
		private System.Windows.Forms.Timer Scan_interval;
		private IContainer components;

		[STAThread]
		static void Main() 
		{
			// initiallyOwned is false and WaitOne with a zero timeout only tests the mutex, so a
			// second process gets false at once and shows a message instead of opening another
			// window.
			mymutex  = new Mutex(false, "b-ZENRELOR V1");
			if(!mymutex.WaitOne(0, false))
			{
				MessageBox.Show(Language.get_string("二重起動は禁止されています。"), Language.get_string("β-ZENRELOR"));
				return;
			}

			Application.Run(new Focuser());
		}

		public Focuser()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Messages are loaded from Language.dat in the working directory, or from the sibling
			// common folder when it is not there; without either file no messages are loaded.
			LC = new mivoTro.Language();
			string Datf;

			Datf = "Language.dat";
			if(!File.Exists(Datf))
				Datf = "..\\common\\"+Datf;

			if(File.Exists(Datf))
				LC.load_message(Datf);

			PCset = new mivoTro.PCsetting();
			// Configuration byte from the assembly attribute, parsed by get_configuration.
			OEMid = get_configuration();
			BackColor = Color.FromArgb(0,10,20);
			ForeColor = Color.Red;
			HelpButton = false;
            // The form stays hidden and minimized here; Focuser_Load makes it visible after the
            // version dialog closes.
            this.Visible = false;

			// Restores the saved screen, position and size before OSIZE is taken, so the first
			// Resize event with the same size does no relayout.
			MoveToScreen(this, PCset.current.screenNO, PCset.current.windowposition, PCset.current.windowsize);
			OSIZE = ClientSize;

			WindowState = FormWindowState.Minimized;
			originalpicture.Visible = true;
			originalpicture.BackColor = BackColor;
			capturepanel.Visible = false;
			capturepanel.BackColor = BackColor;
			// Both the thumbnail panel and the picture take the client height minus the toolbar
			// height.
			capturepanel.Height = ClientSize.Height - toolStrip1.Height;
			originalpicture.Height = ClientSize.Height - toolStrip1.Height;

			InitGrid();

			// The loupe default size, the scope size ss and the Trial output size wb all start
			// from the saved DEFloupe value.
			loupeDEFsize.Width = PCset.current.DEFloupe;
			loupeDEFsize.Height = PCset.current.DEFloupe;
			ss = PCset.current.DEFloupe;
			Loupe = new mivoTro.loupe(this);
			Loupe.Owner = this;
			wb.Width = PCset.current.DEFloupe;
			wb.Height = PCset.current.DEFloupe;
            // Texts are translated after every control has been created, since the conversion
            // walks the control, menu and toolbar collections.
            translate_texts();
		}

        /// <summary>
        /// Resets the z-order of the three docked controls after originalpicture switches its
        /// docking, because WinForms uses z-order to decide which docked control takes its space
        /// first.
        /// </summary>
        internal void Stack_controls()
        {
            toolStrip1.BringToFront();
            originalpicture.BringToFront();
            capturepanel.BringToFront();
        }

        private void translate_texts()
        {
            Text = LC.get_message(Text);
            LC.convert(Controls, toolTip1);
            LC.convert3(mainMenu1.MenuItems, true);
            LC.convert2(toolStrip1.Items, false);
        }

		/// <summary>
		/// Places form at P, sets its client size to S unless S is zero, then moves it onto the
		/// requested screen while keeping its offset from the top-left of the screen it was on.
		/// Example: P=(2000,100) on a screen starting at X=1920 gives offset (80,100); with target
		/// screen 0 whose working area starts at (0,0), the form ends at (80,100).
		/// </summary>
		internal void MoveToScreen(Form form, int screenNo, Point P, Size S)
		{
			form.StartPosition = FormStartPosition.Manual;
			form.Location = P;
			if(!S.Equals(new Size(0,0))) form.ClientSize = S;
			Screen[] screens = Screen.AllScreens;
			Screen screen;
			try
			{
				// An out-of-range screen number, such as the screens.Length that get_screen
				// returns when nothing matches, raises IndexOutOfRangeException and falls back to
				// the first screen.
				screen = screens[screenNo];
			}
            catch
			{
				screen = screens[0];
			}
			Screen NOW = Screen.FromControl(form);
			Point thisP = new Point();
			Rectangle rc = form.Bounds;
			// Offset from the current screen's bounds; negative offsets are clamped to zero so the
			// form does not start above or left of the target working area.
			thisP = new Point(rc.X-NOW.Bounds.X, form.Bounds.Y-NOW.Bounds.Y);
			thisP.X = thisP.X < 0 ? 0 : thisP.X;
			thisP.Y = thisP.Y < 0 ? 0 : thisP.Y;
			// Only the location is changed; the size set above is kept.
			form.SetBounds(screen.WorkingArea.X + thisP.X,
				screen.WorkingArea.Y + thisP.Y,
				0,
				0,
				BoundsSpecified.Location);
		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Bitmaps, the dialog, the thumbnails and the FILES table are released only on
			// explicit disposal and only when the designer container exists.
			if( disposing && components != null )
			{
				components.Dispose();
				if(workbitmap != null) workbitmap.Dispose();
				if(mainbitmap != null) mainbitmap.Dispose();
				if(refbitmap != null) refbitmap.Dispose();
				if(filedia != null) filedia.Dispose();
				// Disposes every Trial and removes its thumbnail from the panel.
				delete_pictures();
				FILES.Dispose();
				layout_inuse.Close();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Focuser));
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.file_menu = new System.Windows.Forms.MenuItem();
			this.file_menu_input = new System.Windows.Forms.MenuItem();
			this.folder_clear = new System.Windows.Forms.MenuItem();
			this.file_menu_exit = new System.Windows.Forms.MenuItem();
			this.setting_menu = new System.Windows.Forms.MenuItem();
			this.setting_menu_form = new System.Windows.Forms.MenuItem();
			this.setting_menu_control = new System.Windows.Forms.MenuItem();
			this.setting_menu_control2 = new System.Windows.Forms.MenuItem();
			this.setting_menu_control4 = new System.Windows.Forms.MenuItem();
			this.setting_menu_control5 = new System.Windows.Forms.MenuItem();
			this.version_menu = new System.Windows.Forms.MenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
			this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripTextBox2 = new System.Windows.Forms.ToolStripTextBox();
			this.originalpicture = new System.Windows.Forms.PictureBox();
			this.Scan_interval = new System.Windows.Forms.Timer(this.components);
			this.capturepanel = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.originalpicture)).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.file_menu,
            this.setting_menu,
            this.version_menu});
			// 
			// file_menu
			// 
			this.file_menu.Index = 0;
			this.file_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.file_menu_input,
            this.folder_clear,
            this.file_menu_exit});
			this.file_menu.Text = "ファイル";
			// 
			// file_menu_input
			// 
			this.file_menu_input.Index = 0;
			this.file_menu_input.Text = "ファイル入力";
			this.file_menu_input.Click += new System.EventHandler(this.file_menu_input_Click);
			// 
			// folder_clear
			// 
			this.folder_clear.Index = 1;
			this.folder_clear.Text = "フォルダを空にする";
			this.folder_clear.Click += new System.EventHandler(this.folder_clear_Click);
			// 
			// file_menu_exit
			// 
			this.file_menu_exit.Index = 2;
			this.file_menu_exit.Text = "終了";
			this.file_menu_exit.Click += new System.EventHandler(this.file_menu_exit_Click);
			// 
			// setting_menu
			// 
			this.setting_menu.Index = 1;
			this.setting_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.setting_menu_form,
            this.setting_menu_control,
            this.setting_menu_control2,
            this.setting_menu_control4,
            this.setting_menu_control5});
			this.setting_menu.Text = "機能";
			// 
			// setting_menu_form
			// 
			this.setting_menu_form.Index = 0;
			this.setting_menu_form.Text = "設定画面を開く";
			this.setting_menu_form.Click += new System.EventHandler(this.setting_menu_form_Click);
			// 
			// setting_menu_control
			// 
			this.setting_menu_control.Index = 1;
			this.setting_menu_control.Text = "電動フォーカスI/Fを開く";
			this.setting_menu_control.Click += new System.EventHandler(this.setting_menu_control_Click);
			// 
			// setting_menu_control2
			// 
			this.setting_menu_control2.Index = 2;
			this.setting_menu_control2.Text = "フォーカス評価を開く";
			this.setting_menu_control2.Click += new System.EventHandler(this.setting_menu_control2_Click);
			// 
			// setting_menu_control4
			// 
			this.setting_menu_control4.Index = 3;
			this.setting_menu_control4.Text = "エグジフ・ビュアーを開く";
			this.setting_menu_control4.Visible = false;
			this.setting_menu_control4.Click += new System.EventHandler(this.setting_menu_control4_Click);
			// 
			// setting_menu_control5
			// 
			this.setting_menu_control5.Index = 4;
			this.setting_menu_control5.Text = "フォーカス解析を開く";
			this.setting_menu_control5.Click += new System.EventHandler(this.setting_menu_control5_Click);
			// 
			// version_menu
			// 
			this.version_menu.Index = 2;
			this.version_menu.Text = "バージョン";
			this.version_menu.Click += new System.EventHandler(this.version_menu_Click);
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Desktop;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripSeparator3,
            this.toolStripButton6,
            this.toolStripButton2,
            this.toolStripSeparator1,
            this.toolStripButton3,
            this.toolStripSeparator2,
            this.toolStripButton4,
            this.toolStripButton5,
            this.toolStripButton7,
            this.toolStripTextBox1,
            this.toolStripTextBox2});
			this.toolStrip1.Location = new System.Drawing.Point(0, 53);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.toolStrip1.Size = new System.Drawing.Size(632, 24);
			this.toolStrip1.TabIndex = 10;
			this.toolStrip1.Text = "ツールバー";
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton1.Text = "ファイル入力";
			this.toolStripButton1.Click += new System.EventHandler(this.file_menu_input_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 24);
			// 
			// toolStripButton6
			// 
			this.toolStripButton6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton6.Image")));
			this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton6.Name = "toolStripButton6";
			this.toolStripButton6.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton6.Text = "ルーペを開く";
			this.toolStripButton6.Click += new System.EventHandler(this.open_loupe);
			// 
			// toolStripButton2
			// 
			this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton2.Text = "キャプチャ開始";
			this.toolStripButton2.Click += new System.EventHandler(this.capturestart);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 24);
			// 
			// toolStripButton3
			// 
			this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
			this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton3.Name = "toolStripButton3";
			this.toolStripButton3.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton3.Text = "設定画面を開く";
			this.toolStripButton3.Click += new System.EventHandler(this.setting_menu_form_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 24);
			// 
			// toolStripButton4
			// 
			this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4.Image")));
			this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton4.Name = "toolStripButton4";
			this.toolStripButton4.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton4.Text = "電動フォーカスI/Fを開く";
			this.toolStripButton4.Click += new System.EventHandler(this.setting_menu_control_Click);
			// 
			// toolStripButton5
			// 
			this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton5.Image")));
			this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton5.Name = "toolStripButton5";
			this.toolStripButton5.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton5.Text = "フォーカス評価を開く";
			this.toolStripButton5.Click += new System.EventHandler(this.setting_menu_control2_Click);
			// 
			// toolStripButton7
			// 
			this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton7.Image")));
			this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton7.Name = "toolStripButton7";
			this.toolStripButton7.Size = new System.Drawing.Size(23, 21);
			this.toolStripButton7.Text = "フォーカス解析を開く";
			this.toolStripButton7.Click += new System.EventHandler(this.setting_menu_control5_Click);
			// 
			// toolStripTextBox1
			// 
			this.toolStripTextBox1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripTextBox1.BackColor = System.Drawing.SystemColors.Desktop;
			this.toolStripTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.toolStripTextBox1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStripTextBox1.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.toolStripTextBox1.Name = "toolStripTextBox1";
			this.toolStripTextBox1.ReadOnly = true;
			this.toolStripTextBox1.Size = new System.Drawing.Size(110, 24);
			// 
			// toolStripTextBox2
			// 
			this.toolStripTextBox2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripTextBox2.BackColor = System.Drawing.SystemColors.Desktop;
			this.toolStripTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.toolStripTextBox2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStripTextBox2.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
			this.toolStripTextBox2.Name = "toolStripTextBox2";
			this.toolStripTextBox2.ReadOnly = true;
			this.toolStripTextBox2.Size = new System.Drawing.Size(100, 24);
			// 
			// originalpicture
			// 
			this.originalpicture.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
			this.originalpicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.originalpicture.ContextMenu = this.contextMenu1;
			this.originalpicture.Dock = System.Windows.Forms.DockStyle.Top;
			this.originalpicture.Location = new System.Drawing.Point(0, 0);
			this.originalpicture.Name = "originalpicture";
			this.originalpicture.Size = new System.Drawing.Size(632, 53);
			this.originalpicture.TabIndex = 9;
			this.originalpicture.TabStop = false;
			this.originalpicture.DoubleClick += new System.EventHandler(this.originalpicture_DoubleClick);
			this.originalpicture.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.originalpicture_MouseWheel);
			this.originalpicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.originalpicture_MouseMove);
			this.originalpicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.originalpicture_MouseDown);
			// 
			// Scan_interval
			// 
			this.Scan_interval.Enabled = true;
			this.Scan_interval.Interval = 500;
			this.Scan_interval.Tick += new System.EventHandler(this.Scan_interval_Tick);
			// 
			// capturepanel
			// 
			this.capturepanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
			this.capturepanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.capturepanel.Location = new System.Drawing.Point(0, 77);
			this.capturepanel.Name = "capturepanel";
			this.capturepanel.Size = new System.Drawing.Size(632, 58);
			this.capturepanel.TabIndex = 11;
			this.capturepanel.Visible = false;
			this.capturepanel.VisibleChanged += new System.EventHandler(this.capturepanel_VisibleChanged);
			// 
			// Focuser
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
			this.ClientSize = new System.Drawing.Size(632, 425);
			this.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.capturepanel);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.originalpicture);
			this.ForeColor = System.Drawing.Color.Silver;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(320, 240);
			this.Name = "Focuser";
			this.Text = "β-ZENRELOR Arkab";
			this.Load += new System.EventHandler(this.Focuser_Load);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.originalpicture_MouseWheel);
			this.Move += new System.EventHandler(this.Focuser_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Focuser_FormClosing);
			this.Resize += new System.EventHandler(this.Focuser_Resize);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.originalpicture_PreviewKeyDown);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.originalpicture)).EndInit();
			this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Builds the FILES schema: path and name as strings, creation date and photo date as
		/// DateTime; the default view is sorted by name for get_new.
		/// </summary>
		private void InitGrid()
		{
			DataColumn ClmWork = new DataColumn("path", Type.GetType("System.String"));
			FILES.Columns.Add(ClmWork);

			ClmWork = new DataColumn("name", Type.GetType("System.String"));
			FILES.Columns.Add(ClmWork);

			ClmWork = new DataColumn("date", Type.GetType("System.DateTime"));
			FILES.Columns.Add(ClmWork);

			ClmWork = new DataColumn("photo", Type.GetType("System.DateTime"));
			FILES.Columns.Add(ClmWork);

			fileview = FILES.DefaultView;
			fileview.Sort = "name";
		}
 
		/// <summary>
		/// Shows the version dialog modally as a start-up screen centred on the saved window
		/// rectangle, then makes the main window visible and reopens the controller and graph
		/// windows if they were open when the program last closed.
		/// </summary>
		private void Focuser_Load(object sender, System.EventArgs e)
		{
            Visible = false;
			string version = get_Version();
			version_menu.Text = version.Substring(0, version.LastIndexOf("."));
			WindowState = FormWindowState.Minimized;
			Version dlg = new Version(this, 1);
			Point wp = PCset.current.windowposition;
			Size	  ws = PCset.current.windowsize;
			// Centres the dialog on the saved window; a window at (100,100) sized 800x600 with a
			// 400x200 dialog puts the dialog at (300,300).
			wp = new Point(wp.X + (ws.Width  - dlg.Width )/2, wp.Y + (ws.Height - dlg.Height)/2);
			MoveToScreen(dlg, get_screen(this), wp, dlg.ClientSize);
			dlg.ShowDialog();
            Visible = true;

            if (PCset.current.Controller_ON)
                setting_menu_control_Click(sender, e);
            if (PCset.current.graph_ON)
                setting_menu_control2_Click(sender, e);
		}

        /// <summary>
        /// True once an image has been set as the picture's background.
        /// </summary>
        internal bool Originalpicture
        {
            get { return !(originalpicture.BackgroundImage == null); }
        }

		/// <summary>
		/// Returns the second comma-separated field of the assembly's full name, trimmed, such as
		/// Version=1.2.3.4.
		/// </summary>
		private string get_Version() 
		{
			Assembly  ASSEMBLY = Assembly.GetExecutingAssembly();

			string fullname = ASSEMBLY.FullName;
			char[] sepstr = new char[]{','};
			string[] sepwk = fullname.Split(sepstr);

			return sepwk[1].Trim();
		}

		/// <summary>
		/// Takes characters 2 and 3 of the assembly configuration string as a hexadecimal byte;
		/// when the attribute is absent the value is 1. For example a configuration whose third and
		/// fourth characters are 0A gives 10. A configuration shorter than four characters or with
		/// non-hex digits there throws.
		/// </summary>
		private byte get_configuration() 
		{
			string ifunc = "01";
			Assembly  ASSEMBLY = Assembly.GetExecutingAssembly();
			Object[] Retr = ASSEMBLY.GetCustomAttributes(true);
			foreach(Object T in Retr)
			{
				if(T.GetType()
					== typeof(AssemblyConfigurationAttribute))
				{
					ifunc = ((AssemblyConfigurationAttribute)T)
						.Configuration
						.Substring(2, 2);
					break;
				}
			}
			return byte.Parse(ifunc, System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Asks for confirmation, putting the program title before or after the question depending
		/// on the language; on Yes it saves window and tool-window state and disposes the helper
		/// windows, otherwise it cancels the close.
		/// </summary>
		private void Focuser_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			string msg =  LC.current_language == "ja" ? 
				Text + 
				" " + 
				LC.get_message("を終了しますか？") :
				LC.get_message("を終了しますか？") +
				" " + 
				Text + 
				"?";
			if(MessageBox.Show(msg, Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// A minimized window keeps the previously saved state; position and size are saved
				// only from the Normal state so a maximized window does not overwrite them.
				if(WindowState != FormWindowState.Minimized)
				{
					PCset.current.windowstate = WindowState;
					if(WindowState == FormWindowState.Normal)
					{
						PCset.current.windowposition = Location;
						PCset.current.windowsize = ClientSize;
					}
					PCset.current.screenNO = get_screen(this);
				}
				PCset.current.Controller_ON = ctrl != null && ctrl.Visible;
				PCset.current.graph_ON = Graph != null && Graph.Visible;
				// The current scope size becomes the loupe and scope default for the next start.
				PCset.current.DEFloupe = ss;
				PCset.SaveAsXML("");
				if(finder != null) finder.Dispose();
                graphs_clear();
			}
			else
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Finds the index of the screen showing F by comparing the first 12 characters of its
		/// device name with each screen's name; returns screens.Length when no name matches.
		/// </summary>
		internal int get_screen(Form F)
		{
			int no = 0;
			Screen Oscreen = Screen.FromControl(F);
			Screen[] screens = Screen.AllScreens;
			string Odevice = Oscreen.DeviceName;
			Odevice = Odevice.Substring(0, Math.Min(12, Odevice.Length));
			for(no=0 ; no < screens.Length ; no++)
			{
				if(screens[no].DeviceName.StartsWith(Odevice)) break;
			}
			return no;
		}

		/// <summary>
		/// Returns the path of the next file after currentfile in name order, or an empty string
		/// when there is none or the photo date of the current or any new file cannot be read yet.
		/// </summary>
		private string get_new()
		{
			if(input_file == "" || currentfile == "") return string.Empty;
			string key = "?";
			FileInfo finfo = new FileInfo(input_file);
			FileInfo cfinfo = new FileInfo(currentfile);
			DateTime phototime = PositionIndex.get_File_date(currentfile, ref key, Dai1math.xml_path());
			// DateTime.MinValue from the date lookup means the date is not available, and the
			// whole call reports no new file.
			if(phototime == DateTime.MinValue) return "";

			DirectoryInfo folder = finfo.Directory;
			DataRow dr = null;
			// On the first call of a capture run the table is reset and seeded with the reference
			// file, which has no photo date.
			if(currentfile == input_file)
			{
				FILES.Clear();
				dr = FILES.NewRow();
				dr[0] = cfinfo.FullName;
				dr[1] = cfinfo.Name;
				dr[2] = cfinfo.CreationTime;
				FILES.Rows.Add(dr);
			}
			// Only files with the reference file's extension whose names sort at or after the
			// reference name are considered.
			foreach(FileInfo fi in folder.GetFiles("*" + finfo.Extension))
			{
				if(fi.Name.CompareTo(finfo.Name) >= 0)
				{
					// Single quotes in the path are doubled so the DataTable filter expression
					// stays valid; already listed files are skipped.
					DataRow[] finds = FILES.Select("path='" + fi.FullName.Replace("'", "''") + "'");
					if(finds.Length == 0)
					{
						DateTime fido = PositionIndex.get_File_date(fi.FullName, ref key, Dai1math.xml_path());
						if(fido == DateTime.MinValue) return "";
						dr = FILES.NewRow();
						dr[0] = fi.FullName;
						dr[1] = fi.Name;
						dr[2] = fi.CreationTime;
						dr[3] = fido;
						FILES.Rows.Add(dr);
					}
				}
			}
			// Walks the name-sorted view to the first name strictly greater than the current one.
			// Example: with a1, a2 and a3 listed and a2 current, a3's path is returned; with a3
			// current the loop runs off the end and the result is empty.
			int no=0;
			for(;no < fileview.Count;no++)
			{
				dr = fileview[no].Row;
				if(dr[1] != DBNull.Value)
					if(dr[1].ToString().CompareTo(cfinfo.Name) > 0) break;
			}
			if(no < fileview.Count)
				return dr[0].ToString();

			return string.Empty;
		}

		/// <summary>
		/// Treats a file as fully written once its length is unchanged on three reads in a row, 250
		/// ms apart, so at least about 750 ms pass; any change restarts the count.
		/// </summary>
		private bool check_file_stable(FileInfo FI)
		{
			int count = 0;
			try
			{
				long length = FI.Length;
				while(count < 3)
				{
					Thread.Sleep(250);
					// Messages are pumped between reads so the window stays responsive while
					// waiting.
					Application.DoEvents();
					FI.Refresh();
					// A file that disappears or raises an I/O error gives false.
					if(FI.Exists == false) return false;
					if(length == FI.Length)
					{
						count ++;
					}
					else
					{
						length = FI.Length;
						count = 0;
					}
				}
				return true;
			}
			catch{}
			return false;
		}

        /// <summary>
        /// Loads a bitmap after waiting for the file to stop growing, choosing the decoder from
        /// what_kind and retrying up to 50 times, 200 ms apart, while decoding throws; on final
        /// failure it shows a message that depends on the file kind and returns null.
        /// </summary>
        internal Bitmap getImage(string file)
        {
            Bitmap retBitmap = null;
            int ncount = 50;
            int filetype = 0;
            FileStream fs = null;
            FileInfo fileinfo = null;
            if (File.Exists(file) == false)
            {
                MessageBox.Show(file + "\r\n" + LC.get_message("指定されたファイルがありません。"), Btitle);
                return null;
            }
            try
            {
                fileinfo = new FileInfo(file);
            }
            catch (Exception e)
            {
                MessageBox.Show(file + "\r\n" + e.Message, Btitle);
                return null;
            }
            if (check_file_stable(fileinfo) == false) return null;
            toolStripTextBox1.Text = LC.get_message("画像ロード中");
            Application.DoEvents();
            string mes;
            while (true)
            {
                try
                {
                    filetype = what_kind(fileinfo);
                    switch (filetype)
                    {
                        case 2:
                            // Also overwrites dosuu and maxmin, which FIT_pixels later copies into
                            // the Trial for this file.
                            retBitmap = FITS_RAW.get_FITS(file, PCset.current, out dosuu, out maxmin);
                            break;
                        case 3:
                            retBitmap = FITS_RAW.get_RAW(file);
                            break;
                        default:
                            fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                            using (Bitmap b = new Bitmap(fs, false))
                            {
                                if (b.Width == 0) throw new ArgumentException();   // Mono's Bitmap of a non-image throws only here
                                retBitmap = new Bitmap(b);      // a copy: the stream is closed below
                            }
                            break;
                    }
                    // Leaves the retry loop after a successful decode.
                    break;
                }
                catch
                {
                    Thread.Sleep(200);
                    Application.DoEvents();
                    ncount--;
                    // Each failure uses one of the 50 attempts, so a file that never decodes is
                    // given up after about 10 seconds.
                    if (ncount > 0) continue;
                    retBitmap = null;
                    break;
                }
                finally
                {
                    // Runs after every attempt: closes the stream and clears the loading notice
                    // shown in the toolbar.
                    if (fs != null) fs.Close();
                    toolStripTextBox1.Clear();
                    Application.DoEvents();
                }
            }
            if (retBitmap == null)
            {
                switch (filetype)
                {
                    case 2:
                        mes = LC.get_message("このFITSファイルは読込み不能です。");
                        break;
                    case 3:
                        mes = LC.get_message("このRAW画像は読込み不能です。") + "\r\n" +
                              LC.get_message("該当するCODECがインストールされている事を確認してください。");
                        break;
                    default:
                        mes = LC.get_message("この画像ファイルの読込みに失敗しました。");
                        break;
                }
                MessageBox.Show(file + "\r\n" + mes, Btitle);
            }
            return retBitmap;
        }

		/// <summary>
		/// With capture off the tick only opens a file found by image_wait_worker; with capture on
		/// it measures the next new file in the folder.
		/// </summary>
		private void Scan_interval_Tick(object sender, System.EventArgs e)
		{
			if(capture_start == false)
			{
				if(new_file != "")
				{
					// The timer is stopped while the file is opened because that path shows
					// dialogs and pumps messages, which would let further ticks run inside it.
					Scan_interval.Stop();
					file_menu_input_Click("AUTO", e);
					Scan_interval.Start();
				}
				return;
			}
			if(input_file == "") return;

			Scan_interval.Stop();
			try
			{
				string newf = get_new();
				if(newf != "")
				{
					currentfile = newf;

					if(workbitmap != null) workbitmap.Dispose();
					workbitmap = getImage(currentfile);
					if(workbitmap != null)
					{
						// The capture scope size is reset from ss on every processed file.
						wss = ss;
						// Each new file is measured at the scope centre frozen at capture start.
						Trial t = get_Trial(workbitmap, wc, wss, wb, currentfile, PCset.current);
						FIT_pixels(currentfile, t);
						// A sample is added only when set_info settles a position; the interval
						// drops to 250 ms after a sample so files arriving in a burst are taken
						// faster, and goes back to 500 ms otherwise.
						if(set_info(t))
						{
							add_samples(t);
							release_wait();
							Scan_interval.Interval = 250;
						}
                        else
                        {
                            Scan_interval.Interval = 500;
                        }
					}
					else
					{
						string mes = LC.get_message("画像の取得に失敗しました。");
						MessageBox.Show(currentfile + "\r\n" + mes, Btitle);
					}
				}
				else
				{
					Scan_interval.Interval = 500;
				}
			}
			catch(Exception ex)
			{
				// Any exception is shown to the user, and the finally block restarts the timer so
				// polling continues.
				MessageBox.Show(ex.ToString());
			}
			finally
			{
				Scan_interval.Start();
			}
		}

		/// <summary>
		/// For FITS extensions only, copies the histogram arrays from the last FITS read into the
		/// Trial; this is correct only when getImage has just read the same file.
		/// </summary>
		private void FIT_pixels(string file, Trial t)
		{
			FileInfo fi = new FileInfo(file);
			string extn = fi.Extension.ToLower();
			if(extn == ".fits" || extn == ".fit" || extn == ".fts")
			{
				t.dosuu = new int[ dosuu.Length ];
				dosuu.CopyTo(t.dosuu, 0);
				maxmin.CopyTo(t.maxmin, 0);
			}
		}

		/// <summary>
		/// Builds a Trial for a square of side width centred on position; when centering is enabled
		/// it finds the centre inside that square and builds a second Trial around it. Example:
		/// position (200,150) and width 40 give the rectangle (180,130,40,40); if the centre found
		/// is (205,148) the second rectangle is (185,128,40,40).
		/// </summary>
		internal Trial get_Trial(Bitmap bitmap, Point position, int width, Size size, string file, PCsettings setting)
		{
			Point p = position;
			p.Offset(-width/2, -width/2);
			Trial t = new Trial(bitmap, new Rectangle(p, new Size(width, width)), size, file, setting, false);
			if(setting.usecentering == true)
			{
				p = t.get_center(setting.usebrightest, setting.sensitization);
				p.Offset(-width/2, -width/2);
				t.Dispose();
				t = new Trial(bitmap, new Rectangle(p, new Size(width, width)), size, file, setting, false);
			}
			return t;
		}

		/// <summary>
		/// Chooses the position value for a Trial in this order: the controller's previous position
		/// when its release sequence is waiting and the file is new, a number stored in the image
		/// comment, the controller's current position when a device is connected and is_org holds,
		/// and finally a value typed into the posent dialog.
		/// </summary>
		private bool set_info(Trial t)
		{
			lock(this)
			{
				string comm = "";
				settings st = (ctrl == null) ? new settings () : ctrl.setval;
				if(ctrl != null && ctrl.relseq !=null && ctrl.relseq.isWait && thelastfile.CompareTo(currentfile) < 0)
				{
					t.Tposition = st.Dprevious_position;
				}
				else
				{
					comm = t.comment;
					if(comm != "")
					{
						// A comment that is not a number makes double.Parse throw, which the timer
						// handler reports.
						t.Tposition = double.Parse(comm);
					}
					else
					{
						if(ctrl != null &&
							ctrl.getdevice &&
							st.is_org)
						{
							t.Tposition = st.Dcurrent_position;
						}
						else
						{
							posent pe = new posent(this, lastposition);
							MoveToScreen(pe, get_screen(this), new Point(Left + (Width - pe.Width)/2, Top + 100), pe.ClientSize);
							pe.Owner = this;
							pe.ShowDialog();
							pe.Dispose();
							pe = null;
							// double.MaxValue from the dialog stops capture; the capture button is
							// enabled first because capturestart returns at once while it is
							// disabled.
							if(PS_pos == double.MaxValue)
							{
								toolStripButton2.Enabled = true;	// キャプチャ開始中でも停止させる
								capturestart(this, new EventArgs());
								return false;
							}
							else
							{
								t.Tposition = PS_pos;
							}
						}
					}
				}
				// Remembered so the next posent dialog can start from it.
				lastposition = t.Tposition;
				// Positions at or below -90 mean no position; those, and positions that came from
				// the image comment, are not written to the index. The format ##0.000 writes
				// 12.3456 as 12.346.
				if(comm == "" && t.Tposition > -90)
				{
					PositionIndex.write(currentfile, t.Tposition.ToString("##0.000"), Dai1math.xml_path());
				}
			}
			return true;
		}

		/// <summary>
		/// Lets the controller's release sequence continue once a file newer than thelastfile has
		/// been processed while it was waiting.
		/// </summary>
		private void release_wait()
		{
			if(ctrl != null && ctrl.relseq != null && thelastfile.CompareTo(currentfile) < 0 && ctrl.relseq.isWait)
			{
				ctrl.relseq.Releasewait();
			}
		}

		/// <summary>
		/// Adds a Trial once per path: gives it the next grid slot, lays out its thumbnail, redraws
		/// the graph, shows the captured image and feeds the finder and analysis windows; a Trial
		/// whose path is already present is returned without changes.
		/// </summary>
		private Trial add_samples(Trial t)
		{
			if(!samples.Contains(t.Tpath))
			{
				samples_inuse.WaitOne();
				samples.Add(t.Tpath, t);
				samples_inuse.ReleaseMutex();
				t.order = samples.Count - 1;
				if(ctrl == null || (ctrl != null && !ctrl.getdevice))
				{
					// Without a connected device a position below -90 is replaced by the sample
					// count, so the third sample gets position 3.
					if(t.Tposition < -90)
						t.Tposition = samples.Count;
				}

				layout_inuse.WaitOne();
				layout_picture(t.Tpath);
				layout_inuse.ReleaseMutex();

				if(Graph != null)
					Graph.draw_graph(false, -1, false);

				if(workbitmap != null)
                {
                    // The old background is disposed and a collection forced so large image
                    // buffers are freed before the next copy is made.
                    if (originalpicture.BackgroundImage != null)
                    {
                        originalpicture.BackgroundImage.Dispose();
                        GC.Collect();
                    }

					// A copy is shown so workbitmap can be disposed on the next tick without
					// affecting the picture.
					originalpicture.BackgroundImage = new Bitmap(workbitmap);
					if(PCset.current.autofocus && finder != null)
					{
						finder.sampling(workbitmap, t.Tposition);
						Scope();
					}
				}
                if (Analysis != null)
                {
                    Analysis.sampling(t);
                }
			}
			return t;
		}

		/// <summary>
		/// Places one thumbnail in the grid by its order: columns = available width / (thumbnail
		/// width + 10), at least 1; slot n goes to column n % columns and row n / columns, plus a
		/// 5-pixel margin and the scroll offset. Example: width 640 and thumbnails 150 wide give 4
		/// columns, so slot 5 goes to column 1, row 1, at x = 165.
		/// </summary>
		private void layout_picture(string key)
		{
			Point ScrollPos = new Point(0,0);
			if(capturepanel.AutoScroll)
				ScrollPos = capturepanel.AutoScrollPosition;

			capturepanel.SuspendLayout();

			Trial t = (Trial)samples[key];
			int no = t.order;
			Size cs, aws;
			cs = capturepanel.ClientSize;
			// When the panel scrolls, the scrollbar width is added back so the scrollbar does not
			// cost a column.
			aws = new Size(cs.Width  + (capturepanel.AutoScroll ? SystemInformation.VerticalScrollBarWidth : 0),
							capturepanel.ClientSize.Height);
			int sub = 10;
			int across = aws.Width   / (t.Tpbox.Width + sub);
			if(across == 0) across = 1;
			// AutoScrollPosition is negative once scrolled, so adding it converts grid coordinates
			// to the panel's current view.
			int x = (no % across) * (t.Tpbox.Width + sub) + 5 + ScrollPos.X;
			int y = (no / across) * (t.Tpbox.Height + sub) + 5 + ScrollPos.Y;
			t.Tpbox.Location = new Point(x, y);
			// Handlers are attached as the thumbnail is placed; add_samples lays out a path only
			// once, so each thumbnail gets one pair.
			t.Tpbox.DoubleClick += new System.EventHandler(this.PBox_DoubleClick);
			t.Tpbox.MouseClick += new MouseEventHandler(PBox_MouseClick);

			int xlocation = 44;
			Label labelfile = new Label();
			FileInfo wi = new FileInfo(t.Tpath);
			labelfile.Text = wi.Name;
			labelfile.Size = new Size(t.Tpbox.Width - xlocation + 3, 25);
			labelfile.TextAlign = ContentAlignment.MiddleRight;
			labelfile.BackColor = Color.Transparent;
			labelfile.ForeColor = Color.FromArgb(200, 0, 0);
			labelfile.Name = "tryalfile" + t.Tposition.ToString();
			Label labelpulse = new Label();
			if(t.Tposition > -90)
			{
				labelpulse.Text = t.Tposition.ToString("##0.000");
			}
			else
			{
				labelpulse.Text = "*******";
			}
			labelpulse.Size = new Size(xlocation, 15);
			labelpulse.TextAlign = ContentAlignment.MiddleRight;
			labelpulse.BackColor = Color.Transparent;
			labelpulse.ForeColor = Color.Silver;
			labelpulse.Name = "tryalpulse" + t.Tposition.ToString();
			Label labelfocus = null;
			// The size label is shown only when the Trial reports a positive value at the
			// configured slice level.
			if(t.Tfsize[PCset.current.slicelevel] > 0)
			{
				labelfocus = new Label();
				labelfocus.Text = t.Tfsize[PCset.current.slicelevel].ToString("###0");
				labelfocus.Size = new Size(30, 15);
				labelfocus.TextAlign = ContentAlignment.MiddleRight;
				labelfocus.BackColor = Color.Transparent;
				labelfocus.ForeColor = Color.Silver;
				labelfocus.Name = "focus" + t.Tposition.ToString();
			}

			t.Tpbox.Controls.Add(labelfile);
			labelfile.Location = new Point(xlocation - 3, 0);
			t.Tpbox.Controls.Add(labelpulse);
			labelpulse.Location = new Point(0, 0);
			if(labelfocus != null)
			{
				t.Tpbox.Controls.Add(labelfocus);
				labelfocus.Location = new Point(t.Tpbox.Width - 30, t.Tpbox.Height - 15);
			}

			capturepanel.Controls.Add(t.Tpbox);

			capturepanel.ResumeLayout(false);
			// Scrolling is switched on only once the new thumbnail runs past the bottom of the
			// panel, and the view then follows it.
			if(y + t.Tpbox.Height > capturepanel.ClientSize.Height)
			{
				capturepanel.AutoScroll = true;
				capturepanel.ScrollControlIntoView(t.Tpbox);
			}
		}

		/// <summary>
		/// Repositions every thumbnail after a resize, using the first entry's thumbnail size for
		/// all cells and starting from an unscrolled panel.
		/// </summary>
		private void layout_pictures()
		{
			if(samples.Count == 0) return;
			IDictionaryEnumerator IDE = samples.GetEnumerator();
			IDE.MoveNext();
			Trial t = (Trial)IDE.Value;
			int maxheight = 0;
			Size cs = capturepanel.ClientSize;
			int across = cs.Width   / (t.Tpbox.Width  + 10);
			if(across == 0) across = 1;
			layout_inuse.WaitOne();
			// Polling pauses while thumbnails move, because the loop pumps messages and a tick
			// could otherwise add a sample mid-layout.
			Scan_interval.Stop();
			capturepanel.SuspendLayout();
			capturepanel.AutoScrollPosition = new Point(0,0);
			capturepanel.AutoScroll = false;
			for(int no = 0;no < samples.Count ;no++)
			{
				samples_inuse.WaitOne();
				// Finds the Trial with the current slot by a linear search of the table, so the
				// whole pass costs the square of the sample count.
				foreach(string key in samples.Keys)
				{
					t = (Trial)samples[key];
					if(t.order == no) break;
				}
				samples_inuse.ReleaseMutex();
				int x = (no % across) * (t.Tpbox.Width + 10) + 5;
				int y = (no / across) * (t.Tpbox.Height + 10) + 5;
				t.Tpbox.Location = new Point(x, y);
				if(maxheight < y) maxheight = y;
				Application.DoEvents();
			}
			capturepanel.ResumeLayout(false);
			if(maxheight + t.Tpbox.Height > capturepanel.ClientSize.Height)
			{
				capturepanel.AutoScroll = true;
				// Scrolls to the last thumbnail placed when the grid is taller than the panel.
				capturepanel.ScrollControlIntoView(t.Tpbox);
			}
			layout_inuse.ReleaseMutex();
			Scan_interval.Start();
		}

		/// <summary>
		/// Removes and disposes every Trial and empties the table; it takes layout_inuse before
		/// samples_inuse, the same order as layout_pictures.
		/// </summary>
		private void delete_pictures()
		{
			layout_inuse.WaitOne();
			capturepanel.SuspendLayout();

			samples_inuse.WaitOne();
			Trial t;
			foreach(string key in samples.Keys)
			{
				t = (Trial)samples[key];
				capturepanel.Controls.Remove(t.Tpbox);
				t.Dispose();
				t = null;
			}

			samples.Clear();
			samples_inuse.ReleaseMutex();
			layout_inuse.ReleaseMutex();

			capturepanel.AutoScroll = false;
			capturepanel.ResumeLayout(false);
			addgraph = false;
		}

		/// <summary>
		/// Keeps the window's shape matching the image: it compares the client aspect, using the
		/// height below the toolbar, with the image aspect and changes the width or height to
		/// match, ignoring differences of 2 pixels or less.
		/// </summary>
		private void Focuser_Resize(object sender, System.EventArgs e)
		{
			if(sizeChanging) return;
			if(WindowState == FormWindowState.Minimized) return;
			Size cs = ClientSize;
			if(!cs.Equals(OSIZE))
			{
				sizeChanging = true;
				SuspendLayout();
				Size client = cs;
				int tb = toolStrip1.Height;
				if(mainbitmap != null && originalpicture.Visible)
				{
					double win, pin;
					int w, h;
					Size wk = ClientSize;
					if(!wk.Equals(new Size(0,0)) && mainbitmap != null)
					{
						Size size = ClientSize;
						win = (double)size.Width/(ClientSize.Height - tb);
						pin = (double)mainbitmap.Width/mainbitmap.Height;
						if(pin != win)
						{
							if(pin < win)
							{
								// Image narrower than the window: the width shrinks. Example:
								// client 1000x624 with a 24-pixel toolbar and a 1200x900 image
								// gives 1.333*600 = 800, so the client becomes 800 wide.
								w = (int)(pin*(cs.Height - tb));
								if(Math.Abs(w - cs.Width) > 2) 
									cs = new Size(w, cs.Height);
							}
							else
							{
								// Image wider than the window: the height changes. Example: client
								// 800x624 with a 24-pixel toolbar and a 3000x2000 image gives
								// 800/1.5+24 = 557, so the client becomes 800x557.
								h = (int)(cs.Width/pin)+tb;
								if(Math.Abs(h - cs.Height) > 2)
									cs = new Size(cs.Width, h); 
							}
						}

						if(WindowState == FormWindowState.Normal)
						{
							// The handler is detached while ClientSize is set so that change does
							// not raise another pass of this method.
							Resize -= new EventHandler(this.Focuser_Resize);
							ClientSize = cs;
							Resize += new EventHandler(this.Focuser_Resize);
							Invalidate();
						}
						// When the window is wider than the image needs, or is maximized, the
						// picture is undocked and sized exactly below the toolbar; otherwise it is
						// docked to the bottom.
						if(client.Width > cs.Width || WindowState == FormWindowState.Maximized)
						{
							originalpicture.Dock = DockStyle.None;
							originalpicture.Size = new Size(cs.Width, cs.Height - tb);
							originalpicture.Top = tb;
						}
						else
						{
							if(originalpicture.Dock == DockStyle.None)
							{
								originalpicture.Dock = DockStyle.Bottom;
                                Stack_controls();
                            }
							originalpicture.Size = new Size(cs.Width, cs.Height - tb);
						}
                        if (originalpicture.BackgroundImage != null)
                        {
                            originalpicture.BackgroundImage.Dispose();
                            GC.Collect();
                        }
						// A fresh copy of the reference image is set after resizing and the
						// overlay redrawn at the new scale.
						originalpicture.BackgroundImage = new Bitmap(mainbitmap);
						Scope();
					}
				}
				// In the Normal state the panel follows the adjusted size; otherwise it uses the
				// actual client size.
				if(WindowState == FormWindowState.Normal) client = cs;
				capturepanel.Size = new Size(client.Width, client.Height - tb);
				if(capture_start) layout_pictures();

				OSIZE = cs;
				ResumeLayout();
				sizeChanging = false;
			}
			// The version window is repositioned even when only the window state changed.
			if(Verform != null)
			{
				if(Verform.Visible) Verform.moveTOposition();
			}
		}

		/// <summary>
		/// Classifies a file by extension: 1 for common images, 2 for FITS, 3 for RAW and 4 for
		/// anything else. Without authorization every file is 1. The numbers also serve as the open
		/// dialog's filter index, matching the filter order Image, FITS, RAW, All.
		/// </summary>
		private int what_kind(FileInfo fi)
		{
			if(Authorized == false) return 1;			
			switch(fi.Extension.ToLower())
			{
				case ".bmp" :
				case ".jpg":
				case ".jpeg":
				case ".tif":
				case ".tiff":
				case ".png":
					return 1;
				case ".fits":
				case ".fts":
				case ".fit":
					return 2;
				case ".cr2" :
				case ".crw" :
				case ".nef" :
				case ".dng" :
					return 3;
				default:
					return 4;
			}
		}

		private delegate void showfocus(bool visible);

		/// <summary>
		/// Takes a snapshot of the target folder and polls it every 500 ms for up to expiration
		/// seconds; when the file count grows, the first path not in the snapshot with a supported
		/// extension goes into new_file for the timer to open. FITS and RAW files are taken only
		/// when authorized, and new_file stays empty on timeout.
		/// </summary>
		internal void image_wait_worker()
		{
			new_file = "";
			if(PCset.current.target_folder == "")
			{
				return;
			}
			string[] Files = Directory.GetFiles(PCset.current.target_folder);
			int tout = System.Environment.TickCount + PCset.current.expiration*1000;
			while(tout > System.Environment.TickCount)
			{
				Thread.Sleep(500);
				string[] wfiles= Directory.GetFiles(PCset.current.target_folder);
				// Paths are compared only when the count has grown, and the snapshot is never
				// refreshed, so a new file is noticed only while there are more files than at the
				// start.
				if(Files.Length < wfiles.Length)
				{
					foreach(string C in wfiles)
					{
						bool hit = false;
						foreach(string W in Files)
						{
							if(W == C)
							{
								hit = true;
								break;
							}
						}
						if(!hit)
						{
                            FileInfo fi = new FileInfo(C);
                            switch (fi.Extension.ToLower())
                            {
                                case ".bmp":
                                case ".jpg":
                                case ".jpeg":
                                case ".tif":
                                case ".tiff":
                                case ".png":
    								new_file = C;
		    						return;
                                case ".fits":
                                case ".fts":
                                case ".fit":
                                case ".cr2":
                                case ".crw":
                                case ".nef":
                                case ".dng":
                                    if (Authorized == true) 
                                    {
								        new_file = C;
								        return;
                                    }
                                    break;
							    default:
									break;
						    }
                        }
					}
				}
			}
		}

		/// <summary>
		/// Opens a reference image, either the path found by image_wait_worker when the sender is
		/// the text AUTO, or one chosen in the file dialog; it then clears every capture result,
		/// loads the image and keeps the scope at the same relative position.
		/// </summary>
		private void file_menu_input_Click(object sender, System.EventArgs e)
		{
            // The disabled toolbar button acts as a re-entry guard while a file is being opened;
            // each exit path enables it again.
            if (toolStripButton1.Enabled == false) return;
            toolStripButton1.Enabled = false;
            string filter;
			if(sender.ToString() == "AUTO" && new_file != "")
			{
				input_file = new_file;
				new_file = "";
			}
			else
			{
				filter = string.Empty;
				if(Authorized)
					filter = "Image files(*.BMP;*.JPG)|*.bmp;*.jpg;*.jpeg;*.tif;*.tiff;*.png|FITS files(*.FITS)|*.fits;*.fit;*.fts|RAW files(*.CR2;*.NEF)|*.cr2;*.crw;*.nef;*.dng|All files (*.*)|*.*";
				else
					filter = "Image files(*.BMP;*.JPG)|*.bmp;*.jpg;*.jpeg;*.tif;*.tiff;*.png|All files (*.*)|*.*";
				filedia.Filter = filter;
				if(input_file != "")
				{
					// Preselects the filter that matches the previous file's kind, or the kind
					// saved in the settings on first use.
					filedia.FilterIndex = what_kind(new FileInfo(input_file));
				}
				else
				{
					filedia.FilterIndex = PCset.current.filetype;
				}
				if(Directory.Exists(PCset.current.target_folder)) filedia.InitialDirectory = PCset.current.target_folder; 
				filedia.Multiselect = false;
				filedia.Title = LC.get_message("基準になる画像を選択して下さい。");
				if(filedia.ShowDialog() != DialogResult.OK)
                {
                    toolStripButton1.Enabled = true;
                    return;
                }
				input_file = filedia.FileName;
			}

			graphs_clear();
			FILES.Clear();
			delete_pictures();
			capturepanel.AutoScroll = false;
			capturepanel.Visible = false;
			originalpicture.Visible = true;
			string ktime = "";
			capture_start = false;
			capturepanel.AutoScroll = false;
			clear_graph(sender, e);
			originalpicture.Visible = true;
			if(dist != null)
			{
				dist.Close();
				dist = null;
			}
            // The scope centre is kept as a fraction of the image size, starting at the centre; pc
            // (500,300) in a 1000x600 image becomes (2000,1500) in a 4000x3000 image.
            double pcX=0.5, pcY=0.5;
            if (originalpicture.BackgroundImage != null)
            {
                pcX = (double)pc.X / (double)originalpicture.BackgroundImage.Width;
                pcY = (double)pc.Y / (double)originalpicture.BackgroundImage.Height;
            }
            currentfile = input_file;
			pickupfile = "";
            FileInfo fi = new FileInfo(currentfile);
			Autostart = PositionIndex.get_File_date(fi.FullName, ref ktime, Dai1math.xml_path());
			Application.DoEvents();
			if(mainbitmap != null) mainbitmap.Dispose();
            mainbitmap = getImage(currentfile);

			// When the image cannot be read, the earlier results have already been cleared and no
			// image is shown.
			if(mainbitmap == null) { toolStripButton1.Enabled = true; return; }

			// The opened file's folder and kind become the defaults for the next dialog and for
			// folder watching.
			PCset.current.target_folder = fi.DirectoryName;
			PCset.current.filetype = what_kind(fi);
			if(PCset.current.autofocus)
			{
				if(finder == null) finder = new Finder(this);
				// With autofocus the scope size is capped at a tenth of the image height, rounded
				// down to a multiple of 10; an image 480 pixels high gives 40.
				if(mainbitmap.Height / 10 < ss) ss = adjust_scope(mainbitmap.Height / 10);
				finder.init(mainbitmap);
			}
            if (originalpicture.BackgroundImage != null)
            {
                originalpicture.BackgroundImage.Dispose();
                GC.Collect();
            }
			originalpicture.BackgroundImage = new Bitmap(mainbitmap);
			write_title();
            pc = new Point((int)(originalpicture.BackgroundImage.Width * pcX), (int)(originalpicture.BackgroundImage.Height * pcY));
            // Forces Focuser_Resize to refit the window to the new image's shape.
            reset_this_size();
			block_buttons(true);

			if(Analysis != null)
			{
				Analysis.sample_init(mainbitmap, PCset.current.Hdev, PCset.current.Vdev);
			}
			if(Graph != null)
			{
				Graph.clear_graph();
			}

            toolStripButton1.Enabled = true;
		}

		/// <summary>
		/// Dragging with the left button moves the scope: control coordinates are scaled to image
		/// pixels and clamped so the square fits. Example: a picture 800 wide showing a 4000-wide
		/// image maps x = 100 to 500.
		/// </summary>
		private void originalpicture_MouseMove(object sender, MouseEventArgs e)
		{
			if(mainbitmap == null || Scopebusy)
				return;

			if(e.Button == MouseButtons.Left)
			{
				int linex = (e.X  * originalpicture.BackgroundImage.Width)/originalpicture.Width;
				int liney = (e.Y  * originalpicture.BackgroundImage.Height)/originalpicture.Height;
				int maxxmin = ss/2;
				int wc = maxxmin;
				if(linex - maxxmin < 0)
					linex = maxxmin;
				else
				if(originalpicture.BackgroundImage.Width <= linex + maxxmin)
					linex = originalpicture.BackgroundImage.Width - 1 - maxxmin;
				if(liney - wc < 0)
					liney = wc;
				else
				if(originalpicture.BackgroundImage.Height <= liney + wc)
					liney = originalpicture.BackgroundImage.Height - 1 - wc;
				pc = new Point(linex, liney);
				if(finder != null)
				{
					if(finder.SampleScope != null)
					{
						if(0 < finder.SampleScope.Length)
						{
							// Selects the first finder scope whose centre lies within ss/2 of the
							// pointer, comparing squared distances to avoid a square root.
							int th = maxxmin*maxxmin;
							for(int i = 0; i < finder.SampleScope.Length; i++)
							{
								int mx = linex - finder.SampleScope[i].center.X;
								int my = liney - finder.SampleScope[i].center.Y;
								if(mx*mx + my*my < th)
								{
									finder.Selected = i;
									break;
								}
							}
						}
					}
				}
				Scope();
			}
		}

		private void originalpicture_MouseDown(object sender, MouseEventArgs e)
		{
			originalpicture_MouseMove(sender, e);
		}

		/// <summary>
		/// Each wheel step changes the scope size by Delta/10, then rounds down to a multiple of 10
		/// and limits it to 10..500. Example: ss 100 with one notch of +120 gives 88, rounded to
		/// 80; with -120 it gives 112, rounded to 110.
		/// </summary>
		private void originalpicture_MouseWheel(object sender, MouseEventArgs e)
		{
			if(mainbitmap == null) return;
			if(capture_start) return;

			int nss = ss;
			nss -= (e.Delta/10);
			nss = (nss/10) * 10;
			if(nss < 10)
				nss = 10;
			else
			if(nss > 500)
				nss = 500;
			int lh = nss/2;
			int lw = lh;
			// A size whose square would cross the image edge at the current centre is rejected and
			// ss stays as it was.
			if(pc.X - lh < 0 || mainbitmap.Width  <= pc.X + lh ||
				pc.Y - lw < 0 || mainbitmap.Height <= pc.Y + lw )
				nss = ss;
			if(ss != nss)
			{
				ss = nss;
				write_title();
				Scope();
			}
		}

		private void graphs_clear()
		{
			foreach(DictionaryEntry DE in graphs)
			{
				((graph)DE.Value).Dispose();
			}
			graphs.Clear();
		}

		/// <summary>
		/// Creates the graph window for finder scope i, giving it the id i+1000 and cascading it 10
		/// pixels per index from the main window.
		/// </summary>
		private graph graph_get(int i)
		{
			graph w = new graph(this, i+1000);
			MoveToScreen(w, get_screen(this), new Point(Left + 10 * i, Top + 25 + 10 * i), w.ClientSize);
			w.Owner = this;
			return w;
		}

		private void originalpicture_DoubleClick(object sender, System.EventArgs e)
		{
			// With autofocus a double-click opens the graph for the selected finder scope, closing
			// and replacing one already open; without it, and with centering enabled, it moves the
			// scope centre to the centre found inside the current square.
			if(PCset.current.autofocus && finder != null)
			{
				if(finder.Selected >= 0)
				{
					graph graphW = null;
					if(!graphs.ContainsKey(finder.Selected))
					{
						graphW = graph_get(finder.Selected);
						graphs.Add(finder.Selected, graphW);
					}
					else
					{
						graphW = (graph)graphs[finder.Selected];
						graphW.Close();
						graphW = graph_get(finder.Selected);
						graphs[finder.Selected] = graphW;
					}
					graphW.Show();
					graphW.Focus();
					graphW.draw_graph(false, -1, true);
				}
			}
			else
			{
				if(!PCset.current.usecentering || mainbitmap == null)
					return;
				if(Loupe != null && Loupe.loupeBox != null)
				{
					wb = Loupe.loupeBox.Size;
				}
				else
				{
					wb = loupeDEFsize;
				}

				Point p = pc;
				p.Offset(-ss/2, -ss/2);
				Trial t = new Trial(mainbitmap, new Rectangle(p, new Size(ss, ss)), wb, "", PCset.current, false);
				pc = t.get_center(PCset.current.usebrightest, PCset.current.sensitization);
				t.Dispose();
				t = null;
				int maxxy = ss/2;
				int wc = maxxy;
				// The centre found is clamped the same way as mouse positions so the square stays
				// inside the image.
				if(pc.X - maxxy < 0)
					pc.X = maxxy;
				else
				if(mainbitmap.Width <= pc.X + maxxy)
					pc.X = mainbitmap.Width - 1 - maxxy;
				if(pc.Y - wc < 0)
					pc.Y = wc;
				else
				if(mainbitmap.Height <= pc.Y + wc)
					pc.Y = mainbitmap.Height - 1 - wc;
				Scope();
			}
		}

		/// <summary>
		/// F1 to F7 repeat the toolbar commands; Ctrl swaps between the thumbnail panel and the
		/// picture, and only when the picture is shown do Page Up/Down change the scope size by 10
		/// and the arrow keys move the scope by 1 pixel, or 10 with Ctrl held.
		/// </summary>
		private void originalpicture_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F1:
					file_menu_input_Click(sender, new System.EventArgs());
					break;
				case Keys.F2:
					open_loupe(sender, new System.EventArgs());
					break;
				case Keys.F3:
					capturestart(sender, new System.EventArgs());
					break;
				case Keys.F4:
					setting_menu_form_Click(sender, new System.EventArgs());
					break;
				case Keys.F5:
					setting_menu_control_Click(sender, new System.EventArgs());
					break;
				case Keys.F6:
					setting_menu_control2_Click(sender, new System.EventArgs());
					break;
				case Keys.F7:
					setting_menu_control5_Click(sender, new System.EventArgs());
					break;
				default:
					if(mainbitmap == null) return;
					if(e.KeyCode == Keys.ControlKey) 
					{
						if(capturepanel.Visible)
						{
							capturepanel.Visible = false;
							originalpicture.Visible = true;
							Scope();
						}
						else
						{
							// The thumbnail view is offered only when the panel has thumbnails.
							if(capturepanel.Controls.Count == 0) return;
							capturepanel.Visible = true;
							originalpicture.Visible = false;
						}
						return;
					}
					if(!originalpicture.Visible) return;

					switch(e.KeyCode)
					{
						case Keys.PageUp:
						case Keys.PageDown:
							int nss = ss;
							if(e.KeyCode == Keys.PageUp)
								nss += 10;
							else
								nss -= 10;
							if(nss < 10)
								nss = 10;
							else
							if(nss > 500)
								nss = 500;
							int lw = nss/2;
							int lh = lw;
							// The same edge test as the mouse wheel: a size that would push the
							// square past the image edge is refused.
							if(pc.X - lw < 0 || mainbitmap.Width  <= pc.X + lw ||
								pc.Y - lh < 0 || mainbitmap.Height <= pc.Y + lh )
								nss = ss;
							if(ss != nss)
							{
								ss = nss;
								write_title();
								Scope();
							}
							break;
						case Keys.Left:
						case Keys.Up:
						case Keys.Right:
						case Keys.Down:
							int linex = pc.X;
							int liney = pc.Y;
							int ml = e.Control ? 10 : 1;
							if(e.KeyCode == Keys.Up)
								liney -= ml;
							else
							if(e.KeyCode == Keys.Down)
								liney += ml;
							else
							if(e.KeyCode == Keys.Left)
								linex -= ml;
							else
								linex += ml;
							int maxxmin = ss/2;
							int wc = maxxmin;
							if(linex - maxxmin < 0)
								linex = maxxmin;
							else
							if(originalpicture.BackgroundImage.Width <= linex + maxxmin)
								linex = originalpicture.BackgroundImage.Width - 1 - maxxmin;
							if(liney - wc < 0)
								liney = wc;
							else
							if(originalpicture.BackgroundImage.Height <= liney + wc)
								liney = originalpicture.BackgroundImage.Height - 1 - wc;
							pc = new Point(linex, liney);
							Scope();
							break;
						case Keys.Home:
							break;
						case Keys.End:
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Clearing OSIZE makes the size comparison in Focuser_Resize fail, so raising the event
		/// redoes the whole layout.
		/// </summary>
		private void reset_this_size()
		{
			OSIZE = new Size(0 ,0);
			OnResize(new System.EventArgs());
		}

		/// <summary>
		/// Averages the focus value at each finder scope's optimal level over the scopes whose fit
		/// error, as a percentage, is within errorlimit and whose level is set; the mean error is
		/// returned through error. Example: two scopes with focus 2.0 and 3.0 and fit errors 0.01
		/// and 0.03 give 2.5 and 2.0. Both results stay double.MinValue when no scope qualifies or
		/// finder data is missing.
		/// </summary>
		internal double get_mean_focus(out double error)
		{
			double ret = double.MinValue;
			error = double.MinValue;
			if(finder != null)
			{
				if(finder.SampleScope != null)
				{
					if(finder.FitError != null)
					{
						if(finder.OptimalLevel != null)
						{
							double wFocus = 0;
							double wError = 0;
							int onoff = 0;
							for(int i=0; i < finder.SampleScope.Length;i++)
							{
								if(finder.FitError[i] * 100 <= PCset.current.errorlimit && 
									finder.OptimalLevel[i] >= 0)
								{
									wFocus += finder.SampleScope[i].focus[finder.OptimalLevel[i]];
									wError += finder.FitError[i] * 100;
									onoff++;
								}
							}
							if(onoff > 0)
							{
								ret = wFocus/onoff;
								error = wError/onoff;
							}
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Draws the scope overlay as a transparent bitmap the size of the picture control and sets
		/// it as the picture's foreground image, then refreshes the loupe when it is shown.
		/// </summary>
		internal void Scope()
		{
			if(originalpicture.BackgroundImage == null)
				return;
			if(mainbitmap == null)
				return;

			Scopebusy = true;

			Graphics g = null;
			Bitmap bt = null;
			Pen pen = null;
			try
			{
				if(originalpicture.Image != null)
				{
					originalpicture.Image.Dispose();
					originalpicture.Image = null;
				}
                Color ScopeColor = get_backgroundcolor();
				Rectangle rect;
				Point midpos;
				Color RF = get_defcolor();
				Color RF2 = get_defcolor2();
				bt = new Bitmap(originalpicture.Width, originalpicture.Height, PixelFormat.Format32bppArgb);
				g = Graphics.FromImage(bt);
				g.Clear(ScopeColor);
				pen = new Pen(RF2, 1);
				int wsn = -1;
				// Scale from image pixels to control pixels; the scope size is converted with the
				// capture size while capturing.
				double pright = ((double)originalpicture.Width/(double)mainbitmap.Width);
				int size = (int)((capture_start ? wss : ss) * pright);
				if(PCset.current.autofocus && finder != null)
				{
					midpos = new Point((int)(originalpicture.Width  * PCset.current.finder_center.X),
										(int)(originalpicture.Height * PCset.current.finder_center.Y));
					// Finder circle radii are fractions of the control's diagonal; an 800x600
					// control has a diagonal of 1000, so a diameter setting of 0.5 gives a radius
					// of 250.
					double id = Math.Sqrt(originalpicture.Height * originalpicture.Height + originalpicture.Width * originalpicture.Width);
					int inner = (int)(id * PCset.current.finder_dia_in/2);
					int outer = (int)(id * PCset.current.finder_dia_out/2);
					rect = new Rectangle(midpos.X - outer, midpos.Y - outer, outer*2, outer*2);
					g.DrawArc(pen, rect, 0, 360);
					if(inner > 0)
					{
						rect = new Rectangle(midpos.X - inner, midpos.Y - inner, inner*2, inner*2);
						g.DrawArc(pen, rect, 0, 360);
					}

					if(finder.SampleScope != null)
					{
						if(0 < finder.SampleScope.Length)
						{
							using(Font LND10 = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold))
							using(Font LND7 = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold))
							{
								// Samples per finder scope; focus and error values are drawn only
								// once a scope has more than two samples.
								int images_per_scope = finder.Samples.Count/finder.SampleScope.Length;
								foreach(sampleScope scope in finder.SampleScope)
								{
									if(scope.center.X > 0 && scope.center.Y > 0)
									{
										double fiterror = finder.FitError[scope.no]*100;
										// Scopes whose fit error exceeds the limit are drawn in
										// gray, and the selected scope is drawn brighter.
										if(fiterror > PCset.current.errorlimit)
											pen.Color = Color.Gray;
										if(scope.no == finder.Selected)
											pen.Color = grow_some(pen.Color, 100);
										Brush brush = new SolidBrush(pen.Color);

										midpos = new Point((int)(scope.center.X*pright) - size/2 + 1, (int)(scope.center.Y*pright) - size/2 + 1);
										rect = new Rectangle(midpos, new Size(size, size));
										g.DrawRectangle(pen, rect);
										midpos.Offset(0, -14);
										g.DrawString((scope.no+1).ToString(), LND10, brush, midpos);
										{
											if(images_per_scope > 2 && finder.OptimalLevel[scope.no] >= 0)
											{
												int lvl = finder.OptimalLevel[scope.no];
												double 	focus = scope.focus[lvl]; 
												midpos.Offset(size/4, size + 16);
												g.DrawString(focus.ToString("#0.000"), LND10, brush, midpos);
												midpos.Offset(10, 13);
												g.DrawString(fiterror.ToString("#0.000"), LND7, brush, midpos);
											}
										}
										// The pen colour is reset so the next scope starts from
										// the normal colour.
										pen.Color = RF2;
										brush.Dispose();
									}
								}

								if(images_per_scope > 2)
								{
									double errw;
									double meanwk = get_mean_focus(out errw);
									midpos = new Point((int)(originalpicture.Width  * PCset.current.finder_center.X),
										(int)(originalpicture.Height * PCset.current.finder_center.Y));
									Color ww = meanwk == double.MinValue ? Color.Gray : Color.LightCoral;
									string mout = meanwk == double.MinValue ? "*****" : meanwk.ToString("#0.000");
									string eout = meanwk == double.MinValue ? "*****" : errw.ToString("#0.000");
									using(Brush brush = new SolidBrush(ww))
									{
										midpos.Offset(-30, -20);
										g.DrawString("AVERAGE", LND10, brush, midpos);
										midpos.Offset(15, 20);
										g.DrawString(mout, LND10, brush, midpos);
										midpos.Offset(10, 13);
										g.DrawString(eout, LND7, brush, midpos);
									}
								}
							}
						}
					}
					wsn = finder.Selected;
				}
				else
				{
					midpos = new Point((int)(pc.X*pright) - size/2 + 1, (int)(pc.Y*pright) - size/2 + 1);
					rect = new Rectangle(midpos, new Size(size, size));
					g.DrawRectangle(pen, rect);
				}

				// The clear colour becomes transparent so only the drawn marks cover the
				// background image.
				bt.MakeTransparent(ScopeColor);
				if(originalpicture.Image != null)
				{
					originalpicture.Image.Dispose();
				}
				originalpicture.Image = bt;
				Application.DoEvents();
				if(Loupe != null && Loupe.Visible)
				{
					Loupe_Image(RF, wsn);
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				// The overlay bitmap is disposed on failure unless it was already handed to the
				// picture.
				if(bt != null && originalpicture.Image != bt) bt.Dispose();
            }
			finally
			{
				if(g != null) g.Dispose();
				if(pen != null) pen.Dispose();
				Scopebusy = false;
			}
		}

		/// <summary>
		/// Adds some to each colour channel, capping at 255, with full opacity; (200,80,0) plus 100
		/// gives (255,180,100).
		/// </summary>
		private Color grow_some(Color c, byte some)
		{
			int r = c.R + some;
			int g = c.G + some;
			int b = c.B + some;

			if(r > 255) r = 255;
			if(g > 255) g = 255;
			if(b > 255) b = 255;

			return Color.FromArgb((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// Fills the loupe with an enlargement of the ss square around the scope centre, or around
		/// finder scope no when one is selected, drawing short cross-hair ticks at the edge
		/// midpoints and updating the profile graphs.
		/// </summary>
		private void Loupe_Image(Color RF, int no)
		{
			wb = Loupe.loupeBox.Size;

			Point p;
			if(no < 0 || finder == null || finder.SampleScope == null || finder.SampleScope.Length <= 0)
			{
				p = pc;
			}
			else
			{
				p = finder.SampleScope[no].center;
			}
			p.Offset(-ss/2, -ss/2);
			Trial t = new Trial(
				(Bitmap)originalpicture.BackgroundImage, 
				new Rectangle(p, new Size(ss, ss)), 
				wb,
				currentfile,
				PCset.current, true);
			Bitmap workbit = new Bitmap(wb.Width, wb.Height);
			Graphics g = Graphics.FromImage(workbit);
			// Half-pixel offset with nearest-neighbour sampling keeps enlarged pixels as sharp
			// blocks aligned to the box instead of shifted by half a pixel.
			g.PixelOffsetMode = PixelOffsetMode.Half;
			g.InterpolationMode = InterpolationMode.NearestNeighbor;
			g.DrawImage(
				t.Tbitmap,
				new Rectangle(0, 0, workbit.Width, workbit.Height), 
				new Rectangle(0, 0, t.Tbitmap.Width, t.Tbitmap.Height),
				GraphicsUnit.Pixel);

			// Each tick runs a quarter of the box from its edge, so a 200x200 box gets 50-pixel
			// ticks and the central 100 pixels stay clear.
			int wsection = workbit.Width/4;
			int hsection = workbit.Height/4;
			Pen pen = new Pen(RF, 1);
			g.DrawLine(pen, 0, workbit.Height/2, wsection, workbit.Height/2);
			g.DrawLine(pen, workbit.Width - wsection, workbit.Height/2, workbit.Width, workbit.Height/2);
			g.DrawLine(pen, workbit.Width/2, 0, workbit.Width/2, hsection);
			g.DrawLine(pen, workbit.Width/2, workbit.Height - hsection, workbit.Width/2, workbit.Height);
			pen.Dispose();
			g.Dispose();
            if (Loupe.loupeBox.Image != null) Loupe.loupeBox.Image.Dispose();
			Loupe.loupeBox.Image = workbit;
			if(Loupe.Hgraph.Visible)
				Loupe.Hgraph.HorizontalPixel(t.HP);
			if(Loupe.Vgraph.Visible)
				Loupe.Vgraph.VerticalPixel(t.VP);
			// On the first display with graphs the loupe is hidden and shown again and the
			// vertical profile redrawn so its layout settles.
			if(Loupe.Vgraph.Visible && Loupe.firsttime)
			{
				Loupe.firsttime = false;
				Application.DoEvents();
				Loupe.Hide();
				Application.DoEvents();
				Loupe.Show();
				Loupe.Vgraph.VerticalPixel(t.VP);
			}
			t.Dispose();
		}

		private void file_menu_exit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The menu is rebuilt on every popup from the current state; the toggle items are labelled
		/// for the state they switch to.
		/// </summary>
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			contextMenu1.MenuItems.Clear();
			if(mainbitmap != null && originalpicture.Visible)
			{
				if(PCset.current.autofocus && !capture_start)
					contextMenu1.MenuItems.Add(LC.get_message("ファインダー設定"), new EventHandler(this.open_finder));
				if(Loupe == null || (Loupe != null && !Loupe.Visible))
					contextMenu1.MenuItems.Add(LC.get_message("ルーペを開く"), new EventHandler(this.open_loupe));
				if(Loupe != null && Loupe.Visible)
				{
					contextMenu1.MenuItems.Add(LC.get_message("ルーペを閉じる"), new EventHandler(this.open_loupe));
					if(!PCset.current.showgraph)
						contextMenu1.MenuItems.Add(LC.get_message("ルーペにグラフ付ける"), new EventHandler(this.graph_onoff));
					else
						contextMenu1.MenuItems.Add(LC.get_message("ルーペにグラフ付けない"), new EventHandler(this.graph_onoff));
					if(!PCset.current.usecentering)
						contextMenu1.MenuItems.Add(LC.get_message("センタリングを使用"), new EventHandler(this.use_centering));
					else
					{
						contextMenu1.MenuItems.Add(LC.get_message("センタリングを使用しない"), new EventHandler(this.use_centering));
						if(PCset.current.darkpoint)
							contextMenu1.MenuItems.Add(LC.get_message("輝点を使用"), new EventHandler(this.dark_point));
						else
							contextMenu1.MenuItems.Add(LC.get_message("暗点を使用"), new EventHandler(this.dark_point));
						if(PCset.current.usebrightest)
							contextMenu1.MenuItems.Add(LC.get_message("単純輝度重心"), new EventHandler(this.brightest_point));
						else
							contextMenu1.MenuItems.Add(LC.get_message("最輝点周りの輝度重心"), new EventHandler(this.brightest_point));
					}
				}
				if(mainbitmap != null && capture_start == false)
					contextMenu1.MenuItems.Add(LC.get_message("キャプチャ開始"), new EventHandler(this.capturestart));
			}
			if(capture_start)
			{
				contextMenu1.MenuItems.Add(LC.get_message("キャプチャ終了"), new EventHandler(this.capturestart));
				if(addgraph)
					contextMenu1.MenuItems.Add(LC.get_message("付加グラフの消去"), new EventHandler(this.clear_graph));
				else
					contextMenu1.MenuItems.Add(LC.get_message("グラフの付加"), new EventHandler(this.add_graph));
				if(originalpicture.Visible)
					contextMenu1.MenuItems.Add(LC.get_message("元画像を閉じる"), new EventHandler(this.close_original));
			}
		}

		private void open_finder(object sender, System.EventArgs e)
		{
			circles C = new circles(this);
			C.ShowDialog();
			// After the finder settings close, the finder is reinitialised on the current image
			// with the scope size capped as when a file is opened.
			if(PCset.current.autofocus && mainbitmap != null)
			{
				if(mainbitmap.Height / 10 < ss) ss = adjust_scope(mainbitmap.Height / 10);
				if(finder == null) finder = new Finder(this);
				finder.init(mainbitmap);
			}
			Scope();
		}

		/// <summary>
		/// Rounds down to a multiple of 10 with a minimum of 10; 57 gives 50 and 7 gives 10.
		/// </summary>
		private int adjust_scope(int size)
		{
            int sz = size / 10;
            if (sz == 0) sz = 1;
            return sz * 10;
		}

		private void open_loupe(object sender, System.EventArgs e)
		{
            if (toolStripButton6.Enabled == false) return;
			if(Loupe.Visible == false)
			{
				Loupe.Show();
				Scope();
				toolStripButton6.Text = LC.get_message("ルーペを閉じる");
			}
			else
			{
				Loupe.Hide();
				toolStripButton6.Text = LC.get_message("ルーペを開く");
			}
		}

		private void graph_onoff(object sender, System.EventArgs e)
		{
			PCset.current.showgraph = !PCset.current.showgraph;
			if(Loupe != null)
			{
				if(!PCset.current.showgraph)
				{
					Loupe.close_graph();
				}
				else
				{
					Loupe.open_graph();
					Scope();
				}
			}
		}

		private void use_centering(object sender, System.EventArgs e)
		{
			PCset.current.usecentering = !PCset.current.usecentering;
		}

		private void dark_point(object sender, System.EventArgs e)
		{
			PCset.current.darkpoint = !PCset.current.darkpoint;
		}

		private void brightest_point(object sender, System.EventArgs e)
		{
			PCset.current.usebrightest = !PCset.current.usebrightest;
		}

		/// <summary>
		/// Starts or stops capture. Calls from another thread are forwarded to the UI thread, and
		/// the disabled capture button keeps the method from running twice at once.
		/// </summary>
		internal void capturestart(object sender, System.EventArgs e)
		{
			if(InvokeRequired)
			{
				Invoke(new EventHandler(capturestart), new object[] {sender, e});
				return;
			}
            if (toolStripButton2.Enabled == false) return;
            toolStripButton2.Enabled = false;

            string ktime = "";
			if(capture_start == false)
			{
				if(mainbitmap == null || input_file == "") return;

				string[] Files = Directory.GetFiles(PCset.current.target_folder);
				FileInfo fi = new FileInfo(input_file);
				string CurrentExt = fi.Extension.ToLower();
				// Sets thelastfile to the last file, in full-path order, with the reference
				// extension that sorts after the reference file, or to the reference file itself
				// when there is none.
				thelastfile = input_file;
				ArrayList AL = new ArrayList();
				for(int i=0;i<Files.Length;i++)
				{
					fi = new FileInfo(Files[i]);
					if(fi.Extension.ToLower() == CurrentExt &&
						Files[i].CompareTo(input_file) > 0)
					{
						AL.Add(Files[i]);
					}
				}
				if(AL.Count > 0)
				{
					AL.Sort();
					foreach(object Ao in AL)
					{
						thelastfile = Ao.ToString();
                    }
				}
				AL.Clear();

				capture_start = true;
				LoupeON = Loupe.Visible;
				wb = Loupe.loupeBox.Size;
				if(PCset.current.autofocus)
				{
					if(finder != null)
					{
                        // With autofocus the capture scope is centred on the selected finder scope
                        // before the centre is frozen.
                        if(finder.SampleScope.Length > 0) pc = finder.SampleScope[finder.Selected].center;
					}
                    graphs_clear();
					if(finder == null) finder = new Finder(this);
					finder.init(mainbitmap);
				}
				else
				{
					if(Graph == null || (Graph != null && !Graph.Visible))
						setting_menu_control2_Click(sender, e);
				}
				if(dist != null)
				{
					dist.Close();
					dist = null;
				}
				currentfile = input_file;
				capturepanel.AutoScroll = false;

				FILES.Clear();
				delete_pictures();
				// The scope centre and size are frozen for the whole run and restored when capture
				// stops.
				wc = pc;
				wss = ss;
				Trial t = get_Trial(mainbitmap, wc, wss, wb, currentfile, PCset.current);
				FIT_pixels(currentfile, t);
				PositionIndex.read(currentfile, out ktime, Dai1math.xml_path());
				// A position stored in the index for the reference file is used; otherwise -90
				// marks it as unknown.
				t.Tposition = ktime == "" ? -90 : double.Parse(ktime);
				FILES.Clear();
				delete_pictures();
				// Called for its side effect of seeding FILES with the reference file; its result
				// is not needed here.
				get_new();
				
				if(Analysis != null)
				{
					Analysis.sample_init(mainbitmap, PCset.current.Hdev, PCset.current.Vdev);
				}
                // Polling is paused while set_info may show the position dialog, so no new file is
                // processed meanwhile.
                Scan_interval.Stop();
                // When set_info returns false it has already stopped capture through a nested call
                // to this method.
                if (set_info(t))
				{
                    if (workbitmap != null)
                    {
                        workbitmap.Dispose();
                        workbitmap = null;
                    }
					// Without autofocus the thumbnails replace the picture; with autofocus the
					// picture stays visible for the finder overlay.
					if(!PCset.current.autofocus)
					{
						originalpicture.Visible = false;
						capturepanel.Visible = true;
					}
					toolStripButton2.Text       = LC.get_message("キャプチャ停止");
					toolStripTextBox2.Text      = LC.get_message("キャプチャ中");
					block_buttons(false);
                }
                Scan_interval.Start();
			}
			else
			{
                toolStripButton2.Enabled = false;
                new_file = "";
				capture_start = false;
				currentfile = input_file;
				// Stopping reloads the reference image and restores the scope centre and size
				// saved at start.
				if(mainbitmap != null) mainbitmap.Dispose();
				mainbitmap = getImage(currentfile);
				try
                {
                    if (originalpicture.BackgroundImage != null)
                    {
                        originalpicture.BackgroundImage.Dispose();
                        originalpicture.BackgroundImage = null;
                        GC.Collect();
                    }
					originalpicture.BackgroundImage = new Bitmap(mainbitmap);
				}
				catch
				{
				}
				if(!PCset.current.autofocus)
				{
					capturepanel.Visible = false;
					originalpicture.Visible = true;
				}
				pc = wc;
				ss = wss;
				reset_this_size();
				toolStripButton2.Text       = LC.get_message("キャプチャ開始");
				toolStripTextBox2.Text      = "";
				block_buttons(true);
				Scope();
			}
            toolStripButton2.Enabled = true;
			write_title();
		}

		/// <summary>
		/// true enables the file, settings and analysis commands and false disables them; the
		/// capture button is enabled whenever an image is loaded and the loupe button only when
		/// block is true and an image is loaded. Without authorization the controller and analysis
		/// commands stay disabled.
		/// </summary>
		internal void block_buttons(bool block)
		{
            toolStripButton1.Enabled = block;
            file_menu_input.Enabled = block;
            folder_clear.Enabled = block;
            if (mainbitmap != null)
            {
                toolStripButton6.Enabled = block;
                toolStripButton2.Enabled = true;
            }
            else
            {
                toolStripButton6.Enabled = false;
                toolStripButton2.Enabled = false;
            }
            toolStripButton3.Enabled    = block;
            setting_menu_form.Enabled   = block;
            toolStripButton7.Enabled    = block;
            setting_menu_control5.Enabled = block;
            if (!Authorized)
            {
                toolStripButton4.Enabled    = false;
                setting_menu_control.Enabled= false;
                toolStripButton7.Enabled = false;
                setting_menu_control5.Enabled = false;
            }
		}

		private void capturepanel_VisibleChanged(object sender, System.EventArgs e)
		{
			// The loupe is hidden while thumbnails are shown and restored to the visibility it had
			// when capture started.
			if(capturepanel.Visible)
			{
				Loupe.Visible = false;
			}
			else
			{
				Loupe.Visible = LoupeON;
			}
		}

		/// <summary>
		/// Shows the full image of a double-clicked thumbnail, keeping a copy of the reference
		/// image in refbitmap, and restores the capture scope centre and size so the overlay
		/// matches where that file was measured.
		/// </summary>
		private void open_original(object sender, System.EventArgs e)
		{
			if(pickupfile != "")
			{
				if(refbitmap != null) refbitmap.Dispose();
				refbitmap = new Bitmap(mainbitmap);
				if(mainbitmap != null) mainbitmap.Dispose();
				mainbitmap = getImage(pickupfile);
				if(mainbitmap != null)
				{
                    if (originalpicture.BackgroundImage != null) originalpicture.BackgroundImage.Dispose();
					originalpicture.BackgroundImage = new Bitmap(mainbitmap);
				}
				capturepanel.Visible = false;
				originalpicture.Visible = true;
				pc = wc;
				ss = wss;
				reset_this_size();
				toolStripButton6.Enabled = true;
			}
		}

		/// <summary>
		/// Returns from a thumbnail's full image to the thumbnail panel, putting the reference
		/// image back from refbitmap and closing the loupe if it is open.
		/// </summary>
		private void close_original(object sender, System.EventArgs e)
		{
			if(refbitmap != null)
			{
				if(mainbitmap != null) mainbitmap.Dispose();
				mainbitmap = new Bitmap(refbitmap);
				refbitmap.Dispose();
				refbitmap = null;
			}
			originalpicture.Visible = false;
			capturepanel.Visible = true;
			reset_this_size();
			toolStripButton6.Enabled = false;
            toolStripButton2.Enabled = true;
			if(Loupe.Visible)
				open_loupe(sender, e);
		}

		private void show_dist(object sender, System.EventArgs e)
		{
			if(dist != null)
			{
				dist.Close();
				dist = null;
				return;
			}

			dist = new distribution(this);
			dist.Owner = this;
			dist.Show();
		}

		/// <summary>
		/// Builds the window title from Btitle, image size, scope size and the reference folder,
		/// such as TITLE  Image size = 4000×3000  Scope Size = 40   Folder=C:\img; without an image
		/// the title is left as it is and an empty string is returned.
		/// </summary>
		private string write_title()
		{
			string split = "";
			FileInfo fi;
			if(input_file != "")
			{
				fi = new FileInfo(input_file);
				split = " Folder=" + fi.DirectoryName;
			}
			string Ttitle = "";
			if(mainbitmap != null)
			{
                Ttitle = Btitle + "  Image size = " + mainbitmap.Width.ToString() + "×" + mainbitmap.Height.ToString() + "  Scope Size = " + ss.ToString() + "  " + split;
				Text = Ttitle;
			}

			return Ttitle;
		}

		private void PBox_DoubleClick(object sender, System.EventArgs e)
		{
			PictureBox PBox = (PictureBox)sender;
            string name = PBox.Name;
            // The control name minus its first five characters is used as the file path of the
            // thumbnail, the same string that keys samples.
            pickupfile = name.Substring(5, name.Length - 5);
			open_original(sender, e);
		}

		private void PBox_MouseClick(object sender, MouseEventArgs e)
		{
            string name = ((PictureBox)sender).Name;
            name = name.Substring(5, name.Length - 5);
			Trial t = (Trial)samples[name];
            // The distribution window opens only for Trials with histogram data, which FIT_pixels
            // fills for FITS files; it is created once and offset 100 pixels from the main window.
            if (t.dosuu.Length == 0) return;

			if(dist == null)
			{
				dist = new distribution(this);
				MoveToScreen(dist, get_screen(this), new Point(Left + 100, Top + 100), dist.ClientSize);
				dist.Owner = this;
			}

			dist.draw_graph(t);
			dist.Show();
		}

		/// <summary>
		/// Overlays each thumbnail with two transparent labels: a horizontal brightness profile
		/// over its bottom quarter and a vertical one over its right quarter, named with Hgraph and
		/// Vgraph prefixes so clear_graph can find them.
		/// </summary>
		private void add_graph(object sender, System.EventArgs e)
		{
			samples_inuse.WaitOne();
			foreach(string key in samples.Keys)
			{
				Trial t = (Trial)samples[key];
				PictureBox PB = t.Tpbox;
				Label Hlab = new Label();
				Hlab.Size = new Size(PB.ClientSize.Width, PB.ClientSize.Height/4);
				Hlab.BackColor = Color.Transparent;
				Hlab.Name = "Hgraph" + t.Tposition;
				Hlab.Top = PB.ClientSize.Height - PB.ClientSize.Height/4;
				Hlab.Left = 0;
				Hlab.Image = HorizontalPixel(t, Hlab);
				Label Vlab = new Label();
				Vlab.Size = new Size(PB.ClientSize.Width/4, PB.ClientSize.Height);
				Vlab.BackColor = Color.Transparent;
				Vlab.Name = "Vgraph" + t.Tposition;
				Vlab.Top = 0;
				Vlab.Left = PB.ClientSize.Width - PB.ClientSize.Width/4;
				Vlab.Image = VerticalPixel(t, Vlab);
				PB.Controls.Add(Vlab);
				PB.Controls.Add(Hlab);
				Hlab.BringToFront();
				Application.DoEvents();
			}
			samples_inuse.ReleaseMutex();
			addgraph = true;
		}

		/// <summary>
		/// Each thumbnail's child controls are scanned twice, and every control whose name starts
		/// with Hgraph or Vgraph is hidden, removed and disposed.
		/// </summary>
		private void clear_graph(object sender, System.EventArgs e)
		{
			samples_inuse.WaitOne();
			foreach(string key in samples.Keys)
			{
				Trial t = (Trial)samples[key];
				PictureBox PB = t.Tpbox;
				for(int l=0; l < 2 ; l++)
				foreach(Control cont in PB.Controls)
				{
					if(cont == null) continue;
					if(cont.Name.Substring(0, 6) == "Hgraph" ||
						cont.Name.Substring(0, 6) == "Vgraph")
					{
						cont.Visible = false;
						PB.Controls.Remove(cont);
						cont.Dispose();
					}
				}
				Application.DoEvents();
			}
			samples_inuse.ReleaseMutex();
			addgraph = false;
		}

		/// <summary>
		/// Draws the horizontal profile: the bottom quarter of the thumbnail image stretched as
		/// background, then the summed RGB values of the middle half of HP scaled by height/768,
		/// then a dashed line at the slice threshold and the size value at that level.
		/// </summary>
		private Bitmap HorizontalPixel(Trial t, Control lab)
		{
			Graphics H = null;
			Pen pen = null;
			PictureBox PB = t.Tpbox;
			Bitmap org = (Bitmap)(PB.Image);
			Bitmap work = new Bitmap(lab.Width, lab.Height, PixelFormat.Format32bppArgb);
			H = Graphics.FromImage(work);
			// Rows of the source that match the label's quarter of the control: a 160-pixel-high
			// control showing a 480-row image gives 40*480/160 = 120 rows.
			int HH = (PB.ClientSize.Height/4) * org.Height;
			int hh = HH / PB.ClientSize.Height;
			H.DrawImage(
				org,
				new Rectangle(0, 0, work.Width, work.Height), 
				new Rectangle(0, org.Height - hh, org.Width, hh),
				GraphicsUnit.Pixel);
			// HP holds three channels per sample, so Length/3 is the sample count; with 100
			// samples the curve covers samples 25 to 75.
			int siz = t.HP.Length/3;
			int um = siz/4;
			int hm = siz - um;
			double Width = lab.Width/(double)siz;
			double Hei = lab.Height/768.0;
			pen = new Pen(PCset.current.darkpoint ? Color.DarkGray : Color.Silver);
			int x = t.HP[um,0] + t.HP[um,1] + t.HP[um,2];
			Point lastHP = new Point((int)(Width * um), lab.Height - 1 - (int)(x*Hei));
			Point dot;
			for(int i = um; i <= hm; i++)
			{
				x = t.HP[i,0] + t.HP[i,1] + t.HP[i,2];
				dot = new Point((int)(Width*i), lab.Height - 1 - (int)(x*Hei));
				H.DrawLine(pen, lastHP, dot);
				lastHP = dot;
			}
			// The slice level comes from evalslicelevel when autolevel is on, otherwise from
			// slicelevel.
			int targetlevel = PCset.current.autolevel ? PCset.current.evalslicelevel : PCset.current.slicelevel;
			int base_level = t.slice[targetlevel];
			lastHP = new Point((int)(Width * um), lab.Height - 1 - (int)(base_level*Hei));
			dot = new Point((int)(Width*hm), lab.Height - 1 - (int)(base_level*Hei));
			pen = new Pen(get_defcolor());
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[]{2.5f, 2.5f};
			H.DrawLine(pen, lastHP, dot);
			string strlevel = t.Tfsize[targetlevel].ToString("###0");
			Brush BR = new SolidBrush(Color.Silver);
			Font FT = new Font("Arial" , 9);
            // Moves shorter numbers right by about 6 pixels per missing digit out of four, so
            // values stay right-aligned; 12 moves 12 pixels.
            int X = 4 - strlevel.Length;
            H.DrawString(strlevel, FT, BR,	new Point(lab.Width - 30 + X * 6, lab.Height - 17));
			H.Dispose();
			return work;
		}

		/// <summary>
		/// Vertical counterpart of HorizontalPixel: uses the right quarter of the thumbnail as
		/// background and plots the middle half of VP with values measured leftwards from the right
		/// edge.
		/// </summary>
		private Bitmap VerticalPixel(Trial t, Control lab)
		{
			Graphics V = null;
			Pen pen = null;
			PictureBox PB = t.Tpbox;
			Bitmap org = (Bitmap)(PB.Image);
			Bitmap work = new Bitmap(lab.Width, lab.Height, PixelFormat.Format32bppArgb);
			// Columns of the source that match the label's quarter width, computed the same way as
			// the rows in HorizontalPixel.
			int HH = (PB.ClientSize.Width/4) * org.Width;
			int hh = HH / PB.ClientSize.Width;
			V = Graphics.FromImage(work);
			V.DrawImage(
				org,
				new Rectangle(0, 0, work.Width, work.Height), 
				new Rectangle(org.Width - hh, 0 , hh, org.Height),
				GraphicsUnit.Pixel);
			int siz = t.VP.Length/3;
			int um = siz/4;
			int hm = siz - um;
			double Hei = lab.Height/(double)siz;
			double Width = lab.Width/768.0;
			pen = new Pen(PCset.current.darkpoint ? Color.DarkGray : Color.Silver);
			int x = t.VP[um, 0] + t.VP[um, 1] + t.VP[um, 2];
			Point lastHP = new Point(lab.Width - 1 - (int)(x*Width), (int)(Hei * um));
			Point dot;
			for(int i = um; i <= hm; i++)
			{
				x = t.VP[i, 0] + t.VP[i, 1] + t.VP[i, 2];
				dot = new Point(lab.Width - 1 - (int)(x*Width), (int)(Hei*i));
				V.DrawLine(pen, lastHP, dot);
				lastHP = dot;
			}
			int targetlevel = PCset.current.autolevel ? PCset.current.evalslicelevel : PCset.current.slicelevel;
			int base_level = t.slice[targetlevel];
			lastHP = new Point(lab.Width - 1 - (int)(base_level*Width), (int)(Hei * um));
			dot = new Point(lab.Width - 1 - (int)(base_level* Width), (int)(Hei*hm));
			pen = new Pen(get_defcolor());
			pen.DashStyle = DashStyle.Custom;
			pen.DashPattern = new float[]{2.5f, 2.5f};
			V.DrawLine(pen, lastHP, dot);
			V.Dispose();
			return work;
		}

		internal Color get_defcolor()
		{
			// The three stored channel values are cast to byte, keeping only the low 8 bits of
			// each.
			return Color.FromArgb((byte)PCset.current.scopecolor[0], (byte)PCset.current.scopecolor[1], (byte)PCset.current.scopecolor[2]);
		}

		internal Color get_defcolor2()
		{
			return Color.FromArgb((byte)PCset.current.autocolor[0], (byte)PCset.current.autocolor[1], (byte)PCset.current.autocolor[2]);
		}

		private Color get_backgroundcolor()
		{
			return Color.FromArgb((byte)PCset.current.backgroundcolor[0], (byte)PCset.current.backgroundcolor[1], (byte)PCset.current.backgroundcolor[2]);
		}

		private void setting_menu_control_Click(object sender, System.EventArgs e)
		{
            if (toolStripButton4.Enabled == false) return;
			// The menu text is read before the call, so the comparison uses the current label; the
			// call also sets both labels to the open wording, which the branches then replace or
			// keep.
			if(setting_menu_control.Text == setting_menu_control_text(true))
			{
				if(ctrl == null)
				{
					ctrl = new Controller(this);
					MoveToScreen(ctrl, get_screen(this), PCset.current.Controller_position, ctrl.ClientSize);
					ctrl.Owner = this;
				}
				// The controller is disabled while the settings form is open.
				if(Setting != null && Setting.Visible) ctrl.Enabled = false;
				ctrl.Show();
				setting_menu_control_text(false);
			}
			else
			{
				// The controller is hidden, not disposed, so it keeps its state for the next open.
				if(ctrl != null) ctrl.Hide();
				setting_menu_control_text(true);
			}
		}
		internal string setting_menu_control_text(bool open)
		{
			string text = LC.get_message(open ? "電動フォーカスI/Fを開く" : "電動フォーカスI/Fを閉じる");
			setting_menu_control.Text = text;
			toolStripButton4.Text = text;
			return text;
		}

		private void setting_menu_control2_Click(object sender, System.EventArgs e)
		{
            if (toolStripButton5.Enabled == false) return;
			// Each open creates a new graph window at the saved position and size; closing
			// disposes it and clears Graph.
			if(setting_menu_control2.Text == setting_menu_control2_text(true))
			{
				Graph = new graph(this, -1);
				MoveToScreen(Graph, get_screen(this), PCset.current.graph_position, PCset.current.graph_size);
				Graph.Owner = this;
				Graph.Show();
				setting_menu_control2_text(false);
			}
			else
			{
				if(Graph != null)
				{
					Graph.Close();
					Graph = null;
				}
				setting_menu_control2_text(true);
			}
		}
		internal string setting_menu_control2_text(bool open)
		{
			string text = LC.get_message(open ? "フォーカス評価を開く" : "フォーカス評価を閉じる");
			setting_menu_control2.Text = text;
			toolStripButton5.Text = text;
			return text;
		}

		private void setting_menu_control4_Click(object sender, System.EventArgs e)
		{
			if(setting_menu_control4.Text == setting_menu_control4_text(true))
			{
				Exif = new Exifviewer(this);
				Exif.Owner = this;
				Exif.Show();
				setting_menu_control4.Text = setting_menu_control4_text(false);
			}
			else
			{
				if(Exif != null)
				{
					Exif.Close();
					Exif = null;
				}
				setting_menu_control4.Text = setting_menu_control4_text(true);
			}
		}
		internal string setting_menu_control4_text(bool open)
		{
			return LC.get_message(open ? "エグジフ・ビュアーを開く" : "エグジフ・ビュアーを閉じる");
		}

        internal void setting_menu_control5_Click(object sender, System.EventArgs e)
		{
            if (toolStripButton7.Enabled == false) return;
			// Open or close is decided by whether the analysis window is visible, not by the menu
			// text; a closed window is replaced by a new one.
			if(Analysis == null || (Analysis != null && !Analysis.Visible))
			{
				Analysis = new analysis(this);
				MoveToScreen(Analysis, get_screen(this), new Point(Left + 75, Top + 100 + 50), Analysis.ClientSize);
				Analysis.Show();
				setting_menu_control5_text(false);
			}
			else
			{
				if(Analysis != null)
				{
					Analysis.Close();
					Analysis = null;
				}
				setting_menu_control5_text(true);
			}
		}
		internal string setting_menu_control5_text(bool open)
		{
			string text = LC.get_message(open ? "フォーカス解析を開く" : "フォーカス解析を閉じる");
			setting_menu_control5.Text = text;
			toolStripButton7.Text = text;
			return text;
		}

		private void version_menu_Click(object sender, System.EventArgs e)
		{
			// Only one version window is shown at a time; a hidden one is replaced.
			if(Verform != null)
			{
				if(Verform.Visible) return;
			}
			Verform = new Version(this, 0);
			Verform.Owner = this;
			Verform.Show();
		}

		private void Focuser_Move(object sender, System.EventArgs e)
		{
			if(Verform != null)
			{
				if(Verform.Visible) Verform.moveTOposition();
			}						
		}

		/// <summary>
		/// After confirmation deletes every file in the target folder except Thumbs.db; subfolders
		/// are not touched, and a file that cannot be deleted throws out of the loop.
		/// </summary>
		private void folder_clear_Click(object sender, System.EventArgs e)
		{
			if(PCset.current.target_folder == "") return;
			DirectoryInfo DI = new DirectoryInfo(PCset.current.target_folder);
			if(!DI.Exists) return;
			if(MessageBox.Show(
				DI.ToString() + " " + 
				LC.get_message("全てのファイルを削除して良いですか？"),
				Btitle, 
				MessageBoxButtons.YesNo) != DialogResult.Yes) return;
			FileInfo[] FIs = DI.GetFiles("*.*");
			for(int i=0; i < FIs.Length ; i++)
			{
				if(FIs[i].Name != "Thumbs.db")
					FIs[i].Delete();
			}
		}

		private void setting_menu_form_Click(object sender, System.EventArgs e)
		{
            if (toolStripButton3.Enabled == false) return;
			// Uses the same text comparison as the controller toggle; each open creates a new
			// settings form offset from the main window.
			if(setting_menu_form.Text == setting_menu_form_text(true))
			{
				Setting = new settingform(this);
				MoveToScreen(Setting, get_screen(this), new Point(Left + 100, Top + 100 + 75), Setting.ClientSize);
				Setting.Owner = this;
				Setting.Show();
				setting_menu_form_text(false);
			}
			else
			{
				if(Setting != null)
				{
					Setting.Close();
					Setting = null;
				}
				setting_menu_form_text(true);
			}
		}
		internal string setting_menu_form_text(bool open)
		{
			string text = LC.get_message(open ? "設定画面を開く" : "設定画面を閉じる");
			setting_menu_form.Text = text;
			toolStripButton3.Text = text;
			return text;
		}
	}
}
