/*
 * Runs the Controller window against the device behind its UsbHidPort. Each test gets a fresh
 * Focuser whose origin question is answered yes, and it opens the controller through the settings
 * menu. It then waits up to 10 s until the device is found, at its origin and still. Dispose
 * answers later questions with no and disposes both objects. The tests drive buttons, tabs and
 * device commands, and they poll the controller's settings or LCD labels with PumpUntil.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace mivoTro.Tests
{
	public class ControllerTests : IDisposable
	{
		private Focuser f;
		private Controller ctrl;

		public ControllerTests()
		{
			TestSetup.Answer(DialogResult.Yes);			// find the origin
			f = new Focuser();
			f.PCset.current.waitting = 100;
			TestSetup.Call(f, "setting_menu_control_Click", null, EventArgs.Empty);
			ctrl = f.ctrl;
			Assert.True(TestSetup.PumpUntil(() => ctrl.getdevice && ctrl.setval.is_org && !ctrl.setval.moving, 10000));
		}

		public void Dispose()
		{
			TestSetup.Answer(DialogResult.No);
			ctrl.Dispose();
			f.Dispose();
		}

		/// <summary>
		/// Waits up to 15 s for the controller to report the given step with no motion.
		/// </summary>
		private bool Arrived(int step)
		{
			return TestSetup.PumpUntil(() => ctrl.setval.current_position == step && !ctrl.setval.moving, 15000);
		}

		[Fact]
		public void FindsTheDeviceAndItsOrigin()
		{
			Assert.Contains(TestSetup.Messages, m => m.Contains(f.LC.get_message("フォーカスデバイスの原点検出をしますか？")));
			TestSetup.Pump(300);
			Assert.Equal("0.000", TestSetup.Find<Label>(ctrl, "lcdP").Text);
			Assert.Equal("GH", TestSetup.Find<Label>(ctrl, "lcdNF").Text);
			Assert.Equal("MC", TestSetup.Find<Label>(ctrl, "lcdAS").Text);
			Assert.InRange(double.Parse(TestSetup.Find<Label>(ctrl, "lcdT").Text), 19.5, 20.0);	// cooling from 20.0
		}

		[Fact]
		public void MovesJogsAndGoesToAPreset()
		{
			Assert.Equal(0, ctrl.send_move(2000));
			Assert.True(Arrived(2000));
			// Positions are in steps: 2000 shows as 2.000, and the 0.1 mm jog lands on 2100.
			Assert.Equal("2.000", TestSetup.Find<Label>(ctrl, "lcdP").Text);
			TestSetup.Find<Button>(ctrl, "UPbutton").PerformClick();		// +0.1 mm
			Assert.True(Arrived(2100));
			TestSetup.Find<RadioButton>(ctrl, "P1").Checked = true;
			TestSetup.Find<Button>(ctrl, "GoThere").PerformClick();			// preset 1 = 10 mm
			Assert.True(Arrived(10000));
			Assert.Equal(ctrl.setval.backstep, ctrl.margin());				// the margin is kept unless no_margin
			f.PCset.current.no_margin = true;
			Assert.Equal(0, ctrl.margin());
		}

		[Fact]
		public void ReleaseOpensAndClosesTheShutter()
		{
			ctrl.Release_Click(this, EventArgs.Empty);
			Assert.True(ctrl.Release_Click_res);
			Assert.True(TestSetup.PumpUntil(() => ctrl.setval.is_shutter_open, 2000));
			// 201 is the refusal while the shutter is open; 202 in a later test is the refusal
			// while the device is not holding.
			Assert.Equal(201, ctrl.send_move(500));							// refused while the shutter is open
			Assert.True(TestSetup.PumpUntil(() => !ctrl.setval.is_shutter_open, 3000));
			TestSetup.Pump(200);
			Assert.Equal("MC", TestSetup.Find<Label>(ctrl, "lcdAS").Text);
		}

		[Fact]
		public void SettingsGoToTheDeviceAndComeBack()
		{
			settings s = ctrl.setval;
			s.span = 40000;
			s.backstep = 250;
			s.release_time = 3;
			s.preset[2] = 12345;
			ctrl.setval = s;
			Assert.Equal(0, ctrl.send_settings());
			// Clearing span locally shows that the 40000 that comes back was read from the device
			// and was not left over.
			ctrl.setval.span = 0;
			Assert.True(TestSetup.PumpUntil(() => ctrl.setval.span == 40000, 3000));
			Assert.Equal(250, ctrl.setval.backstep);
			Assert.Equal(3, ctrl.setval.release_time);
			Assert.Equal(12345, ctrl.setval.preset[2]);

			Setting2 s2 = new Setting2(ctrl);
			s2.Show();
			TestSetup.Find<NumericUpDown>(s2, "value0").Value = 1500;		// max pps
			TestSetup.Find<Button>(s2, "OK").PerformClick();
			Assert.True(ctrl.setting2_dirty);
			TestSetup.Find<TabControl>(ctrl, "tabControl1").SelectedIndex = 3;
			TestSetup.Pump(200);
			// The yes answer set in the constructor through TestSetup.Answer also answers
			// Set2_Click's question.
			TestSetup.Call(ctrl, "Set2_Click", null, EventArgs.Empty);		// answered yes
			Assert.False(ctrl.setting2_dirty);
			Assert.Equal(3, ctrl.setval.step_size);							// Auto tab never opened: step size kept
			TestSetup.Pump(500);
			ctrl.setval.maxpps = 0;
			// A Setting2 command with no payload asks the device for its stored values, which must
			// bring maxpps back to 1500.
			ctrl.send_data(new byte[] { (byte)Controller.USBcmd.Setting2 });
			Assert.True(TestSetup.PumpUntil(() => ctrl.setval.maxpps == 1500, 3000));
		}

		[Fact]
		public void UnholdRefusesMovesAndAFailedCommandIsShown()
		{
			TestSetup.Find<TabControl>(ctrl, "tabControl1").SelectedIndex = 2;
			TestSetup.Pump(200);
			TestSetup.Find<Button>(ctrl, "unHold").PerformClick();
			Assert.True(TestSetup.PumpUntil(() => !ctrl.setval.is_hold, 2000));
			Assert.Equal(202, ctrl.send_move(500));
			// Sent directly, this Move reaches the device, which refuses it while not holding, and
			// the failed result must then show on the LCD. The bytes 0, 0, 1, 0 are a big-endian
			// target of 256.
			ctrl.send_data(new byte[] { (byte)Controller.USBcmd.Move, 0, 0, 1, 0 });
			Label lcd = ctrl.lcdTEXT;
			Assert.True(TestSetup.PumpUntil(() => lcd.Visible && lcd.Text == f.LC.get_message("コマンドが失敗しました。"), 3000));
		}

		[Fact]
		public void AMissingAnswerIsShownOnTheLCD()
		{
			// After Dispose the device thread stops, so the Stop below gets no answer.
			ctrl.USB.SpecifiedDevice.Dispose();								// the device stops answering
			ctrl.send_data(new byte[] { (byte)Controller.USBcmd.Stop });
			Label lcd = ctrl.lcdTEXT;
			Assert.True(TestSetup.PumpUntil(() => lcd.Visible && lcd.Text == f.LC.get_message("コントローラの応答がありません。"), 3000));
		}

		[Fact]
		public void AutoSamplingInTestModeReleasesAtEachPositionAndReturns()
		{
			ctrl.send_move(5000);
			Assert.True(Arrived(5000));
			f.PCset.current.waitting_time = 0;
			TestSetup.Find<CheckBox>(ctrl, "checkBox1").Checked = true;		// test mode
			TestSetup.Find<TabControl>(ctrl, "tabControl1").SelectedIndex = 1;
			TestSetup.Pump(200);
			TestSetup.Find<NumericUpDown>(ctrl, "scanwidth").Value = 0.1M;
			TestSetup.Find<ComboBox>(ctrl, "Stride").SelectedIndex = 5;			// 0.05 mm
			TestSetup.Find<NumericUpDown>(ctrl, "shutter_period").Value = TestSetup.Find<NumericUpDown>(ctrl, "shutter_period").Minimum;
			TestSetup.Pump(300);
			// A 0.1 mm scan at a 0.05 mm stride gives 3 samples.
			Assert.Equal("3", TestSetup.Find<Control>(ctrl, "NOofSample").Text);
			TestSetup.Find<Button>(ctrl, "SampleStart").PerformClick();
			Assert.True(TestSetup.PumpUntil(() => ctrl.relseq != null && ctrl.relseq.sampling_seq, 2000));
			// The sequence must start within 2 s and end within 30 s. After that the evaluation
			// must have succeeded and the focuser must return to its start at 5000.
			Assert.True(TestSetup.PumpUntil(() => ctrl.relseq == null || !ctrl.relseq.sampling_seq, 30000));
			Assert.True(f.eval_success);
			Assert.True(Arrived(5000));
		}

		[Fact]
		public void MoveToFocusGoesToTheEvaluatedPosition()
		{
			ctrl.test = true;
			ctrl.test_P = 1.5;
			TestSetup.Call(ctrl, "move2focus_Click", null, EventArgs.Empty);
			// This is asserted with no pumping, so in test mode current_position is already
			// updated when the click returns.
			Assert.Equal(1500, ctrl.setval.current_position);
		}

		[Fact]
		public void TemperatureCompensationRaisesTheAlarm()
		{
			tempcompensat tc = new tempcompensat(ctrl);
			tc.Show();
			TestSetup.Find<Button>(tc, "Start").PerformClick();
			Assert.True(ctrl.TCactive);
			Assert.InRange(ctrl.TC_temp, 19.5, 20.0);
			ctrl.USB.SpecifiedDevice.Temperature = 30.0;					// 10 degrees * 0.01 mm > 0.05 mm
			// The alarm shows as the Tempcomp button turning red; get_TCval must then be 0.1 mm to
			// two decimals.
			Assert.True(TestSetup.PumpUntil(() => TestSetup.Find<Button>(ctrl, "Tempcomp").BackColor == Color.Red, 4000));
			Assert.Equal(0.1, ctrl.get_TCval(), 2);
			tc.Dispose();
		}
	}
}
