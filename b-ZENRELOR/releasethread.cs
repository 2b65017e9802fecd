/*
 * Runs a stepped capture sequence on the controller. It moves to a start step, then for each of
 * sampleN samples triggers a release, waits for the shutter to open and close, and steps the
 * target down by stepN. Every wait polls in 100 ms steps against a tick budget and stops as soon
 * as isActive turns false. At the end it either moves to a computed focus position or returns to
 * where it started, then releases the guard and disposes itself.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace mivoTro
{
	/// <summary>
	/// Controllerのスレッド操作と手動操作をスレッドとして実行する。
	/// </summary>
	class releasethread:IDisposable
	{
		private bool disposed;
		Controller ctrl;
		int startP;
		int sampleN;
		int stepN;
		/// <summary>
		/// Seconds of pause before each release, replaced by the constructor argument and
		/// multiplied by 1000 against Environment.TickCount.
		/// </summary>
		int waitting_time = 2;
		/// <summary>
		/// Set after a release while capture runs and cleared only through Releasewait; volatile so
		/// the polling loop sees a change made on another thread.
		/// </summary>
		volatile bool wait;
		byte[] cmd = new byte[1];
		string dll;
		int expose;
		settings setval;
		int start_position;
		/// <summary>
		/// Must stay true for isActive to hold; clearing it from outside ends every wait loop and
		/// the sample loop at their next check.
		/// </summary>
		internal bool sampling_seq;

		internal releasethread( Controller ctrl , int startP, int sampleN, int stepN, int wait)
		{
			this.ctrl = ctrl;
			setval = ctrl.setval;
			this.startP = startP;
			this.sampleN = sampleN;
			this.stepN = stepN;
			this.waitting_time = wait;
			// Release add-in name; when it equals "" or "none", the sequence itself confirms from
			// setval that the shutter opened and closed.
			dll = ctrl.pForm.PCset.current.releaseAddin;
			expose = setval.release_time;
		}

		/// <summary>
		/// Only an explicit Dispose releases the controller guard; the finalizer passes false and
		/// leaves the controller alone, and the disposed flag turns repeat calls into no-ops.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (!this.disposed)
			{ // リソースの解放を未実施の場合
				if (disposing)
				{
					ctrl.guardit(false);
				}
				disposed = true; // リソースの解放を実行済みに設定
			}
		}
		// 実装：IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		~releasethread()
		{
			Dispose(false);
		}

		void Wait() {
			wait = true; 
		}
		internal void Releasewait() {
			wait = false;
		}
		internal bool isWait {
			get {
				return wait; 
			}
		}
		internal void sequence()
		{
			int start_timer;
			// These early returns happen before the guard is taken, so nothing needs releasing.
			if (!ctrl.getdevice) return;
			setval = ctrl.setval;
			if (!setval.is_org)
			{
				MessageBox.Show(ctrl.LC.get_message("原点がありません。原点検出を実行してください。"));
				return;
			}
			if (setval.is_shutter_open)
			{
				MessageBox.Show(ctrl.LC.get_message("シャターが可動中です。終了するまで実行できません。"));
				return;
			}
			sampling_seq = true;
			ctrl.guardit(true);
			// Gives the controller 25 ms to report whether the guard was taken before
			// guardit_result is read.
			Thread.Sleep(25);
			if (!ctrl.guardit_result)
			{
				return;
			}
			ctrl.pForm.Autostart = DateTime.Now;
			start_position = setval.current_position;
			int Timeout;
			if (ctrl.send_move(startP) == 0)
			{
				ctrl.progress("0/" + sampleN.ToString());
				// Timeout counts 100 ms polls, so a waitting of 50 allows about 5 seconds.
				Timeout = ctrl.pForm.PCset.current.waitting;
				while ((startP != setval.current_position || setval.moving) && isActive())
				{
					Thread.Sleep(100);
					Application.DoEvents();
					setval = ctrl.setval;
					if (Timeout-- <= 0)
					{
						moving_error(startP);
						break;
					}
				}
				bool returnToStart = true;
				// A positive Timeout here means the start step was reached rather than timed out.
				if (Timeout > 0 && isActive())
				{
					int ii;
					for (ii = 0; ii < sampleN; ii++)
					{
						start_timer = Environment.TickCount;
						setval = ctrl.setval;
						// With mirror_up at 0, each release is preceded by a pause, e.g. 2 gives
						// 2000 ms; otherwise start_timer already lies in the past and there is no
						// pause.
						if (setval.mirror_up == 0) start_timer += waitting_time * 1000;
						while (start_timer > Environment.TickCount && isActive())
						{
							Thread.Sleep(100);
							Application.DoEvents();
						}
						if (!isActive()) break;

						ctrl.progress((ii + 1).ToString() + "/" + sampleN.ToString());

						Timeout = ctrl.pForm.PCset.current.waitting;
						// Reset first so the loop below waits for this release's own result.
						ctrl.Release_Click_res = false;
						ctrl.Release_Click(this, new EventArgs());
						while (!ctrl.Release_Click_res && isActive())
						{
							Thread.Sleep(100);
							if (Timeout-- <= 0)
							{
								MessageBox.Show(ctrl.LC.get_message("シャッター動作不良"));
								break;
							}
						}
						if (Timeout <= 0 || !isActive()) break;

						setval = ctrl.setval;
						if (dll.Equals("") || dll.Equals("none"))
						{
							Timeout = ctrl.pForm.PCset.current.waitting;
							while (!setval.is_shutter_open && isActive())
							{
								Thread.Sleep(100);
								Application.DoEvents();
								setval = ctrl.setval;
								if (Timeout-- <= 0)
								{
									MessageBox.Show(ctrl.LC.get_message("シャッター・オープン確認待ちタイムアウト") + "\r\n" + setval.is_shutter_open.ToString());
									break;
								}
							}
							if (Timeout <= 0 || !isActive()) break;
						}

						setval = ctrl.setval;
						// Records the position of the exposure just taken, in steps and converted.
						setval.previous_position = setval.current_position;
						setval.Dprevious_position = ctrl.step2position(setval.previous_position);
						ctrl.setval = setval;

						if (ctrl.pForm.capture_start && !ctrl.test)
						{
							Wait(); 
						}

						if (dll.Equals("") || dll.Equals("none"))
						{
							// The close timeout grows with exposure: release_time 3, mirror up and
							// waitting 50 give 30 + 50 + 50 = 130 polls.
							Timeout = setval.release_time * 10 +(setval.mirror_up>0 ? 50 : 0)+ ctrl.pForm.PCset.current.waitting;
							while (setval.is_shutter_open && isActive())
							{
								Thread.Sleep(100);
								Application.DoEvents();
								setval = ctrl.setval;
								if (Timeout-- <= 0)
								{
									MessageBox.Show(ctrl.LC.get_message("シャッター・クローズ確認待ちタイムアウト") + "\r\n" + setval.is_shutter_open.ToString());
									break;
								}
							}
							if (Timeout <= 0 || !isActive()) break;
						}
						while (wait && isActive())
						{
							Thread.Sleep(100);
							Application.DoEvents();
						}
						if (!isActive()) break;

						if (ii < sampleN - 1)
						{
							// Each sample except the last moves the target down, e.g. 1000 with
							// stepN 50 gives 950.
							startP -= stepN;
						}
						else
						{
							if (ctrl.pForm.PCset.current.automove)
							{
								ctrl.progress("Auto Move");
								double P;
								double S;
								if (ctrl.test)
								{
									P = ctrl.test_P;
								}
								else
								{
									if (!ctrl.pForm.PCset.current.autofocus)
									{
										if (ctrl.pForm.Graph == null)
										{
											MessageBox.Show(ctrl.LC.get_message("フォーカス評価画面が開いていません。"), ctrl.Text);
											break;
										}
										P = ctrl.pForm.Graph.focusHere;
									}
									else
									{
										P = ctrl.pForm.get_mean_focus(out S);
										if (P == double.MinValue)
										{
											MessageBox.Show(ctrl.LC.get_message("オートフォーカスに失敗しました。"), ctrl.Text);
											break;
										}
									}
								}
								startP = ctrl.position2step(P);
								// The focus step must lie within 0 to span minus margin.
								if (startP < 0 || setval.span - ctrl.margin() < startP)
								{
									MessageBox.Show(ctrl.LC.get_message("フォーカス位置が不正です。"), ctrl.Text);
									break;
								}
								ctrl.pForm.eval_success = true;
							}
							else
							{
								ctrl.pForm.eval_success = true;
								// Leaves before the final move, so ii stays at sampleN − 1 and the
								// sequence returns to the start position.
								break;
							}
						}
						if (ctrl.send_move(startP) != 0) break;

						Timeout = ctrl.pForm.PCset.current.waitting;
						while ((startP != setval.current_position || setval.moving) && isActive())
						{
							Thread.Sleep(100);
							Application.DoEvents();
							setval = ctrl.setval; 
							if (Timeout-- <= 0)
							{
								moving_error(startP);
								break;
							}
						}
						if (Timeout <= 0 || !isActive()) break;
					}
					// True only when the loop ended early; the automove path completes every pass
					// and stays at the focus step.
					returnToStart = ii < sampleN;
				}
				if (returnToStart)
				{
					Timeout = ctrl.pForm.PCset.current.waitting;
					// First lets any running move finish, then resends the move to start_position
					// whenever the motor is idle until it arrives.
					while(setval.moving && Timeout-- > 0)
					{
						Thread.Sleep(100);
						Application.DoEvents();
						setval = ctrl.setval; 
					}
					Timeout = ctrl.pForm.PCset.current.waitting;
					while (start_position != setval.current_position || setval.moving)
					{
						if( !setval.moving )ctrl.send_move(start_position);
						Thread.Sleep(100);
						Application.DoEvents();
						setval = ctrl.setval;
						if (Timeout-- <= 0)
						{
							moving_error(start_position);
							break;
						}
					}
				}
			}
			// The guard is released here and again through Dispose.
			ctrl.guardit(false);
			if (ctrl.pForm.capture_start)
			{
				ctrl.pForm.capturestart("RELEASE", new EventArgs());
			}
			sampling_seq = false;
			this.Dispose();
		}

		void moving_error(int target)
		{
			// Shows the error only while the sequence is active, so an aborted run stays silent.
			if (isActive())
			{
				string msg = "\r\ntarget:" + target.ToString() + " - actual:" + setval.current_position.ToString();
				MessageBox.Show(ctrl.LC.get_message("移動に失敗しました。") + msg, ctrl.Text);
			}
		}
		bool is_nearby(int p1, int p2) {
			int m = Math.Abs(p1-p2);
			return m < 2;
		}
		bool isActive()
		{
			// The sequence runs only while capture is on or test mode is set, and sampling_seq is
			// still true.
			return (ctrl.pForm.capture_start || ctrl.test) && sampling_seq;
		}

	}
}
