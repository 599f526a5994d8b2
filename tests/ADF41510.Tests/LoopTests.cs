/*
 * Runs the sweep and hop loops from page 2 and stops them while they run. Plan fills text boxes
 * from name and text pairs. During clicks a start button and runs a check after the given time,
 * which the tests read as milliseconds (250 is "a quarter second in"). That check is how they see
 * a loop in progress and stop it. A timer stops the repeat sweep once enough passes are logged.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class LoopTests
    {
        static void Plan(Ui ui, params string[] boxesAndTexts)
        {
            // Arguments come as a box name and then its text, so the list needs an even length.
            for (int i = 0; i < boxesAndTexts.Length; i += 2)
            {
                ui.Get<TextBox>(boxesAndTexts[i]).Text = boxesAndTexts[i + 1];
            }
        }

        [Fact]
        public void SweepRunsBothWaysShowingWhereItIsUntilStopped()
        {
            using (var ui = new Ui())
            {
                ui.Page(2);
                Plan(ui, "SweepStartBox", "5000", "SweepStopBox", "5003", "SweepDelayBox", "10");
                ui.Click("SweepStartButton");
                // With a 10 ms delay the three steps end before the click returns, leaving the
                // last point and 100%.
                Assert.Equal(new[] { "5003.000", "100%" }, new[] { ui.Text("SweepCurrent"), ui.Text("SweepPercentage") });
                Assert.Equal(5003m, ui.Num("VCOFreqBox").Value);
                Plan(ui, "SweepStartBox", "5003", "SweepStopBox", "5000");
                ui.Click("SweepStartButton");
                // Start above stop sweeps downward and ends on the stop value.
                Assert.Equal(5000m, ui.Num("VCOFreqBox").Value);
                // FRAC1 fell to 0 at 5000, and R1 was written for it.
                Assert.Equal("Control", ui.Get<Control>("R1Box").BackColor.Name);

                // Ten 100 ms steps; a quarter second in, a few are done and a second or two is left.
                Plan(ui, "SweepStartBox", "5000", "SweepStopBox", "5010", "SweepDelayBox", "100");
                string[] seen = null;
                ui.During(() => ui.Click("SweepStartButton"), 250, () =>
                {
                    // Read before stopping, so the labels show a sweep still running.
                    seen = new[] { ui.Text("SweepCurrent"), ui.Text("SweepPercentage"), ui.Text("time_remaining") };
                    ui.Click("SweepStopButton");
                });
                Assert.Matches(@"^500[0-4]\.000$", seen[0]);
                Assert.Matches(@"^[1-5]0%$", seen[1]);
                Assert.Matches(@"^00:00:0[12]$", seen[2]);
                Assert.True(ui.Num("VCOFreqBox").Value < 5006);
                Assert.True(ui.Get<Button>("SweepStartButton").Enabled && !ui.Get<Button>("SweepStopButton").Enabled);
            }
        }

        [Fact]
        public void RepeatSweepsAgainUntilStopped()
        {
            using (var ui = new Ui())
            {
                ui.Page(2);
                Plan(ui, "SweepStartBox", "5000", "SweepStopBox", "5001", "SweepDelayBox", "20");
                ui.Get<CheckBox>("RepeatSweepBox").Checked = true;
                // Each pass writes every register at its first point; the sweep is stopped after three.
                Ui.WithTimer(10, timer =>
                {
                    if (Regex.Matches(ui.Log, "Writing R13").Count >= 3) ui.Click("SweepStopButton");
                }, () => ui.Click("SweepStartButton"));
                // At least three, since more passes can be logged before the stop takes effect.
                Assert.True(Regex.Matches(ui.Log, "Writing R13").Count >= 3);
            }
        }

        [Fact]
        public void BadSweepInputIsResetToItsDefaultWithAWarning()
        {
            using (var ui = new Ui())
            {
                ui.Page(2);
                Plan(ui, "SweepStartBox", "6003", "SweepStopBox", "6000", "SweepSpacingBox", "one");
                var said = ui.Answer(() => ui.During(() => ui.Click("SweepStartButton"), 300, () => ui.Click("SweepStopButton")));
                Assert.Equal(new[] { "Invalid Spacing input!\n\nEnter numeric values only.\n\nValue reset to default." }, said);
                // The non-numeric spacing is reported and reset to its default 1, and the sweep
                // does not start: no point is shown and nothing is written.
                Assert.Equal("1", ui.Text("SweepSpacingBox"));
                Assert.Equal("", ui.Text("SweepCurrent"));
                Assert.DoesNotContain("Writing", ui.Log);
            }
        }

        [Fact]
        public void HopAlternatesBetweenFaAndFbUntilStopped()
        {
            using (var ui = new Ui(connect: true))
            {
                ui.Page(2);
                Plan(ui, "HopFABox", "5000", "HopFBBox", "5100", "HopDelayBox", "20");
                ui.During(() => ui.Click("HopStartButton"), 300, () => ui.Click("HopStopButton"));
                // R0 holds INT 50 for FA and 51 for FB.
                Assert.True(Regex.Matches(ui.Log, "0x10000330 written").Count >= 2);
                Assert.True(Regex.Matches(ui.Log, "0x10000320 written").Count >= 2);
                // The last point shown is one of the two, with three decimals.
                Assert.Matches("^5[01]00.000$", ui.Text("HopCurrent"));
                Assert.True(ui.Get<Button>("HopStartButton").Enabled && !ui.Get<Button>("HopStopButton").Enabled);
                // Each point writes R0 last.
                Assert.Matches("0x100003[23]0 written to device.$", ui.Log);

                // A bad FB hops to its default, 15100 MHz (INT 151).
                Plan(ui, "HopFBBox", "x");
                ui.Answer(() => ui.During(() => ui.Click("HopStartButton"), 300, () => ui.Click("HopStopButton")));
                // 15100 MHz / 100 MHz = 151, and 151 << 4 = 0x970.
                Assert.Contains("0x10000970 written", ui.Log);
            }
        }
    }
}
