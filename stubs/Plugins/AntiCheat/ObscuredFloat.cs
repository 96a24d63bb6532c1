// Stand-in for the Anti-Cheat Toolkit: ObscuredFloat, a float whose bits are kept XOR-ed with a random per-instance key.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        int currentCryptoKey, hiddenValue;
        float fakeValue;

        ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredCheatingDetector.NewKey();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
            fakeValue = value;
        }

        float InternalDecrypt()
        {
            int bits = hiddenValue ^ currentCryptoKey;
            // Any change in the bits, however small, counts as cheating here, while the Anti-Cheat
            // Toolkit's detector lets a float differ from its copy by up to its floatEpsilon.
            if (bits != BitConverter.SingleToInt32Bits(fakeValue)) ObscuredCheatingDetector.Detected();
            return BitConverter.Int32BitsToSingle(bits);
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.InternalDecrypt(); }
        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.InternalDecrypt() + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.InternalDecrypt() - 1f); }

        public bool Equals(ObscuredFloat other) { return InternalDecrypt().Equals(other.InternalDecrypt()); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
        public override string ToString() { return InternalDecrypt().ToString(); }
    }
}
