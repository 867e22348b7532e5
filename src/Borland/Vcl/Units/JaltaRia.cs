/*
 * Declares the Win32 serial-port and timer imports, flag constants and enumerations that a serial
 * communication component builds on. The Windows class wraps kernel32 comm calls that take int
 * handles, MMSystem wraps the timer-resolution calls, and JaltaRia holds DCB flag masks and a
 * component registration entry. Each unit class has a static constructor that first forces its
 * dependencies' static constructors to run, then calls its own initialization method, so touching
 * any member runs that chain once. The enumerations in the JaltaRia namespace store port, baud,
 * framing and flow settings as small ordinals, with set types that pack one bit per ordinal.
 */
using System;

namespace Borland.Vcl.Units {
	/// <summary>
	/// Wraps the two timer-resolution calls; Windows expects each successful timeBeginPeriod to be
	/// balanced by a timeEndPeriod with the same period, and both return zero on success.
	/// </summary>
	internal sealed class MMSystem {
		// -------------------------- MMSystem: Imports --------------------------
		[System.Runtime.InteropServices.DllImport ("winmm.dll", EntryPoint = "timeBeginPeriod", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern uint timeBeginPeriod (uint uPeriod);
		
		[System.Runtime.InteropServices.DllImport ("winmm.dll", EntryPoint = "timeEndPeriod", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern uint timeEndPeriod (uint uPeriod);
		
		/// <summary>
		/// Runs the static constructors of the types this unit depends on before its own
		/// initialization; RunClassConstructor does not rerun a constructor that has already run,
		/// so the overlapping chains of different units do each one only once.
		/// </summary>
		static MMSystem () {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Windows).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Types).TypeHandle);
			MMSystem.InitializeUnit ();
		}
		/// <summary>
		/// Empty, so the static constructor's only effect is initializing the dependencies.
		/// </summary>
		internal static void InitializeUnit () {
		}
	}
}
namespace Borland.Vcl.Units {
	/// <summary>
	/// Kernel32 and user32 entry points for a synchronous serial port: handles travel as int, and
	/// ReadFile and WriteFile take the overlapped pointer as IntPtr, where IntPtr.Zero gives a
	/// blocking call.
	/// </summary>
	internal sealed class Windows {
		// ------------------------- Windows: Constants -------------------------
		internal const uint GENERIC_READ = 0x80000000;
		internal const uint GENERIC_WRITE = 0x40000000;
		internal const uint OPEN_EXISTING = 3;
		/// <summary>
		/// The PURGE_ values are single bits that combine with OR, so PURGE_TXCLEAR | PURGE_RXCLEAR
		/// is 0x000C and empties both queues in one PurgeComm call; the ABORT bits end pending
		/// operations rather than discard buffered data.
		/// </summary>
		internal const uint PURGE_TXABORT = 0x0001;
		internal const uint PURGE_RXABORT = 0x0002;
		internal const uint PURGE_TXCLEAR = 0x0004;
		internal const uint PURGE_RXCLEAR = 0x0008;
		/// <summary>
		/// Bits reported by GetCommModemStatus; they sit four places above the TLineStatusSet bits,
		/// so MS_CTS_ON 0x10 shifted right by four is lsCTS 0x01, and MS_RLSD_ON 0x80 becomes lsCD
		/// 0x08.
		/// </summary>
		internal const uint MS_CTS_ON = 0x0010;
		internal const uint MS_DSR_ON = 0x0020;
		internal const uint MS_RING_ON = 0x0040;
		internal const uint MS_RLSD_ON = 0x0080;
		/// <summary>
		/// Used as ReadIntervalTimeout with both read total timeouts at zero, this all-ones value
		/// makes ReadFile return at once with whatever bytes are already queued, possibly none.
		/// </summary>
		internal const uint MAXDWORD = 0xFFFFFFFF;
		
		// -------------------------- Windows: Imports --------------------------
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "ClearCommError", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool ClearCommError (int hFile, out uint lpErrors, out Borland.Vcl._COMSTAT lpStat);
		
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "CloseHandle", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool CloseHandle (int hObject);
		
		/// <summary>
		/// Returns the handle as int, so failure shows up as -1, the signed view of
		/// INVALID_HANDLE_VALUE; a COM port is opened with OPEN_EXISTING and a share mode of zero,
		/// and names above COM9 need the \\.\ prefix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "CreateFile", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern int CreateFile (string lpFileName, uint dwDesiredAccess, uint dwShareMode, System.IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, int hTemplateFile);
		
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "EscapeCommFunction", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool EscapeCommFunction (int hFile, uint dwFunc);
		
