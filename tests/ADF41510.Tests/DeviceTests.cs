/*
 * Drives the form through each path that reaches the board and checks both sides of it. The first
 * side is the hex words the form logs as written. The second is the Board text, whose lines match
 * what the stub prints for its SPI, GPIO and I2C calls. Most tests connect first. The rest check
 * that, without a connection, writes fail and say so. Written pulls the words out in log order, so
 * whole write sequences can be compared, with Skip dropping the writes made earlier in a test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Collects the hex digits of every "0x… written to device." entry in the order they appear
        /// in the log.
        /// </summary>
        static string[] Written(string log) =>
            Regex.Matches(log, @"0x([0-9A-F]+) written to device\.").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void ConnectOpensTheBoardAndMovesToTheMainPage()
        {
            using (var ui = new Ui(connect: true))
            {
                Assert.Equal("SDP board connected. Using Connector A", ui.Text("DeviceConnectionStatus"));
                Assert.Contains("SDP connected.", ui.Log);
                Assert.Equal(1, ui.Get<TabControl>("TabControl").SelectedIndex);
                // All eight GPIO lines become outputs (0xFF), and the last GPIO call, a set of
                // 0x80, leaves every level high; the last GPIO line of Board is picked to check
                // that.
                Assert.Contains("SDP: GPIO outputs 0xFF", ui.Board);
                Assert.EndsWith("SDP: GPIO set 0x80, levels 0xFF", ui.Board.Split('\n').Last(l => l.Contains("GPIO")).Trim());
                // One byte goes to 0x50, the only I2C address at which the stub does not throw.
                Assert.Contains("SDP: I2C write of 1 bytes to 0x50", ui.Board);
            }
        }

        [Fact]
        public void WritesSendTheWordsFramedByTheLeLinesAndClearTheHighlight()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Click("WriteR5Button");
                Assert.Equal(new[] { "4E010015" }, Written(ui.Log));
                // GPIO0 (0x01) is the default LE line: it drops to 0xFE, the word is sent, then it
                // rises back to 0xFF around the SPI write.
                Assert.Contains("GPIO clear 0x01, levels 0xFE\nSDP: SPI write 0x4E010015\nSDP: GPIO set 0x01, levels 0xFF", ui.Board.Replace("\r", ""));
                Assert.Equal(SystemColors.Control, ui.Get<TextBox>("R5Box").BackColor);

                ui.Click("WriteAllButton");
                // Write All sends R13 first down to R0, so its words equal the register words
                // reversed; Skip(1) drops the earlier R5 write.
                Assert.Equal(ui.Words().Reverse(), Written(ui.Log).Skip(1));
                Assert.All(Enumerable.Range(0, 14), i => Assert.Equal(SystemColors.Control, ui.Get<TextBox>("R" + i + "Box").BackColor));
            }
        }

        [Fact]
        public void AutowriteWritesEveryRecomputation()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Get<CheckBox>("Autowrite").Checked = true;
                ui.Combo("PrescalerBox").SelectedIndex = 1;
                // With Autowrite on, one prescaler change sends all fourteen words highest first,
                // and R5 now has DB[23] set (4E810015 against 4E010015).
                Assert.Equal(ui.Words().Reverse(), Written(ui.Log));
                Assert.Contains("4E810015", Written(ui.Log));
            }
        }

        [Fact]
        public void DirectWriteSendsHexAndIgnoresOtherText()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Page(2);
                ui.Get<TextBox>("DirectWriteBox").Text = "1234abcd";
                ui.Click("DirectWriteButton");
                ui.Get<TextBox>("DirectWriteBox").Text = "12xyz";
                ui.Click("DirectWriteButton");
                // Only the first word is written, upper-cased; 12xyz is not hex, so the second
                // click writes nothing.
                Assert.Equal(new[] { "1234ABCD" }, Written(ui.Log));
            }
        }

        [Fact]
        public void FrequencyUpdateWritesR4R5BetweenChargePumpDownAndNormalThenR0()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Num("VCOFreqBox").Value = 5025;
                ui.Click("WriteAllButton");
                // At 5000 FRAC1 falls to 0, and R1 is written for it.
                ui.Num("VCOFreqBox").Value = 5000;
                // This double-click is what makes HiddenPanel visible, as the charge-pump test
                // checks.
                ui.Raise("RALDARENLogo", "OnDoubleClick", EventArgs.Empty);
                ui.Click("FreqUpdateButton");
                // After the fourteen Write All words come: R4 with MOD2 10000 (0x2710), R1 with
                // FRAC1 0, R12 with PLL test mode 17 (0x11C >> 4), R5, R12 back to mode 0, and R0
                // with INT 50 last.
                Assert.Equal(new[] { "27104", "1", "6000011C", "4E010015", "6000000C", "10000320" }, Written(ui.Log).Skip(14));
            }
        }

        [Fact]
        public void WithoutAConnectionEveryWriteFails()
        {
            using (var ui = new Ui())
            {
                ui.Page(2);
                ui.Click("WriteR0Button");
                ui.Click("WriteAllButton");
                ui.Get<TextBox>("DirectWriteBox").Text = "5";
                ui.Click("DirectWriteButton");
                // One failure for R0, fourteen for Write All and one for the direct word make 16,
                // and no SPI call reaches the board.
                Assert.Equal(16, Regex.Matches(ui.Log, "Writing failed.").Count);
                Assert.DoesNotContain("SPI", ui.Board);

                ui.Menu("manuallyControlLEOnGPIO70ToolStripMenuItem").PerformClick();
                ui.Get<RadioButton>("SwitchControlRadio").Checked = true;
                // Switch control refuses to send while unconnected and answers with a single
                // message.
                Assert.Equal(new[] { "No SDP connected." }, ui.Answer(() => ui.Click("SwitchSendButton")));
            }
        }

        [Fact]
        public void ReadbackShowsTheWordInBinaryAndWarnsWithoutTestModes()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Page(2);
                ui.Combo("MuxoutBox").SelectedIndex = 8;
                ui.Click("WriteR12Button");
                Assert.Empty(ui.Answer(() => ui.Click("ReadbackButton")));
                // Muxout index 8 passes the readback check; the stub echoes the last SPI word, the
                // R12 word 0x8000000C, shown as 32 binary digits with the most significant first
                // and read on SS1_INDEX.
                Assert.Equal("10000000000000000000000000001100", ui.Text("ReadbackValueBox"));
                Assert.Contains("SDP: SPI read 0x8000000C on SS1_INDEX", ui.Board);

                ui.Combo("MuxoutBox").SelectedIndex = 6;
                // With Muxout index 6 the readback warns before anything else.
                Assert.Equal(new[] { "Readback will fail. Muxout not set to Testmodes." }, ui.Answer(() => ui.Click("ReadbackButton")));
            }
        }

        [Fact]
        public void FlashLedReachesTheBoardOnlyWhenConnected()
        {
            using (var ui = new Ui())
            {
                ui.Click("FlashSDPLEDButton");
                Assert.DoesNotContain("flash LED", ui.Board);
                ui.Click("ConnectDeviceButton");
                ui.Page(0);
                ui.Click("FlashSDPLEDButton");
                // The click before connecting printed no flash line, so both lines counted here
                // come after the connection.
                Assert.Equal(2, Regex.Matches(ui.Board, "SDP: flash LED").Count);
            }
        }

        [Fact]
        public void ChargePumpButtonsSetTheTestModeAndWriteR12()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Raise("RALDARENLogo", "OnDoubleClick", EventArgs.Empty);
                Assert.True(ui.Get<Panel>("HiddenPanel").Visible);
                ui.Click("ChargePumpUpButton");
                Assert.Equal(16, ui.Combo("PLLtestmodesBox").SelectedIndex);
                ui.Click("ChargePumpDownButton");
                ui.Click("ChargePumpNormalOperationButton");
                // R12 holds the PLL test mode in DB[8:4]: 0x10C >> 4 = 16 for up, 0x11C gives 17
                // for down, and 0x00C gives 0 for normal.
                Assert.Equal(new[] { "6000010C", "6000011C", "6000000C" }, Written(ui.Log));
            }
        }

        [Fact]
        public void GpioPanelPicksTheLeLinesAndSendsTheSwitchLevels()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Page(2);
                var menu = ui.Menu("manuallyControlLEOnGPIO70ToolStripMenuItem");
                menu.PerformClick();
                Assert.True(ui.Get<Panel>("GPIOPanel").Visible);
                ui.Get<CheckBox>("GPIO3Box").Checked = true;
                ui.Click("WriteR0Button");
                Assert.Contains("SDP: GPIO clear 0x09", ui.Board);
                ui.Raise("LEonGPIOLabel", "OnDoubleClick", EventArgs.Empty);
                ui.Click("WriteR0Button");
                // The label's double-click ticks every line, so all of 0xFF drop; the next
                // double-click leaves GPIO0 alone ticked.
                Assert.Contains("SDP: GPIO clear 0xFF", ui.Board);
                ui.Raise("LEonGPIOLabel", "OnDoubleClick", EventArgs.Empty);
                Assert.Equal(new[] { "GPIO0Box" }, Enumerable.Range(0, 8).Select(i => "GPIO" + i + "Box").Where(n => ui.Get<CheckBox>(n).Checked));

                ui.Get<RadioButton>("SwitchControlRadio").Checked = true;
                // Switch control disables the panel that picks the LE lines.
                Assert.False(ui.Get<Panel>("GPIOSelectPanel").Enabled);
                ui.Num("SwitchCTRLBox").Value = 1;
                ui.Click("SwitchSendButton");
                // Switch value 1 raises GPIO4 (0x10), then lowers GPIO2 (0x04), and the log names
                // both levels.
                Assert.Contains("SDP: GPIO set 0x10, levels 0xFF\nSDP: GPIO clear 0x04, levels 0xFB", ui.Board.Replace("\r", ""));
                Assert.EndsWith("Setting GPIO2 to 0 and GPIO4 to 1.", ui.Log);
                menu.PerformClick();
                // A second click on the same menu item hides the panel again.
                Assert.False(ui.Get<Panel>("GPIOPanel").Visible);
            }
        }
    }
}
