/*
 * Event handlers of the main form that keep dependent controls in step and, for several edits, end
 * by calling BuildRegisters so the register values follow the new settings. Handlers also save the
 * form's on-screen area as a PNG image, derive the charge-pump and bleed-current choices from the
 * RSET value, show or hide the second fractional term for variable modulus, and set a charge-pump
 * test mode in PLLtestmodesBox before invoking the R12 write handler. On disposal the form's
 * component container is released before the base form.
 */
namespace ADF41510
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Main_Form : Form
    {
        /// <summary>
        /// Captures whatever pixels lie on screen inside the form's Bounds, so windows overlapping
        /// the form appear in the image; the bitmap is written only when the dialog returns OK,
        /// otherwise it is discarded with the using block.
        /// </summary>
        private void takeScreenshotOfAllSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log("Taking screenshot.");

            Rectangle formScreenCoordinates = this.Bounds;
            using (Bitmap bmp = new Bitmap(formScreenCoordinates.Width, formScreenCoordinates.Height))
            {
                // Copies from the form's top-left screen position to the bitmap origin, with a
                // size equal to the form so the whole bitmap is filled.
                using (Graphics gfx = Graphics.FromImage(bmp))
                    gfx.CopyFromScreen(new Point(formScreenCoordinates.Left, formScreenCoordinates.Top),
                                       Point.Empty,
                                       formScreenCoordinates.Size);

                var saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "png files (*.png)|*.png|All files (*.*)|*.*";
                saveFileDialog1.Title = "Save screenshot file";
                // The suggested name carries no extension; the first filter entry is png.
                saveFileDialog1.FileName = "ADF41510_RegisterSettings_Screenshot_";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    bmp.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Png);
                // The dialog is not in a using block, so it is disposed here after the optional
                // save.
                saveFileDialog1.Dispose();
            }
        }

        /// <summary>
        /// The 16 master entries split into two four-step indexes: precision is index mod 4 and
        /// bias is index divided by 4, so index 6 gives precision 2 and bias 1. Any index outside
        /// 0–15, including -1 when the selection is cleared, leaves both boxes as they were.
        /// </summary>
        private void LDWindowBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sync LD Precision and LD Window from master dropdown box "LD Window"

            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    LDPrecisionBox.SelectedIndex = 0;
                    LDBiasBox.SelectedIndex = 0;
                    break;
                case 1:
                    LDPrecisionBox.SelectedIndex = 1;
                    LDBiasBox.SelectedIndex = 0;
                    break;
                case 2:
                    LDPrecisionBox.SelectedIndex = 2;
                    LDBiasBox.SelectedIndex = 0;
                    break;
                case 3:
                    LDPrecisionBox.SelectedIndex = 3;
                    LDBiasBox.SelectedIndex = 0;
                    break;
                case 4:
                    LDPrecisionBox.SelectedIndex = 0;
                    LDBiasBox.SelectedIndex = 1;
                    break;
                case 5:
                    LDPrecisionBox.SelectedIndex = 1;
                    LDBiasBox.SelectedIndex = 1;
                    break;
                case 6:
                    LDPrecisionBox.SelectedIndex = 2;
                    LDBiasBox.SelectedIndex = 1;
                    break;
                case 7:
                    LDPrecisionBox.SelectedIndex = 3;
                    LDBiasBox.SelectedIndex = 1;
                    break;
                case 8:
                    LDPrecisionBox.SelectedIndex = 0;
                    LDBiasBox.SelectedIndex = 2;
                    break;
                case 9:
                    LDPrecisionBox.SelectedIndex = 1;
                    LDBiasBox.SelectedIndex = 2;
                    break;
                case 10:
                    LDPrecisionBox.SelectedIndex = 2;
                    LDBiasBox.SelectedIndex = 2;
                    break;
                case 11:
                    LDPrecisionBox.SelectedIndex = 3;
                    LDBiasBox.SelectedIndex = 2;
                    break;
                case 12:
                    LDPrecisionBox.SelectedIndex = 0;
                    LDBiasBox.SelectedIndex = 3;
                    break;
                case 13:
                    LDPrecisionBox.SelectedIndex = 1;
                    LDBiasBox.SelectedIndex = 3;
                    break;
                case 14:
                    LDPrecisionBox.SelectedIndex = 2;
                    LDBiasBox.SelectedIndex = 3;
                    break;
                case 15:
                    LDPrecisionBox.SelectedIndex = 3;
                    LDBiasBox.SelectedIndex = 3;
                    break;
                default:
                    break;
            }
        }

        private void VariableModulusBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 hides the FRAC2/MOD2 inputs together with the actual-output and error
            // displays, forces AutomaticRadio and disables ManualRadio. Any other index shows them
            // again and re-enables ManualRadio without changing which radio is checked.
            if (VariableModulusBox.SelectedIndex == 0)
            {
                FRAC1Label.Text = "FRAC";
                PlusLabel.Visible = false;
                FRAC2MOD2BarLabel.Visible = false;

                FRAC2Box.Visible = false;
                MOD2Box.Visible = false;

                FRAC2Label.Visible = false;
                MOD2Label.Visible = false;

                ActualVCOOutputLabel.Visible = false;
                ActualVCOoutputBox.Visible = false;

                VCOoutputErrorLabel.Visible = false;
                VCOOutputFrequencyErrorBox.Visible = false;

                AutomaticRadio.Checked = true;
                ManualRadio.Enabled = false;
                VCOoutputErrorMHzLabel.Visible = false;
                ActualVCOoutputMHzLabel.Visible = false;
            }
            else
            {
                FRAC1Label.Text = "FRAC1";
                PlusLabel.Visible = true;
                FRAC2MOD2BarLabel.Visible = true;

                FRAC2Box.Visible = true;
                MOD2Box.Visible = true;

                FRAC2Label.Visible = true;
                MOD2Label.Visible = true;

                ActualVCOOutputLabel.Visible = true;
                ActualVCOoutputBox.Visible = true;

                VCOoutputErrorLabel.Visible = true;
                VCOOutputFrequencyErrorBox.Visible = true;

                VCOoutputErrorMHzLabel.Visible = true;
                ActualVCOoutputMHzLabel.Visible = true;

                ManualRadio.Enabled = true;
            }

            // Registers are rebuilt after the layout change so they match the chosen modulus mode.
            BuildRegisters();
        }

        private void RSETBox_ValueChanged(object sender, EventArgs e)
        {
            // The minimum current is 0.81 divided by RSET, rounded to three decimals; RSET 5.1
            // gives 0.1588… → 0.159, so the list runs 0.159 mA up to 16 × 0.159 = 2.544 mA. An
            // RSET of zero throws DivideByZeroException in this decimal division.
            minimumChargePumpCurrent = Math.Round(0.81M / RSETBox.Value, 3, MidpointRounding.AwayFromZero);
            ChargePumpCurrentBox.Items.Clear();
            for (int i = 1; i < 17; i++)
            {
                ChargePumpCurrentBox.Items.Add(
                    (minimumChargePumpCurrent * i)
                    .ToString("0.000") + " mA"
                );
            }
            // Clearing the items drops the selection, so one is set again; index 7 is the eighth
            // entry, 8 × minimum, e.g. 1.272 mA for RSET 5.1.
            ChargePumpCurrentBox.SelectedIndex = 7; // Default value

            // The bleed-current step is not rounded when stored, only when shown: RSET 5.1 gives
            // 2.0196…, displayed as "× 2.02 µA".
            minimumBleedCurrent = 10.3M / RSETBox.Value;
            BleedCurrentLabel.Text = "× " + minimumBleedCurrent.ToString("0.00") + " µA";

            BuildRegisters();
        }

        private void PhaseValueBox_KeyUp(object sender, EventArgs e)
        {
            BuildRegisters();
        }

        private void label80_Click(object sender, EventArgs e)
        {

        }

        private void SoftwareVersionLabel_Click(object sender, EventArgs e)
        {

        }

        private void RFWarningIcon_Click(object sender, EventArgs e)
        {

        }

        private void ChannelSpacingBox_ValueChanged(object sender, EventArgs e)
        {
            // The VCO frequency box steps by the channel spacing divided by 1000, so a spacing of
            // 1000 gives a step of 1.
            VCOFreqBox.Increment = ChannelSpacingBox.Value / 1000;
            
            BuildRegisters();
        }

        private void RALDARENLogo_DoubleClick(object sender, EventArgs e)
        {
            // Each control flips its own visibility, so they stay paired only if they start in the
            // same state.
            HiddenPanel.Visible = !HiddenPanel.Visible;
            FreqUpdateButton.Visible = !FreqUpdateButton.Visible;
        }

        private void ChargePumpUpButton_Click(object sender, EventArgs e)
        {
            // Entries 16, 17 and 0 of PLLtestmodesBox select CP up, CP down and normal operation;
            // the R12 write handler is called with null sender and arguments, so it must not
            // depend on either.
            PLLtestmodesBox.SelectedIndex = 16; //CP Up
            WriteR12Button_Click(null, null);
        }

        private void ChargePumpDownButton_Click(object sender, EventArgs e)
        {
            PLLtestmodesBox.SelectedIndex = 17; //CP down
            WriteR12Button_Click(null, null);
        }

        private void ChargePumpNormalOperationButton_Click(object sender, EventArgs e)
        {
            PLLtestmodesBox.SelectedIndex = 0; //Normal operation
            WriteR12Button_Click(null, null);
        }

        /// <summary>
        /// Disposes the designer's component container, when one exists, only on explicit disposal,
        /// then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
