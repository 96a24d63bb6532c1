/*
 * Fetches support replies from the control server by coroutine and keeps per-device popup state.
 * Get builds the URL with the current language, downloads, parses the JSON and reports one
 * ReturnCode to its listener. RequestPopups chains into CachePopups, which restores each popup's
 * seen stamp from PlayerPrefs and downloads missing images into the image cache before publishing
 * the list in mPopups. RequestEnds keeps the ended ids in m_Ends for a later CleanCache. Save and
 * CleanCache both read, change and write back the same stored stamp map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SupportService
{
    /// <summary>
    /// Client of the support service (on the control server): the notice, the start-up popup
    /// banners with their cached images, and the list of ended popups.
    /// GET {control_url}/support/notice|popups|ends?lang=..; replies are JSON:
    /// notice {type,message,link,starttime,endtime}, popups {popups:[Popup]}, ends {ends:[id]}.
    /// </summary>
    public class SupportService : SingletonBase<SupportService>
    {
        /// <summary>
        /// PlayerPrefs key of a JSON map from popup id to its last seen date.
        /// </summary>
        const string ViewDatesKey = "SupportService.ViewDates";

        public static string m_ImageCacheRoot
        {
            // Forward slashes and a trailing '/' let file names be appended directly, as
            // CachePopups does.
            get { return Path.Combine(Application.persistentDataPath, "ImageCache").Replace("\\", "/") + "/"; }
        }

        public Popups mPopups;
        List<int> m_Ends = new List<int>();

        /// <summary>
        /// These patterns are tried exactly first; DateTimeParse then falls back to a general
        /// invariant parse.
        /// </summary>
        static readonly string[] DateFormats = { "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMdd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd" };

        /// <summary>
        /// Dates of the service are UTC; a text that is no date gives DateTime.MinValue.
        /// </summary>
        public static DateTime DateTimeParse(string value)
        {
            DateTime result;
            if (DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture,
                                       DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                return result;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture,
                                  DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                return result;
            return DateTime.MinValue;
        }

        public static bool IsImageCashDirectory()
        {
            if (!Directory.Exists(m_ImageCacheRoot))
                Directory.CreateDirectory(m_ImageCacheRoot);
            // Creates the folder if it is absent, then reports whether it now exists.
            return Directory.Exists(m_ImageCacheRoot);
        }

        static string Url(string service)
        {
            // A trailing '/' on control_url is trimmed so only one separator precedes "support".
            // The language code is URL-escaped, and a null code sends an empty lang.
            return StringMng.Format("{0}/support/{1}?lang={2}", JsProtocol.control_url.TrimEnd('/'), service,
                                    Uri.EscapeDataString(I2.Loc.LocalizationManager.CurrentLanguageCode ?? string.Empty));
        }

        IEnumerator Get<T>(string service, Action<ReturnCode, T> listener) where T : class
        {
            // Starts as NetworkError, so any transport error is reported as such. OK needs a
            // non-null parse; text that parses to null or throws a JsonException gives
            // InvalidData.
            ReturnCode code = ReturnCode.NetworkError;
            T value = null;
            using (WWW www = new WWW(Url(service)))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        value = JsonConvert.DeserializeObject<T>(www.text);
                        code = value != null ? ReturnCode.OK : ReturnCode.InvalidData;
                    }
                    catch (JsonException)
                    {
                        code = ReturnCode.InvalidData;
                    }
                }
            }

            // Runs after the WWW is disposed; value is null unless the code is OK.
            if (listener != null)
                listener(code, value);
        }

        public void RequestNotic(Action<ReturnCode, Notice> listener)
        {
            StartCoroutine(Get<Notice>("notice", listener));
        }

        /// <summary>
        /// Fetches the popup list, then caches each image; the listener runs when all are done.
        /// </summary>
        public void RequestPopups(Action<ReturnCode> listener)
        {
            StartCoroutine(Get<Popups>("popups", (result, popups) =>
            {
                // A failed fetch is passed straight on, and mPopups keeps its previous list.
                if (result != ReturnCode.OK)
                {
                    if (listener != null) listener(result);
                    return;
                }
                StartCoroutine(CachePopups(popups, listener));
            }));
        }

        IEnumerator CachePopups(Popups popups, Action<ReturnCode> listener)
        {
            if (popups.popups == null)
                popups.popups = new List<Popup>();
            // Stamps stored by Save are copied back, so a popup seen today stays hidden.
            Dictionary<int, DateTime> views = LoadViewDates();
            IsImageCashDirectory();

            foreach (Popup popup in popups.popups)
            {
                DateTime view;
                if (views.TryGetValue(popup.id, out view))
                    popup.viewDate = view;

                popup.cacheFile = m_ImageCacheRoot + CacheFileName(popup);
                popup.cached = File.Exists(popup.cacheFile);
                // An image already on disk is not downloaded again. A popup without an image URL
                // stays uncached and so is never active.
                if (popup.cached || string.IsNullOrEmpty(popup.image))
                    continue;

                using (WWW www = new WWW(popup.image))
                {
                    yield return www;
                    // A failed or empty download leaves cached false; otherwise the result of the
                    // file write decides.
                    if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
                        popup.cached = Util.FileWriteAllBytes(popup.cacheFile, www.bytes, "RequestPopupImageFail");
                }
            }

            // The list is published only after every download finishes, so IsValid reads the old
            // list until then. This path always reports OK.
            mPopups = popups;
            if (listener != null)
                listener(ReturnCode.OK);
        }

        static string CacheFileName(Popup popup)
        {
            // The period is part of the name, so a changed period downloads anew, and ':' becomes
            // 'T'. For example, id 7 with no times gives "popup_7__.jpg", which CleanCache's
            // "popup_7_*" matches but which does not catch "popup_70_...".
            return StringMng.Format("popup_{0}_{1}_{2}.jpg", popup.id, (popup.starttime ?? string.Empty).Replace(":", "T"),
                                    (popup.endtime ?? string.Empty).Replace(":", "T"));
        }

        class Ends
        {
            public List<int> ends = new List<int>();
        }

        /// <summary>
        /// Fetches the ids of popups that have ended; CleanCache then drops what is kept for them.
        /// </summary>
        public void RequestEnds(Action<ReturnCode, List<int>> listener)
        {
            StartCoroutine(Get<Ends>("ends", (result, ends) =>
            {
                // m_Ends changes only on OK with a list; otherwise the listener gets the ids kept
                // from before.
                if (result == ReturnCode.OK && ends.ends != null)
                    m_Ends = ends.ends;
                if (listener != null)
                    listener(result, m_Ends);
            }));
        }

        /// <summary>
        /// Deletes the cached images and "seen" stamps of the ended popups.
        /// </summary>
        public void CleanCache()
        {
            Dictionary<int, DateTime> views = LoadViewDates();
            if (Directory.Exists(m_ImageCacheRoot))
            {
                // Uses m_Ends from the last RequestEnds, so that must come first; before any
                // RequestEnds, nothing is removed.
                foreach (int id in m_Ends)
                {
                    foreach (string file in Directory.GetFiles(m_ImageCacheRoot, StringMng.Format("popup_{0}_*", id)))
                        File.Delete(file);
                    views.Remove(id);
                }
            }
            // The map is written back even when the folder is missing.
            SaveViewDates(views);
        }

        public bool IsValid()
        {
            // Stays false until a RequestPopups has completed.
            return mPopups != null && mPopups.GetActives().Length > 0;
        }

        /// <summary>
        /// Keeps the "seen" stamps of the popups.
        /// </summary>
        public void Save()
        {
            if (mPopups == null)
                return;
            Dictionary<int, DateTime> views = LoadViewDates();
            foreach (Popup popup in mPopups.popups)
            {
                // Unseen popups, which still hold MinValue, do not overwrite stored stamps, and
                // stamps of popups absent from the list are kept.
                if (popup.viewDate != DateTime.MinValue)
                    views[popup.id] = popup.viewDate;
            }
            SaveViewDates(views);
        }

        static Dictionary<int, DateTime> LoadViewDates()
        {
            string text = PlayerPrefs.GetString(ViewDatesKey, string.Empty);
            Dictionary<int, DateTime> views = null;
            if (!string.IsNullOrEmpty(text))
            {
                try { views = JsonConvert.DeserializeObject<Dictionary<int, DateTime>>(text); }
                catch (JsonException) { }
            }
            // Missing or corrupt stored text yields an empty map instead of an error.
            return views ?? new Dictionary<int, DateTime>();
        }

        static void SaveViewDates(Dictionary<int, DateTime> views)
        {
            PlayerPrefs.SetString(ViewDatesKey, JsonConvert.SerializeObject(views));
            // Writes the prefs to disk at once.
            PlayerPrefs.Save();
        }
    }
}
