/*
 * Signs a fresh player in to the local game server, then drives the tutorial: TdLogin prepares the
 * catalogue, tables and cache lists, registers a player with one level-1 character, points the web
 * and game sockets at the server's ports and pumps frames until the game socket reaches
 * GameProcess. Job19_Tutorial runs a new account through scripted UI actions and buys a further
 * character against its gem price. It also builds TriggerTutorial steps in code and checks their
 * talk, arrow, packets and the player's nTutorial entries. Some tests log in fully; others only
 * load player data with Init_USER_DATA and run frames with no connection.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Sign-in against the stand-in for jobs 19 and 29: the catalogue and tables as the patch leaves them, then the game login.
    static class TdLogin
    {
        /// <summary>
        /// Checks the condition before each frame and once more after the budget, so a condition
        /// that turns true on the last frame still counts. The 2 ms sleep between frames gives
        /// socket replies wall-clock time to arrive; the default 1500 frames therefore wait at
        /// least about 3 s.
        /// </summary>
        public static bool Pump(Func<bool> done, int frames = 1500)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
                Thread.Sleep(2);
            }
            return done();
        }

        // A start whose socket stays connecting is begun again.
        public static PlayerRecord LogIn(Action<PlayerRecord> setup = null)
        {
            // Up to 12 attempts (0 to 11), each from a fresh world; if the twelfth still returns
            // null, Assert.NotNull fails the test there.
            for (int attempt = 0; ; attempt++)
            {
                PlayerRecord p = TryLogIn(setup);
                if (p != null || attempt == 11) { Assert.NotNull(p); return p; }
            }
        }

        /// <summary>
        /// Returns null only when the socket has not connected within 200 frames, which lets LogIn
        /// retry; once connected, failing to reach GameProcess is an assertion failure, not a
        /// retry.
        /// </summary>
        static PlayerRecord TryLogIn(Action<PlayerRecord> setup)
        {
            // World.Fresh gives the directory the catalogue is written into.
            string dir = World.Fresh();
            World.StoreCatalogue(dir);
            // Tables are opened once and kept across attempts and tests; SetupPreLoadTables has to
            // come before Open.
            if (!TableManager.Inst.IsOpen())
            {
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.Open("Table");
            }
            // What Patch leaves set up: its active state and the asset cache's ignore lists.
            typeof(PatchManager).GetField("ActiveState", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
            // Empty ignore lists, so no cached file or asset is skipped.
            CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
            CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
            // A GUID makes every attempt's account distinct; the nickname uses TickCount mod
            // 1,000,000, e.g. a tick count of 123456789 gives "td456789".
            PlayerRecord p = World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), "td" + Environment.TickCount % 1000000, out int rc);
            // Slot 0 gets serial 1 with character 101, and team 0's nAvatar is set to that same
            // serial 1.
            p.Data.AvatarData[0].nSerial = 1;
            p.Data.AvatarData[0].nAvatarID = 101;
            p.Data.AvatarData[0].nLevel = 1;
            p.Data.TeamData[0].nAvatar = 1;
            // Runs after the defaults, so a test can override them, e.g. by marking tutorial steps
            // as done.
            setup?.Invoke(p);
            // Both addresses have to be set before behaviorState becomes OpenGame, which starts
            // the connection.
            JsProtocol.url = "http://127.0.0.1:" + World.Server.WebPort;
            SocketMng.SetServerEndPoint(SocketMng.Server.Game, new EndPoint("127.0.0.1", World.Server.GamePort));
            GameDataMng.Inst.my_player_id = p.Id;
            SocketMng socket = SocketMng.Inst;
            socket.behaviorState = SocketMng.BehaviorState.OpenGame;
            if (!Pump(() => socket.State == SocketMng.SocketState.Connected, 200)) return null;
            // On failure, the message shows the state reached and every engine error.
            Assert.True(Pump(() => socket.behaviorState == SocketMng.BehaviorState.GameProcess), socket.behaviorState + " " + string.Join("\n", Engine.Errors));
            return p;
        }
    }

    public class Job19_Tutorial
    {
        /// <summary>
        /// Defaults to 4000 frames for UI flows that load scenes.
        /// </summary>
        static bool Run(Host.Actions actions, Func<bool> done, int frames = 4000) => World.Pump(done, frames, 1, actions);

        /// <summary>
        /// Queues every line, then runs until the actions have consumed them all; a failure reports
        /// the loaded scene and the engine errors.
        /// </summary>
        static void Act(Host.Actions actions, params string[] lines)
        {
            foreach (string l in lines) actions.Add(l);
            Assert.True(Run(actions, () => actions.Pending.Count == 0), Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
        }

        // A new account (no character on the server) goes from the login to the tutorial stage; its creator refuses an OK
        // with no class chosen, registers the chosen class (REGIST_AVATAR), and the character is the client's and goes on
        // to the lobby with it.
        [Fact]
        public void NewAccountMakesItsCharacterInTheTutorial()
        {
            // Destroys the table manager left by earlier tests, so Host.Boot starts without it.
            World.Fresh();
            UnityEngine.Object.DestroyImmediate(TableManager.Inst);
            Store store = World.Server.Store;
            // Removes every record with a device-login account, so the login below creates a new
            // one and Single later finds exactly one.
            string prefix = (int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE + ":";
            lock (store.Lock)
                foreach (PlayerRecord old in store.Players.Values.Where(p => p.Accounts.Any(a => a.StartsWith(prefix))).ToList())
                    store.Players.Remove(old.Id);
            // The script accepts the notices and both licenses, logs in by device, confirms, and
            // enters the nickname "T" plus the tick count mod 1,000,000.
            Host.Boot.Start();
            var acts = new Host.Actions();
            Act(acts, "send m_EndUserNotice OnOK", "toggle m_License[0] true", "toggle m_License[1] true", "send m_EndUserLicense OnOK",
                "wait m_Android", "send Login OnClickPhoneDevice", "send UIMessagebox OnOkClick", "input txt_input_value T" + Environment.TickCount % 1000000,
                "send UIMessageboxInputText OnOkClick", "wait UIGameTop");
            Assert.Equal("Stage_Tutorial", Application.loadedLevelName);
            PlayerRecord me;
            lock (store.Lock) me = store.Players.Values.Single(p => p.Accounts.Any(a => a.StartsWith(prefix)));
            // A new account reaches the tutorial with no characters on the client.
            Assert.Empty(GameDataMng.Inst.cur_player.avatars);

            // the tutorial's step shows the creator with no class chosen: OK asks for one and sends nothing
            Act(acts, "send Singleton LoadCharacterCreatorUI -1", "send UITutorialCharacterCreator OnClickBtnCreate");
            // The message box must exist and its labels must ask for a class, and no packet may be
            // queued.
            UIMessagebox box = World.Find<UIMessagebox>();
            Assert.Contains(box.GetComponentsInChildren<UILabel>(), l => l.text == "Choose a character first.");
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());

            // Toggle index 1 chooses class 102, as the next lines check on both client and server.
            Act(acts, "send UIMessagebox OnOkClick", "toggle ui_toggle[1] true", "send UITutorialCharacterCreator OnClickBtnCreate");
            Assert.True(Run(acts, () => GameDataMng.Inst.cur_player.avatars.Count == 1));
            Assert.Equal(102, GameDataMng.Inst.cur_player.cur_avatar_id);
            // Exactly one used slot (nonzero serial) holds character 102 on the server.
            lock (store.Lock) Assert.Single(me.Data.AvatarData, a => a.nSerial != 0 && a.nAvatarID == 102);

            Act(acts, "send UITutorialCharacterCreator OnClickBtnCancel", "wait UILobbyTop");
            Assert.Equal("Lobby", Application.loadedLevelName);
            Assert.Equal(102, GameDataMng.Inst.cur_player.cur_avatar_id);
            // the tutorial's creation and registration are recorded as done, so later stages are past the intro
            GameDataStruct._PLAYER_DATA mine = GameDataMng.Inst.my_player;
            // 1000 marks a tutorial as finished; waits for the client's two entries, then checks
            // the server's first two nTutorial entries.
            Assert.True(Run(acts, () => mine.tutorial_begin == 1000 && mine.tutorial_character_regist == 1000, 300));
            lock (store.Lock) Assert.Equal(new[] { 1000, 1000 }, me.Data.nTutorial.Take(2));
            World.NoErrors();
        }

        // A further character is bought at its shop row's price (the creator's confirmation runs ClickBtnOK_In_CharacterCreate):
        // refused while the gems are short, the player's once they cover it.
        [Fact]
        public void AFurtherCharacterIsBoughtAtItsShopPrice()
        {
            // Starts with 99 gems, which the test treats as short of the price.
            PlayerRecord me = Job10_PlayerData.LogIn(r => r.Data.nCash = 99);
            TutorialMng tutorial = TutorialMng.Inst;
            // The price comes from shop row 11 and is given to the tutorial manager before the
            // confirmation runs.
            int price = (int)TableManager.Inst.m_TABLE_SHOP.Find(11).fPriceValue;
            tutorial.SetUseGem(price);
            int code = 0;
            // A code of 0 means no reply yet, so the pump waits until the one-shot listener stores
            // the server's return code.
            SocketMng.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_AVATAR_ID, o => code = ((JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_AVATAR)o).nReturnCode);
            tutorial.ClickBtnOK_In_CharacterCreate(103);
            Assert.True(Job10_PlayerData.Pump(() => code != 0));
            // A refusal leaves the client with its one character and its 99 gems.
            Assert.Equal(JalbeRix.ErrorCode.ERROR_NEED_CASH, code);
            Assert.Single(GameDataMng.Inst.cur_player.avatars);
            Assert.Equal(99, GameDataMng.Inst.cur_player.cash);

            // Only the server record is changed, under its lock; the client learns the new amount
            // from the purchase reply.
            lock (World.Server.Store.Lock) me.Data.nCash = price + 5;
            code = 0;
            SocketMng.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_AVATAR_ID, o => code = ((JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_AVATAR)o).nReturnCode);
            tutorial.ClickBtnOK_In_CharacterCreate(103);
            Assert.True(Job10_PlayerData.Pump(() => code != 0));
            Assert.Equal(JalbeRix.common.SUCCESS, code);
            Assert.Contains(GameDataMng.Inst.cur_player.avatars.Values, a => a.nAvatarID == 103);
            // The 5 left shows the price was taken from price + 5, e.g. a price of 100: 105 - 100
            // = 5.
            Assert.Equal(5, GameDataMng.Inst.cur_player.cash);
            lock (World.Server.Store.Lock) Assert.Equal(2, me.Data.AvatarData.Count(a => a.nSerial != 0));
        }

        // The town tutorial's first step as a stage or lobby scene holds it: it points at the stage button, shows talks 1-2 and sends step 1.
        static TriggerTutorial Step(GameObject button)
        {
            // Built inactive so every field is set before the component is enabled;
            // FillInspectorFields supplies the references a scene would hold.
            var go = new GameObject("tutorial_town_1");
            go.SetActive(false);
            TriggerTutorial t = go.AddComponent<TriggerTutorial>();
            Host.Boot.FillInspectorFields(go, t);
            // Town tutorial, step 1, talks 1 to 2, run immediately and sent to the server.
            t.play_tutorial_state = TutorialMng.eTUTORIAL.TOWN;
            t.cur_state_index = 1;
            t.send_packet = true;
            t.m_bImmediately = true;
            t.use_lobby_state = false;
            t.target_object = button;
            t.arrow_direction = TriggerTutorial.ARROW_DIRECTION.DOWN;
            t.text_start_index = 1;
            t.text_end_index = 2;
            // No next object and no next or fail trigger, so the step ends on its own.
            t.next_func.target_obj_name = "";
            t.next_trigger = null;
            t.fail_trigger = null;
            return t;
        }

        [Fact]
        public void StepShowsItsTalkAndSendsItsProgress()
        {
            // Character creation and registration are marked done so the town tutorial is not
            // blocked.
            PlayerRecord me = TdLogin.LogIn(p =>
            {
                p.Data.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_CREATE] = 1000;
                p.Data.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_REGIST] = 1000;
            });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            var button = new GameObject("btn_stage");
            TriggerTutorial step = Step(button);
            step.gameObject.SetActive(true);

            var steps = GameDataMng.Inst.my_player.user_data.nTutorial;
            // The client's town entry reaches 1 first, then the server's record must match.
            Assert.True(TdLogin.Pump(() => steps[(int)TutorialMng.eTUTORIAL.TOWN] == 1));
            lock (World.Server.Store.Lock) Assert.Equal(1, me.Data.nTutorial[(int)TutorialMng.eTUTORIAL.TOWN]);

            UITalk talk = null;
            // The talk must be open and show the step's first talk within 100 frames.
            Assert.True(TdLogin.Pump(() => (talk = UIMng.Inst.GetUI<UITalk>(UIMng.UIID.TALK)) != null && talk.gameObject.activeInHierarchy && talk.txt_tutorial_talk.text == "Tap the highlighted button.", 100));
            UIArrow arrow = UIMng.Inst.GetUI<UIArrow>(UIMng.UIID.ARROW);
            Assert.True(arrow.gameObject.activeInHierarchy);
            World.NoErrors();
        }

        // The player's data as the game login leaves it, without the connection: the town tutorial at step town.
        static JalbeRix.Struct._USER_DATA Player(int town, int create = 1000)
        {
            // Loads the data without a connection; the player id 1001 matches my_player_id.
            string dir = World.Fresh(false);
            World.StoreCatalogue(dir);
            if (!TableManager.Inst.IsOpen())
            {
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.Open("Table");
            }
            var user = new JalbeRix.Struct._USER_DATA { dwPlayerID = 1001 };
            user.AvatarData[0] = new JalbeRix.Struct._AVATAR_DATA { nSerial = 1, nAvatarID = 101, nLevel = 1 };
            user.TeamData[0].nAvatar = 1;
            // create defaults to 1000 (finished); passing 0 leaves character creation in progress.
            user.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_CREATE] = create;
            user.nTutorial[(int)TutorialMng.eTUTORIAL.CHARACTER_REGIST] = 1000;
            user.nTutorial[(int)TutorialMng.eTUTORIAL.TOWN] = town;
            GameDataMng.Inst.my_player_id = 1001;
            GameDataMng.Inst.Init_USER_DATA(user);
            return user;
        }

        // A step that talks through the NPC talk shows its talks in the screen's label for a page by click, page by page;
        // the last one closes it.
        [Fact]
        public void NpcTalkShowsTheStepsTalks()
        {
            Player(0);
            TriggerTutorial step = Step(new GameObject("btn_stage"));
            // No packet, and the talk goes through the NPC talk screen instead of UITalk.
            step.send_packet = false;
            step.use_npc_talk = true;
            step.gameObject.SetActive(true);
            UINpcTalk talk = null;
            Assert.True(Frames(() => (talk = UIMng.Inst.GetUI<UINpcTalk>(UIMng.UIID.NPC_TALK)) != null && talk.gameObject.activeInHierarchy));
            // Page one shows talk 1; the next click shows talk 2, and on that last page the close
            // button is active.
            Assert.Equal("Tap the highlighted button.", talk.m_context[1].text);
            talk.OnClickBtnNext();
            Assert.Equal("Now choose where to go.", talk.m_context[1].text);
            Assert.True(talk.btn_close.gameObject.activeSelf);
            talk.OnClickClose();
            Assert.False(talk.gameObject.activeSelf);
            World.NoErrors();
        }

        // A step already reached, or one of a tutorial while another is still in progress, shows nothing and sends nothing.
        [Theory]
        [InlineData(1, 1000)]
        [InlineData(0, 0)]
        public void DoneOrBlockedStepDoesNotRun(int town, int create)
        {
            // Cases: town already at step 1, and town at 0 while character creation is still at 0.
            var user = Player(town, create);

            TriggerTutorial step = Step(new GameObject("btn_stage"));
            step.gameObject.SetActive(true);
            // Five frames give the step time to run; the checks require no talk, no queued packet
            // and an unchanged town entry.
            Engine.RunFrames(5);
            Assert.Null(UIMng.Inst.GetUI<UITalk>(UIMng.UIID.TALK));
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            Assert.Equal(town, user.nTutorial[(int)TutorialMng.eTUTORIAL.TOWN]);
            World.NoErrors();
        }

        // The scene's tutorial manager turns on the first of its steps whose flag holds; a step kept only locally
        // (no packet) records its progress in the player's data and shows its talk.
        [Fact]
        public void ManagerTurnsOnTheStepWhoseFlagHolds()
        {
            // The root stays inactive while both steps are placed under it, so the manager sees
            // them when it is enabled.
            var user = Player(0);
            var root = new GameObject("TriggerTutorialMng");
            root.SetActive(false);
            TriggerTutorial other = Step(new GameObject("btn_item"));
            other.play_tutorial_state = TutorialMng.eTUTORIAL.EQUIP_NEW_ITEM;
            TriggerTutorial town = Step(new GameObject("btn_stage"));
            town.send_packet = false;
            other.transform.parent = root.transform;
            town.transform.parent = root.transform;
            Host.Boot.FillInspectorFields(root, root.AddComponent<TriggerTutorialMng>());
            // Cleared after FillInspectorFields, so the manager runs with no arrow manager.
            root.GetComponent<TriggerTutorialMng>().trigger_arrow_mng = null;
            root.SetActive(true);

            Assert.False(other.gameObject.activeSelf);
            Assert.True(town.gameObject.activeSelf);
            UITalk talk = null;
            Assert.True(Frames(() => (talk = UIMng.Inst.GetUI<UITalk>(UIMng.UIID.TALK)) != null && talk.gameObject.activeInHierarchy));
            Assert.Equal("Tap the highlighted button.", talk.txt_tutorial_talk.text);
            // With send_packet off, the progress is written only into the local user data.
            Assert.Equal(1, user.nTutorial[(int)TutorialMng.eTUTORIAL.TOWN]);
            Assert.True(SocketMng.Inst.PacketManager.IsEmptySendPackets());
            World.NoErrors();
        }

        /// <summary>
        /// Like TdLogin.Pump but without sleeping and with 60 frames by default, for tests that
        /// have no connection to wait on.
        /// </summary>
        static bool Frames(Func<bool> done, int frames = 60)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
            }
            return done();
        }
    }
}
