// Stand-in for the Unity engine: TextAsset (a text or binary file found by Resources.Load).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return WWW.DecodeText(m_Bytes); } }
        public override string ToString() { return text; }
    }
}
