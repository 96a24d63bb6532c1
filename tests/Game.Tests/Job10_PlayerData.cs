/*
 * Tests the player data the game holds after a full sign-in, and what follows it: a reboot, the
 * ticket timer and the friend lists. LogIn resets the world, signs in the device account, replaces
 * that account's stored player with a new one holding a single level-1 avatar in the first team
 * slot, lets the caller change it, then boots the game and steps frames until the lobby reaches
 * GameProcess. Pump and LogIn are internal, so the other test classes use them.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job10_PlayerData
    {
        /// <summary>
        /// Returns whether done became true within the given number of frames; the asset-bundle and
        /// HTTP tests use it through their own Pump.
        /// </summary>
        internal static bool Pump(Func<bool> done, int frames = 3000) => World.Pump(done, frames, 1);

        // The whole start as the player goes through it: a device account signed in before (AuthStates) with the game data
        // from then, the server knowing that account, Intro -> Login -> Patch -> session socket -> game socket (LOGIN_2) ->
        // GameProcess. fill sets the player's stored data before the server sends it.
        internal static GameServer.PlayerRecord LogIn(Action<GameServer.PlayerRecord> fill = null)
        {
            World.StoreCatalogue(World.Fresh());
            UnityEngine.Object.DestroyImmediate(TableManager.Inst); // a new run starts with no tables loaded
            bool? signed = null;
            GameDataMng.Inst.mSocialMng.Login(JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE, r => signed = r);
            Assert.True(Pump(() => signed != null) && signed.Value);
            GameServer.Store store = World.Server.Store;
            string key = GameServer.Store.AccountKey((int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE, GameDataMng.Inst.mSocialMng.MainSocial().AccountID);
            // A player left under this device key by an earlier test is removed first, so every
            // call starts from a newly registered record.
            GameServer.PlayerRecord old = store.FindAccount(key);
            if (old != null) lock (store.Lock) store.Players.Remove(old.Id);
            // "P" and eight GUID hex characters give each run a nickname of its own.
            GameServer.PlayerRecord p = store.Register(key, "P" + Guid.NewGuid().ToString("N").Substring(0, 8), out _);
            // The one avatar gets serial 1 and is put in team slot 0; NextSerial of 2 is the
            // serial after it.
            p.Data.AvatarData[0].nSerial = 1;
            p.Data.AvatarData[0].nAvatarID = 101;
            p.Data.AvatarData[0].nLevel = 1;
            p.Data.TeamData[0].nAvatar = 1;
            p.NextSerial = 2;
            // fill runs after these defaults and before the boot, so it can override them and the
            // server sends what it set; for example, the first test raises the level from 1 to 7.
            fill?.Invoke(p);
            Host.Boot.Start();
            // the logo's animation event ends the Intro
            Assert.True(Pump(() =>
            {
                Intro intro = World.Find<Intro>();
                if (intro != null && Time.frameCount > 3) intro.OnJalberixFinish();
                // Both conditions are needed: the socket state alone could reach GameProcess
                // before the Lobby scene is loaded.
                return SocketMng.Get != null && SocketMng.Get.behaviorState == SocketMng.BehaviorState.GameProcess && Application.loadedLevelName == "Lobby";
            }, 15000), "no GameProcess: scene " + Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            return p;
        }

        [Fact]
        public void LoginUserDataFillsThePlayer()
        {
            uint friend = 0;
            GameServer.PlayerRecord p = LogIn(r =>
            {
                r.Data.nGold = 1234;
                r.Data.nCash = 56;
                r.Data.AvatarData[0].nLevel = 7;
                // The gift's sender id is the player's id plus 100, and the test later looks the
                // gift up by that same id.
                friend = r.Id + 100;
                r.Gifts.Add(new JsonStruct.GiifInfo { playerid = r.Id, friendid = friend, gifttype = (int)JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_FRIEND, gifttime = DateTime.Now.AddHours(1).ToString() });
            });
            GameDataMng game = GameDataMng.Inst;
            Assert.Equal(p.Id, (uint)game.my_player_id);
            Assert.Equal(p.Id, (uint)game.cur_player_id);
            Assert.Equal(p.Nickname, game.cur_player.nick_name);
            Assert.Equal(1234, game.cur_player.gold);
            Assert.Equal(56, game.cur_player.cash);
            // The avatar given serial 1 in LogIn is read at key 1.
            Assert.Equal(7, game.cur_player.avatars[1].nLevel);
            // the gifts asked for at login arrive over HTTP
            Assert.True(Pump(() => game.GetPlayerGiftInfo(friend, JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_FRIEND) != null));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RebootReturnsToIntroAndClearsPrefsOnlyWhenAsked(bool removeAllData)
        {
            LogIn();
            Assert.True(PlayerPrefs.HasKey("AuthStates"));
            GameDataMng.Inst.Reboot(removeAllData);
            // Only 20 frames are allowed here.
            Assert.True(Pump(() => Application.loadedLevelName == "Intro", 20));
            Engine.Step();
            Assert.Equal(!removeAllData, PlayerPrefs.HasKey("AuthStates"));
            // every root object went, the socket manager with them: a new one starts from Initialize
            Assert.Equal(SocketMng.BehaviorState.Initialize, SocketMng.Inst.behaviorState);
            Assert.NotNull(World.Find<Intro>());
        }

        [Fact]
        public void TheTimerGivesBackATicketWhenItsTimeComes()
        {
            LogIn(r =>
            {
                r.Data.nTicket = 0;
                r.Data.nTicketMax = 5;
                // With 0 of 5 tickets and a ticket time of 1, one ticket comes back within the
                // 4000-frame wait.
                r.Data.nTicketTime = 1;
            });
            GameDataStruct._PLAYER_DATA me = GameDataMng.Inst.cur_player;
            Assert.True(Pump(() => me.user_data.nTicket == 1, 4000));
            // the next one is a whole period away
            Pump(() => false, 60);
            // The count still reads 1 after another 60 frames, so the next refill takes longer
            // than those frames.
            Assert.Equal(1, me.user_data.nTicket);
        }

        [Fact]
        public void TheFriendListAskedForAtLoginSortsFriendsInvitationsAndRequests()
        {
            GameServer.Store store = World.Server.Store;
            // Each helper player gets a "5:" account key and a nickname, both made unique with a
            // GUID and starting with its tag.
            GameServer.PlayerRecord Other(string tag) => store.Register("5:" + tag + Guid.NewGuid().ToString("N"), tag + Guid.NewGuid().ToString("N").Substring(0, 8), out _);
            GameServer.PlayerRecord friend = Other("f"), inviter = Other("i"), invited = Other("r");
            GameServer.PlayerRecord me = LogIn(r =>
            {
                r.Friends.Add(friend.Id);
                friend.Friends.Add(r.Id);
                r.Invites.Add(inviter.Id);   // waits for my answer
                invited.Invites.Add(r.Id);   // my own invitation
            });
            FriendInfoMng friends = GameDataMng.Inst.mFriendInfoMng;
            Assert.True(Pump(() => friends.GetFriend(FriendInfoMng.FriendType.FT_GAME, friend.Id) != null));
            Assert.Equal(friend.Nickname, friends.GetFriend(FriendInfoMng.FriendType.FT_GAME, friend.Id).nickname);
            Assert.NotNull(friends.GetFriend(FriendInfoMng.FriendType.FT_PERMIT, inviter.Id));
            Assert.NotNull(friends.GetFriend(FriendInfoMng.FriendType.FT_REQUEST, invited.Id));
            // An inviter that is waiting for an answer shows up under FT_PERMIT, not under
            // FT_GAME.
            Assert.Null(friends.GetFriend(FriendInfoMng.FriendType.FT_GAME, inviter.Id));
            // The three helper players are removed from the shared store so they do not appear in
            // later tests.
            lock (store.Lock) foreach (var o in new[] { friend, inviter, invited }) store.Players.Remove(o.Id);
        }
    }
}
