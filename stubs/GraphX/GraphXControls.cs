// Stand-in for the GraphX renderer library (not served by NuGet): the WPF controls TinyMeshVisualizer uses.
// GraphArea draws each vertex as a box with its ToString() text and each edge as a straight arrow with a label
// (the edge's EdgeLabelText if it has one, else its ToString()); ZoomControl scales its content to fit.
// No animation, dragging, mouse zoom or edge routing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using QuikGraph;
using GraphX.Logic;
using GS = GraphShape;

namespace GraphX
{
    public class GraphArea<TVertex, TEdge, TGraph> : Canvas
        where TVertex : VertexBase
        where TEdge : EdgeBase<TVertex>
        where TGraph : class, IBidirectionalGraph<TVertex, TEdge>
    {
        private readonly Dictionary<TVertex, FrameworkElement> vertexControls = new Dictionary<TVertex, FrameworkElement>();
        private readonly List<UIElement> edgeLabels = new List<UIElement>();

        public GXLogicCore<TVertex, TEdge, TGraph> LogicCore { get; set; }

        /// <summary>
        /// Redraws the whole graph of the logic core; positionNodes runs the layout, else all vertices stay at (0,0).
        /// </summary>
        public void GenerateGraph(bool generateAllEdges = true, bool useAnimation = false, bool positionNodes = true)
        {
            Children.Clear();
            vertexControls.Clear();
            edgeLabels.Clear();

            var sizes = new Dictionary<TVertex, GS.Size>();
            foreach (var vertex in LogicCore.Graph.Vertices)
            {
                var control = new Border
                {
                    Background = Brushes.LightYellow,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(4),
                    Child = new TextBlock { Text = vertex.ToString(), TextAlignment = TextAlignment.Center }
                };
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                sizes[vertex] = new GS.Size(control.DesiredSize.Width, control.DesiredSize.Height);
                vertexControls[vertex] = control;
                Panel.SetZIndex(control, 1);
                Children.Add(control);
            }

            var positions = positionNodes ? LogicCore.ComputePositions(sizes) : new Dictionary<TVertex, GS.Point>();
            foreach (var kv in vertexControls)
            {
                positions.TryGetValue(kv.Key, out var position);
                SetLeft(kv.Value, position.X);
                SetTop(kv.Value, position.Y);
            }

            if (generateAllEdges)
            {
                foreach (var edge in LogicCore.Graph.Edges)
                    AddEdge(edge);
            }

            // WPF has not measured the area yet when ZoomToFill follows, so the area states its size itself.
            Width = Math.Max(1, vertexControls.Values.Select(c => GetLeft(c) + c.DesiredSize.Width).DefaultIfEmpty().Max());
            Height = Math.Max(1, vertexControls.Values.Select(c => GetTop(c) + c.DesiredSize.Height).DefaultIfEmpty().Max());
        }

        private void AddEdge(TEdge edge)
        {
            Point from = Center(edge.Source), to = Center(edge.Target);
            Vector direction = to - from;
            if (direction.Length < 1)
                return;
            direction.Normalize();
            // the arrow ends where the line enters the target's box
            var target = vertexControls[edge.Target].DesiredSize;
            double t = Math.Min(Math.Abs(direction.X) > 1e-9 ? target.Width / 2 / Math.Abs(direction.X) : double.MaxValue,
                                Math.Abs(direction.Y) > 1e-9 ? target.Height / 2 / Math.Abs(direction.Y) : double.MaxValue);
            Point tip = to - direction * t;
            Vector normal = new Vector(-direction.Y, direction.X);

            Children.Add(new Line { X1 = from.X, Y1 = from.Y, X2 = tip.X, Y2 = tip.Y, Stroke = Brushes.Gray, StrokeThickness = 1.5 });
            Children.Add(new Polygon
            {
                Fill = Brushes.Gray,
                Points = new PointCollection { tip, tip - direction * 10 + normal * 4, tip - direction * 10 - normal * 4 }
            });

            var labelText = edge.GetType().GetProperty("EdgeLabelText")?.GetValue(edge) as string ?? edge.ToString();
            var label = new TextBlock { Text = labelText, Background = Brushes.White, Visibility = Visibility.Collapsed };
            SetLeft(label, (from.X + tip.X) / 2);
            SetTop(label, (from.Y + tip.Y) / 2);
            Panel.SetZIndex(label, 2);
            edgeLabels.Add(label);
            Children.Add(label);
        }

        private Point Center(TVertex vertex)
        {
            var control = vertexControls[vertex];
            return new Point(GetLeft(control) + control.DesiredSize.Width / 2, GetTop(control) + control.DesiredSize.Height / 2);
        }

        public void ShowAllEdgesLabels(bool isEnabled = true)
        {
            foreach (var label in edgeLabels)
                label.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

namespace GraphX.Controls
{
    public class ZoomControl : ContentControl
    {
        private readonly ScaleTransform scale = new ScaleTransform();

        public ZoomControl()
        {
            ClipToBounds = true;
        }

        /// <summary>
        /// Scales the content so that it fills the control's visible area.
        /// </summary>
        public void ZoomToFill()
        {
            var content = Content as FrameworkElement;
            if (content == null)
                return;
            content.LayoutTransform = scale;
            double width = double.IsNaN(content.Width) ? content.ActualWidth : content.Width;
            double height = double.IsNaN(content.Height) ? content.ActualHeight : content.Height;
            double factor = width > 0 && height > 0 && ActualWidth > 0 && ActualHeight > 0
                ? Math.Min(ActualWidth / width, ActualHeight / height) : 1;
            scale.ScaleX = scale.ScaleY = factor;
        }
    }
}
