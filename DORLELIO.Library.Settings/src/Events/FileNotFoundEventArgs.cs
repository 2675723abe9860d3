using System;


namespace DORLELIO.Library.Settings.Events
{
    public class FileNotFoundEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, stored unchecked; null passes through to handlers.
        /// </summary>
        public string File { get; private set; }
        public FileNotFoundEventArgs(string file)
        {
            File = file;
        }
    }
}
