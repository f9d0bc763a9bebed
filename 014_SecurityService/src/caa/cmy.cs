/*
 * Hands out strings through parameterless static accessors, each tied to one numbered slot of the
 * shared static table cmy.eua and to one call of cmy.eub. An accessor reads its slot and returns
 * it when the slot reads non-null. Otherwise it calls eub with the slot number and two more
 * integers and returns eub's result. The 345 accessors cover slots 6025 to 6369 in declaration
 * order, and every call after the first passes a second integer equal to the previous call's
 * second plus third, so the triples form one unbroken run from 98952 to 104182. The accessors
 * share only eua and eub, hold no state of their own and may be called in any order, and the
 * StructLayout attribute only governs instance layout and marshaling, which none of these static
 * members uses.
 */
using System.Runtime.InteropServices;

namespace caa
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	internal partial class cmy
	{
		/// <summary>
		/// Bfw starts the run with slot 6025 and the integers 98952 and 14, so the accessor after
		/// it continues at 98952 + 14 = 98966; each later accessor lines up the same way behind the
		/// one before it.
		/// </summary>
		public static string Bfw()
		{
			// The ?? operator evaluates its right side only when cmy.eua[6025] reads null, so a
			// filled slot is returned at once without calling eub; this method itself never writes
			// eub's result back into the slot.
			return cmy.eua[6025] ?? cmy.eub(6025, 98952, 14);
		}

		public static string BfX()
		{
			// Slot 6026 carries the run forward: 98966 + 15 = 98981, which is exactly the second
			// integer Bfx passes below.
			return cmy.eua[6026] ?? cmy.eub(6026, 98966, 15);
		}

		/// <summary>
		/// Bfx differs from BfX above only in letter case; C# names are case-sensitive, so both can
		/// coexist in one class, and a caller must use the exact casing to reach the intended slot,
		/// as with BfY and Bfy.
		/// </summary>
		public static string Bfx()
		{
			// If the slot is null and eub also returns null, ?? hands that null straight to the
			// caller; nothing here substitutes a default, so callers of these accessors must be
			// ready for a null string.
			return cmy.eua[6027] ?? cmy.eub(6027, 98981, 12);
		}

		public static string BfY()
		{
			// A third integer of 10 is among the shorter ones in this run: 98993 + 10 = 99003, the
			// second integer used by Bfy.
			return cmy.eua[6028] ?? cmy.eub(6028, 98993, 10);
		}

		/// <summary>
		/// Every accessor writes its slot number twice, once as the eua index and once as eub's
		/// first argument; an edit to one must change the other too, or the slot checked and the
		/// number handed to eub will disagree.
		/// </summary>
		public static string Bfy()
		{
			return cmy.eua[6029] ?? cmy.eub(6029, 99003, 12);
		}

		public static string BfZ()
		{
			// Reading slot 6030 and calling eub are not wrapped in a lock, so two threads that
			// both find the slot null can each reach eub and each get back the result of its own
			// call.
			return cmy.eua[6030] ?? cmy.eub(6030, 99015, 16);
		}

		public static string Bfz()
		{
			// The slot is read afresh on every call rather than held in a local, so if the entry
			// at eua[6031] changes between calls, the next call of Bfz returns the current entry
			// instead of an earlier one.
			return cmy.eua[6031] ?? cmy.eub(6031, 99031, 16);
		}

		public static string BGA()
		{
			// BGA passes 18 as its third integer; 99047 + 18 = 99065, the second integer that BGa
			// uses next.
			return cmy.eua[6032] ?? cmy.eub(6032, 99047, 18);
		}

		/// <summary>
		/// BGa carries the smallest third integer in the whole run, 7, so BGB below starts only 7
		/// further on: 99065 + 7 = 99072.
		/// </summary>
		public static string BGa()
		{
			// No try or catch surrounds the eub call, so any exception raised while producing the
			// value for slot 6033 reaches the caller of BGa unchanged.
			return cmy.eua[6033] ?? cmy.eub(6033, 99065, 7);
		}

		public static string BGB()
		{
			return cmy.eua[6034] ?? cmy.eub(6034, 99072, 14);
		}

		public static string BGb()
		{
			return cmy.eua[6035] ?? cmy.eub(6035, 99086, 14);
		}

		public static string BGC()
		{
			return cmy.eua[6036] ?? cmy.eub(6036, 99100, 11);
		}

		public static string BGc()
		{
			return cmy.eua[6037] ?? cmy.eub(6037, 99111, 13);
		}

		/// <summary>
		/// Slot numbers step by exactly one per declaration: BGD comes thirteen accessors after
		/// Bfw, so it reads slot 6025 + 13 = 6038.
		/// </summary>
		public static string BGD()
		{
			return cmy.eua[6038] ?? cmy.eub(6038, 99124, 16);
		}

		public static string BGd()
		{
			return cmy.eua[6039] ?? cmy.eub(6039, 99140, 13);
		}

		public static string BGE()
		{
			return cmy.eua[6040] ?? cmy.eub(6040, 99153, 17);
		}

		public static string BGe()
		{
			return cmy.eua[6041] ?? cmy.eub(6041, 99170, 14);
		}

		public static string BGF()
		{
			// 99184 + 15 = 99199 for BGf; the distance from the start, 99199 - 98952 = 247, equals
			// the sum of the eighteen third integers passed before BGf.
			return cmy.eua[6042] ?? cmy.eub(6042, 99184, 15);
		}

		public static string BGf()
		{
			return cmy.eua[6043] ?? cmy.eub(6043, 99199, 13);
		}

		public static string BGG()
		{
			return cmy.eua[6044] ?? cmy.eub(6044, 99212, 14);
		}

		public static string BGg()
		{
			return cmy.eua[6045] ?? cmy.eub(6045, 99226, 18);
		}

		public static string BGH()
		{
			return cmy.eua[6046] ?? cmy.eub(6046, 99244, 12);
		}

		public static string BGh()
		{
			return cmy.eua[6047] ?? cmy.eub(6047, 99256, 17);
		}

		public static string BGI()
		{
			return cmy.eua[6048] ?? cmy.eub(6048, 99273, 14);
		}

		public static string BGi()
		{
			return cmy.eua[6049] ?? cmy.eub(6049, 99287, 13);
		}

		public static string BGJ()
		{
			return cmy.eua[6050] ?? cmy.eub(6050, 99300, 13);
		}

		public static string BGj()
		{
			return cmy.eua[6051] ?? cmy.eub(6051, 99313, 17);
		}

		/// <summary>
		/// The second integer of any accessor is 98952 plus all third integers before it; for BGK,
		/// the twenty-eighth accessor, those earlier values sum to 378, giving 98952 + 378 = 99330.
		/// </summary>
		public static string BGK()
		{
			return cmy.eua[6052] ?? cmy.eub(6052, 99330, 18);
		}

		public static string BGk()
		{
			return cmy.eua[6053] ?? cmy.eub(6053, 99348, 16);
		}

		public static string BGL()
		{
			return cmy.eua[6054] ?? cmy.eub(6054, 99364, 15);
		}

		public static string BGl()
		{
			return cmy.eua[6055] ?? cmy.eub(6055, 99379, 18);
		}

		public static string BGM()
		{
			return cmy.eua[6056] ?? cmy.eub(6056, 99397, 13);
		}

		public static string BGm()
		{
			return cmy.eua[6057] ?? cmy.eub(6057, 99410, 17);
		}

		public static string BGN()
		{
			return cmy.eua[6058] ?? cmy.eub(6058, 99427, 15);
		}

		public static string BGn()
		{
			return cmy.eua[6059] ?? cmy.eub(6059, 99442, 18);
		}

		public static string BGO()
		{
			// BGO and BGo differ only in case yet read different slots, 6060 and 6061, and the run
			// links them through 99460 + 16 = 99476.
			return cmy.eua[6060] ?? cmy.eub(6060, 99460, 16);
		}

		public static string BGo()
		{
			return cmy.eua[6061] ?? cmy.eub(6061, 99476, 14);
		}

		public static string BGP()
		{
			return cmy.eua[6062] ?? cmy.eub(6062, 99490, 12);
		}

		public static string BGp()
		{
			return cmy.eua[6063] ?? cmy.eub(6063, 99502, 14);
		}

		public static string BGQ()
		{
			return cmy.eua[6064] ?? cmy.eub(6064, 99516, 13);
		}

		public static string BGq()
		{
			return cmy.eua[6065] ?? cmy.eub(6065, 99529, 14);
		}

		public static string BGR()
		{
			// BGR passes 20, so BGr below continues at 99543 + 20 = 99563.
			return cmy.eua[6066] ?? cmy.eub(6066, 99543, 20);
		}

		public static string BGr()
		{
			return cmy.eua[6067] ?? cmy.eub(6067, 99563, 16);
		}

		/// <summary>
		/// BGS passes 25, one of the largest third integers here, which is why BGs below starts 25
		/// further on at 99579 + 25 = 99604.
		/// </summary>
		public static string BGS()
		{
			return cmy.eua[6068] ?? cmy.eub(6068, 99579, 25);
		}

		public static string BGs()
		{
			return cmy.eua[6069] ?? cmy.eub(6069, 99604, 15);
		}

		public static string BGT()
		{
			return cmy.eua[6070] ?? cmy.eub(6070, 99619, 15);
		}

		public static string BGt()
		{
			return cmy.eua[6071] ?? cmy.eub(6071, 99634, 15);
		}

		public static string BGU()
		{
			return cmy.eua[6072] ?? cmy.eub(6072, 99649, 12);
		}

		public static string BGu()
		{
			return cmy.eua[6073] ?? cmy.eub(6073, 99661, 17);
		}

		public static string BGV()
		{
			return cmy.eua[6074] ?? cmy.eub(6074, 99678, 16);
		}

		public static string BGv()
		{
			return cmy.eua[6075] ?? cmy.eub(6075, 99694, 17);
		}

		public static string BGW()
		{
			return cmy.eua[6076] ?? cmy.eub(6076, 99711, 16);
		}

		public static string BGw()
		{
			return cmy.eua[6077] ?? cmy.eub(6077, 99727, 16);
		}

		public static string BGX()
		{
			// 99743 + 15 = 99758, the second integer of BGx; equal third integers in a row, as in
			// BGT and BGt, make the second integers step evenly by 15.
			return cmy.eua[6078] ?? cmy.eub(6078, 99743, 15);
		}

		public static string BGx()
		{
			return cmy.eua[6079] ?? cmy.eub(6079, 99758, 15);
		}

		public static string BGY()
		{
			return cmy.eua[6080] ?? cmy.eub(6080, 99773, 17);
		}

		public static string BGy()
		{
			return cmy.eua[6081] ?? cmy.eub(6081, 99790, 15);
		}

		public static string BGZ()
		{
			return cmy.eua[6082] ?? cmy.eub(6082, 99805, 17);
		}

		public static string BGz()
		{
			return cmy.eua[6083] ?? cmy.eub(6083, 99822, 14);
		}

		/// <summary>
		/// BGA, BGa, BgA and Bga are four distinct methods that differ only in case, reading slots
		/// 6032, 6033, 6084 and 6085 respectively.
		/// </summary>
		public static string BgA()
		{
			return cmy.eua[6084] ?? cmy.eub(6084, 99836, 13);
		}

		public static string Bga()
		{
			return cmy.eua[6085] ?? cmy.eub(6085, 99849, 13);
		}

		public static string BgB()
		{
			return cmy.eua[6086] ?? cmy.eub(6086, 99862, 12);
		}

		public static string Bgb()
		{
			return cmy.eua[6087] ?? cmy.eub(6087, 99874, 15);
		}

		public static string BgC()
		{
			return cmy.eua[6088] ?? cmy.eub(6088, 99889, 18);
		}

		public static string Bgc()
		{
			return cmy.eua[6089] ?? cmy.eub(6089, 99907, 14);
		}

		public static string BgD()
		{
			// 99921 + 16 = 99937 hands the run on to Bgd, which reads slot 6091.
			return cmy.eua[6090] ?? cmy.eub(6090, 99921, 16);
		}

		public static string Bgd()
		{
			return cmy.eua[6091] ?? cmy.eub(6091, 99937, 14);
		}

		public static string BgE()
		{
			return cmy.eua[6092] ?? cmy.eub(6092, 99951, 18);
		}

		public static string Bge()
		{
			return cmy.eua[6093] ?? cmy.eub(6093, 99969, 17);
		}

		public static string BgF()
		{
			return cmy.eua[6094] ?? cmy.eub(6094, 99986, 16);
		}

		/// <summary>
		/// Bgf is where the second integer passes 100000: 99986 + 16 = 100002. These literals stay
		/// far inside the int range, so the running sums cannot overflow.
		/// </summary>
		public static string Bgf()
		{
			return cmy.eua[6095] ?? cmy.eub(6095, 100002, 16);
		}

		public static string BgG()
		{
			return cmy.eua[6096] ?? cmy.eub(6096, 100018, 14);
		}

		public static string Bgg()
		{
			return cmy.eua[6097] ?? cmy.eub(6097, 100032, 13);
		}

		public static string BgH()
		{
			return cmy.eua[6098] ?? cmy.eub(6098, 100045, 21);
		}

		public static string Bgh()
		{
			return cmy.eua[6099] ?? cmy.eub(6099, 100066, 12);
		}

		public static string BgI()
		{
			return cmy.eua[6100] ?? cmy.eub(6100, 100078, 15);
		}

		public static string Bgi()
		{
			return cmy.eua[6101] ?? cmy.eub(6101, 100093, 18);
		}

		public static string BgJ()
		{
			return cmy.eua[6102] ?? cmy.eub(6102, 100111, 16);
		}

		public static string Bgj()
		{
			return cmy.eua[6103] ?? cmy.eub(6103, 100127, 17);
		}

		public static string BgK()
		{
			// BgK and Bgk both pass 15, so their second integers step evenly: 100144 + 15 = 100159
			// and 100159 + 15 = 100174.
			return cmy.eua[6104] ?? cmy.eub(6104, 100144, 15);
		}

		public static string Bgk()
		{
			return cmy.eua[6105] ?? cmy.eub(6105, 100159, 15);
		}

		public static string BgL()
		{
			return cmy.eua[6106] ?? cmy.eub(6106, 100174, 18);
		}

		public static string Bgl()
		{
			// Bgl and BgM each pass 11: 100192 + 11 = 100203 for BgM, then 100203 + 11 = 100214
			// for Bgm.
			return cmy.eua[6107] ?? cmy.eub(6107, 100192, 11);
		}

		public static string BgM()
		{
			return cmy.eua[6108] ?? cmy.eub(6108, 100203, 11);
		}

		public static string Bgm()
		{
			return cmy.eua[6109] ?? cmy.eub(6109, 100214, 15);
		}

		public static string BgN()
		{
			return cmy.eua[6110] ?? cmy.eub(6110, 100229, 18);
		}

		public static string Bgn()
		{
			return cmy.eua[6111] ?? cmy.eub(6111, 100247, 16);
		}

		/// <summary>
		/// BgO passes 31, the largest third integer in the run; every other accessor here passes
		/// between 7 and 28.
		/// </summary>
		public static string BgO()
		{
			// 100263 + 31 = 100294 is where Bgo continues, so this one call accounts for the
			// widest step between neighbouring second integers.
			return cmy.eua[6112] ?? cmy.eub(6112, 100263, 31);
		}

		public static string Bgo()
		{
			return cmy.eua[6113] ?? cmy.eub(6113, 100294, 14);
		}

		public static string BgP()
		{
			return cmy.eua[6114] ?? cmy.eub(6114, 100308, 12);
		}

		public static string Bgp()
		{
			return cmy.eua[6115] ?? cmy.eub(6115, 100320, 16);
		}

		public static string BgQ()
		{
			return cmy.eua[6116] ?? cmy.eub(6116, 100336, 14);
		}

		public static string Bgq()
		{
			return cmy.eua[6117] ?? cmy.eub(6117, 100350, 18);
		}

		public static string BgR()
		{
			return cmy.eua[6118] ?? cmy.eub(6118, 100368, 15);
		}

		public static string Bgr()
		{
			return cmy.eua[6119] ?? cmy.eub(6119, 100383, 14);
		}

		public static string BgS()
		{
			return cmy.eua[6120] ?? cmy.eub(6120, 100397, 15);
		}

		public static string Bgs()
		{
			return cmy.eua[6121] ?? cmy.eub(6121, 100412, 14);
		}

		public static string BgT()
		{
			return cmy.eua[6122] ?? cmy.eub(6122, 100426, 14);
		}

		public static string Bgt()
		{
			return cmy.eua[6123] ?? cmy.eub(6123, 100440, 16);
		}

		/// <summary>
		/// BgU passes 8, the second-smallest third integer after BGa's 7: 100456 + 8 = 100464 for
		/// Bgu.
		/// </summary>
		public static string BgU()
		{
			return cmy.eua[6124] ?? cmy.eub(6124, 100456, 8);
		}

		public static string Bgu()
		{
			return cmy.eua[6125] ?? cmy.eub(6125, 100464, 16);
		}

		public static string BgV()
		{
			return cmy.eua[6126] ?? cmy.eub(6126, 100480, 12);
		}

		public static string Bgv()
		{
			return cmy.eua[6127] ?? cmy.eub(6127, 100492, 12);
		}

		public static string BgW()
		{
			return cmy.eua[6128] ?? cmy.eub(6128, 100504, 11);
		}

		public static string Bgw()
		{
			return cmy.eua[6129] ?? cmy.eub(6129, 100515, 18);
		}

		public static string BgX()
		{
			return cmy.eua[6130] ?? cmy.eub(6130, 100533, 18);
		}

		public static string Bgx()
		{
			return cmy.eua[6131] ?? cmy.eub(6131, 100551, 12);
		}

		public static string BgY()
		{
			return cmy.eua[6132] ?? cmy.eub(6132, 100563, 16);
		}

		public static string Bgy()
		{
			// 100579 + 22 = 100601, the second integer BgZ uses for slot 6134.
			return cmy.eua[6133] ?? cmy.eub(6133, 100579, 22);
		}

		public static string BgZ()
		{
			return cmy.eua[6134] ?? cmy.eub(6134, 100601, 12);
		}

		public static string Bgz()
		{
			return cmy.eua[6135] ?? cmy.eub(6135, 100613, 14);
		}

		/// <summary>
		/// To add an accessor inside the run and keep it unbroken, its second integer must equal
		/// the previous second plus third, every later second integer must grow by the new third,
		/// and every later slot number would shift up by one.
		/// </summary>
		public static string BHA()
		{
			return cmy.eua[6136] ?? cmy.eub(6136, 100627, 16);
		}

		public static string BHa()
		{
			return cmy.eua[6137] ?? cmy.eub(6137, 100643, 16);
		}

		public static string BHB()
		{
			return cmy.eua[6138] ?? cmy.eub(6138, 100659, 14);
		}

		public static string BHb()
		{
			return cmy.eua[6139] ?? cmy.eub(6139, 100673, 12);
		}

		public static string BHC()
		{
			return cmy.eua[6140] ?? cmy.eub(6140, 100685, 17);
		}

		public static string BHc()
		{
			return cmy.eua[6141] ?? cmy.eub(6141, 100702, 19);
		}

		public static string BHD()
		{
			return cmy.eua[6142] ?? cmy.eub(6142, 100721, 16);
		}

		public static string BHd()
		{
			return cmy.eua[6143] ?? cmy.eub(6143, 100737, 14);
		}

		public static string BHE()
		{
			return cmy.eua[6144] ?? cmy.eub(6144, 100751, 17);
		}

		public static string BHe()
		{
			return cmy.eua[6145] ?? cmy.eub(6145, 100768, 13);
		}

		/// <summary>
		/// BHF passes 9, so BHf continues at 100781 + 9 = 100790.
		/// </summary>
		public static string BHF()
		{
			return cmy.eua[6146] ?? cmy.eub(6146, 100781, 9);
		}

		public static string BHf()
		{
			return cmy.eua[6147] ?? cmy.eub(6147, 100790, 18);
		}

		public static string BHG()
		{
			return cmy.eua[6148] ?? cmy.eub(6148, 100808, 17);
		}

		public static string BHg()
		{
			return cmy.eua[6149] ?? cmy.eub(6149, 100825, 19);
		}

		/// <summary>
		/// BHH passes 26, among the larger values here: 100844 + 26 = 100870 for BHh.
		/// </summary>
		public static string BHH()
		{
			return cmy.eua[6150] ?? cmy.eub(6150, 100844, 26);
		}

		public static string BHh()
		{
			return cmy.eua[6151] ?? cmy.eub(6151, 100870, 18);
		}

		public static string BHI()
		{
			return cmy.eua[6152] ?? cmy.eub(6152, 100888, 17);
		}

		public static string BHi()
		{
			return cmy.eua[6153] ?? cmy.eub(6153, 100905, 21);
		}

		public static string BHJ()
		{
			return cmy.eua[6154] ?? cmy.eub(6154, 100926, 12);
		}

		public static string BHj()
		{
			return cmy.eua[6155] ?? cmy.eub(6155, 100938, 17);
		}

		/// <summary>
		/// 100955 + 11 = 100966, the second integer of BHk; BHK and BHk differ only in case and
		/// read slots 6156 and 6157.
		/// </summary>
		public static string BHK()
		{
			return cmy.eua[6156] ?? cmy.eub(6156, 100955, 11);
		}

		public static string BHk()
		{
			return cmy.eua[6157] ?? cmy.eub(6157, 100966, 12);
		}

		public static string BHL()
		{
			return cmy.eua[6158] ?? cmy.eub(6158, 100978, 20);
		}

		public static string BHl()
		{
			return cmy.eua[6159] ?? cmy.eub(6159, 100998, 16);
		}

		public static string BHM()
		{
			return cmy.eua[6160] ?? cmy.eub(6160, 101014, 15);
		}

		public static string BHm()
		{
			return cmy.eua[6161] ?? cmy.eub(6161, 101029, 14);
		}

		public static string BHN()
		{
			return cmy.eua[6162] ?? cmy.eub(6162, 101043, 16);
		}

		public static string BHn()
		{
			return cmy.eua[6163] ?? cmy.eub(6163, 101059, 16);
		}

		public static string BHO()
		{
			return cmy.eua[6164] ?? cmy.eub(6164, 101075, 16);
		}

		/// <summary>
		/// Removing an accessor leaves a gap in both the slot numbers and the run of second
		/// integers; nothing here checks for gaps, so the remaining calls keep working with their
		/// own literals unchanged.
		/// </summary>
		public static string BHo()
		{
			return cmy.eua[6165] ?? cmy.eub(6165, 101091, 10);
		}

		public static string BHP()
		{
			return cmy.eua[6166] ?? cmy.eub(6166, 101101, 18);
		}

		public static string BHp()
		{
			return cmy.eua[6167] ?? cmy.eub(6167, 101119, 14);
		}

		public static string BHQ()
		{
			return cmy.eua[6168] ?? cmy.eub(6168, 101133, 18);
		}

		public static string BHq()
		{
			return cmy.eua[6169] ?? cmy.eub(6169, 101151, 16);
		}

		public static string BHR()
		{
			return cmy.eua[6170] ?? cmy.eub(6170, 101167, 18);
		}

		public static string BHr()
		{
			return cmy.eua[6171] ?? cmy.eub(6171, 101185, 16);
		}

		public static string BHS()
		{
			return cmy.eua[6172] ?? cmy.eub(6172, 101201, 13);
		}

		public static string BHs()
		{
			return cmy.eua[6173] ?? cmy.eub(6173, 101214, 16);
		}

		public static string BHT()
		{
			return cmy.eua[6174] ?? cmy.eub(6174, 101230, 13);
		}

		public static string BHt()
		{
			return cmy.eua[6175] ?? cmy.eub(6175, 101243, 14);
		}

		public static string BHU()
		{
			// The method runs no check on 6176 or on the two integers before passing them on; it
			// simply indexes eua and, on a null slot, forwards all three numbers to eub.
			return cmy.eua[6176] ?? cmy.eub(6176, 101257, 18);
		}

		public static string BHu()
		{
			return cmy.eua[6177] ?? cmy.eub(6177, 101275, 17);
		}

		public static string BHV()
		{
			return cmy.eua[6178] ?? cmy.eub(6178, 101292, 12);
		}

		public static string BHv()
		{
			return cmy.eua[6179] ?? cmy.eub(6179, 101304, 17);
		}

		public static string BHW()
		{
			return cmy.eua[6180] ?? cmy.eub(6180, 101321, 19);
		}

		public static string BHw()
		{
			return cmy.eua[6181] ?? cmy.eub(6181, 101340, 13);
		}

		public static string BHX()
		{
			return cmy.eua[6182] ?? cmy.eub(6182, 101353, 12);
		}

		public static string BHx()
		{
			return cmy.eua[6183] ?? cmy.eub(6183, 101365, 16);
		}

		public static string BHY()
		{
			return cmy.eua[6184] ?? cmy.eub(6184, 101381, 13);
		}

		public static string BHy()
		{
			return cmy.eua[6185] ?? cmy.eub(6185, 101394, 16);
		}

		public static string BHZ()
		{
			return cmy.eua[6186] ?? cmy.eub(6186, 101410, 16);
		}

		public static string BHz()
		{
			// BHz passes 20: 101426 + 20 = 101446, the second integer of BhA.
			return cmy.eua[6187] ?? cmy.eub(6187, 101426, 20);
		}

		public static string BhA()
		{
			return cmy.eua[6188] ?? cmy.eub(6188, 101446, 14);
		}

		public static string Bha()
		{
			return cmy.eua[6189] ?? cmy.eub(6189, 101460, 15);
		}

		public static string BhB()
		{
			return cmy.eua[6190] ?? cmy.eub(6190, 101475, 18);
		}

		public static string Bhb()
		{
			return cmy.eua[6191] ?? cmy.eub(6191, 101493, 17);
		}

		public static string BhC()
		{
			return cmy.eua[6192] ?? cmy.eub(6192, 101510, 15);
		}

		public static string Bhc()
		{
			return cmy.eua[6193] ?? cmy.eub(6193, 101525, 15);
		}

		public static string BhD()
		{
			return cmy.eua[6194] ?? cmy.eub(6194, 101540, 16);
		}

		public static string Bhd()
		{
			return cmy.eua[6195] ?? cmy.eub(6195, 101556, 15);
		}

		public static string BhE()
		{
			return cmy.eua[6196] ?? cmy.eub(6196, 101571, 17);
		}

		public static string Bhe()
		{
			return cmy.eua[6197] ?? cmy.eub(6197, 101588, 14);
		}

		public static string BhF()
		{
			return cmy.eua[6198] ?? cmy.eub(6198, 101602, 17);
		}

		public static string Bhf()
		{
			return cmy.eua[6199] ?? cmy.eub(6199, 101619, 12);
		}

		public static string BhG()
		{
			// Slot 6200 makes BhG the 176th accessor in declaration order, since 6200 - 6025 + 1 =
			// 176.
			return cmy.eua[6200] ?? cmy.eub(6200, 101631, 13);
		}

		public static string Bhg()
		{
			return cmy.eua[6201] ?? cmy.eub(6201, 101644, 17);
		}

		public static string BhH()
		{
			return cmy.eua[6202] ?? cmy.eub(6202, 101661, 14);
		}

		public static string Bhh()
		{
			return cmy.eua[6203] ?? cmy.eub(6203, 101675, 15);
		}

		public static string BhI()
		{
			return cmy.eua[6204] ?? cmy.eub(6204, 101690, 12);
		}

		public static string Bhi()
		{
			return cmy.eua[6205] ?? cmy.eub(6205, 101702, 16);
		}

		public static string BhJ()
		{
			return cmy.eua[6206] ?? cmy.eub(6206, 101718, 15);
		}

		public static string Bhj()
		{
			return cmy.eua[6207] ?? cmy.eub(6207, 101733, 13);
		}

		public static string BhK()
		{
			return cmy.eua[6208] ?? cmy.eub(6208, 101746, 16);
		}

		public static string Bhk()
		{
			return cmy.eua[6209] ?? cmy.eub(6209, 101762, 16);
		}

		public static string BhL()
		{
			return cmy.eua[6210] ?? cmy.eub(6210, 101778, 12);
		}

		public static string Bhl()
		{
			return cmy.eua[6211] ?? cmy.eub(6211, 101790, 12);
		}

		public static string BhM()
		{
			return cmy.eua[6212] ?? cmy.eub(6212, 101802, 18);
		}

		public static string Bhm()
		{
			return cmy.eua[6213] ?? cmy.eub(6213, 101820, 12);
		}

		public static string BhN()
		{
			return cmy.eua[6214] ?? cmy.eub(6214, 101832, 16);
		}

		public static string Bhn()
		{
			return cmy.eua[6215] ?? cmy.eub(6215, 101848, 10);
		}

		public static string BhO()
		{
			return cmy.eua[6216] ?? cmy.eub(6216, 101858, 13);
		}

		public static string Bho()
		{
			// Bho passes 23, so BhP below continues at 101871 + 23 = 101894.
			return cmy.eua[6217] ?? cmy.eub(6217, 101871, 23);
		}

		public static string BhP()
		{
			return cmy.eua[6218] ?? cmy.eub(6218, 101894, 18);
		}

		public static string Bhp()
		{
			return cmy.eua[6219] ?? cmy.eub(6219, 101912, 11);
		}

		public static string BhQ()
		{
			return cmy.eua[6220] ?? cmy.eub(6220, 101923, 17);
		}

		public static string Bhq()
		{
			return cmy.eua[6221] ?? cmy.eub(6221, 101940, 12);
		}

		public static string BhR()
		{
			// BhR also passes 23: 101952 + 23 = 101975 for Bhr.
			return cmy.eua[6222] ?? cmy.eub(6222, 101952, 23);
		}

		public static string Bhr()
		{
			return cmy.eua[6223] ?? cmy.eub(6223, 101975, 14);
		}

		public static string BhS()
		{
			return cmy.eua[6224] ?? cmy.eub(6224, 101989, 17);
		}

		public static string Bhs()
		{
			return cmy.eua[6225] ?? cmy.eub(6225, 102006, 15);
		}

		public static string BhT()
		{
			return cmy.eua[6226] ?? cmy.eub(6226, 102021, 14);
		}

		public static string Bht()
		{
			return cmy.eua[6227] ?? cmy.eub(6227, 102035, 12);
		}

		public static string BhU()
		{
			return cmy.eua[6228] ?? cmy.eub(6228, 102047, 17);
		}

		public static string Bhu()
		{
			return cmy.eua[6229] ?? cmy.eub(6229, 102064, 17);
		}

		public static string BhV()
		{
			return cmy.eua[6230] ?? cmy.eub(6230, 102081, 15);
		}

		public static string Bhv()
		{
			// Bhv passes 9: 102096 + 9 = 102105, the start for BhW.
			return cmy.eua[6231] ?? cmy.eub(6231, 102096, 9);
		}

		public static string BhW()
		{
			return cmy.eua[6232] ?? cmy.eub(6232, 102105, 11);
		}

		public static string Bhw()
		{
			return cmy.eua[6233] ?? cmy.eub(6233, 102116, 12);
		}

		public static string BhX()
		{
			return cmy.eua[6234] ?? cmy.eub(6234, 102128, 12);
		}

		public static string Bhx()
		{
			return cmy.eua[6235] ?? cmy.eub(6235, 102140, 14);
		}

		public static string BhY()
		{
			return cmy.eua[6236] ?? cmy.eub(6236, 102154, 14);
		}

		public static string Bhy()
		{
			return cmy.eua[6237] ?? cmy.eub(6237, 102168, 17);
		}

		public static string BhZ()
		{
			return cmy.eua[6238] ?? cmy.eub(6238, 102185, 15);
		}

		public static string Bhz()
		{
			return cmy.eua[6239] ?? cmy.eub(6239, 102200, 18);
		}

		public static string BIA()
		{
			return cmy.eua[6240] ?? cmy.eub(6240, 102218, 17);
		}

		public static string BIa()
		{
			return cmy.eua[6241] ?? cmy.eub(6241, 102235, 14);
		}

		public static string BIB()
		{
			return cmy.eua[6242] ?? cmy.eub(6242, 102249, 17);
		}

		public static string BIb()
		{
			// BIb passes 21, so BIC below starts at 102266 + 21 = 102287.
			return cmy.eua[6243] ?? cmy.eub(6243, 102266, 21);
		}

		public static string BIC()
		{
			return cmy.eua[6244] ?? cmy.eub(6244, 102287, 15);
		}

		public static string BIc()
		{
			return cmy.eua[6245] ?? cmy.eub(6245, 102302, 12);
		}

		public static string BID()
		{
			return cmy.eua[6246] ?? cmy.eub(6246, 102314, 17);
		}

		public static string BId()
		{
			return cmy.eua[6247] ?? cmy.eub(6247, 102331, 16);
		}

		public static string BIE()
		{
			return cmy.eua[6248] ?? cmy.eub(6248, 102347, 13);
		}

		public static string BIe()
		{
			return cmy.eua[6249] ?? cmy.eub(6249, 102360, 15);
		}

		/// <summary>
		/// BIF, BIf and BIG each pass 10, so their second integers step evenly: 102375, 102385,
		/// 102395, and then 102405 for BIg.
		/// </summary>
		public static string BIF()
		{
			return cmy.eua[6250] ?? cmy.eub(6250, 102375, 10);
		}

		public static string BIf()
		{
			return cmy.eua[6251] ?? cmy.eub(6251, 102385, 10);
		}

		public static string BIG()
		{
			return cmy.eua[6252] ?? cmy.eub(6252, 102395, 10);
		}

		public static string BIg()
		{
			return cmy.eua[6253] ?? cmy.eub(6253, 102405, 12);
		}

		public static string BIH()
		{
			return cmy.eua[6254] ?? cmy.eub(6254, 102417, 15);
		}

		public static string BIh()
		{
			return cmy.eua[6255] ?? cmy.eub(6255, 102432, 17);
		}

		public static string BII()
		{
			return cmy.eua[6256] ?? cmy.eub(6256, 102449, 17);
		}

		public static string BIi()
		{
			return cmy.eua[6257] ?? cmy.eub(6257, 102466, 13);
		}

		public static string BIJ()
		{
			return cmy.eua[6258] ?? cmy.eub(6258, 102479, 13);
		}

		public static string BIj()
		{
			return cmy.eua[6259] ?? cmy.eub(6259, 102492, 13);
		}

		public static string BIK()
		{
			return cmy.eua[6260] ?? cmy.eub(6260, 102505, 18);
		}

		public static string BIk()
		{
			return cmy.eua[6261] ?? cmy.eub(6261, 102523, 15);
		}

		public static string BIL()
		{
			return cmy.eua[6262] ?? cmy.eub(6262, 102538, 19);
		}

		public static string BIl()
		{
			return cmy.eua[6263] ?? cmy.eub(6263, 102557, 12);
		}

		public static string BIM()
		{
			return cmy.eua[6264] ?? cmy.eub(6264, 102569, 16);
		}

		public static string BIm()
		{
			return cmy.eua[6265] ?? cmy.eub(6265, 102585, 14);
		}

		public static string BIN()
		{
			return cmy.eua[6266] ?? cmy.eub(6266, 102599, 16);
		}

		public static string BIn()
		{
			return cmy.eua[6267] ?? cmy.eub(6267, 102615, 16);
		}

		public static string BIO()
		{
			return cmy.eua[6268] ?? cmy.eub(6268, 102631, 13);
		}

		public static string BIo()
		{
			return cmy.eua[6269] ?? cmy.eub(6269, 102644, 13);
		}

		public static string BIP()
		{
			return cmy.eua[6270] ?? cmy.eub(6270, 102657, 17);
		}

		public static string BIp()
		{
			return cmy.eua[6271] ?? cmy.eub(6271, 102674, 13);
		}

		public static string BIQ()
		{
			return cmy.eua[6272] ?? cmy.eub(6272, 102687, 16);
		}

		public static string BIq()
		{
			return cmy.eua[6273] ?? cmy.eub(6273, 102703, 12);
		}

		public static string BIR()
		{
			return cmy.eua[6274] ?? cmy.eub(6274, 102715, 18);
		}

		public static string BIr()
		{
			return cmy.eua[6275] ?? cmy.eub(6275, 102733, 15);
		}

		public static string BIS()
		{
			return cmy.eua[6276] ?? cmy.eub(6276, 102748, 12);
		}

		public static string BIs()
		{
			return cmy.eua[6277] ?? cmy.eub(6277, 102760, 19);
		}

		public static string BIT()
		{
			return cmy.eua[6278] ?? cmy.eub(6278, 102779, 18);
		}

		public static string BIt()
		{
			return cmy.eua[6279] ?? cmy.eub(6279, 102797, 17);
		}

		public static string BIU()
		{
			return cmy.eua[6280] ?? cmy.eub(6280, 102814, 16);
		}

		public static string BIu()
		{
			return cmy.eua[6281] ?? cmy.eub(6281, 102830, 14);
		}

		public static string BIV()
		{
			return cmy.eua[6282] ?? cmy.eub(6282, 102844, 16);
		}

		public static string BIv()
		{
			return cmy.eua[6283] ?? cmy.eub(6283, 102860, 17);
		}

		public static string BIW()
		{
			return cmy.eua[6284] ?? cmy.eub(6284, 102877, 15);
		}

		public static string BIw()
		{
			return cmy.eua[6285] ?? cmy.eub(6285, 102892, 16);
		}

		public static string BIX()
		{
			return cmy.eua[6286] ?? cmy.eub(6286, 102908, 13);
		}

		public static string BIx()
		{
			return cmy.eua[6287] ?? cmy.eub(6287, 102921, 15);
		}

		public static string BIY()
		{
			return cmy.eua[6288] ?? cmy.eub(6288, 102936, 12);
		}

		public static string BIy()
		{
			return cmy.eua[6289] ?? cmy.eub(6289, 102948, 13);
		}

		public static string BIZ()
		{
			return cmy.eua[6290] ?? cmy.eub(6290, 102961, 15);
		}

		public static string BIz()
		{
			return cmy.eua[6291] ?? cmy.eub(6291, 102976, 16);
		}

		public static string BiA()
		{
			return cmy.eua[6292] ?? cmy.eub(6292, 102992, 13);
		}

		public static string Bia()
		{
			return cmy.eua[6293] ?? cmy.eub(6293, 103005, 13);
		}

		public static string BiB()
		{
			return cmy.eua[6294] ?? cmy.eub(6294, 103018, 13);
		}

		public static string Bib()
		{
			return cmy.eua[6295] ?? cmy.eub(6295, 103031, 14);
		}

		public static string BiC()
		{
			return cmy.eua[6296] ?? cmy.eub(6296, 103045, 12);
		}

		public static string Bic()
		{
			return cmy.eua[6297] ?? cmy.eub(6297, 103057, 12);
		}

		public static string BiD()
		{
			return cmy.eua[6298] ?? cmy.eub(6298, 103069, 17);
		}

		public static string Bid()
		{
			return cmy.eua[6299] ?? cmy.eub(6299, 103086, 15);
		}

		public static string BiE()
		{
			return cmy.eua[6300] ?? cmy.eub(6300, 103101, 14);
		}

		public static string Bie()
		{
			return cmy.eua[6301] ?? cmy.eub(6301, 103115, 16);
		}

		public static string BiF()
		{
			// BiF passes 24: 103131 + 24 = 103155 for Bif.
			return cmy.eua[6302] ?? cmy.eub(6302, 103131, 24);
		}

		public static string Bif()
		{
			return cmy.eua[6303] ?? cmy.eub(6303, 103155, 18);
		}

		public static string BiG()
		{
			return cmy.eua[6304] ?? cmy.eub(6304, 103173, 15);
		}

		public static string Big()
		{
			// Big passes 28, the largest third integer after BgO's 31: 103188 + 28 = 103216 for
			// BiH.
			return cmy.eua[6305] ?? cmy.eub(6305, 103188, 28);
		}

		public static string BiH()
		{
			return cmy.eua[6306] ?? cmy.eub(6306, 103216, 17);
		}

		public static string Bih()
		{
			return cmy.eua[6307] ?? cmy.eub(6307, 103233, 14);
		}

		public static string BiI()
		{
			return cmy.eua[6308] ?? cmy.eub(6308, 103247, 16);
		}

		public static string Bii()
		{
			return cmy.eua[6309] ?? cmy.eub(6309, 103263, 20);
		}

		public static string BiJ()
		{
			return cmy.eua[6310] ?? cmy.eub(6310, 103283, 17);
		}

		public static string Bij()
		{
			return cmy.eua[6311] ?? cmy.eub(6311, 103300, 16);
		}

		public static string BiK()
		{
			return cmy.eua[6312] ?? cmy.eub(6312, 103316, 13);
		}

		public static string Bik()
		{
			return cmy.eua[6313] ?? cmy.eub(6313, 103329, 16);
		}

		public static string BiL()
		{
			return cmy.eua[6314] ?? cmy.eub(6314, 103345, 16);
		}

		public static string Bil()
		{
			return cmy.eua[6315] ?? cmy.eub(6315, 103361, 15);
		}

		public static string BiM()
		{
			return cmy.eua[6316] ?? cmy.eub(6316, 103376, 16);
		}

		public static string Bim()
		{
			return cmy.eua[6317] ?? cmy.eub(6317, 103392, 14);
		}

		public static string BiN()
		{
			return cmy.eua[6318] ?? cmy.eub(6318, 103406, 16);
		}

		public static string Bin()
		{
			return cmy.eua[6319] ?? cmy.eub(6319, 103422, 16);
		}

		public static string BiO()
		{
			// BiO and Bio both pass 20: 103438 + 20 = 103458 for Bio, then 103458 + 20 = 103478
			// for BiP.
			return cmy.eua[6320] ?? cmy.eub(6320, 103438, 20);
		}

		public static string Bio()
		{
			return cmy.eua[6321] ?? cmy.eub(6321, 103458, 20);
		}

		public static string BiP()
		{
			return cmy.eua[6322] ?? cmy.eub(6322, 103478, 17);
		}

		public static string Bip()
		{
			return cmy.eua[6323] ?? cmy.eub(6323, 103495, 18);
		}

		public static string BiQ()
		{
			return cmy.eua[6324] ?? cmy.eub(6324, 103513, 16);
		}

		public static string Biq()
		{
			return cmy.eua[6325] ?? cmy.eub(6325, 103529, 14);
		}

		public static string BiR()
		{
			return cmy.eua[6326] ?? cmy.eub(6326, 103543, 17);
		}

		public static string Bir()
		{
			return cmy.eua[6327] ?? cmy.eub(6327, 103560, 17);
		}

		public static string BiS()
		{
			return cmy.eua[6328] ?? cmy.eub(6328, 103577, 14);
		}

		public static string Bis()
		{
			return cmy.eua[6329] ?? cmy.eub(6329, 103591, 14);
		}

		public static string BiT()
		{
			return cmy.eua[6330] ?? cmy.eub(6330, 103605, 12);
		}

		public static string Bit()
		{
			return cmy.eua[6331] ?? cmy.eub(6331, 103617, 16);
		}

		public static string BiU()
		{
			return cmy.eua[6332] ?? cmy.eub(6332, 103633, 16);
		}

		public static string Biu()
		{
			return cmy.eua[6333] ?? cmy.eub(6333, 103649, 16);
		}

		public static string BiV()
		{
			return cmy.eua[6334] ?? cmy.eub(6334, 103665, 15);
		}

		public static string Biv()
		{
			return cmy.eua[6335] ?? cmy.eub(6335, 103680, 12);
		}

		public static string BiW()
		{
			return cmy.eua[6336] ?? cmy.eub(6336, 103692, 15);
		}

		public static string Biw()
		{
			return cmy.eua[6337] ?? cmy.eub(6337, 103707, 15);
		}

		public static string BiX()
		{
			return cmy.eua[6338] ?? cmy.eub(6338, 103722, 13);
		}

		public static string Bix()
		{
			return cmy.eua[6339] ?? cmy.eub(6339, 103735, 12);
		}

		public static string BiY()
		{
			return cmy.eua[6340] ?? cmy.eub(6340, 103747, 17);
		}

		public static string Biy()
		{
			return cmy.eua[6341] ?? cmy.eub(6341, 103764, 16);
		}

		public static string BiZ()
		{
			return cmy.eua[6342] ?? cmy.eub(6342, 103780, 14);
		}

		public static string Biz()
		{
			return cmy.eua[6343] ?? cmy.eub(6343, 103794, 14);
		}

		/// <summary>
		/// Slot 6344 minus Bfw's 6025 is 319, so BJA is the 320th accessor in declaration order.
		/// </summary>
		public static string BJA()
		{
			return cmy.eua[6344] ?? cmy.eub(6344, 103808, 16);
		}

		public static string BJa()
		{
			return cmy.eua[6345] ?? cmy.eub(6345, 103824, 16);
		}

		public static string BJB()
		{
			return cmy.eua[6346] ?? cmy.eub(6346, 103840, 13);
		}

		public static string BJb()
		{
			return cmy.eua[6347] ?? cmy.eub(6347, 103853, 12);
		}

		public static string BJC()
		{
			return cmy.eua[6348] ?? cmy.eub(6348, 103865, 14);
		}

		public static string BJc()
		{
			return cmy.eua[6349] ?? cmy.eub(6349, 103879, 13);
		}

		public static string BJD()
		{
			return cmy.eua[6350] ?? cmy.eub(6350, 103892, 17);
		}

		public static string BJd()
		{
			return cmy.eua[6351] ?? cmy.eub(6351, 103909, 17);
		}

		public static string BJE()
		{
			return cmy.eua[6352] ?? cmy.eub(6352, 103926, 13);
		}

		public static string BJe()
		{
			return cmy.eua[6353] ?? cmy.eub(6353, 103939, 12);
		}

		public static string BJF()
		{
			return cmy.eua[6354] ?? cmy.eub(6354, 103951, 16);
		}

		public static string BJf()
		{
			return cmy.eua[6355] ?? cmy.eub(6355, 103967, 16);
		}

		public static string BJG()
		{
			return cmy.eua[6356] ?? cmy.eub(6356, 103983, 16);
		}

		public static string BJg()
		{
			return cmy.eua[6357] ?? cmy.eub(6357, 103999, 17);
		}

		public static string BJH()
		{
			return cmy.eua[6358] ?? cmy.eub(6358, 104016, 17);
		}

		public static string BJh()
		{
			return cmy.eua[6359] ?? cmy.eub(6359, 104033, 12);
		}

		public static string BJI()
		{
			return cmy.eua[6360] ?? cmy.eub(6360, 104045, 16);
		}

		public static string BJi()
		{
			return cmy.eua[6361] ?? cmy.eub(6361, 104061, 12);
		}

		public static string BJJ()
		{
			return cmy.eua[6362] ?? cmy.eub(6362, 104073, 16);
		}

		public static string BJj()
		{
			return cmy.eua[6363] ?? cmy.eub(6363, 104089, 13);
		}

		public static string BJK()
		{
			// BJK, BJk and BJL each pass 12, stepping 104102, 104114, 104126 and then 104138 for
			// BJl.
			return cmy.eua[6364] ?? cmy.eub(6364, 104102, 12);
		}

		public static string BJk()
		{
			return cmy.eua[6365] ?? cmy.eub(6365, 104114, 12);
		}

		public static string BJL()
		{
			return cmy.eua[6366] ?? cmy.eub(6366, 104126, 12);
		}

		public static string BJl()
		{
			return cmy.eua[6367] ?? cmy.eub(6367, 104138, 16);
		}

		public static string BJM()
		{
			return cmy.eua[6368] ?? cmy.eub(6368, 104154, 16);
		}

		/// <summary>
		/// BJm closes the run at slot 6369 with 104170 + 12 = 104182; an accessor appended after it
		/// would take slot 6370 and second integer 104182 to stay in line.
		/// </summary>
		public static string BJm()
		{
			// The full run spans 104182 - 98952 = 5230, which equals the sum of all 345 third
			// integers passed by the accessors above.
			return cmy.eua[6369] ?? cmy.eub(6369, 104170, 12);
		}
	}
}
