/*
 * Wraps one serial port as a component. The properties hold the port name and line settings. Open
 * hands the component to a TComThread worker and reads ConnectedTo to learn whether it connected.
 * Close ends that worker and waits for it. The internal Set... methods turn the properties into
 * Win32 comm state, timeouts and queue sizes for a handle passed in, and GetLineStatus turns the
 * modem status into a TLineStatusSet. Send writes straight to the worker's handle from the calling
 * thread, so it does anything only between a successful Open and Close.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JaltaRia
{
    /// <summary>
    /// TJaltaRia
    /// </summary>
    [Borland.Delphi.TUnitNameAttribute("JaltaRia")]
    public partial class TJaltaRia : Borland.Vcl.TComponent
    {
        #region Fields
        /// <summary>
        /// The port name, "COM1" unless set; StringToCommPort turns a name of this form into a
        /// TCommPort.
        /// </summary>
        internal string FPort;
        /// <summary>
        /// An ordinal into BaudRates, from which SetDCBState takes the rate: br019200 is ordinal 8,
        /// which gives 19200.
        /// </summary>
        internal TBaudRate FBaudRate;
        internal TDataWidth FDataWidth;
        internal TParityBits FParityBits;
        internal TStopBits FStopBits;
        internal THwFlowControl FHwFlowControl;
        internal TSwFlowControl FSwFlowControl;
        internal uint FDelay;
        internal TThreadPriority FPriority;
        internal bool FNeedSynchronization;
        internal bool FIsReceiving;
        /// <summary>
        /// Exposed read-only through LineStatus, so only code inside the assembly can change it.
        /// </summary>
        internal TLineStatusSet FLineStatus;
        internal string FReadBuffer;
        internal TConnectEvent FOnConnect;
        internal TConnectEvent FOnDisconnect;
        internal TSendReceiveEvent FOnReceive;
        internal TLineStatusEvent FOnLineStatusChange;
        /// <summary>
        /// The running worker, or null while closed: Open sets it, Close and a failed Open clear
        /// it, and Send writes nothing while it is null.
        /// </summary>
        internal TComThread FComThread;
        // The rate of each TBaudRate, by its ordinal.
        private static readonly uint[] BaudRates = { 110, 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 56000, 57600, 115200, 128000, 256000 };
        #endregion
        
        #region Properties
        // Set by the worker thread: the port once connected, spNone otherwise.
        public TCommPort ConnectedTo { get; internal set; }
        public string Port { get { return FPort; } set { FPort = value; } }
        public TBaudRate BaudRate { get { return FBaudRate; } set { FBaudRate = value; } }
        public TDataWidth DataWidth { get { return FDataWidth; } set { FDataWidth = value; } }
        public TParityBits ParityBits { get { return FParityBits; } set { FParityBits = value; } }
        public TStopBits StopBits { get { return FStopBits; } set { FStopBits = value; } }
        public THwFlowControl HwFlowControl { get { return FHwFlowControl; } set { FHwFlowControl = value; } }
        public TSwFlowControl SwFlowControl { get { return FSwFlowControl; } set { FSwFlowControl = value; } }
        public uint Delay { get { return FDelay; } set { FDelay = value; } }
        public TThreadPriority Priority { get { return FPriority; } set { FPriority = value; } }
        public bool NeedSynchronization { get { return FNeedSynchronization; } set { FNeedSynchronization = value; } }
        public TConnectEvent OnConnect { get { return FOnConnect; } set { FOnConnect = value; } }
        public TConnectEvent OnDisconnect { get { return FOnDisconnect; } set { FOnDisconnect = value; } }
        public TSendReceiveEvent OnReceive { get { return FOnReceive; } set { FOnReceive = value; } }
        public TLineStatusEvent OnLineStatusChange { get { return FOnLineStatusChange; } set { FOnLineStatusChange = value; } }
        public TLineStatusSet LineStatus { get { return FLineStatus; } }
        public bool IsReceiving { get { return FIsReceiving; } }
        #endregion
        
        #region Methods
        // ------------------------------------
        // PUBLIC (TJaltaRia)
        // ------------------------------------
        // Constructor
        public TJaltaRia(TComponent AOwner) : base(AOwner)
        {
            // Fields not set here, such as parity, stop bits and flow control, keep their enum's
            // zero value.
            FPort = "COM1";
            // br009600 is ordinal 6, so BaudRates gives 9600.
            FBaudRate = TBaudRate.br009600;
            FDataWidth = TDataWidth.dw8Bits;
            FDelay = 100;
            FPriority = TThreadPriority.tpNormal;
            FNeedSynchronization = true;
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Opens Port with the settings of the properties; True once connected.
        /// </summary>
        public bool Open()
        {
            bool Result = default(bool);
            // Ends any worker left from an earlier Open, so reopening does not leave two threads
            // holding the port.
            Close();
            // The worker opens the port in its constructor and starts polling once that has
            // finished, as a Delphi thread does.
            FComThread = new TComThread(this);
            FComThread.AfterConstruction();
            // Read right after AfterConstruction, because the worker sets ConnectedTo in its
            // constructor; the polling thread may already be running by now.
            Result = ConnectedTo != TCommPort.spNone;
            // A worker that could not connect is ended at once, so nothing keeps polling.
            if( ! ( Result ) ) { Close(); };
            return Result;
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Ends the worker; it raises OnDisconnect and closes the port before this returns.
        /// </summary>
        public void Close()
        {
            // Does nothing when closed, so calling Close twice, or before Open, changes nothing.
            if( FComThread != null )
            {
                FComThread.Terminate();
                // Blocks until the worker's Execute returns; when Close is called on the worker
                // thread itself, WaitFor returns at once instead of waiting on its own thread.
                FComThread.WaitFor();
                // Clearing it makes Send return False and lets a later Open start fresh.
                FComThread = null;
            };
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Writes the text to the port, one byte a char; True when all of it was written.
        /// </summary>
        public bool Send(string Buffer)
        {
            bool Result = default(bool);
            uint written;
            // Latin1 maps each char from 0 to 255 to the same byte and any other char to '?', so
            // "w\xF6rld" becomes five bytes; a null Buffer throws ArgumentNullException here.
            byte[] writeBytes = System.Text.Encoding.Latin1.GetBytes(Buffer);
            if( FComThread != null )
            {
                // A partial write counts as failure: WriteFile must succeed and also report every
                // byte as written.
                Result = Borland.Vcl.Units.Windows.WriteFile((int) FComThread.GetPortHandle(), writeBytes, (uint) writeBytes.Length, out written, IntPtr.Zero)
                         && written == (uint) writeBytes.Length;
            };
            return Result;
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// "COM12" is spCOM12; anything that names no port from COM1 to COM50 is spNone.
        /// </summary>
        public TCommPort StringToCommPort(string APort)
        {
            TCommPort Result = TCommPort.spNone;
            int number;
            // NumberStyles.None accepts digits only, so "COM+3", "COM 3" and "COM" fail while
            // "COM03" parses as 3; the prefix test ignores case, so "com50" passes, and a null
            // APort throws NullReferenceException.
            if( APort.StartsWith("COM", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(APort.Substring(3), System.Globalization.NumberStyles.None, null, out number)
                && number >= (int) TCommPort.spCOM1 && number <= (int) TCommPort.spCOM50 )
            {
                // Relies on spCOMn having the value n, so 12 casts to spCOM12.
                Result = (TCommPort) number;
            };
            return Result;
        }
        #endregion
        
        #region Methods
        // Each Set... raises when the call fails: the worker's constructor then closes the port.
        internal TLineStatusSet GetLineStatus(uint ComDevice)
        {
            TLineStatusSet Result = default(TLineStatusSet);
            uint modemStatus;
            if( ! ( Borland.Vcl.Units.Windows.GetCommModemStatus((int) ComDevice, out modemStatus) ) )
            {
                // Win32Exception built with no arguments takes its code and message from the last
                // Win32 error.
                throw new System.ComponentModel.Win32Exception();
            };
            // Each Win32 modem bit adds one member, so CTS and RLSD (carrier detect) on together
            // give lsCTS | lsCD.
            if( ( modemStatus & Borland.Vcl.Units.Windows.MS_CTS_ON ) != 0 ) { Result |= TLineStatusSet.lsCTS; };
            if( ( modemStatus & Borland.Vcl.Units.Windows.MS_DSR_ON ) != 0 ) { Result |= TLineStatusSet.lsDSR; };
            if( ( modemStatus & Borland.Vcl.Units.Windows.MS_RING_ON ) != 0 ) { Result |= TLineStatusSet.lsRING; };
            if( ( modemStatus & Borland.Vcl.Units.Windows.MS_RLSD_ON ) != 0 ) { Result |= TLineStatusSet.lsCD; };
            return Result;
        }
        #endregion
        
        #region Methods
        internal void SetDCBState(uint ComDevice)
        {
            Borland.Vcl._DCB DCB = default(Borland.Vcl._DCB);
            // SetCommState reads DCBlength to learn the record's size; Marshal.SizeOf gives the
            // size of the sequential layout.
            DCB.DCBlength = (uint) System.Runtime.InteropServices.Marshal.SizeOf(typeof(Borland.Vcl._DCB));
            // An FBaudRate outside the 15 ordinals of BaudRates throws IndexOutOfRangeException
            // here.
            DCB.BaudRate = BaudRates[(int) FBaudRate];
            // dw5Bits is ordinal 0, so the bit count is the ordinal plus 5; parity and stop bits
            // use the Win32 values as their ordinals.
            DCB.ByteSize = (byte) ( (int) FDataWidth + 5 );
            DCB.Parity = (byte) FParityBits;
            DCB.StopBits = (byte) FStopBits;
            // DC1 (0x11) and DC3 (0x13) are the ASCII XON and XOFF characters; they take effect
            // only when sfXONXOFF sets OutX and InX below.
            DCB.XonChar = 0x11;
            DCB.XoffChar = 0x13;
            // Binary mode and a raised DTR are set every time; every other flag is added below
            // from the properties.
            DCB.Flags = Units.JaltaRia.dcb_Binary | Units.JaltaRia.dcb_DtrControlEnable;
            // Parity checking is turned on only when a parity bit is sent; on a tty it shows as
            // inpck.
            if( FParityBits != TParityBits.pbNone ) { DCB.Flags |= Units.JaltaRia.dcb_ParityCheck; };
            switch (FHwFlowControl)
            {
                // hfNONE holds RTS raised, hfRTS lets the driver drive RTS by its input buffer,
                // and hfRTSCTS also stops sending while CTS is low; any other value leaves the RTS
                // control bits clear.
                case THwFlowControl.hfNONE: DCB.Flags |= Units.JaltaRia.dcb_RtsControlEnable; break;
                case THwFlowControl.hfRTS: DCB.Flags |= Units.JaltaRia.dcb_RtsControlHandshake; break;
                case THwFlowControl.hfRTSCTS: DCB.Flags |= Units.JaltaRia.dcb_RtsControlHandshake | Units.JaltaRia.dcb_OutxCtsFlow; break;
            }
            // OutX pauses sending on a received XOFF; InX sends XOFF and XON as the input buffer
            // fills and drains.
            if( FSwFlowControl == TSwFlowControl.sfXONXOFF ) { DCB.Flags |= Units.JaltaRia.dcb_OutX | Units.JaltaRia.dcb_InX; };
            if( ! ( Borland.Vcl.Units.Windows.SetCommState((int) ComDevice, ref DCB) ) )
            {
                throw new System.ComponentModel.Win32Exception();
            };
        }
        #endregion
        
        #region Methods
        internal void SetTimeOuts(uint ComDevice)
        {
            // MAXDWORD with no totals: a read returns at once with whatever is queued.
            Borland.Vcl._COMMTIMEOUTS CommTimeouts = default(Borland.Vcl._COMMTIMEOUTS);
            // The other four fields stay 0, which also means writes have no total timeout.
            CommTimeouts.ReadIntervalTimeout = Borland.Vcl.Units.Windows.MAXDWORD;
            if( ! ( Borland.Vcl.Units.Windows.SetCommTimeouts((int) ComDevice, ref CommTimeouts) ) )
            {
                throw new System.ComponentModel.Win32Exception();
            };
        }
        #endregion
        
        #region Methods
        internal void SetBuffers(uint ComDevice)
        {
            // Asks for 4096-byte input and output queues; Win32 treats these sizes as
            // recommendations to the driver.
            if( ! ( Borland.Vcl.Units.Windows.SetupComm((int) ComDevice, 4096, 4096) ) )
            {
                throw new System.ComponentModel.Win32Exception();
            };
        }
        #endregion
        
        #region Types
        /// <summary>
        /// TJaltaRia.a
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        public partial class a : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            #region Fields
            /// <summary>
            /// The single class-reference instance, made once by the static constructor.
            /// </summary>
            public static TJaltaRia.a f;
            #endregion
            
            #region Constructors
            public a() : base()
            {
                // RegisterComponents turns this handle back into a Type, which is how
                // typeof(TJaltaRia) reaches the palette.
                FInstanceTypeHandle = typeof(TJaltaRia).TypeHandle;
            }
            #endregion
            
            #region Static Constructor
            static a()
            {
                f = new TJaltaRia.a();
            }
            #endregion
        }
        #endregion
    }
}
