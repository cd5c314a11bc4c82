using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;



using ELROTIA.Interfaces;

namespace Oblevex
{
	/// <summary>
	/// Event listener class to process events from the c library corenumeric
	/// </summary>
	internal class StatusMessageListener
	{
		[DllImport("corenumeric", EntryPoint="init_callback")] 
		public static extern void init_callback(System.IntPtr memory, CallBackMethodDelegate del);

		public struct MessageInfo 
		{
			public float fProgress;		//progress between 1-100 or -1 to show a user warning
			public System.IntPtr  szText;	// Error message, ANSI, null terminated
		}

		private ELROTIA.Interfaces.IApplication app;

		public StatusMessageListener(ELROTIA.Interfaces.IApplication app)
		{
			this.app = app;
		}

		public delegate void CallBackMethodDelegate(MessageInfo data);

		//Deligate for callbacks
		private CallBackMethodDelegate cb;

		private void OnCallback(MessageInfo data)
		{
			lock (this) 
			{
				string msg = Marshal.PtrToStringAnsi(data.szText);

				// Zero shows text only, -1 adds a warning, other negatives are ignored.
				if(data.fProgress > 0){
					app.SetStatusProgress(data.fProgress);
					app.SetStatusBarText(msg, 0);
				}
				else if(data.fProgress == -1)
					app.AddWarning(msg);
				else if(data.fProgress == 0)
					app.SetStatusBarText(msg, 0);
			}
		}

		private System.IntPtr allocPtr;
		public void Start()
		{
			// The field keeps the delegate reachable; a delegate created inline would be collected
			// while the library still calls it.
			cb = new CallBackMethodDelegate(OnCallback);

			// Pads to 255 spaces so the buffer holds 255 ANSI chars plus a null terminator, 256
			// bytes.
			String s = String.Format("{0,255}"," ");
			allocPtr = Marshal.StringToCoTaskMemAnsi(s);

			init_callback(allocPtr, cb);
		}
		public void Stop()
		{
			// Frees the buffer handed to the library; Start must have run first, and the library
			// must not write to it afterwards.
			Marshal.FreeCoTaskMem(allocPtr);
		}
	}
}
