/*
 * Holds one script error or warning as plain data: the message, the script file, two line numbers,
 * and flags marking the init, KB or exit section and whether it is only a warning. Every property
 * reads and writes its backing field with no checks. Dispose releases nothing of its own.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;

namespace StoryPlugin
{
    public class StoryError : IDisposable
    {
        /// <summary>
        /// Both line numbers start at 0 and are stored exactly as given, with no range check.
        /// </summary>
        private int _LineNumberInErrorFile = 0;
        private int _LineNumberInScriptSection = 0;
        private string _ScriptFile;
        private string _ErrorMessage;

        private bool _InInit = false;
        private bool _InKB = false;
        private bool _InExit = false;
        private bool _IsWarning = false;

        public StoryError()
        {

        }

        public int LineNumberInErrorFile
        {
            get { return _LineNumberInErrorFile; }
            set { _LineNumberInErrorFile = value; }
        }
        public int LineNumberInScriptSection
        {
            get { return _LineNumberInScriptSection; }
            set { _LineNumberInScriptSection = value; }
        }
        public string ScriptFile
        {
            get { return _ScriptFile; }
            set { _ScriptFile = value; }
        }
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }
        /// <summary>
        /// DefaultValue only informs designers and serializers; the false value actually comes from
        /// the field initializer.
        /// </summary>
        [System.ComponentModel.DefaultValue( false )]
        public bool InInit
        {
            get { return _InInit; }
            set { _InInit = value; }
        }
        [System.ComponentModel.DefaultValue( false )]
        public bool InKB
        {
            get { return _InKB; }
            set { _InKB = value; }
        }
        [System.ComponentModel.DefaultValue( false )]
        public bool InExit
        {
            get { return _InExit; }
            set { _InExit = value; }
        }
        [System.ComponentModel.DefaultValue( false )]
        public bool IsWarning
        {
            get { return _IsWarning; }
            set { _IsWarning = value; }
        }

        /// <summary>
        /// Derived classes can override this to release resources. Here it is empty, so disposing
        /// frees nothing.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
        }

        public void Dispose()
        {
            // Passing true marks an explicit Dispose call, as opposed to one from a finalizer.
            Dispose( true );
            // Take yourself off of the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize( this );
        }
    }
}
