/*
 * Checks the menu items that write or read files: saving and loading a configuration, dumping the
 * register words in two text formats, and saving a screenshot of the window. It also checks the
 * About and Exit items. The state is set through the inputs and compared by its register words
 * before and after each round trip. A null reply passed to Answer acts as a cancelled dialog in
 * these tests, since cancelled saves and dumps leave no trace.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class FileTests
    {
        /// <summary>
        /// A new GUID under the temp folder gives each test its own file.
        /// </summary>
        static string NewPath(string extension) => Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + extension);

        [Fact]
        public void SavedConfigurationLoadsBackAndUnknownNamesAreLogged()
        {
            using (var ui = new Ui())
            {
                var path = NewPath(".txt");
                ui.Combo("PrescalerBox").SelectedIndex = 1;
                ui.Get<CheckBox>("RefDoublerBox").Checked = true;
                ui.Num("VCOFreqBox").Value = 5025;
                ui.Combo("LDWindowBox").SelectedIndex = 6;
                ui.Combo("LDClkSelBox").SelectedIndex = 1;
                ui.Combo("LockDetectCountBox").SelectedIndex = 3;
                ui.Num("RSETBox").Value = 10;
                ui.Combo("ChargePumpCurrentBox").SelectedIndex = 2;
                ui.Get<TextBox>("SweepStartBox").Text = "6000";
                ui.Get<CheckBox>("GPIO3Box").Checked = true;
                var words = ui.Words();

                ui.Answer(() => ui.Menu("SaveConfigurationStripMenuItem").PerformClick(), (string)null);
                Assert.DoesNotContain("saved", ui.Log);
                ui.Answer(() => ui.Menu("SaveConfigurationStripMenuItem").PerformClick(), path);
                // Each saved line names the control type, the control, the property and its value.
                Assert.Contains("ComboBox: LockDetectCountBox.SelectedIndex = 3", File.ReadAllLines(path));
                ui.Menu("resetToDefaultValuesToolStripMenuItem").PerformClick();
                // These two are cleared by hand after the reset, so their values after loading can
                // only come from the file.
                ui.Get<TextBox>("SweepStartBox").Text = "";
                ui.Get<CheckBox>("GPIO3Box").Checked = false;
                Assert.NotEqual(words, ui.Words());

                // An entry for a control the form does not have, to check that loading logs it and
                // goes on.
                File.AppendAllText(path, "ComboBox: NoSuchBox.SelectedIndex = 1\r\n");
                ui.Answer(() => ui.Menu("LoadConfigurationStripMenuItem").PerformClick(), path);
                // Loading brings back all fourteen words as well as the combo boxes, the text box
                // and the check box set before saving.
                Assert.Equal(words, ui.Words());
                Assert.Equal(new[] { 3, 2 }, new[] { ui.Combo("LockDetectCountBox").SelectedIndex, ui.Combo("ChargePumpCurrentBox").SelectedIndex });
                Assert.Equal("6000", ui.Text("SweepStartBox"));
                Assert.True(ui.Get<CheckBox>("GPIO3Box").Checked);
                Assert.Contains("Control NoSuchBox not found. Probably removed. Continuing...", ui.Log);

                // A plan saved in manual mode loads back as it was.
                ui.Get<RadioButton>("ManualRadio").Checked = true;
                ui.Num("FRAC2Box").Value = 5;
                ui.Num("MOD2Box").Value = 100;
                ui.Key("MOD2Box", Keys.Return);
                ui.Answer(() => ui.Menu("SaveConfigurationStripMenuItem").PerformClick(), path = NewPath(".txt"));
                ui.Menu("resetToDefaultValuesToolStripMenuItem").PerformClick();
                ui.Answer(() => ui.Menu("LoadConfigurationStripMenuItem").PerformClick(), path);
                // R3 and R4 come back as FRAC2 5 (5 << 4 | 3 = 0x53) and MOD2 100 (100 << 4 | 4 =
                // 0x644), the values typed in manual mode.
                Assert.Equal(new[] { "53", "644" }, ui.Words().Skip(3).Take(2));
            }
        }

        [Fact]
        public void DumpsHoldTheRegistersHighestFirstInBothFormats()
        {
            using (var ui = new Ui())
            {
                var raw = NewPath(".txt");
                var numbered = NewPath(".txt");
                // Cancelled dumps write and report nothing.
                Assert.Empty(ui.Answer(() =>
                {
                    ui.Menu("dumpRawHexValuesinDescendingOrderToolStripMenuItem").PerformClick();
                    ui.Menu("dumpRawHexValueswithRegisterNumberToolStripMenuItem").PerformClick();
                }, null, null));
                var said = ui.Answer(() => ui.Menu("dumpRawHexValuesinDescendingOrderToolStripMenuItem").PerformClick(), raw);
                ui.Answer(() => ui.Menu("dumpRawHexValueswithRegisterNumberToolStripMenuItem").PerformClick(), numbered);
                // Only the raw dump's replies are kept: the single success message.
                Assert.Equal(new[] { "Success.\r\n\r\nRegister values dumped." }, said);
                var words = ui.Words();
                var highestFirst = Enumerable.Range(0, 14).Reverse();
                // Both dumps start with R13 and join lines with CRLF and no trailing newline; the
                // raw one holds just 0x and the word, the other puts R and the register number in
                // front.
                Assert.Equal(string.Join("\r\n", highestFirst.Select(i => "0x" + words[i])), File.ReadAllText(raw));
                Assert.Equal(string.Join("\r\n", highestFirst.Select(i => "R" + i + ": 0x" + words[i])), File.ReadAllText(numbered));
            }
        }

        [Fact]
        public void ScreenshotSavesTheWindowAsPng()
        {
            using (var ui = new Ui())
            {
                var path = NewPath(".png");
                // The whole window must be on the screen to be copied from it.
                ui.Form.Location = Point.Empty;
                ui.Answer(() => ui.Menu("takeScreenshotOfAllSettingsToolStripMenuItem").PerformClick(), path);
                using (var image = Image.FromFile(path))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
                    // The image has the size of the form's full bounds, not just its client area.
                    Assert.Equal(ui.Form.Bounds.Size, image.Size);
                }
            }
        }

        [Fact]
        public void AboutShowsVersionAndDateAndExitUnlocksAndCloses()
        {
            using (var ui = new Ui(connect: true))
            {
                var said = ui.Answer(() => ui.Menu("aboutToolStripMenuItem").PerformClick());
                Assert.Single(said);
                Assert.EndsWith("v1.0 - 13 December 2026.", said[0]);
                ui.Menu("exitToolStripMenuItem").PerformClick();
                // Exit disposes the form, and the board also logs an unlock.
                Assert.True(ui.Form.IsDisposed);
                Assert.Contains("SDP: unlock", ui.Board);
            }
        }
    }
}
