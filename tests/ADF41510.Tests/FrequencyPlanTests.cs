/*
 * Checks the frequency plan in both modes. In automatic mode each change the tests make to the
 * reference, R counter, doubler, divider, VCO target or channel spacing recomputes N, the
 * fractions, MOD2 and the register words at once. Manual mode waits for Enter and derives the VCO
 * from INT, FRAC1, FRAC2 and MOD2. Expected words put each field above its four address bits, as
 * R4 = MOD2 << 4 | 4 shows, with a 100 MHz PFD by default. The reset and decimal-places menus are
 * checked too.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class FrequencyPlanTests
    {
        [Fact]
        public void AutomaticPlanFollowsEveryInput()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                ui.Num("RefFreqBox").Text = "50";
                ui.Key("RefFreqBox", Keys.Return);
                // At 50 MHz the PFD is 50, so N = 5000 / 50 = 100, and R0 holds 100 << 4 = 0x640.
                Assert.Equal(new[] { "50", "100", "10000640" }, new[] { ui.Text("PFDBox"), ui.Text("NvalueLabel"), ui.Text("R0Box") });
                ui.Num("RefFreqBox").UpButton();
                // The up arrow recomputes too, with no Enter.
                Assert.Equal("51", ui.Text("PFDBox"));

                ui.Num("RefFreqBox").Value = 100;
                ui.Num("RcounterBox").Value = 2;
                // 100 MHz / R 2 = 50; the doubler makes it 100, and the divide-by-2 brings it back
                // to 50.
                Assert.Equal("50", ui.Text("PFDBox"));
                ui.Get<CheckBox>("RefDoublerBox").Checked = true;
                Assert.Equal("100", ui.Text("PFDBox"));
                ui.Get<CheckBox>("RefD2Box").Checked = true;
                Assert.Equal("50", ui.Text("PFDBox"));
                Assert.Equal("4E620015", ui.Text("R5Box"));

                ui.Num("RcounterBox").Value = 1;
                ui.Get<CheckBox>("RefD2Box").Checked = false;
                ui.Get<CheckBox>("RefDoublerBox").Checked = false;
                // One 10 kHz step: N = 50.0001, FRAC1 = trunc(0.0001 * 2^25) = 3355, the residue
                // 0.4432 times MOD2 10000 gives FRAC2 4432, and the output is met exactly.
                ui.Num("VCOFreqBox").UpButton();
                // The up arrow steps by the 10 kHz channel spacing, 0.01 MHz.
                Assert.Equal(5000.01m, ui.Num("VCOFreqBox").Value);
                Assert.Equal("50.0001", ui.Text("NvalueLabel"));
                // R1 = 3355 << 4 | 1 = 0xD1B1 and R3 = 4432 << 4 | 3 = 0x11503.
                Assert.Equal(new[] { "D1B1", "11503" }, new[] { ui.Text("R1Box"), ui.Text("R3Box") });
                Assert.Equal(new[] { "5000.01", "0" }, new[] { ui.Text("ActualVCOoutputBox"), ui.Text("VCOOutputFrequencyErrorBox") });

                ui.Num("ChannelSpacingBox").Value = 1;
                // At 1 kHz spacing the VCO box steps by 0.001 MHz, and MOD2 = 100000 kHz /
                // gcd(100000, 1) = 100000, so FRAC2 becomes 0.4432 × 100000 = 44320; that gives R3
                // = 0xAD20 << 4 | 3 and R4 = 0x186A0 << 4 | 4.
                Assert.Equal(0.001m, ui.Num("VCOFreqBox").Increment);
                Assert.Equal(new decimal[] { 44320, 100000 }, new[] { ui.Num("FRAC2Box").Value, ui.Num("MOD2Box").Value });
                Assert.Equal(new[] { "AD203", "186A04" }, new[] { ui.Text("R3Box"), ui.Text("R4Box") });
            }
        }

        [Fact]
        public void ManualModeComputesTheVcoOnEnter()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                ui.Get<RadioButton>("ManualRadio").Checked = true;
                Assert.True(ui.Num("INTBox").Enabled);
                // Manual mode enables INT and greys out the VCO target.
                Assert.False(ui.Num("VCOFreqBox").Enabled);

                ui.Num("INTBox").Value = 60;
                ui.Key("INTBox", Keys.D0);
                // Whether the tip is shown is read from the ToolTip's private tooltip_window field
                // by reflection.
                var tip = (Control)typeof(ToolTip).GetField("tooltip_window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui.Field<ToolTip>("EnterWarningTooltip"));
                Assert.True(tip.Visible);
                Assert.Equal("You must press Enter to run calculations.", tip.Text);
                // A key other than Enter only shows the tip; R0 still holds INT 50 (0x320).
                Assert.Equal("10000320", ui.Text("R0Box"));

                ui.Key("INTBox", Keys.Return);
                Assert.False(tip.Visible);
                // Enter hides the tip and recomputes: VCO = 60 × 100 MHz = 6000, and R0 = 60 << 4
                // = 0x3C0.
                Assert.Equal(6000m, ui.Num("VCOFreqBox").Value);
                Assert.Equal("100003C0", ui.Text("R0Box"));
                ui.Num("FRAC1Box").Value = 16777216;
                ui.Key("FRAC1Box", Keys.Return);
                // FRAC1 2^24 is half of 2^25, so N = 60.5 and the VCO is 6050; R1 = 0x1000000 << 4
                // | 1.
                Assert.Equal(6050m, ui.Num("VCOFreqBox").Value);
                Assert.Equal("10000001", ui.Text("R1Box"));
                ui.Num("FRAC2Box").Value = 5000;
                ui.Key("FRAC2Box", Keys.Return);
                // FRAC2 5000 gives 0x1388 << 4 | 3; MOD2 20000 below gives 0x4E20 << 4 | 4.
                Assert.Equal("13883", ui.Text("R3Box"));
                ui.Num("MOD2Box").Value = 20000;
                ui.Key("MOD2Box", Keys.Return);
                Assert.Equal("4E204", ui.Text("R4Box"));
                // N 400 is past the VCO box's range: R0 still takes it and the RF icon shows.
                ui.Num("INTBox").Value = 400;
                ui.Key("INTBox", Keys.Return);
                // 400 << 4 = 0x1900.
                Assert.Equal("10001900", ui.Text("R0Box"));
                Assert.True(ui.Get<PictureBox>("RFWarningIcon").Visible);
            }
        }

        [Fact]
        public void SingleModulusHidesFrac2AndPacksTheScaledFrac()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                ui.Get<RadioButton>("ManualRadio").Checked = true;
                ui.Combo("VariableModulusBox").SelectedIndex = 0;
                Assert.True(ui.Get<RadioButton>("AutomaticRadio").Checked);
                // Single modulus forces automatic mode, disables manual, hides FRAC2 and MOD2 and
                // renames FRAC1 to FRAC.
                Assert.False(ui.Get<RadioButton>("ManualRadio").Enabled);
                Assert.False(ui.Num("FRAC2Box").Visible || ui.Num("MOD2Box").Visible);
                Assert.Equal("FRAC", ui.Text("FRAC1Label"));
                // Here R0 holds INT 50 without the 0x10000000 bit seen in the default mode, and R1
                // to R4 carry only their addresses.
                Assert.Equal(new[] { "320", "1", "2", "3", "4" }, ui.Words().Take(5));

                // N = 50.25: FRAC = 0.25 * 2^25 = 8388608 in R1.
                ui.Num("VCOFreqBox").Value = 5025;
                Assert.Equal(8388608m, ui.Num("FRAC1Box").Value);
                Assert.Equal("8000001", ui.Text("R1Box"));
                Assert.Equal("5025", ui.Text("ActualVCOoutputBox"));
                ui.Num("VCOFreqBox").Value = 5099.999999m;
                // N = 50.99999999, and 0.99999999 × 33554432 ≈ 33554431.66 truncates to 33554431,
                // one below 2^25.
                Assert.Equal(33554431m, ui.Num("FRAC1Box").Value);
            }
        }

        /// <summary>
        /// The PFD is 100 MHz. For 10 kHz, gcd(100000, 10) = 10, so MOD2 = 10000. For 0 the gcd is
        /// the PFD itself, so MOD2 = 1. 0.3 kHz = 300 Hz gives 100000000 / 100 = 1000000. 0.1 Hz
        /// would need 1000000000, so it is clamped to 16777215, which is 2^24 − 1.
        /// </summary>
        [Theory]
        [InlineData("10", 10000)]
        [InlineData("0", 1)]
        [InlineData("0.3", 1000000)]
        [InlineData("0.0001", 16777215)]
        public void Mod2IsThePfdOverItsGcdWithTheSpacingClampedToMod2max(string spacingKHz, int mod2)
        {
            using (var ui = new Ui())
            {
                ui.Num("ChannelSpacingBox").Value = decimal.Parse(spacingKHz);
                Assert.Equal(mod2, ui.Num("MOD2Box").Value);
                Assert.Equal(((uint)mod2 << 4 | 4).ToString("X"), ui.Text("R4Box"));
            }
        }

        [Fact]
        public void ResetSetsEveryDefaultAgain()
        {
            using (var ui = new Ui())
            {
                // The default words, taken before any change.
                var start = ui.Words();
                ui.Page(1);
                ui.Combo("VariableModulusBox").SelectedIndex = 0;
                ui.Get<RadioButton>("ManualRadio").Checked = true;
                ui.Num("RefFreqBox").Value = 50;
                ui.Num("RSETBox").Value = 10;
                ui.Num("PhaseValueBox").Value = 5;
                ui.Combo("LDClkSelBox").SelectedIndex = 1;
                ui.Get<CheckBox>("BleedAutosetBox").Checked = false;

                ui.Menu("resetToDefaultValuesToolStripMenuItem").PerformClick();
                Assert.Equal(start, ui.Words());
                Assert.True(ui.Get<RadioButton>("AutomaticRadio").Checked);
                Assert.True(ui.Num("FRAC2Box").Visible);
                // Reset also turns bleed autoset back on, which greys out the bleed box.
                Assert.False(ui.Num("BleedCurrentBox").Enabled);
                Assert.Equal("1.272 mA", ui.Combo("ChargePumpCurrentBox").Text);
                Assert.Equal("64", ui.Combo("LockDetectCountBox").Items[0]);
                ui.Num("VCOFreqBox").Value = 5025;
                // N = 50.25 puts 0.25 × 2^25 = 8388608 in R1 (0x800000 << 4 | 1).
                Assert.Equal("8000001", ui.Text("R1Box"));

                ui.Get<RadioButton>("ManualRadio").Checked = true;
                ui.Num("RcounterBox").Value = 4;
                ui.Num("INTBox").Value = 400;
                ui.Key("INTBox", Keys.Return);
                ui.Menu("resetToDefaultValuesToolStripMenuItem").PerformClick();
                Assert.Equal(start, ui.Words());
                // A manual plan with N 400 and R 4 also resets to the automatic defaults.
                Assert.True(ui.Get<RadioButton>("AutomaticRadio").Checked);
            }
        }

        [Fact]
        public void DecimalPlacesMenuSetsThePlacesWithOneTick()
        {
            using (var ui = new Ui())
            {
                ui.Menu("ThreeDecimalPlaces").PerformClick();
                Assert.Equal(new[] { 3, 3 }, new[] { ui.Num("VCOFreqBox").DecimalPlaces, ui.Num("ChannelSpacingBox").DecimalPlaces });
                ui.Menu("TwentyoneDecimalPlaces").PerformClick();
                Assert.Equal(21, ui.Num("ChannelSpacingBox").DecimalPlaces);
                var ticked = ui.Menu("vCOoutDecimalPlacesToolStripMenuItem").DropDownItems.Cast<ToolStripMenuItem>().Where(i => i.Checked);
                // Only the last chosen item under the VCO decimal-places menu stays ticked.
                Assert.Equal(new[] { "TwentyoneDecimalPlaces" }, ticked.Select(i => i.Name));
            }
        }
    }
}
