/*
 * Runs TJaltaRia against pseudo-terminals in place of serial hardware. FarEnd opens a pty master
 * and links $COMPORT_DIR/COMn to its slave. From the master side it writes bytes in, reads bytes
 * out, sets modem lines through a COMn.lines file, reads the slave's settings with stty and checks
 * /proc/self/fd for the open slave. Each test makes its own FarEnd with a distinct COM name, opens
 * a TJaltaRia on it, drives it and closes both. FarEnd.Until waits for the events from the worker
 * thread, with a five-second limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Borland.Vcl.Units;
using Xunit;

namespace JaltaRia.Tests
{
    // The far end of a port: a pseudo-terminal whose slave $COMPORT_DIR/COMn links to.
    sealed class FarEnd : IDisposable
    {
        [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern nint read(int fd, byte[] buffer, nint count);
        [DllImport("libc")] static extern nint write(int fd, byte[] buffer, nint count);
        [DllImport("libc")] static extern int close(int fd);

        /// <summary>
        /// One temporary directory shared by every FarEnd for the life of the process; COMPORT_DIR
        /// points at it.
        /// </summary>
        static readonly string Dir = Directory.CreateTempSubdirectory("comports").FullName;

        // kernel32.dll reads COMPORT_DIR with the native getenv, which Environment does not reach.
        static FarEnd() { setenv("COMPORT_DIR", Dir, 1); }

        readonly int Master;
        public readonly string Port, Slave;

        public FarEnd(string port)
        {
            Port = port;
            Master = posix_openpt(0x902); // O_RDWR | O_NOCTTY | O_NONBLOCK
            // grantpt and unlockpt must come before ptsname and before the slave can be opened.
            grantpt(Master);
            unlockpt(Master);
            Slave = Marshal.PtrToStringAnsi(ptsname(Master));
            // The link named after the port, such as COM3 to /dev/pts/N, is what TJaltaRia opens;
            // creating a second one with the same name throws IOException because the link already
            // exists.
            File.CreateSymbolicLink(Path.Combine(Dir, Port), Slave);
        }

        public void Write(string text)
        {
            byte[] bytes = Encoding.Latin1.GetBytes(text);
            // Bytes written to the master arrive as input on the slave, which is TJaltaRia's port.
            write(Master, bytes, bytes.Length);
        }

        public string Read(int length)
        {
            var text = new StringBuilder();
            byte[] buffer = new byte[256];
            // Until's result is ignored: after five seconds Read returns whatever arrived, and the
            // caller's Assert.Equal shows the shortfall.
            Until(() =>
            {
                // The master is non-blocking, so read returns -1 when nothing is waiting; only n >
                // 0 appends.
                nint n = read(Master, buffer, buffer.Length);
                if (n > 0) text.Append(Encoding.Latin1.GetString(buffer, 0, (int)n));
                return text.Length >= length;
            });
            return text.ToString();
        }

        /// <summary>
        /// The test below writes "CTS CD" and expects lsCTS | lsCD, so each word names one raised
        /// line.
        /// </summary>
        public void RaiseLines(string words) => File.WriteAllText(Path.Combine(Dir, Port + ".lines"), words);

        public string Stty()
        {
            using var stty = Process.Start(new ProcessStartInfo("stty", $"-F {Slave} -a") { RedirectStandardOutput = true });
            // The output is read to its end before WaitForExit, so a full pipe cannot stall stty.
            string output = stty.StandardOutput.ReadToEnd();
            stty.WaitForExit();
            return output;
        }

        // Whether this process still holds the port open.
        public bool IsOpen() => Directory.GetFiles("/proc/self/fd").Any(fd =>
        {
            // Each entry under /proc/self/fd is a link to what that descriptor holds; an fd closed
            // between listing and reading throws and counts as not the port.
            try { return new FileInfo(fd).LinkTarget == Slave; } catch (IOException) { return false; }
        });

        public static bool Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            // Checks the condition first, then polls every 5 ms, and returns False once five
            // seconds pass, so a test fails instead of hanging.
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) return false;
                Thread.Sleep(5);
            }
            return true;
        }

        public void Dispose()
        {
            // File.Delete does nothing for a missing file, so the .lines file need not exist.
            close(Master);
            File.Delete(Path.Combine(Dir, Port));
            File.Delete(Path.Combine(Dir, Port + ".lines"));
        }
    }

    public class JaltaRiaTests
    {
        static TJaltaRia NewPort(FarEnd far) => new TJaltaRia(null) { Port = far.Port, Delay = 5 };

        [Fact]
        public void Register_PutsTJaltaRiaOnPelnotixSoft()
        {
            // RegisterComponents appends without checking for duplicates and other code may
            // register too, so only membership is asserted.
            Units.JaltaRia.Register();
            Assert.Contains(typeof(TJaltaRia), Classes.Palette["Pelnotix Soft"]);
        }

        [Fact]
        public void Open_AppliesSettingsAndRaisesOnConnect()
        {
            using var far = new FarEnd("COM3");
            var port = NewPort(far);
            // br019200 is BaudRates[8], so the tty should report 19200.
            port.BaudRate = TBaudRate.br019200;
            port.DataWidth = TDataWidth.dw7Bits;
            port.ParityBits = TParityBits.pbEven;
            port.StopBits = TStopBits.sb2Bits;
            var connected = new List<(object, TCommPort)>();
            port.OnConnect = (sender, p) => connected.Add((sender, p));

            Assert.True(port.Open());
            Assert.Equal(TCommPort.spCOM3, port.ConnectedTo);
            // By the time Open returns, OnConnect has fired once, with the component as sender.
            Assert.Equal(new[] { ((object)port, TCommPort.spCOM3) }, connected);
            // A pseudo-terminal keeps speed, stop bits and parity checking, but forces cs8 -parenb.
            string settings = far.Stty();
            Assert.Contains("speed 19200 baud", settings);
            Assert.Contains(" cstopb", settings);
            Assert.Contains(" inpck", settings);
            Assert.Contains(" -crtscts", settings);
            port.Close();
        }

        [Fact]
        public void Receive_RaisesOnReceiveAtEachArrival()
        {
            using var far = new FarEnd("COM4");
            var port = NewPort(far);
            var received = new List<string>();
            // The handler may run on the worker thread, so the list is locked against the test
            // thread.
            port.OnReceive = (sender, text) => { lock (received) received.Add(text); };
            Assert.True(port.Open());

            far.Write("hello");
            // Waiting for the first event before writing again keeps the two writes as separate
            // arrivals.
            Assert.True(FarEnd.Until(() => received.Count == 1));
            // 0xF6 checks that a byte above 127 comes back as the same Latin1 char.
            far.Write("w\xF6rld");
            Assert.True(FarEnd.Until(() => received.Count == 2));
            Assert.Equal(new[] { "hello", "w\xF6rld" }, received);
            port.Close();
        }

        [Fact]
        public void Send_ReachesFarEnd()
        {
            using var far = new FarEnd("COM5");
            var port = NewPort(far);
            Assert.True(port.Open());

            Assert.True(port.Send("AT\r\n"));
            // Read(4) polls the master until all four bytes have come through.
            Assert.Equal("AT\r\n", far.Read(4));
            port.Close();
        }

        [Fact]
        public void LineStatusChange_CarriesTheWholeSet()
        {
            using var far = new FarEnd("COM6");
            var port = NewPort(far);
            var changes = new List<TLineStatusSet>();
            port.OnLineStatusChange = (sender, lines) => { lock (changes) changes.Add(lines); };
            Assert.True(port.Open());

            far.RaiseLines("CTS CD");
            Assert.True(FarEnd.Until(() => changes.Count == 1));
            Assert.Equal(TLineStatusSet.lsCTS | TLineStatusSet.lsCD, changes[0]);
            // LineStatus already holds the set that the event carried.
            Assert.Equal(changes[0], port.LineStatus);
            port.Close();
        }

        [Fact]
        public void Close_RaisesOnDisconnectAndReleasesPort()
        {
            using var far = new FarEnd("COM7");
            var port = NewPort(far);
            var disconnected = new List<(object, TCommPort)>();
            port.OnDisconnect = (sender, p) => disconnected.Add((sender, p));
            Assert.True(port.Open());
            // Confirms the slave is held before Close, so the check after it shows a real release.
            Assert.True(far.IsOpen());

            port.Close();
            // Close has raised OnDisconnect before it returned, with the port that had been
            // connected.
            Assert.Equal(new[] { ((object)port, TCommPort.spCOM7) }, disconnected);
            Assert.Equal(TCommPort.spNone, port.ConnectedTo);
            Assert.False(far.IsOpen());
        }

        [Fact]
        public void Open_FailsWithoutConnecting_WhenPortIsMissingOrRefusesSettings()
        {
            using var far = new FarEnd("COM8");
            // COM49 is a valid name with no link in the directory, so opening it fails.
            var missing = new TJaltaRia(null) { Port = "COM49" };
            // 14400 baud is a Windows rate that a tty lacks: SetCommState fails.
            var refusing = new TJaltaRia(null) { Port = far.Port, BaudRate = TBaudRate.br014400 };
            // Both ways of failing must leave the same state behind.
            foreach (var port in new[] { missing, refusing })
            {
                bool connected = false;
                port.OnConnect = (sender, p) => connected = true;

                Assert.False(port.Open());
                Assert.False(connected);
                Assert.Equal(TCommPort.spNone, port.ConnectedTo);
                Assert.Null(port.FComThread);
                // Send finds FComThread null and writes nothing.
                Assert.False(port.Send("x"));
            }
            // The refusing port's handle was closed after SetCommState failed.
            Assert.False(far.IsOpen());
            // CreateFile's failure value is no handle: the worker keeps none to poll.
            Assert.Equal(0u, new TComThread(missing).GetPortHandle());
        }

        [Fact]
        public void FlowControl_ReachesDevice()
        {
            using var far = new FarEnd("COM9");
            var port = NewPort(far);
            port.HwFlowControl = THwFlowControl.hfRTSCTS;
            port.SwFlowControl = TSwFlowControl.sfXONXOFF;
            Assert.True(port.Open());

            string settings = far.Stty();
            // hfRTSCTS sets RTS handshake and CTS output flow, which the tty shows as crtscts;
            // sfXONXOFF shows as ixon for OutX and ixoff for InX.
            Assert.Contains(" crtscts", settings);
            Assert.Contains(" ixon", settings);
            Assert.Contains(" ixoff", settings);
            port.Close();
        }

        [Fact]
        public void StringToCommPort_NamesOnlyCOM1ToCOM50()
        {
            var port = new TJaltaRia(null);
            Assert.Equal(TCommPort.spCOM12, port.StringToCommPort("COM12"));
            // Lower case passes; 0 and 51 fall outside 1 to 50, "COM" has no digits, and
            // NumberStyles.None rejects the "+".
            Assert.Equal(TCommPort.spCOM50, port.StringToCommPort("com50"));
            Assert.Equal(TCommPort.spNone, port.StringToCommPort("COM0"));
            Assert.Equal(TCommPort.spNone, port.StringToCommPort("COM51"));
            Assert.Equal(TCommPort.spNone, port.StringToCommPort("COM"));
            Assert.Equal(TCommPort.spNone, port.StringToCommPort("COM+3"));
            Assert.Equal(TCommPort.spNone, port.StringToCommPort("LPT1"));
        }
    }
}
