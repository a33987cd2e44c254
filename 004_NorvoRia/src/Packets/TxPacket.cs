using System;
using System.IO;
using System.Text;

namespace NorvoRia.Packets {

  /// <summary>
  /// A packet to send. Header (11 bytes, little-endian): u16 message type, u32 transaction id
  /// (0 = stateless), u8 error code, u32 payload size. Strings are prefixed by their u32 byte
  /// count, a bool is one byte.
  /// </summary>
  public class TxPacket {

    private readonly ushort messageType;
    private readonly CiErrorCode errorCode;
    private readonly MemoryStream payload = new MemoryStream();

    public uint TransactionId { get; set; }

    public TxPacket(ClientToServerMessageType messageType)
      : this((CiMessageType)messageType) { }

    public TxPacket(CiMessageType messageType, CiErrorCode errorCode = CiErrorCode.NoError) {
      this.messageType = (ushort)messageType;
      this.errorCode = errorCode;
    }

    public byte[] getHeader() {
      byte[] header = new byte[11];
      BitConverter.GetBytes(messageType).CopyTo(header, 0);
      BitConverter.GetBytes(TransactionId).CopyTo(header, 2);
      header[6] = (byte)errorCode;
      BitConverter.GetBytes((uint)payload.Length).CopyTo(header, 7);
      return header;
    }

    public byte[] getPayload() {
      return payload.GetBuffer();
    }

    public int getPayloadSize() {
      return (int)payload.Length;
    }

    private void append(byte[] bytes) {
      payload.Write(bytes, 0, bytes.Length);
    }

    public void appendUInt16(ushort value) {
      append(BitConverter.GetBytes(value));
    }

    public void appendInt16(short value) {
      append(BitConverter.GetBytes(value));
    }

    public void appendUInt32(uint value) {
      append(BitConverter.GetBytes(value));
    }

    public void appendBool(bool value) {
      payload.WriteByte(value ? (byte)1 : (byte)0);
    }

    private void appendLengthPrefixedString(string value, Encoding encoding) {
      byte[] bytes = encoding.GetBytes(value ?? "");
      appendUInt32((uint)bytes.Length);
      append(bytes);
    }

    public void appendLengthPrefixedUTF8String(string value) {
      appendLengthPrefixedString(value, Encoding.UTF8);
    }

    public void appendLengthPrefixedASCIIString(string value) {
      appendLengthPrefixedString(value, Encoding.ASCII);
    }

  }

}
