using System;
using System.Threading;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Job08_HttpApi
    {
        static bool Pump(Func<bool> done) => Job10_PlayerData.Pump(done);

        // A logged-in player, the HTTP API base set from the chosen server's WEB point, as Login/ServerPanel set it.
        static GameServer.PlayerRecord Setup()
        {
            GameServer.PlayerRecord me = Job10_PlayerData.LogIn();
            Assert.Equal("http://127.0.0.1:" + World.Server.WebPort, JsProtocol.url);
            LocalizationManager.CurrentLanguage = "English";
            return me;
        }

        [Fact]
        public void AnErrorCodeShowsItsTableMessage()
        {
            var a = Setup();
            bool allowed = false;
            // no invitation from a player that does not exist: the stand-in answers ERROR_LOGIN_NOTEXIST_PLAYER (-202)
            JsProtocol.Inst.StartCoroutine(JsProtocol.RequestFriendPermit(new { playerid = a.Id, friendid = 1u }, () => allowed = true));
            Assert.True(Pump(() => UIMessageboxMng.Inst.IsOpen()));
            Assert.False(allowed);
            var box = World.Find<UIMessagebox>();
            Assert.Equal("No such player.", box.m_txt_Msg.text);
            Assert.Equal("Error", box.m_txt_Title.text);
        }

        // A further character bought short of gems (the lobby's creator sends BUY_AVATAR): the stand-in refuses with
        // ERROR_NEED_CASH (-354) and the refusal shows its table's text.
        [Fact]
        public void ABuyAvatarShortOfGemsShowsItsText()
        {
            Job11_UIFramework.SignIn(d => d.nCash = 0);
            UIMng.Inst.OpenUI<UICharacterCreator>(UIMng.UIID.CHARACTER_CREATOR, true, true).OnClickCreate();
            Assert.True(Pump(() => UIMessageboxMng.Inst.IsOpen()));
            Assert.Equal("You don't have enough gems.", World.Find<UIMessagebox>().m_txt_Msg.text);
            Assert.Single(GameDataMng.Inst.cur_player.avatars);
        }

        // The settings' account page links a Facebook sign-in that another player already holds: the stand-in answers -1005
        // and the refusal shows its table's text.
        [Fact]
        public void AUsedAccountLinkShowsItsText()
        {
            Setup();
            string account = "linked-" + Guid.NewGuid().ToString("N");
            string before = Environment.GetEnvironmentVariable("UNITY_STANDIN_ACCOUNT_ID");
            Environment.SetEnvironmentVariable("UNITY_STANDIN_ACCOUNT_ID", account);
            try
            {
                FB.Logout(); // an earlier test's sign-in dropped: signed in afresh, as that account
                World.Server.Store.Register(GameServer.Store.AccountKey((int)JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK, account), "Other" + account.Substring(7, 8), out _);
                UIMng.Inst.OpenUI<UISetting>(UIMng.UIID.SETTING, true, true);
                GameObject.Find("Account_Facebook").GetComponent<UIAccountBtn>().OnClickLogin();
                Engine.RunFrames(2);
                World.Find<UIAccountControl>().OnConnect();
                Assert.True(Pump(() => UIMessageboxMng.Inst.IsOpen()));
                Assert.Equal("This account is already linked to another player.", World.Find<UIMessagebox>().m_txt_Msg.text);
                Engine.RunFrames(40);
                World.NoErrors();
            }
            finally
            {
                GameDataMng.Inst.mSocialMng.Logout(JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK, null);
                Environment.SetEnvironmentVariable("UNITY_STANDIN_ACCOUNT_ID", before);
            }
        }

        [Theory]
        [InlineData(1, null)]                  // success: nothing shown
        [InlineData(0, null)]                  // FAIL is not an error code
        [InlineData(-99999, "Error (-99999)")] // a code with no table row shows its number
        public void CheckErrorCodeShowsOnlyNegativeCodes(int code, string shown)
        {
            Setup();
            SocketMng.Inst.PacketManager.checkErrorCode(0, code);
            Engine.Step();
            Assert.Equal(shown != null, UIMessageboxMng.Inst.IsOpen());
            if (shown != null)
                Assert.Equal(shown, World.Find<UIMessagebox>().m_txt_Msg.text);
        }
    }
}
