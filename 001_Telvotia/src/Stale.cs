/*
 * Holds named integer type codes as compile-time constants, which C# copies into the calling code
 * when it is compiled. All sixteen values are distinct but not consecutive, with gaps such as 2 to
 * 5 and 16 to 21.
 */
namespace Telvotia
{
    public class Stale
    {
        public const int TYP_FZ = 1;
        public const int TYP_FS = 2;
        public const int TYP_KFZ = 5;
        public const int TYP_KFS = 6;
        public const int TYP_MM = 9;
        public const int TYP_PZ = 10;
        public const int TYP_WZ = 11;
        public const int TYP_PW = 12;
        public const int TYP_RW = 13;
        public const int TYP_ZW = 14;
        public const int TYP_ZD = 15;
        public const int TYP_ZK = 16;
        public const int TYP_PA = 21;
        public const int TYP_IW = 29;
        public const int TYP_ZPZ = 35;
        public const int TYP_ZWZ = 36;

    }
}
