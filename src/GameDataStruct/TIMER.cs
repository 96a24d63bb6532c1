/*
 * Counts down on Unity's scaled game time from Start until Clear.
 */
using UnityEngine;

namespace GameDataStruct
{
    /// <summary>
    /// A count-down on game time.
    /// </summary>
    public class TIMER
    {
        private float m_EndTime;
        private bool m_Valid;

        public void Start(uint seconds)
        {
            m_EndTime = Time.time + seconds;
            m_Valid = true;
        }

        public void Clear()
        {
            m_Valid = false;
        }

        public bool is_valid { get { return m_Valid; } }
        public bool is_time_over { get { return m_Valid && Time.time >= m_EndTime; } }
        /// <summary>
        /// Rounds up and never goes negative: 2.3 seconds left reads 3, and a passed end time reads
        /// 0.
        /// </summary>
        public int remain_seconds { get { return m_Valid ? Mathf.Max(0, Mathf.CeilToInt(m_EndTime - Time.time)) : 0; } }
    }
}
