/*
 * Returns strings held in the static array bfd. Each method reads one fixed slot, from 2067 for tt
 * up to 2091 for Uf, and returns the result of ady.bfe only when that slot holds null. The methods
 * share no state besides bfd and need no call order. The second argument of each bfe call equals
 * the previous call's second plus third argument, as in 83210 + 14 = 83224 from tt to tU, so the
 * arguments run as one continuous sequence.
 */
namespace ua

{
	internal partial class ady
	{

		public static string tt()
		{
			// Because of ??, bfe runs only when slot 2067 is null. The same index is passed again
			// as bfe's first argument, as in every method here.
			return ady.bfd[2067] ?? ady.bfe(2067, 83210, 14);
		}

		public static string tU()
		{
			return ady.bfd[2068] ?? ady.bfe(2068, 83224, 3);
		}

		public static string tu()
		{
			return ady.bfd[2069] ?? ady.bfe(2069, 83227, 48);
		}

		public static string tV()
		{
			return ady.bfd[2070] ?? ady.bfe(2070, 83275, 59);
		}

		public static string tv()
		{
			return ady.bfd[2071] ?? ady.bfe(2071, 83334, 60);
		}

		public static string tW()
		{
			return ady.bfd[2072] ?? ady.bfe(2072, 83394, 20);
		}

		public static string tw()
		{
			return ady.bfd[2073] ?? ady.bfe(2073, 83414, 48);
		}

		public static string tX()
		{
			return ady.bfd[2074] ?? ady.bfe(2074, 83462, 59);
		}

		public static string tx()
		{
			return ady.bfd[2075] ?? ady.bfe(2075, 83521, 61);
		}

		public static string tY()
		{
			return ady.bfd[2076] ?? ady.bfe(2076, 83582, 58);
		}

		public static string ty()
		{
			return ady.bfd[2077] ?? ady.bfe(2077, 83640, 61);
		}

		public static string tZ()
		{
			return ady.bfd[2078] ?? ady.bfe(2078, 83701, 63);
		}

		public static string tz()
		{
			return ady.bfd[2079] ?? ady.bfe(2079, 83764, 60);
		}

		public static string UA()
		{
			// UA passes 113, the largest third argument here, and the next call starts at 83824 +
			// 113 = 83937.
			return ady.bfd[2080] ?? ady.bfe(2080, 83824, 113);
		}

		public static string Ua()
		{
			return ady.bfd[2081] ?? ady.bfe(2081, 83937, 56);
		}

		public static string UB()
		{
			return ady.bfd[2082] ?? ady.bfe(2082, 83993, 57);
		}

		public static string Ub()
		{
			return ady.bfd[2083] ?? ady.bfe(2083, 84050, 46);
		}

		public static string UC()
		{
			return ady.bfd[2084] ?? ady.bfe(2084, 84096, 47);
		}

		public static string Uc()
		{
			return ady.bfd[2085] ?? ady.bfe(2085, 84143, 20);
		}

		public static string UD()
		{
			return ady.bfd[2086] ?? ady.bfe(2086, 84163, 40);
		}

		public static string Ud()
		{
			return ady.bfd[2087] ?? ady.bfe(2087, 84203, 67);
		}

		public static string UE()
		{
			return ady.bfd[2088] ?? ady.bfe(2088, 84270, 68);
		}

		public static string Ue()
		{
			return ady.bfd[2089] ?? ady.bfe(2089, 84338, 69);
		}

		public static string UF()
		{
			return ady.bfd[2090] ?? ady.bfe(2090, 84407, 70);
		}

		public static string Uf()
		{
			// Uf ends the sequence: 84477 + 35 = 84512 is the first value not used by these calls.
			return ady.bfd[2091] ?? ady.bfe(2091, 84477, 35);
		}

	}
}
