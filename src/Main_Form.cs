/*
 * Turns the front-panel settings into the divider values and 32-bit register words of a PLL
 * synthesizer, shows them as hex, and can send them to the chip over SPI through an SDP board. The
 * constructor calls ChangePart, which resets the boxes, selects the default list entries and then
 * runs BuildRegisters. BuildRegisters is the central recalculation and runs again from key and
 * menu handlers. It snapshots Reg into Rprevious, works out the PFD frequency, N, INT, FRAC1,
 * FRAC2 and MOD2, packs the register words and highlights any word that changed. It then refreshes
 * the bleed current, runs the limit and warning checks and, when Autowrite is ticked, clicks the
 * write button. Writing depends on Connect_SDP having set protocol and opened the SPI and GPIO
 * sessions first; the menu handlers save, load and dump settings as text files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using sdpApi1;

namespace ADF41510
{
    public partial class Main_Form : Form
    {
        /// <summary>
        /// Register words indexed by register number; the low four bits of each word built in
        /// BuildRegisters carry its own address, so Reg[5] ends in 0b101 and Reg[12] ends in
        /// 0b1100.
        /// </summary>
        uint[] Reg = new uint[14];
        /// <summary>
        /// Snapshot of Reg taken at the start of each BuildRegisters run; after the run, each word
        /// that differs from it gets its text box painted green.
        /// </summary>
        uint[] Rprevious = new uint[14];

        /// <summary>
        /// Frequencies are in MHz, since PFDFreq is multiplied by 1000000 to get Hz for the MOD2
        /// calculation. BuildRegisters writes these fields and Limit_Check reads N, PFDFreq and
        /// REFin afterwards, so that check must run after a calculation.
        /// </summary>
        decimal REFin, PFDFreq, RFout, PrescalerInputFrequency, N, INT, FRAC, FRAC1, FRAC2, MOD2, residue, gcd;
        /// <summary>
        /// minimumBleedCurrent is the per-step size that the bleed box value is multiplied by for
        /// the total bleed label.
        /// </summary>
        decimal actualVCOoutput, minimumChargePumpCurrent, minimumBleedCurrent;
        // MOD1 is the 2^25 fraction scale; MOD2 sits in R4 bits 4 to 27. PFD and reference limits in MHz.
        const decimal MOD1 = 33554432, MOD2max = 16777215, PFDMax = 250, REFinMax = 800;

        /// <summary>
        /// Holds the charge pump list index read at the start of each register build.
        /// </summary>
        int icpIndex;
        /// <summary>
        /// usesPeriodDecimal becomes true after the first successful read of the reference box.
        /// protocol becomes true only after a successful SDP connection and gates every SPI write.
        /// </summary>
        bool usesPeriodDecimal, protocol, messageShownToUser, SweepActive, HopActive;

        /// <summary>
        /// Shown in the version label and the about box, and built into the default settings file
        /// name.
        /// </summary>
        string version = "1.0";
        string version_date = "13 December 2026";

        /// <summary>
        /// The four SDP sessions are created in Connect_SDP and stay unset until it succeeds;
        /// exitEventHandler tests sdp for null for that reason.
        /// </summary>
        SdpBase sdp;
        SpiSession session;
        GpioSession g_session;
        I2cSession isession;

        /// <summary>
        /// InitializeComponent has to run first, because ChangePart writes into controls that it
        /// creates.
        /// </summary>
        public Main_Form()
        {
            InitializeComponent();
            ChangePart(null, null);
        }

        /// <summary>
        /// Adapter so that control events can share the parameterless BuildRegisters.
        /// </summary>
        private void CallBuildRegisters(object sender, EventArgs e)
        {
            BuildRegisters();
        }

        /// <summary>
        /// Recomputes everything from the controls in a fixed order. It snapshots, reads the
        /// inputs, finds the PFD frequency and the divider values, packs the registers, shows them
        /// and flags changes. After that it updates the bleed current, runs the checks and
        /// optionally writes. Later steps read fields set by earlier ones, so the order matters.
        /// </summary>
        void BuildRegisters()
        {

            // Write current register values into a place holder for comparison in the next iteration
            for (int i = 0; i < 14; ++i)
            {
                // The copy must come before any Reg word is rebuilt, or the change highlighting
                // below would compare new values against themselves.
                Rprevious[i] = Reg[i];
            }

            // Read the charge pump current index
            icpIndex = ChargePumpCurrentBox.SelectedIndex;

            // Read the reference input frequency, possibly handling an error.
            try
            {
                // If the read throws FormatException before any read has worked, the program
                // explains the decimal point problem and ends itself. If one has already worked,
                // the error is swallowed and REFin keeps its previous value.
                REFin = RefFreqBox.Value;
                usesPeriodDecimal = true;
            }
            catch (FormatException)
            {
                if (!usesPeriodDecimal)
                {
                    // No Period Decimal. Inform user to change regional format.
                    MessageBox.Show("This software cannot handle regional formats that use ',' " +
                        "as a decimal point.\r\n\r\nPlease change regional format on your computer to English (United States) " +
                        "or similar.\r\n\r\nTo do so, click the Start menu, then Control Panel, then Clock, Language, and " +
                        "Region, then Region and Language. In the Formats tab, change the format to English (United States)." +
                        "\r\n\r\nThis will now close...");

                    // Nicely close things
                    try
                    {
                        // Unlock is best effort; the empty catch covers the case where no board
                        // was ever connected.
                        sdp.Unlock();
                    }
                    catch { }

                    // Kill ends the process at once, so normal form closing and the exit handlers
                    // do not run.
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch { }

            // Calculate and update the PFD frequency display
            PFDFreq = (REFin) * (decimal)(RefDoublerBox.Checked ? 2 : 1) / (decimal)(RefD2Box.Checked ? 2 : 1) / (RcounterBox.Value);
            // PFDFreq is REFin times the doubler, divided by the divide-by-2 and the R counter.
            // For example, 100 MHz with the doubler on, the divider off and R = 1 gives 200 MHz,
            // shown with up to six decimals.
            PFDBox.Text = PFDFreq.ToString("0.######");

            // Calculate the channel spacing in Hz from the KHz value entered
            decimal channelSpacing = 1000 * ChannelSpacingBox.Value;

            // Index 1 selects the fractional path that uses FRAC1, FRAC2 and MOD2; the same index
            // is packed into bit 28 of Reg[0].
            if (VariableModulusBox.SelectedIndex == 1) // if dual modulus is selected
            {
                // Automatic mode derives the divider fields from the requested VCO frequency;
                // manual mode takes the fields as typed and derives the frequency from them
                // instead.
                if (AutomaticRadio.Checked)
                {
                    // Calculate the "N" factor
                    RFout = VCOFreqBox.Value;
                    PrescalerInputFrequency = RFout;
                    // For example, 5030 MHz at a 100 MHz PFD gives N = 50.3.
                    N = PrescalerInputFrequency / PFDFreq;

                    // The uint cast truncates, so INT = 50 for N = 50.3. A negative N, or one too
                    // large for uint, throws OverflowException from the decimal conversion, and
                    // nothing here catches it.
                    INT = (decimal)((uint)(N));
                    // FRAC1 is the fraction scaled by 2^25 and truncated: 0.3 × 33554432 =
                    // 10066329.6 gives 10066329.
                    FRAC1 = (decimal)((uint)((N - INT) * MOD1));
                    // residue is the part of the fraction that FRAC1 could not hold, in FRAC1
                    // steps; for the example it is 0.6 of one step.
                    residue = MOD1 * (N - (INT + FRAC1 / MOD1));

                    //This chunk of code is to calculate the MOD2 AND FRAC2 values and to address an issue that could result in MOD2 being greater than MOD2max

                    gcd = GCD(PFDFreq * 1000000, channelSpacing);
                    // MOD2 = PFD in Hz divided by gcd(PFD in Hz, spacing in Hz). With 100 MHz and
                    // 10 kHz, the gcd is 10000 and MOD2 is 10000. A channel spacing of 0 makes the
                    // gcd equal the PFD, so MOD2 becomes 1.
                    MOD2 = (PFDFreq * 1000000) / gcd;

                    // Clamp to 2^24 − 1 so that MOD2 fits the 24-bit field at bits 4 to 27 of
                    // Reg[4].
                    if (MOD2 > MOD2max)
                    {
                        MOD2 = MOD2max;
                    }

                    // FRAC2 expresses the leftover fraction in MOD2 steps, rounded half away from
                    // zero: 0.6 × 10000 gives 6000.
                    FRAC2 = residue * MOD2;
                    FRAC2 = Math.Round(FRAC2, 0, MidpointRounding.AwayFromZero);

                    // Setting a NumericUpDown Value outside its Minimum or Maximum throws
                    // ArgumentOutOfRangeException, so every computed field must fit its box range.
                    INTBox.Value = (decimal)INT;
                    MOD2Box.Value = (decimal)MOD2;
                    FRAC1Box.Value = (decimal)FRAC1;
                    FRAC2Box.Value = (decimal)FRAC2;

                }
                else
                {
                    // Rebuilds N as INT + (FRAC1 + FRAC2/MOD2)/MOD1. With INT 50, FRAC1 10066329,
                    // FRAC2 6000 and MOD2 10000, this gives 50 + 10066329.6/33554432 = 50.3. A
                    // MOD2 of 0 would throw DivideByZeroException.
                    decimal manualinput = new decimal();
                    manualinput = (FRAC2Box.Value / MOD2Box.Value);
                    manualinput = manualinput + FRAC1Box.Value;
                    manualinput = manualinput / MOD1;
                    manualinput = manualinput + INTBox.Value;
                    N = manualinput;
                    RFout = manualinput * PFDFreq;
                    // Math.Min keeps the write within the box Maximum; there is no matching guard
                    // against the Minimum.
                    VCOFreqBox.Value = Math.Min(RFout, VCOFreqBox.Maximum);

                    MOD2 = MOD2Box.Value;
                    FRAC1 = FRAC1Box.Value;
                    FRAC2 = FRAC2Box.Value;
                    INT = INTBox.Value;
                }
                // Recomputes the output that the integer fields actually produce, using the same
                // formula as manual mode, rounded to 9 decimals. For the example, 50.3 × 100 gives
                // 5030 MHz.
                actualVCOoutput = (FRAC2 / MOD2);
                actualVCOoutput = FRAC1 + actualVCOoutput;
                actualVCOoutput = actualVCOoutput / MOD1;
                actualVCOoutput = INT + actualVCOoutput;
                actualVCOoutput = actualVCOoutput * PFDFreq;
                actualVCOoutput = Math.Round(actualVCOoutput, 9, MidpointRounding.AwayFromZero);
            }
            else // Integer-N Mode
            {
                // Calculate the "N" factor
                RFout = VCOFreqBox.Value;
                // Integer-N path: there is a single fraction field and no MOD2 or FRAC2.
                PrescalerInputFrequency = RFout;
                N = PrescalerInputFrequency / PFDFreq;

                INT = (decimal)((uint)(N));
                decimal frac_forcalc = N - INT;
                // Integer-N mode scales the fraction to 2^25 steps. Example: a fraction of 0.5
                // gives 16777216. The cast truncates, as for FRAC1, so FRAC stays below 2^25.
                FRAC = (decimal)((uint)(frac_forcalc * (decimal)Math.Pow(2, 25)));

                // The single fraction is shown in the FRAC1 box, since this mode has no second
                // fraction field.
                INTBox.Value = INT;
                FRAC1Box.Value = FRAC;
                // MOD1 equals the 2^25 used to build FRAC, so this reverses the scaling above,
                // apart from truncation.
                actualVCOoutput = Math.Round((INT + FRAC / MOD1) * PFDFreq, 9, MidpointRounding.AwayFromZero);
            }
            ActualVCOoutputBox.Text = actualVCOoutput.ToString("0.#######################");
            // The frequency error is actual minus requested, in MHz; it is zero only when the
            // fraction divides exactly into the available steps.
            VCOOutputFrequencyErrorBox.Text = (actualVCOoutput - VCOFreqBox.Value).ToString("0.#######################");
            NvalueLabel.Text = N.ToString("0.###############");

            // Update the registers value 
            if (ADF41513.Checked)
            {
                // Mode goes in bit 28, INT from bit 4 and address 0. INT 50 in fractional mode
                // gives 0x10000000 + 0x320 = 0x10000320.
                Reg[0] = (((uint)VariableModulusBox.SelectedIndex << 28) + ((uint)INT << 4) + 0);

                if (VariableModulusBox.SelectedIndex == 1)
                {
                    // Dither goes in bit 31 and FRAC1 from bit 4. FRAC1 stays below 2^25, so it
                    // occupies bits 4 to 28 at most.
                    Reg[1] = (((uint)Dither2Box.SelectedIndex << 31) + ((uint)FRAC1 << 4) + 1);
                    // Phase adjust enable goes in bit 31, and the phase value is shifted up past
                    // the four address bits.
                    Reg[2] = (((uint)PhaseAdjustBox.SelectedIndex << 31) + ((uint)PhaseValueBox.Value << 4) + 2);
                    // FRAC2 is shifted past the address bits; the bits are added without masking,
                    // so FRAC2 must fit its field.
                    Reg[3] = ((uint)FRAC2 << 4) + 3;
                    Reg[4] = ((uint)MOD2 << 4) + 4;
                }
                else
                {
                    // In integer mode FRAC uses the same R1 field as FRAC1, and Reg[3] and Reg[4]
                    // below carry only their address bits.
                    Reg[1] = (((uint)Dither2Box.SelectedIndex << 31) + ((uint)FRAC << 4) + 1);
                    Reg[2] = (((uint)PhaseAdjustBox.SelectedIndex << 31) + ((uint)PhaseValueBox.Value << 4) + 2);
                    Reg[3] = 0b011;
                    Reg[4] = 0b100;
                }

                // Each list index or box value is shifted to its bit position and the pieces are
                // added. Nothing is masked, so any value wider than its field carries into the
                // bits above it; the R counter, for example, starts at bit 16.
                Reg[5] = (((uint)DLDModeBox.SelectedIndex << 30) +
                           ((uint)CSRBox.SelectedIndex << 29) +
                           ((uint)ChargePumpCurrentBox.SelectedIndex << 25) +
                           ((uint)LSBP1Box.SelectedIndex << 24) +
                           ((uint)PrescalerBox.SelectedIndex << 23) +
                           ((uint)(RefD2Box.Checked ? 1 : 0) << 22) +
                           ((uint)(RefDoublerBox.Checked ? 1 : 0) << 21) +
                           ((uint)RcounterBox.Value << 16) +
                           ((uint)CLK1DivBox.Value << 4) +
                           0b101);

                // Bit 15 is always set through the 1 × 2^15 term, whatever the controls hold.
                Reg[6] = (((uint)BleedCurrentBox.Value << 24) +
                          ((uint)BleedPolarityBox.SelectedIndex << 23) +
                          ((uint)BleedOnOffBox.SelectedIndex << 22) +
                          ((uint)IntNModeBox.SelectedIndex << 20) +
                          ((uint)ABPBox.SelectedIndex << 19) +
                          ((uint)LOLModeBox.SelectedIndex << 18) +
                          ((uint)SDMResetBox.SelectedIndex << 17) +
                          ((uint)CPTristateBox.SelectedIndex << 16) +
                          (1 * (uint)(Math.Pow(2, 15))) +
                          ((uint)LDPrecisionBox.SelectedIndex << 8) +
                          ((uint)PDPolarityBox.SelectedIndex << 7) +
                          ((uint)PowerdownBox.SelectedIndex << 6) +
                          ((uint)CP3StateBox.SelectedIndex << 5) +
                          ((uint)CounterResetBox.SelectedIndex << 4) +
                           0b0110);

                // Reg[7] takes the lock detect, N delay, prescaler bias and clock divider mode
                // fields, with the second clock divider value from bit 6.
                Reg[7] = ((uint)LockDetectCountBox.SelectedIndex << 27) +
                          ((uint)LDClkSelBox.SelectedIndex << 26) +
                          ((uint)NDelayBox.SelectedIndex << 22) +
                          ((uint)PSBiasBox.SelectedIndex << 20) +
                          ((uint)CLKDivModeBox.SelectedIndex << 18) +
                          ((uint)CLK2DivBox.Value << 6) +
                          0b111;

                // Reg[8], Reg[10] and Reg[13] carry only their address bits.
                Reg[8] = 0b1000;
                // Only the LD bias field at bits 30 and 31 comes from the controls here.
                Reg[9] = ((uint)LDBiasBox.SelectedIndex << 30) + 0b1001;
                Reg[10] = 0b1010;
                // This constant works out to 0x8000000B: bit 31 set plus address 11.
                Reg[11] = 1 * (uint)(Math.Pow(2, 31)) + 0b1011;

                // The readback address box value is shifted to bit 14; the other fields come from
                // list indices.
                Reg[12] = ((uint)MuxoutBox.SelectedIndex << 28) +
                          ((uint)OutputLevelBox.SelectedIndex << 27) +
                          ((uint)MasterResetBox.SelectedIndex << 22) +
                          ((uint)LESelectBox.SelectedIndex << 20) +
                          ((uint)ReadbackAddressBox.Value << 14) +
                          ((uint)SDtestmodesBox.SelectedIndex << 9) +
                          ((uint)PLLtestmodesBox.SelectedIndex << 4) +
                          0b1100;

                Reg[13] = 0b1101;
            }
            // Update register text boxes
            R0Box.Text = String.Format("{0:X}", Reg[0]);
            // The {0:X} format gives uppercase hex with no 0x prefix and no zero padding.
            R1Box.Text = String.Format("{0:X}", Reg[1]);
            R2Box.Text = String.Format("{0:X}", Reg[2]);
            R3Box.Text = String.Format("{0:X}", Reg[3]);
            R4Box.Text = String.Format("{0:X}", Reg[4]);
            R5Box.Text = String.Format("{0:X}", Reg[5]);
            R6Box.Text = String.Format("{0:X}", Reg[6]);
            R7Box.Text = String.Format("{0:X}", Reg[7]);
            R8Box.Text = String.Format("{0:X}", Reg[8]);
            R9Box.Text = String.Format("{0:X}", Reg[9]);
            R10Box.Text = String.Format("{0:X}", Reg[10]);
            R11Box.Text = String.Format("{0:X}", Reg[11]);
            R12Box.Text = String.Format("{0:X}", Reg[12]);
            R13Box.Text = String.Format("{0:X}", Reg[13]);

            // if a reg changes highlight it

            if (Reg[0] != Rprevious[0])
            {
                // Green marks a word that differs from the snapshot taken at the start of this
                // run.
                R0Box.BackColor = Color.LightGreen;
            }
            if (Reg[1] != Rprevious[1])
            {
                R1Box.BackColor = Color.LightGreen;
            }
            if (Reg[2] != Rprevious[2])
            {
                R2Box.BackColor = Color.LightGreen;
            }
            if (Reg[3] != Rprevious[3])
            {
                R3Box.BackColor = Color.LightGreen;
            }
            if (Reg[4] != Rprevious[4])
            {
                R4Box.BackColor = Color.LightGreen;
            }
            if (Reg[5] != Rprevious[5])
            {
                R5Box.BackColor = Color.LightGreen;
            }
            if (Reg[6] != Rprevious[6])
            {
                R6Box.BackColor = Color.LightGreen;
            }
            if (Reg[7] != Rprevious[7])
            {
                R7Box.BackColor = Color.LightGreen;
            }
            if (Reg[8] != Rprevious[8])
            {
                R8Box.BackColor = Color.LightGreen;
            }
            if (Reg[9] != Rprevious[9])
            {
                R9Box.BackColor = Color.LightGreen;
            }
            if (Reg[10] != Rprevious[10])
            {
                R10Box.BackColor = Color.LightGreen;
            }
            if (Reg[11] != Rprevious[11])
            {
                R11Box.BackColor = Color.LightGreen;
            }
            if (Reg[12] != Rprevious[12])
            {
                R12Box.BackColor = Color.LightGreen;
            }
            if (Reg[13] != Rprevious[13])
            {
                R13Box.BackColor = Color.LightGreen;
            }

            UpdateVCOChannelSpacing();

            UpdateVCOOutputFrequencyBox();


            //Bleed current stuff
            decimal icp_bleedcalc = 0.0M;
            //Update the bleed values if the autoset is checked and no one has deleted the CP current entry
            if (BleedAutosetBox.Checked)
            {
                // The Text test covers a charge pump entry that has been cleared. Bleed steps are
                // 90 (polarity 1) or 144 (polarity 0) × PFD/100 × (charge pump index + 1) / 16,
                // rounded. At 100 MHz with index 7 this gives 45 or 72. A result outside the box
                // range throws, the catch swallows it, and the box keeps its old value.
                if (ChargePumpCurrentBox.Text != "")
                {
                    try
                    {
                        if (BleedPolarityBox.SelectedIndex == 1)
                        {
                            icp_bleedcalc = (new decimal(90) * (PFDFreq / new decimal(100)) * (ChargePumpCurrentBox.SelectedIndex + 1)) / (new decimal(16));
                            BleedCurrentBox.Value = Math.Round(icp_bleedcalc, 0, MidpointRounding.AwayFromZero);
                        }
                        else if (BleedPolarityBox.SelectedIndex == 0)
                        {
                            icp_bleedcalc = (new decimal(144) * (PFDFreq / new decimal(100)) * (ChargePumpCurrentBox.SelectedIndex + 1)) / (new decimal(16));
                            BleedCurrentBox.Value = Math.Round(icp_bleedcalc, 0, MidpointRounding.AwayFromZero);
                        }
                    }
                    catch { }
                }
                // While autoset is on, the box is locked so the computed value cannot be
                // overwritten by hand.
                BleedCurrentBox.Enabled = false;
            }
            else
            {
                BleedCurrentBox.Enabled = true;
            }
            // The total bleed is the step count times minimumBleedCurrent, shown in µA with two
            // decimals.
            TotalBleedLabel.Text = "= " + ((decimal)BleedCurrentBox.Value * minimumBleedCurrent).ToString("0.00") + " µA";


            //Check for limits.
            Limit_Check();

            // Check for group control change
            ChangeFieldsCheck();

            // Check for warnings
            WarningsCheck();

            // Write to device if autowrite
            if (Autowrite.Checked)
            {
                // The write is triggered last, so the button handler sees the finished Reg words
                // and the updated warnings.
                WriteAllButton.PerformClick();
            }
        }

        /// <summary>
        /// Runs the whole bring-up: board selection dialog, LED flash, firmware load, connector
        /// setup, SPI session, GPIO defaults and an EEPROM probe. Any exception that escapes
        /// reaches the outer catch, which unlocks the board, restores the status text and clears
        /// protocol, so nothing can be written.
        /// </summary>
        public void Connect_SDP()
        {
            log("Attempting SDP connection...");

            try
            {
                // Create SDP and call the visual studio dialog to connect to the SDP
                sdp = new SdpBase();
                // The out parameter replaces the SdpBase created just above with the board that
                // was picked in the dialog.
                SdpManager.connectVisualStudioDialog("6065711100010110", "", false, out sdp);
                log("Flashing LED.");
                sdp.flashLed1();
                messageShownToUser = false;

                try
                {
                    // The firmware file is expected in the application's startup folder.
                    sdp.programSdram(Application.StartupPath + "\\SDP_Blackfin_Firmware.ldr", true, true);
                    sdp.reportBootStatus(out string bootStatus);
                    try
                    {
                        configNormal(sdp.ID1Connector, 0u);
                    }
                    catch (Exception sdpConnectExep)
                    {
                        // Error 100023 is told apart by the message text after its first 17
                        // characters. "Use Connector A" aborts the connection, the CLKOUT text
                        // only shows a warning and carries on, and any other text is rethrown.
                        if (sdpConnectExep is SdpApiErrEx && (int)((SdpApiErrEx)sdpConnectExep).number == 100023)
                        {
                            if (sdpConnectExep.Message.Substring(17) == "Use Connector A")
                            {
                                MessageBox.Show(sdpConnectExep.Message.Substring(17));
                                messageShownToUser = true;
                                sdp.Unlock();
                                // The bare exception falls through to the outer catch, which calls
                                // Unlock a second time and reports the failure.
                                throw new Exception(); //not handling this error...
                            }
                            else if (sdpConnectExep.Message.Substring(17) == "For optimal performance ensure CLKOUT is disabled")
                            {
                                MessageBox.Show("Remove R57 from the SDP board to ensure optimum performance", "Warning!");
                                messageShownToUser = true;
                            }
                            else
                            {
                                throw sdpConnectExep;
                            }
                        }
                        else
                        {
                            //rethrow
                            throw sdpConnectExep;
                        }
                    }
                }
                catch (Exception sdpLoadBootExep)
                {
                    // Warning 110002 counts as success and the bring-up continues. When this
                    // warning comes from the firmware load, the connector configuration call
                    // inside the try is skipped.
                    if (sdpLoadBootExep is SdpApiWarnEx && (int)((SdpApiWarnEx)sdpLoadBootExep).number == 110002)
                    {
                        //do nothing. Device is already loaded.
                    }
                    else
                    {
                        //rethrow
                        throw sdpLoadBootExep;
                    }
                }

                // If success, update labels
                ConnectDeviceButton.Enabled = false;
                // The status label names the connector in use, as reported by the SDP object.
                DeviceConnectionStatus.Text = "SDP board connected. Using " + sdp.ID1Connector.ToString();
                DeviceConnectionStatus.ForeColor = Color.Green;
                // From here on, WriteToDevice will attempt SPI writes.
                protocol = true;
                log("SDP connected.");

                /* Open SPI device session using following configuration:
                 * - 32bit data length.
                 * - Asserting SS0 at 500kHz clock.
                 * - All other settings default to zero/false.
                */
                sdp.newSpi(sdp.ID1Connector,
                   SpiSel.SS_0,
                   32, false, false, false,
                   (uint)500000, 0,
                   out session);

                // Use the SPIm0 session to write GPIO pins
                sdp.newGpio(sdp.ID1Connector, out g_session);
                // Each of the eight GPIO lines is made an output and driven high. WriteToDevice
                // later pulls the selected lines low around each SPI word and then sets them high
                // again.
                g_session.configOutput(0x01);
                g_session.bitSet(0x01);
                g_session.configOutput(0x02);
                g_session.bitSet(0x02);
                g_session.configOutput(0x04);
                g_session.bitSet(0x04);
                g_session.configOutput(0x08);
                g_session.bitSet(0x08);
                g_session.configOutput(0x10);
                g_session.bitSet(0x10);
                g_session.configOutput(0x20);
                g_session.bitSet(0x20);
                g_session.configOutput(0x40);
                g_session.bitSet(0x40);
                g_session.configOutput(0x80);
                g_session.bitSet(0x80);

                // Use the I2C device to probe the EEPROM on the SDP board. If not found, this board does not work with this software through the SDP
                byte i2cid = 0b01010000;
                // One byte is enough, because the probe only checks whether a write to the address
                // succeeds.
                byte[] testbuf = new byte[1];
                bool i2cfound = false;
                // A failed write moves on to the next address. The first address that succeeds
                // stops the loop and leaves isession open on it; if none succeeds, i2cid ends one
                // past the range.
                while ((!i2cfound) && (i2cid <= 0b01010111)) //0x50 is the first possible I2C for this EEPROM, 0x57 is the last possible I2C address
                {
                    try
                    {
                        sdp.newI2c(sdp.ID1Connector, (byte)0x00, i2cid, 100, 50, out isession);
                        isession.write(testbuf);
                        i2cfound = true;
                    }
                    catch { i2cid++; }
                }
                // The failure is only reported; the connection stays up and the main tab still
                // opens.
                if (i2cid > 0b01010111)
                {
                    MessageBox.Show("Error. No I2C device found with address [0x50 to 0x57].");
                }

                // Move to the main screen
                TabControl.SelectedIndex = 1;
            }
            catch
            {
                // Close SDP and update text box
                sdp.Unlock();
                // Re-enabling the button lets the user try connecting again.
                ConnectDeviceButton.Enabled = true;
                DeviceConnectionStatus.Text = "SDP board not connected.";
                DeviceConnectionStatus.ForeColor = SystemColors.ControlText;
                protocol = false;
                MessageBox.Show("SDP connection failed");
                log("SDP connection failed.");
            }
        }

        /// <summary>
        /// Unlock is attempted even when nothing is connected; the empty catch absorbs the
        /// resulting exception.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Exiting.");
            // End the application when exit is clicked.
            try
            {
                sdp.Unlock();
            }
            catch { }
            // Close goes through the normal form shutdown, unlike the Kill call used for the
            // decimal format error.
            Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the version string together with the stored release text.
            MessageBox.Show("DortaTor ADF41510 software - v" + version + " - " + version_date + ".");
        }

        private void SaveConfigurationStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Saving configuration...");
            SaveFileDialog save_configuration = new SaveFileDialog();
            save_configuration.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            save_configuration.Title = "Save a configuration file";
            save_configuration.FileName = "ADF41510_settings.txt";
            string device_name = "ADF41510";
            
            if (ADF41513.Checked) { device_name = "ADF41510"; }
            // The default name is built from the device name and version, for example
            // ADF41510_software_settings_v1.0.txt.
            save_configuration.FileName = device_name + "_software_settings_v" + version + ".txt";

            // Cancelling disposes the dialog and returns before any file is touched.
            if (save_configuration.ShowDialog() != DialogResult.OK) { save_configuration.Dispose(); return; }
            // The file is emptied first, so the two save passes that follow build its contents
            // from scratch, checkboxes first and then all other controls.
            File.WriteAllText(save_configuration.FileName, ""); // reset the file

            // Call the recursive save method on all the control groups
            SaveControls_Checkboxes(TabControl, ref save_configuration);
            // Both save passes start from TabControl, so every control on every tab is covered.
            SaveControls_EverythingElse(TabControl, ref save_configuration);
            
            log("Configuration saved.");

            // Close the save dialog
            save_configuration.Dispose();
        }

        private void LoadConfigurationStripMenuItem_Click(object sender, EventArgs e)
        {
            // Loading is refused until the part label shows that a part is selected.
            if (PartInUseLabel2.Text != "None") // only load if the part has been selected
            {
                log("Loading configuration...");
                OpenFileDialog load_configuration = new OpenFileDialog();
                load_configuration.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
                // The dialog result is not checked; an empty FileName after the dialog is what
                // marks a cancel.
                load_configuration.ShowDialog();

                // Read from the file
                if (load_configuration.FileName != "")
                {
                    string[] all_lines = File.ReadAllLines(load_configuration.FileName);
                    // BuildRegisters runs after loading so that the registers, displays and
                    // warnings match the restored controls.
                    LoadControls(TabControl, all_lines);
                    BuildRegisters();
                }

                // Close the load dialog
                load_configuration.Dispose();
                log("Configuration loaded.");
            }
            else
            {
                MessageBox.Show("Select a part first.");
            }
        }

        /// <summary>
        /// Writes each register whose box is visible, from R13 down to R0, as 0x-prefixed hex, one
        /// per line with no newline after the last.
        /// </summary>
        private void dumpRawHexValuesinDescendingOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dump_registers = new SaveFileDialog();
            dump_registers.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dump_registers.Title = "Dump raw register values";
            dump_registers.FileName = "ADF4151x_register_values.txt";
            if (dump_registers.ShowDialog() != DialogResult.OK) { dump_registers.Dispose(); return; }
            File.WriteAllText(dump_registers.FileName, ""); // reset the file
            if (R13Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[13]) + "\r\n"); }
            if (R12Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[12]) + "\r\n"); }
            if (R11Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[11]) + "\r\n"); }
            if (R10Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[10]) + "\r\n"); }
            if (R9Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[9]) + "\r\n"); }
            if (R8Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[8]) + "\r\n"); }
            if (R7Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[7]) + "\r\n"); }
            if (R6Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[6]) + "\r\n"); }
            if (R5Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[5]) + "\r\n"); }
            if (R4Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[4]) + "\r\n"); }
            if (R3Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[3]) + "\r\n"); }
            if (R2Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[2]) + "\r\n"); }
            if (R1Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[1]) + "\r\n"); }
            // R0 is written last and has no trailing line break, so the file does not end on an
            // empty line.
            if (R0Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "0x" + String.Format("{0:X}", Reg[0])); }

            // Close the save dialog
            dump_registers.Dispose();
            MessageBox.Show("Success.\r\n\r\nRegister values dumped.");
        }

        /// <summary>
        /// Same dump order and visibility rule as above, with an "Rn: " label before each value.
        /// </summary>
        private void dumpRawHexValueswithRegisterNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dump_registers = new SaveFileDialog();
            dump_registers.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dump_registers.Title = "Dump raw register values with register number";
            dump_registers.FileName = "ADF4151x_register_values.txt";
            if (dump_registers.ShowDialog() != DialogResult.OK) { dump_registers.Dispose(); return; }
            File.WriteAllText(dump_registers.FileName, ""); // reset the file
            if (R13Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R13: 0x" + String.Format("{0:X}", Reg[13]) + "\r\n"); }
            if (R12Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R12: 0x" + String.Format("{0:X}", Reg[12]) + "\r\n"); }
            if (R11Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R11: 0x" + String.Format("{0:X}", Reg[11]) + "\r\n"); }
            if (R10Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R10: 0x" + String.Format("{0:X}", Reg[10]) + "\r\n"); }
            if (R9Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R9: 0x" + String.Format("{0:X}", Reg[9]) + "\r\n"); }
            if (R8Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R8: 0x" + String.Format("{0:X}", Reg[8]) + "\r\n"); }
            if (R7Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R7: 0x" + String.Format("{0:X}", Reg[7]) + "\r\n"); }
            if (R6Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R6: 0x" + String.Format("{0:X}", Reg[6]) + "\r\n"); }
            if (R5Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R5: 0x" + String.Format("{0:X}", Reg[5]) + "\r\n"); }
            if (R4Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R4: 0x" + String.Format("{0:X}", Reg[4]) + "\r\n"); }
            if (R3Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R3: 0x" + String.Format("{0:X}", Reg[3]) + "\r\n"); }
            if (R2Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R2: 0x" + String.Format("{0:X}", Reg[2]) + "\r\n"); }
            if (R1Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R1: 0x" + String.Format("{0:X}", Reg[1]) + "\r\n"); }
            // As in the plain dump, the final R0 line has no trailing line break.
            if (R0Box.Visible == true) { File.AppendAllText(dump_registers.FileName, "R0: 0x" + String.Format("{0:X}", Reg[0])); }

            // Close the save dialog
            dump_registers.Dispose();
            MessageBox.Show("Success.\r\n\r\nRegister values dumped.");
        }

        /// <summary>
        /// Appends a time-stamped line to the event log box. Each part of the time is zero-padded
        /// to two digits, so 9:05:03 shows as 09:05:03. Every entry starts with a line break, so
        /// the first entry sits on the second line.
        /// </summary>
        public void log(string message)
        {
            // Post the date and time, then the string message to the event log
            DateTime now = DateTime.Now;
            string hour = now.Hour.ToString();
            string minute = now.Minute.ToString();
            string second = now.Second.ToString();

            if (hour.Length == 1) { hour = "0" + hour; }
            if (minute.Length == 1) { minute = "0" + minute; }
            if (second.Length == 1) { second = "0" + second; }
            EventLog.AppendText("\r\n" + hour + ":" + minute + ":" + second + ": " + message);
            // Update repaints the box straight away, so messages show up during long blocking
            // steps such as the SDP connection.
            EventLog.Update();
            // Moving the caret to the end and scrolling keeps the newest entry in view.
            EventLog.SelectionStart = EventLog.Text.Length;
            EventLog.ScrollToCaret();
        }

        private void ConnectDeviceButton_Click(object sender, EventArgs e)
        {
            // All of the connection work, including error handling and status updates, happens in
            // Connect_SDP.
            Connect_SDP();
        }

        private void SDPsPicture_Click(object sender, EventArgs e)
        {
            // Switch to SDP when the picture is clicked
            SDPSelector.Checked = true;
        }

        /// <summary>
        /// Only unlocks when a board object exists, which covers a close without any connection.
        /// </summary>
        private void exitEventHandler(object sender, EventArgs e)
        {
            if (sdp != null)
            {
                sdp.Unlock();
            }
        }

        /// <summary>
        /// The mask is built from the eight GPIO checkboxes, with GPIO0 as bit 0; GPIO0 and GPIO2
        /// checked give 0x05. The masked lines are pulled low, one 32-bit word is written over SPI,
        /// and the lines are set high again. A success message is logged only when writeU32 returns
        /// 0.
        /// </summary>
        private void WriteToDevice(uint data)
        {
            // Write a 32-bit word to the device over SPI, framed by the selected GPIO lines
            uint[] send_data = new uint[1];
            if (protocol == true)
            {
                if (session != null)
                {
                    byte gpio_writebyte = (byte)((GPIO7Box.Checked ? 1 : 0) << 7 | (GPIO6Box.Checked ? 1 : 0) << 6 | (GPIO5Box.Checked ? 1 : 0) << 5 | (GPIO4Box.Checked ? 1 : 0) << 4 | (GPIO3Box.Checked ? 1 : 0) << 3 | (GPIO2Box.Checked ? 1 : 0) << 2 | (GPIO1Box.Checked ? 1 : 0) << 1 | (GPIO0Box.Checked ? 1 : 0));
                    
                    send_data[0] = data;
                    configNormal(sdp.ID1Connector, 3u);
                    g_session.bitClear(gpio_writebyte);
                    int SPIresult = session.writeU32(send_data);
                    g_session.bitSet(gpio_writebyte);
                    configQuiet(sdp.ID1Connector, 3u);
                    if (SPIresult == 0)
                    {
                        log("0x" + String.Format("{0:X}", data) + " written to device.");
                    }
                }
                else
                {
                    // Reached when protocol is set but no SPI session exists.
                    log("Writing failed.");
                }
            }
            else
            {
                // Reached when no board has connected.
                log("Writing failed.");
            }

        }

        private void resetToDefaultValuesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // A reset reuses the start-up sequence: default box values, default list entries, then
            // a rebuild.
            ChangePart(sender, e);
        }

        /// <summary>
        /// The starting values for the numeric boxes and checkboxes: 100 MHz reference, R = 1, 5000
        /// MHz VCO, 10 kHz channel spacing and automatic mode with bleed autoset on.
        /// </summary>
        private void ResetAllBoxes()
        {
            RefFreqBox.Value = 100;
            RcounterBox.Value = 1;
            RefDoublerBox.Checked = false;
            RefD2Box.Checked = false;
            AutomaticRadio.Checked = true;
            VCOFreqBox.Value = 5000;
            ChannelSpacingBox.Value = 10;
            RSETBox.Value = 5.1M;
            PhaseValueBox.Value = 0;
            CLK1DivBox.Value = 1;
            CLK2DivBox.Value = 1;
            ReadbackAddressBox.Value = 0;
            BleedAutosetBox.Checked = true;
        }

        /// <summary>
        /// BuildRegisters has to come last, because it reads both the box values and the list
        /// indices set by the two calls before it.
        /// </summary>
        private void ChangePart(object sender, System.EventArgs e) //change of part method
        {
            ResetAllBoxes();

            InitializeMenus();// after boxes values set

            BuildRegisters();
        }

        /// <summary>
        /// Selects the default index of each list; index 1 in VariableModulusBox selects the
        /// fractional dual-modulus path in BuildRegisters.
        /// </summary>
        private void InitializeMenus()
        {
            SoftwareVersionLabel.Text = version;
            LDWindowBox.SelectedIndex = 0;
            VariableModulusBox.SelectedIndex = 1;
            Dither2Box.SelectedIndex = 0;
            PhaseAdjustBox.SelectedIndex = 0;
            DLDModeBox.SelectedIndex = 1;
            CSRBox.SelectedIndex = 0;
            ChargePumpCurrentBox.SelectedIndex = 7;
            LSBP1Box.SelectedIndex = 0;
            PrescalerBox.SelectedIndex = 0;
            BleedPolarityBox.SelectedIndex = 0;
            BleedOnOffBox.SelectedIndex = 0;
            IntNModeBox.SelectedIndex = 1;
            ABPBox.SelectedIndex = 1;
            LOLModeBox.SelectedIndex = 0;
            SDMResetBox.SelectedIndex = 0;
            CPTristateBox.SelectedIndex = 0;
            LDPrecisionBox.SelectedIndex = 0;
            PDPolarityBox.SelectedIndex = 0;
            PowerdownBox.SelectedIndex = 0;
            CP3StateBox.SelectedIndex = 0;
            CounterResetBox.SelectedIndex = 0;
            LockDetectCountBox.SelectedIndex = 0;
            LDClkSelBox.SelectedIndex = 0;
            NDelayBox.SelectedIndex = 0;
            PSBiasBox.SelectedIndex = 2;
            CLKDivModeBox.SelectedIndex = 0;
            LDBiasBox.SelectedIndex = 0;
            MuxoutBox.SelectedIndex = 6;
            OutputLevelBox.SelectedIndex = 0;
            MasterResetBox.SelectedIndex = 0;
            LESelectBox.SelectedIndex = 0;
            SDtestmodesBox.SelectedIndex = 0;
            PLLtestmodesBox.SelectedIndex = 0;

        }

        private void ChannelUpDownButton_ValueChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Recursive Euclid on decimals, using the remainder of the larger value by the smaller.
        /// GCD(100000000, 10000) becomes GCD(0, 10000), which returns 10000. If one argument is
        /// zero, the other is returned.
        /// </summary>
        private decimal GCD(decimal a, decimal b)
        {
            if (a == 0)
                return b;
            else if (b == 0)
                return a;
            else if (a > b)
                return GCD(a % b, b);
            else
                return GCD(a, b % a);
        }

        /// <summary>
        /// Opens the product page in the default browser.
        /// </summary>
        private void websiteStripMenuItem_Click(object sender, EventArgs e)
        {
            // Go to the product website in default browser
            Process.Start("http://www.vendor.example/en/rfif-components/pll-synthesizersvcos/products/index.html");
        }

        /// <summary>
        /// Opens the simulation tool page in the default browser.
        /// </summary>
        private void ADIsimPLLLink_Click(object sender, EventArgs e)
        {
            Process.Start("http://forms.vendor.example/form_pages/rfcomms/adisimpll.asp");
        }

        /// <summary>
        /// Opens the support forum page in the default browser.
        /// </summary>
        private void EngineerZoneLink_Click(object sender, EventArgs e)
        {
            Process.Start("http://ez.vendor.example/community/rf");
        }

        private void UpdateVCOChannelSpacing()
        {
        }

        private void UpdateVCOOutputFrequencyBox()
        {
        }

        /// <summary>
        /// The four divider boxes recalculate only on Enter. Any other key shows a reminder
        /// tooltip, placed at a different offset inside the panel for each box.
        /// </summary>
        private void MOD2Box_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                EnterWarningTooltip.Hide(HSSDDivisionPanel);
                BuildRegisters();
            }
            else
            {
                EnterWarningTooltip.Show("You must press Enter to run calculations.", HSSDDivisionPanel, 102, 53);
            }
        }
        private void FRAC2Box_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                EnterWarningTooltip.Hide(HSSDDivisionPanel);
                BuildRegisters();
            }
            else
            {
                EnterWarningTooltip.Show("You must press Enter to run calculations.", HSSDDivisionPanel, 102, 28);
            }
        }
        private void FRAC1Box_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                EnterWarningTooltip.Hide(HSSDDivisionPanel);
                BuildRegisters();
            }
            else
            {
                EnterWarningTooltip.Show("You must press Enter to run calculations.", HSSDDivisionPanel, 52, 39);
            }
        }

        private void INTBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                EnterWarningTooltip.Hide(HSSDDivisionPanel);
                BuildRegisters();
            }
            else
            {
                EnterWarningTooltip.Show("You must press Enter to run calculations.", HSSDDivisionPanel, 0, 54);
            }
        }

        private void PhaseValueBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The phase value recalculates on every key release, with no Enter needed.
            BuildRegisters();
        }

        private void ClockDividerValueBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The clock divider boxes also recalculate on every key release.
            BuildRegisters();
        }

        private void enableDBTooltipToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Keeps the tooltip's Active state and the menu tick in step, toggling both together.
            if (enableDBTooltipToolStripMenuItem.Checked == true)
            {
                DBTooltip.Active = false;
                enableDBTooltipToolStripMenuItem.Checked = false;
            }
            else
            {
                DBTooltip.Active = true;
                enableDBTooltipToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// For prescaler index 0, an N outside 20 to 511 shows the warning, whether or not the
        /// fraction fields are zero. For any other index the icon keeps its previous visibility.
        /// The frequency checks below compare against the class limits, in MHz.
        /// </summary>
        private void Limit_Check()
        {
            decimal fracbox1val = FRAC1Box.Value;
            decimal fracbox2val = FRAC2Box.Value;

            if (fracbox1val == 0 && fracbox2val == 0)
            {
                switch (PrescalerBox.SelectedIndex)
                {
                    case 0:
                        if (N < 20 || N > 511)
                        {
                            NvalueWarningIcon.Visible = true;
                        }
                        else
                        {
                            NvalueWarningIcon.Visible = false;
                        }
                        break;
                }
            }
            else
            {
                switch (PrescalerBox.SelectedIndex)
                {
                    case 0:
                        if (N < 20 || N > 511)
                        {
                            NvalueWarningIcon.Visible = true;
                        }
                        else
                        {
                            NvalueWarningIcon.Visible = false;
                        }
                        break;
                }
            }
            // The PFD is checked against PFDMax, 250 MHz.
            if (PFDFreq > PFDMax)
            {
                PFDFrequencyWarningIcon.Visible = true;
            }
            else
            {
                PFDFrequencyWarningIcon.Visible = false;
            }

            if (REFin > REFinMax)
            {
                ReferenceFrequencyWarningIcon.Visible = true;
            }
            else
            {
                ReferenceFrequencyWarningIcon.Visible = false;
            }

            // The requested VCO frequency is flagged outside 1000 to 10000 MHz; these limits are
            // written inline rather than as constants.
            if (VCOFreqBox.Value > 10000 || VCOFreqBox.Value < 1000)
            {
                RFWarningIcon.Visible = true;
            }
            else
            {
                RFWarningIcon.Visible = false;
            }
        }
    }
}
