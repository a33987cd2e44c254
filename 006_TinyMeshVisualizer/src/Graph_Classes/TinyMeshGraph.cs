/*
 * Defines the graph types for a mesh network view in GraphX. A device vertex holds a numeric
 * network address and an optional name. A link edge carries a signal strength in dBm.
 * TinyMeshGraph is a QuickGraph bidirectional graph over these two types. The area and logic
 * classes bind that graph type to GraphX so it can be laid out and drawn.
 */
using GraphX;
using GraphX.Logic;
using QuickGraph;
using System;

namespace TinyMeshVisualizer.Graph_Classes
{
    public class TinyMeshDeviceVertex : VertexBase
    {
        public string DeviceName { get; set; }
        public uint NetworkAddress { get; set; }

        public TinyMeshDeviceVertex(uint networkAddress, string deviceName = "") : base()
        {
            NetworkAddress = networkAddress;
            DeviceName = deviceName;
        }

        public override string ToString()
        {
            // With no name, the label is just the address, e.g. "65537". Otherwise it is the name,
            // then the address in parentheses on a second line.
            if (String.IsNullOrEmpty(DeviceName))
            {
                return NetworkAddress.ToString();
            } else
            {
                return $"{DeviceName}\n({NetworkAddress})";
            }
        }
    }

    public class TinyMeshLinkEdge : EdgeBase<TinyMeshDeviceVertex>
    {
        /// <summary>
        /// The base constructor gets a fixed weight of 1 for every link. The signal strength is
        /// kept only in RSSI and shown through the label and ToString.
        /// </summary>
        public TinyMeshLinkEdge(TinyMeshDeviceVertex source, TinyMeshDeviceVertex target, float rssi) :
            base(source, target, 1)
        {
            RSSI = rssi;
        }

        public float RSSI { get; set; }
        public String EdgeLabelText { get { return $"{RSSI} dBm"; } }

        public override string ToString()
        {
            return $"RSSI: {RSSI} dBm";
        }
    }

    public class TinyMeshGraph : BidirectionalGraph<TinyMeshDeviceVertex, TinyMeshLinkEdge>
    {
        public TinyMeshGraph() : base() { }
    }

    /// <summary>
    ///  This class defines graph area to use it in markup. You can use base non-generic version if you are not going to do any specific things.
    /// </summary>
    public class TinyMeshGraphArea : GraphArea<TinyMeshDeviceVertex, TinyMeshLinkEdge, TinyMeshGraph> { }

    public class TinyMeshGraphLogic : GXLogicCore<TinyMeshDeviceVertex, TinyMeshLinkEdge, TinyMeshGraph> { }
}
