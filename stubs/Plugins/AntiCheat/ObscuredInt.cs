// Stand-in for the Anti-Cheat Toolkit: ObscuredInt, an int kept XOR-ed with a random per-instance key.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int currentCryptoKey, hiddenValue, fakeValue;

        ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredCheatingDetector.NewKey();
            hiddenValue = value ^ currentCryptoKey;
            fakeValue = value;
        }

        int InternalDecrypt()
        {
            int value = hiddenValue ^ currentCryptoKey;
            if (value != fakeValue) ObscuredCheatingDetector.Detected();
            return value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.InternalDecrypt(); }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.InternalDecrypt() + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.InternalDecrypt() - 1); }

        public bool Equals(ObscuredInt other) { return InternalDecrypt() == other.InternalDecrypt(); }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
        public override string ToString() { return InternalDecrypt().ToString(); }
    }
}
