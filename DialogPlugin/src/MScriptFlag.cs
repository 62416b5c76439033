/*
 * Holds descriptive data for a script flag (identifier, name, description, script text, file path
 * and mod) as independent string properties. Every field starts null, since the constructor
 * assigns nothing, and the setters accept any value without checks.
 */
using System;

namespace AlreRio
{
    public class MScriptFlag : IDisposable
    {
        string m_UUID;
        string m_Name;
        string m_Description;
        string m_Script;
        string m_FilePath;

        string m_Mod;

        public MScriptFlag()
        {
        }

        public string UUID
        {
            set { m_UUID = value; }
            get { return m_UUID; }
        }

        public string Name
        {
            set { m_Name = value; }
            get { return m_Name; }
        }

        public string Description
        {
            set { m_Description = value; }
            get { return m_Description; }
        }
        public string Script
        {
            set { m_Script = value; }
            get { return m_Script; }
        }

        public string FilePath
        {
            set { m_FilePath = value; }
            get { return m_FilePath; }
        }

        public string Mod
        {
            set { m_Mod = value; }
            get { return m_Mod; }
        }

        #region IDisposable Members

        protected virtual void Dispose(Boolean disposing)
        {
            // Neither branch frees anything, so after Dispose every property keeps its value and
            // can still be read or set.
            if (disposing)
            {
            }else
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
