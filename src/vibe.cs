/*
 * Searches the serial ports for one whose device sends the byte 44 repeatedly, keeps that port
 * open, and writes "9" to it on request. PortOpen probes each port at 9600 baud with 8 data bits,
 * no parity and one stop bit, and sets IsOpend once five such bytes arrive within 255 reads.
 * Vibration and PortClose both act on whichever port was opened last.
 */
using System;
using System.IO.Ports;

namespace VibeManApp
{
    public class Vibe
    {
        /// <summary>
        /// シリアルポートの設定です
        /// </summary>
        SerialPort Port = new SerialPort();
        public bool IsOpend = false;
        private int Count;

        /// <summary>
        ///  シリアルポートを開き、通信確認
        /// </summary>
        public void PortOpen()
        {
            foreach (var i in SerialPort.GetPortNames())
            {
                // After a match, later port names are skipped so the matched port stays held.
                if (!IsOpend)
                {
                    // The port of the previous probe is released before the next one is made.
                    PortClose();
                    this.Port = new SerialPort(i, 9600, Parity.None, 8, StopBits.One);
                    this.Port.Handshake = Handshake.None;
                    this.Port.ReadTimeout = 2000;
                    this.Port.RtsEnable = true;
                    this.Port.DtrEnable = true;
                    
                    Count = 0;
                    try
                    {
                        // Opening a port that is in use or denied throws into the same catch.
                        Port.Open();
                        for (int j = 0; j < 255; j++)
                        {
                            // Each read waits up to 2000 ms; a timeout throws and ends this port's
                            // probe with IsOpend still false.
                            if (Port.ReadByte() == 44)
                            {
                                Count++;
                            }
                            if (Count == 5)
                            {
                                // Remaining reads then fail almost at once; that throw is caught
                                // with IsOpend already true and the port left open.
                                Port.ReadTimeout = 1;
                                IsOpend = true;
                            }
                        }
                    }
                    catch {}
                }
            }
        }

        /// <summary>
        /// バイブレーションを動かす
        /// </summary>
        public void Vibration()
        {
            try
            {
                Port.Write("9");
            }
            catch
            {
               
            }
        }

        /// <summary>
        /// シリアルポート開放
        /// </summary>
        public void PortClose()
        {
            try
            {
                // Ports never opened or already closed are skipped, so repeated calls do nothing.
                if (Port.IsOpen)
                {
                    Port.Close();
                    Port.Dispose();
                }
            }
            catch { }
        }
    }
}
