using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using CHANNEL = ChatInfoMng.CHANNEL;

namespace Game.Tests
{
    public class Job31_Chat
    {
        static bool Wait(Func<bool> done, int frames = 600) => World.Pump(done, frames, 2);

        // A device account registered earlier, signed in through the socket flow to GameProcess, after a patch (the catalogue
        // is there); a start that stalls is made again.
        static GameServer.PlayerRecord LogIn(Action<GameServer.PlayerRecord> seed = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                string dir = World.Fresh();
                World.StoreCatalogue(dir);
                GameDataMng data = SingletonBase<GameDataMng>.Inst;
                bool? signed = null;
                data.mSocialMng.Login(JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE, r => signed = r);
                Assert.True(Wait(() => signed == true, 30));
                MgSocial social = data.mSocialMng.MainSocial();
                string key = GameServer.Store.AccountKey((int)social.socialType, social.AccountID);
                int rc;
                GameServer.PlayerRecord p = World.Server.Store.FindAccount(key)
                    ?? World.Server.Store.Register(key, "Chat" + Guid.NewGuid().ToString("N").Substring(0, 8), out rc);
                if (seed != null)
                    lock (World.Server.Store.Lock) seed(p);
                SocketMng.SetServerEndPoint(SocketMng.Server.Session, new EndPoint("127.0.0.1", World.Server.SessionPort));
                JsProtocol.url = "http://127.0.0.1:" + World.Server.WebPort;
                SocketMng socket = SingletonBase<SocketMng>.Inst;
                socket.behaviorState = SocketMng.BehaviorState.OpenSession;
                if (Wait(() => socket.behaviorState == SocketMng.BehaviorState.GameProcess, 200) || attempt == 19)
                {
                    Assert.Equal(SocketMng.BehaviorState.GameProcess, socket.behaviorState);
                    return p;
                }
            }
        }

        // Opens the chat as the lobby's chat button does; the prefab's tab bar holds one toggle per channel, its inputs a label.
        static UIChat OpenChat()
        {
            UIChat chat = SingletonBase<UIMng>.Inst.OpenUI<UIChat>(UIMng.UIID.CHAT, true, true);
            chat.toggle_tab.ui_toggle = Enumerable.Range(0, (int)CHANNEL.MAX)
                .Select(i => new GameObject("tab" + i).AddComponent<UIToggle>()).ToArray();
            foreach (UIToggle t in chat.toggle_tab.ui_toggle)
                t.group = 77;
            chat.toggle_tab.ui_toggle[0].value = true;
            chat.ui_input_id.label = chat.ui_input_id.gameObject.AddComponent<UILabel>();
            chat.ui_input_message.label = chat.ui_input_message.gameObject.AddComponent<UILabel>();
            Engine.RunFrames(3);
            return chat;
        }

        static void Say(UIChat chat, string text, string to = "")
        {
            chat.ui_input_id.value = to;
            chat.ui_input_message.value = text;
            chat.OnClickSend();
        }

        static string[] History(CHANNEL channel)
        {
            return SingletonBase<GameDataMng>.Inst.mChatInfoMng.chat_messages[channel].Select(m => m.name + ": " + m.GetMessage()).ToArray();
        }

        [Fact]
        public void AMessageIsSentAndReceivedIntoItsChannel()
        {
            GameServer.PlayerRecord me = LogIn();
            UIChat chat = OpenChat();
            var shown = new System.Collections.Generic.List<CHANNEL>();
            SingletonBase<GameDataMng>.Inst.mChatInfoMng.On_AddMessage += (c, m) => shown.Add(c);

            Say(chat, "  hello all  ");
            Assert.Equal("", chat.ui_input_message.value);
            Assert.True(Wait(() => History(CHANNEL.CHANNEL).Length == 1, 300));
            Assert.Equal(me.Nickname + ": hello all", History(CHANNEL.CHANNEL).Single());
            Assert.Equal(History(CHANNEL.CHANNEL), History(CHANNEL.TOTAL));
            Assert.Equal(new[] { CHANNEL.CHANNEL, CHANNEL.TOTAL }, shown);
            World.NoErrors();
        }

