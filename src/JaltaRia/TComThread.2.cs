using System;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.Classes;
#pragma warning disable CS1587
#pragma warning disable 626
#pragma warning disable 109
#pragma warning disable 162
#pragma warning disable 219

namespace JaltaRia
{
public partial class TComThread : Borland.Vcl.Classes.TThread
{
	protected internal void DoExecuteReceive()
	{
		if (Owner.FOnReceive != null)
			Owner.FOnReceive(Owner, Owner.FReadBuffer);
	}
	
	protected internal void DoExecuteLineStatus()
	{
		if (Owner.FOnLineStatusChange != null)
			Owner.FOnLineStatusChange(Owner, Owner.FLineStatus);
	}
	
	protected internal void DoExecuteConnect()
	{
		if (Owner.FOnConnect != null && Owner.ConnectedTo != TCommPort.spNone)
			Owner.FOnConnect(Owner, Owner.ConnectedTo);
	}
	
	protected internal void DoExecuteDisconnect()
	{
		if (Owner.FOnDisconnect != null && Owner.ConnectedTo != TCommPort.spNone)
			Owner.FOnDisconnect(Owner, Owner.ConnectedTo);
	}
	
	protected internal override void Execute()
	{
		TLineStatusSet LineStatus;

        uint BytesRead;
        uint dwErrors;
        Borland.Vcl.Windows._COMSTAT ComStat = new Borland.Vcl.Windows._COMSTAT();
        ComStat.__Initialize__();

        byte[] InBuffer = null;

        // Polling loop: line status first, then pending input, then a pause of FDelay
        // milliseconds; it ends once the thread is terminated or the handle is zeroed.
        while (!Terminated && ComDevice != 0)
        {
            try
            {
                // Failures while reading line status are swallowed so one bad poll does not end
                // the worker.
                LineStatus = Owner.GetLineStatus(ComDevice);
                if (Owner.FLineStatus != LineStatus)
                {
                    Owner.FLineStatus = LineStatus;
                    if (Owner.FNeedSynchronization)
                        Synchronize(DoExecuteLineStatus);
                    else
                        DoExecuteLineStatus();
                }
            }
            catch (Exception)
            {
            }

            if (!Terminated && ComDevice != 0)
            {
                try
                {
                    // ClearCommError fills ComStat, whose cbInQue gives the number of bytes
                    // waiting in the driver's input queue.
                    Borland.Vcl.Windows.Unit.ClearCommError((int)ComDevice, out dwErrors, out ComStat);

                    BytesRead = ComStat.cbInQue;

                    if (!Terminated && ComDevice != 0 && BytesRead > 0)
                    {
                        Owner.FIsReceiving = true;
                        // One extra byte is allocated beyond the queued count; the buffer is
                        // trimmed to the bytes actually read before it is handed on.
                        Array.Resize(ref InBuffer, (int)BytesRead + 1);

                        Borland.Vcl.Windows.Unit.ReadFile((int)ComDevice, InBuffer, BytesRead, out uint Dummy, IntPtr.Zero);
                        if (Dummy > 0)
                        {
                            // Tell the main thread we have something to read
                            Array.Resize(ref InBuffer, (int)Dummy);
                            // The owner gets its own copy, so the next loop pass resizing InBuffer
                            // cannot alter data a handler is still using.
                            Owner.FReadBuffer = (byte[])InBuffer.Clone();
                            if (Owner.FNeedSynchronization)
                                Synchronize(DoExecuteReceive);
                            else
                                DoExecuteReceive();
                        }
                        Owner.FIsReceiving = false;
                    }
                }
                catch (Exception)
                {
                    // Resets the flag so the owner does not keep seeing a receive in progress
                    // after a failed read.
                    Owner.FIsReceiving = false;
                }
            }

            if (!Terminated && ComDevice != 0)
                Borland.Vcl.Windows.Unit.Sleep(Owner.FDelay);
        }
	}
	
	public TComThread(TJaltaRia AOwner) : base(false)
	{
		// Called when the thread is created
		Owner = AOwner;
		// Cleared first so a failed open never reports a port as connected.
		Owner.ConnectedTo = TCommPort.spNone;
		FreeOnTerminate = true;
		Priority = Owner.FPriority;

		// Create the serial port for communication
		try
		{
			ComDevice = (uint)Borland.Vcl.Windows.Unit.CreateFile(("\\\\.\\" + Owner.FPort), 0xC0000000, 0, IntPtr.Zero, 3, 0, 0);
		}
		catch (Exception)
		{
			Owner.Close();
			return;
		}
		if (ComDevice == 0)
			Owner.Close();
		else
		{
			// Set up the communication parameters
			try
			{
				Owner.SetDCBState(ComDevice);
				Owner.SetTimeOuts(ComDevice);
				Owner.SetBuffers(ComDevice);
			}
			catch (Exception)
			{
				Owner.Close();
				return;
			}
			// Tell the owner we are connected
			Owner.ConnectedTo = Owner.StringToCommPort(Owner.FPort);
			if (Owner.FNeedSynchronization)
				Synchronize(DoExecuteConnect);
			else
				DoExecuteConnect();
		}
	}
	
	public uint GetPortHandle()
	{
		return ComDevice;
	}
	
	public override void Destroy()
	{
		if (!Disposed_)
		{
			// Tell the owner we are disconnected
			if (Owner.FNeedSynchronization)
				Synchronize(DoExecuteDisconnect);
			else
				DoExecuteDisconnect();

			// Clear the input & output buffers and discard unsent characters
			try
			{
				Borland.Vcl.Windows.Unit.PurgeComm((int)ComDevice, 0x0F);
			}
			catch (Exception)
			{
			}
			// This closes the com port
			try
			{
				if (ComDevice != 0)
				{
					Borland.Vcl.Windows.Unit.CloseHandle((int)ComDevice);
					// Zeroing the handle makes the worker loop stop on its next check.
					ComDevice = 0;
				}
			}
			catch (Exception)
			{
			}
			Owner.ConnectedTo = TCommPort.spNone;
			base.Destroy();
			Disposed_ = true;
		}
	}
}
}
