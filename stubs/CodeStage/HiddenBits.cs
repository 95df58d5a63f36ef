// Not a type of the Anti-Cheat Toolkit: the piece that the stand-ins ObscuredInt, ObscuredFloat and ObscuredLong
// share. A value's bits are kept XOR-ed with the crypto key that was current when it was stored, with that key, and
// decoded on every read; a default one holds zero.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal struct HiddenBits
    {
        private readonly long key;
        private readonly long hidden;

        internal HiddenBits(long bits, long key)
        {
            this.key = key;
            hidden = bits ^ key;
        }

        internal long Bits
        {
            get { return hidden ^ key; }
        }
    }
}
