/*
 * Event-graph node whose parameter sockets mirror the parameter lists of a ParametrizedEvent from
 * the owning GenomeGraph. InputParams and OutputParams hold those sockets in the same order as the
 * event's parameters. UpdateSockets rebuilds InputSockets and OutputSockets from them through the
 * virtual Add hooks. Load finds the event by the saved event_id and then matches or creates one
 * socket per parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using BelraLor.Graph;
using Genome.DataModel.Events;

namespace Genome.DataModel.EventGraph.Nodes.Events
{
    public abstract class ParametrizedEventNode : EventNode
    {
        protected const string EventIdTag = "event_id";
        public List<InputSocket> InputParams { get; set; } = new List<InputSocket>();
        public List<OutputSocket> OutputParams { get; set; } = new List<OutputSocket>();
        public ParametrizedEvent EventValue { get; set; }

        protected ParametrizedEventNode()
        {
        }

        protected ParametrizedEventNode(ParametrizedEventNode node)
            : base(node)
        {
            EventValue = node.EventValue;
            foreach (var iparam in node.InputParams)
            {
                // Each parameter socket is cloned through its own copy constructor, so every
                // socket type used here needs a constructor taking an instance of itself.
                InputParams.Add((InputSocket)Activator.CreateInstance(iparam.GetType(), iparam));
            }

            foreach (var oparam in node.OutputParams)
            {
                OutputParams.Add((OutputSocket)Activator.CreateInstance(oparam.GetType(), oparam));
            }
            UpdateSockets();
            AssignOwnerToSockets();
        }

        public override void Clear()
        {
            base.Clear();
            InputParams.Clear();
            OutputParams.Clear();
        }

        public override XElement Save()
        {
            var node = base.Save();

            // EventValue must be set before saving; Load looks the event up by this Id.
            node.Add(new XAttribute(EventIdTag, EventValue.Id));

            return node;
        }

        private void LoadSockets<T>(List<ParametrizedEvent.Param> eventParams, List<T> sockets, List<T> paramCont)
            where T : Socket
        {
            for (int i = 0; i < eventParams.Count; i++)
            {
                var param = eventParams[i];
                T socket = default(T);

                // param.Type must name a type that Type.GetType can resolve and that has a
                // constructor taking the role string.
                Type type = Type.GetType(param.Type);

                foreach (var s in sockets)
                {
                    // A loaded socket is reused only if both its role and its exact runtime type
                    // match.
                    if (param.Role == s.FullRole && s.GetType() == type)
                    {
                        socket = s;
                        break;
                    }
                }

                if (socket == null)
                {
                    socket = (T)Activator.CreateInstance(type, param.Role);
                    socket.Id = Guid.NewGuid();
                    socket.Owner = this;
                    sockets.Add(socket);
                }

                // Appending in parameter order keeps paramCont[i] paired with eventParams[i]. For
                // example, take parameters "speed" (FloatInputSocket) and "loop"
                // (BooleanInputSocket), with only "speed" saved. The saved "speed" socket is
                // reused, a new "loop" socket is created, and the result is [speed, loop].
                paramCont.Add(socket);
            }
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            var id = Guid.Parse(item.Attribute(EventIdTag).Value);
            // The node's Owner must be a GenomeGraph for this cast.
            var ev = ((GenomeGraph)Owner)
                .AnimationBlueprint
                .Events
                .Events
                .OfType<ParametrizedEvent>()
                .FirstOrDefault(e => e.Id == id);

            // If no event has this id, EventValue keeps its value from before Load, and the
            // parameters are matched against that event.
            if (ev != null)
            {
                EventValue = ev;
            }


            if (EventValue != null)
            {
                LoadSockets(EventValue.InputParams, InputSockets, InputParams);
                LoadSockets(EventValue.OutputParams, OutputSockets, OutputParams);
            }

            return this;
        }

        private string GetParamSocketName<T>(Socket s, List<T> sockets, List<ParametrizedEvent.Param> eventParams)
            where T : Socket
        {
            for (int i = 0; i < sockets.Count; i++)
            {
                if (sockets[i].Equals(s))
                {
                    // Relies on sockets and eventParams sharing the order that LoadSockets builds.
                    return eventParams[i].Name;
                }
            }

            return null;
        }

        public override string GetSocketName(Socket s)
        {
            // Input parameters are searched first. A socket in neither parameter list falls back
            // to the base name.
            string res = GetParamSocketName(s, InputParams, EventValue.InputParams);

            if (res == null)
            {
                res = GetParamSocketName(s, OutputParams, EventValue.OutputParams);
            }

            if (res != null)
            {
                return res;
            }

            return base.GetSocketName(s);
        }

        protected virtual void AddInputSockets()
        {
            InputSockets.AddRange(InputParams);
        }

        protected virtual void AddOutputSockets()
        {
            // ExecOutput comes from the base node and, when present, stays ahead of the output
            // parameters.
            if (ExecOutput != null)
                OutputSockets.Add(ExecOutput);
            OutputSockets.AddRange(OutputParams);
        }

        public void UpdateSockets()
        {
            InputSockets.Clear();
            AddInputSockets();
            OutputSockets.Clear();
            AddOutputSockets();
        }
    }
}
