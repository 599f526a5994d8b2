using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ADF41510.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheDefaultPlanAndItsRegisters()
        {
            using (var ui = new Ui())
            {
                Assert.Equal(0, ui.Get<TabControl>("TabControl").SelectedIndex);
                Assert.Equal("1.0", ui.Text("SoftwareVersionLabel"));
                // Reference 100 MHz and R 1 give a PFD of 100; VCO 5000 MHz gives N 50; the 10 kHz
                // spacing gives MOD2 = 1e8 Hz / gcd(1e8, 1e4) = 10000.
                Assert.Equal("100", ui.Text("PFDBox"));
                Assert.Equal("50", ui.Text("NvalueLabel"));
                Assert.Equal(new decimal[] { 50, 0, 0, 10000 }, new[] { "INTBox", "FRAC1Box", "FRAC2Box", "MOD2Box" }.Select(n => ui.Num(n).Value));
                // R0: dual modulus bit 28, INT 50 << 4. R4: MOD2 << 4. R5: DLD mode 1 << 30, charge
                // pump 7 << 25, R 1 << 16, CLK1 1 << 4. R6: bleed 144 * 8 / 16 = 72 << 24, Int-N 1 << 20,
                // ABP 1 << 19, bit 15. R7: prescaler bias 2 << 20, CLK2 1 << 6. R12: Muxout 6 << 28.
                Assert.Equal(new[] { "10000320", "1", "2", "3", "27104", "4E010015", "48188006", "200047", "8", "9", "A", "8000000B", "6000000C", "D" }, ui.Words());
            }
        }
    }
}
