using System;
using System.Text;

namespace NorvoRia.Packets {

  /// <summary>
  /// A received packet: the 11-byte header (layout in TxPacket) and its payload, read in order
  /// by the read methods.
  /// </summary>
  public class RxPacket {

    private readonly byte[] header;
    private byte[] payload = new byte[0];
    private int position;

    public RxPacket(byte[] header) {
      this.header = header;
    }

    public ushort getMessageType() {
      return BitConverter.ToUInt16(header, 0);
    }

    public uint getTransactionId() {
      return BitConverter.ToUInt32(header, 2);
    }

    public CiErrorCode getErrorCode() {
      return (CiErrorCode)header[6];
    }

    public int getPayloadSize() {
      return (int)BitConverter.ToUInt32(header, 7);
    }

    public void setPayload(byte[] payload) {
      this.payload = payload;
      position = 0;
    }

    private int advance(int count) {
      int start = position;
      position += count;
      return start;
    }

    public ushort readUInt16() {
      return BitConverter.ToUInt16(payload, advance(2));
    }

    public short readInt16() {
      return BitConverter.ToInt16(payload, advance(2));
    }

    public uint readUInt32() {
      return BitConverter.ToUInt32(payload, advance(4));
    }

    public bool readBool() {
      return payload[advance(1)] != 0;
    }

    private string readLengthPrefixedString(Encoding encoding) {
      int length = (int)readUInt32();
      return encoding.GetString(payload, advance(length), length);
    }

    public string readLengthPrefixedUTF8String() {
      return readLengthPrefixedString(Encoding.UTF8);
    }

    public string readLengthPrefixedASCIIString() {
      return readLengthPrefixedString(Encoding.ASCII);
    }

  }

}
