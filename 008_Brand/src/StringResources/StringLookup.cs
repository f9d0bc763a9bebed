/*
 * Supplies twelve fixed strings used by the Brand classes. The static constructor builds one byte
 * array and transforms it in place exactly once. Each getter decodes a fixed UTF-8 slice on its
 * first call and stores the result in its own cache slot, so later calls return the stored string.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace StringResources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringLookup
    {
        /// <summary>
        /// After the static constructor runs, this holds the transformed bytes that all twelve
        /// slices are read from.
        /// </summary>
        internal static byte[] PayloadBytes;
        /// <summary>
        /// There is one slot per getter. A null slot means that string has not been decoded yet.
        /// </summary>
        internal static string[] CachedValues;

        /// <summary>
        /// There is no lock, so two threads making a first call at the same time may both decode;
        /// each stores an equal string.
        /// </summary>
        static string Decode(int index, int offset, int length)
        {
            string value = Encoding.UTF8.GetString(StringLookup.PayloadBytes, offset, length);
            StringLookup.CachedValues[index] = value;
            return value;
        }

        static StringLookup()
        {
            // The size must equal the highest getter index plus one, which is 11 + 1.
            StringLookup.CachedValues = new string[12];
            StringLookup.PayloadBytes = new byte[]{
132, 206, 208, 204, 198, 219, 216, 221, 209, 153, 143, 142, 206, 194, 200, 213, 148, 248, 217, 215,
208, 208, 200, 157, 197, 193, 217, 197, 211, 151, 192, 221, 227, 248, 168, 234, 225, 225, 234, 228,
229, 163, 244, 238, 166, 227, 237, 246, 241, 187, 241, 247, 190, 254, 188, 241, 251, 229, 245, 177,
229, 244, 241, 251, 139, 153, 129, 134, 172, 189, 173, 163, 166, 188, 170, 178, 169, 169, 134, 151,
155, 149, 156, 215, 148, 140, 147, 147, 220, 155, 132, 133, 134, 132, 206, 218, 229, 162, 166, 186,
186, 174, 160, 161, 236, 179, 178, 174, 178, 162, 167, 177, 191, 191, 246, 183, 187, 171, 243, 170,
187, 189, 180, 190, 161, 164, 251, 165, 75, 69, 79, 70, 88, 95, 66, 2, 17, 13, 16, 15, 22, 9, 17,
18, 8, 21, 66, 80, 78, 17, 84, 92, 65, 91, 31, 100, 88, 94, 82, 92, 111, 111, 91, 77, 69, 33, 95,
104, 112, 117, 105, 98, 99, 42, 124, 61, 44, 52, 77, 119, 119, 121, 117, 120, 118, 64, 84, 90, 56,
68, 113, 103, 28, 2, 11, 12, 67, 23, 90, 89, 77, 54, 14, 8, 0, 14, 1, 1, 41, 63, 51, 87, 45, 26,
14, 11, 27, 16, 21, 92, 23, 5, 25, 67, 126
            };
            // Each byte is combined with its own position and 170, so moving or inserting bytes
            // changes the result of every byte after that point. Applying the same step twice
            // would restore the original, which is why it must run only once.
            for (int i = 0; i < StringLookup.PayloadBytes.Length; i++)
            {
                StringLookup.PayloadBytes[i] = (byte)(StringLookup.PayloadBytes[i] ^ i ^ 170);
            }
        }

        /// <summary>
        /// The slices tile the 225-byte array with no gaps: 0+4=4, 4+13=17, and so on up to
        /// 200+25=225. A new string needs bytes appended at the end and a new cache slot.
        /// </summary>
        public static string GetExecutableExtension() { return StringLookup.CachedValues[0] ?? StringLookup.Decode(0, 0, 4); }

        public static string GetHelpUrlPrefix() { return StringLookup.CachedValues[1] ?? StringLookup.Decode(1, 4, 13); }

        public static string GetSerializeNotSupportedMessage() { return StringLookup.CachedValues[2] ?? StringLookup.Decode(2, 17, 51); }

        public static string GetEmbeddedResourceName() { return StringLookup.CachedValues[3] ?? StringLookup.Decode(3, 68, 10); }

        public static string GetConfigFileName() { return StringLookup.CachedValues[4] ?? StringLookup.Decode(4, 78, 10); }

        public static string GetVersionSeparator() { return StringLookup.CachedValues[5] ?? StringLookup.Decode(5, 88, 1); }

        public static string GetVpnSdkBaseDownloadUrl() { return StringLookup.CachedValues[6] ?? StringLookup.Decode(6, 89, 56); }

        public static string GetDownloadSuffix() { return StringLookup.CachedValues[7] ?? StringLookup.Decode(7, 145, 4); }

        public static string GetHashSuffix() { return StringLookup.CachedValues[8] ?? StringLookup.Decode(8, 149, 5); }

        public static string GetX86Suffix() { return StringLookup.CachedValues[9] ?? StringLookup.Decode(9, 154, 23); }

        public static string GetX64Suffix() { return StringLookup.CachedValues[10] ?? StringLookup.Decode(10, 177, 23); }

        public static string GetArm64Suffix() { return StringLookup.CachedValues[11] ?? StringLookup.Decode(11, 200, 25); }
    }
}
