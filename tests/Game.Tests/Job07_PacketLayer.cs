using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JalbeRix;
using Xunit;
using static JalbeRix.Protocol;

namespace Game.Tests
{
    public class Job07_PacketLayer
    {
        /// <summary>
        /// Uses the shared frame loop, with 3000 frames as the default bound before giving up.
        /// </summary>
        static bool Pump(Func<bool> done, int frames = 3000) => Job10_PlayerData.Pump(done, frames);

        [Fact]
        public void ASentRequestRoundTripsIntoItsCallbackAndHandler()
        {
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn();
            PacketManager pm = SocketMng.Inst.PacketManager;
            var replies = new List<_PACKET_SERVER_CLIENT_REGIST_AVATAR>();
            // A once-callback for the REGIST_AVATAR reply id; the second REGIST_AVATAR below
            // checks that it does not fire again.
            pm.AddEventOnce(_PACKET_SERVER_CLIENT_REGIST_AVATAR_ID, o => { replies.Add((_PACKET_SERVER_CLIENT_REGIST_AVATAR)o); return 0; });

            pm.Send_Regist_Avatar(102);
            // The request stays queued until its reply arrives, so the queue is not empty straight
            // after sending.
            Assert.False(pm.IsEmptySendPackets()); // waiting for its reply
            Assert.True(Pump(() => replies.Count == 1));
            // the reply carries the whole user data (larger than one receive buffer) and comes out field for field
            _PACKET_SERVER_CLIENT_REGIST_AVATAR r = replies[0];
            Assert.Equal(common.SUCCESS, r.nReturnCode);
            Assert.Equal(p.Id, r.UserData.dwPlayerID);
            Assert.Equal(p.Nickname, StringMng.ByteToString(r.UserData.szNickName));
            Assert.Contains(r.UserData.AvatarData, a => a.nAvatarID == 102 && a.nLevel == 1);
            Assert.True(pm.IsEmptySendPackets());

            // a callback added once runs once; a handler of the class (Parse_Heart_Beat) runs on every reply
            lock (World.Server.Store.Lock) p.Data.nGold = 4321;
            // Gold is changed in the server's store first, so the heart beat reply carries 4321
            // and the class handler copies it into cur_player.gold.
            pm.Send_Regist_Avatar(103);
            pm.Send_Heart_Beat();
            Assert.True(Pump(() => GameDataMng.Inst.cur_player.gold == 4321));
            Assert.True(Pump(() => pm.IsEmptySendPackets()));
            // Still one: the second REGIST_AVATAR reply reached no callback, because the
            // once-callback was removed after its first run.
            Assert.Single(replies);
        }

        // The game connection goes to a listener of the test's own that reads the framed packets and answers only when told.
        sealed class SilentServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system choose a free port; EndPoint reads back the one chosen.
            /// </summary>
            readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<int> Received = new List<int>();
            /// <summary>
            /// Set by the accept thread once the client connects, so Answer only works after that;
            /// the test first waits until a request has arrived.
            /// </summary>
            Stream m_Stream;

            public SilentServer()
            {
                m_Listener.Start();
                // A background thread, so a listener still waiting to accept does not keep the
                // test process alive.
                new Thread(() =>
                {
                    TcpClient c = m_Listener.AcceptTcpClient();
                    m_Stream = c.GetStream();
                    var framing = new ProtocolProcessor();
                    var buffer = new byte[4096];
                    int n;
                    try
                    {
                        // Read returns 0 when the client closes, which ends the loop. Each decoded
                        // body's first four bytes are read as its packet id.
                        while ((n = m_Stream.Read(buffer, 0, buffer.Length)) > 0)
                            framing.Parse(buffer, 0, n, body => { lock (Received) Received.Add(BitConverter.ToInt32(body, 0)); });
                    }
                    catch (IOException) { }
                }) { IsBackground = true }.Start();
            }

            public IPEndPoint EndPoint => (IPEndPoint)m_Listener.LocalEndpoint;
            /// <summary>
            /// Locked because Received is filled on the accept thread while the test reads it.
            /// </summary>
            public int Count(int id) { lock (Received) return Received.FindAll(x => x == id).Count; }
            public void Answer(object reply) { byte[] f = ProtocolProcessor.Pack(reply); m_Stream.Write(f, 0, f.Length); }
            public void Dispose() => m_Listener.Stop();
        }

