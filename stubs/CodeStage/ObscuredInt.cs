// Stand-in for the anti-cheat add-on's ObscuredInt: an int kept as it is, that converts to and
// from int both ways.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private readonly int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

        public static implicit operator int(ObscuredInt value) => value.value;

        public static ObscuredInt operator ++(ObscuredInt i) => new ObscuredInt(i.value + 1);

        public static ObscuredInt operator --(ObscuredInt i) => new ObscuredInt(i.value - 1);

        public override string ToString() => value.ToString();
    }
}
