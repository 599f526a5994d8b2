// Stand-in for the host library of the SDP controller board (sdpApi1). The board is a device that
// is not here, so this plain replacement only lets the form's code run: it opens one board at once
// without a dialog, keeps the last SPI word and the GPIO levels, answers I2C only at the EEPROM
// address 0x50, and prints one line to standard output for every call that reaches the board.
using System;

namespace sdpApi1
{
    public enum SpiSel { SS_0, SS1_INDEX, SS2_INDEX }

    public class SdpApiErrEx : Exception
    {
        public int number;

        public SdpApiErrEx(int number, string message) : base(message)
        {
            this.number = number;
        }
    }

    public class SdpApiWarnEx : Exception
    {
        public int number;
    }

    public class SdpConnector
    {
        public override string ToString()
        {
            return "Connector A";
        }
    }

    public static class SdpManager
    {
        public static void connectVisualStudioDialog(string id, string name, bool showDialog, out SdpBase sdp)
        {
            sdp = new SdpBase();
            Console.WriteLine("SDP: connected board " + id);
        }
    }

    public class SdpBase
    {
        public SdpConnector ID1Connector = new SdpConnector();

        public void flashLed1()
        {
            Console.WriteLine("SDP: flash LED");
        }

        public void programSdram(string file, bool verify, bool boot)
        {
            Console.WriteLine("SDP: program SDRAM from " + file);
        }

        public void reportBootStatus(out string status)
        {
            status = "booted";
            Console.WriteLine("SDP: boot status " + status);
        }

        public void configNormal(SdpConnector connector, uint param)
        {
            Console.WriteLine("SDP: " + connector + " normal mode " + param);
        }

        public void configQuiet(SdpConnector connector, uint param)
        {
            Console.WriteLine("SDP: " + connector + " quiet mode " + param);
        }

        public void Unlock()
        {
            Console.WriteLine("SDP: unlock");
        }

        public void newSpi(SdpConnector connector, SpiSel select, int wordSize, bool clockPolarity, bool clockPhase, bool frameMode, uint clockFrequency, uint frameFrequency, out SpiSession session)
        {
            session = new SpiSession { wordSize = wordSize, slaveSelect = select };
            Console.WriteLine("SDP: SPI session " + select + ", " + wordSize + " bits at " + clockFrequency + " Hz");
        }

        public void newGpio(SdpConnector connector, out GpioSession session)
        {
            session = new GpioSession();
            Console.WriteLine("SDP: GPIO session");
        }

        public void newI2c(SdpConnector connector, byte bus, byte address, uint clockKHz, uint timeout, out I2cSession session)
        {
            session = new I2cSession(address);
            Console.WriteLine("SDP: I2C session at 0x" + address.ToString("X2"));
        }
    }

    public class SpiSession
    {
        public int wordSize;
        public SpiSel slaveSelect;
        uint lastWord;

        public int writeU32(uint[] data)
        {
            foreach (uint word in data)
            {
                lastWord = word;
                Console.WriteLine("SDP: SPI write 0x" + word.ToString("X8"));
            }
            return 0;
        }

        /// <summary>
        /// In this stub every word read back is the last word written, whereas a read on the real
        /// board clocks the device's reply in over SPI.
        /// </summary>
        public int readU32(int count, out uint[] data, bool hold)
        {
            data = new uint[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = lastWord;
            }
            Console.WriteLine("SDP: SPI read 0x" + lastWord.ToString("X8") + " on " + slaveSelect);
            return 0;
        }
    }

    public class GpioSession
    {
        byte outputs, levels;

        public void configOutput(byte lines)
        {
            outputs |= lines;
            Console.WriteLine("SDP: GPIO outputs 0x" + outputs.ToString("X2"));
        }

        public void bitSet(byte lines)
        {
            levels |= lines;
            Console.WriteLine("SDP: GPIO set 0x" + lines.ToString("X2") + ", levels 0x" + levels.ToString("X2"));
        }

        public void bitClear(byte lines)
        {
            levels &= (byte)~lines;
            Console.WriteLine("SDP: GPIO clear 0x" + lines.ToString("X2") + ", levels 0x" + levels.ToString("X2"));
        }
    }

    public class I2cSession
    {
        readonly byte address;

        public I2cSession(byte address)
        {
            this.address = address;
        }

        public void write(byte[] data)
        {
            if (address != 0x50)
            {
                throw new SdpApiErrEx(100001, "SDP: no I2C device answers at 0x" + address.ToString("X2"));
            }
            Console.WriteLine("SDP: I2C write of " + data.Length + " bytes to 0x" + address.ToString("X2"));
        }
    }
}