        [Fact]
        public void AnUnansweredRequestIsSentAgainUntilItsReplyComes()
        {
            Job10_PlayerData.LogIn();
            PacketManager pm = SocketMng.Inst.PacketManager;
            // the lobby's own requests (its hot time, as its screens start) are answered first
            Assert.True(Pump(() => World.Find<UIHotTime>() != null));
            UnityEngine.Engine.RunFrames(2);
            Assert.True(Pump(() => pm.IsEmptySendPackets()));
            // its next hot time request (due after 300 game seconds, which the wait below may pass) would go unanswered too
            World.Find<UIHotTime>().CancelInvoke("RequestHotTimeInfo");
            using var server = new SilentServer();
            // A second socket to the silent server over the same PacketManager. pm.Open(socket) in
            // the open callback makes the manager send on this socket.
            var socket = new CommonSocket(new[] { server.EndPoint }, pm);
            bool open = false;
            socket.Open(() => { pm.Open(socket); open = true; }, null, null);
            // This socket is not driven by SocketMng, so each wait calls Update itself.
            Assert.True(Pump(() => { socket.Update(); return open; }));

            pm.Send_Regist_Avatar(102);
            Assert.True(Pump(() => { socket.Update(); return server.Count(_PACKET_CLIENT_SERVER_REGIST_AVATAR_ID) == 1; }));
            // ten seconds without a reply: sent again, still waiting
            Assert.True(Pump(() => { socket.Update(); return server.Count(_PACKET_CLIENT_SERVER_REGIST_AVATAR_ID) == 2; }, 20000));
            Assert.False(pm.IsEmptySendPackets());

            // A SUCCESS reply with the matching id empties the wait queue.
            server.Answer(new _PACKET_SERVER_CLIENT_REGIST_AVATAR { nReturnCode = common.SUCCESS });
            Assert.True(Pump(() => { socket.Update(); return pm.IsEmptySendPackets(); }));
            socket.Close();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyRequestsThatAreNotBroadcastsWaitForAReply(bool broadcast)
        {
            Job10_PlayerData.LogIn();
            PacketManager pm = SocketMng.Inst.PacketManager;
            Assert.True(Pump(() => pm.IsEmptySendPackets())); // the requests of the login are answered
            if (broadcast)
                pm.Send(_PACKET_CLIENT_SERVER_DUNGEON_HP_ID, new _PACKET_CLIENT_SERVER_DUNGEON_HP());
            else
                pm.Send_Date_Time();
            // A broadcast (DUNGEON_HP) is not queued and leaves the queue empty; DATE_TIME waits
            // for its reply and does not.
            Assert.Equal(broadcast, pm.IsEmptySendPackets());
        }

        [Fact]
        public void ARequestMadeWhileTheConnectionIsDownGoesOutAfterTheReconnect()
        {
            GameServer.PlayerRecord p = Job10_PlayerData.LogIn();
            PacketManager pm = SocketMng.Inst.PacketManager;
            Assert.True(Pump(() => pm.IsEmptySendPackets()));
            bool answered = false;
            pm.AddEventOnce(_PACKET_SERVER_CLIENT_REGIST_AVATAR_ID, o => { answered = true; return 0; });

            // Closing the underlying client drops the game connection, and SocketMng then reaches
            // Error.
            SocketMng.Inst.Socket.Client.Close(); // the game connection drops
            Assert.True(Pump(() => SocketMng.Inst.behaviorState == SocketMng.BehaviorState.Error));
            pm.Send_Regist_Avatar(104);
            Assert.False(pm.IsEmptySendPackets()); // queued
            // back through the session server to the game server, then the queued request goes
            Assert.True(Pump(() => answered && SocketMng.Inst.behaviorState == SocketMng.BehaviorState.GameProcess));
            lock (World.Server.Store.Lock) Assert.Single(p.Data.AvatarData, a => a.nAvatarID == 104);
        }

        [Fact]
        public void AConnectionRefusedReportsAnError()
        {
            World.Fresh();
            // Binding port 0 and stopping right away yields a port on which nothing accepts
            // connections.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closed = (IPEndPoint)listener.LocalEndpoint;
            listener.Stop(); // nothing listens there now
            var socket = new CommonSocket(new[] { closed }, new PacketManager());
            bool opened = false, failed = false;
            // The third callback handles failure; the second is not needed here.
            socket.Open(() => opened = true, null, () => failed = true);
            Assert.True(Pump(() => { socket.Update(); return failed; }));
            Assert.False(opened);
            Assert.False(socket.IsConnected);
        }
    }
}