        // Three lines within 3 s ban for 30 s: the third is not sent and the ban is told; a line during the ban tells the time
        // left; after 30 s lines go out again.
        [Fact]
        public void FloodingBansForThirtySeconds()
        {
            LogIn();
            UIChat chat = OpenChat();
            ChatInfoMng info = SingletonBase<GameDataMng>.Inst.mChatInfoMng;
            Say(chat, "one");
            Say(chat, "two");
            Say(chat, "three");
            Assert.True(info.bChatban);
            Assert.True(Wait(() => History(CHANNEL.CHANNEL).Length == 2, 300));
            Engine.RunFrames(30);
            Assert.Equal(2, History(CHANNEL.CHANNEL).Length);
            Assert.Equal("System: You are banned from chat for 30 seconds.", History(CHANNEL.NOTICE).Single());

            Engine.RunFrames(5 * 30);
            Say(chat, "four");
            Assert.Matches("^System: You can chat again in 2[2-4] seconds.$", History(CHANNEL.NOTICE).Last());
            Assert.True(info.bChatban);

            Assert.True(Wait(() => !info.bChatban, 30 * 30));
            Assert.True(Time.time >= 30f);
            Say(chat, "five");
            Assert.True(Wait(() => History(CHANNEL.CHANNEL).Length == 3, 300));
            Assert.EndsWith(": five", History(CHANNEL.CHANNEL).Last());
        }

        // A whisper reaches its recipient and comes back to its sender, shown with the recipient's name.
        [Fact]
        public void AWhisperGoesToItsRecipient()
        {
            GameServer.PlayerRecord me = LogIn();
            int rc;
            GameServer.PlayerRecord other = World.Server.Store.Register("5:other-" + Guid.NewGuid().ToString("N"), "Pal" + Guid.NewGuid().ToString("N").Substring(0, 6), out rc);
            UIChat chat = OpenChat();
            Say(chat, "psst", other.Nickname);
            Assert.True(Wait(() => History(CHANNEL.WHISPER).Length == 1, 300));
            ChatInfoMng._CHAT_MESSAGE line = SingletonBase<GameDataMng>.Inst.mChatInfoMng.chat_messages[CHANNEL.WHISPER].Single();
            Assert.Equal(me.Nickname, line.name);
            Assert.Equal(other.Nickname, line.strParameter);
            Assert.Empty(History(CHANNEL.CHANNEL));
        }

        // A guild-tab line goes to the guild's board through the API (as the chat's guild tab posts it); the board comes back
        // into the guild channel only, oldest first, marked new, and a second fetch adds nothing.
        [Fact]
        public void TheGuildBoardFillsTheGuildChannelOnce()
        {
            GameServer.PlayerRecord me = LogIn(p =>
            {
                var g = new GameServer.GuildRecord();
                g.Info.guildid = World.Server.Store.Guilds.Count == 0 ? 1 : World.Server.Store.Guilds.Keys.Max() + 1;
                g.Info.name = "Owls";
                g.Members.Add(p.Id);
                g.Boards.Add(new JsonStruct.GuildBoardInfo { boardid = 1, guildid = g.Info.guildid, nickname = "Alpha", message = "hello owls", datetime = "2026-12-01 10:00:00" });
                World.Server.Store.Guilds.Add(g.Info.guildid, g);
                p.GuildId = g.Info.guildid;
                p.Data.GuildData.dwGuildID = g.Info.guildid;
            });
            ChatInfoMng info = SingletonBase<GameDataMng>.Inst.mChatInfoMng;
            var post = new System.Collections.Generic.Dictionary<string, object> { { "playerid", me.Id }, { "avatarid", 0u }, { "message", "meet at noon" } };
            var ask = new System.Collections.Generic.Dictionary<string, object> { { "playerid", me.Id } };
            int fetched = 0;
            SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildBoardRegist(post, () =>
                SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildBoardList(() => fetched++, ask))));
            Assert.True(Wait(() => fetched == 1, 300));
            Assert.Equal(new[] { "Alpha: hello owls", me.Nickname + ": meet at noon" }, History(CHANNEL.GUILD));
            Assert.Equal("2026-12-01 10:00:00", info.chat_messages[CHANNEL.GUILD][0].strParameter);
            Assert.Empty(History(CHANNEL.TOTAL));
            Assert.True(info.NewGuildBoardChat);
            Assert.Equal(2, PlayerPrefs.GetInt("last_guildchatboardid"));

            SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestGuildBoardList(() => fetched++, ask));
            Assert.True(Wait(() => fetched == 2, 300));
            Assert.Equal(2, History(CHANNEL.GUILD).Length);
        }
    }
}
