/*
 * One start-up banner. JSON fills the id, image URL, link, period and size, while SupportService
 * fills the three ignored fields when it caches the image. An unparsable starttime never blocks
 * the popup, and an unparsable endtime counts as already ended.
 */
using System;
using Newtonsoft.Json;

namespace SupportService
{
    public class Popup
    {
        public int id;
        public string image;
        public string link;
        public string starttime;
        public string endtime;
        public int width;
        public int height;

        [JsonIgnore] public DateTime viewDate = DateTime.MinValue;
        [JsonIgnore] public bool cached;
        [JsonIgnore] public string cacheFile = string.Empty;

        /// <summary>
        /// In its period, its image cached, and not stamped "seen" today (UTC).
        /// </summary>
        public bool IsActive(DateTime now)
        {
            if (!cached)
                return false;
            if (!string.IsNullOrEmpty(starttime) && now < SupportService.DateTimeParse(starttime))
                return false;
            if (!string.IsNullOrEmpty(endtime) && SupportService.DateTimeParse(endtime) < now)
                return false;
            // Both dates are UTC, so a stamp from today hides the popup until UTC midnight.
            return viewDate.Date != now.Date;
        }
    }
}
