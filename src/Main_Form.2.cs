/*
 * Handles the main form's controls for programming a device's registers. Register words come from
 * the Reg array and go out through WriteToDevice, one register at a time or all at once. The
 * frequency sweep and hop loops set VCOFreqBox, call BuildRegisters and write the changed
 * registers at each step, running on the UI thread with Application.DoEvents. Their stop handlers
 * end the loops by clearing SweepActive or HopActive. Other parts save and reload control states
 * as text lines, read back a word over the SDP session, drive GPIO lines, and keep warnings and
 * input modes in step with the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using sdpApi1;

namespace ADF41510
{
	public partial class Main_Form
	{
		/// <summary>
		/// Shows IntNModeWarning when the mode choice disagrees with the fractional values: both
		/// FRAC boxes zero with index 0, or either non-zero with index 1. For example, FRAC1 = 0,
		/// FRAC2 = 0 and index 0 shows it. BleedWarning follows the same pattern with the bleed
		/// indices reversed. Any other selected index leaves the current visibility unchanged.
		/// </summary>
		private void ChangeFieldsCheck()
		{
			if (FRAC1Box.Value == 0 & FRAC2Box.Value == 0 & IntNModeBox.SelectedIndex == 0)
			{
				IntNModeWarning.Visible = true;
			}
			else if (FRAC1Box.Value == 0 & FRAC2Box.Value == 0 & IntNModeBox.SelectedIndex == 1)
			{
				IntNModeWarning.Visible = false;
			}

			if ((FRAC1Box.Value != 0 | FRAC2Box.Value != 0) & IntNModeBox.SelectedIndex == 1)
			{
				IntNModeWarning.Visible = true;
			}
			else if ((FRAC1Box.Value != 0 | FRAC2Box.Value != 0) & IntNModeBox.SelectedIndex == 0)
			{
				IntNModeWarning.Visible = false;
			}

			if (FRAC1Box.Value == 0 & FRAC2Box.Value == 0 & BleedOnOffBox.SelectedIndex == 1)
			{
				BleedWarning.Visible = true;
			}
			else if (FRAC1Box.Value == 0 & FRAC2Box.Value == 0 & BleedOnOffBox.SelectedIndex == 0)
			{
				BleedWarning.Visible = false;
			}

			if ((FRAC1Box.Value != 0 | FRAC2Box.Value != 0) & BleedOnOffBox.SelectedIndex == 0)
			{
				BleedWarning.Visible = true;
			}
			else if ((FRAC1Box.Value != 0 | FRAC2Box.Value != 0) & BleedOnOffBox.SelectedIndex == 1)
			{
				BleedWarning.Visible = false;
			}
		}

		/// <summary>
		/// Shows the summary panel while any of the five listed icons is visible, and hides it
		/// otherwise.
		/// </summary>
		private void WarningsCheck()
		{
			if (RFWarningIcon.Visible | ReferenceFrequencyWarningIcon.Visible | PFDFrequencyWarningIcon.Visible | NvalueWarningIcon.Visible | IntNModeWarning.Visible)
			{
				WarningsPanel.Visible = true;
			}
			else
			{
				WarningsPanel.Visible = false;
			}
		}

		/// <summary>
		/// Each single-register handler logs, writes its word from Reg, then restores the box's
		/// default colour. The other code reads LightGreen as "changed since written", so clearing
		/// the colour marks the register as written.
		/// </summary>
		private void WriteR13Button_Click(object sender, EventArgs e)
		{
			log("Writing R13...");
			WriteToDevice(Reg[13]);
			R13Box.BackColor = SystemColors.Control;
		}

		public void WriteR12Button_Click(object sender, EventArgs e)
		{
			log("Writing R12...");
			WriteToDevice(Reg[12]);
			R12Box.BackColor = SystemColors.Control;
		}

		public void WriteR11Button_Click(object sender, EventArgs e)
		{
			log("Writing R11...");
			WriteToDevice(Reg[11]);
			R11Box.BackColor = SystemColors.Control;
		}

		public void WriteR10Button_Click(object sender, EventArgs e)
		{
			log("Writing R10...");
			WriteToDevice(Reg[10]);
			R10Box.BackColor = SystemColors.Control;
		}

		public void WriteR9Button_Click(object sender, EventArgs e)
		{
			log("Writing R9...");
			WriteToDevice(Reg[9]);
			R9Box.BackColor = SystemColors.Control;
		}

		public void WriteR8Button_Click(object sender, EventArgs e)
		{
			log("Writing R8...");
			WriteToDevice(Reg[8]);
			R8Box.BackColor = SystemColors.Control;
		}

		public void WriteR7Button_Click(object sender, EventArgs e)
		{
			log("Writing R7...");
			WriteToDevice(Reg[7]);
			R7Box.BackColor = SystemColors.Control;
		}

		public void WriteR6Button_Click(object sender, EventArgs e)
		{
			log("Writing R6...");
			WriteToDevice(Reg[6]);
			R6Box.BackColor = SystemColors.Control;
		}

		public void WriteR5Button_Click(object sender, EventArgs e)
		{
			log("Writing R5...");
			WriteToDevice(Reg[5]);
			R5Box.BackColor = SystemColors.Control;
		}

		public void WriteR4Button_Click(object sender, EventArgs e)
		{
			log("Writing R4...");
			WriteToDevice(Reg[4]);
			R4Box.BackColor = SystemColors.Control;
		}

		public void WriteR3Button_Click(object sender, EventArgs e)
		{
			log("Writing R3...");
			WriteToDevice(Reg[3]);
			R3Box.BackColor = SystemColors.Control;
		}

		public void WriteR2Button_Click(object sender, EventArgs e)
		{
			log("Writing R2...");
			WriteToDevice(Reg[2]);
			R2Box.BackColor = SystemColors.Control;
		}

		public void WriteR1Button_Click(object sender, EventArgs e)
		{
			log("Writing R1...");
			WriteToDevice(Reg[1]);
			R1Box.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// R0 is the register the sweep, hop and frequency-update paths always write last.
		/// </summary>
		public void WriteR0Button_Click(object sender, EventArgs e)
		{
			log("Writing R0...");
			WriteToDevice(Reg[0]);
			R0Box.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Registers are written from R13 down to R0, with R0 last. The single-register path in the
		/// sweep and hop loops also writes R0 last, after R1, R3 and R4. Each box's highlight is
		/// cleared only after all writes.
		/// </summary>
		private void WriteAllButton_Click(object sender, EventArgs e)
		{
			log("Writing R13...");
			WriteToDevice(Reg[13]);

			log("Writing R12...");
			WriteToDevice(Reg[12]);

			log("Writing R11...");
			WriteToDevice(Reg[11]);

			log("Writing R10...");
			WriteToDevice(Reg[10]);

			log("Writing R9...");
			WriteToDevice(Reg[9]);

			log("Writing R8...");
			WriteToDevice(Reg[8]);

			log("Writing R7...");
			WriteToDevice(Reg[7]);

			log("Writing R6...");
			WriteToDevice(Reg[6]);

			log("Writing R5...");
			WriteToDevice(Reg[5]);

			log("Writing R4...");
			WriteToDevice(Reg[4]);

			log("Writing R3...");
			WriteToDevice(Reg[3]);

			log("Writing R2...");
			WriteToDevice(Reg[2]);

			log("Writing R1...");
			WriteToDevice(Reg[1]);

			log("Writing R0...");
			WriteToDevice(Reg[0]);

			R0Box.BackColor = SystemColors.Control;

			R1Box.BackColor = SystemColors.Control;

			R2Box.BackColor = SystemColors.Control;

			R3Box.BackColor = SystemColors.Control;

			R4Box.BackColor = SystemColors.Control;

			R5Box.BackColor = SystemColors.Control;

			R6Box.BackColor = SystemColors.Control;

			R7Box.BackColor = SystemColors.Control;

			R8Box.BackColor = SystemColors.Control;

			R9Box.BackColor = SystemColors.Control;

			R10Box.BackColor = SystemColors.Control;

			R11Box.BackColor = SystemColors.Control;

			R12Box.BackColor = SystemColors.Control;

			R13Box.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Writes R4, R3 and R1 only when their values are non-zero or their words changed since they
		/// were written, then R5 between charge pump down and normal operation, and R0 last.
		/// </summary>
		private void FreqUpdateButton_Click(object sender, EventArgs e)
		{
			// Quickly write registers for freq update

			if (MOD2Box.Value != 0 | R4Box.BackColor == Color.LightGreen)
			{
				// The write handlers ignore sender and e, so passing null is enough. The |
				// operator evaluates both tests.
				WriteR4Button_Click(null, null);
			}
			if (FRAC2Box.Value != 0 | R3Box.BackColor == Color.LightGreen)
			{
				WriteR3Button_Click(null, null);
			}
			if (FRAC1Box.Value != 0 | R1Box.BackColor == Color.LightGreen)
			{
				WriteR1Button_Click(null, null);
			}

			// The charge pump is put down before R5 and returned to normal before R0 ends the
			// update.
			ChargePumpDownButton_Click(null, null);
			WriteR5Button_Click(null, null);
			ChargePumpNormalOperationButton_Click(null, null);
			WriteR0Button_Click(null, null);
		}

		private void DirectWriteButton_Click(object sender, EventArgs e)
		{
			try
			{
				// With base 16 the text is read as hex, so "1A" gives 26 and is logged as "Writing
				// 0x1A". Empty, non-hex or over-32-bit text throws. The empty catch then ends the
				// method with nothing logged or written, and it does the same for a throw from
				// WriteToDevice.
				uint t_uint = Convert.ToUInt32(DirectWriteBox.Text, 16);
				log("Writing 0x" + string.Format("{0:X}", t_uint));
				WriteToDevice(t_uint);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs the whole sweep inside this handler. The do-while repeats the sweep while
		/// RepeatSweepBox is checked and the stop button is still enabled. The stop handler
		/// disables that button, so it ends the repeat too.
		/// </summary>
		private void SweepStartButton_Click(object sender, EventArgs e)
		{
			do
			{
				// Stop hop

				HopStopButton.PerformClick();
				// SweepActive is the flag both step loops test; SweepStopButton_Click clears it.
				SweepStartButton.Enabled = false;
				SweepStopButton.Enabled = true;
				SweepActive = true;

				double StopFreq = 0, StartFreq = 0, FreqSpacing = 0, InitStart = 0;
				int Delay = 0, remainingtimemillis = 0, remainingtimesec = 0, remainingtimemin = 0;
				int progress_perc = 0;

				SweepProgress.Value = 0;

				// Read settings

				try
				{
					StopFreq = double.Parse(SweepStopBox.Text);
				}
				catch
				{
					MessageBox.Show("Invalid Stop Frequency input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					SweepStopBox.Text = "15010".ToString();
					// Bad input ends the sweep: neither loop below runs a step.
					SweepActive = false;
				}
				// The stop frequency is capped at 26500 and the start frequency floored at 1000,
				// with the box text updated to match.
				if (StopFreq > 26500)
				{
					StopFreq = 26500;
					SweepStopBox.Text = 26500.ToString();
				}

				try
				{
					StartFreq = double.Parse(SweepStartBox.Text);
				}
				catch
				{
					MessageBox.Show("Invalid Start Frequency input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					SweepStartBox.Text = "15000".ToString();
					SweepActive = false;
				}
				if (StartFreq < 1000)
				{
					StartFreq = 1000;
					SweepStartBox.Text = 1000.ToString();
				}

				try
				{
					FreqSpacing = double.Parse(SweepSpacingBox.Text);
				}
				catch
				{
					MessageBox.Show("Invalid Spacing input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					SweepSpacingBox.Text = "1".ToString();
					SweepActive = false;
				}

				try
				{
					Delay = int.Parse(SweepDelayBox.Text);
				}
				catch
				{
					MessageBox.Show("Invalid Delay input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					SweepDelayBox.Text = "100".ToString();
					SweepActive = false;
				}
				// Sweep from start to stop or stop to start
				InitStart = StartFreq;
				SweepCurrent.BackColor = Color.GreenYellow;
				SweepStopButton.BackColor = Color.GreenYellow;

				// Chooses the direction from the box texts after any reset or clamp above. Equal
				// start and stop take the downward branch.
				if (Convert.ToDecimal(SweepStartBox.Text) < Convert.ToDecimal(SweepStopBox.Text))
				{

					// Sweep from start to stop
					while (StartFreq <= StopFreq & SweepActive == true)
					{
						VCOFreqBox.Value = (decimal)StartFreq;
						// BuildRegisters is called after the frequency is set so that Reg and the
						// register boxes hold this point's words before any write.
						BuildRegisters();
						if (WriteAllBox.Checked == true)
						{
							WriteAllButton_Click(null, null);
						}
						else
						{
							// The first point of a sweep writes every register; after that only R0
							// and the fractional registers that are non-zero or changed since they
							// were written, which keeps each step short.
							if (StartFreq == InitStart)
							{
								WriteAllButton_Click(null, null);
							}
							if (FRAC1Box.Value != 0 | R1Box.BackColor == Color.LightGreen)
							{
								WriteR1Button_Click(null, null);
							}
							if (FRAC2Box.Value != 0 | R3Box.BackColor == Color.LightGreen)
							{
								WriteR3Button_Click(null, null);
							}
							if (MOD2Box.Value != 0 | R4Box.BackColor == Color.LightGreen)
							{
								WriteR4Button_Click(null, null);
							}
							WriteR0Button_Click(null, null);
						}
						SweepCurrent.Text = StartFreq.ToString("0.000");
						StartFreq += FreqSpacing;
						// The percentage is the share of the span covered after stepping. For
						// start 15000, stop 15010 and spacing 1, the first step leaves StartFreq
						// at 15001, giving (1/10)*100 = 10.
						progress_perc = (int)((((StartFreq - InitStart)) / (((StopFreq - InitStart)))) * 100);
						// An overshooting last step is capped. With spacing 3 the last point,
						// 15009, moves StartFreq to 15012, which gives 120 and is cut to 100.
						progress_perc = progress_perc > 100 ? 100 : progress_perc;
						SweepProgress.Value = progress_perc;
						SweepPercentage.Text = progress_perc.ToString() + "%";
						// Estimates the steps left times Delay plus 15, divided by 1000, plus one.
						// With 9 steps left and Delay 100 that is (int)(1035/1000) + 1 = 2.
						remainingtimemillis = (int)(((((StopFreq - StartFreq)) / FreqSpacing) * (Delay + 15)) / 1000.0) + 1;
						// Carries each field into the next in units of 60, so 125 becomes 2 and 5,
						// shown as "00:02:05". A third field above 24 shows "1 day+" instead.
						while (remainingtimemillis > 59)
						{
							remainingtimemillis = remainingtimemillis - 60;
							remainingtimesec += 1;
						}
						while (remainingtimesec > 59)
						{
							remainingtimesec = remainingtimesec - 60;
							remainingtimemin += 1;
						}
						if (remainingtimemin > 24)
						{
							time_remaining.Text = "1 day+";
						}
						else
						{
							time_remaining.Text = remainingtimemin.ToString("00") + ":" + remainingtimesec.ToString("00") + ":" + remainingtimemillis.ToString("00");
						}
						// The carry loops add into these counters, so they are zeroed after each
						// display.
						remainingtimemin = 0;
						remainingtimesec = 0;
						remainingtimemillis = 0;
						// DoEvents lets a click on the stop or hop button run between steps. Sleep
						// then holds the UI thread for Delay milliseconds.
						Application.DoEvents();
						System.Threading.Thread.Sleep(Delay);
					}
				}
				else
				{

					// Sweep from stop to start
					while (StartFreq >= StopFreq & SweepActive == true)
					{
						VCOFreqBox.Value = (decimal)StartFreq;
						BuildRegisters();
						if (WriteAllBox.Checked == true)
						{
							WriteAllButton_Click(null, null);
						}
						else
						{
							if (StartFreq == InitStart)
							{
								WriteAllButton_Click(null, null);
							}
							if (FRAC1Box.Value != 0 | R1Box.BackColor == Color.LightGreen)
							{
								WriteR1Button_Click(null, null);
							}
							if (FRAC2Box.Value != 0 | R3Box.BackColor == Color.LightGreen)
							{
								WriteR3Button_Click(null, null);
							}
							if (MOD2Box.Value != 0 | R4Box.BackColor == Color.LightGreen)
							{
								WriteR4Button_Click(null, null);
							}
							WriteR0Button_Click(null, null);
						}
						SweepCurrent.Text = StartFreq.ToString("0.000");
						StartFreq -= FreqSpacing;
						// A sweep whose start equals its stop is complete after its one step.
						progress_perc = StopFreq == InitStart ? 100 : (int)((((StartFreq - InitStart)) / (((StopFreq - InitStart)))) * 100);
						progress_perc = progress_perc > 100 ? 100 : progress_perc;
						SweepProgress.Value = progress_perc;
						SweepPercentage.Text = progress_perc.ToString() + "%";
						// Same estimate as the upward loop, with the distance measured as
						// StartFreq minus StopFreq.
						remainingtimemillis = (int)(((((StartFreq - StopFreq)) / FreqSpacing) * (Delay + 15)) / 1000.0) + 1;
						while (remainingtimemillis > 59)
						{
							remainingtimemillis = remainingtimemillis - 60;
							remainingtimesec += 1;
						}
						while (remainingtimesec > 59)
						{
							remainingtimesec = remainingtimesec - 60;
							remainingtimemin += 1;
						}
						if (remainingtimemin > 24)
						{
							time_remaining.Text = "1 day+";
						}
						else
						{
							time_remaining.Text = remainingtimemin.ToString("00") + ":" + remainingtimesec.ToString("00") + ":" + remainingtimemillis.ToString("00");
						}
						remainingtimemin = 0;
						remainingtimesec = 0;
						remainingtimemillis = 0;
						Application.DoEvents();
						System.Threading.Thread.Sleep(Delay);
					}
				}
			} while (RepeatSweepBox.Checked == true && SweepStopButton.Enabled == true);
			// Resets the progress display and buttons once the loops end.
			SweepStopButton.PerformClick();
		}

		/// <summary>
		/// Clearing SweepActive ends the running step loop at its next test. Disabling the stop
		/// button ends the repeat loop, and re-enabling start allows a new sweep.
		/// </summary>
		private void SweepStopButton_Click(object sender, EventArgs e)
		{
			SweepActive = false;
			SweepProgress.Value = 100;
			SweepPercentage.Text = "100%";
			time_remaining.Text = "00:00:00";
			SweepCurrent.BackColor = Color.FromArgb(212, 208, 200);
			SweepStopButton.BackColor = Color.FromArgb(212, 208, 200);
			SweepStopButton.Enabled = false;
			SweepStartButton.Enabled = true;
		}

		private void HopStartButton_Click(object sender, EventArgs e)
		{
			// Unlike the sweep, unreadable hop inputs fall back to their defaults in both the box
			// and the variable, and hopping continues.
			double FA = 0, FB = 0, CurrFreq = 0;
			int Delay = 0;

			// Stops any running sweep before hopping starts.
			SweepStopButton.PerformClick();
			HopStartButton.Enabled = false;
			HopStopButton.Enabled = true;

			HopCurrent.BackColor = Color.GreenYellow;
			HopStopButton.BackColor = Color.GreenYellow;

			// Read settings

			try
			{
				FA = double.Parse(HopFABox.Text);
			}
			catch
			{
				MessageBox.Show("Invalid Start Frequency input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				HopFABox.Text = "15000".ToString();
				FA = 15000;
			}
			if (FA < 1000)
			{
				FA = 1000;
				HopFABox.Text = 1000.ToString();
			}

			try
			{
				FB = double.Parse(HopFBBox.Text);
			}
			catch
			{
				MessageBox.Show("Invalid Stop Frequency input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				HopFBBox.Text = "15100".ToString();
				FB = 15100;
			}
			if (FB > 26500)
			{
				FB = 26500;
				HopFBBox.Text = 26500.ToString();
			}

			try
			{
				Delay = int.Parse(HopDelayBox.Text);
			}
			catch
			{
				MessageBox.Show("Invalid Delay input!" + "\n\n" + "Enter numeric values only." + "\n\n" + "Value reset to default.", "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				HopDelayBox.Text = "100".ToString();
				Delay = 100;
			}
			CurrFreq = FA;
			VCOFreqBox.Value = (decimal)CurrFreq;
			BuildRegisters();
			// The first point, FA, is written with every register; the loop then handles the later
			// points.
			WriteAllButton.PerformClick();
			HopCurrent.Text = CurrFreq.ToString("0.000");
			HopActive = true;

			while (HopActive == true)
			{
				// Alternates between the two frequencies. With FA 15000 and FB 15100 the points
				// written are 15000, 15100, 15000 and so on until HopActive is cleared.
				CurrFreq = CurrFreq == FA ? FB : FA;
				VCOFreqBox.Value = (decimal)CurrFreq;
				BuildRegisters();
				if (WriteAllBox.Checked == true)
				{
					WriteAllButton_Click(null, null);
				}
				else
				{
					// As in the sweep, only R1, R3 and R4 words that are non-zero or marked
					// changed are written, and R0 always goes last.
					if (FRAC1Box.Value != 0 | R1Box.BackColor == Color.LightGreen)
					{
						WriteR1Button_Click(null, null);
					}
					if (FRAC2Box.Value != 0 | R3Box.BackColor == Color.LightGreen)
					{
						WriteR3Button_Click(null, null);
					}
					if (MOD2Box.Value != 0 | R4Box.BackColor == Color.LightGreen)
					{
						WriteR4Button_Click(null, null);
					}
					WriteR0Button_Click(null, null);
				}
				HopCurrent.Text = CurrFreq.ToString("0.000");
				// DoEvents is the only point at which the stop button's click can run and clear
				// HopActive.
				Application.DoEvents();
				System.Threading.Thread.Sleep(Delay);
			}
			HopStopButton.PerformClick();
		}

		private void HopStopButton_Click(object sender, EventArgs e)
		{
			HopActive = false;
			HopCurrent.BackColor = Color.FromArgb(212, 208, 200);
			HopStopButton.BackColor = Color.FromArgb(212, 208, 200);
			HopStopButton.Enabled = false;
			HopStartButton.Enabled = true;
		}

		/// <summary>
		/// Calls sdp.configQuiet on sdp.ID1Connector and rethrows every exception except an
		/// SdpApiErrEx with number 100023. That one is swallowed when messageShownToUser is true,
		/// or when its message from character 17 on equals the quoted text.
		/// </summary>
		private void configQuiet(SdpConnector connector, uint quietParam)
		{
			try
			{
				sdp.configQuiet(sdp.ID1Connector, quietParam);
			}
			catch (Exception ex)
			{
				if (ex is SdpApiErrEx)
				{
					if ((int)(((SdpApiErrEx)ex).number) == 100023)
					{
						if (!messageShownToUser)
						{
							if (ex.Message.Substring(17) != "SDPS: Quiet mode not supported")
							{
								throw ex;
							}
						}
					}
					else
					{
						throw ex;
					}
				}
				else
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// Same exception rule as configQuiet, around sdp.configNormal.
		/// </summary>
		private void configNormal(SdpConnector connector, uint quietParam)
		{
			try
			{
				sdp.configNormal(sdp.ID1Connector, quietParam);
			}
			catch (Exception ex)
			{
				if (ex is SdpApiErrEx)
				{
					if ((int)(((SdpApiErrEx)ex).number) == 100023)
					{
						if (!messageShownToUser)
						{
							if (ex.Message.Substring(17) != "SDPS: Quiet mode not supported")
							{
								throw ex;
							}
						}
					}
					else
					{
						throw ex;
					}
				}
				else
				{
					throw ex;
				}
			}
		}

		private void FlashSDPLEDButton_Click(object sender, EventArgs e)
		{
			// Both operands of & are evaluated; the LED is flashed only when protocol is true and
			// a session exists.
			if (protocol & session != null)
			{
				sdp.flashLed1();
			}
		}

		/// <summary>
		/// Appends one "CheckBox: Name.Checked = value" line per check box, searching nested
		/// containers depth-first. The file is appended to, so anything already in it stays.
		/// </summary>
		private void SaveControls_Checkboxes(Control ctrl, ref SaveFileDialog savefile)
		{
			foreach (Control c in ctrl.Controls)
			{
				if (c is CheckBox)
				{
					System.IO.File.AppendAllText(savefile.FileName, "CheckBox: " + c.Name + ".Checked = " + ((CheckBox)c).Checked + "\r\n");

				}
				else if (c.Controls.Count > 0)
				{
					SaveControls_Checkboxes(c, ref savefile);
				}
			}
		}

		private void SaveControls_EverythingElse(Control ctrl, ref SaveFileDialog savefile)
		{
			foreach (Control c in ctrl.Controls)
			{
				// Each matching control is handled before the recursion branch, so its own child
				// controls are never visited.
				if (c is TextBox || c is RadioButton || c is NumericUpDown || c is ComboBox)
				{
					if (c is TextBox)
					{
						System.IO.File.AppendAllText(savefile.FileName, "TextBox: " + c.Name + ".Text = " + ((TextBox)c).Text + "\r\n");
					}
					if (c is RadioButton)
					{
						System.IO.File.AppendAllText(savefile.FileName, "RadioButton: " + c.Name + ".Checked = " + ((RadioButton)c).Checked + "\r\n");
					}
					if (c is NumericUpDown)
					{
						System.IO.File.AppendAllText(savefile.FileName, "NumericUpDown: " + c.Name + ".Value = " + ((NumericUpDown)c).Value + "\r\n");
					}
					if (c is ComboBox)
					{
						System.IO.File.AppendAllText(savefile.FileName, "ComboBox: " + c.Name + ".SelectedIndex = " + ((ComboBox)c).SelectedIndex + "\r\n");
					}
				}
				else if (c.Controls.Count > 0)
				{
					SaveControls_EverythingElse(c, ref savefile);
				}
			}
		}

		/// <summary>
		/// Reads lines in the form the two save methods write. Splitting "TextBox: R0Box.Text =
		/// 123" on '.', ' ' and ':' gives "TextBox", "", "R0Box", "Text", "=", "123". So split[0]
		/// is the type, split[2] the name and split[5] the value. Null entries are skipped.
		/// </summary>
		private void LoadControls(Control ctrl, string[] contents)
		{
			for (int i = 0; i < contents.Length; i++)
			{
				if (contents[i] != null)
				{
					string[] split = contents[i].Split('.', ' ', ':');
					Control ctrl_load = new Control();
					ctrl_load = GetControlByName(split[2], ctrl);
					// A value with one dot, such as "15000.5", splits into "15000" and "5" and
					// gives seven parts. They are joined back into "15000.5".
					if (split.Length == 7)
					{
						//it must be a 'long' filename for one of the buttons
						split[5] = split[5] + "." + split[6];
					}
					try
					{
						if (split[0] == "TextBox")
						{
							((TextBox)ctrl_load).Text = split[5];
						}
						else if (split[0] == "CheckBox")
						{
							((CheckBox)ctrl_load).Checked = Convert.ToBoolean(split[5]);
						}
						else if (split[0] == "NumericUpDown")
						{
							((NumericUpDown)ctrl_load).Value = Convert.ToDecimal(split[5]);
						}
						else if (split[0] == "RadioButton")
						{
							((RadioButton)ctrl_load).Checked = Convert.ToBoolean(split[5]);
						}
						else if (split[0] == "ComboBox")
						{
							((ComboBox)ctrl_load).SelectedIndex = Convert.ToInt16(split[5]);
						}
					}
					catch
					{
						// This catch also takes a null control from GetControlByName, a wrong
						// control type and a value that won't convert. In each case the name is
						// logged and loading goes on.
						log("Control " + split[2] + " not found. Probably removed. Continuing...");
					}
					ctrl_load = null;
				}
			}
		}

		/// <summary>
		/// Searches depth-first and returns the first control of the five input types whose name
		/// matches, or null if none does. Containers of those types are not searched inside.
		/// </summary>
		private Control GetControlByName(string Name, Control ctrl)
		{
			foreach (Control c in ctrl.Controls)
			{
				if (c is TextBox || c is CheckBox || c is NumericUpDown || c is RadioButton || c is ComboBox)
				{
					if (c.Name == Name)
					{
						return c;
					}
				}
				else if (c.Controls.Count > 0)
				{
					Control ctrl_nested = new Control();
					ctrl_nested = GetControlByName(Name, c);
					if (ctrl_nested != null)
					{
						return ctrl_nested;
					}
				}
			}
			return null;
		}

		public void ReadbackButton_Click(object sender, EventArgs e)
		{
			// Only warns; the read is still tried with any Muxout setting.
			if (MuxoutBox.SelectedIndex != 8)
			{
				MessageBox.Show("Readback will fail. Muxout not set to Testmodes.");
			}

			if (protocol == true)
			{
				try
				{
					// Sets 32-bit words on slave select 1 and leaves normal mode for the read. The
					// quiet setting and slave select 2 are restored afterwards. A throw inside
					// skips those restores and goes to the log in the catch.
					session.wordSize = 32;
					session.slaveSelect = SpiSel.SS1_INDEX;
					configNormal(sdp.ID1Connector, 3);
					uint[] data_0;
					session.readU32(1, out data_0, false);
					configQuiet(sdp.ID1Connector, 3);
					session.slaveSelect = SpiSel.SS2_INDEX;
					// Shown in binary without leading zeros, so a word of 5 reads "101".
					ReadbackValueBox.Text = Convert.ToString(data_0[0], 2);
				}
				catch
				{
					log("Problem with readback. Is SDP connected?");
				}

			}
		}

		private void LEonGPIOLabel_DoubleClick(object sender, EventArgs e)
		{
			// Toggles on GPIO7. When it is clear, all eight boxes are checked. Otherwise only
			// GPIO0 stays checked.
			if (GPIO7Box.Checked == false)
			{
				GPIO0Box.Checked = true;
				GPIO1Box.Checked = true;
				GPIO2Box.Checked = true;
				GPIO3Box.Checked = true;
				GPIO4Box.Checked = true;
				GPIO5Box.Checked = true;
				GPIO6Box.Checked = true;
				GPIO7Box.Checked = true;
			}
			else
			{
				GPIO0Box.Checked = true;
				GPIO1Box.Checked = false;
				GPIO2Box.Checked = false;
				GPIO3Box.Checked = false;
				GPIO4Box.Checked = false;
				GPIO5Box.Checked = false;
				GPIO6Box.Checked = false;
				GPIO7Box.Checked = false;
			}
		}

		private void manuallyControlLEOnGPIO70ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (manuallyControlLEOnGPIO70ToolStripMenuItem.Checked == true)
			{
				GPIOPanel.Visible = true;
			}
			else
			{
				GPIOPanel.Visible = false;
			}
		}

		private void LEGPIORadio_CheckedChanged(object sender, EventArgs e)
		{
			if (LEGPIORadio.Checked == true)
			{
				GPIOSelectPanel.Enabled = true;
				SwitchGPIOPanel.Enabled = false;
			}
			else
			{
				// Leaving manual LE selection resets the boxes to GPIO0 alone before the panels
				// swap.
				GPIO0Box.Checked = true;
				GPIO1Box.Checked = false;
				GPIO2Box.Checked = false;
				GPIO3Box.Checked = false;
				GPIO4Box.Checked = false;
				GPIO5Box.Checked = false;
				GPIO6Box.Checked = false;
				GPIO7Box.Checked = false;
				GPIOSelectPanel.Enabled = false;
				SwitchGPIOPanel.Enabled = true;
			}
		}

		private void SwitchSendButton_Click(object sender, EventArgs e)
		{
			if (g_session != null)
			{
				//Enable GPIO control
				configNormal(sdp.ID1Connector, 3);

				if (SwitchCTRLBox.Value == 0)
				{
					g_session.bitClear(16);
				}
				else
				{
					g_session.bitSet(16);
				}

				if (SwitchLSBox.Value == 0)
				{
					g_session.bitClear(4);
				}
				else
				{
					g_session.bitSet(4);
				}
				configQuiet(sdp.ID1Connector, 3);
				log("Setting GPIO2 to " + SwitchLSBox.Value + " and GPIO4 to " + SwitchCTRLBox.Value + ".");
			}
			else
			{
				MessageBox.Show("No SDP connected.");
			}
		}

		private void AutomaticRadio_CheckedChanged(object sender, EventArgs e)
		{
			// Manual mode unlocks the INT, FRAC and MOD2 fields and detaches CallBuildRegisters
			// from VCOFreqBox.ValueChanged. Automatic mode does the reverse, so a frequency change
			// there rebuilds the registers.
			if (AutomaticRadio.Checked == false)
			{

				// Manual mode
				INTBox.Enabled = true;
				FRAC1Box.Enabled = true;
				FRAC2Box.Enabled = true;
				MOD2Box.Enabled = true;

				VCOFreqBox.Enabled = false;
				VCOFreqBox.ValueChanged -= CallBuildRegisters;
			}
			else
			{

				// Automatic / Freq Sweep mode
				INTBox.Enabled = false;
				FRAC1Box.Enabled = false;
				FRAC2Box.Enabled = false;
				MOD2Box.Enabled = false;

				VCOFreqBox.Enabled = true;
				VCOFreqBox.ValueChanged += CallBuildRegisters;
			}
		}

		private void groupBox3_Enter(object sender, EventArgs e)
		{
		}

		private void MOD2Box_KeyUp(object sender, KeyEventArgs e)
		{
			// Every key release here rebuilds the registers, while the frequency and reference
			// boxes wait for Enter.
			BuildRegisters();
		}

		private void LDClkSelBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing first stops the lists from building up. Index 0 gives 2^i * 32 for i =
			// 1..8, that is 64 to 8192. Any other index gives 2 to 256.
			LockDetectCountBox.Items.Clear();

			if (LDClkSelBox.SelectedIndex == 0)
			{
				var _with1 = LockDetectCountBox;
				int i = 1;
				for (; i <= 8; i++)
					_with1.Items.Add(((int)Math.Pow(2, (i)) * 32).ToString());
			}
			else
			{
				var _with2 = LockDetectCountBox;
				int i = 1;
				for (; i <= 8; i++)
					_with2.Items.Add(((int)Math.Pow(2, (i))).ToString());
			}

			LockDetectCountBox.SelectedIndex = 0;

			BuildRegisters();
		}

		private void VCOFreqBox_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so only a plain Enter runs the calculation; any other
			// key shows the tooltip instead.
			if (e.KeyData == Keys.Return)
			{
				EnterWarningTooltip.Hide(HSSDDivisionPanel);
				BuildRegisters();
			}
			else
			{
				EnterWarningTooltip.Show("You must press Enter or click the > button to run calculations.", HSSDDivisionPanel, 400, 48);
			}
		}

		private void RefFreqBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				EnterWarningTooltip.Hide(ReferenceandPFDGroup);
				BuildRegisters();
			}
			else
			{
				EnterWarningTooltip.Show("You must press Enter to run calculations.", ReferenceandPFDGroup, 25, 39);
			}
		}

		private void RunBuildRegistersButton_Click(object sender, EventArgs e)
		{
			EnterWarningTooltip.Hide(HSSDDivisionPanel);
			BuildRegisters();
		}

		private void UncheckAllDecimalPlacesOptions()
		{
			foreach (ToolStripMenuItem menuItem in vCOoutDecimalPlacesToolStripMenuItem.DropDownItems)
			{
				menuItem.Checked = false;
			}
		}

		/// <summary>
		/// Shared handler for the decimal-places menu. It unchecks every item, sets both boxes to
		/// the sender's precision and checks that item. An unknown sender falls back to six places.
		/// </summary>
		private void SetDecimalPlaces(object sender, EventArgs e)
		{
			UncheckAllDecimalPlacesOptions();
			if (sender == ZeroDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 0;
				ChannelSpacingBox.DecimalPlaces = 0;
				ZeroDecimalPlaces.Checked = true;
			}
			else if (sender == ThreeDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 3;
				ChannelSpacingBox.DecimalPlaces = 3;
				ThreeDecimalPlaces.Checked = true;
			}
			else if (sender == SixDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 6;
				ChannelSpacingBox.DecimalPlaces = 6;
				SixDecimalPlaces.Checked = true;
			}
			else if (sender == NineDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 9;
				ChannelSpacingBox.DecimalPlaces = 9;
				NineDecimalPlaces.Checked = true;
			}
			else if (sender == TwelveDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 12;
				ChannelSpacingBox.DecimalPlaces = 12;
				TwelveDecimalPlaces.Checked = true;
			}
			else if (sender == FifteenDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 15;
				ChannelSpacingBox.DecimalPlaces = 15;
				FifteenDecimalPlaces.Checked = true;
			}
			else if (sender == EighteenDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 18;
				ChannelSpacingBox.DecimalPlaces = 18;
				EighteenDecimalPlaces.Checked = true;
			}
			else if (sender == TwentyoneDecimalPlaces)
			{
				VCOFreqBox.DecimalPlaces = 21;
				ChannelSpacingBox.DecimalPlaces = 21;
				TwentyoneDecimalPlaces.Checked = true;
			}
			//set a default just in case none are set here
			else
			{
				VCOFreqBox.DecimalPlaces = 6;
				ChannelSpacingBox.DecimalPlaces = 6;
				SixDecimalPlaces.Checked = true;
			}
		}
	}
}
