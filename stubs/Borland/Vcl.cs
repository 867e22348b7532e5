// Stand-in for Borland.Vcl: TThread on a .NET thread, TComponent, and the Win32 records in
// Win32 layout. Only what JaltaRia calls.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Borland.Vcl
{
    public delegate void TThreadMethod();

    public enum TThreadPriority
    {
        tpIdle,
        tpLowest,
        tpLower,
        tpNormal,
        tpHigher,
        tpHighest,
        tpTimeCritical
    }

    /// <summary>
    /// TThread
    /// </summary>
    public abstract class TThread
    {
        #region Fields
        // No message loop runs here: Synchronize calls the method at once, under this one lock
        // shared by all threads.
        private static readonly object FSynchronizeLock = new object();
        private readonly bool FCreateSuspended;
        private readonly Thread FHandle;
        private volatile bool FTerminated;
        public bool FreeOnTerminate { get; set; }
        public TThreadPriority Priority { get; set; }
        protected bool Terminated { get { return FTerminated; } }
        #endregion

        #region Methods
        protected TThread(bool CreateSuspended)
        {
            FCreateSuspended = CreateSuspended;
            FHandle = new Thread(Run) { IsBackground = true };
        }

        // As in Delphi, a thread that is not created suspended starts only once its constructor
        // has finished.
        public void AfterConstruction()
        {
            if( ! ( FCreateSuspended ) )
            {
                // tpIdle and tpLowest both run at Lowest, tpHighest and tpTimeCritical at Highest.
                FHandle.Priority = (ThreadPriority) Math.Clamp((int) Priority - 1, 0, 4);
                FHandle.Start();
            };
        }

        protected internal abstract void Execute();

        public void Terminate()
        {
            FTerminated = true;
        }

        protected void Synchronize(TThreadMethod AMethod)
        {
            lock (FSynchronizeLock)
            {
                AMethod();
            }
        }

        public virtual void Destroy()
        {
        }

        // Waits until the thread has ended; called on the thread itself it returns at once.
        public void WaitFor()
        {
            if( Thread.CurrentThread != FHandle )
            {
                FHandle.Join();
            };
        }

        // With FreeOnTerminate the thread calls Destroy itself once Execute returns.
        private void Run()
        {
            try
            {
                Execute();
            }
            finally
            {
                if( FreeOnTerminate ) { Destroy(); };
            }
        }
        #endregion

        #region Types
        /// <summary>
        /// TThread's class reference.
        /// </summary>
        public class __n91075248e8f09c5a3bfe1d5a : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public static __n91075248e8f09c5a3bfe1d5a __nb235c1e93c71e7796b98d39c = new __n91075248e8f09c5a3bfe1d5a();

            public __n91075248e8f09c5a3bfe1d5a()
            {
                FInstanceTypeHandle = typeof(TThread).TypeHandle;
            }
        }
        #endregion
    }

    /// <summary>
    /// TComponent: no designer or ownership tree runs here, so AOwner is not kept.
    /// </summary>
    public class TComponent
    {
        public TComponent(TComponent AOwner)
        {
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _COMSTAT
    {
        public uint Flags;
        public uint cbInQue;
        public uint cbOutQue;

        public void __Initialize__()
        {
            this = default(_COMSTAT);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _DCB
    {
        public uint DCBlength;
        public uint BaudRate;
        public uint Flags;
        public ushort wReserved;
        public ushort XonLim;
        public ushort XoffLim;
        public byte ByteSize;
        public byte Parity;
        public byte StopBits;
        public byte XonChar;
        public byte XoffChar;
        public byte ErrorChar;
        public byte EofChar;
        public byte EvtChar;
        public ushort wReserved1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _COMMTIMEOUTS
    {
        public uint ReadIntervalTimeout;
        public uint ReadTotalTimeoutMultiplier;
        public uint ReadTotalTimeoutConstant;
        public uint WriteTotalTimeoutMultiplier;
        public uint WriteTotalTimeoutConstant;
    }

    /// <summary>
    /// Marks a value as a window handle.
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue)]
    public sealed class HWND : Attribute
    {
    }
}
