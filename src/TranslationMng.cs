/*
 * Caches machine translations of text into the current localization language and hands results to
 * callers through success and error callbacks. Each language/text pair gets one pooled TRANSLATION
 * entry, which is stored in a dictionary by key and in a priority queue ordered by its expiry
 * time. Calls for a pair that already has an entry reuse it: they get the cached result, join the
 * request in flight, or send the request again. A web request coroutine fills in the result. A
 * periodic sweep removes expired entries and returns them to the pool.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class TranslationMng : SingletonBase<TranslationMng>
{
    /// <summary>
    /// True while a sweep coroutine is dequeuing, so LateUpdate does not start a second one.
    /// </summary>
    bool isin_garbage_collection = false;
    /// <summary>
    /// DateTime ticks after which the next sweep may start; 0 lets the first LateUpdate start one.
    /// </summary>
    long tick_garbage_collection = 0;

    /// <summary>
    /// One cached request for a language/text pair; its ticks value is both its expiry and its
    /// queue priority.
    /// </summary>
    public class TRANSLATION : PriorityQueueNode
    {
        public delegate void OnSuccess(string text, string translatedText);
        public delegate void OnError(string text, string translatedText);
        public enum TYPE { NONE, DOING, FAIL, SUCCESS };

        public TYPE type;
        public string language;
        public string text;
        public string translatedText;
        public long ticks;
        public OnSuccess On_Success;
        public OnError On_Error;

        public TRANSLATION() { }

        public void Set(string _language, string _text, OnSuccess _success, OnError _error) {
            language = _language;
            text = _text;
            On_Success = _success;
            On_Error = _error;
        }

        public void OnDestroy() {
            type = TYPE.NONE;
            language = null;
            text = null;
            translatedText = null;
            ticks = 0;
            On_Success = null;
            On_Error = null;
        }

        /// <summary>
        /// Expiry is five minutes ahead: TicksPerMinute is 600,000,000, so 3,000,000,000 ticks are
        /// added to now. The value is returned so callers can pass it straight in as the queue
        /// priority.
        /// </summary>
        public long UpdateTicks() {
            return ticks = DateTime.Now.Ticks + (TimeSpan.TicksPerMinute * 5);
        }

        /// <summary>
        /// Callbacks fire once per subscription, so they are dropped after firing and later callers
        /// do not re-run earlier subscribers.
        /// </summary>
        public void ClearDelegate() {
            On_Success = null;
            On_Error = null;
        }

        public string Key() {
            return Key(language, text);
        }

        /// <summary>
        /// Uses the "{0}_{1}" pattern, so language "fr" and text "Hello" give "fr_Hello".
        /// </summary>
        public static string Key(string language, string text) {
            return StringMng.Format("{0}_{1}", new object[] { language, text });
        }
    }

    /// <summary>
    /// Dictionary and queue hold the same entries; the pool resets an entry through OnDestroy when
    /// it is put back.
    /// </summary>
    Dictionary<string, TRANSLATION> translations = new Dictionary<string, TRANSLATION>();
    HeapPriorityQueue<TRANSLATION> priorityQueue = new HeapPriorityQueue<TRANSLATION>(1024);
    ObjectPool<TRANSLATION> translationPools = new ObjectPool<TRANSLATION>(null, o => o.OnDestroy());

    protected override void OnDestroy() {
        base.OnDestroy();
        StopAllCoroutines();
        priorityQueue.Clear();
        translations.Clear();
    }

    public bool IsInTranslation(string text) {
        // Checks the key for the current language only, so the same text cached under another
        // language counts as absent.
        return translations.ContainsKey(TRANSLATION.Key(I2.Loc.LocalizationManager.CurrentLanguageCode, text));
    }

    public void Translation(string text, TRANSLATION.OnSuccess On_Success, TRANSLATION.OnError On_Error) {
        if (On_Success == null || On_Error == null || String.IsNullOrEmpty(text.Trim())) return;

        string language = I2.Loc.LocalizationManager.CurrentLanguageCode;

        string key = TRANSLATION.Key(language, text);
        TRANSLATION translation = null;

        // An existing entry is reused and its expiry pushed back five minutes.
        if (translations.ContainsKey(key)) {
            translation = translations[key];
            // A finished translation is answered at once; no request is sent.
            if (translation.type == TRANSLATION.TYPE.SUCCESS) {
                translation.On_Success += On_Success;
                translation.On_Success(translation.text, translation.translatedText);
                translation.ClearDelegate();
                priorityQueue.UpdatePriority(translation, translation.UpdateTicks());
                return;
            }

            translation.On_Success += On_Success;
            translation.On_Error += On_Error;
            priorityQueue.UpdatePriority(translation, translation.UpdateTicks());

            // An in-flight request will fire the callbacks just added; FAIL or NONE entries fall
            // through and send the request again.
            if (translation.type == TRANSLATION.TYPE.DOING) return;
        }

        if (translation == null) {
            translation = translationPools.GetObject();
            translation.Set(language, text, On_Success, On_Error);
            translations.Add(key, translation);
            priorityQueue.Enqueue(translation, translation.UpdateTicks());
        }

        string url = "https://translation.googleapis.com/language/translate/v2";
        WWWForm form = new WWWForm();
        form.AddField("key", "YOUR_GOOGLE_API_KEY");
        form.AddField("q", text);
        form.AddField("target", language);

        // The result arrives later through the entry's callbacks, not as a return value.
        StartCoroutine(WaitForRequest(url, form, translation));
    }

    public IEnumerator WaitForRequest(string url, WWWForm form, TRANSLATION translation) {

        // Marked DOING before the first yield, so calls made while waiting join this request
        // instead of sending another.
        translation.type = TRANSLATION.TYPE.DOING;

        using (WWW www = new WWW(url, form)) {
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
                // The body is read as a map of top-level keys, and only the first item under
                // "data" is used.
                Dictionary<string, JsonStruct.Translations> readinfo = JsonConvert.DeserializeObject<Dictionary<string, JsonStruct.Translations>>(www.text);
                if (readinfo != null && readinfo.ContainsKey("data")) {
                    JsonStruct.Translations data = readinfo["data"];
                    translation.type = TRANSLATION.TYPE.SUCCESS;
                    translation.translatedText = data.translations[0].translatedText;
                    translation.On_Success(translation.text, translation.translatedText);
                    translation.ClearDelegate();
                    priorityQueue.UpdatePriority(translation, translation.UpdateTicks());
                }
                else {
                    // A reply without "data" counts as failure, and the raw body goes to the error
                    // callback as its second argument.
                    translation.type = TRANSLATION.TYPE.FAIL;
                    translation.On_Error(translation.text, www.text);
                    translation.ClearDelegate();
                    priorityQueue.UpdatePriority(translation, translation.UpdateTicks());
                }
            }
            else {
                // A network error takes the same failure path and also passes the response body.
                translation.type = TRANSLATION.TYPE.FAIL;
                translation.On_Error(translation.text, www.text);
                translation.ClearDelegate();
                priorityQueue.UpdatePriority(translation, translation.UpdateTicks());
            }
        }
    }

    void LateUpdate() {
        if (!isin_garbage_collection) {
            // Starts at most one sweep per minute.
            if (tick_garbage_collection < DateTime.Now.Ticks) {
                tick_garbage_collection = DateTime.Now.Ticks + TimeSpan.TicksPerMinute;
                StartCoroutine("GarbageCollection");
            }
        }
    }

    IEnumerator GarbageCollection() {
        long nowTicks = DateTime.Now.Ticks;
        // Nothing at the head has expired, so the sweep ends without setting the busy flag.
        if (priorityQueue.First == null || priorityQueue.First.ticks >= nowTicks) {
            isin_garbage_collection = false;
            yield break;
        }

        isin_garbage_collection = true;

        // Expired entries are removed one per frame from the queue and the dictionary and returned
        // to the pool. The sweep stops at the first head entry that has not expired.
        while (priorityQueue.First != null && priorityQueue.First.ticks < nowTicks) {
            TRANSLATION translation = priorityQueue.Dequeue();
            translations.Remove(translation.Key());
            translationPools.PutObject(translation);
            yield return null;
        }

        isin_garbage_collection = false;
    }
}