		/// <summary>
		/// Writes a combination of the MS_ bits into lpModemStat; test each line with AND rather
		/// than comparing the whole value.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "GetCommModemStatus", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool GetCommModemStatus (int hFile, out uint lpModemStat);
		
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "PurgeComm", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool PurgeComm (int hFile, uint dwFlags);
		
		/// <summary>
		/// nNumberOfBytesToRead must not exceed Buffer.Length; lpNumberOfBytesRead can come back
		/// smaller, even zero once the timeouts set by SetCommTimeouts expire, while the call still
		/// returns true.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "ReadFile", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool ReadFile (int hFile, [System.Runtime.InteropServices.Out ()] byte [] Buffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, System.IntPtr lpOverlapped);
		
		/// <summary>
		/// Takes the whole DCB by reference; the dcb_ masks in JaltaRia follow the bit layout of
		/// its packed flag word.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "SetCommState", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool SetCommState (int hFile, [System.Runtime.InteropServices.In ()] ref Borland.Vcl._DCB lpDCB);
		
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "SetCommTimeouts", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool SetCommTimeouts (int hFile, [System.Runtime.InteropServices.In ()] ref Borland.Vcl._COMMTIMEOUTS lpCommTimeouts);
		
		/// <summary>
		/// Requests input and output queue sizes in bytes; the driver may round or ignore them, so
		/// later reads cannot rely on the exact size.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "SetupComm", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool SetupComm (int hFile, uint dwInQueue, uint dwOutQueue);
		
		/// <summary>
		/// Blocks the calling thread; its granularity follows the system timer resolution, which
		/// MMSystem.timeBeginPeriod can lower.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "Sleep", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern void Sleep (uint dwMilliseconds);
		
		/// <summary>
		/// lpNumberOfBytesWritten can be less than nNumberOfBytesToWrite when a write timeout
		/// expires, so compare the two rather than rely on the return value alone.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("kernel32.dll", EntryPoint = "WriteFile", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		internal static extern Borland.Delphi.LongBool WriteFile (int hFile, [System.Runtime.InteropServices.In ()] byte [] Buffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, System.IntPtr lpOverlapped);
		
		/// <summary>
		/// Returns zero when no top-level window matches; either string may be null to match any
		/// class or any title.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("user32.dll", EntryPoint = "FindWindow", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute ()]
		[return: Borland.Vcl.HWND ()]
		internal static extern uint FindWindow (string lpClassName, string lpWindowName);
		
		static Windows () {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Types).TypeHandle);
			Windows.InitializeUnit ();
		}
		internal static void InitializeUnit () {
		}
		
