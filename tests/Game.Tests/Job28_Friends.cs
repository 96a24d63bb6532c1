/*
 * Drives the friends screen, hearts, account linking and profile pictures against the local game
 * server. Each test registers players straight into the server's store, acts through the client's
 * UI or managers, and checks both sides. The shared store is read under its lock, and `Pump`
 * advances the engine until a condition holds. `Request` sets up a friend request that pal sent to
 * me, optionally withdrawn, and answers it through the requests tab, so the accept and withdraw
 * tests differ only in what the server still holds.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using static JalbeRix.Enum;

namespace Game.Tests
{
    public class Job28_Friends
    {
        /// <summary>
        /// Checks the condition before each frame and once more after the last, so a condition that
        /// turns true on the final frame still counts. Given `() =&gt; false`, it becomes a fixed
        /// wait of that many frames, with a 2 ms sleep after each one.
        /// </summary>
        static bool Pump(Func<bool> done, int frames = 3000)
        {
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Engine.RunFrames(1);
                Thread.Sleep(2);
            }
            return done();
        }

        static PlayerRecord Player(string nick, string account)
        {
            // An 8-hex random suffix goes on both the account and the nickname, so repeated runs
            // against the same store never hit an existing account or name; `Register` must
            // succeed, as the assert checks.
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            PlayerRecord p = World.Server.Store.Register(Store.AccountKey((int)eAUTHTYPE.AUTHTYPE_DEVICE, account + unique), nick + unique, out int code);
            Assert.NotNull(p);
            return p;
        }

        static PlayerRecord SignIn(string nick)
        {
            // Starts a fresh world and points the client at the server's web port, but sets the
            // player ids directly instead of running a login.
            string dir = World.Fresh();
            // What the patch leaves on the device: the asset catalogue that ResourceManager opens.
            World.StoreCatalogue(dir);
            PlayerRecord me = Player(nick, nick + "-dev");
            JsProtocol.url = "http://127.0.0.1:" + World.Server.WebPort;
            GameDataMng.Inst.my_player_id = me.Id;
            GameDataMng.Inst.cur_player_id = me.Id;
            return me;
        }

        // The friends screen of "me" with pal's request listed on its requests tab, and the request's row there; withdrawn: pal
        // takes the request back before the answer.
        static (PlayerRecord me, PlayerRecord pal, FriendInfoMng mng, UIFriendInfo_Permition row) Request(bool withdrawn)
        {
            PlayerRecord me = SignIn("td_me");
            PlayerRecord pal = Player("td_pal", "td_pal-dev");
            // Putting pal's id in me's invites is what makes the server report a pending request
            // from pal to me.
            lock (World.Server.Store.Lock) me.Invites.Add(pal.Id);

            var list = UIMng.Inst.OpenUI<UIFriendlist>(UIMng.UIID.FRIEND_LIST);
            FriendInfoMng mng = GameDataMng.Inst.mFriendInfoMng;
            Assert.True(Pump(() => mng.IsFriend(FriendInfoMng.FriendType.FT_PERMIT, pal.Id)));
            Assert.True(mng.IsNewFriendRequest());

            // Switches to the requests tab, where the single row must be pal's, with its accept
            // button showing.
            list.mTBFollow.value = true;
            UIFriendInfo_Permition row = list.mUIPermit_table.GetComponentsInChildren<UIFriendInfo_Permition>().Single();
            Assert.Equal(pal.Nickname, row.mName.text);
            Assert.True(row.mBtPermit.gameObject.activeSelf);
            // The invite is cleared only after the row is on screen, so the client still offers
            // the accept while the server no longer has the request.
            if (withdrawn)
                lock (World.Server.Store.Lock) me.Invites.Clear();

            row.OnPermit();
            Engine.RunFrames(2);
            // `Single` fails if the accept shows no confirmation, or shows more than one active
            // box.
            UIMessagebox box = UnityEngine.Object.FindObjectsOfType<UIMessagebox>().Single(b => b.gameObject.activeInHierarchy);
            box.OnOkClick();
            return (me, pal, mng, row);
        }

        // The friends screen finds a player by name and its row of him sends him a friend request.
        [Fact]
        public void AFoundPlayerIsSentARequest()
        {
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The sign-in callback reuses an account already stored under the key, and registers
            // it only when none exists.
            PlayerRecord me = World.SignIn(key => World.Server.Store.FindAccount(key) ?? World.Server.Store.Register(key, "td_ask" + unique, out int rc));
            PlayerRecord pal = Player("td_asked", "td_asked-dev");
            var list = UIMng.Inst.OpenUI<UIFriendlist>(UIMng.UIID.FRIEND_LIST);
            Engine.RunFrames(2);
            list.mFriendFind_NickName.GetComponent<UIInput>().value = pal.Nickname;
            list.OnClickFriendFind();
            UIFriendInfo_Recommend row = null;
            Assert.True(Pump(() => (row = list.mUIRecommend_table.GetComponentsInChildren<UIFriendInfo_Recommend>().SingleOrDefault()) != null));
            Assert.Equal(pal.Nickname, row.mName.text);

            row.OnInvite();
            // The request must land on the server as me's id in pal's invites, and not only in the
            // client's list.
            Assert.True(Pump(() => { lock (World.Server.Store.Lock) return pal.Invites.Contains(me.Id); }));
            Assert.True(Pump(() => GameDataMng.Inst.mFriendInfoMng.IsFriend(FriendInfoMng.FriendType.FT_REQUEST, pal.Id)));
            World.NoErrors();
        }

        [Fact]
        public void FriendRequestIsAcceptedThroughTheApi()
        {
            var (me, pal, mng, row) = Request(false);
            Assert.True(Pump(() => mng.IsFriend(FriendInfoMng.FriendType.FT_GAME, pal.Id)));
            Assert.False(mng.IsFriend(FriendInfoMng.FriendType.FT_PERMIT, pal.Id));
            lock (World.Server.Store.Lock)
            {
                Assert.Contains(pal.Id, me.Friends);
                Assert.Contains(me.Id, pal.Friends);
                Assert.Empty(me.Invites);
            }
            World.NoErrors();
        }

        // A heart is kept as the client reads gifts back: a social gift whose time ends the day's wait. After a new start (the
        // login's gift list) the friend still waits, and a second heart meanwhile is refused.
        [Fact]
        public void AHeartWaitsItsDayAlsoAfterANewStart()
        {
            PlayerRecord pal = Player("td_pal", "td_pal-dev");
            // Makes the two players friends on both sides before the login, so a heart can be sent
            // at once.
            PlayerRecord me = TdLogin.LogIn(p => { p.Friends.Add(pal.Id); pal.Friends.Add(p.Id); });
            UIMng.Inst.SendHeart(pal.Nickname, pal.Id);
            Assert.True(Pump(() => { lock (World.Server.Store.Lock) return me.Gifts.Count == 1; }));
            // The stored gift object is kept so the later check can prove that no second heart
            // replaced or joined it.
            JsonStruct.GiifInfo heart = me.Gifts[0];
            // With the client's gifts cleared, the friend's wait can only come from the gift list
            // that the server sends back.
            GameDataMng.Inst.mGiftInfo.Clear();
            GameDataMng.Inst.RequestGifts();
            Assert.True(Pump(() => UIMng.Inst.FriendHeartExpireTime(pal.Id) != ""));
            // A heart just sent leaves just under a day to wait, so the hours part of the
            // remaining time reads 23.
            Assert.StartsWith("23:", UIMng.Inst.FriendHeartExpireTime(pal.Id));
            UIMng.Inst.SendHeart(pal.Nickname, pal.Id);
            // Nothing is expected to arrive, so this only gives a refused second heart time to
            // show up if it were stored.
            Pump(() => false, 60);
            lock (World.Server.Store.Lock) Assert.Same(heart, me.Gifts.Single());
        }

        [Fact]
        public void WithdrawnRequestIsNotAccepted()
        {
            var (me, pal, mng, row) = Request(true);
            // A fixed wait, because a successful acceptance would have to appear within it to fail
            // the checks below.
            Pump(() => false, 150);
            Assert.False(mng.IsFriend(FriendInfoMng.FriendType.FT_GAME, pal.Id));
            lock (World.Server.Store.Lock) Assert.Empty(me.Friends);
            World.NoErrors();
        }

        [Fact]
        public void AccountLinkIsAdded()
        {
            PlayerRecord me = SignIn("td_acc");
            UISetting setting = UIMng.Inst.OpenUI<UISetting>(UIMng.UIID.SETTING, true, true);
            UIAccountBtn btn = setting.GetComponentsInChildren<UIAccountBtn>().Single(b => b.m_Type == eAUTHTYPE.AUTHTYPE_FACEBOOK);
            Engine.RunFrames(1);
            Assert.True(btn.m_State[(int)UIAccountBtn.TYPE.ACTION].activeSelf);

            btn.OnClickLogin();
            Engine.RunFrames(2);
            btn.m_ActivatePanel.GetComponent<UIAccountControl>().OnConnect();
            // Linked accounts are stored as the numeric auth type followed by a colon, so this
            // prefix finds a Facebook link whatever the account part is.
            string prefix = (int)eAUTHTYPE.AUTHTYPE_FACEBOOK + ":";
            Assert.True(Pump(() => { lock (World.Server.Store.Lock) return me.Accounts.Any(a => a.StartsWith(prefix)); }));
            Assert.True(GameDataMng.Inst.mSocialMng.IsAuthentication(eAUTHTYPE.AUTHTYPE_FACEBOOK));
            World.NoErrors();
        }

        // A friend signed in with the social network shows its profile picture: DownloadTextureMng fetches the URL that the
        // friend's data gives from the server stand-in; a picture the server does not have comes back empty.
        [Fact]
        public void AFriendsProfilePictureDownloads()
        {
            SignIn("td_face");
            string account = Guid.NewGuid().ToString("N").Substring(0, 12);
            World.Server.Store.Register(Store.AccountKey((int)eAUTHTYPE.AUTHTYPE_FACEBOOK, account), "td_fb" + account.Substring(0, 6), out int code);
            var pal = new JsonStruct.SimpleFriendInfo { authtype = (uint)eAUTHTYPE.AUTHTYPE_FACEBOOK, account = account };
            var stranger = new JsonStruct.SimpleFriendInfo { authtype = (uint)eAUTHTYPE.AUTHTYPE_FACEBOOK, account = "unknown" + account };
            Texture face = null, none = null;
            bool done = false, missing = false;
            // Both downloads start before pumping, and the pump waits for both callbacks, the
            // known account's and the unknown one's.
            GameDataMng.Inst.mTextureMng.GetTexture(pal.GetTextureUrl(), pal.GetTextureUrl(), (url, tex) => { face = tex; done = true; });
            GameDataMng.Inst.mTextureMng.GetTexture(stranger.GetTextureUrl(), stranger.GetTextureUrl(), (url, tex) => { none = tex; missing = true; });
            Assert.True(Pump(() => done && missing));
            // The known account's picture comes back 64 pixels wide, while the unknown account's
            // comes back null.
            Assert.Equal(64, face.width);
            Assert.Null(none);
            World.NoErrors();
        }
    }
}
