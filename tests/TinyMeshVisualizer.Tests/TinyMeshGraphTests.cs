using TinyMeshVisualizer.Graph_Classes;
using Xunit;

namespace TinyMeshVisualizer.Tests
{
    /// <summary>
    /// The graph classes the Refresh and Ping loops fill, and their labels.
    /// </summary>
    public class TinyMeshGraphTests
    {
        [Fact]
        public void VertexLabel_ShowsNameAndAddress_OrTheAddressAlone()
        {
            Assert.Equal("090.01.0001\n(65537)", new TinyMeshDeviceVertex(65537, "090.01.0001").ToString());
            Assert.Equal("131095", new TinyMeshDeviceVertex(131095, "").ToString());
        }

        [Fact]
        public void EdgeLabel_ShowsTheLinkRssi()
        {
            var edge = new TinyMeshLinkEdge(new TinyMeshDeviceVertex(1), new TinyMeshDeviceVertex(2), -71f);

            edge.RSSI = -64f;

            Assert.Equal("-64 dBm", edge.EdgeLabelText);
        }

        [Fact]
        public void Graph_FindsAnEdgeOnlyInItsOwnDirection_AndClearEmptiesIt()
        {
            var graph = new TinyMeshGraph();
            TinyMeshDeviceVertex device = new TinyMeshDeviceVertex(65537), gateway = new TinyMeshDeviceVertex(1);
            graph.AddVertex(device);
            graph.AddVertex(gateway);
            var link = new TinyMeshLinkEdge(device, gateway, -70f);
            graph.AddEdge(link);

            Assert.True(graph.TryGetEdge(device, gateway, out var found));
            Assert.Same(link, found);
            Assert.False(graph.TryGetEdge(gateway, device, out _));

            graph.Clear();

            Assert.Equal(0, graph.VertexCount);
            Assert.Equal(0, graph.EdgeCount);
        }
    }
}
