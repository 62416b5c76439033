// Stand-in for the command layer of P4API.NET (Perforce.P4): a server connection that runs
// p4 commands with tagged output, and the result, error and info types the callers read. The
// commands run on the local depot folder of Depot.cs.
using System;
using System.Collections.Generic;

namespace Perforce.P4
{
    public enum ErrorSeverity
    {
        E_EMPTY = 0,
        E_INFO = 1,
        E_WARN = 2,
        E_FAILED = 3,
        E_FATAL = 4
    }

    public class P4Exception : Exception
    {
        public P4Exception(ErrorSeverity severity, string message) : base(message)
        {
            ErrorLevel = severity;
        }

        public ErrorSeverity ErrorLevel { get; private set; }
    }

    public class TaggedObject : Dictionary<string, string>
    {
    }

    public class TaggedObjectList : List<TaggedObject>
    {
    }

    public class P4ClientError
    {
        public P4ClientError(ErrorSeverity severity, int code, string message)
        {
            SeverityLevel = severity;
            ErrorCode = code;
            ErrorMessage = message;
        }

        public ErrorSeverity SeverityLevel { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }

        public override string ToString()
        {
            return ErrorMessage;
        }
    }

    public class P4ClientErrorList : List<P4ClientError>
    {
    }

    public class InfoLine
    {
        public InfoLine(string info)
        {
            Info = info;
        }

        public string Info { get; private set; }
    }

    public class InfoList : List<InfoLine>
    {
    }

    public class P4CommandResult
    {
        internal P4CommandResult(DepotResult result)
        {
            Success = !result.Failed;
            TaggedOutput = result.Records.Count > 0 ? result.Records : null;
            ErrorList = result.Errors.Count > 0 ? result.Errors : null;
            // InfoOutput is always empty in this stub, because results arrive only as tagged
            // records. P4API.NET fills it with the info messages the server sends.
            InfoOutput = new InfoList();
        }

        public bool Success { get; private set; }
        public TaggedObjectList TaggedOutput { get; private set; }
        public P4ClientErrorList ErrorList { get; private set; }
        public InfoList InfoOutput { get; private set; }
    }

    /// <summary>
    /// A session with the depot for one user and workspace.
    /// </summary>
    public class P4Server : IDisposable
    {
        public P4Server(string server, string user, string pass, string ws_client)
        {
            Port = server;
            User = user;
            Password = pass;
            Client = ws_client;
            Reconnect();
        }

        public string Port { get; private set; }
        public string User { get; private set; }
        public string Password { get; private set; }
        public string Client { get; private set; }
        public TimeSpan RunCmdTimout { get; set; }
        internal bool Connected { get; private set; }

        public bool Reconnect()
        {
            Depot.Connect(Port, User, Client);
            Connected = true;
            return true;
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }

    public class P4Command
    {
        readonly P4Server m_Server;
        readonly string[] m_Args;

        public P4Command(P4Server server, string cmd, bool tagged, params string[] args)
        {
            m_Server = server;
            Cmd = cmd;
            Tagged = tagged;
            m_Args = args ?? new string[0];
        }

        public string Cmd { get; private set; }
        public bool Tagged { get; private set; }

        public P4CommandResult Run()
        {
            if (!m_Server.Connected)
                throw new P4Exception(ErrorSeverity.E_FATAL, "Not connected to the server.");
            // Tagged is ignored, and the stub always returns tagged records. In P4API.NET, the
            // output of an untagged command comes back as info lines instead.
            return new P4CommandResult(Depot.Run(m_Server.Port, m_Server.User, m_Server.Client, Cmd, m_Args, null));
        }
    }
}
