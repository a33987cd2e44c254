// Stand-in for the GraphX renderer library (not served by NuGet): the graph data types and the logic core with the
// settings TinyMeshVisualizer makes. The layout work itself is handed on to GraphShape (KK layout, FSA overlap
// removal); edge routing is accepted and not done (edges are drawn straight), and the layout always runs synchronously.
using System.Collections.Generic;
using System.Linq;
using QuikGraph;
using GS = GraphShape;

namespace GraphX
{
    public enum LayoutAlgorithmTypeEnum { KK }
    public enum OverlapRemovalAlgorithmTypeEnum { FSA }
    public enum EdgeRoutingAlgorithmTypeEnum { PathFinder }

    public abstract class VertexBase
    {
        protected VertexBase()
        {
        }
    }

    public abstract class EdgeBase<TVertex> : IEdge<TVertex>
    {
        protected EdgeBase(TVertex source, TVertex target, double weight = 1)
        {
            Source = source;
            Target = target;
            Weight = weight;
        }

        public TVertex Source { get; }
        public TVertex Target { get; }
        public double Weight { get; set; }
    }
}

namespace GraphX.GraphSharp.Algorithms.Layout.Simple.FDP
{
    public class KKLayoutParameters : GS.Algorithms.Layout.KKLayoutParameters
    {
    }
}

namespace GraphX.GraphSharp.Algorithms.OverlapRemoval
{
    public class OverlapRemovalParameters : GS.Algorithms.OverlapRemoval.OverlapRemovalParameters
    {
    }
}

namespace GraphX.Logic
{
    public class AlgorithmFactory
    {
        public GS.Algorithms.Layout.ILayoutParameters CreateLayoutParameters(LayoutAlgorithmTypeEnum type)
        {
            return new GraphSharp.Algorithms.Layout.Simple.FDP.KKLayoutParameters();
        }

        public GS.Algorithms.OverlapRemoval.IOverlapRemovalParameters CreateOverlapRemovalParameters(OverlapRemovalAlgorithmTypeEnum type)
        {
            return new GraphSharp.Algorithms.OverlapRemoval.OverlapRemovalParameters();
        }
    }

    public class GXLogicCore<TVertex, TEdge, TGraph>
        where TVertex : VertexBase
        where TEdge : EdgeBase<TVertex>
        where TGraph : class, IBidirectionalGraph<TVertex, TEdge>
    {
        public TGraph Graph { get; set; }
        public AlgorithmFactory AlgorithmFactory { get; } = new AlgorithmFactory();
        public LayoutAlgorithmTypeEnum DefaultLayoutAlgorithm { get; set; }
        public GS.Algorithms.Layout.ILayoutParameters DefaultLayoutAlgorithmParams { get; set; }
        public OverlapRemovalAlgorithmTypeEnum DefaultOverlapRemovalAlgorithm { get; set; }
        public GS.Algorithms.OverlapRemoval.IOverlapRemovalParameters DefaultOverlapRemovalAlgorithmParams { get; set; }
        public EdgeRoutingAlgorithmTypeEnum DefaultEdgeRoutingAlgorithm { get; set; }
        public bool AsyncAlgorithmCompute { get; set; }

        /// <summary>
        /// Top-left corner of each vertex, given the size it is drawn with: KK layout, then FSA overlap removal,
        /// moved so that the drawing starts at (0,0).
        /// </summary>
        internal IDictionary<TVertex, GS.Point> ComputePositions(IDictionary<TVertex, GS.Size> sizes)
        {
            var rects = new Dictionary<TVertex, GS.Rect>();
            if (Graph.VertexCount == 0)
                return new Dictionary<TVertex, GS.Point>();

            var kk = new GS.Algorithms.Layout.KKLayoutAlgorithm<TVertex, TEdge, TGraph>(Graph,
                DefaultLayoutAlgorithmParams as GS.Algorithms.Layout.KKLayoutParameters ?? new GS.Algorithms.Layout.KKLayoutParameters());
            kk.Compute();
            foreach (var kv in kk.VerticesPositions)
            {
                var size = sizes[kv.Key];
                rects[kv.Key] = new GS.Rect(kv.Value.X - size.Width / 2, kv.Value.Y - size.Height / 2, size.Width, size.Height);
            }

            if (DefaultOverlapRemovalAlgorithmParams != null)
            {
                var fsa = new GS.Algorithms.OverlapRemoval.FSAAlgorithm<TVertex>(rects, DefaultOverlapRemovalAlgorithmParams);
                fsa.Compute();
                rects = new Dictionary<TVertex, GS.Rect>(fsa.Rectangles);
            }

            double left = rects.Values.Min(r => r.X), top = rects.Values.Min(r => r.Y);
            return rects.ToDictionary(kv => kv.Key, kv => new GS.Point(kv.Value.X - left, kv.Value.Y - top));
        }
    }
}
