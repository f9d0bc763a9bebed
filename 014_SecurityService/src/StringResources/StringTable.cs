/*
 * Serves a fixed set of 374 text entries from one shared UTF-8 byte buffer. Each entry is decoded
 * on its first request and kept for reuse. Every GetTextN getter checks its own slot N in
 * CachedStrings. Only while that slot is null does it call DecodeAndCache with its slot number and
 * a hard-coded byte offset and length. DecodeAndCache turns that byte range of EncodedBytes into a
 * string and stores it in the slot, so later calls skip decoding. Both static arrays must be
 * assigned before the first getter runs. The byte ranges are packed end to end, from offset 0
 * through 8889.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace StringResources
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    partial class StringTable
    {
            /// <summary>
            /// Holds every entry's UTF-8 bytes back to back. The getters' ranges cover offsets 0 to
            /// 8889, so this array needs at least 8890 bytes, or the later getters throw
            /// ArgumentOutOfRangeException from GetString. Offsets and lengths count bytes, not
            /// characters. A range holding multi-byte sequences decodes to fewer characters than
            /// its length.
            /// </summary>
            internal static byte[] EncodedBytes;
            /// <summary>
            /// Has one slot per getter, indexed 0 to 373, so it needs at least 374 elements. A null
            /// slot means the entry is not decoded yet. Any non-null value, including an empty
            /// string, is returned as it stands. If this field itself is null, the first getter
            /// call throws NullReferenceException before any decoding.
            /// </summary>
            internal static string[] CachedStrings;
            /// <summary>
            /// Decodes length bytes of EncodedBytes starting at offset, writes the result into slot
            /// index, and returns it, so the caller hands back the reference it just stored. For
            /// example, GetText1 passes (1, 79, 37), which decodes bytes 79 through 115 into slot
            /// 1. The index is not checked against the offset. Two threads that both see a null
            /// slot may each decode. Both store strings with the same content, and the last write
            /// stays.
            /// </summary>
            static string DecodeAndCache(int index, int offset, int length)
            {
                // GetString throws if offset and length do not lie inside EncodedBytes. A zero
                // length, as GetText18 passes, gives an empty string rather than null.
                string text = Encoding.UTF8.GetString(EncodedBytes, offset, length);
                // Storing before returning is what makes the cache work. Without this write the
                // slot would stay null and every call would decode again.
                CachedStrings[index] = text;
                return text;
            }
            /// <summary>
            /// Entry 0 opens the buffer with 79 bytes at offsets 0 to 78, so GetText1 begins at 79.
            /// The ?? returns the cached slot when it is non-null and otherwise falls through to
            /// DecodeAndCache, which fills that same slot.
            /// </summary>
            public static string GetText0()
            {
                return CachedStrings[0] ?? DecodeAndCache(0, 0, 79);
            }
            /// <summary>
            /// In every getter, the slot read on the left and the first argument to DecodeAndCache
            /// are the same number, here 1. If they drifted apart, the getter would decode on every
            /// call and overwrite the other getter's slot with its own text.
            /// </summary>
            public static string GetText1()
            {
                return CachedStrings[1] ?? DecodeAndCache(1, 79, 37);
            }
            /// <summary>
            /// Entry 2 spans 41 bytes from 116, which is 79 plus 37. It sits right after entry 1
            /// and ends at byte 156.
            /// </summary>
            public static string GetText2()
            {
                return CachedStrings[2] ?? DecodeAndCache(2, 116, 41);
            }
            /// <summary>
            /// Entry 3 covers bytes 157 to 217, 61 bytes. Changing its length would mean shifting
            /// every later offset by the same amount, since the ranges are packed end to end.
            /// </summary>
            public static string GetText3()
            {
                return CachedStrings[3] ?? DecodeAndCache(3, 157, 61);
            }
            /// <summary>
            /// Entries 4 and 5 are each 12 bytes long, at 218 to 229 and 230 to 241. Equal byte
            /// lengths need not give equal character counts after decoding.
            /// </summary>
            public static string GetText4()
            {
                return CachedStrings[4] ?? DecodeAndCache(4, 218, 12);
            }
            public static string GetText5()
            {
                return CachedStrings[5] ?? DecodeAndCache(5, 230, 12);
            }
            /// <summary>
            /// Entry 6 is only 3 bytes, 242 to 244. The getter applies no length check, so a short
            /// cached value is returned just like a long one.
            /// </summary>
            public static string GetText6()
            {
                return CachedStrings[6] ?? DecodeAndCache(6, 242, 3);
            }
            /// <summary>
            /// Starts at 245, which is 242 plus 3, and its 7 bytes end at 251.
            /// </summary>
            public static string GetText7()
            {
                return CachedStrings[7] ?? DecodeAndCache(7, 245, 7);
            }
            /// <summary>
            /// Covers 22 bytes, offsets 252 to 273.
            /// </summary>
            public static string GetText8()
            {
                return CachedStrings[8] ?? DecodeAndCache(8, 252, 22);
            }
            /// <summary>
            /// Covers 9 bytes, offsets 274 to 282, and GetText10 resumes at 283.
            /// </summary>
            public static string GetText9()
            {
                return CachedStrings[9] ?? DecodeAndCache(9, 274, 9);
            }
            /// <summary>
            /// Covers 29 bytes, offsets 283 to 311.
            /// </summary>
            public static string GetText10()
            {
                return CachedStrings[10] ?? DecodeAndCache(10, 283, 29);
            }
            /// <summary>
            /// Covers 33 bytes, offsets 312 to 344.
            /// </summary>
            public static string GetText11()
            {
                return CachedStrings[11] ?? DecodeAndCache(11, 312, 33);
            }
            /// <summary>
            /// Covers 21 bytes, offsets 345 to 365.
            /// </summary>
            public static string GetText12()
            {
                return CachedStrings[12] ?? DecodeAndCache(12, 345, 21);
            }
            /// <summary>
            /// Covers 12 bytes, offsets 366 to 377.
            /// </summary>
            public static string GetText13()
            {
                return CachedStrings[13] ?? DecodeAndCache(13, 366, 12);
            }
            /// <summary>
            /// Covers 14 bytes, offsets 378 to 391.
            /// </summary>
            public static string GetText14()
            {
                return CachedStrings[14] ?? DecodeAndCache(14, 378, 14);
            }
            /// <summary>
            /// Covers 23 bytes, offsets 392 to 414.
            /// </summary>
            public static string GetText15()
            {
                return CachedStrings[15] ?? DecodeAndCache(15, 392, 23);
            }
            /// <summary>
            /// Covers 27 bytes, offsets 415 to 441.
            /// </summary>
            public static string GetText16()
            {
                return CachedStrings[16] ?? DecodeAndCache(16, 415, 27);
            }
            /// <summary>
            /// Covers 31 bytes, offsets 442 to 472. The next offset in use is therefore 473.
            /// </summary>
            public static string GetText17()
            {
                return CachedStrings[17] ?? DecodeAndCache(17, 442, 31);
            }
            /// <summary>
            /// Entry 18 has length 0 at offset 473, so GetString returns an empty string, which
            /// goes into slot 18. An empty string is not null, so later calls return it through the
            /// ?? and DecodeAndCache runs only once for this entry.
            /// </summary>
            public static string GetText18()
            {
                return CachedStrings[18] ?? DecodeAndCache(18, 473, 0);
            }
            /// <summary>
            /// Shares offset 473 with entry 18 because that range is empty. Entry 19's 48 bytes run
            /// from 473 to 520, and no byte belongs to both entries.
            /// </summary>
            public static string GetText19()
            {
                return CachedStrings[19] ?? DecodeAndCache(19, 473, 48);
            }
            /// <summary>
            /// Covers 42 bytes, offsets 521 to 562.
            /// </summary>
            public static string GetText20()
            {
                return CachedStrings[20] ?? DecodeAndCache(20, 521, 42);
            }
            /// <summary>
            /// Covers 28 bytes, offsets 563 to 590.
            /// </summary>
            public static string GetText21()
            {
                return CachedStrings[21] ?? DecodeAndCache(21, 563, 28);
            }
            /// <summary>
            /// Covers 34 bytes, offsets 591 to 624.
            /// </summary>
            public static string GetText22()
            {
                return CachedStrings[22] ?? DecodeAndCache(22, 591, 34);
            }
            /// <summary>
            /// Entries 23 and 24 are both 32 bytes long: 625 to 656, then 657 to 688.
            /// </summary>
            public static string GetText23()
            {
                return CachedStrings[23] ?? DecodeAndCache(23, 625, 32);
            }
            public static string GetText24()
            {
                return CachedStrings[24] ?? DecodeAndCache(24, 657, 32);
            }
            /// <summary>
            /// Covers 13 bytes, offsets 689 to 701.
            /// </summary>
            public static string GetText25()
            {
                return CachedStrings[25] ?? DecodeAndCache(25, 689, 13);
            }
            public static string GetText26()
            {
                return CachedStrings[26] ?? DecodeAndCache(26, 702, 23);
            }
            /// <summary>
            /// Entries 27 and 28 take 36 bytes each, at 725 to 760 and 761 to 796.
            /// </summary>
            public static string GetText27()
            {
                return CachedStrings[27] ?? DecodeAndCache(27, 725, 36);
            }
            public static string GetText28()
            {
                return CachedStrings[28] ?? DecodeAndCache(28, 761, 36);
            }
            public static string GetText29()
            {
                return CachedStrings[29] ?? DecodeAndCache(29, 797, 26);
            }
            /// <summary>
            /// Covers 12 bytes, offsets 823 to 834.
            /// </summary>
            public static string GetText30()
            {
                return CachedStrings[30] ?? DecodeAndCache(30, 823, 12);
            }
            public static string GetText31()
            {
                return CachedStrings[31] ?? DecodeAndCache(31, 835, 17);
            }
            public static string GetText32()
            {
                return CachedStrings[32] ?? DecodeAndCache(32, 852, 18);
            }
            public static string GetText33()
            {
                return CachedStrings[33] ?? DecodeAndCache(33, 870, 21);
            }
            /// <summary>
            /// At 72 bytes, offsets 891 to 962, this is among the longer entries in the first
            /// fifty.
            /// </summary>
            public static string GetText34()
            {
                return CachedStrings[34] ?? DecodeAndCache(34, 891, 72);
            }
            public static string GetText35()
            {
                return CachedStrings[35] ?? DecodeAndCache(35, 963, 26);
            }
            public static string GetText36()
            {
                return CachedStrings[36] ?? DecodeAndCache(36, 989, 24);
            }
            /// <summary>
            /// Covers 8 bytes, offsets 1013 to 1020.
            /// </summary>
            public static string GetText37()
            {
                return CachedStrings[37] ?? DecodeAndCache(37, 1013, 8);
            }
            /// <summary>
            /// Entries 38 and 39 are both 57 bytes long: 1021 to 1077 and 1078 to 1134.
            /// </summary>
            public static string GetText38()
            {
                return CachedStrings[38] ?? DecodeAndCache(38, 1021, 57);
            }
            public static string GetText39()
            {
                return CachedStrings[39] ?? DecodeAndCache(39, 1078, 57);
            }
            /// <summary>
            /// Covers 71 bytes, offsets 1135 to 1205.
            /// </summary>
            public static string GetText40()
            {
                return CachedStrings[40] ?? DecodeAndCache(40, 1135, 71);
            }
            /// <summary>
            /// Covers 7 bytes, offsets 1206 to 1212.
            /// </summary>
            public static string GetText41()
            {
                return CachedStrings[41] ?? DecodeAndCache(41, 1206, 7);
            }
            /// <summary>
            /// Has the same 79-byte length as entry 0 and covers offsets 1213 to 1291.
            /// </summary>
            public static string GetText42()
            {
                return CachedStrings[42] ?? DecodeAndCache(42, 1213, 79);
            }
            /// <summary>
            /// Entry 43 is a single byte at offset 1292. One byte always decodes to exactly one
            /// character.
            /// </summary>
            public static string GetText43()
            {
                return CachedStrings[43] ?? DecodeAndCache(43, 1292, 1);
            }
            /// <summary>
            /// Covers 13 bytes from 1293, directly after the one-byte entry 43, ending at 1305.
            /// </summary>
            public static string GetText44()
            {
                return CachedStrings[44] ?? DecodeAndCache(44, 1293, 13);
            }
            public static string GetText45()
            {
                return CachedStrings[45] ?? DecodeAndCache(45, 1306, 9);
            }
            public static string GetText46()
            {
                return CachedStrings[46] ?? DecodeAndCache(46, 1315, 13);
            }
            public static string GetText47()
            {
                return CachedStrings[47] ?? DecodeAndCache(47, 1328, 10);
            }
            /// <summary>
            /// Covers 38 bytes, offsets 1338 to 1375.
            /// </summary>
            public static string GetText48()
            {
                return CachedStrings[48] ?? DecodeAndCache(48, 1338, 38);
            }
            public static string GetText49()
            {
                return CachedStrings[49] ?? DecodeAndCache(49, 1376, 8);
            }
            public static string GetText50()
            {
                return CachedStrings[50] ?? DecodeAndCache(50, 1384, 8);
            }
            public static string GetText51()
            {
                return CachedStrings[51] ?? DecodeAndCache(51, 1392, 14);
            }
            /// <summary>
            /// Covers 32 bytes, offsets 1406 to 1437.
            /// </summary>
            public static string GetText52()
            {
                return CachedStrings[52] ?? DecodeAndCache(52, 1406, 32);
            }
            public static string GetText53()
            {
                return CachedStrings[53] ?? DecodeAndCache(53, 1438, 10);
            }
            public static string GetText54()
            {
                return CachedStrings[54] ?? DecodeAndCache(54, 1448, 14);
            }
            /// <summary>
            /// Covers 61 bytes, offsets 1462 to 1522.
            /// </summary>
            public static string GetText55()
            {
                return CachedStrings[55] ?? DecodeAndCache(55, 1462, 61);
            }
            /// <summary>
            /// Covers 43 bytes, offsets 1523 to 1565.
            /// </summary>
            public static string GetText56()
            {
                return CachedStrings[56] ?? DecodeAndCache(56, 1523, 43);
            }
            public static string GetText57()
            {
                return CachedStrings[57] ?? DecodeAndCache(57, 1566, 8);
            }
            /// <summary>
            /// Covers 48 bytes, offsets 1574 to 1621.
            /// </summary>
            public static string GetText58()
            {
                return CachedStrings[58] ?? DecodeAndCache(58, 1574, 48);
            }
            public static string GetText59()
            {
                return CachedStrings[59] ?? DecodeAndCache(59, 1622, 31);
            }
            public static string GetText60()
            {
                return CachedStrings[60] ?? DecodeAndCache(60, 1653, 42);
            }
            public static string GetText61()
            {
                return CachedStrings[61] ?? DecodeAndCache(61, 1695, 25);
            }
            /// <summary>
            /// Covers 45 bytes, offsets 1720 to 1764.
            /// </summary>
            public static string GetText62()
            {
                return CachedStrings[62] ?? DecodeAndCache(62, 1720, 45);
            }
            /// <summary>
            /// Covers 2 bytes, offsets 1765 and 1766.
            /// </summary>
            public static string GetText63()
            {
                return CachedStrings[63] ?? DecodeAndCache(63, 1765, 2);
            }
            public static string GetText64()
            {
                return CachedStrings[64] ?? DecodeAndCache(64, 1767, 16);
            }
            public static string GetText65()
            {
                return CachedStrings[65] ?? DecodeAndCache(65, 1783, 17);
            }
            public static string GetText66()
            {
                return CachedStrings[66] ?? DecodeAndCache(66, 1800, 31);
            }
            public static string GetText67()
            {
                return CachedStrings[67] ?? DecodeAndCache(67, 1831, 26);
            }
            public static string GetText68()
            {
                return CachedStrings[68] ?? DecodeAndCache(68, 1857, 27);
            }
            /// <summary>
            /// Covers 42 bytes, offsets 1884 to 1925.
            /// </summary>
            public static string GetText69()
            {
                return CachedStrings[69] ?? DecodeAndCache(69, 1884, 42);
            }
            public static string GetText70()
            {
                return CachedStrings[70] ?? DecodeAndCache(70, 1926, 33);
            }
            /// <summary>
            /// Covers 44 bytes, offsets 1959 to 2002.
            /// </summary>
            public static string GetText71()
            {
                return CachedStrings[71] ?? DecodeAndCache(71, 1959, 44);
            }
            public static string GetText72()
            {
                return CachedStrings[72] ?? DecodeAndCache(72, 2003, 28);
            }
            public static string GetText73()
            {
                return CachedStrings[73] ?? DecodeAndCache(73, 2031, 27);
            }
            public static string GetText74()
            {
                return CachedStrings[74] ?? DecodeAndCache(74, 2058, 43);
            }
            /// <summary>
            /// Covers 57 bytes, offsets 2101 to 2157.
            /// </summary>
            public static string GetText75()
            {
                return CachedStrings[75] ?? DecodeAndCache(75, 2101, 57);
            }
            public static string GetText76()
            {
                return CachedStrings[76] ?? DecodeAndCache(76, 2158, 27);
            }
            public static string GetText77()
            {
                return CachedStrings[77] ?? DecodeAndCache(77, 2185, 28);
            }
            public static string GetText78()
            {
                return CachedStrings[78] ?? DecodeAndCache(78, 2213, 28);
            }
            public static string GetText79()
            {
                return CachedStrings[79] ?? DecodeAndCache(79, 2241, 24);
            }
            /// <summary>
            /// Covers 6 bytes, offsets 2265 to 2270.
            /// </summary>
            public static string GetText80()
            {
                return CachedStrings[80] ?? DecodeAndCache(80, 2265, 6);
            }
            /// <summary>
            /// Entries 81 and 82 are single bytes at 2271 and 2272. Each still gets its own slot
            /// and its own cache entry.
            /// </summary>
            public static string GetText81()
            {
                return CachedStrings[81] ?? DecodeAndCache(81, 2271, 1);
            }
            public static string GetText82()
            {
                return CachedStrings[82] ?? DecodeAndCache(82, 2272, 1);
            }
            /// <summary>
            /// Entries 83 and 84 take 2 bytes each: 2273 to 2274, then 2275 to 2276.
            /// </summary>
            public static string GetText83()
            {
                return CachedStrings[83] ?? DecodeAndCache(83, 2273, 2);
            }
            public static string GetText84()
            {
                return CachedStrings[84] ?? DecodeAndCache(84, 2275, 2);
            }
            /// <summary>
            /// Covers 21 bytes, offsets 2277 to 2297.
            /// </summary>
            public static string GetText85()
            {
                return CachedStrings[85] ?? DecodeAndCache(85, 2277, 21);
            }
            public static string GetText86()
            {
                return CachedStrings[86] ?? DecodeAndCache(86, 2298, 7);
            }
            public static string GetText87()
            {
                return CachedStrings[87] ?? DecodeAndCache(87, 2305, 12);
            }
            public static string GetText88()
            {
                return CachedStrings[88] ?? DecodeAndCache(88, 2317, 10);
            }
            public static string GetText89()
            {
                return CachedStrings[89] ?? DecodeAndCache(89, 2327, 20);
            }
            public static string GetText90()
            {
                return CachedStrings[90] ?? DecodeAndCache(90, 2347, 7);
            }
            /// <summary>
            /// Covers 46 bytes, offsets 2354 to 2399.
            /// </summary>
            public static string GetText91()
            {
                return CachedStrings[91] ?? DecodeAndCache(91, 2354, 46);
            }
            public static string GetText92()
            {
                return CachedStrings[92] ?? DecodeAndCache(92, 2400, 18);
            }
            /// <summary>
            /// Covers 68 bytes, offsets 2418 to 2485.
            /// </summary>
            public static string GetText93()
            {
                return CachedStrings[93] ?? DecodeAndCache(93, 2418, 68);
            }
            /// <summary>
            /// A single byte at offset 2486.
            /// </summary>
            public static string GetText94()
            {
                return CachedStrings[94] ?? DecodeAndCache(94, 2486, 1);
            }
            public static string GetText95()
            {
                return CachedStrings[95] ?? DecodeAndCache(95, 2487, 25);
            }
            /// <summary>
            /// Covers 48 bytes, offsets 2512 to 2559.
            /// </summary>
            public static string GetText96()
            {
                return CachedStrings[96] ?? DecodeAndCache(96, 2512, 48);
            }
            public static string GetText97()
            {
                return CachedStrings[97] ?? DecodeAndCache(97, 2560, 18);
            }
            public static string GetText98()
            {
                return CachedStrings[98] ?? DecodeAndCache(98, 2578, 5);
            }
            public static string GetText99()
            {
                return CachedStrings[99] ?? DecodeAndCache(99, 2583, 7);
            }
            /// <summary>
            /// Covers 39 bytes, offsets 2590 to 2628.
            /// </summary>
            public static string GetText100()
            {
                return CachedStrings[100] ?? DecodeAndCache(100, 2590, 39);
            }
            public static string GetText101()
            {
                return CachedStrings[101] ?? DecodeAndCache(101, 2629, 25);
            }
            /// <summary>
            /// Starts a run of five long entries. This one covers 85 bytes, offsets 2654 to 2738.
            /// </summary>
            public static string GetText102()
            {
                return CachedStrings[102] ?? DecodeAndCache(102, 2654, 85);
            }
            /// <summary>
            /// Covers 81 bytes, offsets 2739 to 2819.
            /// </summary>
            public static string GetText103()
            {
                return CachedStrings[103] ?? DecodeAndCache(103, 2739, 81);
            }
            /// <summary>
            /// Covers 86 bytes, offsets 2820 to 2905.
            /// </summary>
            public static string GetText104()
            {
                return CachedStrings[104] ?? DecodeAndCache(104, 2820, 86);
            }
            /// <summary>
            /// Covers 58 bytes, offsets 2906 to 2963.
            /// </summary>
            public static string GetText105()
            {
                return CachedStrings[105] ?? DecodeAndCache(105, 2906, 58);
            }
            /// <summary>
            /// Covers 82 bytes, offsets 2964 to 3045, and closes that run of long entries.
            /// </summary>
            public static string GetText106()
            {
                return CachedStrings[106] ?? DecodeAndCache(106, 2964, 82);
            }
            public static string GetText107()
            {
                return CachedStrings[107] ?? DecodeAndCache(107, 3046, 34);
            }
            public static string GetText108()
            {
                return CachedStrings[108] ?? DecodeAndCache(108, 3080, 8);
            }
            /// <summary>
            /// Covers 41 bytes, offsets 3088 to 3128.
            /// </summary>
            public static string GetText109()
            {
                return CachedStrings[109] ?? DecodeAndCache(109, 3088, 41);
            }
            public static string GetText110()
            {
                return CachedStrings[110] ?? DecodeAndCache(110, 3129, 9);
            }
            /// <summary>
            /// Covers 46 bytes, offsets 3138 to 3183.
            /// </summary>
            public static string GetText111()
            {
                return CachedStrings[111] ?? DecodeAndCache(111, 3138, 46);
            }
            public static string GetText112()
            {
                return CachedStrings[112] ?? DecodeAndCache(112, 3184, 14);
            }
            public static string GetText113()
            {
                return CachedStrings[113] ?? DecodeAndCache(113, 3198, 6);
            }
            public static string GetText114()
            {
                return CachedStrings[114] ?? DecodeAndCache(114, 3204, 7);
            }
            public static string GetText115()
            {
                return CachedStrings[115] ?? DecodeAndCache(115, 3211, 9);
            }
            public static string GetText116()
            {
                return CachedStrings[116] ?? DecodeAndCache(116, 3220, 8);
            }
            /// <summary>
            /// Entries 117 and 118 are 19 bytes each: 3228 to 3246 and 3247 to 3265.
            /// </summary>
            public static string GetText117()
            {
                return CachedStrings[117] ?? DecodeAndCache(117, 3228, 19);
            }
            public static string GetText118()
            {
                return CachedStrings[118] ?? DecodeAndCache(118, 3247, 19);
            }
            public static string GetText119()
            {
                return CachedStrings[119] ?? DecodeAndCache(119, 3266, 14);
            }
            public static string GetText120()
            {
                return CachedStrings[120] ?? DecodeAndCache(120, 3280, 18);
            }
            public static string GetText121()
            {
                return CachedStrings[121] ?? DecodeAndCache(121, 3298, 5);
            }
            /// <summary>
            /// Covers 4 bytes, offsets 3303 to 3306.
            /// </summary>
            public static string GetText122()
            {
                return CachedStrings[122] ?? DecodeAndCache(122, 3303, 4);
            }
            public static string GetText123()
            {
                return CachedStrings[123] ?? DecodeAndCache(123, 3307, 33);
            }
            public static string GetText124()
            {
                return CachedStrings[124] ?? DecodeAndCache(124, 3340, 23);
            }
            /// <summary>
            /// Covers 44 bytes, offsets 3363 to 3406.
            /// </summary>
            public static string GetText125()
            {
                return CachedStrings[125] ?? DecodeAndCache(125, 3363, 44);
            }
            /// <summary>
            /// At 91 bytes, offsets 3407 to 3497, this is the longest entry below index 345.
            /// </summary>
            public static string GetText126()
            {
                return CachedStrings[126] ?? DecodeAndCache(126, 3407, 91);
            }
            /// <summary>
            /// Covers 40 bytes, offsets 3498 to 3537.
            /// </summary>
            public static string GetText127()
            {
                return CachedStrings[127] ?? DecodeAndCache(127, 3498, 40);
            }
            public static string GetText128()
            {
                return CachedStrings[128] ?? DecodeAndCache(128, 3538, 4);
            }
            public static string GetText129()
            {
                return CachedStrings[129] ?? DecodeAndCache(129, 3542, 35);
            }
            /// <summary>
            /// A single byte at offset 3577.
            /// </summary>
            public static string GetText130()
            {
                return CachedStrings[130] ?? DecodeAndCache(130, 3577, 1);
            }
            /// <summary>
            /// Covers 41 bytes, offsets 3578 to 3618.
            /// </summary>
            public static string GetText131()
            {
                return CachedStrings[131] ?? DecodeAndCache(131, 3578, 41);
            }
            /// <summary>
            /// Covers 43 bytes, offsets 3619 to 3661.
            /// </summary>
            public static string GetText132()
            {
                return CachedStrings[132] ?? DecodeAndCache(132, 3619, 43);
            }
            /// <summary>
            /// Entries 133 and 134 are 16 bytes each: 3662 to 3677 and 3678 to 3693.
            /// </summary>
            public static string GetText133()
            {
                return CachedStrings[133] ?? DecodeAndCache(133, 3662, 16);
            }
            public static string GetText134()
            {
                return CachedStrings[134] ?? DecodeAndCache(134, 3678, 16);
            }
            public static string GetText135()
            {
                return CachedStrings[135] ?? DecodeAndCache(135, 3694, 15);
            }
            public static string GetText136()
            {
                return CachedStrings[136] ?? DecodeAndCache(136, 3709, 14);
            }
            public static string GetText137()
            {
                return CachedStrings[137] ?? DecodeAndCache(137, 3723, 19);
            }
            /// <summary>
            /// Covers 74 bytes, offsets 3742 to 3815.
            /// </summary>
            public static string GetText138()
            {
                return CachedStrings[138] ?? DecodeAndCache(138, 3742, 74);
            }
            /// <summary>
            /// Covers 53 bytes, offsets 3816 to 3868.
            /// </summary>
            public static string GetText139()
            {
                return CachedStrings[139] ?? DecodeAndCache(139, 3816, 53);
            }
            public static string GetText140()
            {
                return CachedStrings[140] ?? DecodeAndCache(140, 3869, 6);
            }
            public static string GetText141()
            {
                return CachedStrings[141] ?? DecodeAndCache(141, 3875, 13);
            }
            public static string GetText142()
            {
                return CachedStrings[142] ?? DecodeAndCache(142, 3888, 19);
            }
            public static string GetText143()
            {
                return CachedStrings[143] ?? DecodeAndCache(143, 3907, 15);
            }
            public static string GetText144()
            {
                return CachedStrings[144] ?? DecodeAndCache(144, 3922, 29);
            }
            public static string GetText145()
            {
                return CachedStrings[145] ?? DecodeAndCache(145, 3951, 23);
            }
            public static string GetText146()
            {
                return CachedStrings[146] ?? DecodeAndCache(146, 3974, 28);
            }
            public static string GetText147()
            {
                return CachedStrings[147] ?? DecodeAndCache(147, 4002, 12);
            }
            public static string GetText148()
            {
                return CachedStrings[148] ?? DecodeAndCache(148, 4014, 16);
            }
            public static string GetText149()
            {
                return CachedStrings[149] ?? DecodeAndCache(149, 4030, 15);
            }
            /// <summary>
            /// Entries 150 and 151 take 33 bytes each: 4045 to 4077 and 4078 to 4110.
            /// </summary>
            public static string GetText150()
            {
                return CachedStrings[150] ?? DecodeAndCache(150, 4045, 33);
            }
            public static string GetText151()
            {
                return CachedStrings[151] ?? DecodeAndCache(151, 4078, 33);
            }
            /// <summary>
            /// Covers 30 bytes, offsets 4111 to 4140.
            /// </summary>
            public static string GetText152()
            {
                return CachedStrings[152] ?? DecodeAndCache(152, 4111, 30);
            }
            public static string GetText153()
            {
                return CachedStrings[153] ?? DecodeAndCache(153, 4141, 18);
            }
            public static string GetText154()
            {
                return CachedStrings[154] ?? DecodeAndCache(154, 4159, 8);
            }
            public static string GetText155()
            {
                return CachedStrings[155] ?? DecodeAndCache(155, 4167, 7);
            }
            /// <summary>
            /// Covers 36 bytes, offsets 4174 to 4209.
            /// </summary>
            public static string GetText156()
            {
                return CachedStrings[156] ?? DecodeAndCache(156, 4174, 36);
            }
            public static string GetText157()
            {
                return CachedStrings[157] ?? DecodeAndCache(157, 4210, 23);
            }
            public static string GetText158()
            {
                return CachedStrings[158] ?? DecodeAndCache(158, 4233, 33);
            }
            public static string GetText159()
            {
                return CachedStrings[159] ?? DecodeAndCache(159, 4266, 13);
            }
            public static string GetText160()
            {
                return CachedStrings[160] ?? DecodeAndCache(160, 4279, 9);
            }
            public static string GetText161()
            {
                return CachedStrings[161] ?? DecodeAndCache(161, 4288, 5);
            }
            /// <summary>
            /// A single byte at offset 4293.
            /// </summary>
            public static string GetText162()
            {
                return CachedStrings[162] ?? DecodeAndCache(162, 4293, 1);
            }
            public static string GetText163()
            {
                return CachedStrings[163] ?? DecodeAndCache(163, 4294, 15);
            }
            /// <summary>
            /// Covers 2 bytes, offsets 4309 and 4310.
            /// </summary>
            public static string GetText164()
            {
                return CachedStrings[164] ?? DecodeAndCache(164, 4309, 2);
            }
            public static string GetText165()
            {
                return CachedStrings[165] ?? DecodeAndCache(165, 4311, 11);
            }
            public static string GetText166()
            {
                return CachedStrings[166] ?? DecodeAndCache(166, 4322, 4);
            }
            public static string GetText167()
            {
                return CachedStrings[167] ?? DecodeAndCache(167, 4326, 12);
            }
            public static string GetText168()
            {
                return CachedStrings[168] ?? DecodeAndCache(168, 4338, 10);
            }
            public static string GetText169()
            {
                return CachedStrings[169] ?? DecodeAndCache(169, 4348, 8);
            }
            public static string GetText170()
            {
                return CachedStrings[170] ?? DecodeAndCache(170, 4356, 10);
            }
            public static string GetText171()
            {
                return CachedStrings[171] ?? DecodeAndCache(171, 4366, 14);
            }
            /// <summary>
            /// Covers 28 bytes, offsets 4380 to 4407.
            /// </summary>
            public static string GetText172()
            {
                return CachedStrings[172] ?? DecodeAndCache(172, 4380, 28);
            }
            /// <summary>
            /// Entries 173 and 174 are 6 bytes each: 4408 to 4413 and 4414 to 4419.
            /// </summary>
            public static string GetText173()
            {
                return CachedStrings[173] ?? DecodeAndCache(173, 4408, 6);
            }
            public static string GetText174()
            {
                return CachedStrings[174] ?? DecodeAndCache(174, 4414, 6);
            }
            public static string GetText175()
            {
                return CachedStrings[175] ?? DecodeAndCache(175, 4420, 8);
            }
            public static string GetText176()
            {
                return CachedStrings[176] ?? DecodeAndCache(176, 4428, 12);
            }
            public static string GetText177()
            {
                return CachedStrings[177] ?? DecodeAndCache(177, 4440, 4);
            }
            public static string GetText178()
            {
                return CachedStrings[178] ?? DecodeAndCache(178, 4444, 11);
            }
            public static string GetText179()
            {
                return CachedStrings[179] ?? DecodeAndCache(179, 4455, 9);
            }
            public static string GetText180()
            {
                return CachedStrings[180] ?? DecodeAndCache(180, 4464, 6);
            }
            public static string GetText181()
            {
                return CachedStrings[181] ?? DecodeAndCache(181, 4470, 18);
            }
            public static string GetText182()
            {
                return CachedStrings[182] ?? DecodeAndCache(182, 4488, 4);
            }
            public static string GetText183()
            {
                return CachedStrings[183] ?? DecodeAndCache(183, 4492, 12);
            }
            public static string GetText184()
            {
                return CachedStrings[184] ?? DecodeAndCache(184, 4504, 8);
            }
            public static string GetText185()
            {
                return CachedStrings[185] ?? DecodeAndCache(185, 4512, 17);
            }
            public static string GetText186()
            {
                return CachedStrings[186] ?? DecodeAndCache(186, 4529, 18);
            }
            /// <summary>
            /// Covers 53 bytes, offsets 4547 to 4599.
            /// </summary>
            public static string GetText187()
            {
                return CachedStrings[187] ?? DecodeAndCache(187, 4547, 53);
            }
            public static string GetText188()
            {
                return CachedStrings[188] ?? DecodeAndCache(188, 4600, 12);
            }
            public static string GetText189()
            {
                return CachedStrings[189] ?? DecodeAndCache(189, 4612, 8);
            }
            public static string GetText190()
            {
                return CachedStrings[190] ?? DecodeAndCache(190, 4620, 15);
            }
            /// <summary>
            /// Covers 72 bytes, offsets 4635 to 4706.
            /// </summary>
            public static string GetText191()
            {
                return CachedStrings[191] ?? DecodeAndCache(191, 4635, 72);
            }
            /// <summary>
            /// Covers 62 bytes, offsets 4707 to 4768.
            /// </summary>
            public static string GetText192()
            {
                return CachedStrings[192] ?? DecodeAndCache(192, 4707, 62);
            }
            public static string GetText193()
            {
                return CachedStrings[193] ?? DecodeAndCache(193, 4769, 35);
            }
            public static string GetText194()
            {
                return CachedStrings[194] ?? DecodeAndCache(194, 4804, 13);
            }
            public static string GetText195()
            {
                return CachedStrings[195] ?? DecodeAndCache(195, 4817, 29);
            }
            public static string GetText196()
            {
                return CachedStrings[196] ?? DecodeAndCache(196, 4846, 14);
            }
            public static string GetText197()
            {
                return CachedStrings[197] ?? DecodeAndCache(197, 4860, 25);
            }
            public static string GetText198()
            {
                return CachedStrings[198] ?? DecodeAndCache(198, 4885, 10);
            }
            public static string GetText199()
            {
                return CachedStrings[199] ?? DecodeAndCache(199, 4895, 7);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 4902 to 4904.
            /// </summary>
            public static string GetText200()
            {
                return CachedStrings[200] ?? DecodeAndCache(200, 4902, 3);
            }
            public static string GetText201()
            {
                return CachedStrings[201] ?? DecodeAndCache(201, 4905, 15);
            }
            public static string GetText202()
            {
                return CachedStrings[202] ?? DecodeAndCache(202, 4920, 9);
            }
            public static string GetText203()
            {
                return CachedStrings[203] ?? DecodeAndCache(203, 4929, 18);
            }
            /// <summary>
            /// Covers 44 bytes, offsets 4947 to 4990.
            /// </summary>
            public static string GetText204()
            {
                return CachedStrings[204] ?? DecodeAndCache(204, 4947, 44);
            }
            public static string GetText205()
            {
                return CachedStrings[205] ?? DecodeAndCache(205, 4991, 33);
            }
            /// <summary>
            /// Starts a run of four long entries. This one covers 65 bytes, offsets 5024 to 5088.
            /// </summary>
            public static string GetText206()
            {
                return CachedStrings[206] ?? DecodeAndCache(206, 5024, 65);
            }
            /// <summary>
            /// Covers 50 bytes, offsets 5089 to 5138.
            /// </summary>
            public static string GetText207()
            {
                return CachedStrings[207] ?? DecodeAndCache(207, 5089, 50);
            }
            /// <summary>
            /// Covers 70 bytes, offsets 5139 to 5208.
            /// </summary>
            public static string GetText208()
            {
                return CachedStrings[208] ?? DecodeAndCache(208, 5139, 70);
            }
            /// <summary>
            /// Covers 75 bytes, offsets 5209 to 5283.
            /// </summary>
            public static string GetText209()
            {
                return CachedStrings[209] ?? DecodeAndCache(209, 5209, 75);
            }
            public static string GetText210()
            {
                return CachedStrings[210] ?? DecodeAndCache(210, 5284, 16);
            }
            public static string GetText211()
            {
                return CachedStrings[211] ?? DecodeAndCache(211, 5300, 7);
            }
            public static string GetText212()
            {
                return CachedStrings[212] ?? DecodeAndCache(212, 5307, 5);
            }
            public static string GetText213()
            {
                return CachedStrings[213] ?? DecodeAndCache(213, 5312, 20);
            }
            /// <summary>
            /// Entries 214 and 215 are 16 bytes each: 5332 to 5347 and 5348 to 5363.
            /// </summary>
            public static string GetText214()
            {
                return CachedStrings[214] ?? DecodeAndCache(214, 5332, 16);
            }
            public static string GetText215()
            {
                return CachedStrings[215] ?? DecodeAndCache(215, 5348, 16);
            }
            /// <summary>
            /// Covers 45 bytes, offsets 5364 to 5408.
            /// </summary>
            public static string GetText216()
            {
                return CachedStrings[216] ?? DecodeAndCache(216, 5364, 45);
            }
            public static string GetText217()
            {
                return CachedStrings[217] ?? DecodeAndCache(217, 5409, 22);
            }
            public static string GetText218()
            {
                return CachedStrings[218] ?? DecodeAndCache(218, 5431, 23);
            }
            public static string GetText219()
            {
                return CachedStrings[219] ?? DecodeAndCache(219, 5454, 26);
            }
            public static string GetText220()
            {
                return CachedStrings[220] ?? DecodeAndCache(220, 5480, 28);
            }
            public static string GetText221()
            {
                return CachedStrings[221] ?? DecodeAndCache(221, 5508, 37);
            }
            public static string GetText222()
            {
                return CachedStrings[222] ?? DecodeAndCache(222, 5545, 20);
            }
            public static string GetText223()
            {
                return CachedStrings[223] ?? DecodeAndCache(223, 5565, 11);
            }
            public static string GetText224()
            {
                return CachedStrings[224] ?? DecodeAndCache(224, 5576, 14);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 5590 to 5592.
            /// </summary>
            public static string GetText225()
            {
                return CachedStrings[225] ?? DecodeAndCache(225, 5590, 3);
            }
            public static string GetText226()
            {
                return CachedStrings[226] ?? DecodeAndCache(226, 5593, 36);
            }
            public static string GetText227()
            {
                return CachedStrings[227] ?? DecodeAndCache(227, 5629, 10);
            }
            /// <summary>
            /// Covers 57 bytes, offsets 5639 to 5695.
            /// </summary>
            public static string GetText228()
            {
                return CachedStrings[228] ?? DecodeAndCache(228, 5639, 57);
            }
            public static string GetText229()
            {
                return CachedStrings[229] ?? DecodeAndCache(229, 5696, 4);
            }
            public static string GetText230()
            {
                return CachedStrings[230] ?? DecodeAndCache(230, 5700, 21);
            }
            public static string GetText231()
            {
                return CachedStrings[231] ?? DecodeAndCache(231, 5721, 12);
            }
            public static string GetText232()
            {
                return CachedStrings[232] ?? DecodeAndCache(232, 5733, 11);
            }
            public static string GetText233()
            {
                return CachedStrings[233] ?? DecodeAndCache(233, 5744, 22);
            }
            public static string GetText234()
            {
                return CachedStrings[234] ?? DecodeAndCache(234, 5766, 17);
            }
            public static string GetText235()
            {
                return CachedStrings[235] ?? DecodeAndCache(235, 5783, 23);
            }
            public static string GetText236()
            {
                return CachedStrings[236] ?? DecodeAndCache(236, 5806, 5);
            }
            public static string GetText237()
            {
                return CachedStrings[237] ?? DecodeAndCache(237, 5811, 23);
            }
            public static string GetText238()
            {
                return CachedStrings[238] ?? DecodeAndCache(238, 5834, 4);
            }
            public static string GetText239()
            {
                return CachedStrings[239] ?? DecodeAndCache(239, 5838, 14);
            }
            public static string GetText240()
            {
                return CachedStrings[240] ?? DecodeAndCache(240, 5852, 23);
            }
            /// <summary>
            /// Covers 2 bytes, offsets 5875 and 5876.
            /// </summary>
            public static string GetText241()
            {
                return CachedStrings[241] ?? DecodeAndCache(241, 5875, 2);
            }
            public static string GetText242()
            {
                return CachedStrings[242] ?? DecodeAndCache(242, 5877, 29);
            }
            public static string GetText243()
            {
                return CachedStrings[243] ?? DecodeAndCache(243, 5906, 33);
            }
            public static string GetText244()
            {
                return CachedStrings[244] ?? DecodeAndCache(244, 5939, 41);
            }
            public static string GetText245()
            {
                return CachedStrings[245] ?? DecodeAndCache(245, 5980, 13);
            }
            public static string GetText246()
            {
                return CachedStrings[246] ?? DecodeAndCache(246, 5993, 36);
            }
            /// <summary>
            /// Covers 66 bytes, offsets 6029 to 6094.
            /// </summary>
            public static string GetText247()
            {
                return CachedStrings[247] ?? DecodeAndCache(247, 6029, 66);
            }
            /// <summary>
            /// Entries 248 and 249 take 28 bytes each: 6095 to 6122 and 6123 to 6150.
            /// </summary>
            public static string GetText248()
            {
                return CachedStrings[248] ?? DecodeAndCache(248, 6095, 28);
            }
            public static string GetText249()
            {
                return CachedStrings[249] ?? DecodeAndCache(249, 6123, 28);
            }
            public static string GetText250()
            {
                return CachedStrings[250] ?? DecodeAndCache(250, 6151, 19);
            }
            public static string GetText251()
            {
                return CachedStrings[251] ?? DecodeAndCache(251, 6170, 28);
            }
            public static string GetText252()
            {
                return CachedStrings[252] ?? DecodeAndCache(252, 6198, 33);
            }
            public static string GetText253()
            {
                return CachedStrings[253] ?? DecodeAndCache(253, 6231, 39);
            }
            public static string GetText254()
            {
                return CachedStrings[254] ?? DecodeAndCache(254, 6270, 10);
            }
            public static string GetText255()
            {
                return CachedStrings[255] ?? DecodeAndCache(255, 6280, 29);
            }
            /// <summary>
            /// Covers 2 bytes, offsets 6309 and 6310.
            /// </summary>
            public static string GetText256()
            {
                return CachedStrings[256] ?? DecodeAndCache(256, 6309, 2);
            }
            public static string GetText257()
            {
                return CachedStrings[257] ?? DecodeAndCache(257, 6311, 12);
            }
            /// <summary>
            /// Entries 258 and 259 are 38 bytes each: 6323 to 6360 and 6361 to 6398.
            /// </summary>
            public static string GetText258()
            {
                return CachedStrings[258] ?? DecodeAndCache(258, 6323, 38);
            }
            public static string GetText259()
            {
                return CachedStrings[259] ?? DecodeAndCache(259, 6361, 38);
            }
            public static string GetText260()
            {
                return CachedStrings[260] ?? DecodeAndCache(260, 6399, 13);
            }
            public static string GetText261()
            {
                return CachedStrings[261] ?? DecodeAndCache(261, 6412, 17);
            }
            public static string GetText262()
            {
                return CachedStrings[262] ?? DecodeAndCache(262, 6429, 15);
            }
            public static string GetText263()
            {
                return CachedStrings[263] ?? DecodeAndCache(263, 6444, 30);
            }
            public static string GetText264()
            {
                return CachedStrings[264] ?? DecodeAndCache(264, 6474, 10);
            }
            /// <summary>
            /// Covers 63 bytes, offsets 6484 to 6546.
            /// </summary>
            public static string GetText265()
            {
                return CachedStrings[265] ?? DecodeAndCache(265, 6484, 63);
            }
            /// <summary>
            /// Covers 58 bytes, offsets 6547 to 6604.
            /// </summary>
            public static string GetText266()
            {
                return CachedStrings[266] ?? DecodeAndCache(266, 6547, 58);
            }
            /// <summary>
            /// A single byte at offset 6605.
            /// </summary>
            public static string GetText267()
            {
                return CachedStrings[267] ?? DecodeAndCache(267, 6605, 1);
            }
            public static string GetText268()
            {
                return CachedStrings[268] ?? DecodeAndCache(268, 6606, 35);
            }
            public static string GetText269()
            {
                return CachedStrings[269] ?? DecodeAndCache(269, 6641, 39);
            }
            public static string GetText270()
            {
                return CachedStrings[270] ?? DecodeAndCache(270, 6680, 46);
            }
            public static string GetText271()
            {
                return CachedStrings[271] ?? DecodeAndCache(271, 6726, 5);
            }
            public static string GetText272()
            {
                return CachedStrings[272] ?? DecodeAndCache(272, 6731, 8);
            }
            public static string GetText273()
            {
                return CachedStrings[273] ?? DecodeAndCache(273, 6739, 6);
            }
            public static string GetText274()
            {
                return CachedStrings[274] ?? DecodeAndCache(274, 6745, 12);
            }
            /// <summary>
            /// Covers 51 bytes, offsets 6757 to 6807.
            /// </summary>
            public static string GetText275()
            {
                return CachedStrings[275] ?? DecodeAndCache(275, 6757, 51);
            }
            /// <summary>
            /// Entries 276 and 277 take 4 bytes each: 6808 to 6811 and 6812 to 6815.
            /// </summary>
            public static string GetText276()
            {
                return CachedStrings[276] ?? DecodeAndCache(276, 6808, 4);
            }
            public static string GetText277()
            {
                return CachedStrings[277] ?? DecodeAndCache(277, 6812, 4);
            }
            public static string GetText278()
            {
                return CachedStrings[278] ?? DecodeAndCache(278, 6816, 5);
            }
            public static string GetText279()
            {
                return CachedStrings[279] ?? DecodeAndCache(279, 6821, 6);
            }
            public static string GetText280()
            {
                return CachedStrings[280] ?? DecodeAndCache(280, 6827, 8);
            }
            public static string GetText281()
            {
                return CachedStrings[281] ?? DecodeAndCache(281, 6835, 11);
            }
            /// <summary>
            /// Covers 60 bytes, offsets 6846 to 6905.
            /// </summary>
            public static string GetText282()
            {
                return CachedStrings[282] ?? DecodeAndCache(282, 6846, 60);
            }
            public static string GetText283()
            {
                return CachedStrings[283] ?? DecodeAndCache(283, 6906, 22);
            }
            public static string GetText284()
            {
                return CachedStrings[284] ?? DecodeAndCache(284, 6928, 42);
            }
            public static string GetText285()
            {
                return CachedStrings[285] ?? DecodeAndCache(285, 6970, 13);
            }
            public static string GetText286()
            {
                return CachedStrings[286] ?? DecodeAndCache(286, 6983, 29);
            }
            /// <summary>
            /// Covers 59 bytes, offsets 7012 to 7070.
            /// </summary>
            public static string GetText287()
            {
                return CachedStrings[287] ?? DecodeAndCache(287, 7012, 59);
            }
            public static string GetText288()
            {
                return CachedStrings[288] ?? DecodeAndCache(288, 7071, 25);
            }
            public static string GetText289()
            {
                return CachedStrings[289] ?? DecodeAndCache(289, 7096, 29);
            }
            public static string GetText290()
            {
                return CachedStrings[290] ?? DecodeAndCache(290, 7125, 35);
            }
            public static string GetText291()
            {
                return CachedStrings[291] ?? DecodeAndCache(291, 7160, 39);
            }
            public static string GetText292()
            {
                return CachedStrings[292] ?? DecodeAndCache(292, 7199, 22);
            }
            public static string GetText293()
            {
                return CachedStrings[293] ?? DecodeAndCache(293, 7221, 31);
            }
            public static string GetText294()
            {
                return CachedStrings[294] ?? DecodeAndCache(294, 7252, 35);
            }
            public static string GetText295()
            {
                return CachedStrings[295] ?? DecodeAndCache(295, 7287, 23);
            }
            public static string GetText296()
            {
                return CachedStrings[296] ?? DecodeAndCache(296, 7310, 27);
            }
            public static string GetText297()
            {
                return CachedStrings[297] ?? DecodeAndCache(297, 7337, 35);
            }
            public static string GetText298()
            {
                return CachedStrings[298] ?? DecodeAndCache(298, 7372, 31);
            }
            /// <summary>
            /// Covers 43 bytes, offsets 7403 to 7445.
            /// </summary>
            public static string GetText299()
            {
                return CachedStrings[299] ?? DecodeAndCache(299, 7403, 43);
            }
            /// <summary>
            /// Covers 23 bytes, offsets 7446 to 7468.
            /// </summary>
            public static string GetText300()
            {
                return CachedStrings[300] ?? DecodeAndCache(300, 7446, 23);
            }
            /// <summary>
            /// Covers 40 bytes, offsets 7469 to 7508.
            /// </summary>
            public static string GetText301()
            {
                return CachedStrings[301] ?? DecodeAndCache(301, 7469, 40);
            }
            public static string GetText302()
            {
                return CachedStrings[302] ?? DecodeAndCache(302, 7509, 4);
            }
            public static string GetText303()
            {
                return CachedStrings[303] ?? DecodeAndCache(303, 7513, 5);
            }
            public static string GetText304()
            {
                return CachedStrings[304] ?? DecodeAndCache(304, 7518, 17);
            }
            public static string GetText305()
            {
                return CachedStrings[305] ?? DecodeAndCache(305, 7535, 28);
            }
            /// <summary>
            /// Covers 2 bytes, offsets 7563 and 7564.
            /// </summary>
            public static string GetText306()
            {
                return CachedStrings[306] ?? DecodeAndCache(306, 7563, 2);
            }
            public static string GetText307()
            {
                return CachedStrings[307] ?? DecodeAndCache(307, 7565, 7);
            }
            /// <summary>
            /// Starts three consecutive one-byte entries at 7572, 7573 and 7574. Each is decoded
            /// and cached on its own.
            /// </summary>
            public static string GetText308()
            {
                return CachedStrings[308] ?? DecodeAndCache(308, 7572, 1);
            }
            public static string GetText309()
            {
                return CachedStrings[309] ?? DecodeAndCache(309, 7573, 1);
            }
            public static string GetText310()
            {
                return CachedStrings[310] ?? DecodeAndCache(310, 7574, 1);
            }
            /// <summary>
            /// Covers 8 bytes from 7575, right after the last of those one-byte entries, ending at
            /// 7582.
            /// </summary>
            public static string GetText311()
            {
                return CachedStrings[311] ?? DecodeAndCache(311, 7575, 8);
            }
            public static string GetText312()
            {
                return CachedStrings[312] ?? DecodeAndCache(312, 7583, 15);
            }
            public static string GetText313()
            {
                return CachedStrings[313] ?? DecodeAndCache(313, 7598, 22);
            }
            public static string GetText314()
            {
                return CachedStrings[314] ?? DecodeAndCache(314, 7620, 12);
            }
            /// <summary>
            /// Covers 44 bytes, offsets 7632 to 7675.
            /// </summary>
            public static string GetText315()
            {
                return CachedStrings[315] ?? DecodeAndCache(315, 7632, 44);
            }
            public static string GetText316()
            {
                return CachedStrings[316] ?? DecodeAndCache(316, 7676, 9);
            }
            public static string GetText317()
            {
                return CachedStrings[317] ?? DecodeAndCache(317, 7685, 37);
            }
            /// <summary>
            /// Covers 48 bytes, offsets 7722 to 7769.
            /// </summary>
            public static string GetText318()
            {
                return CachedStrings[318] ?? DecodeAndCache(318, 7722, 48);
            }
            public static string GetText319()
            {
                return CachedStrings[319] ?? DecodeAndCache(319, 7770, 20);
            }
            public static string GetText320()
            {
                return CachedStrings[320] ?? DecodeAndCache(320, 7790, 31);
            }
            /// <summary>
            /// Covers 59 bytes, offsets 7821 to 7879.
            /// </summary>
            public static string GetText321()
            {
                return CachedStrings[321] ?? DecodeAndCache(321, 7821, 59);
            }
            public static string GetText322()
            {
                return CachedStrings[322] ?? DecodeAndCache(322, 7880, 10);
            }
            public static string GetText323()
            {
                return CachedStrings[323] ?? DecodeAndCache(323, 7890, 6);
            }
            public static string GetText324()
            {
                return CachedStrings[324] ?? DecodeAndCache(324, 7896, 19);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 7915 to 7917.
            /// </summary>
            public static string GetText325()
            {
                return CachedStrings[325] ?? DecodeAndCache(325, 7915, 3);
            }
            public static string GetText326()
            {
                return CachedStrings[326] ?? DecodeAndCache(326, 7918, 11);
            }
            public static string GetText327()
            {
                return CachedStrings[327] ?? DecodeAndCache(327, 7929, 23);
            }
            public static string GetText328()
            {
                return CachedStrings[328] ?? DecodeAndCache(328, 7952, 7);
            }
            public static string GetText329()
            {
                return CachedStrings[329] ?? DecodeAndCache(329, 7959, 20);
            }
            public static string GetText330()
            {
                return CachedStrings[330] ?? DecodeAndCache(330, 7979, 33);
            }
            public static string GetText331()
            {
                return CachedStrings[331] ?? DecodeAndCache(331, 8012, 13);
            }
            /// <summary>
            /// Covers 42 bytes, offsets 8025 to 8066.
            /// </summary>
            public static string GetText332()
            {
                return CachedStrings[332] ?? DecodeAndCache(332, 8025, 42);
            }
            public static string GetText333()
            {
                return CachedStrings[333] ?? DecodeAndCache(333, 8067, 34);
            }
            public static string GetText334()
            {
                return CachedStrings[334] ?? DecodeAndCache(334, 8101, 4);
            }
            public static string GetText335()
            {
                return CachedStrings[335] ?? DecodeAndCache(335, 8105, 8);
            }
            public static string GetText336()
            {
                return CachedStrings[336] ?? DecodeAndCache(336, 8113, 4);
            }
            /// <summary>
            /// A single byte at offset 8117.
            /// </summary>
            public static string GetText337()
            {
                return CachedStrings[337] ?? DecodeAndCache(337, 8117, 1);
            }
            public static string GetText338()
            {
                return CachedStrings[338] ?? DecodeAndCache(338, 8118, 16);
            }
            public static string GetText339()
            {
                return CachedStrings[339] ?? DecodeAndCache(339, 8134, 6);
            }
            public static string GetText340()
            {
                return CachedStrings[340] ?? DecodeAndCache(340, 8140, 8);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 8148 to 8150.
            /// </summary>
            public static string GetText341()
            {
                return CachedStrings[341] ?? DecodeAndCache(341, 8148, 3);
            }
            public static string GetText342()
            {
                return CachedStrings[342] ?? DecodeAndCache(342, 8151, 15);
            }
            public static string GetText343()
            {
                return CachedStrings[343] ?? DecodeAndCache(343, 8166, 14);
            }
            public static string GetText344()
            {
                return CachedStrings[344] ?? DecodeAndCache(344, 8180, 7);
            }
            /// <summary>
            /// Covers 114 bytes, offsets 8187 to 8300. It is one of only two entries longer than
            /// 100 bytes.
            /// </summary>
            public static string GetText345()
            {
                return CachedStrings[345] ?? DecodeAndCache(345, 8187, 114);
            }
            /// <summary>
            /// Covers 16 bytes, offsets 8301 to 8316.
            /// </summary>
            public static string GetText346()
            {
                return CachedStrings[346] ?? DecodeAndCache(346, 8301, 16);
            }
            /// <summary>
            /// At 116 bytes, offsets 8317 to 8432, this is the largest range any getter decodes.
            /// </summary>
            public static string GetText347()
            {
                return CachedStrings[347] ?? DecodeAndCache(347, 8317, 116);
            }
            /// <summary>
            /// Entries 348 and 349 are 13 bytes each: 8433 to 8445 and 8446 to 8458.
            /// </summary>
            public static string GetText348()
            {
                return CachedStrings[348] ?? DecodeAndCache(348, 8433, 13);
            }
            public static string GetText349()
            {
                return CachedStrings[349] ?? DecodeAndCache(349, 8446, 13);
            }
            public static string GetText350()
            {
                return CachedStrings[350] ?? DecodeAndCache(350, 8459, 8);
            }
            public static string GetText351()
            {
                return CachedStrings[351] ?? DecodeAndCache(351, 8467, 8);
            }
            public static string GetText352()
            {
                return CachedStrings[352] ?? DecodeAndCache(352, 8475, 7);
            }
            public static string GetText353()
            {
                return CachedStrings[353] ?? DecodeAndCache(353, 8482, 18);
            }
            public static string GetText354()
            {
                return CachedStrings[354] ?? DecodeAndCache(354, 8500, 14);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 8514 to 8516.
            /// </summary>
            public static string GetText355()
            {
                return CachedStrings[355] ?? DecodeAndCache(355, 8514, 3);
            }
            public static string GetText356()
            {
                return CachedStrings[356] ?? DecodeAndCache(356, 8517, 5);
            }
            public static string GetText357()
            {
                return CachedStrings[357] ?? DecodeAndCache(357, 8522, 10);
            }
            public static string GetText358()
            {
                return CachedStrings[358] ?? DecodeAndCache(358, 8532, 29);
            }
            public static string GetText359()
            {
                return CachedStrings[359] ?? DecodeAndCache(359, 8561, 10);
            }
            /// <summary>
            /// Covers 3 bytes, offsets 8571 to 8573.
            /// </summary>
            public static string GetText360()
            {
                return CachedStrings[360] ?? DecodeAndCache(360, 8571, 3);
            }
            /// <summary>
            /// Covers 44 bytes, offsets 8574 to 8617.
            /// </summary>
            public static string GetText361()
            {
                return CachedStrings[361] ?? DecodeAndCache(361, 8574, 44);
            }
            public static string GetText362()
            {
                return CachedStrings[362] ?? DecodeAndCache(362, 8618, 10);
            }
            /// <summary>
            /// Covers 39 bytes, offsets 8628 to 8666.
            /// </summary>
            public static string GetText363()
            {
                return CachedStrings[363] ?? DecodeAndCache(363, 8628, 39);
            }
            public static string GetText364()
            {
                return CachedStrings[364] ?? DecodeAndCache(364, 8667, 14);
            }
            public static string GetText365()
            {
                return CachedStrings[365] ?? DecodeAndCache(365, 8681, 32);
            }
            public static string GetText366()
            {
                return CachedStrings[366] ?? DecodeAndCache(366, 8713, 20);
            }
            public static string GetText367()
            {
                return CachedStrings[367] ?? DecodeAndCache(367, 8733, 15);
            }
            public static string GetText368()
            {
                return CachedStrings[368] ?? DecodeAndCache(368, 8748, 29);
            }
            public static string GetText369()
            {
                return CachedStrings[369] ?? DecodeAndCache(369, 8777, 25);
            }
            public static string GetText370()
            {
                return CachedStrings[370] ?? DecodeAndCache(370, 8802, 20);
            }
            /// <summary>
            /// Covers 35 bytes, offsets 8822 to 8856.
            /// </summary>
            public static string GetText371()
            {
                return CachedStrings[371] ?? DecodeAndCache(371, 8822, 35);
            }
            /// <summary>
            /// Covers 19 bytes, offsets 8857 to 8875.
            /// </summary>
            public static string GetText372()
            {
                return CachedStrings[372] ?? DecodeAndCache(372, 8857, 19);
            }
            /// <summary>
            /// The final entry covers 14 bytes from 8876 to 8889. That makes 8890 the minimum
            /// length of EncodedBytes, and slot 373 the highest index CachedStrings must hold.
            /// </summary>
            public static string GetText373()
            {
                return CachedStrings[373] ?? DecodeAndCache(373, 8876, 14);
            }
    }
}
