// Shim for the outside library QuickGraph (not served by NuGet): the graph type TinyMeshVisualizer uses, handed on
// to QuikGraph's BidirectionalGraph (same members: AddVertex, AddEdge, TryGetEdge, Clear).
namespace QuickGraph
{
    public class BidirectionalGraph<TVertex, TEdge> : QuikGraph.BidirectionalGraph<TVertex, TEdge>
        where TEdge : QuikGraph.IEdge<TVertex>
    {
    }
}
