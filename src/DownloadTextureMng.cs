/*
 * Caches downloaded textures by request URL and hands each result to every callback waiting on
 * that key. A request goes to one of four places: an ignore list of failed URLs, a cache of JSON
 * profile responses that point to an image URL, a texture cache, or a new download coroutine. A
 * profile response passes its resized image URL to GameDataMng's texture manager and moves the
 * entry from the texture cache to the URL cache. Update evicts idle textures about once a minute,
 * outside the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DownloadTextureMng : MonoBehaviour {
	public class DownloadParam{
		public string url = string.Empty;
		public string url_next = string.Empty;
		public delegate void OnCompleteHandler(string url, Texture texture);
		public List<OnCompleteHandler> on_completes = new List<OnCompleteHandler>();
		public System.DateTime time_last_use;
		public Texture downloadtexture;
		
		public void Use() {
			time_last_use = System.DateTime.Now;
		}
		
		public void GetTexture() {			
			if(string.IsNullOrEmpty(url_next))
				return;
			
			for (int i = 0; i < on_completes.Count;i++ )			{
				if(on_completes[i] != null)
				{
					// The image URL is fetched, and the original URL is passed on for the reply.
					// Each handler is nulled after hand-off so it runs only once.
					SingletonBase<GameDataMng>.Inst.mTextureMng.GetTexture(url_next, url, on_completes[i]);
					on_completes[i] = null;
				}
			}
			on_completes.Clear();
		}
		
		public void Clear() {
			downloadtexture = null;
			on_completes.Clear();
		}
	}
	Dictionary<string,DownloadParam> m_DicProfileTexture = new Dictionary<string, DownloadParam>();	
	Dictionary<string,DownloadParam> m_DicProfileUrl = new Dictionary<string, DownloadParam>();
	List<string> m_ListIgnore = new List<string>();
	List<string> m_ListRemoveUrl = new List<string>();
	
	/// <summary>
	/// The first eviction pass runs one minute after creation, and each pass sets the next one a
	/// minute later.
	/// </summary>
	DateTime time_garbage_collection = DateTime.Now.AddMinutes(1d);
	
	/// <summary>
	/// Textures of at most 128x128 stay time_cache_small seconds after last use. Larger ones stay
	/// time_cache_big seconds.
	/// </summary>
	float time_cache_big = 60f; // 60 : 1분
	float time_cache_small = 600f; // 600 : 10분
	
	public void DelTexture(string _url) {
		m_DicProfileTexture.Remove(_url);
		m_DicProfileUrl.Remove(_url);
	}
	public void GetTexture(string _url, string _url_original, DownloadParam.OnCompleteHandler _on_complete = null)
	{
		if(m_ListIgnore.Contains(_url))
		{
			if(_on_complete != null)
				_on_complete(_url, null);
		}
		else if(m_DicProfileUrl.ContainsKey(_url)) // url 캐쉬
		{
			DownloadParam _dp = m_DicProfileUrl[_url];
			_dp.Use();
			if(!_dp.on_completes.Contains(_on_complete))
				_dp.on_completes.Add(_on_complete);
			
			if(!string.IsNullOrEmpty(_dp.url_next))
			{
				_dp.GetTexture();
			}
			else if(_on_complete != null) {
				_on_complete(_dp.url, null);
			}
		}
		else if(m_DicProfileTexture.ContainsKey(_url)) // 이미지 복사
		{
			
			DownloadParam _dp = m_DicProfileTexture[_url];
			_dp.Use();
			// A null texture means the download is still running, so the handler is queued for the
			// coroutine to call.
			if (_dp.downloadtexture == null)
			{
				if (!_dp.on_completes.Contains(_on_complete)) {
					_dp.on_completes.Add(_on_complete);
				}
			}
			else
			{
				if (_on_complete != null) {
					_on_complete(_dp.url, _dp.downloadtexture);
				}
					
			}
		}
		else if(_url.Length > 0)
		{
			DownloadParam _dp = new DownloadParam();
			// The dictionary key is _url, but callbacks are given _url_original.
			_dp.url = _url_original;
			_dp.on_completes.Add(_on_complete); // OnCompleteHandler델리게이트에 _on_complete추가
			_dp.Use();
			m_DicProfileTexture.Add(_url, _dp);

			List<object> _list = new List<object>();
			_list.Add(_url);
			_list.Add(_dp);

			// CallBack 지정
			CoroutineAgent.WithParamInfo _info = new CoroutineAgent.WithParamInfo();
			_info.coroutineMethod = TextureDownload;	//callback 메서드
			_info.param = _list;		// callback 메서드에 넘겨줄 파라메터

			// 코루틴 실행
			SingletonBase<CoroutineAgent>.Inst.StartCoroutineDelegate(_info);
		}
	}
	
	IEnumerator TextureDownload(object _obj) {
		List<object> _arg = _obj as List<object>;
		if(_arg != null)
		{
			string _url = _arg[0] as string;
			DownloadParam _dp = _arg[1] as DownloadParam;
			_dp.Use();
			
			using (WWW www = new WWW(_url)) {				
				yield return www;

				if(string.IsNullOrEmpty(www.error)) { // 에러가 없을 경우
					// Any successful response whose text contains url": is treated as a profile
					// JSON, not as image data.
					if(!string.IsNullOrEmpty(www.text) && www.text.Contains("url\":")) { // json으로 받은 url이 있을 경우	
						// json 파싱
						Google.Person _person = Newtonsoft.Json.JsonConvert.DeserializeObject<Google.Person>(www.text); 
						//큰 이미지를 받아온다.
						string size_title = "sz=";
						// Example: a request ending in sz=200 gives a size of 200, so sz=50 in the
						// image URL becomes sz=200. Only text after the last sz= counts, and a
						// match at index 0 is ignored.
						int sz_index = www.url.LastIndexOf(size_title);
						if(sz_index > 0) {
							sz_index += size_title.Length;
							
							string size = www.url.Substring(sz_index, www.url.Length - sz_index);
							_person.image.url = _person.image.url.Replace("sz=50", StringMng.Format("sz={0}", size));
						}
						
						
						_dp.url_next = _person.image.url;
						_dp.GetTexture();
						
						m_DicProfileTexture.Remove(_url);
						m_DicProfileUrl.Add(_url, _dp);
					}
					else { // 이미지 다운을 했을 경우
						_dp.downloadtexture = www.texture;
						// A response with no usable texture goes on the ignore list, so later
						// requests get null at once.
						if(_dp.downloadtexture == null) {
							m_DicProfileTexture.Remove(_url);
							m_ListIgnore.Add(_url);							
						}
					}
				}
				else { // 에러가 있을 경우
					m_DicProfileTexture.Remove(_url);
					m_DicProfileUrl.Remove(_url);
					m_ListIgnore.Add(_url);
				}

				// 이벤트들 처리
				for(int i = 0; i < _dp.on_completes.Count; i++) {
					if(_dp.on_completes[i] != null) {
						_dp.on_completes[i](_dp.url, _dp.downloadtexture);						
						_dp.on_completes[i] = null;
					}
				}
				_dp.on_completes.Clear();
				_dp.Use();

				
			}
		}

		yield break;
	}
	
	void Update() {	
	
		if (SingletonBase<GameDataMng>.Inst.game_in) // 인게임 중에는 지우지 않는다		
			return;
			
		if(time_garbage_collection > DateTime.Now)
			return;
		
		
		string _url;
		DownloadParam _dp;
		// Entries whose texture is still null are skipped, so downloads still in progress are
		// never evicted.
		foreach(var item in m_DicProfileTexture) { // 널이거나 캐시 시간이 지난 것들 list에 저장
			_url = item.Key;
			_dp = item.Value;
			
			if(_dp == null) {
				m_ListRemoveUrl.Add(_url);
				continue;
			}
			else if(_dp.downloadtexture == null) {
				continue;
			}
			
			TimeSpan _timespan = DateTime.Now - _dp.time_last_use;
			if(_dp.downloadtexture.width <= 128 && _dp.downloadtexture.height <= 128) { // 가로 세로가 128 이하면 조건이 작은 것으로
				if(_timespan.TotalSeconds > time_cache_small)
					m_ListRemoveUrl.Add(_url);
			}
			else { // 가로 세로가 128 이상이면 큰 조건으로
				if(_timespan.TotalSeconds > time_cache_big)
					m_ListRemoveUrl.Add(_url);
			}
			
		}
		
		// Removal happens after the foreach, because changing the dictionary while enumerating it
		// would throw.
		if(m_ListRemoveUrl.Count > 0) { // 캐시 시간이 지난 것들 다 지우기
			for(int i = 0; i < m_ListRemoveUrl.Count; i++) {
				_url = m_ListRemoveUrl[i];
				_dp = m_DicProfileTexture[_url];
				if(_dp != null)
					_dp.Clear();
				m_DicProfileTexture.Remove(_url);
			}
			
			m_ListRemoveUrl.Clear();
			
			// Cleared entries have dropped their texture references, so unused texture assets can
			// now be unloaded.
			Resources.UnloadUnusedAssets();
		}
		
		time_garbage_collection = DateTime.Now.AddMinutes(1d);
	}
}
