/*
 * Holds a TCP connection that tries a list of endpoints in turn and hands network events and
 * decoded packets over to a per-frame Update call. The session callbacks only queue work: the
 * connect, close and error listeners go into an action queue, and packets given to ReceivePacket
 * go into a priority queue. Each packet's key is its id's priority plus the current second. Update
 * drains packets for about 100 ms, hands each to the PacketManager and returns it to the pool,
 * then runs every queued listener.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;

using SuperSocket.ClientEngine;

public class CommonSocket
{
    private const long ticksToMilliseconds = TimeSpan.TicksPerMillisecond;
    private const long ticksToSeconds = TimeSpan.TicksPerSecond;
    /// <summary>
    /// 1,000,000 ticks of 100 ns each make 100 ms, the time Update may spend draining packets per
    /// call.
    /// </summary>
    private const long escapedTicks = 1000000L;

    private const int receiveBufferSize = 16384;
    private const int packetMaxSize = receiveBufferSize;
    /// <summary>
    /// Once the queue holds this many packets, ReceivePacket drops new packets whose priority is
    /// above 100.
    /// </summary>
    private const int packetLimitSize = 2048;

    private SafePriorityQueue<Packet> PacketList = new SafePriorityQueue<Packet>(receiveBufferSize);
    private PacketManager m_PacketManager;
    /// <summary>
    /// The lambda resets a packet's id to -1 and drops its payload reference.
    /// </summary>
    private ObjectPool<Packet> PacketPool = new ObjectPool<Packet>(null, (Packet v) =>
    {
        v.id = -1;
        v.o = null;
    });

    private ProtocolProcessor m_Protocol = new ProtocolProcessor();
    
    public TcpClientSession Client { get; private set; }

    private System.Action m_Openlinster;
    private System.Action m_Closelinster;
    private System.Action m_ErrorListener;

    public bool IsConnected { get { return Client != null && Client.IsConnected; } }

    public bool IsSupportv6 { get; private set; }
    public IPEndPoint[] endPoints { get; private set; }

    public CommonSocket(IPEndPoint[] iPEndPoints , PacketManager packetManager)
    {
        m_PacketManager = packetManager;

        Initialize(iPEndPoints);
    }

    private void Initialize(IPEndPoint[] iPEndPoints)
    {
        endPoints = iPEndPoints;
    }

    public void Open(System.Action open, System.Action close , System.Action error)
    {
        m_Openlinster = open;
        m_Closelinster = close;
        m_ErrorListener = error;

        // Endpoints are tried in order. Only a SocketException thrown while starting a connect
        // moves on to the next endpoint, because the connect itself completes asynchronously.
        // Client is set before Connect, so if every endpoint throws, it still holds the last
        // session.
        foreach ( IPEndPoint endPoint in endPoints )
        {
            try
            {
                TcpClientSession session = new Session();
                session.ReceiveBufferSize = receiveBufferSize;

                session.Connected += client_Connected;
                session.Closed += client_Closed;
                session.DataReceived += client_DataReceived;
                session.Error += client_Error;

                Client = session;
                Client.Connect(endPoint);
            }
            catch ( SocketException )
            {
                continue;
            }
            break;
        }
    }

    public void Close()
    {
        // A second call returns here because Client is nulled below. The session's event handlers
        // stay attached.
        if ( Client == null ) return;

        Client.Close();
        Client = null;
    }

    /// <summary>
    /// Walks the packets queued at the start of the call. Those with priority above 100 go back to
    /// the pool. The rest are re-queued under their base priority, without the seconds term that
    /// ReceivePacket added.
    /// </summary>
    public void PacketClear()
    {
        int pcount = PacketList.Count;
        for ( int i = 0; i < pcount; ++i )
        {
            Packet packet = PacketList.Dequeue();
            long priority = PacketManager.GetPriority(packet.id);

            if ( priority > 100 )
            {
                PacketPool.PutObject(packet);
                continue;
            }

            PacketList.Enqueue(packet, priority);
        }
    }

    private SafeQueue<System.Action> ActionQueue = new SafeQueue<System.Action>();

    public void Update()
    {
        DateTime now = DateTime.Now;
        // This is the deadline, 100 ms from now.
        long escapedTime = now.Ticks + escapedTicks;

        while ( PacketList.Count > 0 )
        {
            Packet packet = PacketList.Dequeue();
            ProcessPacket(packet);
            PacketPool.PutObject(packet);
            // The check comes after processing, so each call handles at least one packet even when
            // over the deadline. Packets left over wait for the next Update.
            if ( escapedTime <= DateTime.Now.Ticks )
            {
                break;
            }
        }

        System.Action act = null;
        // Listener actions have no time limit: all of those queued are run.
        while ( ActionQueue.Dequeue(out act) )
        {
            if ( act != null )
            {
                act();
            }
        }
    }

    #region [ SocketClient ]

    private void client_DataReceived(object sender, DataEventArgs e)
    {
        m_Protocol.Parse(this, e.Data, e.Offset, e.Length);
    }

    private void client_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
    {
        // Listeners are queued rather than called here, so they run inside Update instead of in
        // the session's callback.
        if(m_ErrorListener != null)
            ActionQueue.Enqueue(m_ErrorListener);
    }

    void client_Closed(object sender, EventArgs e)
    {
        if ( m_Closelinster != null )
            ActionQueue.Enqueue(m_Closelinster);
    }

    void client_Connected(object sender, EventArgs e)
    {
        if ( m_Openlinster != null )
            ActionQueue.Enqueue(m_Openlinster);
    }

    #endregion 

    public void Send(object o)
    {
        m_Protocol.Send(this , o);
    }

    public void ReceivePacket(byte[] buffer)
    {
        // The first four bytes hold the packet id, read in machine byte order.
        int id = BitConverter.ToInt32(buffer, 0);
        long priority = PacketManager.GetPriority(id);

		// unreliable sequenced
		if ( priority > 100 )
		{
	        if ( PacketList.Count >= packetLimitSize ) 
				return;

			object obj = m_PacketManager.Parse(buffer, ref id);
			if ( obj == null ) 
				return;

			// The current second is added to the base priority. For example, a base priority of 5
			// at second N gives a key of 5 + N, and the same id one second later gets 6 + N.
			priority += DateTime.Now.Ticks / ticksToSeconds;

			Packet packet = PacketPool.GetObject();
			packet.id = id;
			packet.o = obj;
			
			PacketList.Enqueue(packet, priority);

			return;
		}

        // Packets with priority 100 or below are queued whatever the queue length.
        object o = m_PacketManager.Parse(buffer, ref id);
        if ( o == null ) 
			return;
		
		priority += DateTime.Now.Ticks / ticksToSeconds;

		Packet packetO = PacketPool.GetObject();
		packetO.id = id;
		packetO.o = o;
		
		PacketList.Enqueue(packetO, priority);

		return;
    }

    private void ProcessPacket(Packet packet)
    {
        m_PacketManager.Parse(packet.id, packet.o);
    }

    private static System.Action<Packet> aoo;

    /// <summary>
    /// Returns the first IPv4 address that DNS lists for this host's name, and throws if there is
    /// none.
    /// </summary>
    public static string GetLocalIPAddress()
    {
        IPHostEntry host;
        host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }
        throw new System.Exception("Local IP Address Not Found!");
    }

    // SuperSocket.ClientEngine 0.9.0 loses a connect that completes at once (Socket.ConnectAsync returning false), as a
    // local one may: neither Connected nor Error ever comes. The connect is made here and its socket handed on.
    private class Session : AsyncTcpSession
    {
        public override void Connect(System.Net.EndPoint remoteEndPoint)
        {
            Socket socket = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // The callback passes either the connected socket or the connect exception to
            // ProcessConnect.
            socket.BeginConnect(remoteEndPoint, ar =>
            {
                try
                {
                    socket.EndConnect(ar);
                }
                catch (Exception e)
                {
                    ProcessConnect(null, null, null, e);
                    return;
                }
                ProcessConnect(socket, null, null, null);
            }, null);
        }
    }

    /// <summary>
    /// Pairs a packet id with its parsed object. The node base class lets it sit in the priority
    /// queue.
    /// </summary>
    private class Packet : PriorityQueueNode
    {
        public int id;
        public object o;
    }
}
