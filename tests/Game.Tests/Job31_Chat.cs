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
            GameServer.PlayerRecord p = World.SignIn(key =>
            {
                GameServer.PlayerRecord r = World.Server.Store.FindAccount(key) ?? World.Server.Store.Register(key, "Chat" + Guid.NewGuid().ToString("N").Substring(0, 8), out _);
                if (seed != null)
                    lock (World.Server.Store.Lock) seed(r);
                return r;
            });
            // the game's start ends in the lobby, whose load closes the screens open before it
            Assert.True(Wait(() => SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null, 600));
            return p;
        }

        // Opens the chat as the lobby's chat button does.
        static UIChat OpenChat()
        {
            SingletonBase<UIMng>.Inst.GetUI<UIChatNotification>(UIMng.UIID.CHAT_NOTIFICATION).OnClickChat();
            Engine.RunFrames(3);
            return SingletonBase<UIMng>.Inst.GetUI<UIChat>(UIMng.UIID.CHAT);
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
            Assert.Equal(History(CHANNEL.CHANNEL).Single(), History(CHANNEL.TOTAL).Last());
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
            // a line of spaces is not sent and does not count towards the ban
            for (int i = 0; i < 3; i++)
                Say(chat, "   ");
            Assert.False(info.bChatban);
            Assert.Equal("   ", chat.ui_input_message.value);
            Say(chat, "one");
            Say(chat, "two");
            Say(chat, "three");
            Assert.True(info.bChatban);
            Assert.True(Wait(() => History(CHANNEL.CHANNEL).Length == 2, 300));
            Engine.RunFrames(30);
            Assert.Equal(2, History(CHANNEL.CHANNEL).Length);
            Assert.Equal("System: You are banned from chat for 30 seconds.", History(CHANNEL.NOTICE).Last());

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

        // The chat lines that reached another player's client.
        static string[] Heard(World.GamePeer peer)
        {
            return peer.Got<JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHAT_BROADCAST>(JalbeRix.Protocol._PACKET_SERVER_CLIENT_CHAT_BROADCAST_ID)
                .Select(b => StringMng.ByteToString(b.szNickName) + ": " + StringMng.ByteToString(b.szMessage)).ToArray();
        }

        // A whisper reaches its recipient, another connected player, and comes back to its sender, shown with the
        // recipient's name; a third connected player does not get it.
        [Fact]
        public void AWhisperGoesToItsRecipient()
        {
            GameServer.PlayerRecord me = LogIn();
            int rc;
            GameServer.PlayerRecord other = World.Server.Store.Register("5:other-" + Guid.NewGuid().ToString("N"), "Pal" + Guid.NewGuid().ToString("N").Substring(0, 6), out rc);
            GameServer.PlayerRecord third = World.Server.Store.Register("5:third-" + Guid.NewGuid().ToString("N"), "Oth" + Guid.NewGuid().ToString("N").Substring(0, 6), out rc);
            using (var pal = new World.GamePeer(other.Id))
            using (var bystander = new World.GamePeer(third.Id))
            {
                Assert.True(Wait(() => pal.Got(JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOGIN_2_ID) && bystander.Got(JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOGIN_2_ID), 300));
                UIChat chat = OpenChat();
                Say(chat, "psst", other.Nickname);
                Assert.True(Wait(() => History(CHANNEL.WHISPER).Length == 1 && Heard(pal).Length == 1, 300));
                Assert.Equal(me.Nickname + ": psst", Heard(pal).Single());
                ChatInfoMng._CHAT_MESSAGE line = SingletonBase<GameDataMng>.Inst.mChatInfoMng.chat_messages[CHANNEL.WHISPER].Single();
                Assert.Equal(me.Nickname, line.name);
                Assert.Equal(other.Nickname, line.strParameter);
                Assert.Empty(History(CHANNEL.CHANNEL));
                Assert.Empty(Heard(bystander));
            }
        }

        // A line that another player says while the chat window is closed lights the chat button's alarm (notifications
        // on, as they start).
        [Fact]
        public void ALineWhileTheChatIsClosedLightsTheAlarm()
        {
            LogIn();
            UIChatNotification button = SingletonBase<UIMng>.Inst.GetUI<UIChatNotification>(UIMng.UIID.CHAT_NOTIFICATION);
            Assert.False(button.obj_alarm.activeSelf);
            GameServer.PlayerRecord other = World.Server.Store.Register("5:other-" + Guid.NewGuid().ToString("N"), "Pal" + Guid.NewGuid().ToString("N").Substring(0, 6), out _);
            using (var pal = new World.GamePeer(other.Id))
            {
                Assert.True(Wait(() => pal.Got(JalbeRix.Protocol._PACKET_SERVER_CLIENT_LOGIN_2_ID), 300));
                var line = new JalbeRix.Protocol._PACKET_CLIENT_SERVER_CHAT_MESSAGE { eChatType = JalbeRix.Enum.eCHATTYPE.CHATTYPE_CHANNEL };
                StringMng.StringToByte("hi there", ref line.szMessage);
                pal.Send(line);
                Assert.True(Wait(() => button.obj_alarm.activeSelf, 300));
            }
        }

        // A line said on the chat's guild tab goes to the guild's board through the API, and the tab fetches the board
        // again: it comes back into the guild channel only, oldest first, marked new; a second fetch adds nothing.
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
            Assert.True(Wait(() => SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMember(), 300));
            UIChat chat = OpenChat();
            int total = History(CHANNEL.TOTAL).Length;
            chat.toggle_tab.ui_toggle[(int)CHANNEL.GUILD].value = true;
            Say(chat, "meet at noon");
            Assert.True(Wait(() => History(CHANNEL.GUILD).Length == 2, 300));
            Assert.Equal(new[] { "Alpha: hello owls", me.Nickname + ": meet at noon" }, History(CHANNEL.GUILD));
            Assert.Equal("2026-12-01 10:00:00", info.chat_messages[CHANNEL.GUILD][0].strParameter);
            Assert.Equal(total, History(CHANNEL.TOTAL).Length);
            Assert.True(info.NewGuildBoardChat);
            Assert.Equal(2, PlayerPrefs.GetInt("last_guildchatboardid"));

            chat.OnClickChatTab((int)CHANNEL.GUILD);
            Wait(() => false, 60);
            Assert.Equal(2, History(CHANNEL.GUILD).Length);
            World.NoErrors();
        }

        // The chat's channel dialog: the channel the player is in is refused; another is asked of the game server, and
        // its reply is kept (the settings' territory and channel) and announced in the notices.
        [Fact]
        public void AChannelChangeIsKeptAndAnnounced()
        {
            LogIn();
            GameDataMng data = SingletonBase<GameDataMng>.Inst;
            // the channel the login joined
            Assert.True(Wait(() => data.saveChannel == 1, 300));
            int territory = data.territoryNum;
            Assert.InRange(territory, 1, 3);
            Assert.Equal("System: Territory " + territory + ", channel 1: you joined the chat room.", History(CHANNEL.NOTICE).Single());
            UIChat chat = OpenChat();
            UIMessageboxSelectChannel Ask(string channel)
            {
                chat.OnClickCannelChange();
                Assert.True(World.Until(() => World.Find<UIMessageboxSelectChannel>() != null && World.Find<UIMessageboxSelectChannel>().gameObject.activeInHierarchy, 10));
                UIMessageboxSelectChannel box = World.Find<UIMessageboxSelectChannel>();
                box.txt_input_value.value = channel;
                box.OnOkClick();
                return box;
            }
            Assert.True(Ask("1").gameObject.activeSelf);
            SingletonBase<UIMessageboxMng>.Inst.CloseMessageBox();
            Engine.RunFrames(3);

            Assert.False(Ask("7").gameObject.activeSelf);
            Assert.True(Wait(() => data.saveChannel == 7, 300));
            Assert.Equal(territory, data.territoryNum);
            Assert.Equal("System: Territory " + territory + ", channel 7: you joined the chat room.", History(CHANNEL.NOTICE).Last());
            World.NoErrors();
        }

        // A line tapped in the chat is asked of the translation service (its host mapped to the server stand-in) in the
        // player's language, and the cell shows the translation.
        [Fact]
        public void ALineTranslatesThroughTheService()
        {
            LogIn();
            UIChat chat = OpenChat();
            Say(chat, "good morning");
            UIChatMessage cell = null;
            Assert.True(Wait(() => (cell = chat.ui_chat_messages.FirstOrDefault(c => c.gameObject.activeSelf && c.txt_message.text == "good morning")) != null, 300));
            cell.OnClick();
            Assert.True(Wait(() => cell.txt_message.text != "good morning", 300));
            Assert.Equal("[" + I2.Loc.LocalizationManager.CurrentLanguageCode + "] good morning", cell.txt_message.text);
            World.NoErrors();
        }
    }
}
