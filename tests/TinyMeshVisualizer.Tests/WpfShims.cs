// WPF-free shims of the window, the message box and the two GraphX controls TinyMeshVisualizer's view model
// touches, so that it compiles and runs under Mono. They draw and show nothing.
namespace System.Windows
{
    public enum MessageBoxButton { OK }
    public enum MessageBoxImage { Information, Warning }

    public static class MessageBox
    {
        public static void Show(string text, string caption, MessageBoxButton button, MessageBoxImage image) { }
    }
}

namespace GraphX
{
    using GraphX.Logic;
    using QuikGraph;

    public class GraphArea<TVertex, TEdge, TGraph>
        where TVertex : VertexBase
        where TEdge : EdgeBase<TVertex>
        where TGraph : class, IBidirectionalGraph<TVertex, TEdge>
    {
        public GXLogicCore<TVertex, TEdge, TGraph> LogicCore { get; set; }

        public void GenerateGraph(bool generateAllEdges = true, bool useAnimation = false, bool positionNodes = true) { }

        public void ShowAllEdgesLabels(bool isEnabled = true) { }
    }
}

namespace GraphX.Controls
{
    public class ZoomControl
    {
        public void ZoomToFill() { }
    }
}

namespace TinyMeshVisualizer
{
    using TinyMeshVisualizer.Graph_Classes;

    public class MainWindow
    {
        private readonly TinyMeshGraphArea gxGraphArea = new TinyMeshGraphArea();
        private readonly GraphX.Controls.ZoomControl gxZoomControl = new GraphX.Controls.ZoomControl();

        public TinyMeshGraphArea getGraphArea() { return gxGraphArea; }

        public GraphX.Controls.ZoomControl getZoomControl() { return gxZoomControl; }
    }
}
