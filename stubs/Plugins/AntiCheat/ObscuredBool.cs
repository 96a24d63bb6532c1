// Stand-in for the Anti-Cheat Toolkit: ObscuredBool, a bool kept as a number XOR-ed with a random per-instance key.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        int currentCryptoKey, hiddenValue;
        bool fakeValue;

        ObscuredBool(bool value)
        {
            currentCryptoKey = ObscuredCheatingDetector.NewKey();
            hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
            fakeValue = value;
        }

        bool InternalDecrypt()
        {
            bool value = (hiddenValue ^ currentCryptoKey) != 0;
            if (value != fakeValue) ObscuredCheatingDetector.Detected();
            return value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.InternalDecrypt(); }

        public bool Equals(ObscuredBool other) { return InternalDecrypt() == other.InternalDecrypt(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
        public override string ToString() { return InternalDecrypt().ToString(); }
    }
}
