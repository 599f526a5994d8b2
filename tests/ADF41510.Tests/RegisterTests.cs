/*
 * Checks how each input lands in the register words and how changed words are marked until
 * written. It also checks the bit-position tooltips and the derived values: charge pump currents
 * and bleed from RSET, bleed autoset, lock-detect dependants, and the warning icons with their
 * limits. Words are compared as the hex text of the R boxes, so a missing bit or a shifted field
 * shows up as a different string.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class RegisterTests
    {
        /// <summary>
        /// Each row sets one input, a combo box by index or a number box by value. It then expects
        /// the whole hex word of that register with all other inputs left at their defaults. For
        /// example, PrescalerBox 1 turns R5 from 4E010015 to 4E810015, its DB[23].
        /// </summary>
        [Theory]
        [InlineData("Dither2Box", 1, 1, "80000001")]
        [InlineData("PhaseAdjustBox", 2, 1, "80000002")]
        [InlineData("PhaseValueBox", 2, 1, "12")]
        [InlineData("DLDModeBox", 5, 0, "E010015")]
        [InlineData("CSRBox", 5, 1, "6E010015")]
        [InlineData("ChargePumpCurrentBox", 5, 0, "40010015")]
        [InlineData("LSBP1Box", 5, 1, "4F010015")]
        [InlineData("PrescalerBox", 5, 1, "4E810015")]
        [InlineData("CLK1DivBox", 5, 2, "4E010025")]
        [InlineData("BleedOnOffBox", 6, 1, "48588006")]
        [InlineData("IntNModeBox", 6, 0, "48088006")]
        [InlineData("ABPBox", 6, 0, "48108006")]
        [InlineData("LOLModeBox", 6, 1, "481C8006")]
        [InlineData("SDMResetBox", 6, 1, "481A8006")]
        [InlineData("CPTristateBox", 6, 1, "48198006")]
        [InlineData("LDPrecisionBox", 6, 1, "48188106")]
        [InlineData("PDPolarityBox", 6, 1, "48188086")]
        [InlineData("PowerdownBox", 6, 1, "48188046")]
        [InlineData("CP3StateBox", 6, 1, "48188026")]
        [InlineData("CounterResetBox", 6, 1, "48188016")]
        [InlineData("LockDetectCountBox", 7, 1, "8200047")]
        [InlineData("NDelayBox", 7, 1, "600047")]
        [InlineData("PSBiasBox", 7, 0, "47")]
        [InlineData("CLKDivModeBox", 7, 1, "240047")]
        [InlineData("CLK2DivBox", 7, 2, "200087")]
        [InlineData("LDBiasBox", 9, 1, "40000009")]
        [InlineData("MuxoutBox", 12, 7, "7000000C")]
        [InlineData("OutputLevelBox", 12, 1, "6800000C")]
        [InlineData("MasterResetBox", 12, 1, "6040000C")]
        [InlineData("LESelectBox", 12, 1, "6010000C")]
        [InlineData("ReadbackAddressBox", 12, 1, "6000400C")]
        [InlineData("SDtestmodesBox", 12, 1, "6000020C")]
        [InlineData("PLLtestmodesBox", 12, 1, "6000001C")]
        public void EveryRegisterInputRepacksItsWord(string input, int register, int value, string word)
        {
            using (var ui = new Ui())
            {
                var control = ui.Get<Control>(input);
                if (control is ComboBox combo)
                {
                    combo.SelectedIndex = value;
                }
                else
                {
                    ((NumericUpDown)control).Value = value;
                }
                Assert.Equal(word, ui.Text("R" + register + "Box"));
            }
        }

        [Fact]
        public void ChangedWordsStayGreenUntilWrittenAndInputsNameTheirBits()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                ui.Click("WriteAllButton");
                // Write All clears every highlight first, so any green below comes only from the
                // prescaler change.
                Assert.All(Enumerable.Range(0, 14), i => Assert.Equal(SystemColors.Control, ui.Get<TextBox>("R" + i + "Box").BackColor));
                ui.Combo("PrescalerBox").SelectedIndex = 1;
                Assert.Equal("4E810015", ui.Text("R5Box"));
                // Only the changed word turns light green; R6 keeps the normal colour.
                Assert.Equal(Color.LightGreen, ui.Get<TextBox>("R5Box").BackColor);
                Assert.Equal(SystemColors.Control, ui.Get<TextBox>("R6Box").BackColor);
                ui.Click("WriteR5Button");
                Assert.Equal(SystemColors.Control, ui.Get<TextBox>("R5Box").BackColor);

                var tips = ui.Field<ToolTip>("DBTooltip");
                Assert.Equal("R5 DB[23]", tips.GetToolTip(ui.Combo("PrescalerBox")));
                Assert.Equal("R12 DB[8:4]", tips.GetToolTip(ui.Combo("PLLtestmodesBox")));
                var menu = ui.Menu("enableDBTooltipToolStripMenuItem");
                menu.PerformClick();
                // The menu item toggles both the tooltip's Active flag and its own tick.
                Assert.False(tips.Active || menu.Checked);
                menu.PerformClick();
                Assert.True(tips.Active && menu.Checked);
            }
        }

        [Fact]
        public void RsetRebuildsTheChargePumpCurrentsAndTheBleedStep()
        {
            using (var ui = new Ui())
            {
                // 0.81 / 10 kOhm = 0.081 mA a step; the list keeps index 7, 8 steps.
                ui.Num("RSETBox").Value = 10;
                var currents = ui.Combo("ChargePumpCurrentBox");
                Assert.Equal(16, currents.Items.Count);
                Assert.Equal(new[] { "0.081 mA", "1.296 mA" }, new[] { currents.Items[0], currents.Items[15] });
                Assert.Equal("0.648 mA", currents.Text);
                // The bleed step follows RSET too: 10.3 / 10 = 1.03 µA, and the autoset count
                // gives 72 × 1.03 = 74.16 µA.
                Assert.Equal("× 1.03 µA", ui.Text("BleedCurrentLabel"));
                Assert.Equal("= 74.16 µA", ui.Text("TotalBleedLabel"));
            }
        }

        [Fact]
        public void BleedAutosetFollowsPfdChargePumpAndPolarity()
        {
            using (var ui = new Ui())
            {
                var bleed = ui.Num("BleedCurrentBox");
                // Polarity 0: 144 * PFD/100 * 8 / 16 = 72 steps of 10.3 / 5.1 µA.
                Assert.Equal(72m, bleed.Value);
                Assert.False(bleed.Enabled);
                // 72 × 10.3 / 5.1 ≈ 145.41 µA.
                Assert.Equal("= 145.41 µA", ui.Text("TotalBleedLabel"));
                ui.Combo("BleedPolarityBox").SelectedIndex = 1;
                // Polarity 1 uses 90: 90 × 8 / 16 = 45, which R6 now carries.
                Assert.Equal(45m, bleed.Value);
                Assert.Equal("2D988006", ui.Text("R6Box"));
                // 90 * 4 / 16 = 22.5, rounded away from zero.
                ui.Combo("ChargePumpCurrentBox").SelectedIndex = 3;
                Assert.Equal(23m, bleed.Value);
                ui.Get<CheckBox>("RefDoublerBox").Checked = true;
                // The doubler makes the PFD 200: 90 × 2 × 4 / 16 = 45.
                Assert.Equal(45m, bleed.Value);

                ui.Get<CheckBox>("BleedAutosetBox").Checked = false;
                Assert.True(bleed.Enabled);
                ui.Get<CheckBox>("RefDoublerBox").Checked = false;
                // With autoset off the value no longer follows the PFD and stays at 45.
                Assert.Equal(45m, bleed.Value);
            }
        }

        [Fact]
        public void LockDetectWindowAndClockSelectSetTheirDependants()
        {
            using (var ui = new Ui())
            {
                ui.Combo("LDWindowBox").SelectedIndex = 6;
                // Window index 6 also sets precision 2 and bias 1, changing R6 and R9.
                Assert.Equal(new[] { 2, 1 }, new[] { ui.Combo("LDPrecisionBox").SelectedIndex, ui.Combo("LDBiasBox").SelectedIndex });
                Assert.Equal(new[] { "48188206", "40000009" }, new[] { ui.Text("R6Box"), ui.Text("R9Box") });

                ui.Combo("LDClkSelBox").SelectedIndex = 1;
                var counts = ui.Combo("LockDetectCountBox");
                Assert.Equal(new[] { "2", "4", "8", "16", "32", "64", "128", "256" }, counts.Items.Cast<string>());
                // Clock select 1 swaps the count list to 2 through 256 and selects its first
                // entry; the default list starts at 64.
                Assert.Equal(0, counts.SelectedIndex);
                Assert.Equal("4200047", ui.Text("R7Box"));
            }
        }

        [Fact]
        public void WarningsShowTheirIconsAndThePanel()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                Func<string, bool> shown = name => ui.Get<Control>(name).Visible;
                Assert.False(shown("WarningsPanel"));
                ui.Num("VCOFreqBox").Value = 12000;
                Assert.True(shown("RFWarningIcon") && shown("WarningsPanel"));
                ui.Num("VCOFreqBox").Value = 1500;
                // 1500 MHz gives N = 15, below the N limit, and lies inside the RF range.
                Assert.True(shown("NvalueWarningIcon") && !shown("RFWarningIcon"));
                ui.Num("VCOFreqBox").Value = 5000;
                ui.Num("RefFreqBox").Value = 900;
                // 900 MHz is over both the 800 MHz reference limit and the 250 MHz PFD limit (R 1,
                // no doubler).
                Assert.True(shown("ReferenceFrequencyWarningIcon") && shown("PFDFrequencyWarningIcon"));
                ui.Num("RefFreqBox").Value = 100;
                // Back at 100 MHz with 5000 MHz out, no warning is left and the panel hides.
                Assert.False(shown("WarningsPanel"));

                // A fraction with Int-N on and bleed off warns about both; bleed alone leaves the panel hidden.
                ui.Num("VCOFreqBox").Value = 5025;
                Assert.True(shown("IntNModeWarning") && shown("BleedWarning") && shown("WarningsPanel"));
                ui.Combo("IntNModeBox").SelectedIndex = 0;
                // Int-N index 0 removes that warning; the bleed warning stays but does not keep
                // the panel open.
                Assert.True(!shown("IntNModeWarning") && shown("BleedWarning") && !shown("WarningsPanel"));
                ui.Combo("BleedOnOffBox").SelectedIndex = 1;
                Assert.False(shown("BleedWarning"));
            }
        }

        [Fact]
        public void LimitsAcceptTheirBoundsAndWarnJustPast()
        {
            using (var ui = new Ui())
            {
                ui.Page(1);
                Func<string, string, decimal, bool> warns = (icon, input, value) =>
                {
                    ui.Num(input).Value = value;
                    return ui.Get<Control>(icon).Visible;
                };
                // N from 20 (2000 / 100) passes and 19.9999 warns; RF passes from 1000 to 10000
                // MHz.
                Assert.False(warns("NvalueWarningIcon", "VCOFreqBox", 2000));
                Assert.True(warns("NvalueWarningIcon", "VCOFreqBox", 1999.99m));
                Assert.False(warns("RFWarningIcon", "VCOFreqBox", 10000));
                Assert.True(warns("RFWarningIcon", "VCOFreqBox", 10000.01m));
                Assert.False(warns("RFWarningIcon", "VCOFreqBox", 1000));
                Assert.True(warns("RFWarningIcon", "VCOFreqBox", 999.99m));
                ui.Num("RcounterBox").Value = 10;
                // With R 10 the PFD is 10 MHz: N 511 passes and 512 warns.
                Assert.False(warns("NvalueWarningIcon", "VCOFreqBox", 5110));
                Assert.True(warns("NvalueWarningIcon", "VCOFreqBox", 5120));
                ui.Num("RcounterBox").Value = 1;
                Assert.False(warns("PFDFrequencyWarningIcon", "RefFreqBox", 250));
                // Both limits are inclusive: 250 MHz and 800 MHz pass, and a kHz more warns.
                Assert.True(warns("PFDFrequencyWarningIcon", "RefFreqBox", 250.001m));
                Assert.False(warns("ReferenceFrequencyWarningIcon", "RefFreqBox", 800));
                Assert.True(warns("ReferenceFrequencyWarningIcon", "RefFreqBox", 800.001m));
            }
        }
    }
}
