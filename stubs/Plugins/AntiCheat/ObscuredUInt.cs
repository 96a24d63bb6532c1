// Stand-in for the Anti-Cheat Toolkit: ObscuredUInt, a uint kept XOR-ed with a random per-instance key.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>
    {
        uint currentCryptoKey, hiddenValue, fakeValue;

        ObscuredUInt(uint value)
        {
            currentCryptoKey = (uint)ObscuredCheatingDetector.NewKey();
            hiddenValue = value ^ currentCryptoKey;
            fakeValue = value;
        }

        uint InternalDecrypt()
        {
            uint value = hiddenValue ^ currentCryptoKey;
            if (value != fakeValue) ObscuredCheatingDetector.Detected();
            return value;
        }

        public static implicit operator ObscuredUInt(uint value) { return new ObscuredUInt(value); }
        public static implicit operator uint(ObscuredUInt value) { return value.InternalDecrypt(); }
        public static explicit operator ObscuredUInt(int value) { return new ObscuredUInt(unchecked((uint)value)); }
        public static explicit operator int(ObscuredUInt value) { return unchecked((int)value.InternalDecrypt()); }
        public static ObscuredUInt operator ++(ObscuredUInt input) { return new ObscuredUInt(input.InternalDecrypt() + 1); }
        public static ObscuredUInt operator --(ObscuredUInt input) { return new ObscuredUInt(input.InternalDecrypt() - 1); }

        public bool Equals(ObscuredUInt other) { return InternalDecrypt() == other.InternalDecrypt(); }
        public override bool Equals(object obj) { return obj is ObscuredUInt && Equals((ObscuredUInt)obj); }
        public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
        public override string ToString() { return InternalDecrypt().ToString(); }
    }
}
