/*
 * Splits a byte stream into packets framed by a four-byte length prefix, and builds such frames
 * for sending. Parse appends each received chunk to one circular buffer that lasts across calls.
 * It then hands each complete packet body to a callback and keeps any partial data for the next
 * call. Pack puts the body length of a marshalled object in front of it, and Parse reads that
 * length back as the packet size.
 */
using System;

public class ProtocolProcessor
{
    public const int HeaderSize = sizeof(int);
    private const int bufferSize = 16384;
    private const int packetMaxSize = 16 * 1024 * 1024;

    private CircularBuffer m_Buffer = new CircularBuffer(bufferSize, 0);
    private byte[] m_Header = new byte[HeaderSize];

    public void Parse(CommonSocket socket, byte[] data, int offset, int len)
    {
        Parse(data, offset, len, socket.ReceivePacket);
    }

    public void Parse(byte[] data, int offset, int len, Action<byte[]> onPacket)
    {
        if (len <= 0)
        {
            return;
        }
        byte[] chunk = data;
        // When offset is non-zero the slice is copied, so PutData can read from index zero.
        if (offset != 0)
        {
            chunk = new byte[len];
            Buffer.BlockCopy(data, offset, chunk, 0, len);
        }
        m_Buffer.PutData(chunk, 0, len);

        while (m_Buffer.GetValidCount() >= HeaderSize)
        {
            m_Buffer.GetData(m_Header, HeaderSize);
            int size = BitConverter.ToInt32(m_Header, 0);
            // A length outside the range from HeaderSize to 16 MiB drops everything buffered,
            // including any bytes after it.
            if (size < HeaderSize || size > packetMaxSize)
            {
                m_Buffer.SetEmpty();
                return;
            }
            // Example: a header of 10 with 12 bytes buffered needs 14 bytes, so the call returns
            // and waits for more data.
            if (m_Buffer.GetValidCount() < HeaderSize + size)
            {
                return;
            }
            m_Buffer.HeadIncrease(HeaderSize);
            byte[] packet = new byte[size];
            m_Buffer.GetData(packet, size);
            m_Buffer.HeadIncrease(size);
            onPacket(packet);
        }
    }

    public void Send(CommonSocket socket, object o)
    {
        byte[] frame = Pack(o);
        if (frame != null && socket.Client != null)
        {
            socket.Client.Send(frame, 0, frame.Length);
        }
    }

    public static byte[] Pack(object o)
    {
        byte[] body = CMarshal.getByteFromObject(o);
        if (body == null)
        {
            return null;
        }
        byte[] frame = new byte[HeaderSize + body.Length];
        Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, frame, 0, HeaderSize);
        Buffer.BlockCopy(body, 0, frame, HeaderSize, body.Length);
        return frame;
    }
}
