/*
 * Runs a serial port on a background thread and reports to the owning TJaltaRia component through
 * its fields and event handlers. The constructor opens the port named by Owner.FPort, configures
 * it through the owner, sets ConnectedTo and raises the connect event. Execute then polls until
 * the thread is terminated or the handle is zero: it checks line status, reads whatever bytes are
 * queued into Owner.FReadBuffer and sleeps Owner.FDelay between passes. Each event goes through
 * Synchronize when Owner.FNeedSynchronization is set, otherwise it is called directly on this
 * thread. Destroy raises disconnect, purges and closes the handle and resets ConnectedTo; the
 * nested class b keeps one shared instance g and builds new threads through a factory method.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JaltaRia
{
    /// <summary>
    /// TComThread
    /// </summary>
    [Borland.Delphi.TUnitNameAttribute("JaltaRia")]
    public partial class TComThread : Borland.Vcl.TThread
    {
        #region Fields
        /// <summary>
        /// Component that supplies the port name, priority, delay and handlers, and receives line
        /// status, read data and connection state; this thread writes those fields directly.
        /// </summary>
        private TJaltaRia Owner;
        /// <summary>
        /// Handle returned by CreateFile; 0 means no open port and ends the Execute loop.
        /// </summary>
        private uint ComDevice;
        /// <summary>
        /// Set at the end of Destroy so a second call does nothing.
        /// </summary>
        private bool Disposed_;
        #endregion
        
        #region Methods
        /// <summary>
        /// Hands the handler the buffer Execute has just stored in Owner.FReadBuffer.
        /// </summary>
        protected internal void DoExecuteReceive()
        {
            if (Owner.FOnReceive != null)
            {
                Owner.FOnReceive(Owner, Owner.FReadBuffer);
            }
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Execute calls this only after storing a changed status, so the handler fires once per
        /// change, not on every poll.
        /// </summary>
        protected internal void DoExecuteLineStatus()
        {
            if (Owner.FOnLineStatusChange != null)
            {
                Owner.FOnLineStatusChange(Owner, Owner.FLineStatus);
            }
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Skipped when ConnectedTo is spNone, so no event fires when StringToCommPort does not
        /// recognise the port name.
        /// </summary>
        protected internal void DoExecuteConnect()
        {
            if ((Owner.FOnConnect != null) && (Owner.ConnectedTo != TCommPort.spNone))
            {
                Owner.FOnConnect(Owner, Owner.ConnectedTo);
            }
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Destroy calls this before resetting ConnectedTo to spNone; in the other order the spNone
        /// check would suppress the event.
        /// </summary>
        protected internal void DoExecuteDisconnect()
        {
            if ((Owner.FOnDisconnect != null) && (Owner.ConnectedTo != TCommPort.spNone))
            {
                Owner.FOnDisconnect(Owner, Owner.ConnectedTo);
            }
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Termination and the handle are checked again before each step, so a zeroed handle or a
        /// terminate request stops the loop without doing a further read or sleep.
        /// </summary>
        protected internal override void Execute()
        {
            TLineStatusSet lineStatus;
            uint read, bytesRead, dummy;
            Borland.Vcl._COMSTAT ComStat = default(Borland.Vcl._COMSTAT);
            ComStat.__Initialize__();
            byte[] readBytes = default(byte[]);
            while (! ( Terminated ) && ComDevice != 0 )
            {
                try
                {
                    // Handle line status changes
                    lineStatus = Owner.GetLineStatus(ComDevice);
                    // Only a difference from the stored value counts; if the status is the same on
                    // every poll, no event is raised.
                    if( Owner.FLineStatus != lineStatus )
                    {
                        Owner.FLineStatus = lineStatus;
                        if( Owner.FNeedSynchronization ) { Synchronize(DoExecuteLineStatus); } else { DoExecuteLineStatus(); };
                    };
                }
                catch (System.Exception)
                {
                    // just ignore
                }
                // Exceptions from the status check are swallowed above, so the read step still
                // runs on this pass.
                if( ! ( Terminated ) && ComDevice != 0 )
                {
                    try
                    {
                        // process received buffer
                        Borland.Vcl.Units.Windows.ClearCommError((int)ComDevice, out dummy, out ComStat);
                        // ClearCommError fills ComStat, and cbInQue is the number of bytes waiting
                        // in the input queue, so the read asks for exactly that many.
                        read = ComStat.cbInQue;
                        if( ! ( Terminated ) && ComDevice != 0 && read > 0 )
                        {
                            // need to read...
                            Owner.FIsReceiving = true;
                            // FIsReceiving stays true while reading and while the receive handler
                            // runs; it is cleared below on both the normal path and the exception
                            // path.
                            System.Array.Resize(ref readBytes, (int) ( read + 1 ));
                            Borland.Vcl.Units.Windows.ReadFile( (int) ComDevice, readBytes, read, out bytesRead, default(IntPtr));
                            if( bytesRead > 0 )
                            {
                                // Trims the buffer to the bytes actually read; for example, 10
                                // queued bytes give an 11-byte array, and if ReadFile returns 10
                                // the array becomes 10 long.
                                System.Array.Resize(ref readBytes, (int) bytesRead);
                                Owner.FReadBuffer = Borland.Delphi.Units.System.__n16eb5097114ff07bbe98cdfa(readBytes);
                                if( Owner.FNeedSynchronization ) { Synchronize(DoExecuteReceive); } else { DoExecuteReceive(); };
                            };
                            Owner.FIsReceiving = false;
                        };
                    }
                    catch (System.Exception)
                    {
                        // Cleared here too so the flag does not stay set after a failed read or a
                        // throwing handler.
                        Owner.FIsReceiving = false;
                        // just ignore
                    }
                };
                if( ! ( Terminated ) && ComDevice != 0 )
                {
                    // Owner.FDelay is the pause in milliseconds between polls and so sets how
                    // often the port is checked.
                    Borland.Vcl.Units.Windows.Sleep(Owner.FDelay);
                };
            };
        }
        #endregion
        
        #region Methods
        // ------------------------------------
        // PUBLIC (TComThread)
        // ------------------------------------
        // Constructor
        public TComThread(TJaltaRia AOwner) : base(false)
        {
            // ConnectedTo is reset first so that a failed open leaves the owner marked as
            // disconnected.
            Owner = AOwner;
            Owner.ConnectedTo = TCommPort.spNone;
            // The thread object is freed by the framework once Execute returns.
            FreeOnTerminate = true;
            Priority = Owner.FPriority;
            // The \\.\ prefix opens the port by device path; share mode 0 requests exclusive
            // access, and OPEN_EXISTING fails if the port does not exist.
            try
            {
                // Create the com device...
                ComDevice = (uint) Borland.Vcl.Units.Windows.CreateFile(@"\\.\" + Owner.FPort, 
                                                                        Borland.Vcl.Units.Windows.GENERIC_READ | Borland.Vcl.Units.Windows.GENERIC_WRITE, 
                                                                        0u, 
                                                                        IntPtr.Zero, 
                                                                        Borland.Vcl.Units.Windows.OPEN_EXISTING, 
                                                                        0u, 
                                                                        0 );
            }
            catch (System.Exception)
            {
                // Returning here leaves ComDevice at 0, so Execute exits on its first check.
                Owner.Close();
                return;
            }
            if( ComDevice == Units.JaltaRia.INVALID_HANDLE_VALUE )
            {
                // CreateFile failed; the handle is zeroed, so the thread still runs, but the loop
                // exits at once because ComDevice is 0.
                ComDevice = 0;
                Owner.Close();
            }
            else
            {
                // Set DCB state...
                try
                {
                    // If any configuration step throws, the owner is closed and ConnectedTo stays
                    // spNone, so no connect event is raised.
                    Owner.SetDCBState(ComDevice);
                    // Set timeouts...
                    Owner.SetTimeOuts(ComDevice);
                    // Set buffers...
                    Owner.SetBuffers(ComDevice);
                }
                catch (System.Exception)
                {
                    Owner.Close();
                    return;
                }
                // Update connection status...
                Owner.ConnectedTo = Owner.StringToCommPort(Owner.FPort);
                // ConnectedTo is set before the event so the spNone check in DoExecuteConnect
                // passes for a recognised port.
                if( Owner.FNeedSynchronization ) { Synchronize(DoExecuteConnect); } else { DoExecuteConnect(); };
            };
        }
        #endregion
        
        #region Methods
        // Implementation...
        public uint GetPortHandle()
        {
            uint Result = default(uint);
            // Returns 0 when the port never opened or after Destroy has closed it.
            Result = ComDevice;
            return  Result;
        }
        #endregion
        
        #region Methods
        // Destructor
        public override void Destroy()
        {
            if( ! ( Disposed_ ) )
            {
                // Raised before the port is purged and closed, while ConnectedTo still names the
                // port.
                if( Owner.FNeedSynchronization ) { Synchronize(DoExecuteDisconnect); } else { DoExecuteDisconnect(); };
                // Purging discards both queues and aborts pending reads and writes before the
                // handle is closed.
                try
                {
                    // Clear the com port...
                    Borland.Vcl.Units.Windows.PurgeComm((int) ComDevice, Borland.Vcl.Units.Windows.PURGE_RXCLEAR | Borland.Vcl.Units.Windows.PURGE_TXCLEAR | Borland.Vcl.Units.Windows.PURGE_RXABORT | Borland.Vcl.Units.Windows.PURGE_TXABORT);
                }
                catch (System.Exception)
                {
                    // nothing to do
                }
                try
                {
                    // Close the com device...
                    if( ComDevice != 0 )
                    {
                        Borland.Vcl.Units.Windows.CloseHandle((int)ComDevice);
                        // Zeroing the handle makes the Execute loop condition fail and makes
                        // GetPortHandle return 0.
                        ComDevice = 0;
                    };
                }
                catch (System.Exception)
                {
                    // nothing to do
                }
                // Update connection status...
                Owner.ConnectedTo = TCommPort.spNone;
                base.Destroy();
                // The flag is set only after base.Destroy returns.
                Disposed_ = true;
            };
        }
        #endregion
        
        #region Types
        /// <summary>
        /// TComThread.b
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        public partial class b : Borland.Vcl.TThread.__n91075248e8f09c5a3bfe1d5a
        {
            #region Fields
            /// <summary>
            /// Single shared instance, created once by the static constructor below.
            /// </summary>
            public static TComThread.b g;
            #endregion
            
            #region Constructors
            public b() : base()
            {
                // Points this instance at TComThread's runtime type and at the parent value held
                // by the TThread counterpart.
                FInstanceTypeHandle = typeof(TComThread).TypeHandle;
                FClassParent = Borland.Vcl.TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
            }
            #endregion
            
            #region Static Constructor
            static b()
            {
                g = new TComThread.b();
            }
            #endregion
            #region Methods
            /// <summary>
            /// Constructor
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(TJaltaRia AOwner)
            {
                System.Object Result = default(System.Object);
                // Building the thread opens and configures the port right away, in the
                // constructor.
                Result = new TComThread(AOwner);
                return Result;
            }
            #endregion
        }
        #endregion
    }
}
