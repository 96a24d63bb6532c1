using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

/// <summary>
/// 도전과제
/// 로그인
/// 리더보드
/// </summary>
public class AchievementsManager : SingletonBase<AchievementsManager>
{
    static readonly string IsAuthenticate = "AchievemnetsAuthenticate";
    static readonly string IsFirst        = "AchievemnetsFirst";
    // Google Play services: the native plugin tells on Android; elsewhere there is no services package to check, the Play
    // Games plugin answers for itself and is made the Social platform, as Login makes it on Android.
    static bool IsGoogleServices()
    {
        if (NativeManager.Inst.IsGoogleServices())
            return true;
        if (Application.platform == RuntimePlatform.Android)
            return false;
        PlayGamesPlatform.Activate();
        return true;
    }

    /// <summary>
    /// Tries a Google sign-in on the first run, or whenever the last sign-in succeeded. After a
    /// declined attempt it stays off until Login is called again.
    /// </summary>
    public void Initialiaztion()
    {
        int authenticate = UnityEngine.PlayerPrefs.GetInt(IsAuthenticate, 0);
        int first        = UnityEngine.PlayerPrefs.GetInt(IsFirst, 0);

        if (first == 0 || authenticate != 0)
        {
            // 구글 로그인
            if(IsGoogleServices())
            {
                Login(null);
            }

            UnityEngine.PlayerPrefs.SetInt(IsFirst, 1);
            UnityEngine.PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The listener gets false and Play Services setup is started when Google services are not
    /// available.
    /// </summary>
    public void Login(Action<bool> linster)
    {
        // 서비스 가능 여부 확인
        if (!IsGoogleServices())
        {
            if (linster != null) linster(false);
            NativeManager.Inst.SetupGooglePlayServices();
            return;
        }

        // Authenticate and register a ProcessAuthentication callback
        ///사용자가 게임에 대한 액세스 권한을 부여/-불허.
        ///시스템 트레이로 인증 프로세스는 트리거(게임 중앙 / 통합 인증 서비스)
        if (!UnityEngine.Social.localUser.authenticated)
        {
            UnityEngine.Social.localUser.Authenticate((result) =>
            {
                // Saves the outcome so that Initialiaztion on later runs knows whether to sign in
                // automatically.
                UnityEngine.PlayerPrefs.SetInt(IsAuthenticate, result == false ? 0 : 1);
                UnityEngine.PlayerPrefs.Save();

                if (linster != null) linster(result);
            });
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt(IsAuthenticate, 1);
            UnityEngine.PlayerPrefs.Save();

            if (linster != null) linster(true);
        }    
    }
    
    // 도전과제
    public void ShowAchievements()
    {
        // 도전과제 갱신
        GameDataMng.Inst.ReflashAchievement(null);

        // 서비스 가능 여부 확인
        if (!IsGoogleServices())
        {
            NativeManager.Inst.SetupGooglePlayServices();
            return;
        }

        // Authenticate and register a ProcessAuthentication callback
        ///사용자가 게임에 대한 액세스 권한을 부여/-불허.
        ///시스템 트레이로 인증 프로세스는 트리거(게임 중앙 / 통합 인증 서비스)
        if (!UnityEngine.Social.localUser.authenticated)
        {
            // This callback is run by Login's own callback, so the flag is saved twice with the
            // same value.
            Action<bool> authenticateAction = new Action<bool>((result) =>
            {
                UnityEngine.PlayerPrefs.SetInt(IsAuthenticate, result == false ? 0 : 1);
                UnityEngine.PlayerPrefs.Save();

                // 도전과제 보기
                if (result == true)
                    UnityEngine.Social.ShowAchievementsUI();
            });
            Login(authenticateAction);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt(IsAuthenticate, 1);
            UnityEngine.PlayerPrefs.Save();

            // 도전과제
            UnityEngine.Social.ShowAchievementsUI();
        }
    }


    /// <summary>
    /// Only works when signed in and Point &gt; 0. bAbsolute treats Point as total steps; when it
    /// is false, Point is added to CurrentSteps.
    /// </summary>
    public void SetAchievement(string achID, int State, int Point, bool bAbsolute = true)
    {
        if (string.IsNullOrEmpty(achID)) return;
        if (UnityEngine.Social.localUser == null) return;
        if (UnityEngine.Social.localUser.authenticated == false) return;
        if (Point <= 0) return;

        Achievement acheteveData = PlayGamesPlatform.Instance.GetAchievement(achID);
        if (acheteveData == null) return;

        if (acheteveData.IsIncremental)
        {
            int progress = 0;
            if (bAbsolute == true)
            {
                progress = Point;
            }
            else
            {
                progress = acheteveData.CurrentSteps + Point;
            }
            // IncrementAchievement adds steps, so the steps between CurrentSteps and progress are
            // passed.
            int stepsToAdd = progress - acheteveData.CurrentSteps;
            PlayGamesPlatform.Instance.IncrementAchievement(achID, stepsToAdd, (success) =>
            {
                if (success == true)
                {

                }
            });
        }
        else
        {
            // A non-incremental achievement is unlocked in full at 100 whenever State is not zero.
            if (State != 0)
            {
                Social.ReportProgress(achID, 100.0, (success) =>
                {
                    if (success == true)
                    {

                    }
                });
            }
        }
    }

    public void LeaderBoardReport(string lbID, int score)
    {
        if (string.IsNullOrEmpty(lbID)) return;
        if (Social.localUser != null && Social.localUser.authenticated == true)
        {
            GoogleReportScore(lbID, score);
        }
    }
    private void GoogleReportScore(string lbID, int score)
    {
        if (UnityEngine.Social.localUser == null) return;
        if (UnityEngine.Social.localUser.authenticated == false) return;
        if (string.IsNullOrEmpty(lbID)) return;
        // Scores of zero or less are never reported.
        if (score <= 0) return;

        Social.ReportScore(score, lbID, (success) =>
        {
            if (success == true)
            {

            }
        });
    }

    public void ShowLeaderboardUI()
    {
        // Signs in first when needed and shows the leaderboard only after a successful sign-in.
        if (UnityEngine.Social.localUser.authenticated == false)
        {
            Action<bool> authenticateAction = new Action<bool>((success) =>
            {
                if (success == true)
                {
                    // 리더보드 보기
                    UnityEngine.Social.ShowLeaderboardUI();
                }
            });
            Login(authenticateAction);
        }
        else
        {
            // 리더보드 보기
            UnityEngine.Social.ShowLeaderboardUI();
        }
    }
}
