using System;
using System.Diagnostics;
using Talrilia.CALLAREL_GeneralSupport;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Win32
{
    /// <summary>
    /// Unsafe Win32 API references and functions
    /// </summary>
    public class Win32
    {
        // Functions
        #region Wrapper functions

        /// <summary>
        /// Sends a windows message to the specified process' main window handle
        /// </summary>
        /// <param name="processName">Name of the process to send the message to</param>
        /// <param name="nMsg">Windows message constant</param>
        /// <param name="wParam">wParam message argument</param>
        /// <param name="lParam">lParam message argument</param>
        public static void SendMessage(string processName, uint nMsg, uint wParam, uint lParam)
        {
            // Validate
            if (string.IsNullOrEmpty(processName))
                throw new SolnovanInvalidParameterException("processName", processName, Environment.StackTrace);

            // Create a list of processes
            Process[] processList = Process.GetProcessesByName(processName);
            // An empty match is treated as an error instead of a no-op.
            if (processList.Length == 0)
                throw new SolnovanException("No processes found with specified name", processName, Environment.StackTrace);

            // Loop through all the processes and send the message
            foreach (Process process in processList)
            {
                // A process with no main window gives a zero handle, and the message is still
                // sent. The uint arguments are widened into IntPtr.
                try { Win32Support.SendMessage(process.MainWindowHandle, nMsg, new IntPtr(wParam), new IntPtr(lParam)); }
                catch (Exception e)
                {
                    // The first failing process stops the loop, so processes after it get no
                    // message.
                    throw new SolnovanException("Error sending message to process main window handle", process.Id, e);
                }
            }
        }

        #endregion   // Wrapper functions
    }
}
