/*
 * Runs the focuser controller window. It finds a USB HID controller on a background thread,
 * exchanges short byte commands with it, and mirrors the state it reports into the shared settings
 * object setval and an LCD-style panel. Incoming packets arrive through WndProc and the USB event
 * handlers, are moved onto the UI thread and decoded by stack_rs_data. A type-2 status packet
 * updates position, flags, presets and temperature; a type-3 packet fills the drive parameters;
 * any other packet is queued in resarray for other readers. Outgoing commands go through
 * send_data, which starts one sendthread per packet, so callers learn only whether the send was
 * launched, not what the device replied. Positions are kept as motor steps and converted to
 * millimetres with mmpp and the user offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using UsbLibrary;

namespace mivoTro
{
 /// <summary>
 /// When the user closes the form it is only hidden and later reused. The device is reset and
 /// optionally released only in Controller_FormClosed.
 /// </summary>
 public class Controller : Form
 {
  /// <summary>
  /// Its handle must be registered in OnHandleCreated and its messages routed through WndProc, or
  /// the library receives no device notifications.
  /// </summary>
  internal UsbLibrary.UsbHidPort USB;
  /// <summary>
  /// release_thread runs relseq.sequence for automatic sampling. rel_thrd runs Virtual_shutter when
  /// a release add-in is configured.
  /// </summary>
  internal System.Threading.Thread release_thread, rel_thrd;
  internal releasethread relseq;
  private System.Windows.Forms.CheckBox autofocus;
  /// <summary>
  /// Owner form that supplies the persisted settings (PCset), the language object, the OEM id,
  /// capture state and focus estimates.
  /// </summary>
  internal Focuser pForm;
  /// <summary>
  /// Becomes true only when a status packet's drive_mode matches the OEM id. It ends the search
  /// loop and gates the close-time reset, guardit and Setting_ini.
  /// </summary>
  internal bool getdevice = false;
  internal int LCD_mode = 0;
  /// <summary>
  /// Set by guardit. Shown as A or M on the LCD, and while true it blocks can_I_focusing.
  /// </summary>
  internal bool AUTO = false;
  /// <summary>
  /// Millimetres per motor step, recomputed as immpp / 1,000,000 from every status packet and in
  /// Set2_Click. It keeps this default until the first packet arrives.
  /// </summary>
  internal double mmpp = 0.001;
  /// <summary>
  /// These flags mark which jog button is held. Each MouseDown handler refuses to start while the
  /// opposite flag is set, and send_move clears both before asking for confirmation.
  /// </summary>
  private bool CWpush = false;
  private bool CCWpush = false;
  /// <summary>
  /// Test mode (checkBox1). It skips the image-wait thread, plays a sound instead of waiting for an
  /// image, lets sampling start without a reference picture or origin, and uses test_P as the focus
  /// target.
  /// </summary>
  internal bool test = false;
  private PCsettings curs;
  internal Language LC;
  internal System.Threading.Thread image_wait;
  private System.Windows.Forms.Timer delaytimer;
  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.Timer LCDtimer;
  private System.Windows.Forms.Timer CWtimer;
  private System.Windows.Forms.Timer CCWtimer;
  private System.Windows.Forms.TabControl tabControl1;
  private System.Windows.Forms.Label label12;
  private System.Windows.Forms.Label label13;
  private System.Windows.Forms.Label label15;
  private System.Windows.Forms.Label label16;
  private System.Windows.Forms.Label label17;
  private System.Windows.Forms.TabPage AutoSample;
  private System.Windows.Forms.TabPage Setting;
  private System.Windows.Forms.TabPage ManualOperation;
  private System.Windows.Forms.TabPage Preset;
  private System.Windows.Forms.Button Stop;
  private System.Windows.Forms.Button SampleStart;
  private System.Windows.Forms.Button unHold;
  private System.Windows.Forms.Label label4;
  private System.Windows.Forms.Label label5;
  private System.Windows.Forms.Label label6;
  private System.Windows.Forms.Label label7;
  private System.Windows.Forms.NumericUpDown shutter_period;
  private System.Windows.Forms.Button Release;
  private System.Windows.Forms.Button Backward;
  private System.Windows.Forms.Button Forward;
  /// <summary>
  /// Last state reported by the device, plus the values that send_settings writes back to it.
  /// </summary>
  internal settings setval = new settings(0);

  /// <summary>
  /// Queue for responses other than types 2 and 3. Every read or write must hold resarrayinuse,
  /// because entries are added on the UI thread and consumed elsewhere.
  /// </summary>
  internal ArrayList resarray = new ArrayList();
  internal System.Threading.Mutex resarrayinuse = new Mutex();
  private System.Windows.Forms.Button PresetHere;
  private System.Windows.Forms.Button GoThere;
  private System.Windows.Forms.CheckBox MirrorUP;
  private System.Windows.Forms.NumericUpDown Span;
  private System.Windows.Forms.NumericUpDown BackStep;
  private System.Windows.Forms.Button Set2;
  private System.Windows.Forms.Button Set1;
  private System.Windows.Forms.NumericUpDown scanwidth;
  private System.Windows.Forms.Label label8;
  private System.Windows.Forms.Label label9;
  private System.Windows.Forms.Label label10;
  private System.Windows.Forms.RadioButton P3;
  private System.Windows.Forms.NumericUpDown preset3;
  private System.Windows.Forms.RadioButton P2;
  private System.Windows.Forms.NumericUpDown preset2;
  private System.Windows.Forms.RadioButton P1;
  private System.Windows.Forms.NumericUpDown preset1;
  private System.Windows.Forms.RadioButton P0;
  private System.Windows.Forms.NumericUpDown preset0;
  private System.Windows.Forms.GroupBox presetgroup;
  private System.Windows.Forms.Label proceed;
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.Label label11;
  private System.Windows.Forms.Button move2focus;
  private System.Windows.Forms.Label label14;
  private System.Windows.Forms.NumericUpDown step_unit;
  private System.Windows.Forms.Label label18;
  private System.Windows.Forms.Label label19;
  private System.Windows.Forms.Label label20;
  private System.Windows.Forms.Label label22;
  private System.Windows.Forms.Label label23;
  private System.Windows.Forms.Label label24;
  private System.Windows.Forms.Label label25;
  private System.Windows.Forms.NumericUpDown temp_offset;
  private System.Windows.Forms.Label label26;
  private System.Windows.Forms.Label label27;
  private System.Windows.Forms.NumericUpDown backlash;
  private System.Windows.Forms.Label label2;
  private System.Windows.Forms.CheckBox checkBox1;
  private System.Windows.Forms.Panel LCDpanel;
  private System.Windows.Forms.Label label28;
  private System.Windows.Forms.Label lcdAS;
  private System.Windows.Forms.Label lcdNF;
  private System.Windows.Forms.Label label33;
  private System.Windows.Forms.Label lcdT;
  private System.Windows.Forms.Label label31;
  private System.Windows.Forms.Label lcdP;
  private System.Windows.Forms.Label label29;
  internal System.Windows.Forms.Label lcdTEXT;
  private System.Windows.Forms.Timer LCDwatchdog;
  private System.Windows.Forms.Button Set3;
  private System.Windows.Forms.Button Tempcomp;
  private CustomComboBox.myComboBox Stride;
  private CustomTextBox.myTextBox NOofSample;
  private CustomTextBox.myTextBox terminal_point;
  private CustomTextBox.myTextBox start_point;
  private System.Windows.Forms.Button origin;
  private System.Windows.Forms.Button Release2;
  private System.Windows.Forms.Label label30;
  private System.Windows.Forms.NumericUpDown updownstep;
  private System.Windows.Forms.Button DOWNbutton;
  private System.Windows.Forms.Button UPbutton;
  private System.Windows.Forms.GroupBox updownBox;
  private System.Windows.Forms.TextBox comment3;
  private System.Windows.Forms.TextBox comment2;
  private System.Windows.Forms.TextBox comment1;
  private System.Windows.Forms.TextBox comment4;
  /// <summary>
  /// Cleared at the start of guardit and set only at its end. It stays false when the Auto command
  /// could not be sent.
  /// </summary>
  internal bool guardit_result;
  private System.Windows.Forms.CheckBox automove;
  /// <summary>
  /// LCD position captured when sampling starts. In test mode it stands in for the measured focus
  /// position.
  /// </summary>
  internal double test_P;
  /// <summary>
  /// Hexadecimal id strings saved by get_controller for the search thread, which cannot take
  /// parameters.
  /// </summary>
  private string p_ID = "";
  private string v_ID = "";
    /// <summary>
    /// The first jog repeat fires after repeat_interval ms. Later repeats use repeat_interval2.
    /// </summary>
    internal const int repeat_interval = 500;
    internal const int repeat_interval2 = 250;

   /// <summary>
   /// Hardware revisions at or below this value do not report a moving bit, so busy state is
   /// emulated with make_busy and delaytimer.
   /// </summary>
   private const int old_rev_no = 257;
   /// <summary>
   /// Milliseconds used for every polling sleep and as the delaytimer interval.
   /// </summary>
   private const int Delay = 100;
   /// <summary>
   /// Serves two purposes: the number of delaytimer ticks in an emulated busy period (10 × 100 ms),
   /// and the tenths scale of the temperature offset byte.
   /// </summary>
   private const int Multe = 10;

   /// <summary>
   /// Selectable step widths in millimetres. setval.step_size is an index into this table, and
   /// incoming values are clamped to its last entry.
   /// </summary>
   private static double[] strides = new double[] { 0.001, 0.0025, 0.005, 0.01, 0.025, 0.05, 0.1, 0.25, 0.5, 1.0 };

  /// <summary>
  /// The first byte of every packet sent to the controller.
  /// </summary>
  internal enum USBcmd:byte
  {
    CW = 1, CCW = 2, Zero = 3, Release = 4, Function = 5, Free = 6,
    Auto = 7, Manual = 8, Move = 9, Stop = 10,
    Setting2 = 124,
    Setting = 125, Reset = 126, CW2 = 129, CCW2 = 130,
    Dummy = 255
  }

  /// <summary>
  /// Both the title and every child control text go through the language converter.
  /// </summary>
  private void translate_texts()
  {
    Text = pForm.LC.get_message(Text);

    pForm.LC.convert(Controls, null);
  }

  /// <summary>
  /// F.LC and F.PCset.current must already be set. The constructor also starts delaytimer, which
  /// drives the emulated busy countdown.
  /// </summary>
  public Controller(Focuser F)
  {
    //
    // Windows フォーム デザイナ サポートに必要です。
    //
    InitializeComponent();
    if (Type.GetType("Mono.Runtime") != null)  // Mono draws no line taller than the label
      lcdP.Padding = lcdT.Padding = new Padding(0, -5, 0, -5);
    pForm = F;
    LC = F.LC;
    // delaytimer ticks every Delay ms and counts down Delaycount for old revisions.
    delaytimer.Interval = Delay;
    delaytimer.Start();
    curs = F.PCset.current;
    // Change the text.
    translate_texts();
  }

    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    protected override void Dispose(bool disposing)
  {
    // The search thread is aborted before the USB port is disposed. The remaining threads are
    // aborted and their references cleared.
    if (disposing && components != null)
    {
      if (Search != null)
      {
        if (Search.IsAlive) Search.Abort();
        Search = null;
      }
      if (USB != null)
      {
        ///Forcibly remove USB device
        USB.Dispose();
      } 
      
      components.Dispose();

      resarrayinuse.Close();
      if (release_thread != null)
      {
        if (release_thread.IsAlive) release_thread.Abort();
        release_thread = null;
        relseq = null;
      }
      if (image_wait != null)
      {
        if (image_wait.IsAlive) image_wait.Abort();
        image_wait = null;
      }

      // The add-in's own dispose and the COM release are wrapped separately, so a failure in one
      // still lets the other run and RELCOM be cleared.
      if (RELCOM != null)
      {
        try { ((actualrelease)RELCOM).dispose(); }
        catch { }
        try { Marshal.ReleaseComObject(RELCOM); }
        catch { }
        RELCOM = null;
      }
    }
    base.Dispose(disposing);
  }

  #region Windows フォーム デザイナで生成されたコード 
  /// <summary>
  /// デザイナ サポートに必要なメソッドです。 
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Controller));
    this.LCDtimer = new System.Windows.Forms.Timer(this.components);
    this.CWtimer = new System.Windows.Forms.Timer(this.components);
    this.CCWtimer = new System.Windows.Forms.Timer(this.components);
    this.Stop = new System.Windows.Forms.Button();
    this.tabControl1 = new System.Windows.Forms.TabControl();
    this.Preset = new System.Windows.Forms.TabPage();
    this.updownBox = new System.Windows.Forms.GroupBox();
    this.DOWNbutton = new System.Windows.Forms.Button();
    this.UPbutton = new System.Windows.Forms.Button();
    this.label30 = new System.Windows.Forms.Label();
    this.updownstep = new System.Windows.Forms.NumericUpDown();
    this.presetgroup = new System.Windows.Forms.GroupBox();
    this.comment4 = new System.Windows.Forms.TextBox();
    this.comment3 = new System.Windows.Forms.TextBox();
    this.comment2 = new System.Windows.Forms.TextBox();
    this.comment1 = new System.Windows.Forms.TextBox();
    this.label25 = new System.Windows.Forms.Label();
    this.label24 = new System.Windows.Forms.Label();
    this.label23 = new System.Windows.Forms.Label();
    this.label22 = new System.Windows.Forms.Label();
    this.preset3 = new System.Windows.Forms.NumericUpDown();
    this.preset2 = new System.Windows.Forms.NumericUpDown();
    this.preset1 = new System.Windows.Forms.NumericUpDown();
    this.preset0 = new System.Windows.Forms.NumericUpDown();
    this.P3 = new System.Windows.Forms.RadioButton();
    this.P2 = new System.Windows.Forms.RadioButton();
    this.P1 = new System.Windows.Forms.RadioButton();
    this.P0 = new System.Windows.Forms.RadioButton();
    this.PresetHere = new System.Windows.Forms.Button();
    this.GoThere = new System.Windows.Forms.Button();
    this.AutoSample = new System.Windows.Forms.TabPage();
    this.autofocus = new System.Windows.Forms.CheckBox();
    this.automove = new System.Windows.Forms.CheckBox();
    this.Release2 = new System.Windows.Forms.Button();
    this.checkBox1 = new System.Windows.Forms.CheckBox();
    this.move2focus = new System.Windows.Forms.Button();
    this.label11 = new System.Windows.Forms.Label();
    this.label1 = new System.Windows.Forms.Label();
    this.proceed = new System.Windows.Forms.Label();
    this.label8 = new System.Windows.Forms.Label();
    this.shutter_period = new System.Windows.Forms.NumericUpDown();
    this.label12 = new System.Windows.Forms.Label();
    this.label13 = new System.Windows.Forms.Label();
    this.label15 = new System.Windows.Forms.Label();
    this.label16 = new System.Windows.Forms.Label();
    this.label17 = new System.Windows.Forms.Label();
    this.scanwidth = new System.Windows.Forms.NumericUpDown();
    this.SampleStart = new System.Windows.Forms.Button();
    this.label10 = new System.Windows.Forms.Label();
    this.label9 = new System.Windows.Forms.Label();
    this.Stride = new CustomComboBox.myComboBox();
    this.NOofSample = new CustomTextBox.myTextBox();
    this.terminal_point = new CustomTextBox.myTextBox();
    this.start_point = new CustomTextBox.myTextBox();
    this.ManualOperation = new System.Windows.Forms.TabPage();
    this.origin = new System.Windows.Forms.Button();
    this.Tempcomp = new System.Windows.Forms.Button();
    this.unHold = new System.Windows.Forms.Button();
    this.Release = new System.Windows.Forms.Button();
    this.Backward = new System.Windows.Forms.Button();
    this.Forward = new System.Windows.Forms.Button();
    this.Setting = new System.Windows.Forms.TabPage();
    this.Set3 = new System.Windows.Forms.Button();
    this.label2 = new System.Windows.Forms.Label();
    this.Set2 = new System.Windows.Forms.Button();
    this.backlash = new System.Windows.Forms.NumericUpDown();
    this.label27 = new System.Windows.Forms.Label();
    this.temp_offset = new System.Windows.Forms.NumericUpDown();
    this.label26 = new System.Windows.Forms.Label();
    this.label19 = new System.Windows.Forms.Label();
    this.label18 = new System.Windows.Forms.Label();
    this.step_unit = new System.Windows.Forms.NumericUpDown();
    this.label7 = new System.Windows.Forms.Label();
    this.Set1 = new System.Windows.Forms.Button();
    this.BackStep = new System.Windows.Forms.NumericUpDown();
    this.Span = new System.Windows.Forms.NumericUpDown();
    this.MirrorUP = new System.Windows.Forms.CheckBox();
    this.label4 = new System.Windows.Forms.Label();
    this.label14 = new System.Windows.Forms.Label();
    this.label6 = new System.Windows.Forms.Label();
    this.label5 = new System.Windows.Forms.Label();
    this.label20 = new System.Windows.Forms.Label();
    this.LCDpanel = new System.Windows.Forms.Panel();
    this.label31 = new System.Windows.Forms.Label();
    this.label33 = new System.Windows.Forms.Label();
    this.lcdT = new System.Windows.Forms.Label();
    this.lcdP = new System.Windows.Forms.Label();
    this.lcdAS = new System.Windows.Forms.Label();
    this.lcdNF = new System.Windows.Forms.Label();
    this.label29 = new System.Windows.Forms.Label();
    this.label28 = new System.Windows.Forms.Label();
    this.lcdTEXT = new System.Windows.Forms.Label();
    this.LCDwatchdog = new System.Windows.Forms.Timer(this.components);
    this.delaytimer = new System.Windows.Forms.Timer(this.components);
    this.USB = new UsbLibrary.UsbHidPort(this.components);
    this.tabControl1.SuspendLayout();
    this.Preset.SuspendLayout();
    this.updownBox.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.updownstep)).BeginInit();
    this.presetgroup.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.preset3)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset2)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset1)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset0)).BeginInit();
    this.AutoSample.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.shutter_period)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.scanwidth)).BeginInit();
    this.ManualOperation.SuspendLayout();
    this.Setting.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.backlash)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.temp_offset)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.step_unit)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.BackStep)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.Span)).BeginInit();
    this.LCDpanel.SuspendLayout();
    this.SuspendLayout();
    // 
    // LCDtimer
    // 
    this.LCDtimer.Interval = 10000;
    this.LCDtimer.Tick += new System.EventHandler(this.LCDtimer_Tick);
    // 
    // CWtimer
    // 
    this.CWtimer.Tick += new System.EventHandler(this.CWtimer_Tick);
    // 
    // CCWtimer
    // 
    this.CCWtimer.Tick += new System.EventHandler(this.CCWtimer_Tick);
    // 
    // Stop
    // 
    this.Stop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
    this.Stop.Dock = System.Windows.Forms.DockStyle.Bottom;
    this.Stop.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Stop.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Stop.ForeColor = System.Drawing.Color.Red;
    this.Stop.Location = new System.Drawing.Point(0, 333);
    this.Stop.Name = "Stop";
    this.Stop.Size = new System.Drawing.Size(334, 32);
    this.Stop.TabIndex = 2;
    this.Stop.Text = "STOP";
    this.Stop.UseVisualStyleBackColor = false;
    this.Stop.Click += new System.EventHandler(this.Stop_Click);
    // 
    // tabControl1
    // 
    this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
    this.tabControl1.Controls.Add(this.Preset);
    this.tabControl1.Controls.Add(this.AutoSample);
    this.tabControl1.Controls.Add(this.ManualOperation);
    this.tabControl1.Controls.Add(this.Setting);
    this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
    this.tabControl1.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.tabControl1.HotTrack = true;
    this.tabControl1.Location = new System.Drawing.Point(0, 97);
    this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
    this.tabControl1.Multiline = true;
    this.tabControl1.Name = "tabControl1";
    this.tabControl1.SelectedIndex = 0;
    this.tabControl1.Size = new System.Drawing.Size(334, 236);
    this.tabControl1.TabIndex = 1;
    this.tabControl1.Enter += new System.EventHandler(this.tabControl1_Enter);
    // 
    // Preset
    // 
    this.Preset.BackColor = System.Drawing.Color.Silver;
    this.Preset.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Preset.BackgroundImage")));
    this.Preset.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.Preset.Controls.Add(this.updownBox);
    this.Preset.Controls.Add(this.presetgroup);
    this.Preset.Controls.Add(this.PresetHere);
    this.Preset.Controls.Add(this.GoThere);
    this.Preset.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Preset.ForeColor = System.Drawing.Color.Silver;
    this.Preset.Location = new System.Drawing.Point(4, 26);
    this.Preset.Name = "Preset";
    this.Preset.Size = new System.Drawing.Size(326, 206);
    this.Preset.TabIndex = 3;
    this.Preset.Text = "位置設定";
    this.Preset.Leave += new System.EventHandler(this.Preset_Leave);
    this.Preset.Enter += new System.EventHandler(this.Preset_Enter);
    // 
    // updownBox
    // 
    this.updownBox.BackColor = System.Drawing.Color.Transparent;
    this.updownBox.Controls.Add(this.DOWNbutton);
    this.updownBox.Controls.Add(this.UPbutton);
    this.updownBox.Controls.Add(this.label30);
    this.updownBox.Controls.Add(this.updownstep);
    this.updownBox.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.updownBox.ForeColor = System.Drawing.Color.Silver;
    this.updownBox.Location = new System.Drawing.Point(205, 89);
    this.updownBox.Name = "updownBox";
    this.updownBox.Size = new System.Drawing.Size(103, 114);
    this.updownBox.TabIndex = 3;
    this.updownBox.TabStop = false;
    this.updownBox.Text = "アップダウン";
    // 
    // DOWNbutton
    // 
    this.DOWNbutton.BackColor = System.Drawing.Color.Gray;
    this.DOWNbutton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.DOWNbutton.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.DOWNbutton.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.DOWNbutton.Location = new System.Drawing.Point(28, 77);
    this.DOWNbutton.Name = "DOWNbutton";
    this.DOWNbutton.Size = new System.Drawing.Size(50, 30);
    this.DOWNbutton.TabIndex = 3;
    this.DOWNbutton.Text = "▼";
    this.DOWNbutton.UseVisualStyleBackColor = false;
    this.DOWNbutton.Click += new System.EventHandler(this.DOWNbutton_Click);
    // 
    // UPbutton
    // 
    this.UPbutton.BackColor = System.Drawing.Color.Gray;
    this.UPbutton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.UPbutton.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.UPbutton.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.UPbutton.Location = new System.Drawing.Point(28, 44);
    this.UPbutton.Name = "UPbutton";
    this.UPbutton.Size = new System.Drawing.Size(50, 30);
    this.UPbutton.TabIndex = 2;
    this.UPbutton.Text = "△";
    this.UPbutton.UseVisualStyleBackColor = false;
    this.UPbutton.Click += new System.EventHandler(this.UPbutton_Click);
    // 
    // label30
    // 
    this.label30.AutoSize = true;
    this.label30.BackColor = System.Drawing.Color.Transparent;
    this.label30.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label30.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
    this.label30.Location = new System.Drawing.Point(77, 21);
    this.label30.Name = "label30";
    this.label30.Size = new System.Drawing.Size(23, 12);
    this.label30.TabIndex = 58;
    this.label30.Text = "mm";
    // 
    // updownstep
    // 
    this.updownstep.BackColor = System.Drawing.Color.Gray;
    this.updownstep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.updownstep.DecimalPlaces = 3;
    this.updownstep.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.updownstep.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.updownstep.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.updownstep.Location = new System.Drawing.Point(11, 16);
    this.updownstep.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
    this.updownstep.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.updownstep.Name = "updownstep";
    this.updownstep.Size = new System.Drawing.Size(65, 22);
    this.updownstep.TabIndex = 1;
    this.updownstep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.updownstep.Value = new decimal(new int[] {
            50,
            0,
            0,
            196608});
    this.updownstep.Validated += new System.EventHandler(this.updownstep_Validated);
    this.updownstep.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // presetgroup
    // 
    this.presetgroup.BackColor = System.Drawing.Color.Transparent;
    this.presetgroup.Controls.Add(this.comment4);
    this.presetgroup.Controls.Add(this.comment3);
    this.presetgroup.Controls.Add(this.comment2);
    this.presetgroup.Controls.Add(this.comment1);
    this.presetgroup.Controls.Add(this.label25);
    this.presetgroup.Controls.Add(this.label24);
    this.presetgroup.Controls.Add(this.label23);
    this.presetgroup.Controls.Add(this.label22);
    this.presetgroup.Controls.Add(this.preset3);
    this.presetgroup.Controls.Add(this.preset2);
    this.presetgroup.Controls.Add(this.preset1);
    this.presetgroup.Controls.Add(this.preset0);
    this.presetgroup.Controls.Add(this.P3);
    this.presetgroup.Controls.Add(this.P2);
    this.presetgroup.Controls.Add(this.P1);
    this.presetgroup.Controls.Add(this.P0);
    this.presetgroup.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.presetgroup.ForeColor = System.Drawing.Color.Silver;
    this.presetgroup.Location = new System.Drawing.Point(8, 8);
    this.presetgroup.Name = "presetgroup";
    this.presetgroup.Size = new System.Drawing.Size(176, 196);
    this.presetgroup.TabIndex = 4;
    this.presetgroup.TabStop = false;
    this.presetgroup.Text = "プリセット位置";
    // 
    // comment4
    // 
    this.comment4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
    this.comment4.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.comment4.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.comment4.Location = new System.Drawing.Point(61, 178);
    this.comment4.Name = "comment4";
    this.comment4.Size = new System.Drawing.Size(80, 12);
    this.comment4.TabIndex = 12;
    // 
    // comment3
    // 
    this.comment3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
    this.comment3.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.comment3.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.comment3.Location = new System.Drawing.Point(61, 134);
    this.comment3.Name = "comment3";
    this.comment3.Size = new System.Drawing.Size(80, 12);
    this.comment3.TabIndex = 9;
    // 
    // comment2
    // 
    this.comment2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
    this.comment2.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.comment2.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.comment2.Location = new System.Drawing.Point(61, 90);
    this.comment2.Name = "comment2";
    this.comment2.Size = new System.Drawing.Size(80, 12);
    this.comment2.TabIndex = 6;
    // 
    // comment1
    // 
    this.comment1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
    this.comment1.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.comment1.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.comment1.Location = new System.Drawing.Point(61, 46);
    this.comment1.Name = "comment1";
    this.comment1.ReadOnly = true;
    this.comment1.Size = new System.Drawing.Size(80, 12);
    this.comment1.TabIndex = 3;
    this.comment1.TabStop = false;
    this.comment1.Text = "初期位置";
    // 
    // label25
    // 
    this.label25.AutoSize = true;
    this.label25.BackColor = System.Drawing.Color.Transparent;
    this.label25.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label25.Location = new System.Drawing.Point(141, 157);
    this.label25.Name = "label25";
    this.label25.Size = new System.Drawing.Size(23, 12);
    this.label25.TabIndex = 66;
    this.label25.Text = "mm";
    // 
    // label24
    // 
    this.label24.AutoSize = true;
    this.label24.BackColor = System.Drawing.Color.Transparent;
    this.label24.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label24.Location = new System.Drawing.Point(141, 113);
    this.label24.Name = "label24";
    this.label24.Size = new System.Drawing.Size(23, 12);
    this.label24.TabIndex = 65;
    this.label24.Text = "mm";
    // 
    // label23
    // 
    this.label23.AutoSize = true;
    this.label23.BackColor = System.Drawing.Color.Transparent;
    this.label23.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label23.Location = new System.Drawing.Point(141, 69);
    this.label23.Name = "label23";
    this.label23.Size = new System.Drawing.Size(23, 12);
    this.label23.TabIndex = 64;
    this.label23.Text = "mm";
    // 
    // label22
    // 
    this.label22.AutoSize = true;
    this.label22.BackColor = System.Drawing.Color.Transparent;
    this.label22.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label22.Location = new System.Drawing.Point(141, 25);
    this.label22.Name = "label22";
    this.label22.Size = new System.Drawing.Size(23, 12);
    this.label22.TabIndex = 63;
    this.label22.Text = "mm";
    // 
    // preset3
    // 
    this.preset3.BackColor = System.Drawing.Color.Gray;
    this.preset3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.preset3.DecimalPlaces = 3;
    this.preset3.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.preset3.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.preset3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.preset3.Location = new System.Drawing.Point(61, 152);
    this.preset3.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            196608});
    this.preset3.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147287040});
    this.preset3.Name = "preset3";
    this.preset3.Size = new System.Drawing.Size(80, 22);
    this.preset3.TabIndex = 11;
    this.preset3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.preset3.Validated += new System.EventHandler(this.PresetNumeric_Click);
    this.preset3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // preset2
    // 
    this.preset2.BackColor = System.Drawing.Color.Gray;
    this.preset2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.preset2.DecimalPlaces = 3;
    this.preset2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.preset2.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.preset2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.preset2.Location = new System.Drawing.Point(61, 108);
    this.preset2.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            196608});
    this.preset2.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147287040});
    this.preset2.Name = "preset2";
    this.preset2.Size = new System.Drawing.Size(80, 22);
    this.preset2.TabIndex = 8;
    this.preset2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.preset2.Validated += new System.EventHandler(this.PresetNumeric_Click);
    this.preset2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // preset1
    // 
    this.preset1.BackColor = System.Drawing.Color.Gray;
    this.preset1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.preset1.DecimalPlaces = 3;
    this.preset1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.preset1.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.preset1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.preset1.Location = new System.Drawing.Point(61, 64);
    this.preset1.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            196608});
    this.preset1.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147287040});
    this.preset1.Name = "preset1";
    this.preset1.Size = new System.Drawing.Size(80, 22);
    this.preset1.TabIndex = 5;
    this.preset1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.preset1.Validated += new System.EventHandler(this.PresetNumeric_Click);
    this.preset1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // preset0
    // 
    this.preset0.BackColor = System.Drawing.Color.Gray;
    this.preset0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.preset0.DecimalPlaces = 3;
    this.preset0.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.preset0.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.preset0.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.preset0.Location = new System.Drawing.Point(61, 20);
    this.preset0.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            196608});
    this.preset0.Minimum = new decimal(new int[] {
            99999,
            0,
            0,
            -2147287040});
    this.preset0.Name = "preset0";
    this.preset0.Size = new System.Drawing.Size(80, 22);
    this.preset0.TabIndex = 2;
    this.preset0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.preset0.Validated += new System.EventHandler(this.PresetNumeric_Click);
    this.preset0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // P3
    // 
    this.P3.BackColor = System.Drawing.Color.Transparent;
    this.P3.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.P3.Location = new System.Drawing.Point(17, 152);
    this.P3.Name = "P3";
    this.P3.Size = new System.Drawing.Size(38, 22);
    this.P3.TabIndex = 10;
    this.P3.TabStop = true;
    this.P3.Text = "4";
    this.P3.UseVisualStyleBackColor = false;
    this.P3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.radiobutton_KeyDown);
    // 
    // P2
    // 
    this.P2.BackColor = System.Drawing.Color.Transparent;
    this.P2.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.P2.Location = new System.Drawing.Point(17, 108);
    this.P2.Name = "P2";
    this.P2.Size = new System.Drawing.Size(38, 22);
    this.P2.TabIndex = 7;
    this.P2.TabStop = true;
    this.P2.Text = "3";
    this.P2.UseVisualStyleBackColor = false;
    this.P2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.radiobutton_KeyDown);
    // 
    // P1
    // 
    this.P1.BackColor = System.Drawing.Color.Transparent;
    this.P1.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.P1.Location = new System.Drawing.Point(17, 64);
    this.P1.Name = "P1";
    this.P1.Size = new System.Drawing.Size(38, 22);
    this.P1.TabIndex = 4;
    this.P1.TabStop = true;
    this.P1.Text = "2";
    this.P1.UseVisualStyleBackColor = false;
    this.P1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.radiobutton_KeyDown);
    // 
    // P0
    // 
    this.P0.BackColor = System.Drawing.Color.Transparent;
    this.P0.Checked = true;
    this.P0.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.P0.Location = new System.Drawing.Point(17, 20);
    this.P0.Name = "P0";
    this.P0.Size = new System.Drawing.Size(38, 22);
    this.P0.TabIndex = 1;
    this.P0.TabStop = true;
    this.P0.Text = "1";
    this.P0.UseVisualStyleBackColor = false;
    this.P0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.radiobutton_KeyDown);
    // 
    // PresetHere
    // 
    this.PresetHere.BackColor = System.Drawing.Color.Gray;
    this.PresetHere.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.PresetHere.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.PresetHere.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.PresetHere.Location = new System.Drawing.Point(198, 51);
    this.PresetHere.Name = "PresetHere";
    this.PresetHere.Size = new System.Drawing.Size(120, 32);
    this.PresetHere.TabIndex = 2;
    this.PresetHere.Text = "現在位置を登録";
    this.PresetHere.UseVisualStyleBackColor = false;
    this.PresetHere.Click += new System.EventHandler(this.PresetHere_Click);
    // 
    // GoThere
    // 
    this.GoThere.BackColor = System.Drawing.Color.Gray;
    this.GoThere.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.GoThere.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.GoThere.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.GoThere.Location = new System.Drawing.Point(198, 13);
    this.GoThere.Name = "GoThere";
    this.GoThere.Size = new System.Drawing.Size(120, 32);
    this.GoThere.TabIndex = 1;
    this.GoThere.Text = "選択位置へ移動";
    this.GoThere.UseVisualStyleBackColor = false;
    this.GoThere.Click += new System.EventHandler(this.GoThere_Click);
    // 
    // AutoSample
    // 
    this.AutoSample.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
    this.AutoSample.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("AutoSample.BackgroundImage")));
    this.AutoSample.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.AutoSample.Controls.Add(this.autofocus);
    this.AutoSample.Controls.Add(this.automove);
    this.AutoSample.Controls.Add(this.Release2);
    this.AutoSample.Controls.Add(this.checkBox1);
    this.AutoSample.Controls.Add(this.move2focus);
    this.AutoSample.Controls.Add(this.label11);
    this.AutoSample.Controls.Add(this.label1);
    this.AutoSample.Controls.Add(this.proceed);
    this.AutoSample.Controls.Add(this.label8);
    this.AutoSample.Controls.Add(this.shutter_period);
    this.AutoSample.Controls.Add(this.label12);
    this.AutoSample.Controls.Add(this.label13);
    this.AutoSample.Controls.Add(this.label15);
    this.AutoSample.Controls.Add(this.label16);
    this.AutoSample.Controls.Add(this.label17);
    this.AutoSample.Controls.Add(this.scanwidth);
    this.AutoSample.Controls.Add(this.SampleStart);
    this.AutoSample.Controls.Add(this.label10);
    this.AutoSample.Controls.Add(this.label9);
    this.AutoSample.Controls.Add(this.Stride);
    this.AutoSample.Controls.Add(this.NOofSample);
    this.AutoSample.Controls.Add(this.terminal_point);
    this.AutoSample.Controls.Add(this.start_point);
    this.AutoSample.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.AutoSample.ForeColor = System.Drawing.Color.Silver;
    this.AutoSample.Location = new System.Drawing.Point(4, 26);
    this.AutoSample.Name = "AutoSample";
    this.AutoSample.Size = new System.Drawing.Size(326, 206);
    this.AutoSample.TabIndex = 0;
    this.AutoSample.Text = "自動操作";
    this.AutoSample.Enter += new System.EventHandler(this.AutoSample_Enter);
    // 
    // autofocus
    // 
    this.autofocus.AutoSize = true;
    this.autofocus.BackColor = System.Drawing.Color.Transparent;
    this.autofocus.Location = new System.Drawing.Point(179, 48);
    this.autofocus.Name = "autofocus";
    this.autofocus.Size = new System.Drawing.Size(103, 16);
    this.autofocus.TabIndex = 52;
    this.autofocus.Text = "オートフォーカス";
    this.autofocus.UseVisualStyleBackColor = false;
    this.autofocus.CheckedChanged += new System.EventHandler(this.autofocus_CheckedChanged);
    // 
    // automove
    // 
    this.automove.AutoSize = true;
    this.automove.BackColor = System.Drawing.Color.Transparent;
    this.automove.Location = new System.Drawing.Point(223, 150);
    this.automove.Name = "automove";
    this.automove.Size = new System.Drawing.Size(76, 16);
    this.automove.TabIndex = 10;
    this.automove.Text = "自動移動";
    this.automove.UseVisualStyleBackColor = false;
    this.automove.CheckedChanged += new System.EventHandler(this.automove_CheckedChanged);
    // 
    // Release2
    // 
    this.Release2.BackColor = System.Drawing.Color.Gray;
    this.Release2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Release2.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Release2.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Release2.Location = new System.Drawing.Point(27, 5);
    this.Release2.Name = "Release2";
    this.Release2.Size = new System.Drawing.Size(120, 32);
    this.Release2.TabIndex = 1;
    this.Release2.Text = "撮 影";
    this.Release2.UseVisualStyleBackColor = false;
    this.Release2.Click += new System.EventHandler(this.Release_Click);
    // 
    // checkBox1
    // 
    this.checkBox1.AutoSize = true;
    this.checkBox1.BackColor = System.Drawing.Color.Transparent;
    this.checkBox1.Location = new System.Drawing.Point(27, 150);
    this.checkBox1.Name = "checkBox1";
    this.checkBox1.Size = new System.Drawing.Size(84, 16);
    this.checkBox1.TabIndex = 48;
    this.checkBox1.TabStop = false;
    this.checkBox1.Text = "テストモード";
    this.checkBox1.UseVisualStyleBackColor = false;
    this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
    // 
    // move2focus
    // 
    this.move2focus.BackColor = System.Drawing.Color.Gray;
    this.move2focus.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.move2focus.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.move2focus.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.move2focus.Location = new System.Drawing.Point(179, 170);
    this.move2focus.Name = "move2focus";
    this.move2focus.Size = new System.Drawing.Size(120, 32);
    this.move2focus.TabIndex = 3;
    this.move2focus.Text = "ピントへ移動";
    this.move2focus.UseVisualStyleBackColor = false;
    this.move2focus.Click += new System.EventHandler(this.move2focus_Click);
    // 
    // label11
    // 
    this.label11.AutoSize = true;
    this.label11.BackColor = System.Drawing.Color.Transparent;
    this.label11.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label11.Location = new System.Drawing.Point(302, 20);
    this.label11.Name = "label11";
    this.label11.Size = new System.Drawing.Size(23, 12);
    this.label11.TabIndex = 46;
    this.label11.Text = "sec";
    // 
    // label1
    // 
    this.label1.AutoSize = true;
    this.label1.BackColor = System.Drawing.Color.Transparent;
    this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label1.Location = new System.Drawing.Point(136, 54);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(23, 12);
    this.label1.TabIndex = 45;
    this.label1.Text = "mm";
    // 
    // proceed
    // 
    this.proceed.BackColor = System.Drawing.Color.Transparent;
    this.proceed.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.proceed.ForeColor = System.Drawing.Color.Red;
    this.proceed.Location = new System.Drawing.Point(108, 143);
    this.proceed.Name = "proceed";
    this.proceed.Size = new System.Drawing.Size(108, 24);
    this.proceed.TabIndex = 44;
    this.proceed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // label8
    // 
    this.label8.AutoSize = true;
    this.label8.BackColor = System.Drawing.Color.Transparent;
    this.label8.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label8.Location = new System.Drawing.Point(8, 85);
    this.label8.Name = "label8";
    this.label8.Size = new System.Drawing.Size(57, 12);
    this.label8.TabIndex = 41;
    this.label8.Text = "開始位置";
    this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // shutter_period
    // 
    this.shutter_period.AutoSize = true;
    this.shutter_period.BackColor = System.Drawing.Color.Gray;
    this.shutter_period.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.shutter_period.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.shutter_period.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.shutter_period.Location = new System.Drawing.Point(248, 14);
    this.shutter_period.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
    this.shutter_period.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
    this.shutter_period.Name = "shutter_period";
    this.shutter_period.Size = new System.Drawing.Size(48, 23);
    this.shutter_period.TabIndex = 4;
    this.shutter_period.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.shutter_period.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
    this.shutter_period.ValueChanged += new System.EventHandler(this.shutter_period_ValueChanged);
    this.shutter_period.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // label12
    // 
    this.label12.AutoSize = true;
    this.label12.BackColor = System.Drawing.Color.Transparent;
    this.label12.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label12.Location = new System.Drawing.Point(167, 20);
    this.label12.Name = "label12";
    this.label12.Size = new System.Drawing.Size(57, 12);
    this.label12.TabIndex = 37;
    this.label12.Text = "撮影時間";
    this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label13
    // 
    this.label13.AutoSize = true;
    this.label13.BackColor = System.Drawing.Color.Transparent;
    this.label13.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label13.Location = new System.Drawing.Point(265, 85);
    this.label13.Name = "label13";
    this.label13.Size = new System.Drawing.Size(57, 12);
    this.label13.TabIndex = 35;
    this.label13.Text = "終了位置";
    this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label15
    // 
    this.label15.AutoSize = true;
    this.label15.BackColor = System.Drawing.Color.Transparent;
    this.label15.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label15.Location = new System.Drawing.Point(8, 116);
    this.label15.Name = "label15";
    this.label15.Size = new System.Drawing.Size(60, 12);
    this.label15.TabIndex = 31;
    this.label15.Text = "サンプル数";
    this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label16
    // 
    this.label16.AutoSize = true;
    this.label16.BackColor = System.Drawing.Color.Transparent;
    this.label16.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label16.Location = new System.Drawing.Point(265, 116);
    this.label16.Name = "label16";
    this.label16.Size = new System.Drawing.Size(56, 12);
    this.label16.TabIndex = 29;
    this.label16.Text = "ステップ幅";
    this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label17
    // 
    this.label17.AutoSize = true;
    this.label17.BackColor = System.Drawing.Color.Transparent;
    this.label17.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label17.Location = new System.Drawing.Point(5, 54);
    this.label17.Name = "label17";
    this.label17.Size = new System.Drawing.Size(60, 12);
    this.label17.TabIndex = 28;
    this.label17.Text = "サンプル幅";
    this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // scanwidth
    // 
    this.scanwidth.AutoSize = true;
    this.scanwidth.BackColor = System.Drawing.Color.Gray;
    this.scanwidth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.scanwidth.DecimalPlaces = 1;
    this.scanwidth.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.scanwidth.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.scanwidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
    this.scanwidth.Location = new System.Drawing.Point(82, 48);
    this.scanwidth.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
    this.scanwidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
    this.scanwidth.Name = "scanwidth";
    this.scanwidth.Size = new System.Drawing.Size(48, 23);
    this.scanwidth.TabIndex = 5;
    this.scanwidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.scanwidth.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
    this.scanwidth.ValueChanged += new System.EventHandler(this.scanwidth_ValueChanged);
    this.scanwidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // SampleStart
    // 
    this.SampleStart.BackColor = System.Drawing.Color.Gray;
    this.SampleStart.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.SampleStart.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.SampleStart.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.SampleStart.Location = new System.Drawing.Point(27, 170);
    this.SampleStart.Name = "SampleStart";
    this.SampleStart.Size = new System.Drawing.Size(120, 32);
    this.SampleStart.TabIndex = 2;
    this.SampleStart.Text = "サンプル開始";
    this.SampleStart.UseVisualStyleBackColor = false;
    this.SampleStart.Click += new System.EventHandler(this.Auto_Click);
    // 
    // label10
    // 
    this.label10.BackColor = System.Drawing.Color.Transparent;
    this.label10.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label10.Location = new System.Drawing.Point(146, 106);
    this.label10.Name = "label10";
    this.label10.Size = new System.Drawing.Size(32, 24);
    this.label10.TabIndex = 43;
    this.label10.Text = "X";
    this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // label9
    // 
    this.label9.BackColor = System.Drawing.Color.Transparent;
    this.label9.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label9.Location = new System.Drawing.Point(146, 76);
    this.label9.Name = "label9";
    this.label9.Size = new System.Drawing.Size(32, 24);
    this.label9.TabIndex = 42;
    this.label9.Text = "→";
    this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // Stride
    // 
    this.Stride.BackColor = System.Drawing.Color.Gray;
    this.Stride.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Stride.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Stride.FormattingEnabled = true;
    this.Stride.Location = new System.Drawing.Point(178, 109);
    this.Stride.Lock = false;
    this.Stride.Name = "Stride";
    this.Stride.Size = new System.Drawing.Size(81, 24);
    this.Stride.TabIndex = 6;
    this.Stride.SelectedIndexChanged += new System.EventHandler(this.Stride_SelectedIndexChanged);
    // 
    // NOofSample
    // 
    this.NOofSample.BackColor = System.Drawing.Color.Gray;
    this.NOofSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.NOofSample.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.NOofSample.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.NOofSample.Location = new System.Drawing.Point(83, 110);
    this.NOofSample.Name = "NOofSample";
    this.NOofSample.ReadOnly = true;
    this.NOofSample.Size = new System.Drawing.Size(64, 23);
    this.NOofSample.TabIndex = 51;
    this.NOofSample.TabStop = false;
    this.NOofSample.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    // 
    // terminal_point
    // 
    this.terminal_point.BackColor = System.Drawing.Color.Gray;
    this.terminal_point.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.terminal_point.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.terminal_point.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.terminal_point.Location = new System.Drawing.Point(179, 79);
    this.terminal_point.Name = "terminal_point";
    this.terminal_point.ReadOnly = true;
    this.terminal_point.Size = new System.Drawing.Size(64, 23);
    this.terminal_point.TabIndex = 50;
    this.terminal_point.TabStop = false;
    this.terminal_point.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    // 
    // start_point
    // 
    this.start_point.BackColor = System.Drawing.Color.Gray;
    this.start_point.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.start_point.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.start_point.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.start_point.Location = new System.Drawing.Point(83, 79);
    this.start_point.Name = "start_point";
    this.start_point.ReadOnly = true;
    this.start_point.Size = new System.Drawing.Size(64, 23);
    this.start_point.TabIndex = 6;
    this.start_point.TabStop = false;
    this.start_point.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    // 
    // ManualOperation
    // 
    this.ManualOperation.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
    this.ManualOperation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ManualOperation.BackgroundImage")));
    this.ManualOperation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.ManualOperation.Controls.Add(this.origin);
    this.ManualOperation.Controls.Add(this.Tempcomp);
    this.ManualOperation.Controls.Add(this.unHold);
    this.ManualOperation.Controls.Add(this.Release);
    this.ManualOperation.Controls.Add(this.Backward);
    this.ManualOperation.Controls.Add(this.Forward);
    this.ManualOperation.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.ManualOperation.ForeColor = System.Drawing.Color.Silver;
    this.ManualOperation.Location = new System.Drawing.Point(4, 26);
    this.ManualOperation.Name = "ManualOperation";
    this.ManualOperation.Size = new System.Drawing.Size(326, 206);
    this.ManualOperation.TabIndex = 2;
    this.ManualOperation.Text = "手動操作";
    // 
    // origin
    // 
    this.origin.BackColor = System.Drawing.Color.Gray;
    this.origin.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.origin.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.origin.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.origin.Location = new System.Drawing.Point(27, 160);
    this.origin.Name = "origin";
    this.origin.Size = new System.Drawing.Size(120, 32);
    this.origin.TabIndex = 1;
    this.origin.Text = "原点検出";
    this.origin.UseVisualStyleBackColor = false;
    this.origin.Click += new System.EventHandler(this.Origin_Click);
    // 
    // Tempcomp
    // 
    this.Tempcomp.BackColor = System.Drawing.Color.Gray;
    this.Tempcomp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Tempcomp.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Tempcomp.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Tempcomp.Location = new System.Drawing.Point(183, 32);
    this.Tempcomp.Name = "Tempcomp";
    this.Tempcomp.Size = new System.Drawing.Size(120, 32);
    this.Tempcomp.TabIndex = 5;
    this.Tempcomp.Text = "温度補償";
    this.Tempcomp.UseVisualStyleBackColor = false;
    this.Tempcomp.Click += new System.EventHandler(this.Tempcomp_Click);
    // 
    // unHold
    // 
    this.unHold.BackColor = System.Drawing.Color.Gray;
    this.unHold.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.unHold.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.unHold.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.unHold.Location = new System.Drawing.Point(183, 160);
    this.unHold.Name = "unHold";
    this.unHold.Size = new System.Drawing.Size(120, 32);
    this.unHold.TabIndex = 2;
    this.unHold.Text = "ホールド解除";
    this.unHold.UseVisualStyleBackColor = false;
    this.unHold.Click += new System.EventHandler(this.unHold_Click);
    // 
    // Release
    // 
    this.Release.BackColor = System.Drawing.Color.Gray;
    this.Release.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Release.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Release.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Release.Location = new System.Drawing.Point(183, 80);
    this.Release.Name = "Release";
    this.Release.Size = new System.Drawing.Size(120, 32);
    this.Release.TabIndex = 6;
    this.Release.Text = "レリーズ";
    this.Release.UseVisualStyleBackColor = false;
    this.Release.Visible = false;
    this.Release.Click += new System.EventHandler(this.Release_Click);
    // 
    // Backward
    // 
    this.Backward.BackColor = System.Drawing.Color.Gray;
    this.Backward.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Backward.Font = new System.Drawing.Font("Tahoma", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.Backward.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Backward.Location = new System.Drawing.Point(27, 80);
    this.Backward.Name = "Backward";
    this.Backward.Size = new System.Drawing.Size(120, 32);
    this.Backward.TabIndex = 4;
    this.Backward.Text = "-";
    this.Backward.UseVisualStyleBackColor = false;
    this.Backward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Backward_MouseDown);
    this.Backward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Backward_MouseUp);
    // 
    // Forward
    // 
    this.Forward.BackColor = System.Drawing.Color.Gray;
    this.Forward.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Forward.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.Forward.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Forward.Location = new System.Drawing.Point(27, 32);
    this.Forward.Name = "Forward";
    this.Forward.Size = new System.Drawing.Size(120, 32);
    this.Forward.TabIndex = 3;
    this.Forward.Text = "+";
    this.Forward.UseVisualStyleBackColor = false;
    this.Forward.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Forward_MouseDown);
    this.Forward.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Forward_MouseUp);
    // 
    // Setting
    // 
    this.Setting.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
    this.Setting.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Setting.BackgroundImage")));
    this.Setting.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
    this.Setting.Controls.Add(this.Set3);
    this.Setting.Controls.Add(this.label2);
    this.Setting.Controls.Add(this.Set2);
    this.Setting.Controls.Add(this.backlash);
    this.Setting.Controls.Add(this.temp_offset);
    this.Setting.Controls.Add(this.label26);
    this.Setting.Controls.Add(this.label19);
    this.Setting.Controls.Add(this.label18);
    this.Setting.Controls.Add(this.step_unit);
    this.Setting.Controls.Add(this.label7);
    this.Setting.Controls.Add(this.Set1);
    this.Setting.Controls.Add(this.BackStep);
    this.Setting.Controls.Add(this.Span);
    this.Setting.Controls.Add(this.MirrorUP);
    this.Setting.Controls.Add(this.label4);
    this.Setting.Controls.Add(this.label14);
    this.Setting.Controls.Add(this.label6);
    this.Setting.Controls.Add(this.label5);
    this.Setting.Controls.Add(this.label20);
    this.Setting.Controls.Add(this.label27);
    this.Setting.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Setting.ForeColor = System.Drawing.Color.Silver;
    this.Setting.Location = new System.Drawing.Point(4, 26);
    this.Setting.Margin = new System.Windows.Forms.Padding(1);
    this.Setting.Name = "Setting";
    this.Setting.Size = new System.Drawing.Size(326, 206);
    this.Setting.TabIndex = 1;
    this.Setting.Text = "定数設定";
    this.Setting.Enter += new System.EventHandler(this.Setting_Enter);
    this.Setting.Leave += new System.EventHandler(this.Setting_Leave);
    // 
    // Set3
    // 
    this.Set3.BackColor = System.Drawing.Color.Gray;
    this.Set3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Set3.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Set3.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Set3.Location = new System.Drawing.Point(198, 126);
    this.Set3.Name = "Set3";
    this.Set3.Size = new System.Drawing.Size(120, 32);
    this.Set3.TabIndex = 20;
    this.Set3.Text = "ドライブ設定";
    this.Set3.UseVisualStyleBackColor = false;
    this.Set3.Click += new System.EventHandler(this.Set3_Click);
    // 
    // label2
    // 
    this.label2.BackColor = System.Drawing.Color.Transparent;
    this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label2.Location = new System.Drawing.Point(172, 18);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(155, 16);
    this.label2.TabIndex = 61;
    this.label2.Text = "mm  補正は手動で有効";
    // 
    // Set2
    // 
    this.Set2.BackColor = System.Drawing.Color.Gray;
    this.Set2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Set2.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Set2.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Set2.Location = new System.Drawing.Point(198, 166);
    this.Set2.Name = "Set2";
    this.Set2.Size = new System.Drawing.Size(120, 32);
    this.Set2.TabIndex = 8;
    this.Set2.Text = "変更承認";
    this.Set2.UseVisualStyleBackColor = false;
    this.Set2.Click += new System.EventHandler(this.Set2_Click);
    // 
    // backlash
    // 
    this.backlash.BackColor = System.Drawing.Color.Gray;
    this.backlash.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.backlash.DecimalPlaces = 3;
    this.backlash.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.backlash.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.backlash.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.backlash.Location = new System.Drawing.Point(108, 10);
    this.backlash.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
    this.backlash.Name = "backlash";
    this.backlash.Size = new System.Drawing.Size(64, 22);
    this.backlash.TabIndex = 1;
    this.backlash.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.backlash.Value = new decimal(new int[] {
            3,
            0,
            0,
            65536});
    this.backlash.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // label27
    // 
    this.label27.AutoSize = true;
    this.label27.BackColor = System.Drawing.Color.Transparent;
    this.label27.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label27.Location = new System.Drawing.Point(172, 46);
    this.label27.Name = "label27";
    this.label27.Size = new System.Drawing.Size(16, 12);
    this.label27.TabIndex = 59;
    this.label27.Text = "ﾟC";
    // 
    // temp_offset
    // 
    this.temp_offset.BackColor = System.Drawing.Color.Gray;
    this.temp_offset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.temp_offset.DecimalPlaces = 1;
    this.temp_offset.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.temp_offset.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.temp_offset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
    this.temp_offset.Location = new System.Drawing.Point(116, 38);
    this.temp_offset.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            65536});
    this.temp_offset.Minimum = new decimal(new int[] {
            128,
            0,
            0,
            -2147418112});
    this.temp_offset.Name = "temp_offset";
    this.temp_offset.Size = new System.Drawing.Size(56, 22);
    this.temp_offset.TabIndex = 2;
    this.temp_offset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.temp_offset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // label26
    // 
    this.label26.BackColor = System.Drawing.Color.Transparent;
    this.label26.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label26.Location = new System.Drawing.Point(11, 41);
    this.label26.Name = "label26";
    this.label26.Size = new System.Drawing.Size(72, 16);
    this.label26.TabIndex = 58;
    this.label26.Text = "温度補正";
    this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label19
    // 
    this.label19.BackColor = System.Drawing.Color.Transparent;
    this.label19.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label19.Location = new System.Drawing.Point(172, 156);
    this.label19.Name = "label19";
    this.label19.Size = new System.Drawing.Size(29, 16);
    this.label19.TabIndex = 54;
    this.label19.Text = "mm";
    // 
    // label18
    // 
    this.label18.BackColor = System.Drawing.Color.Transparent;
    this.label18.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label18.Location = new System.Drawing.Point(172, 178);
    this.label18.Name = "label18";
    this.label18.Size = new System.Drawing.Size(40, 16);
    this.label18.TabIndex = 53;
    this.label18.Text = "um";
    // 
    // step_unit
    // 
    this.step_unit.BackColor = System.Drawing.Color.Gray;
    this.step_unit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.step_unit.DecimalPlaces = 3;
    this.step_unit.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.step_unit.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.step_unit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.step_unit.Location = new System.Drawing.Point(100, 173);
    this.step_unit.Maximum = new decimal(new int[] {
            125,
            0,
            0,
            65536});
    this.step_unit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.step_unit.Name = "step_unit";
    this.step_unit.Size = new System.Drawing.Size(72, 22);
    this.step_unit.TabIndex = 7;
    this.step_unit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.step_unit.Value = new decimal(new int[] {
            252,
            0,
            0,
            196608});
    this.step_unit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // label7
    // 
    this.label7.BackColor = System.Drawing.Color.Transparent;
    this.label7.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label7.ForeColor = System.Drawing.Color.DarkRed;
    this.label7.Location = new System.Drawing.Point(-2, 100);
    this.label7.Name = "label7";
    this.label7.Size = new System.Drawing.Size(329, 19);
    this.label7.TabIndex = 50;
    this.label7.Text = "--- 注：以下の変更は制御に多大な影響を及ぼします ---";
    this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // Set1
    // 
    this.Set1.BackColor = System.Drawing.Color.Gray;
    this.Set1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
    this.Set1.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Set1.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Set1.Location = new System.Drawing.Point(198, 55);
    this.Set1.Name = "Set1";
    this.Set1.Size = new System.Drawing.Size(120, 32);
    this.Set1.TabIndex = 4;
    this.Set1.Text = "設　定";
    this.Set1.UseVisualStyleBackColor = false;
    this.Set1.Click += new System.EventHandler(this.Set1_Click);
    // 
    // BackStep
    // 
    this.BackStep.BackColor = System.Drawing.Color.Gray;
    this.BackStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.BackStep.DecimalPlaces = 3;
    this.BackStep.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.BackStep.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.BackStep.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.BackStep.Location = new System.Drawing.Point(108, 147);
    this.BackStep.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
    this.BackStep.Name = "BackStep";
    this.BackStep.Size = new System.Drawing.Size(64, 22);
    this.BackStep.TabIndex = 6;
    this.BackStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.BackStep.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
    this.BackStep.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // Span
    // 
    this.Span.BackColor = System.Drawing.Color.Gray;
    this.Span.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    this.Span.DecimalPlaces = 3;
    this.Span.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.Span.ForeColor = System.Drawing.Color.WhiteSmoke;
    this.Span.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
    this.Span.Location = new System.Drawing.Point(100, 122);
    this.Span.Name = "Span";
    this.Span.Size = new System.Drawing.Size(72, 22);
    this.Span.TabIndex = 5;
    this.Span.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    this.Span.Value = new decimal(new int[] {
            18,
            0,
            0,
            0});
    this.Span.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericUpDown_KeyDown);
    // 
    // MirrorUP
    // 
    this.MirrorUP.BackColor = System.Drawing.Color.Transparent;
    this.MirrorUP.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
    this.MirrorUP.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.MirrorUP.Location = new System.Drawing.Point(13, 66);
    this.MirrorUP.Name = "MirrorUP";
    this.MirrorUP.Size = new System.Drawing.Size(142, 16);
    this.MirrorUP.TabIndex = 3;
    this.MirrorUP.Text = "EOSミラーアップ";
    this.MirrorUP.UseVisualStyleBackColor = false;
    // 
    // label4
    // 
    this.label4.BackColor = System.Drawing.Color.Transparent;
    this.label4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label4.Location = new System.Drawing.Point(13, 12);
    this.label4.Name = "label4";
    this.label4.Size = new System.Drawing.Size(98, 19);
    this.label4.TabIndex = 43;
    this.label4.Text = "ﾊﾞｯｸﾗｯｼｭ補正";
    this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label14
    // 
    this.label14.BackColor = System.Drawing.Color.Transparent;
    this.label14.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label14.Location = new System.Drawing.Point(11, 176);
    this.label14.Name = "label14";
    this.label14.Size = new System.Drawing.Size(88, 16);
    this.label14.TabIndex = 52;
    this.label14.Text = "制御分解能";
    this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label6
    // 
    this.label6.BackColor = System.Drawing.Color.Transparent;
    this.label6.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label6.Location = new System.Drawing.Point(11, 150);
    this.label6.Name = "label6";
    this.label6.Size = new System.Drawing.Size(88, 16);
    this.label6.TabIndex = 47;
    this.label6.Text = "バックステップ";
    this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label5
    // 
    this.label5.BackColor = System.Drawing.Color.Transparent;
    this.label5.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label5.Location = new System.Drawing.Point(11, 126);
    this.label5.Name = "label5";
    this.label5.Size = new System.Drawing.Size(72, 16);
    this.label5.TabIndex = 45;
    this.label5.Text = "移動範囲";
    this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label20
    // 
    this.label20.BackColor = System.Drawing.Color.Transparent;
    this.label20.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label20.Location = new System.Drawing.Point(172, 128);
    this.label20.Name = "label20";
    this.label20.Size = new System.Drawing.Size(29, 16);
    this.label20.TabIndex = 55;
    this.label20.Text = "mm";
    // 
    // LCDpanel
    // 
    this.LCDpanel.BackColor = System.Drawing.Color.DarkOliveGreen;
    this.LCDpanel.Controls.Add(this.label31);
    this.LCDpanel.Controls.Add(this.label33);
    this.LCDpanel.Controls.Add(this.lcdT);
    this.LCDpanel.Controls.Add(this.lcdP);
    this.LCDpanel.Controls.Add(this.lcdAS);
    this.LCDpanel.Controls.Add(this.lcdNF);
    this.LCDpanel.Controls.Add(this.label29);
    this.LCDpanel.Controls.Add(this.label28);
    this.LCDpanel.Controls.Add(this.lcdTEXT);
    this.LCDpanel.Dock = System.Windows.Forms.DockStyle.Top;
    this.LCDpanel.Font = new System.Drawing.Font("ＭＳ ゴシック", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.LCDpanel.ForeColor = System.Drawing.Color.DarkBlue;
    this.LCDpanel.Location = new System.Drawing.Point(0, 0);
    this.LCDpanel.Name = "LCDpanel";
    this.LCDpanel.Size = new System.Drawing.Size(334, 97);
    this.LCDpanel.TabIndex = 3;
    // 
    // label31
    // 
    this.label31.AutoSize = true;
    this.label31.BackColor = System.Drawing.Color.Transparent;
    this.label31.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label31.Location = new System.Drawing.Point(206, 20);
    this.label31.Name = "label31";
    this.label31.Size = new System.Drawing.Size(48, 25);
    this.label31.TabIndex = 3;
    this.label31.Text = "mm";
    this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // label33
    // 
    this.label33.AutoSize = true;
    this.label33.BackColor = System.Drawing.Color.Transparent;
    this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label33.Location = new System.Drawing.Point(206, 60);
    this.label33.Name = "label33";
    this.label33.Size = new System.Drawing.Size(34, 25);
    this.label33.TabIndex = 5;
    this.label33.Text = "ﾟC";
    this.label33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // lcdT
    // 
    this.lcdT.BackColor = System.Drawing.Color.Transparent;
    this.lcdT.Font = new System.Drawing.Font("Microsoft Sans Serif", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.lcdT.Location = new System.Drawing.Point(43, 48);
    this.lcdT.Name = "lcdT";
    this.lcdT.Size = new System.Drawing.Size(170, 40);
    this.lcdT.TabIndex = 4;
    this.lcdT.Text = "00.0";
    this.lcdT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    // 
    // lcdP
    // 
    this.lcdP.BackColor = System.Drawing.Color.Transparent;
    this.lcdP.Font = new System.Drawing.Font("Microsoft Sans Serif", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.lcdP.Location = new System.Drawing.Point(43, 8);
    this.lcdP.Name = "lcdP";
    this.lcdP.Size = new System.Drawing.Size(170, 40);
    this.lcdP.TabIndex = 2;
    this.lcdP.Text = "000.000";
    this.lcdP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    // 
    // lcdAS
    // 
    this.lcdAS.BackColor = System.Drawing.Color.Transparent;
    this.lcdAS.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.lcdAS.Location = new System.Drawing.Point(270, 48);
    this.lcdAS.Name = "lcdAS";
    this.lcdAS.Size = new System.Drawing.Size(59, 40);
    this.lcdAS.TabIndex = 7;
    this.lcdAS.Text = "AS";
    this.lcdAS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // lcdNF
    // 
    this.lcdNF.BackColor = System.Drawing.Color.Transparent;
    this.lcdNF.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.lcdNF.Location = new System.Drawing.Point(270, 8);
    this.lcdNF.Name = "lcdNF";
    this.lcdNF.Size = new System.Drawing.Size(59, 40);
    this.lcdNF.TabIndex = 6;
    this.lcdNF.Text = "NF";
    this.lcdNF.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // label29
    // 
    this.label29.AutoSize = true;
    this.label29.BackColor = System.Drawing.Color.Transparent;
    this.label29.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.label29.Location = new System.Drawing.Point(3, 52);
    this.label29.Name = "label29";
    this.label29.Size = new System.Drawing.Size(43, 36);
    this.label29.TabIndex = 1;
    this.label29.Text = "T:";
    this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // label28
    // 
    this.label28.AutoSize = true;
    this.label28.BackColor = System.Drawing.Color.Transparent;
    this.label28.Font = new System.Drawing.Font("Microsoft Sans Serif", 22F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.label28.Location = new System.Drawing.Point(3, 12);
    this.label28.Name = "label28";
    this.label28.Size = new System.Drawing.Size(45, 36);
    this.label28.TabIndex = 0;
    this.label28.Text = "P:";
    this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // lcdTEXT
    // 
    this.lcdTEXT.BackColor = System.Drawing.Color.DarkOliveGreen;
    this.lcdTEXT.Dock = System.Windows.Forms.DockStyle.Fill;
    this.lcdTEXT.Font = new System.Drawing.Font("MS UI Gothic", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
    this.lcdTEXT.ForeColor = System.Drawing.Color.DarkBlue;
    this.lcdTEXT.Location = new System.Drawing.Point(0, 0);
    this.lcdTEXT.Name = "lcdTEXT";
    this.lcdTEXT.Size = new System.Drawing.Size(334, 97);
    this.lcdTEXT.TabIndex = 9;
    this.lcdTEXT.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // LCDwatchdog
    // 
    this.LCDwatchdog.Enabled = true;
    this.LCDwatchdog.Interval = 1000;
    this.LCDwatchdog.Tick += new System.EventHandler(this.LCDwatchdog_Tick);
    // 
    // delaytimer
    // 
    this.delaytimer.Tick += new System.EventHandler(this.delaytimer_Tick);
    // 
    // USB
    // 
    this.USB.DevicePath = "";
    this.USB.ProductId = 1;
    this.USB.VendorId = 8417;
    this.USB.OnDeviceRemoved += new System.EventHandler(this.USB_OnDeviceRemoved);
    this.USB.OnSpecifiedDeviceRemoved += new System.EventHandler(this.USB_OnSpecifiedDeviceRemoved);
    this.USB.OnDataRecieved += new UsbLibrary.DataRecievedEventHandler(this.USB_OnDataRecieved);
    this.USB.OnSpecifiedDeviceArrived += new System.EventHandler(this.USB_OnSpecifiedDeviceArrived);
    this.USB.OnDeviceArrived += new System.EventHandler(this.USB_OnDeviceArrived);
    this.USB.OnDataSend += new UsbLibrary.DataSendEventHandler(this.USB_OnDataSend);
    this.USB.OnDeviceloosed += new System.EventHandler(this.USB_OnDeviceloosed);
    // 
    // Controller
    // 
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
    this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(10)))), ((int)(((byte)(20)))));
    this.ClientSize = new System.Drawing.Size(334, 365);
    this.Controls.Add(this.LCDpanel);
    this.Controls.Add(this.tabControl1);
    this.Controls.Add(this.Stop);
    this.DoubleBuffered = true;
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
    this.MaximizeBox = false;
    this.Name = "Controller";
    this.ShowInTaskbar = false;
    this.Text = "電動フォーカス";
    this.Load += new System.EventHandler(this.Controller_Load);
    this.VisibleChanged += new System.EventHandler(this.Controller_VisibleChanged);
    this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Controller_FormClosed);
    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Controller_FormClosing);
    this.tabControl1.ResumeLayout(false);
    this.Preset.ResumeLayout(false);
    this.updownBox.ResumeLayout(false);
    this.updownBox.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.updownstep)).EndInit();
    this.presetgroup.ResumeLayout(false);
    this.presetgroup.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.preset3)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset2)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset1)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.preset0)).EndInit();
    this.AutoSample.ResumeLayout(false);
    this.AutoSample.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.shutter_period)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.scanwidth)).EndInit();
    this.ManualOperation.ResumeLayout(false);
    this.Setting.ResumeLayout(false);
    this.Setting.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.backlash)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.temp_offset)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.step_unit)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.BackStep)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.Span)).EndInit();
    this.LCDpanel.ResumeLayout(false);
    this.LCDpanel.PerformLayout();
    this.ResumeLayout(false);

  }
  #endregion

  /// <summary>
  /// Registration needs the real window handle, so it must follow base.OnHandleCreated.
  /// </summary>
  protected override void OnHandleCreated(EventArgs e)
  {
   base.OnHandleCreated(e);
   USB.RegisterHandle(this.Handle); ///<-- Allways remember to do this otherwise Windows wont know where to send the messages!
  }

  /// <summary>
  /// Messages the USB port recognises are consumed here and not passed to the base form.
  /// </summary>
  protected override void WndProc(ref Message m)
  {
  //  Listen for operating system messages
    if (USB != null)
    {
      if (USB.ParseMessages(ref m)) ///<-- Parse Windows messages
        return;   ///<-- Returns TRUE if this was a USB event
    
      base.WndProc(ref m);          ///<-- Pass message on to base form
    }
  }

  /// <summary>
  /// hrevision is zeroed before the search so old_rev is recomputed from the first status packet.
  /// get_controller blocks for up to about one second.
  /// </summary>
  private void Controller_Load(object sender, System.EventArgs e)
  {
    pForm.PCset.current.hrevision = 0;
    get_controller(pForm.PCset.current.p_ID, pForm.PCset.current.v_ID);
    if (!pForm.PCset.debug)
    {
      Set3.Visible = false;
      checkBox1.Visible = false;
    }
  }

  /// <summary>
  /// Sends Reset on every visibility change while connected. Dummy, which the watchdog also sends
  /// when no status arrives, is sent only when the form becomes visible.
  /// </summary>
  private void Controller_VisibleChanged(object sender, EventArgs e)
  {
    if (getdevice)
    {
      byte[] data;

      data = new byte[1];
      data[0] = (byte)USBcmd.Reset;
      USB.SpecifiedDevice.SendData(data);
      data = new byte[1];
      data[0] = (byte)USBcmd.Dummy;
      if (Visible) USB.SpecifiedDevice.SendData(data);
    }
  }

  /// <summary>
  /// Saves the scan width and window position. A user close is turned into a hide; other close
  /// reasons continue to Controller_FormClosed.
  /// </summary>
  private void Controller_FormClosing(object sender, FormClosingEventArgs e)
  {
    pForm.setting_menu_control_text(true);
    pForm.PCset.current.scanwidth = (double)scanwidth.Value;
    pForm.PCset.current.Controller_position = this.Location;
    if (e.CloseReason == CloseReason.UserClosing)
    {
      this.Visible = false;
      e.Cancel = true;
    }
  }

  /// <summary>
  /// Makes the Reset and Free sequence in Controller_FormClosed run only once, even when that
  /// method is invoked again.
  /// </summary>
  private bool passed = false;

  /// <summary>
  /// Marshalled to the UI thread because it may show a MessageBox.
  /// </summary>
  internal void Controller_FormClosed(object sender, FormClosedEventArgs e)
  {
    byte[] data;
    string message;

    if (this.InvokeRequired)
    {
      this.Invoke(new FormClosedEventHandler(this.Controller_FormClosed), new object[] { sender, e });
      return;
    }

    if (getdevice && !passed)
    {
      data = new byte[] { (byte)USBcmd.Reset };
      USB.SpecifiedDevice.SendData(data);

      // The hold is offered for release only when the origin is known and Windows is not shutting
      // down. No is the default button.
      if (e.CloseReason != CloseReason.WindowsShutDown && setval.is_org)
      {
        message = pForm.LC.get_message("フォーカスデバイスのホールドを解除しますか？");
        if (MessageBox.Show(message, this.Text,
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
          data = new byte[1];
          data[0] = (byte)USBcmd.Free;
          USB.SpecifiedDevice.SendData(data);
        }
      }
      passed = true;
    }
  }

  internal object RELCOM = null;
  /// <summary>
  /// Starts the background search, then polls getdevice ten times at 100 ms while pumping messages
  /// so a status packet can be decoded. If nothing answers it shows the not-connected LCD text and
  /// a message, but the search thread keeps running.
  /// </summary>
  private bool get_controller(string p_ID, string v_ID)
  {
    if (!getdevice)
    {
      this.p_ID = p_ID;
      this.v_ID = v_ID;
      Search = new System.Threading.Thread(new System.Threading.ThreadStart(get_controller_task));
      Search.IsBackground = true;
      Search.Start();
      for (int i = 0; i < 10; i++)
      {
        System.Threading.Thread.Sleep(Delay);
        Application.DoEvents();
        if (getdevice) break;
      }
      if (!getdevice)
      {
        draw_LCD();
        MessageBox.Show(pForm.LC.get_message("コントローラが接続されていません。"));
      }
    }
    return getdevice;
  }

  internal bool old_rev = false;

  /// <summary>
  /// Repeats search_target every Delay ms until stack_rs_data accepts a device.
  /// </summary>
  private void get_controller_task()
  {
    while (!getdevice)
    {
      search_target(p_ID, v_ID);
      System.Threading.Thread.Sleep(Delay);
    }
  }

  private System.Threading.Thread Search = null;
  /// <summary>
  /// After marshalling to the UI thread, nothing else is done for a generic arrival.
  /// </summary>
  private void USB_OnDeviceArrived(object sender, System.EventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(USB_OnDeviceArrived), new object[] { sender, e });
      return;
    }
  }

  /// <summary>
  /// Asks the newly matched device for a report. The status packet that follows decides in
  /// stack_rs_data whether it is accepted.
  /// </summary>
  private void USB_OnSpecifiedDeviceArrived(object sender, System.EventArgs e)
  {
    byte[] data;
    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(USB_OnSpecifiedDeviceArrived), new object[] { sender, e });
    }
    else
    {
      data = new byte[] { (byte)USBcmd.Dummy };
      send_data(data);
    }
  }

  private void USB_OnDeviceRemoved(object sender, System.EventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(USB_OnDeviceRemoved), new object[] { sender, e });
    }
  }

  /// <summary>
  /// Marks the device lost and disables the tabs. The search thread is not restarted here.
  /// </summary>
  private void USB_OnSpecifiedDeviceRemoved(object sender, System.EventArgs e)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(USB_OnSpecifiedDeviceRemoved), new object[] { sender, e });
    }
    else
    {
      getdevice = false;
      tabControl1.Enabled = false;
      draw_LCD();
    }
  }

  /// <summary>
  /// Data arrives on the library's thread. Invoke runs stack_rs_data synchronously on the UI
  /// thread, so setval is only written there.
  /// </summary>
  private void USB_OnDataRecieved(object sender, DataRecievedEventArgs args)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new DataRecievedEventHandler(USB_OnDataRecieved), new object[] { sender, args });
    }
    else
    {
      stack_rs_data(args);
    }
  }

  /// <summary>
  /// Sets the progress label from any thread. guardit clears it with an empty string.
  /// </summary>
  internal void progress(string s)
  {
    if (this.InvokeRequired)
    {
      this.Invoke(new subcall2(progress), new object[] { s });
    }
    else
    {
      proceed.Text = s;
    }
  }

  private void USB_OnDataSend(object sender, DataSendEventArgs args)
  {
  }

  private void USB_OnDeviceloosed(object sender, System.EventArgs e)
  {
  }

  /// <summary>
  /// Parses both ids as hexadecimal, then tries each matching device path. For each present device
  /// it waits up to 5 × 200 ms for a status packet to set getdevice, otherwise detaches that device
  /// and tries the next one.
  /// </summary>
  private void search_target(string P_ID, string V_ID)
  {
    int repeat = 5;
    USB.ProductId = int.Parse(P_ID, System.Globalization.NumberStyles.HexNumber);
    USB.VendorId = int.Parse(V_ID, System.Globalization.NumberStyles.HexNumber);
    ArrayList dev = USB.getMatchedDevices();

    foreach (string str in dev)
    {
      bool flag = false;
      USB.DevicePath = str;
      try
      {
        flag = USB.CheckMatchedDevicePresent();
      }
      catch { }
      if (flag)
      {
        for (int i = 0; i < repeat; i++)
        {
          Application.DoEvents();
          System.Threading.Thread.Sleep(200);
          if (getdevice) break;
        }
        if (!getdevice) USB.remove_specified_device();
      }
      if (getdevice)
        break;
    }
    dev.Clear();
    dev = null;
  }

  /// <summary>
  /// Writes a time-stamped line to the console only in debug mode.
  /// </summary>
  private void show_message(string msg)
  {
    if (pForm.PCset.debug)
      Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + msg);
  }

  /// <summary>
  /// Reads four bytes big-endian. For example 00 00 01 02 gives 258; a leading FF byte gives a
  /// negative two's-complement value.
  /// </summary>
  private int get32(byte[] b, int p)
  {
    int r = 0;
    for (int i = 0; i < 4; i++)
    {
      r <<= 8;
      r |= b[p + i];
    }
    return r;
  }

  /// <summary>
  /// Decodes one received packet by its first byte. Types 2 and 3 update setval directly; every
  /// other type is queued.
  /// </summary>
  private void stack_rs_data(DataRecievedEventArgs args)
  {
    switch (args.data[0])
    {
      case 2:
        bool wasorg;
        int pre, p;
        bool assumed_right_device;

        // Status packets must be exactly 45 bytes. Any other length leaves the switch without
        // being decoded or queued.
        if (args.data.Length == 45)
        {
          // The previous origin flag is kept so that old revisions can detect the moment the
          // origin is found.
          wasorg = setval.is_org;
          setval.current_position = get32(args.data, 1);
          // Bytes 18–19 hold the resolution in millionths of a millimetre. For example 0x00FC =
          // 252 gives mmpp 0.000252.
          setval.immpp = (args.data[18] << 8) | args.data[19];
          mmpp = setval.immpp / 1000000.0;
          setval.Dcurrent_position = step2position(setval.current_position);
          setval.is_shutter_open = args.data[5] == 0 ? false : true;
          // Hold is the low two bits of byte 6, the origin is bit 7, and newer revisions report
          // moving in bit 6.
          setval.is_hold = (args.data[6] & 3) == 0 ? false : true;
          setval.is_org = (args.data[6] & 128) == 0 ? false : true;
          setval.drive_mode = args.data[7];
          setval.step_size = args.data[8];
          setval.break_current = args.data[9];
          setval.release_time = args.data[10];
          setval.mirror_up = args.data[11];
          setval.direction = args.data[12];
          setval.temp_offset = args.data[13];
          // internal revision
          pForm.PCset.current.hrevision = (args.data[14] << 8) | args.data[15];
          setval.backstep = (args.data[16] << 8) | args.data[17];
          // Temperature is sent in tenths of a degree, so 235 becomes 23.5.
          setval.Temp = get32(args.data, 20) / 10.0;
          setval.span = get32(args.data, 24);
          // Each preset is clamped into the travel range, which runs 0..span, or span..0 when span
          // is negative. With span 18000, a preset of 20000 becomes 18000 and −5 becomes 0.
          for (int q = 0; q < 4; q++)
          {
            p = get32(args.data, 28 + q * 4);
            if (setval.span > 0)
            {
              if (p < 0)
                p = 0;
              else if (setval.span < p)
                p = setval.span;
            }
            else
            {
              if (p < setval.span)
                p = setval.span;
              else if (0 < p)
                p = 0;
            }
            setval.preset[q] = p;
          }
          // Backlash is built from byte 9 (high) and byte 12 (low), the same bytes also stored
          // above as break_current and direction.
          setval.backlash = (args.data[9] << 8) | args.data[12];
          // An out-of-range stride index, for example 12, is clamped to 9 so strides[step_size]
          // stays valid.
          pre = setval.step_size;
          if (pre >= strides.Length) pre = strides.Length - 1;
          setval.step_size = (byte)pre;
          draw_LCD();
          // Tells LCDwatchdog that a status arrived during this second, so it skips its Dummy
          // poll.
          LCDalready = true;
          assumed_right_device = false;
          // In debug mode only bits 4–6 of drive_mode are compared with the OEM id's high nibble.
          // Otherwise the low seven bits must equal the OEM id exactly.
          if (pForm.PCset.debug)
          {
            if ((setval.drive_mode & 0x70) == (pForm.OEMid & 0xF0))
              assumed_right_device = true;
          }
          else
          {
            if ((setval.drive_mode & 0x7f) == pForm.OEMid)
              assumed_right_device = true;
          }
          // This runs only for the first accepted packet. It enables the tabs, clears any overlay
          // text, and offers an origin search when none is known (Yes is the default).
          if (assumed_right_device && !getdevice)
          {
            getdevice = true;
            tabControl1.Enabled = true;
            if (lcdTEXT.Text.Trim() != "")
              SetLCD(" ");
            if (!setval.is_org)
            {
              string m;

              m = pForm.LC.get_message("フォーカスデバイスの原点検出をしますか？");
              if (MessageBox.Show(m, this.Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
              {
                byte[] data;
                data = new byte[] { (byte)USBcmd.Zero };
                USB.SpecifiedDevice.SendData(data);
              }
            }
          }
          old_rev = pForm.PCset.current.hrevision <= old_rev_no;
          if (old_rev)
          {
            // For old revisions the busy flag is inferred. Finding the origin clears it. Any other
            // change in position restarts the 10-tick countdown, so moving stays true until about
            // a second after the last reported change.
            if (!wasorg && setval.is_org)
            {
              setval.terminal_position = setval.current_position;  // 初期位置になっちゃうね。
              setval.moving = false;  
            }
            else if (setval.current_position != setval.terminal_position)
            {
              make_busy();
              setval.terminal_position = setval.current_position;
            }
          }
          else
          {
            setval.moving = (args.data[6] & 64) == 0 ? false : true;
          }
          // Recomputes the temperature compensation and its alarm from the fresh temperature.
          get_TCval();
          return;
        }
        break;
      // A 14-byte drive-parameter packet. setting2_loaded is what Set3_Click polls for.
      case 3:
        if (args.data.Length == 14)
        {
          setval.maxpps = (args.data[1] << 8) | args.data[2];
          setval.minpps = (args.data[3] << 8) | args.data[4];
          for (int i = 0; i < 3; i++) setval.TQs[i] = args.data[5 + i];
          for (int i = 0; i < 3; i++) setval.poffsets[i] = args.data[8 + i];
          setval.getback_rate = args.data[11];
          setval.tension_offset = args.data[12] / 100.0;
          setval.tension_offset2 = args.data[13] / 100.0;
          setting2_loaded = true;
          return;
        }
        break;
      // The payload is stored without its id byte. Entries more than 1000 ms older than now are
      // dropped, scanning backwards so RemoveAt does not skip items. The mutex is released in
      // finally even if an exception is swallowed.
      default:
        response buffer = new response(args.data[0], args.data.Length - 1);
        for (int r = 0; r < args.data.Length - 1; r++)
          buffer.body[r] = args.data[r + 1];
        try
        {
          resarrayinuse.WaitOne();
          resarray.Add(buffer);
          for (int i = resarray.Count - 1; i >= 0; i--)
          {
            response r = (response)resarray[i];
            if (Environment.TickCount - r.tick > 1000.0)
              resarray.RemoveAt(i);
          }
        }
        catch { }
        finally
        {
          resarrayinuse.ReleaseMutex();
        }
        break;
    }
  }

  /// <summary>
  /// Remaining delaytimer ticks before an old-revision device is treated as idle.
  /// </summary>
  private int Delaycount = 0;

  /// <summary>
  /// Only old revisions need this; newer ones report moving themselves.
  /// </summary>
  private void make_busy()
  {
    if (old_rev)
    {
      Delaycount = Multe;
      setval.moving = true;
    }
  }

  /// <summary>
  /// The post-decrement means that starting from 10 the flag clears on the eleventh tick, about 1.1
  /// s later.
  /// </summary>
  private void delaytimer_Tick(object sender, EventArgs e)
  {
    if (old_rev)
    {
      if (Delaycount-- <= 0)
      {
        setval.moving = false;
        Delaycount = 0;
      }
    }
  }

  /// <summary>
  /// Offset = factor × (current − reference temperature). With factor 0.01, 20 °C now and a 25 °C
  /// reference, it gives −0.05; a 0.03 threshold raises the alarm. Losing the origin switches
  /// compensation off and clears the flashing. It returns 0 when inactive.
  /// </summary>
  internal double get_TCval()
  {
    if (TCactive)
    {
      if (setval.is_org)
      {
        TC_value = pForm.PCset.current.TC_factor * (setval.Temp - TC_temp);
        TC_alarm = Math.Abs(TC_value) > pForm.PCset.current.TC_threshold;
        return TC_value;
      }
      else
      {
        TCactive = false;
        TC_alarm = false;
        TC_temp = 0;
        TC_Alarm();
      }
    }
    return 0;
  }

  /// <summary>
  /// Steps to millimetres, minus the user offset. For example 5000 × 0.001 − 1.5 = 3.5 mm.
  /// </summary>
  internal double step2position(int step)
  {
    return step * mmpp - pForm.PCset.current.offset;
  }

  /// <summary>
  /// Inverse of step2position. The cast truncates toward zero.
  /// </summary>
  internal int position2step(double position)
  {
    return (int)((position + pForm.PCset.current.offset) / mmpp);
  }

  /// <summary>
  /// The back-step distance is reserved at the top of travel unless no_margin is set.
  /// </summary>
  internal int margin()
  {
    int marginsize = 0;
    if (!pForm.PCset.current.no_margin)
      marginsize = setval.backstep;
    return marginsize;
  }

  /// <summary>
  /// Takes the digit after the "P" in the checked button's name. If no button is checked, the
  /// previous pointer is returned.
  /// </summary>
  private int which_selected()
  {
    foreach (Control ctl in presetgroup.Controls)
    {
      if (ctl.GetType().Name == "RadioButton" && ((RadioButton)ctl).Checked)
      {
        setval.pointer = int.Parse(ctl.Name.Substring(1, 1));
        break;
      }
    }
    return setval.pointer;
  }

  /// <summary>
  /// A value outside a control's Minimum or Maximum throws, and the catch then leaves the remaining
  /// presets and comments unchanged.
  /// </summary>
  internal void fill_PositionList()
  {
    try
    {
      preset0.Value = (decimal)step2position(get_preset(0));
      preset1.Value = (decimal)step2position(get_preset(1));
      preset2.Value = (decimal)step2position(get_preset(2));
      preset3.Value = (decimal)step2position(get_preset(3));
      comment1.Text = pForm.PCset.current.comments[0];
      comment2.Text = pForm.PCset.current.comments[1];
      comment3.Text = pForm.PCset.current.comments[2];
      comment4.Text = pForm.PCset.current.comments[3];
    }
    catch { }
  }

  /// <summary>
  /// Presets are capped at span minus margin for display. The stored value is not changed.
  /// </summary>
  private int get_preset(int no)
  {
    int maxpreset = setval.span - margin();
    if (setval.preset[no] > maxpreset)
      return maxpreset;
    else
      return setval.preset[no];
  }

  /// <summary>
  /// Big-endian writer, the counterpart of get32.
  /// </summary>
  private void put32(byte[] b, int p, int v)
  {
    b[p] = (byte)(v >> 24);
    b[p + 1] = (byte)((v >> 16) & 0xFF);
    b[p + 2] = (byte)((v >> 8) & 0xFF);
    b[p + 3] = (byte)(v & 0xFF);
  }

  /// <summary>
  /// Builds the 32-byte settings packet with the OEM id and a big-endian span and presets. Bytes 3
  /// and 6 are written last with the backlash high and low bytes, replacing break_current and
  /// direction written earlier.
  /// </summary>
  internal byte send_settings()
  {
    byte[] data = new byte[32];
    data[0] = (byte)USBcmd.Setting;
    data[1] = pForm.OEMid;
    data[2] = setval.step_size;
    data[3] = setval.break_current;
    data[4] = setval.release_time;
    data[5] = setval.mirror_up;
    data[6] = setval.direction;
    data[7] = setval.temp_offset;
    data[8] = (byte)(setval.immpp >> 8);
    data[9] = (byte)(setval.immpp & 0xFF);
    data[10] = (byte)(setval.backstep >> 8);
    data[11] = (byte)(setval.backstep & 0xFF);

    put32(data, 12, setval.span);
    for (int i = 0; i < 4; i++)
      put32(data, 16 + i * 4, setval.preset[i]);
    data[3] = (byte)(setval.backlash >> 8);
    data[6] = (byte)(setval.backlash & 0xFF);
    return send_data(data);
  }

  /// <summary>
  /// Same layout as the type-3 packet. Tension offsets are scaled by 100 and truncated to a byte,
  /// so 0.25 is sent as 25.
  /// </summary>
  private byte send_settings2()
  {
    byte[] data = new byte[14];
    data[0] = (byte)USBcmd.Setting2;
    data[1] = (byte)((setval.maxpps >> 8) & 0xFF);
    data[2] = (byte)(setval.maxpps & 0xFF);
    data[3] = (byte)((setval.minpps >> 8) & 0xFF);
    data[4] = (byte)(setval.minpps & 0xFF);
    for (int i = 0; i < 3; i++)
      data[5 + i] = setval.TQs[i];
    for (int i = 0; i < 3; i++)
      data[8 + i] = setval.poffsets[i];
    data[11] = (byte)(setval.getback_rate & 0xFF);
    data[12] = (byte)(setval.tension_offset * 100.0);
    data[13] = (byte)(setval.tension_offset2 * 100.0);
    return send_data(data);
  }

  /// <summary>
  /// Returns 201 while the shutter is open and 202 when the motor is not held. Targets beyond span
  /// minus margin need confirmation, and declining returns 0, the same as a launched send. A
  /// launched move starts the emulated busy period.
  /// </summary>
  internal byte send_move(int position)
  {
    byte[] data = new byte[5];
    if (setval.is_shutter_open == true)
      return 201;
    if (setval.is_hold == false)
      return 202;
    if (setval.span - margin() < position)
    {
      if (CWpush == true) CWpush = false;
      if (CCWpush == true) CCWpush = false;
      if (MessageBox.Show(pForm.LC.get_message("機構によっては、脱調する可能性があります。続行しますか？"), this.Text,
        MessageBoxButtons.YesNo) == DialogResult.No) return 0;
    }

    data[0] = (byte)USBcmd.Move;
    for (int i = 0; i < 4; i++)
    {
      byte v = (byte)(position >> (8 * (3 - i)) & 0xFF);
      data[1 + i] = v;
    }
    byte st = send_data(data);
    if (st == 0)
    {
      make_busy();
    }
    return st;
  }

  /// <summary>
  /// Sends a command that has no payload.
  /// </summary>
  private byte send_other(byte command)
  {
    byte[] data = new byte[1];
    data[0] = command;
    return send_data(data);
  }

  /// <summary>
  /// 0 means only that a sender thread was started, not that the device received the packet. 240
  /// means no device is attached; 200 follows an exception, which is shown to the user.
  /// </summary>
  internal byte send_data(byte[] data)
  {
    try
    {
      if (USB.SpecifiedDevice != null)
      {
        sendthread u = new sendthread(this, USB, data);
        u.setLCD += new SetText(SetLCD);
        System.Threading.Thread st = new System.Threading.Thread(new System.Threading.ThreadStart(u.send));
        st.Name = "Send" + data[0] + System.Environment.TickCount;
        st.Start();
        return 0;
      }
      else
        return 240;
    }
    catch (Exception ex)
    {
      MessageBox.Show(ex.ToString());
    }
    return 200;
  }

  private delegate void SetLCDCallback(string text);
  /// <summary>
  /// Empty text shows the numeric readout. The letter pairs mean origin G or N, hold H or F, auto A
  /// or manual M, shutter open O or closed C. Non-empty text overlays the panel; whitespace-only
  /// text hides the overlay.
  /// </summary>
  private void SetLCD(string text)
  {
    if (this.LCDpanel.InvokeRequired)
    {
      SetLCDCallback d = new SetLCDCallback(SetLCD);
      this.Invoke(d, new object[] { text });
    }
    else
    {
      if (text == "")
      {
        lcdTEXT.Visible = false;
        lcdP.Text = setval.Dcurrent_position.ToString("##0.000");
        lcdNF.Text = (setval.is_org ? "G" : "N") + (setval.is_hold ? "H" : "F");
        lcdT.Text = setval.Temp.ToString("##0.0");
        lcdAS.Text = (AUTO ? "A" : "M") + (setval.is_shutter_open ? "O" : "C");
      }
      else
      {
        lcdTEXT.Text = text.Trim();
        if (lcdTEXT.Text != "")
        {
          lcdTEXT.BringToFront();
          lcdTEXT.Visible = true;
          lcdTEXT.Text = text.Trim();
        }
        else
          lcdTEXT.Visible = false;
      }
    }
  }

  /// <summary>
  /// Moves one stride immediately. The timer then sends continuous CW2 commands, first after 500 ms
  /// and then every 250 ms, until the button is released.
  /// </summary>
  private void Forward_MouseDown(object sender, MouseEventArgs e)
  {
    if (e.Button == MouseButtons.Left)
    {
      if (!CCWpush)
      {
        CWpush = true;
        CWtimer.Interval = repeat_interval;
        one_click((byte)USBcmd.CW);
        CWtimer.Start();
      }
    }
  }

  /// <summary>
  /// Sends a move to the next multiple of the stride above the current position. With a 10-step
  /// stride, 1234 becomes (123 + 1) × 10 = 1240.
  /// </summary>
  private void Forward_MouseUp(object sender, MouseEventArgs e)
  {
    int sta = (int)(strides[setval.step_size] / mmpp);
    int tmp = (setval.current_position / sta + 1) * sta;
    send_move(tmp);

    CWpush = false;
    CWtimer.Stop();
  }

  /// <summary>
  /// Repeats only while this button is held and the opposite one is not.
  /// </summary>
  private void CWtimer_Tick(object sender, System.EventArgs e)
  {
    if (CWpush && !CCWpush)
    {
      one_click2((byte)USBcmd.CW2);
      CWtimer.Interval = repeat_interval2;
    }
  }

  /// <summary>
  /// The stride is converted to steps and truncated. For example 0.01 mm at 0.001 mm per step gives
  /// about 10 steps; the sign follows the command.
  /// </summary>
  private void one_click(byte CMD)
  {
    int st = (CMD == (byte)USBcmd.CW ? 1 : -1) * (int)(strides[setval.step_size] / mmpp);
    int tmp = setval.current_position + st;
    send_move(tmp);
  }
  /// <summary>
  /// Sends a bare continuous-jog command. The device decides the distance, and busy is emulated if
  /// the send launched.
  /// </summary>
  private void one_click2(byte CMD)
  {
    byte[] data = { CMD };
    if (send_data(data) == 0)
    {
      make_busy();
    }
  }

  /// <summary>
  /// Mirrors Forward_MouseDown for the minus direction.
  /// </summary>
  private void Backward_MouseDown(object sender, MouseEventArgs e)
  {
    if (e.Button == MouseButtons.Left)
    {
      if (!CWpush)
      {
        CCWpush = true;
        one_click((byte)USBcmd.CCW);
        CCWtimer.Interval = repeat_interval;
        CCWtimer.Start();
      }
    }
  }

  /// <summary>
  /// Releasing the button stops the repeat timer and clears CCWpush, which lets the plus button
  /// start again.
  /// </summary>
  private void Backward_MouseUp(object sender, MouseEventArgs e)
  {
    int sta = (int)(strides[setval.step_size] / mmpp);
    int s = setval.current_position / sta;
    int tmp = s * sta;
    CCWpush = false;
    CCWtimer.Stop();
  }

  private void CCWtimer_Tick(object sender, System.EventArgs e)
  {
    if (CCWpush && !CWpush)
    {
      one_click2((byte)USBcmd.CCW2);
      CCWtimer.Interval = repeat_interval2;
    }
  }

  private void Origin_Click(object sender, System.EventArgs e)
  {
    byte[] data = { (byte)USBcmd.Zero };
    send_data(data);
  }

  /// <summary>
  /// Set when a release was sent. For add-in releases it is set later by the Virtual_shutter
  /// thread, so it may still be false when Release_Click returns.
  /// </summary>
  internal bool Release_Click_res = false;
  /// <summary>
  /// Unless a capture is running or test mode is on, it restarts the image-wait worker. The
  /// built-in release is retried with 100 ms pauses while n counts down from 3, and when n reaches
  /// 0 the method returns with the flag false. An add-in release runs on rel_thrd, and the click is
  /// ignored while the previous one is still running.
  /// </summary>
  internal void Release_Click(object sender, System.EventArgs e)
  {
    string releaseAddin;
    byte[] data;
    int n;

    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(Release_Click), new object[] { sender, e });
      return;
    }

    Release_Click_res = false;
    releaseAddin = pForm.PCset.current.releaseAddin;
    if (!pForm.capture_start && !test)
    {
      if (image_wait != null && image_wait.IsAlive) image_wait.Abort();
      image_wait = new System.Threading.Thread(new System.Threading.ThreadStart(pForm.image_wait_worker));
      image_wait.IsBackground = true;
      image_wait.Start();
    }
    if (releaseAddin == "" || releaseAddin == "none")
    {
      data = new byte[] { (byte)USBcmd.Release };
      n = 3;
      while (send_data(data) != 0 && n > 0)
      {
        System.Threading.Thread.Sleep(Delay);
        n--;
      }
      if (n == 0) return;
      Release_Click_res = true;
      if (test)
      {
        Dai1math.shutter_sound();
        return;
      }
    }
    else
    {
      if (rel_thrd != null && rel_thrd.IsAlive) return;
      rel_thrd = new System.Threading.Thread(new System.Threading.ThreadStart(Virtual_shutter));
      rel_thrd.Start();
    }
  }

  /// <summary>
  /// With mirror-up, it first calls the add-in with time 0, waits 5 s, and fires the timed release
  /// only if that first call succeeded. Without mirror-up it makes one timed call. Any other
  /// mirror_up value fires nothing.
  /// </summary>
  private void Virtual_shutter()
  {
    string releaseAddin;

    releaseAddin = pForm.PCset.current.releaseAddin;

    if (setval.mirror_up == 1)
    {
      if (Dai1math.Virtual_shutter(releaseAddin, 0, test, ref RELCOM))
        Release_Click_res = true;
      System.Threading.Thread.Sleep(5000);
    }
    if ((setval.mirror_up == 1 && Release_Click_res == true) ||
      (setval.mirror_up == 0 && Release_Click_res == false))
    {
      if (Dai1math.Virtual_shutter(releaseAddin, setval.release_time, test, ref RELCOM))
        Release_Click_res = true;
    }
  }

  /// <summary>
  /// Stop lives outside the tab pages, so guardit never disables it.
  /// </summary>
  private void Stop_Click(object sender, System.EventArgs e)
  {
    byte[] data = { (byte)USBcmd.Stop };
    send_data(data);
  }

  /// <summary>
  /// Free releases the motor hold. send_move then refuses moves with 202 until the hold returns.
  /// </summary>
  private void unHold_Click(object sender, System.EventArgs e)
  {
    byte[] data = { (byte)USBcmd.Free };
    send_data(data);
  }

  /// <summary>
  /// Argument block for FlashWindowEx; field order follows the Win32 structure.
  /// </summary>
  public struct FLASHWINFO
  {
    public uint cbSize;               //size of the structure
    public IntPtr hwnd;  //handle of the window to be flashed
    public uint dwFlags;              //flashing flags
    public uint uCount;               //# of flashes
    public uint dwTimeout;            //cycle rate of flash (0 = system default rate)
  }

  /// <summary>
  /// Flag values for FlashWindowEx's dwFlags.
  /// </summary>
  public const UInt32 FLASHW_STOP = 0;
  public const UInt32 FLASHW_CAPTION = 1;
  public const UInt32 FLASHW_TRAY = 2;
  public const UInt32 FLASHW_ALL = 3;
  public const UInt32 FLASHW_TIMER = 4;
  public const UInt32 FLASHW_TIMERNOFG = 12;

  [DllImport("user32.dll")]
  static extern int FlashWindowEx(ref FLASHWINFO pwfi);

  /// <summary>
  /// Toggles sampling. If a run is active, it clears sampling_seq, waits for the thread while
  /// pumping messages, then returns to manual mode. Otherwise it needs a reference picture and an
  /// origin (or test mode). It reads the start, stride and count from the window that draw_LCD
  /// computed, and negates the stride when approaching from far to near.
  /// </summary>
  private void Auto_Click(object sender, System.EventArgs e)
  {
    int start;
    int stride;
    if (release_thread != null && release_thread.IsAlive)
    {
      if (relseq != null)
      {
        relseq.sampling_seq = false;

        while (release_thread != null && release_thread.IsAlive)
        {
          System.Threading.Thread.Sleep(Delay);
          Application.DoEvents();
        }
        release_thread = null;
        if (relseq != null) relseq.Dispose();
        relseq = null;
      }
      guardit(false);
    }
    else
    {
      if ((pForm.Originalpicture && setval.is_org) || test)
      {
        if (!pForm.capture_start) pForm.capturestart(sender, e);
        start = position2step(Double.Parse(start_point.Text));
        stride = (int)(Double.Parse(Stride.SelectedItem.ToString()) / mmpp);
        if (pForm.PCset.current.approach == false) stride = -stride; // 遠い方から近い方に移動

        relseq = new releasethread(this, start, int.Parse(NOofSample.Text), stride, pForm.PCset.current.waitting_time);
        release_thread = new System.Threading.Thread(new System.Threading.ThreadStart(relseq.sequence));
        release_thread.Start();
      }
      else if (pForm.Originalpicture == false)
        MessageBox.Show(pForm.LC.get_message("基準画像がありません。指定してから起動してください。"), this.Text);
      else
        MessageBox.Show(pForm.LC.get_message("原点がありません。原点検出を実行してください。"));
    }
  }

  internal delegate void subcall1(bool auto);
  internal delegate void subcall2(string s);
  /// <summary>
  /// Switches between automatic and manual control on the UI thread. If the Auto command cannot be
  /// launched it returns at once, leaving the controls and guardit_result unchanged. Other tabs are
  /// disabled wholesale; on the sampling tab SampleStart stays enabled so it can stop the run, and
  /// Stride is locked instead.
  /// </summary>
  internal void guardit(bool auto)
  {
    byte[] data;

    if (this.InvokeRequired)
    {
      this.Invoke(new subcall1(guardit), new object[] { auto });
      return;
    }

    guardit_result = false;
    if (getdevice)
    {
      if (auto)
      {
        data = new byte[] { (byte)USBcmd.Auto };
        if (send_data(data) != 0)
          return;
        SampleStart.Text = pForm.LC.get_message("サンプル停止");
        SampleStart.BackColor = Color.DarkRed;
        SampleStart.Refresh();
        pForm.eval_success = false;
        test_P = Double.Parse(lcdP.Text);
      }
      else
      {
        data = new byte[] { (byte)USBcmd.Manual };
        send_data(data);
        SampleStart.Text = pForm.LC.get_message("サンプル開始");
        SampleStart.BackColor = Color.Gray;
        SampleStart.Refresh();
      }
    }
    foreach (TabPage tbp in tabControl1.TabPages)
    {
      if (tbp.Name != "AutoSample")
        foreach (Control c in tbp.Controls)
          c.Enabled = !auto;
      else
      {
        shutter_period.Enabled = !auto;
        scanwidth.Enabled = !auto;
        Release2.Enabled = !auto;
        move2focus.Enabled = !auto;
        autofocus.Enabled = !auto;
        automove.Enabled = !auto;
        Stride.Lock = auto;
      }
    }
    progress("");
    AUTO = auto;
    guardit_result = true;
  }

  /// <summary>
  /// Saves the choice into the persisted settings straight away.
  /// </summary>
  private void automove_CheckedChanged(object sender, System.EventArgs e)
  {
    pForm.PCset.current.automove = automove.Checked;
  }

  /// <summary>
  /// Centres the sampling window on the current position. For 0.5 mm at 0.001 mm per step and
  /// position 5000, it gives 5250 and 4750; a 10-step stride gives hill 50 and 51 samples. When
  /// approach is false the ends and the stride sign swap, so hill stays positive. Ends beyond 0 or
  /// span minus margin are clamped and shown in dark red.
  /// </summary>
  private void draw_LCD()
  {
    int minRpos, maxRpos, stepwidth, scanwidth, hill, s;
    string msg = "";

    if (!getdevice)
      msg = pForm.LC.get_message("*コントローラ*%r%n未接続");
    else
    {
      scanwidth = (int)((double)this.scanwidth.Value / mmpp);
      if (SampleStart.BackColor != Color.DarkRed)    // サンプル中は機構情報変化させない
      {
        maxRpos = setval.current_position + scanwidth / 2;
        minRpos = setval.current_position - scanwidth / 2;
        if (pForm.PCset.current.approach == false)
        {
          maxRpos = setval.current_position - scanwidth / 2;
          minRpos = setval.current_position + scanwidth / 2;
        }
        stepwidth = (int)(strides[setval.step_size] / mmpp);
        if (pForm.PCset.current.approach == false)
          stepwidth = -stepwidth;
        hill = (maxRpos - minRpos) / stepwidth;
        minRpos = maxRpos - stepwidth * hill;

        s = setval.span - margin();

        if (maxRpos > s)
        {
          start_point.BackColor = Color.DarkRed;
          maxRpos = s;
        }
        else
          start_point.BackColor = Color.Gray;
        if (minRpos < 0)
        {
          terminal_point.BackColor = Color.DarkRed;
          minRpos = 0;
        }
        else
          terminal_point.BackColor = Color.Gray;
        start_point.Text = step2position(maxRpos).ToString("##0.000");
        terminal_point.Text = step2position(minRpos).ToString("##0.000");
        NOofSample.Text = (hill + 1).ToString();
      }
    }
    SetLCD(msg);
    // Sampling needs a known origin, the origin button is offered only without one, and
    // move-to-focus only when can_I_focusing finds a valid target.
    SampleStart.Enabled = setval.is_org;
    origin.Enabled = !setval.is_org;
    move2focus.Enabled = can_I_focusing() == int.MinValue ? false : true;
  }

  private void Light_ON()
  {
  }

  /// <summary>
  /// One-shot: restores the panel colours and stops itself.
  /// </summary>
  private void LCDtimer_Tick(object sender, System.EventArgs e)
  {
    LCDpanel.BackColor = lcdTEXT.BackColor = Color.DarkOliveGreen;
    LCDtimer.Stop();
  }

  /// <summary>
  /// The equality check stops a resend when AutoSample_ini sets the control to the value the device
  /// already has.
  /// </summary>
  private void shutter_period_ValueChanged(object sender, System.EventArgs e)
  {
    if (setval.release_time == (byte)shutter_period.Value) return;
    setval.release_time = (byte)shutter_period.Value;
    send_settings();
  }

  /// <summary>
  /// Moves to the stored preset, which may lie beyond the display cap that get_preset applies.
  /// </summary>
  private void GoThere_Click(object sender, System.EventArgs e)
  {
    send_move(setval.preset[which_selected()]);
  }

  /// <summary>
  /// After confirmation it overwrites the selected preset with the current step position and sends
  /// all settings.
  /// </summary>
  private void PresetHere_Click(object sender, System.EventArgs e)
  {
    if (MessageBox.Show(pForm.LC.get_message("プリセット位置を変更しても良いですか？"), this.Text,
      MessageBoxButtons.YesNo) == DialogResult.Yes)
    {
      setval.preset[which_selected()] = setval.current_position;
      fill_PositionList();
      send_settings();
    }
  }

  /// <summary>
  /// Validating any one preset box re-reads all four and sends them together.
  /// </summary>
  private void PresetNumeric_Click(object sender, System.EventArgs e)
  {
    setval.preset[0] = position2step((double)preset0.Value);
    setval.preset[1] = position2step((double)preset1.Value);
    setval.preset[2] = position2step((double)preset2.Value);
    setval.preset[3] = position2step((double)preset3.Value);
    send_settings();
  }

  /// <summary>
  /// The limits are set before filling so the displayed presets, already capped by get_preset, fall
  /// within range. A stored updownstep outside the control's range is ignored.
  /// </summary>
  private void Preset_Enter(object sender, System.EventArgs e)
  {
    decimal maxv = (decimal)step2position(setval.span - margin());
    decimal minv = (decimal)step2position(0);
    preset0.Maximum = maxv;
    preset1.Maximum = maxv;
    preset2.Maximum = maxv;
    preset3.Maximum = maxv;
    preset0.Minimum = minv;
    preset1.Minimum = minv;
    preset2.Minimum = minv;
    preset3.Minimum = minv;
    fill_PositionList();
    try
    {
      updownstep.Value = (decimal)pForm.PCset.current.updownstep;
    }
    catch { }
  }

  /// <summary>
  /// Comments are saved only when the preset tab loses focus.
  /// </summary>
  private void Preset_Leave(object sender, System.EventArgs e)
  {
    pForm.PCset.current.comments[0] = comment1.Text;
    pForm.PCset.current.comments[1] = comment2.Text;
    pForm.PCset.current.comments[2] = comment3.Text;
    pForm.PCset.current.comments[3] = comment4.Text;
  }

  private void Setting_Enter(object sender, System.EventArgs e)
  {
    if (!setting_entered) Setting_ini();  // Mono raises Enter on every focus change inside the page
    setting_entered = true;
  }

  /// <summary>
  /// Cleared on leaving, so the next real entry reloads the fields from setval.
  /// </summary>
  private bool setting_entered = false;

  private void Setting_Leave(object sender, System.EventArgs e)
  {
    setting_entered = false;
  }

  /// <summary>
  /// The temperature offset byte has a 128 bias and is in tenths, so 153 shows as 2.5 °C. A device
  /// value outside any control's range lands in the catch and shows the warning.
  /// </summary>
  private void Setting_ini()
  {
    if (!getdevice) return;
    // ----------
    try
    {
      MirrorUP.Checked = setval.mirror_up > 0;
      temp_offset.Value = ((decimal)(setval.temp_offset - 128)) / Multe;
      // ----------

      Span.Value = (decimal)(setval.span * mmpp);
      BackStep.Value = (decimal)(setval.backstep * mmpp);
      step_unit.Value = (decimal)setval.immpp / 1000;
      backlash.Value = (decimal)(setval.backlash * mmpp);
    }
    catch
    {
      MessageBox.Show(pForm.LC.get_message("設定に矛盾があります。（分解能の値に異常の可能性）") 
        + "\r\n" + pForm.LC.get_message("続行すると危険です！ 直ちに訂正してください。"), this.Text);
    }
  }

  /// <summary>
  /// Converts the panel back to device units (2.5 °C becomes 153; backlash in steps) and sends.
  /// </summary>
  private void Set1_Click(object sender, System.EventArgs e)
  {
    setval.mirror_up = (byte)(MirrorUP.Checked ? 1 : 0);
    setval.temp_offset = (byte)(temp_offset.Value * Multe + 128);
    setval.backlash = (int)((double)backlash.Value / mmpp);
    send_settings();
  }

  /// <summary>
  /// After confirmation, mmpp is recomputed first so span and back-step convert with the new
  /// resolution: 0.252 gives immpp 252 and mmpp 0.000252. Drive parameters are sent only when
  /// setting2_dirty is set, and the flag is cleared either way.
  /// </summary>
  private void Set2_Click(object sender, System.EventArgs e)
  {
    if (MessageBox.Show(pForm.LC.get_message("変更しても良いですか？"), this.Text,
      MessageBoxButtons.YesNo) == DialogResult.Yes)
    {
      setval.immpp = (int)(step_unit.Value * 1000);
      mmpp = setval.immpp / 1000000.0;
      setval.span = (int)((double)Span.Value / mmpp);
      setval.backstep = (int)((double)BackStep.Value / mmpp);
      setval.mirror_up = (byte)(MirrorUP.Checked ? 1 : 0);
      if (Stride.SelectedIndex >= 0) setval.step_size = (byte)Stride.SelectedIndex;
      setval.temp_offset = (byte)(temp_offset.Value * Multe + 128);

      send_settings();
      if (setting2_dirty)
        send_settings2();
    }
    setting2_dirty = false;
  }

  private void AutoSample_Enter(object sender, System.EventArgs e)
  {
    AutoSample_ini();
  }

  private void tabControl1_Enter(object sender, EventArgs e)
  {
    fill_PositionList();
  }

  /// <summary>
  /// Fills the stride list, then restores the scan width, auto flags and release time. The release
  /// time is clamped to 1–99 and sent back if clamping changed it. Setting SelectedIndex here
  /// triggers Stride_SelectedIndexChanged, which returns because the index already matches.
  /// </summary>
  private void AutoSample_ini()
  {
    decimal tmp = 0;
    try
    {
      Stride.Items.Clear();
      for (int i = 0; i < strides.Length; i++) Stride.Items.Add(strides[i].ToString("0.0000"));
      Stride.SelectedIndex = setval.step_size;
      scanwidth.Value = (decimal)pForm.PCset.current.scanwidth;
      tmp = setval.release_time;
      if (tmp < shutter_period.Minimum)
        tmp = shutter_period.Minimum;
      if (tmp > shutter_period.Maximum)
        tmp = shutter_period.Maximum;
      shutter_period.Value = tmp;
      automove.Checked = pForm.PCset.current.automove;
      autofocus.Checked = pForm.PCset.current.autofocus;
    }
    catch { }
    if (tmp != (decimal)setval.release_time)
    {
      setval.release_time = (byte)tmp;
      send_settings();
    }
  }

  /// <summary>
  /// Sends only a real change of stride index.
  /// </summary>
  private void Stride_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    if (Stride.SelectedIndex == setval.step_size)
      return;
    setval.step_size = (byte)Stride.SelectedIndex;
    send_settings();
  }

  private void PositionList_DoubleClick(object sender, System.EventArgs e)
  {
    GoThere_Click(sender, e);
  }

  /// <summary>
  /// Returns the focus target in steps, or int.MinValue while sampling, when no estimate exists, or
  /// when the target lies outside 0 to span minus margin.
  /// </summary>
  private int can_I_focusing()
  {
    int res = int.MinValue;

    if (SampleStart.Text != pForm.LC.get_message("サンプル停止") && !AUTO)
    {
      double e, v;
      if (test) e = test_P;
      else
      {
        if (pForm.PCset.current.autofocus)
          e = pForm.get_mean_focus(out v);
        else
        {
          if (pForm.Graph == null) e = double.MinValue;
          else e = pForm.Graph.focusHere;
        }
      }
      if (e != double.MinValue)
      {
        res = position2step(e);
        if (res < 0 || setval.span - margin() < res) res = int.MinValue;
      }
      else
        res = int.MinValue;
    }
    return res;
  }

  /// <summary>
  /// After a launched move it polls every 100 ms, up to waitting × 2 times, until the position
  /// matches and moving is false. Running out of polls, or a failed send, shows the failure
  /// message.
  /// </summary>
  private void move2focus_Click(object sender, System.EventArgs e)
  {
    double evalpoint, v;
    int tmp, i;

    if (this.InvokeRequired)
    {
      this.Invoke(new EventHandler(move2focus_Click), new object[] { sender, e });
      return;
    }
    if (can_I_focusing() == int.MinValue) return;

    evalpoint = test_P;
    if (!test)
    {
      if (pForm.PCset.current.autofocus)
      {
        evalpoint = pForm.get_mean_focus(out v);
        if (evalpoint == double.MinValue)
        {
          MessageBox.Show(pForm.LC.get_message("オートフォーカスに失敗しました。"), this.Text);
          return;
        }
      }
      else
      {
        if (pForm.Graph == null)
        {
          MessageBox.Show(pForm.LC.get_message("フォーカス評価画面が開いていません。"), this.Text);
          return;
        }
        evalpoint = pForm.Graph.focusHere;
      }
    }
    tmp = position2step(evalpoint);
    if (tmp < 0 || setval.span - margin() < tmp)
    {
      MessageBox.Show(pForm.LC.get_message("フォーカス位置が不正です。"), this.Text);
      return;
    }
    if (send_move(tmp) == 0)
    {
      i = pForm.PCset.current.waitting * 2;
      while (setval.current_position != tmp || setval.moving == true)
      {
        System.Threading.Thread.Sleep(Delay);
        Application.DoEvents();
        if (i-- <= 0) break;
      }
      if (i > 0) return;
    }
    MessageBox.Show(pForm.LC.get_message("評価位置への移動に失敗しました。"), this.Text);
  }

  /// <summary>
  /// Saves the width and recomputes the sampling window.
  /// </summary>
  private void scanwidth_ValueChanged(object sender, System.EventArgs e)
  {
    pForm.PCset.current.scanwidth = (double)scanwidth.Value;
    draw_LCD();
  }

  private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
  {
    test = checkBox1.Checked;
  }

  /// <summary>
  /// Set by each status packet and cleared by the watchdog, so two ticks without a status trigger a
  /// poll.
  /// </summary>
  private bool LCDalready = false;
  /// <summary>
  /// Runs every second. If no status arrived since the last tick and no sampling thread is running,
  /// it polls with Dummy. It also refreshes the compensation alarm while compensation is active.
  /// </summary>
  private void LCDwatchdog_Tick(object sender, EventArgs e)
  {
    byte[] data;

    if (LCDalready)
      LCDalready = false;
    else
    {
      if (release_thread != null && release_thread.IsAlive)
        return;
      data = new byte[1];
      data[0] = (byte)USBcmd.Dummy;
      send_data(data);
    }
    if (TCactive)
      TC_Alarm();
  }

  /// <summary>
  /// With a count of 0, FLASHW_TIMER flashes the caption and taskbar until a later FLASHW_STOP
  /// call. The Tempcomp button turns red or back to normal to match.
  /// </summary>
  private void TC_Alarm()
  {
    FLASHWINFO fInfo = new FLASHWINFO();

    fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(fInfo));
    fInfo.hwnd = this.Handle;
    fInfo.uCount = 0;
    fInfo.dwTimeout = 0;
    if (TC_alarm)
    {
      fInfo.dwFlags = FLASHW_ALL | FLASHW_TIMER;
      Tempcomp.BackColor = Color.Red;
    }
    else
    {
      fInfo.dwFlags = FLASHW_STOP;
      Tempcomp.BackColor = Color.WhiteSmoke;
    }
    FlashWindowEx(ref fInfo);
  }

  /// <summary>
  /// TC_temp is the reference temperature the compensation is measured from. TC_value and TC_alarm
  /// are recomputed by get_TCval.
  /// </summary>
  internal bool TCactive = false;
  internal double TC_temp = 0;
  internal double TC_value = 0;
  internal bool TC_alarm = false;

  /// <summary>
  /// Requests the drive parameters and waits up to 10 × 100 ms for the type-3 packet before opening
  /// the dialog.
  /// </summary>
  private void Set3_Click(object sender, System.EventArgs e)
  {
    setting2_loaded = false;
    byte[] data = { (byte)USBcmd.Setting2 };
    if (send_data(data) == 0)
    {
      for (int i = 0; i < 10 && !setting2_loaded; i++)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(Delay);
      }
      if (!setting2_loaded)
      {
        MessageBox.Show(pForm.LC.get_message("コントローラの応答がありません。"));
        return;
      }
      Setting2 f = new Setting2(this);
      pForm.MoveToScreen(f, pForm.get_screen(this), new Point(this.Left + 25, this.Top + 25), f.ClientSize);
      f.ShowDialog();
      f.Dispose();
      f = null;
    }
  }

  /// <summary>
  /// Opens the temperature compensation dialog modally, offset from this window.
  /// </summary>
  private void Tempcomp_Click(object sender, EventArgs e)
  {
    tempcompensat f = new tempcompensat(this);
    pForm.MoveToScreen(f, pForm.get_screen(this), new Point(this.Left + 25, this.Top + 25), f.ClientSize);
    f.ShowDialog();
    f.Dispose();
    f = null;
  }

  /// <summary>
  /// setting2_dirty makes Set2_Click also send the drive parameters. setting2_loaded is set when a
  /// type-3 packet arrives.
  /// </summary>
  internal bool setting2_dirty = false;
  private bool setting2_loaded = false;
  private void updownstep_Validated(object sender, EventArgs e)
  {
    pForm.PCset.current.updownstep = (double)updownstep.Value;
  }

  /// <summary>
  /// Moves down by the saved up/down step converted to steps; send_move applies its usual checks.
  /// </summary>
  private void DOWNbutton_Click(object sender, EventArgs e)
  {
    int st = (int)(pForm.PCset.current.updownstep / mmpp);
    int tmp = setval.current_position - st;
    send_move(tmp);
  }

  private void UPbutton_Click(object sender, EventArgs e)
  {
    int st = (int)(pForm.PCset.current.updownstep / mmpp);
    int tmp = setval.current_position + st;
    send_move(tmp);
  }

  /// <summary>
  /// Page Down and Page Up step by Increment only when the result stays within limits. At the
  /// minimum, Page Down does nothing.
  /// </summary>
  private void numericUpDown_KeyDown(object sender, KeyEventArgs e)
  {
    if (e.KeyCode != Keys.Next && e.KeyCode != Keys.Prior)
      return;

    NumericUpDown nud = (NumericUpDown)sender;
    if (e.KeyCode == Keys.Next)
    {
      if (nud.Minimum <= (nud.Value - nud.Increment))
        nud.Value -= nud.Increment;
    }
    else
    {
      if (nud.Maximum >= (nud.Value + nud.Increment))
        nud.Value += nud.Increment;
    }
  }

  /// <summary>
  /// Enter checks the radio button that comes just before the focused one in the parent's Controls
  /// order. With the order P3, P2, P1, P0, Enter on P0 checks P1, and on P3 it does nothing.
  /// </summary>
  private void radiobutton_KeyDown(object sender, KeyEventArgs e)
  {
    if (e.KeyCode != Keys.Return) return;

    RadioButton rb = (RadioButton)sender;
    Control c = rb.Parent;
    RadioButton b = null;
    foreach (Control ctrl in c.Controls)
    {
      if (typeof(RadioButton).Equals(ctrl.GetType()))
      {
        if (rb.Name == ctrl.Name)
        {
          if (b != null)
          {
            b.Checked = true;
            return;
          }
          break;
        }
        b = (RadioButton)ctrl;
      }
    }
    if (!(b is null)) b.Checked = true;
  }

  /// <summary>
  /// Saves the choice, which can_I_focusing and move2focus_Click read from the settings.
  /// </summary>
  private void autofocus_CheckedChanged(object sender, EventArgs e)
  {
    pForm.PCset.current.autofocus = autofocus.Checked;
  }
 }
}