		// --------------------------- Windows: Types ---------------------------
		private class TypeReferences {
			/// <summary>
			/// Each field's declared type is what its alias name stands for: TComStat and COMSTAT
			/// both resolve to _COMSTAT, TDCB and DCB to _DCB, while the callback and handle
			/// aliases are plain IntPtr.
			/// </summary>
			private Borland.Delphi.LongBool BOOL;
			private System.IntPtr PSID;
			private System.IntPtr PSECURITY_DESCRIPTOR;
			private System.IntPtr FARPROC;
			private System.IntPtr TFarProc;
			private System.IntPtr PROC_22;
			private Borland.Vcl._COMSTAT TComStat;
			private Borland.Vcl._COMSTAT COMSTAT;
			private Borland.Vcl._DCB TDCB;
			private Borland.Vcl._DCB DCB;
			private Borland.Vcl._COMMTIMEOUTS TCommTimeouts;
			private Borland.Vcl._COMMTIMEOUTS COMMTIMEOUTS;
			private System.IntPtr ENUMRESTYPEPROC;
			private System.IntPtr ENUMRESNAMEPROC;
			private System.IntPtr ENUMRESLANGPROC;
			private System.IntPtr TWinTrustSubject;
			private System.IntPtr HDEVNOTIFY;
		}
	}
}
namespace JaltaRia.Units {
	/// <summary>
	/// Holds the bit masks for the packed flag word of the Win32 DCB, plus the component
	/// registration entry point.
	/// </summary>
	public sealed class JaltaRia {
		// ------------------------- JaltaRia: Constants -------------------------
		public const uint INVALID_HANDLE_VALUE = 0xFFFFFFFF;
		/// <summary>
		/// Single-bit masks are set with OR and cleared with AND NOT, while the two-bit DtrControl
		/// and RtsControl fields must be cleared with their mask before one value is OR-ed in.
		/// </summary>
		public const byte dcb_Binary = 0x01;
		public const byte dcb_ParityCheck = 0x02;
		public const byte dcb_OutxCtsFlow = 0x04;
		public const byte dcb_OutxDsrFlow = 0x08;
		/// <summary>
		/// DTR control occupies bits 4 and 5: (flags &amp; ~dcb_DtrControlMask) |
		/// dcb_DtrControlHandshake turns 0x31 into 0x21; dcb_DtrControlDisable is zero, so clearing
		/// the mask alone selects it.
		/// </summary>
		public const byte dcb_DtrControlMask = 0x30;
		public const byte dcb_DtrControlDisable = 0x00;
		public const byte dcb_DtrControlEnable = 0x10;
		public const byte dcb_DtrControlHandshake = 0x20;
		public const byte dcb_DsrSensivity = 0x40;
		public const byte dcb_TXContinueOnXoff = 0x80;
		/// <summary>
		/// From bit 8 upward the masks no longer fit in a byte, hence ushort; OR-ing them with the
		/// byte masks widens the result to int, so it needs a cast back when stored.
		/// </summary>
		public const ushort dcb_OutX = 0x100;
		public const ushort dcb_InX = 0x200;
		public const ushort dcb_ErrorChar = 0x400;
		public const ushort dcb_NullStrip = 0x800;
		/// <summary>
		/// RTS control occupies bits 12 and 13, and dcb_RtsControlToggle equals the whole mask:
		/// from flags 0x0001, setting handshake gives 0x2001, and 0x2001 &amp; dcb_RtsControlMask
		/// yields dcb_RtsControlHandshake again.
		/// </summary>
		public const ushort dcb_RtsControlMask = 0x3000;
		public const byte dcb_RtsControlDisable = 0x00;
		public const ushort dcb_RtsControlEnable = 0x1000;
		public const ushort dcb_RtsControlHandshake = 0x2000;
		public const ushort dcb_RtsControlToggle = 0x3000;
		public const ushort dcb_AbortOnError = 0x4000;
		/// <summary>
		/// Zero, so OR-ing it into the flags changes nothing.
		/// </summary>
		public const byte dcb_Reserveds = 0x00;
		/// <summary>
		/// Forces the static constructors of each listed unit, from the runtime unit through the
		/// timer and variant units, before calling j.
		/// </summary>
		static JaltaRia () {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Windows).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Math).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Registry).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Dialogs).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Forms).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Controls).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.DateUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.MMSystem).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof (Borland.Vcl.Units.Variants).TypeHandle);
			JaltaRia.j ();
		}
		/// <summary>
		/// Adds to the component palette a one-element array holding TJaltaRia.a.f, under the page
		/// name given as the first argument.
		/// </summary>
		public static void Register () {
			Borland.Vcl.Units.Classes.RegisterComponents ("Pelnotix Soft", new Borland.Delphi.__na21253d601aa31a4612b438b [] {TJaltaRia.a.f});
		}
		/// <summary>
		/// Empty, so the static constructor's last step has no effect of its own.
		/// </summary>
		public static void j () {
		}
		
		// --------------------------- JaltaRia: Types ---------------------------
		private class TypeReferences {
			/// <summary>
			/// Each field names one public type of this unit, typed as itself.
			/// </summary>
			private TCommPort TCommPort;
			private TCommPortSet TCommPortSet;
			private TBaudRate TBaudRate;
			private TStopBits TStopBits;
			private TDataWidth TDataWidth;
			private TParityBits TParityBits;
			private THwFlowControl THwFlowControl;
			private TSwFlowControl TSwFlowControl;
			private TLineStatus TLineStatus;
			private TLineStatusSet TLineStatusSet;
			private TConnectEvent TConnectEvent;
			private TSendReceiveEvent TSendReceiveEvent;
			private TLineStatusEvent TLineStatusEvent;
		}
	}
}
namespace JaltaRia {
	// -------------------------------- Types --------------------------------
	/// <summary>
	/// Members are ordinal positions, not the speeds themselves: br009600 is 6, not 9600. Map
	/// each member to its rate before passing it to the port, and add new rates only at the end
	/// to keep stored ordinals valid.
	/// </summary>
	public enum TBaudRate: byte {
		/// <summary>
		/// br000110 is ordinal 0, so a zero-initialized setting means the slowest rate, not an
		/// unset one.
		/// </summary>
		br000110 = 0,
		br000300 = 1,
		br000600 = 2,
		br001200 = 3,
		br002400 = 4,
		br004800 = 5,
		br009600 = 6,
		br014400 = 7,
		br019200 = 8,
		br038400 = 9,
		br056000 = 10,
		br057600 = 11,
		br115200 = 12,
		br128000 = 13,
		/// <summary>
		/// br256000 at 14 is the last ordinal, so a table from ordinal to rate needs 15 entries.
		/// </summary>
		br256000 = 14,
	}
	/// <summary>
	/// The ordinal is the port number, so spCOM12 stands for COM12; spNone at zero is what an
	/// uninitialized field holds and stands for no port.
	/// </summary>
	public enum TCommPort: byte {
		spNone = 0,
		spCOM1 = 1,
		spCOM2 = 2,
		spCOM3 = 3,
		spCOM4 = 4,
		spCOM5 = 5,
		spCOM6 = 6,
		spCOM7 = 7,
		spCOM8 = 8,
		spCOM9 = 9,
		spCOM10 = 10,
		spCOM11 = 11,
		spCOM12 = 12,
		spCOM13 = 13,
		spCOM14 = 14,
		spCOM15 = 15,
		spCOM16 = 16,
		spCOM17 = 17,
		spCOM18 = 18,
		spCOM19 = 19,
		spCOM20 = 20,
		spCOM21 = 21,
		spCOM22 = 22,
		spCOM23 = 23,
		spCOM24 = 24,
		spCOM25 = 25,
		spCOM26 = 26,
		spCOM27 = 27,
		spCOM28 = 28,
		spCOM29 = 29,
		spCOM30 = 30,
		spCOM31 = 31,
		spCOM32 = 32,
		spCOM33 = 33,
		spCOM34 = 34,
		spCOM35 = 35,
		spCOM36 = 36,
		spCOM37 = 37,
		spCOM38 = 38,
		spCOM39 = 39,
		spCOM40 = 40,
		spCOM41 = 41,
		spCOM42 = 42,
		spCOM43 = 43,
		spCOM44 = 44,
		spCOM45 = 45,
		spCOM46 = 46,
		spCOM47 = 47,
		spCOM48 = 48,
		spCOM49 = 49,
		spCOM50 = 50,
	}
	[Borland.Delphi.TSetElementType (typeof (TCommPort))]
	[System.Serializable ()]
	[System.FlagsAttribute ()]
	public enum TCommPortSet: ulong {
		/// <summary>
		/// Bit n stands for port ordinal n, so spNone is bit 0 with value 1, not zero: a set
		/// holding only spNone is nonzero, and the empty set is 0.
		/// </summary>
		spNone = (1ul << (int) TCommPort.spNone),
		spCOM1 = (1ul << (int) TCommPort.spCOM1),
		spCOM2 = (1ul << (int) TCommPort.spCOM2),
		spCOM3 = (1ul << (int) TCommPort.spCOM3),
		spCOM4 = (1ul << (int) TCommPort.spCOM4),
		spCOM5 = (1ul << (int) TCommPort.spCOM5),
		spCOM6 = (1ul << (int) TCommPort.spCOM6),
		spCOM7 = (1ul << (int) TCommPort.spCOM7),
		spCOM8 = (1ul << (int) TCommPort.spCOM8),
		spCOM9 = (1ul << (int) TCommPort.spCOM9),
		spCOM10 = (1ul << (int) TCommPort.spCOM10),
		spCOM11 = (1ul << (int) TCommPort.spCOM11),
		spCOM12 = (1ul << (int) TCommPort.spCOM12),
		spCOM13 = (1ul << (int) TCommPort.spCOM13),
		spCOM14 = (1ul << (int) TCommPort.spCOM14),
		spCOM15 = (1ul << (int) TCommPort.spCOM15),
		spCOM16 = (1ul << (int) TCommPort.spCOM16),
		spCOM17 = (1ul << (int) TCommPort.spCOM17),
		spCOM18 = (1ul << (int) TCommPort.spCOM18),
		spCOM19 = (1ul << (int) TCommPort.spCOM19),
		spCOM20 = (1ul << (int) TCommPort.spCOM20),
		spCOM21 = (1ul << (int) TCommPort.spCOM21),
		spCOM22 = (1ul << (int) TCommPort.spCOM22),
		spCOM23 = (1ul << (int) TCommPort.spCOM23),
		spCOM24 = (1ul << (int) TCommPort.spCOM24),
		spCOM25 = (1ul << (int) TCommPort.spCOM25),
		spCOM26 = (1ul << (int) TCommPort.spCOM26),
		spCOM27 = (1ul << (int) TCommPort.spCOM27),
		spCOM28 = (1ul << (int) TCommPort.spCOM28),
		spCOM29 = (1ul << (int) TCommPort.spCOM29),
		spCOM30 = (1ul << (int) TCommPort.spCOM30),
		spCOM31 = (1ul << (int) TCommPort.spCOM31),
		spCOM32 = (1ul << (int) TCommPort.spCOM32),
		spCOM33 = (1ul << (int) TCommPort.spCOM33),
		spCOM34 = (1ul << (int) TCommPort.spCOM34),
		spCOM35 = (1ul << (int) TCommPort.spCOM35),
		spCOM36 = (1ul << (int) TCommPort.spCOM36),
		spCOM37 = (1ul << (int) TCommPort.spCOM37),
		spCOM38 = (1ul << (int) TCommPort.spCOM38),
		spCOM39 = (1ul << (int) TCommPort.spCOM39),
		spCOM40 = (1ul << (int) TCommPort.spCOM40),
		spCOM41 = (1ul << (int) TCommPort.spCOM41),
		spCOM42 = (1ul << (int) TCommPort.spCOM42),
		spCOM43 = (1ul << (int) TCommPort.spCOM43),
		spCOM44 = (1ul << (int) TCommPort.spCOM44),
		spCOM45 = (1ul << (int) TCommPort.spCOM45),
		spCOM46 = (1ul << (int) TCommPort.spCOM46),
		spCOM47 = (1ul << (int) TCommPort.spCOM47),
		spCOM48 = (1ul << (int) TCommPort.spCOM48),
		spCOM49 = (1ul << (int) TCommPort.spCOM49),
		/// <summary>
		/// spCOM50 is bit 50, which is why the set needs ulong; an ordinal above 63 would not fit.
		/// </summary>
		spCOM50 = (1ul << (int) TCommPort.spCOM50),
	}
	/// <summary>
	/// Carries the sending component and a single port.
	/// </summary>
	public delegate void TConnectEvent (object Sender, TCommPort Port);
	/// <summary>
	/// The ordinal plus five gives the bit count a DCB ByteSize holds: dw8Bits is 3, giving 8.
	/// </summary>
	public enum TDataWidth: byte {
		dw5Bits = 0,
		dw6Bits = 1,
		dw7Bits = 2,
		dw8Bits = 3,
	}
	public enum THwFlowControl: byte {
		hfNONE = 0,
		hfRTS = 1,
		hfRTSCTS = 2,
	}
	/// <summary>
	/// Ordinals 0 to 3 index the bits of TLineStatusSet; lsCD is the carrier-detect line that
	/// MS_RLSD_ON reports.
	/// </summary>
	public enum TLineStatus: byte {
		lsCTS = 0,
		lsDSR = 1,
		lsRING = 2,
		lsCD = 3,
	}
	/// <summary>
	/// Receives the whole set at once, so a handler tests each line with AND.
	/// </summary>
	public delegate void TLineStatusEvent (object Sender, TLineStatusSet LineStatus);
	[Borland.Delphi.TSetElementType (typeof (TLineStatus))]
	[System.Serializable ()]
	[System.FlagsAttribute ()]
	public enum TLineStatusSet: byte {
		/// <summary>
		/// lsCD at 0x08 is the highest bit, leaving the upper four bits of the byte clear in every
		/// valid set.
		/// </summary>
		lsCTS = (1 << (int) TLineStatus.lsCTS),
		lsDSR = (1 << (int) TLineStatus.lsDSR),
		lsRING = (1 << (int) TLineStatus.lsRING),
		lsCD = (1 << (int) TLineStatus.lsCD),
	}
	/// <summary>
	/// The ordinals coincide with the Win32 parity codes NOPARITY 0 through SPACEPARITY 4, so a
	/// value can go into the DCB Parity field as a byte.
	/// </summary>
	public enum TParityBits: byte {
		pbNone = 0,
		pbOdd = 1,
		pbEven = 2,
		pbMark = 3,
		pbSpace = 4,
	}
	/// <summary>
	/// Passes the data as a string rather than a byte array.
	/// </summary>
	public delegate void TSendReceiveEvent (object Sender, string Buffer);
	/// <summary>
	/// The ordinals match the Win32 stop-bit codes ONESTOPBIT 0, ONE5STOPBITS 1 and TWOSTOPBITS 2,
	/// so sb1_5Bits is stored as 1, not 1.5.
	/// </summary>
	public enum TStopBits: byte {
		sb1Bit = 0,
		sb1_5Bits = 1,
		sb2Bits = 2,
	}
	/// <summary>
	/// XON/XOFF flow control in the DCB is carried by the dcb_OutX and dcb_InX bits.
	/// </summary>
	public enum TSwFlowControl: byte {
		sfNONE = 0,
		sfXONXOFF = 1,
	}
}
