/*
 * Builds a graph of two nodes joined by one link and checks the graph model's own save and load.
 * The checks cover a round trip through XML text across cultures, a load that replaces old
 * content, a clone with its own sockets and link ids, the rule for which sockets an input may
 * connect to, and the refusal of a wrong item type or a link to an unknown socket. The Test types
 * add only what the model requires: a name and flags for the graph, and one input and one output
 * socket per node.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BelraLor.Graph;
using Xunit;

namespace Editor.Tests
{
    // The smallest concrete graph, node and sockets: the graph model's own load and save do the work.
    public class TestGraph : Graph
    {
        public TestGraph() { }
        /// <summary>
        /// The copy constructor is private, so Clone is the way to copy, and the copy is again a
        /// TestGraph.
        /// </summary>
        private TestGraph(TestGraph other) : base(other) { }
        public override Graph Clone() { return new TestGraph(this); }
        public override void SetDefaultName() { Name = "Graph"; }
        public override bool CanBeRenamed { get { return true; } }
        public override bool IsReadOnly { get { return false; } }
    }

    public class TestInput : InputSocket
    {
        public TestInput(string role) : base(role) { }
        public TestInput(TestInput other) : base(other) { }
    }

    public class TestOutput : OutputSocket
    {
        public TestOutput(string role) : base(role) { }
        public TestOutput(TestOutput other) : base(other) { }
    }

    public class TestNode : GraphItem
    {
        public TestNode() { }
        /// <summary>
        /// Copies each socket through its copy constructor, then assigns this node as their owner
        /// so the new sockets do not point back at other; the casts hold for nodes made by Create,
        /// which adds only these socket types.
        /// </summary>
        private TestNode(TestNode other) : base(other)
        {
            InputSockets.AddRange(other.InputSockets.Select(s => new TestInput((TestInput)s)));
            OutputSockets.AddRange(other.OutputSockets.Select(s => new TestOutput((TestOutput)s)));
            AssignOwnerToSockets();
        }
        public static TestNode Create(Graph graph, string name, float x, float y)
        {
            var node = new TestNode { Name = name, X = x, Y = y, Width = 120.5f, Height = 40 };
            // Each socket gets a fresh Guid; the link test at the end shows that saved links find
            // their sockets by these ids.
            node.InputSockets.Add(new TestInput("TestNodeInSocket") { Id = Guid.NewGuid() });
            node.OutputSockets.Add(new TestOutput("TestNodeOutSocket") { Id = Guid.NewGuid() });
            node.AssignOwnerToSockets();
            // Setting Owner is the only step that joins the node to the graph, and the round trip
            // finds both nodes among the saved items.
            node.Owner = graph;
            return node;
        }
        public override GraphItem Clone() { return new TestNode(this); }
    }

    public class GraphSerializationTests
    {
        private static TestGraph BuildGraph(out TestNode first, out TestNode second)
        {
            var graph = new TestGraph();
            first = TestNode.Create(graph, "First", 10.25f, -3.5f);
            second = TestNode.Create(graph, "Second", 300, 200);
            // The link starts at first's output; setting End and adding it to the graph's
            // connection list completes it, and after loading, the input socket lists the same
            // link among its Connections.
            var link = first.OutputSockets[0].CreateConnection();
            link.End = second.InputSockets[0];
            graph.Connections.Connections.Add(link);
            return graph;
        }

        [Fact]
        public void SavedGraphLoadsBackWithItemsSocketsAndLinks()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // A culture with a decimal comma: positions must still be written and read invariantly.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                TestNode first, second;
                var graph = BuildGraph(out first, out second);
                // Through text, as a file would hold it, read back on a machine of another culture.
                var xml = XElement.Parse(graph.Save().ToString());
                // Under the invariant culture a position written as 10,25 would not read back as
                // 10.25, so the X check catches culture-dependent writing.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                var loaded = (TestGraph)new TestGraph().Load(xml);

                Assert.Equal(graph.Id, loaded.Id);
                Assert.Equal(2, loaded.Items.Count);
                var loadedFirst = loaded.Items.Single(i => i.Name == "First");
                var loadedSecond = loaded.Items.Single(i => i.Name == "Second");
                Assert.IsType<TestNode>(loadedFirst);
                Assert.Equal(first.Id, loadedFirst.Id);
                Assert.Equal(10.25f, loadedFirst.X);
                Assert.Equal(-3.5f, loadedFirst.Y);
                Assert.Equal(120.5f, loadedFirst.Width);
                // Assert.Same checks that owners are the loaded objects themselves, not equal
                // copies or the originals.
                Assert.Same(loaded, loadedFirst.Owner);
                Assert.Same(loadedFirst, loadedFirst.OutputSockets[0].Owner);
                Assert.Equal("TestNodeOutSocket", loadedFirst.OutputSockets[0].FullRole);

                var link = Assert.Single(loaded.Connections.Connections);
                Assert.IsType<Link>(link);
                Assert.Same(loadedFirst.OutputSockets[0], link.Begin);
                Assert.Same(loadedSecond.InputSockets[0], link.End);
                // The link is registered on both sides: the input socket's Connections holds the
                // same instance as the graph's connection list.
                Assert.Same(link, Assert.Single(loadedSecond.InputSockets[0].Connections));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LoadingReplacesTheGraphContent()
        {
            TestNode first, second;
            var graph = BuildGraph(out first, out second);
            var target = new TestGraph();
            TestNode.Create(target, "Stale", 0, 0);

            // Load replaces the content: the node that target owned before is gone, and only the
            // two saved nodes remain.
            target.Load(graph.Save());

            Assert.DoesNotContain(target.Items, i => i.Name == "Stale");
            Assert.Equal(2, target.Items.Count);
        }

        [Fact]
        public void ClonedGraphLinksItsOwnSockets()
        {
            TestNode first, second;
            var graph = BuildGraph(out first, out second);

            var clone = graph.Clone();

            var link = Assert.Single(clone.Connections.Connections);
            Assert.Same(clone, link.Graph);
            Assert.Contains(link.Begin.Owner, clone.Items);
            Assert.Contains(link.End.Owner, clone.Items);
            // The clone's link joins the clone's own sockets and carries a new id, so the two
            // graphs share no link or socket objects.
            Assert.NotSame(first.OutputSockets[0], link.Begin);
            Assert.NotEqual(graph.Connections.Connections[0].Id, link.Id);
        }

        [Fact]
        public void InputSocketTakesOneLinkFromAnOutputOfAnotherItem()
        {
            TestNode first, second;
            BuildGraph(out first, out second);
            // third joins the same graph through first's owner.
            var third = TestNode.Create(first.Owner, "Third", 0, 0);

            // Already linked from first.
            Assert.False(second.InputSockets[0].CanConnectTo(first.OutputSockets[0]));
            Assert.True(second.InputSockets[0].CanConnectTo(third.OutputSockets[0]));
            // Same item, or input to input.
            Assert.False(first.InputSockets[0].CanConnectTo(first.OutputSockets[0]));
            Assert.False(third.InputSockets[0].CanConnectTo(second.InputSockets[0]));
        }

        [Fact]
        public void ItemOfANonItemTypeIsRefused()
        {
            TestNode first, second;
            var xml = BuildGraph(out first, out second).Save();
            // Rewrites the first saved item's full type to TestGraph, which is a Graph and not a
            // GraphItem; Load must refuse it with InvalidDataException rather than build it.
            xml.Element(GraphItemContainer.Tag).Elements(GraphItem.Tag).First()
               .SetAttributeValue(GraphItem.FullTypeTag, typeof(TestGraph).AssemblyQualifiedName);

            Assert.Throws<InvalidDataException>(() => new TestGraph().Load(xml));
        }

        [Fact]
        public void LinkToAMissingSocketFailsToLoad()
        {
            TestNode first, second;
            var xml = BuildGraph(out first, out second).Save();
            // Points the only saved link's to_id at a Guid that no socket has, so resolving the
            // link during Load throws InvalidOperationException.
            xml.Element(ConnectionContainer.Tag).Element(Connection.Tag).SetAttributeValue("to_id", Guid.NewGuid().ToString());

            Assert.Throws<InvalidOperationException>(() => new TestGraph().Load(xml));
        }
    }
}
