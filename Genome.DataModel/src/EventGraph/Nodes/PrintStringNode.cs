/*
 * Defines a node with a string to print, a flag for printing to a log, a duration, and a
 * variable-length list of string parameter sockets. The fixed sockets are created in the
 * constructors and re-bound in Load by role. Parameter sockets share a role prefix followed by an
 * index, which lets Load collect them by prefix. Params is kept apart from InputSockets, so code
 * that changes Params must call UpdateInputSockets to rebuild the input list in its fixed order.
 */
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("Print String")]
    [Category("Miscellaneous")]
    public sealed class PrintStringNode : ExecNode
    {
        #region Const fields 

        public const string StringTag = nameof(PrintStringNode) + "StringToPrintSocket";
        public const string PrintToLogTag = nameof(PrintStringNode) + "PrintToLogSocket";
        public const string DurationTag = nameof(PrintStringNode) + "DurationSocket";
        /// <summary>
        /// The trailing space separates prefix from index, giving roles such as
        /// "PrintStringNodeParamSocket 0"; description lookups split on that space.
        /// </summary>
        public const string PrintParameterTag = nameof(PrintStringNode) + "ParamSocket ";

        public const string StringToPrintDefaultName = "In String";
        public const string PrintToLogDefaultName = "Print to Log";
        public const string DurationDefaultName = "Duration";
        public const string PrintParametersDefaultName = "Parameter ";

        /// <summary>
        /// At zero, a new node starts with no parameter sockets, and the constructor loop adds
        /// none.
        /// </summary>
        public const int MinimalParameterSocketNumber = 0;

        #endregion

        #region Node sockets

        public StringInputSocket StringToPrint { get; private set; }
        
        public BooleanInputSocket PrintToLog { get; private set; }
        
        public FloatInputSocket Duration { get; private set; }
        
        /// <summary>
        /// Its contents reach InputSockets only through the copy constructor, Load or
        /// UpdateInputSockets.
        /// </summary>
        public List<StringInputSocket> Params { get; set; } = new List<StringInputSocket>();

        #endregion

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.PrintStringNodeDescription; }
        }

        public PrintStringNode()
            : base()
        {
            StringToPrint = new StringInputSocket(StringTag) { Id = Guid.NewGuid() };
            InputSockets.Add(StringToPrint);
			
            PrintToLog = new BooleanInputSocket(PrintToLogTag) { Id = Guid.NewGuid() };
            InputSockets.Add(PrintToLog);
			
            Duration = new FloatInputSocket(DurationTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Duration);

            // Sockets made here go into Params only, not into InputSockets.
            for (int i = 0; i < MinimalParameterSocketNumber; i++)
            {
                Params.Add(new StringInputSocket(PrintParameterTag + i) { Id = Guid.NewGuid(), DefaultValue = "" });
            }
			
            AssignOwnerToSockets();
        }

        public PrintStringNode(PrintStringNode printStringNode)
            : base(printStringNode)
        {
            StringToPrint = new StringInputSocket(printStringNode.StringToPrint);
            InputSockets.Add(StringToPrint);
			
            PrintToLog = new BooleanInputSocket(printStringNode.PrintToLog);
            InputSockets.Add(PrintToLog);
			
            Duration = new FloatInputSocket(printStringNode.Duration);
            InputSockets.Add(Duration);
			
            // Each parameter is copied in order and then appended after Duration, the same order
            // UpdateInputSockets uses.
            printStringNode.Params.ForEach(printParam =>
            {
                Params.Add(new StringInputSocket(printParam));
            });
			
            InputSockets.AddRange(Params);
			
            AssignOwnerToSockets();
        }

        /// <see cref="GraphItem.Clone"/>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new PrintStringNode(this);
        }

        /// <see cref="GraphItem.Clear"/>
        public override void Clear()
        {
            base.Clear();
			
            StringToPrint = null;
            PrintToLog = null;
            Duration = null;
            Params.Clear();
        }

        /// <see cref="GraphItem.Load"/>
        public override BelraLor.Graph.GraphItem Load(System.Xml.Linq.XElement item)
        {
            base.Load(item);
			
            // A stored node may hold this socket as a FormatStringInputSocket. It is replaced by a
            // plain StringInputSocket that keeps its Id, default value and owner, at the same
            // index, so list order is preserved.
            var stringSocket = InputSockets.First(s => s.FullRole == StringTag);
            StringToPrint = stringSocket as FormatStringInputSocket;
            if (StringToPrint != null)
            {
                var tmp = stringSocket as FormatStringInputSocket;
                StringToPrint = new StringInputSocket(StringTag)
                {
                    Id = tmp?.Id ?? Guid.NewGuid(),
                    DefaultValue = tmp?.DefaultValue ?? "",
                    Owner = tmp?.Owner,
                };
                var index = InputSockets.IndexOf(tmp);
                InputSockets[index] = StringToPrint;
            }
            else
            {
                // Otherwise the socket is used as is; the as cast leaves the property null if it
                // is neither type.
                StringToPrint = stringSocket as StringInputSocket;
            }

            PrintToLog = (BooleanInputSocket)InputSockets.First(s => s.FullRole == PrintToLogTag);
            Duration = (FloatInputSocket)InputSockets.First(s => s.FullRole == DurationTag);
            // Parameters are appended in their InputSockets order, so their positions in Params,
            // and hence their displayed names, follow the stored order.
            Params.AddRange(
                InputSockets.Where(s => s.FullRole.StartsWith(PrintParameterTag))
                    .Select(s => (StringInputSocket)s));

            return this;
        }

        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            if (s.Equals(StringToPrint))
            {
                return StringToPrintDefaultName;
            }
            if (s.Equals(PrintToLog))
            {
                return PrintToLogDefaultName;
            }
            if(s.Equals(Duration))
            {
                return DurationDefaultName;
            }
            // Names come from list position, not from the index in the role: the third entry of
            // Params is named "Parameter 2" whatever its role says.
            for (int index = 0; index < Params.Count; index++)
            {
                if (s.Equals(Params[index]))
                {
                    return PrintParametersDefaultName + index;
                }
            }
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(BelraLor.Graph.Socket s)
        {
            // Parameter sockets are not handled here; they fall through to ExecNode, which
            // describes the exec sockets and passes others on to Node.
            if (s.Equals(StringToPrint) || s.Equals(PrintToLog) || s.Equals(Duration))
            {
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }

        public void UpdateInputSockets()
        {
            // Clearing first and re-adding in a fixed order drops any input socket that is not
            // held in these properties or in Params.
            InputSockets.Clear();
            InputSockets.Add(ExecInput);
            InputSockets.Add(StringToPrint);
            InputSockets.Add(PrintToLog);
            InputSockets.Add(Duration);
            InputSockets.AddRange(Params);
        }
    }
}
