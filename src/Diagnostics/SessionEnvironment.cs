using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Talrilia.IxriTix.Diagnostics
{
	/// <summary>
	/// Class for maintaining session environment properties (thread info, fusion logs, etc)
	/// </summary>
	public class SessionEnvironment
	{
			/// <summary> application data property variable</summary>
		protected System.Reflection.Assembly _applicationAssembly;
		/// <summary> operating system data property variable</summary>
		protected OperatingSystem   _operatingSystemInfo;
		/// <summary> thread info data property variables</summary>
		protected System.Threading.Thread _threadInfo;
		/// <summary>
		/// Read Only Access to Application Data Property
		/// </summary>
		public System.Reflection.Assembly ApplicationAssembly
		{
			get { return _applicationAssembly; }
		}
		/// <summary>
		/// Read Only Access to Operating System Environment Property
		/// </summary>
		public OperatingSystem OperatingSystemInfo
		{
			get { return _operatingSystemInfo; }
		}
		/// <summary>
		/// Read Only Access to Thread Info Property
		/// </summary>
		public System.Threading.Thread ThreadInfo
		{
			get { return _threadInfo; }
		}
		/// <summary>
		/// Creates a screen capture rectanglular image of the current desktop 
		/// </summary> 
		/// <returns>image of the desktop</returns>
		public static Image CaptureDesktopImage()
		{
			// Takes the extent of all screens together: from the smallest left and top edges to the
			// largest right and bottom edges.
			int x = 0, y = 0, width=0, height=0;
			// get dimensions of window s
			foreach(Screen screen in Screen.AllScreens)
			{
				if(screen.Bounds.X<x) x=screen.Bounds.X;
				if(screen.Bounds.Y<y) y=screen.Bounds.Y;
				if(screen.Bounds.Right>width) width=screen.Bounds.Right;
				if(screen.Bounds.Bottom>height) height=screen.Bounds.Bottom;
			}
			width-=x; height-=y;

			// create screen capture
			int displayWidth = SystemInformation.VirtualScreen.Width;
			int displayHeight = SystemInformation.VirtualScreen.Height;
			Size maxWindowSize = new Size(displayWidth, displayHeight);
			Size sizeProportionate=new Size();
			float scaleFactor=1.0F;
			// The scale factor comes from width if it overflows, otherwise from height. A width of
			// 3840 on a virtual width of 1920 gives 2.0, halving both sides.
			if(width > displayWidth)
			{
				scaleFactor = (float)width / displayWidth;
			} 
			else if (height > displayHeight)
			{
				scaleFactor = (float)height / displayHeight;
			}
			sizeProportionate.Width = Convert.ToInt32(width / scaleFactor);
			sizeProportionate.Height = Convert.ToInt32(height / scaleFactor);

			// Represents any representative rectanglular area of the virtual screen that is available to all running applications	
			Rectangle virtualScreenBounds = SystemInformation.VirtualScreen;
			// The full virtual screen, including negative origins, is copied before resizing to
			// the proportionate size.
			Bitmap screenBits = new Bitmap( virtualScreenBounds.Width, virtualScreenBounds.Height);
			Graphics g = Graphics.FromImage(screenBits);
			g.CopyFromScreen(virtualScreenBounds.Location, Point.Empty, virtualScreenBounds.Size);
			// The result is a new bitmap, so the caller owns it and must dispose it.
			Bitmap desktopImage = new Bitmap(screenBits,sizeProportionate);
			g.Dispose();
			screenBits.Dispose();
			return desktopImage;
		}
		/// <summary>
		/// Updates all properties of Session Environment
		/// </summary>
		public void Update()
		{
			_applicationAssembly = GetIApplication();
			_operatingSystemInfo = Environment.OSVersion;
			_threadInfo = System.Threading.Thread.CurrentThread;
		}
		/// <summary>
		/// Gets the entry assembly to use in conjunction with error reporting 
		/// </summary>
		/// <returns>property assembly object</returns>
		public Assembly GetIApplication()
		{
			Assembly assembly = null;
			try
			{
				// Returns null when the entry assembly cannot be obtained, for example from
				// unmanaged hosts.
				assembly = Assembly.GetEntryAssembly();
			}
			catch 
			{
				assembly = null;
			}
			return assembly;
		}
	}
}
