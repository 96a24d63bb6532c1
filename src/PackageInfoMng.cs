/*
 * Holds shop package data fetched from the server and caches each package's image on disk. The
 * Request methods start JsProtocol coroutines. The Parse methods turn JSON text into the lists:
 * Package entries go to m_PackageList and PackageInfo entries to m_PackageInfoList. Purchased
 * packages are removed from m_PackageInfoList, and ids to remove are collected in
 * m_PackageRemoveList. Each parsed package starts a RequestImage coroutine, which reuses the
 * cached file if it exists; otherwise it downloads the image, encodes it to JPG and writes it,
 * with one retry. isOpenPackage and OpenPackageTime decide whether a package is shown now.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using static JsonStruct;
using Newtonsoft.Json;

public class PackageInfoMng : MonoBehaviour
{
    #region Get, Set 변수입니다.
    
    /// <summary>
    /// Filled only by ParseShopPackage, which appends and never clears, so ids build up across
    /// calls and may repeat.
    /// </summary>
    public List<uint> m_PackageRemoveList = new List<uint>();
    /// <summary>
    /// Keyed by packageid; cleared at the start of every ParsePackage call.
    /// </summary>
    public Dictionary<uint, JsonStruct.Package> m_PackageList = new Dictionary<uint, JsonStruct.Package>();
    /// <summary>
    /// Keyed by packageid; ParsePackageTableList rebuilds it, and ParsePackageList and
    /// RemovePackage shrink it.
    /// </summary>
    public Dictionary<uint, JsonStruct.PackageInfo> m_PackageInfoList = new Dictionary<uint, JsonStruct.PackageInfo>(); // 구매 가능 리스트
    public Dictionary<uint, JsonStruct.PackageInfo> m_PackageUseList = new Dictionary<uint, JsonStruct.PackageInfo>(); // 적용 되어 있는 리스트. 과금 연동 하지 않고 사용함.
    /// <summary>
    /// Orders by visible, ascending; List.Sort is not stable, so packages with equal visible values
    /// may come out in any order.
    /// </summary>
    public class Comparer : IComparer<JsonStruct.PackageInfo>
    {
        public int Compare(JsonStruct.PackageInfo x, JsonStruct.PackageInfo y)
        {
            return x.visible.CompareTo(y.visible);
        }
    }

    public delegate void Func_Response(bool bReset = true);

    #endregion
    
    #region 해당 스크립트에서 사용되는 함수 입니다.

    /// <summary>
    /// The first package seen for an id is kept, and later duplicates are ignored. A null list is
    /// recreated, so the method still works after the field is set to null.
    /// </summary>
    public void AddPackage(JsonStruct.Package package)
    {
        if (package == null)
            return;

        if (m_PackageList == null)
        {
            m_PackageList = new Dictionary<uint, Package>();
        }

        if (!m_PackageList.ContainsKey(package.packageid))
        {
            m_PackageList.Add(package.packageid, package);
        }
    }
    /// <summary>
    /// Same first-wins rule, applied to PackageInfo entries.
    /// </summary>
    public void AddPackage(JsonStruct.PackageInfo package)
    {
        if (package == null)
            return;

        if (m_PackageInfoList == null)
        {
            m_PackageInfoList = new Dictionary<uint, JsonStruct.PackageInfo>();
        }

        if (!m_PackageInfoList.ContainsKey(package.packageid))
        {
            m_PackageInfoList.Add(package.packageid, package);
        }
    }
    // 패키지 삭제.
    public bool RemovePackage(JsonStruct.PackageInfo package)
    {
        if(package == null)
        {
            return false;
        }
        return RemovePackage(package.packageid);
    }
    /// <summary>
    /// Returns false both when the id was absent and when the list is null; the two cases are not
    /// told apart.
    /// </summary>
    public bool RemovePackage(uint packageid)
    {
        if (m_PackageInfoList == null)
            return false;

        return m_PackageInfoList.Remove(packageid);
    }
    // 리스트 전부 훑다가 같은 그룹의 다른 패키지가 있으면 해당 패키지를 리턴해준다.
    public JsonStruct.PackageInfo GetEqualGroupPackage(JsonStruct.PackageInfo info)
    {
        if (info == null)
            return null;

        // Scans the list held by the PackageInfoMng reached through GameDataMng, not this
        // instance's field. When several packages share the group, dictionary order decides which
        // one is returned.
        foreach (var _package in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageInfoList)
        {
            // Skips the package itself, so a group that holds only this package yields null.
            if (info.packageid == _package.Value.packageid) continue;

            if (info.grouptype == _package.Value.grouptype)
            {
                return _package.Value;
            }
        }

        return null;
    }
    public JsonStruct.PackageInfo GetPackageInfo(uint packageid)
    {
        // Unknown ids give null instead of throwing.
        if (m_PackageInfoList.ContainsKey(packageid))
        {
            return m_PackageInfoList[packageid];
        }

        return null;
    }
    // 패키지 목록 전부 삭제!
    public void ClearAllData()
    {
        // Only the PackageInfo list is cleared; m_PackageList and m_PackageRemoveList keep their
        // contents.
        if (m_PackageInfoList != null)
        {
            m_PackageInfoList.Clear();
        }
    }
    // 오픈 가능한 패키지 있으면 리턴.
    public bool isOpenPackage(JsonStruct.PackageInfo info)
    {
        if (info == null)
            return false;

        if (info.view == 0) return false; // 테이블에서 비노출이면 노리턴.

        // Only view values 1 and 2 can open: 0 is already caught by the line above, and any other
        // value fails here, before the time check.
        if (info.view != 1 && info.view != 2) return false;

        return OpenPackageTime(info);
    }
    // 오픈 시간 체크.
    public bool OpenPackageTime(JsonStruct.PackageInfo info)
    {
        if (info == null)
            return false;

        // The date digits are followed by the hour padded to two digits and a fixed "00" for
        // minutes, so starttime 9 adds "0900"; DateTimeParse turns the result into a DateTime.
        DateTime tStart = SupportService.SupportService.DateTimeParse(info.startdate.ToString() + info.starttime.ToString("00") + "00");
        DateTime tEnd = SupportService.SupportService.DateTimeParse(info.enddate.ToString() + info.endtime.ToString("00") + "00");

        // Compared against DateTime.UtcNow, inclusive at both ends.
        if (tStart <= System.DateTime.UtcNow && System.DateTime.UtcNow <= tEnd)
        {
            return true;
        }

        return false;
    }


    public void RequestPackage(System.Action listener)
    {
        StartCoroutine(JsProtocol.RequestPackageList(listener));
    }
    public void RequestPackageCount(uint playerid, uint packageid, System.Action<string> listener)
    {
        StartCoroutine(JsProtocol.RequestPackageCount(playerid, packageid, listener));
    }

    /// <summary>
    /// 해당 내용으로 받아옵니다.
    /// </summary>
    public void RequestPackageTableList(System.Action listener)
    {
        // An empty field dictionary is passed, unlike the requests below that send playerid.
        Dictionary<string, object> fields = new Dictionary<string, object>{
        };

        // 패키지 내용 받아오기
        StartCoroutine(JsProtocol.RequestPackageTable(fields, listener));
    }

    // 해당 유저가 구매한 리스트를 받아옵니다.
    public void RequestPackageList(uint playerid, System.Action listener)
    {
        Dictionary<string, object> fields = new Dictionary<string, object>{
            { "playerid", playerid },
        };

        // 패키지 내용 받아오기
        StartCoroutine(JsProtocol.RequestPackage(fields, listener));
    }

    // 패키지 삭제 정보를 받아옵니다.
    public void RequestShopPackage(uint playerid, System.Action listener)
    {
        Dictionary<string, object> fields = new Dictionary<string, object>{
            { "playerid", playerid },
        };

        // 패키지 내용 받아오기
        StartCoroutine(JsProtocol.RequestShopPackage(fields, listener));
    }

    // 현재 관리 목록 내용 파싱.
    public void ParsePackage(string _data, System.Action listener)
    {
        // Cleared first, so the list holds only this response; if the JSON lacks "invites", the
        // list ends up empty.
        if (m_PackageList != null)
        {
            m_PackageList.Clear();
        }

        // The response must be an object whose values are arrays of packages; only the "invites"
        // key is read.
        var _root = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.Package>>>(_data);
        if (_root != null)
        {
            if (_root.ContainsKey("invites"))
            {
                List<JsonStruct.Package> _packages = _root["invites"];
                if (_packages != null)
                {
                    for (int inx = 0; inx < _packages.Count; ++inx)
                    {
                        JsonStruct.Package _pack = _packages[inx];
                        // The cache file name joins start time, end time and id, with colons
                        // replaced by T, so starttime "10:30" becomes "10T30" and no colon reaches
                        // the file name.
                        _pack.cacheFile = SupportService.SupportService.m_ImageCacheRoot +
                                StringMng.Format("{0}_{1}_{2}.jpg", _pack.starttime.Replace(":", "T"), _pack.endtime.Replace(":", "T"), _pack.packageid);

                        if (_pack != null)
                        {
                            // The callback runs only after a download attempt. If the image is
                            // still not cached, one more download is tried with no callback, so
                            // each parse makes at most two attempts.
                            StartCoroutine( RequestImage(_pack, (o) =>
                                {
                                    if (!o.cached)
                                    {
                                        StartCoroutine(RequestImage(o, null));
                                    }
                                }));

                            // 리스트 업.
                            AddPackage(_pack);
                        }
                    }
                }
            }
        }

        // Called whether or not the JSON parsed, unlike the other Parse methods, which call it
        // only for a non-null root.
        if (listener != null)
        {
            listener();
        }
    }
    // 패키지 틀 데이터 파싱.
    public void ParsePackageTableList(string _data, System.Action listener)
    {
        // Cleared before parsing, so code that reads the list during this call sees it empty.
        if (m_PackageInfoList != null)
        {
            m_PackageInfoList.Clear();
        }

        var _root = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.PackageInfo>>>(_data);
        if (_root != null)
        {
            if (_root.ContainsKey("invites"))
            {
                List<JsonStruct.PackageInfo> _packages = _root["invites"];
                if (_packages != null)
                {
                    if (_packages.Count > 0)
                    {
                        // Sorted by visible before insertion, but the dictionary does not
                        // guarantee to keep that order when enumerated.
                        _packages.Sort(new Comparer());

                        for (int inx = 0; inx < _packages.Count; ++inx)
                        {
                            JsonStruct.PackageInfo _pack = _packages[inx];
                            // This name uses startdate and enddate instead of times, so a
                            // PackageInfo and a Package with the same id use different cache
                            // files.
                            _pack.cacheFile = SupportService.SupportService.m_ImageCacheRoot +
                                StringMng.Format("{0}_{1}_{2}.jpg", _pack.startdate, _pack.enddate, _pack.packageid);

                            if (_pack != null)
                            {
                                StartCoroutine(RequestImage(_pack, (o) =>
                                {
                                    if (!o.cached)
                                    {
                                        StartCoroutine(RequestImage(o, null));
                                    }
                                }));
                                // 리스트 업.
                                AddPackage(_pack);
                            }
                        }
                    }
                }
            }

            // Inside the root check, so null JSON leaves the listener uncalled.
            if (listener != null)
            {
                listener();
            }
        }
    }
    // 구매 내역 파싱.
    public void ParsePackageList(string _data, System.Action listener)
    {
        // Each returned entry is removed from m_PackageInfoList by id. The list is not cleared or
        // rebuilt here, so the removals only matter after ParsePackageTableList has filled it.
        var _root = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.PackageInfo>>>(_data);
        if (_root != null)
        {
            if (_root.ContainsKey("invites"))
            {
                List<JsonStruct.PackageInfo> _packages = _root["invites"];
                if (_packages != null)
                {
                    if (_packages.Count > 0)
                    {
                        
                        for (int inx = 0; inx < _packages.Count; ++inx)
                        {
                            JsonStruct.PackageInfo _pack = _packages[inx];
                            if (_pack != null)
                            {
                                RemovePackage(_pack);
                            }
                        }
                    }
                }
            }

            if (listener != null)
            {
                listener();
            }
        }
    }

    public void ParseShopPackage(string _data, System.Action listener)
    {
        // Reads the "package" key, not "invites" as the other Parse methods do. Ids are appended
        // to m_PackageRemoveList, and nothing is removed from the other lists.
        var _root = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.PackageInfo>>>(_data);
        if (_root != null)
        {
            if (_root.ContainsKey("package"))
            {
                List<JsonStruct.PackageInfo> _packages = _root["package"];
                if (_packages != null)
                {
                    if (_packages.Count > 0)
                    {

                        for (int inx = 0; inx < _packages.Count; ++inx)
                        {
                            JsonStruct.PackageInfo _pack = _packages[inx];
                            if (_pack != null)
                            {
                                m_PackageRemoveList.Add(_packages[inx].packageid);
                            }
                        }
                    }
                }
            }

            if (listener != null)
            {
                listener();
            }
        }
    }

    /// <summary>
    /// Waits one frame before checking the cache. When the file exists, the listener is not called;
    /// it is called only after a download attempt, whether or not that attempt succeeded.
    /// </summary>
    public static IEnumerator RequestImage(JsonStruct.Package info, Action<JsonStruct.Package> listener)
    {
        yield return null;

        if (File.Exists(info.cacheFile) == true)
        {
            info.cached = true;
        }
        else
        {
            string szWwwFileName = info.image;
            using (WWW www = new WWW(szWwwFileName))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    SupportService.SupportService.IsImageCashDirectory();

                    // The downloaded texture is re-encoded as JPG, so the cached bytes are not the
                    // bytes that were downloaded.
                    byte[] bytes = www.texture.EncodeToJPG();
                    // cached is set only when the write succeeds; a failed write leaves it
                    // unchanged, which lets the parse callback retry.
                    if (Util.FileWriteAllBytes(info.cacheFile, bytes, "RequestImageFail") == true)
                    {
                        info.cached = true;
                    }
                }
            }

            if (listener != null)
            {
                listener(info);
            }
        }
    }
    /// <summary>
    /// Same flow as the Package overload, but it downloads image1, and the listener is called even
    /// when the file already existed.
    /// </summary>
    public static IEnumerator RequestImage(JsonStruct.PackageInfo info, Action<JsonStruct.PackageInfo> listener)
    {
        yield return null;

        if (File.Exists(info.cacheFile) == true)
        {
            info.cached = true;
        }
        else
        {
            string szWwwFileName = null;
            szWwwFileName = info.image1;
            using (WWW www = new WWW(szWwwFileName))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    SupportService.SupportService.IsImageCashDirectory();

                    byte[] bytes = www.texture.EncodeToJPG();
                    if (Util.FileWriteAllBytes(info.cacheFile, bytes, "RequestImageFail") == true)
                    {
                        info.cached = true;
                    }
                }
            }
        }

        // Because the listener also runs on a cache hit, the parse callback sees cached as true
        // and does not retry.
        if (listener != null)
        {
            listener(info);
        }
    }
    #endregion
}
