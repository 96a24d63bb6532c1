using ICSharpCode.SharpZipLib.Checksum;
using static JalbeRix.Enum;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class iPhoneGameCenterMng : MgSocial
{
    private static string ImageCacheRoot;

    static iPhoneGameCenterMng()
    {
        ImageCacheRoot = Application.persistentDataPath + "/ImageCache/";
    }

    /// <summary>
    /// Makes sure the image cache directory exists before any profile image is saved.
    /// </summary>
    private void Awake()
    {
        Social.Active = null;
        this.SetImageCacheRoot();
        Util.DirectoryCreate(ImageCacheRoot);
    }

    private void SetImageCacheRoot()
    {
    }

    public override void Login(Action<bool> listner)
    {
        this.RequestLogin(listner);
    }

    /// <summary>
    /// Game Center has no sign-out call here, so the listener is called at once after the base
    /// logout.
    /// </summary>
    public override void Logout(Action listner)
    {
        base.Logout(listner);
        if (listner != null)
        {
            listner();
        }
    }

    public override void InitSocial(Action<bool> listner)
    {
        this.RequestLogin(listner);
    }

    /// <summary>
    /// There are three outcomes: no local user reports false, an authenticated user is filled in at
    /// once, and any other user triggers Authenticate, with the listener called from its callback.
    /// AccountID is assigned before SaveProfileImage because the file name uses it.
    /// </summary>
    private void RequestLogin(Action<bool> listner)
    {
        if (Social.localUser == null)
        {
            if (listner != null)
            {
                listner(false);
            }
        }
        else if (Social.localUser.authenticated)
        {
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            base.IsLogin = true;
            base.AccountID = Social.localUser.id;
            base.Name = Social.localUser.userName;
            base.Email = string.Empty;
            base.Profile = this.SaveProfileImage();
            if (listner != null)
            {
                listner(true);
            }
        }
        else
        {
            Social.localUser.Authenticate(delegate (bool result) {
                if (result)
                {
                    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
                    this.IsLogin = true;
                    this.AccountID = Social.localUser.id;
                    this.Name = Social.localUser.userName;
                    this.Email = string.Empty;
                    this.Profile = this.SaveProfileImage();
                    if (listner != null)
                    {
                        listner(true);
                    }
                }
                else if (listner != null)
                {
                    listner(false);
                }
            });
        }
    }

    /// <summary>
    /// Returns an empty string when there is no image or JPEG encoding throws.
    /// </summary>
    private string SaveProfileImage()
    {
        string str = string.Empty;
        if ((Social.localUser != null) && (Social.localUser.image != null))
        {
            byte[] bytes = null;
            try
            {
                bytes = Social.localUser.image.EncodeToJPG();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                Crittercism.LogHandledException(exception);
                return str;
            }
            if (bytes != null)
            {
                // The CRC32 of the JPEG bytes goes into the file name. An unchanged avatar maps to
                // an existing file and is not rewritten, while a changed avatar gets a new file.
                Crc32 crc = new Crc32();
                crc.Update(bytes);
                if (ImageCacheRoot.CompareTo(string.Empty) == 0)
                {
                    this.SetImageCacheRoot();
                }
                Util.DirectoryCreate(ImageCacheRoot);
                // The file name is the account id, then the checksum, then .jpg, placed under
                // ImageCacheRoot.
                string path = StringMng.Format("{0}{1}.{2}.jpg", new object[] { ImageCacheRoot, base.AccountID, crc.Value });
                if (!File.Exists(path))
                {
                    Util.FileWriteAllBytes(path, bytes, "SaveProfileImageFail");
                }
                str = "file://" + path;
            }
        }
        return str;
    }

    public override eAUTHTYPE socialType
    {
        get
        {
            return eAUTHTYPE.AUTHTYPE_GAMECENTER;
        }
    }
}
