/*
 * Connects the game to Facebook through the SDK's static FB class. It initializes the SDK on
 * demand, logs in, and fills the inherited account fields from a profile request. Callers learn
 * the login result before the profile and friend replies arrive. Friends are fetched page by page,
 * and each page is stored both locally and in the game-wide social manager. ResponseFriendList
 * runs once no further page is linked.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Newtonsoft.Json;

public class FacebookMng : MgSocial {

	#region overrid method
	public override JalbeRix.Enum.eAUTHTYPE socialType { 
		get{ 
			return JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK; 
		} 
	}

    /// <summary>
    /// When the SDK isn't initialized yet, activation waits for the Init completion callback.
    /// </summary>
    public static void ActiveApp() {
        if (FB.IsInitialized) {
            FB.ActivateApp();
        }
        else {
            FB.Init(() => {
                    FB.ActivateApp();
                });
        } 
    }


    //@ facebook 비동기형 앱초기화 + 로그인
    public override void InitSocial(System.Action<bool> listner) {
        // Init is asynchronous, so RequestLogin runs from its completion callback. Login below
        // follows the same path.
        if (FB.IsInitialized == false) {
            FB.Init(delegate {
                RequestLogin(listner);
            }, delegate(bool isGameShown) {
            });
        }
        else {
            RequestLogin(listner);
        }
    }

    //@ facebook 비동기형 앱초기화 + 로그인
    public override void Login(System.Action<bool> listner) {
        if (FB.IsInitialized == false) {
            FB.Init(delegate {
                RequestLogin(listner);
            }, delegate(bool isGameShown) {
            });
        }
        else {
            RequestLogin(listner);
        }
    }

    public override void Logout(System.Action listner) {

        // Without an initialized SDK or an open session, the SDK logout is skipped, but local
        // state is still reset and the listener still fires.
        if(FB.IsInitialized && FB.IsLoggedIn) {
            FB.Logout();
        }
        
        base.Logout(listner);

        if(listner != null) {
            listner();
        }
    }

    /// <summary>
    /// With a session already open, the listener gets true at once and only the profile is
    /// refreshed; friends are not re-requested. Otherwise the login dialog decides the result in
    /// its callback.
    /// </summary>
    void RequestLogin(System.Action<bool> listner) {
		if(FB.IsLoggedIn) {
			IsLogin = true;
			AccountID = FB.UserId;
            
            #region 다른api가 Permission없는 유저데이터를 요청하는바람에 Login Fail이 발생함.
            RequestMyProfile();
            #endregion

            if(listner != null) {
				listner(true);
			}
		}
		else {
			//모바일 로그인

			FB.Login("email,public_profile,user_friends", delegate(FBResult result) {
                // Only a non-empty error string counts as failure. A cancelled login has no error
                // and falls through, where IsLogin and the listener's value both come from
                // FB.IsLoggedIn and so end up false.
                if (result != null && string.IsNullOrEmpty(result.Error) == false) {
					if(listner != null) {
						listner(false);
					}
				}
				else {
					IsLogin = FB.IsLoggedIn;
					if( FB.IsLoggedIn ) {
						AccountID = FB.UserId;

                        #region RequestMyProfile 프로필 사진 URL을 1번만요청          
                        
                        //@ 내정보 및 이름,계정ID 갱신
                        RequestMyProfile();

                        //@ 가입자만 소유하는 데이터,즐겨찾기 대상,친구목록
                        RequestFriendList();

                        #endregion
                        
					}
					// This fires right after the profile and friend requests are sent, so Name,
					// Email and the friend list may still be empty when the listener runs.
					if(listner != null) {
						listner(FB.IsLoggedIn);
					}
				}
            });
		}
	}

    //@ 페이스북 프로필 요청(프로필사진 URL)
    void RequestMyProfile() {
        FB.API("/me?fields=id,name,email,picture.width(64).height(64)", Facebook.HttpMethod.GET, CallbackMyProfile);
    }

	void CallbackMyProfile(FBResult result) {
		if(result.Error != null) {
			return;
		}
        JsonStruct.fb_myprofile json = JsonConvert.DeserializeObject<JsonStruct.fb_myprofile>(result.Text);

		if(json != null) {
			Name = json.name;

            Email = json.email;

            // A missing picture key throws, which is caught so the next key can be tried. If both
            // fail, Profile keeps its earlier value and only the empty check below replaces it.
            try {
                Profile = json.picture["data"].url;
            }
            catch  {
                try {
                    Profile = json.picture["square"].url;
                }
                catch {
                }
            }
            if (string.IsNullOrEmpty(Profile) == true) {
                Profile = MgSocialMng.GetFacebookTextureUrl(AccountID, Profile, 64);
            }
            if (string.IsNullOrEmpty(Profile_Big) == true) {
                Profile_Big = MgSocialMng.GetFacebookTextureUrl(AccountID, string.Empty, 512);
            }
        }
	}

    public override void RequestFriendList() {
        mSocialFriendInfoList.Clear();

        FB.API("/me/friends?fields=name,id,picture.width(64).height(64)", Facebook.HttpMethod.GET, CallbackFriendList);
    }

    public override void RequestInstanceFriendList() {
         
        //@앱 설치를 사용하는 타겟블 친구들(앱다운 하지않는사람하고 게임안에서 친구할때 사용)
        FB.API("/me/taggable_friends?fields=name,id,picture.width(64).height(64)", Facebook.HttpMethod.GET, CallbackInstanceFriendList);
    }

    /// <summary>
    /// Handles one page of the friends reply. For example, a page of 25 entries with a next link
    /// adds 25 friends and requests the following page through CallbackFriendList, which re-enters
    /// here. The last page, or an empty one, triggers ResponseFriendList, while a null parse result
    /// ends the chain without it.
    /// </summary>
    void ParseFriends(string response) {

        JsonStruct.fb_friends json = JsonConvert.DeserializeObject<JsonStruct.fb_friends>(response);
        if (json != null) {
            if (json.data.Count > 0) {
                for (int i = 0; i < json.data.Count; i++) {
                    if (json.data[i] != null) {
                        MgSocialMng.SocialFriendBaseInfo friendinfo = new MgSocialMng.SocialFriendBaseInfo();
                        friendinfo._socialtype = JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK;
                        friendinfo._AccountID = json.data[i].id;
                        friendinfo._name = json.data[i].name;
                        friendinfo._tex_url = json.data[i].picture["data"].url;

                        SingletonBase<GameDataMng>.Inst.mSocialMng.AddSocialFriendBaseInfo(friendinfo);
                        mSocialFriendInfoList.Add(friendinfo);
                    }
                }

                if (json.paging != null && string.IsNullOrEmpty(json.paging.next) == false) {
                    string defaulturl = "https://graph.facebook.com/v2.0";
                    // FB.API takes a path, so as many leading characters as the base address
                    // string has are cut from the absolute next link, leaving the path and query.
                    string nextpage = json.paging.next.Remove(0, defaulturl.Length);
                    FB.API(nextpage, Facebook.HttpMethod.GET, CallbackFriendList);
                }
                else {
                    //대전 리스트만 갱신할때 사용
                    ResponseFriendList();
                }
            }
            else {
                //최초 갱신시 사용
                ResponseFriendList();

            }
        }
    }
    
	void CallbackFriendList(FBResult result) {
		if(result.Error != null) {
			return;
		}

        ParseFriends(result.Text);
    }


    void CallbackInstanceFriendList(FBResult result) {
        if (result.Error != null) {
            return;
        }
    }

    

    /// <summary>
    /// Only a string array of recipient IDs is sent; any other payload is ignored.
    /// </summary>
    public override void SendmessageSocial(object _iddata) {

        if(FB.IsInitialized) {
            string[] array = _iddata as string[];
            if(array==null)
                return;
            FB.AppRequest("드르와 드르와!!", array, null, null, null, "data는 뭐지?", "초대요청", null);
        }
        
    }

    /// <summary>
    /// Since redirect=false is always appended, the query is never empty and the ?g prefix is
    /// always added. For example, GetPictureURL("123", 64, 64) returns
    /// /123/picture?g&amp;width=64&amp;height=64&amp;redirect=false.
    /// </summary>
    public string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null) {
        string url = StringMng.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query += "&redirect=false";
        if (query != string.Empty) url += ("?g" + query);
        return url;
    }
    #endregion
}
