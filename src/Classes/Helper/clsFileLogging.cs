using System;
using System.Globalization;
using System.IO;
using PWApp;

namespace QuaneVel.Classes.Helper
{
    /// <summary>
    /// The /PROT file log: every entry of the core's log is appended to the file as one line
    /// "time text", written through at once, until the object is disposed.
    /// </summary>
    public class clsFileLogging : IDisposable
    {
        private readonly clsLog m_Log;
        private readonly object m_LockObject = new object();
        private StreamWriter m_Writer;

        public clsFileLogging(clsLog log, string filename)
        {
            m_Writer = new StreamWriter(filename, true) { AutoFlush = true };
            m_Log = log;
            m_Log.LogEvent += Log_LogEvent;
        }

        public void Dispose()
        {
            m_Log.LogEvent -= Log_LogEvent;
            lock (m_LockObject)
            {
                if (m_Writer != null)
                {
                    m_Writer.Dispose();
                    m_Writer = null;
                }
            }
        }

        /// <summary>
        /// The core logs from any thread, so the writes are serialised.
        /// </summary>
        private void Log_LogEvent(object sender, clsLogEventArgs e)
        {
            lock (m_LockObject)
            {
                if (m_Writer != null)
                {
                    m_Writer.WriteLine(e.Time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + e.Text);
                }
            }
        }
    }
}
