/*
 * Stand-in for the old synchronous Apache Thrift C# library (Thrift.dll <= 0.12): the transports.
 * TSocket is a TCP connection (host, port), TBufferedTransport collects writes until Flush and reads
 * ahead in blocks; ReadAll waits for exactly the bytes asked for and fails at the end of the stream.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Thrift.Transport
{
  /// <summary>
  /// Moves the protocol's bytes. TSocket reads and writes the stream of a TCP connection it either
  /// opens itself or is handed already made. TBufferedTransport wraps another transport: it keeps
  /// writes in memory until Flush and answers reads from a block that it refills only once that
  /// block is used up. ReadAll calls Read again and again until the requested count is met, and
  /// fails with EndOfFile when a read returns nothing. Failures surface as TTransportException
  /// carrying a kind.
  /// </summary>
  public class TTransportException : TException
  {
    public enum ExceptionType
    {
      Unknown,
      NotOpen,
      AlreadyOpen,
      TimedOut,
      EndOfFile,
      Interrupted
    }

    protected ExceptionType type;

    public TTransportException(ExceptionType type, string message) : base(message)
    {
      this.type = type;
    }

    public TTransportException(ExceptionType type, string message, Exception inner) : base(message, inner)
    {
      this.type = type;
    }

    public ExceptionType Type { get { return type; } }
  }

  public abstract class TTransport : IDisposable
  {
    public abstract bool IsOpen { get; }

    public abstract void Open();

    public abstract void Close();

    public abstract int Read(byte[] buf, int off, int len);

    public int ReadAll(byte[] buf, int off, int len)
    {
      int got = 0;
      while (got < len)
      {
        int ret = Read(buf, off + got, len - got);
        if (ret <= 0)
          throw new TTransportException(TTransportException.ExceptionType.EndOfFile,
            "Cannot read, Remote side has closed");
        got += ret;
      }
      return got;
    }

    public virtual void Write(byte[] buf)
    {
      Write(buf, 0, buf.Length);
    }

    public abstract void Write(byte[] buf, int off, int len);

    public virtual void Flush() { }

    public void Dispose()
    {
      Close();
    }
  }

  public class TSocket : TTransport
  {
    private TcpClient client;
    private readonly string host;
    private readonly int port;
    private Stream stream;

    public TSocket(string host, int port)
    {
      this.host = host;
      this.port = port;
    }

    public TSocket(TcpClient client)
    {
      this.client = client;
      if (client.Connected)
        stream = client.GetStream();
    }

    public override bool IsOpen
    {
      get { return client != null && client.Connected && stream != null; }
    }

    public override void Open()
    {
      if (IsOpen)
        throw new TTransportException(TTransportException.ExceptionType.AlreadyOpen, "Socket already connected");
      if (string.IsNullOrEmpty(host))
        throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open null host");
      if (port <= 0)
        throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open without port");
      client = new TcpClient();
      client.NoDelay = true;
      try
      {
        client.Connect(host, port);
      }
      catch (SocketException e)
      {
        client.Close();
        client = null;
        throw new TTransportException(TTransportException.ExceptionType.NotOpen, e.Message, e);
      }
      stream = client.GetStream();
    }

    public override void Close()
    {
      if (stream != null)
      {
        stream.Close();
        stream = null;
      }
      if (client != null)
      {
        client.Close();
        client = null;
      }
    }

    public override int Read(byte[] buf, int off, int len)
    {
      if (stream == null)
        throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot read from null inputstream");
      try
      {
        return stream.Read(buf, off, len);
      }
      catch (IOException e)
      {
        throw new TTransportException(TTransportException.ExceptionType.Unknown, e.Message, e);
      }
    }

    public override void Write(byte[] buf, int off, int len)
    {
      if (stream == null)
        throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot write to null outputstream");
      stream.Write(buf, off, len);
    }

    public override void Flush()
    {
      if (stream != null)
        stream.Flush();
    }
  }

  public class TBufferedTransport : TTransport
  {
    private readonly TTransport transport;
    private readonly MemoryStream writeBuffer = new MemoryStream();
    private readonly byte[] readBuffer;
    private int readPos;
    private int readEnd;

    public TBufferedTransport(TTransport transport) : this(transport, 1024) { }

    public TBufferedTransport(TTransport transport, int bufSize)
    {
      if (transport == null)
        throw new ArgumentNullException("transport");
      this.transport = transport;
      readBuffer = new byte[bufSize];
    }

    public TTransport UnderlyingTransport { get { return transport; } }

    public override bool IsOpen { get { return transport.IsOpen; } }

    public override void Open()
    {
      transport.Open();
    }

    public override void Close()
    {
      transport.Close();
    }

    public override int Read(byte[] buf, int off, int len)
    {
      if (readPos == readEnd)
      {
        // A request at least as large as the buffer goes straight to the transport.
        if (len >= readBuffer.Length)
          return transport.Read(buf, off, len);
        readPos = 0;
        readEnd = transport.Read(readBuffer, 0, readBuffer.Length);
        if (readEnd <= 0)
        {
          readEnd = 0;
          return 0;
        }
      }
      int count = Math.Min(len, readEnd - readPos);
      Buffer.BlockCopy(readBuffer, readPos, buf, off, count);
      readPos += count;
      return count;
    }

    public override void Write(byte[] buf, int off, int len)
    {
      writeBuffer.Write(buf, off, len);
    }

    public override void Flush()
    {
      if (writeBuffer.Length > 0)
      {
        transport.Write(writeBuffer.GetBuffer(), 0, (int)writeBuffer.Length);
        writeBuffer.SetLength(0);
      }
      transport.Flush();
    }
  }
}
