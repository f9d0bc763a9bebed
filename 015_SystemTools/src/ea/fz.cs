namespace ea
{
	/// <summary>
	/// Hidden strings of the system tools. Each accessor returns the cached entry at its own index,
	/// asking the fallback for it while the entry is still null; the fallback has no text to give
	/// and returns an empty string.
	/// </summary>
	internal partial class fz
	{
		/// <summary>
		/// Each accessor reads its own fixed slot. Slot numbers must be unique and below the array
		/// length of 71.
		/// </summary>
		public static string B()
		{
			return fz.bfd[0] ?? fz.bfe(0);
		}

		public static string C()
		{
			return fz.bfd[1] ?? fz.bfe(1);
		}

		public static string CA()
		{
			return fz.bfd[2] ?? fz.bfe(2);
		}

		public static string CB()
		{
			return fz.bfd[3] ?? fz.bfe(3);
		}

		public static string CD()
		{
			return fz.bfd[4] ?? fz.bfe(4);
		}

		public static string CE()
		{
			return fz.bfd[5] ?? fz.bfe(5);
		}

		public static string CF()
		{
			return fz.bfd[6] ?? fz.bfe(6);
		}

		public static string CP()
		{
			return fz.bfd[7] ?? fz.bfe(7);
		}

		public static string CV()
		{
			return fz.bfd[8] ?? fz.bfe(8);
		}

		public static string Ca()
		{
			return fz.bfd[9] ?? fz.bfe(9);
		}

		public static string Cb()
		{
			return fz.bfd[10] ?? fz.bfe(10);
		}

		public static string Cc()
		{
			return fz.bfd[11] ?? fz.bfe(11);
		}

		public static string Cd()
		{
			return fz.bfd[12] ?? fz.bfe(12);
		}

		public static string Ce()
		{
			return fz.bfd[13] ?? fz.bfe(13);
		}

		public static string Co()
		{
			return fz.bfd[14] ?? fz.bfe(14);
		}

		public static string Cp()
		{
			return fz.bfd[15] ?? fz.bfe(15);
		}

		public static string D()
		{
			return fz.bfd[16] ?? fz.bfe(16);
		}

		public static string DR()
		{
			return fz.bfd[17] ?? fz.bfe(17);
		}

		public static string DS()
		{
			return fz.bfd[18] ?? fz.bfe(18);
		}

		public static string DT()
		{
			return fz.bfd[19] ?? fz.bfe(19);
		}

		public static string DV()
		{
			return fz.bfd[20] ?? fz.bfe(20);
		}

		public static string DW()
		{
			return fz.bfd[21] ?? fz.bfe(21);
		}

		public static string DX()
		{
			return fz.bfd[22] ?? fz.bfe(22);
		}

		public static string DY()
		{
			return fz.bfd[23] ?? fz.bfe(23);
		}

		public static string Dr()
		{
			return fz.bfd[24] ?? fz.bfe(24);
		}

		public static string Ds()
		{
			return fz.bfd[25] ?? fz.bfe(25);
		}

		public static string Dt()
		{
			return fz.bfd[26] ?? fz.bfe(26);
		}

		public static string Dv()
		{
			return fz.bfd[27] ?? fz.bfe(27);
		}

		public static string Dw()
		{
			return fz.bfd[28] ?? fz.bfe(28);
		}

		public static string Dx()
		{
			return fz.bfd[29] ?? fz.bfe(29);
		}

		public static string Dy()
		{
			return fz.bfd[30] ?? fz.bfe(30);
		}

		public static string aT()
		{
			return fz.bfd[31] ?? fz.bfe(31);
		}

		public static string ab()
		{
			return fz.bfd[32] ?? fz.bfe(32);
		}

		public static string bO()
		{
			return fz.bfd[33] ?? fz.bfe(33);
		}

		public static string bU()
		{
			return fz.bfd[34] ?? fz.bfe(34);
		}

		public static string bV()
		{
			return fz.bfd[35] ?? fz.bfe(35);
		}

		public static string bW()
		{
			return fz.bfd[36] ?? fz.bfe(36);
		}

		public static string bX()
		{
			return fz.bfd[37] ?? fz.bfe(37);
		}

		public static string bZ()
		{
			return fz.bfd[38] ?? fz.bfe(38);
		}

		public static string bs()
		{
			return fz.bfd[39] ?? fz.bfe(39);
		}

		public static string bt()
		{
			return fz.bfd[40] ?? fz.bfe(40);
		}

		public static string bu()
		{
			return fz.bfd[41] ?? fz.bfe(41);
		}

		public static string bv()
		{
			return fz.bfd[42] ?? fz.bfe(42);
		}

		public static string bw()
		{
			return fz.bfd[43] ?? fz.bfe(43);
		}

		public static string by()
		{
			return fz.bfd[44] ?? fz.bfe(44);
		}

		public static string bz()
		{
			return fz.bfd[45] ?? fz.bfe(45);
		}

		public static string cO()
		{
			return fz.bfd[46] ?? fz.bfe(46);
		}

		public static string cP()
		{
			return fz.bfd[47] ?? fz.bfe(47);
		}

		public static string cQ()
		{
			return fz.bfd[48] ?? fz.bfe(48);
		}

		public static string cR()
		{
			return fz.bfd[49] ?? fz.bfe(49);
		}

		public static string cS()
		{
			return fz.bfd[50] ?? fz.bfe(50);
		}

		public static string cT()
		{
			return fz.bfd[51] ?? fz.bfe(51);
		}

		public static string cU()
		{
			return fz.bfd[52] ?? fz.bfe(52);
		}

		public static string cn()
		{
			return fz.bfd[53] ?? fz.bfe(53);
		}

		public static string co()
		{
			return fz.bfd[54] ?? fz.bfe(54);
		}

		public static string cp()
		{
			return fz.bfd[55] ?? fz.bfe(55);
		}

		public static string cq()
		{
			return fz.bfd[56] ?? fz.bfe(56);
		}

		public static string cr()
		{
			return fz.bfd[57] ?? fz.bfe(57);
		}

		public static string cs()
		{
			return fz.bfd[58] ?? fz.bfe(58);
		}

		public static string ct()
		{
			return fz.bfd[59] ?? fz.bfe(59);
		}

		public static string cu()
		{
			return fz.bfd[60] ?? fz.bfe(60);
		}

		public static string dB()
		{
			return fz.bfd[61] ?? fz.bfe(61);
		}

		public static string dC()
		{
			return fz.bfd[62] ?? fz.bfe(62);
		}

		public static string dU()
		{
			return fz.bfd[63] ?? fz.bfe(63);
		}

		public static string dV()
		{
			return fz.bfd[64] ?? fz.bfe(64);
		}

		public static string dW()
		{
			return fz.bfd[65] ?? fz.bfe(65);
		}

		public static string dZ()
		{
			return fz.bfd[66] ?? fz.bfe(66);
		}

		public static string db()
		{
			return fz.bfd[67] ?? fz.bfe(67);
		}

		public static string dt()
		{
			return fz.bfd[68] ?? fz.bfe(68);
		}

		public static string dv()
		{
			return fz.bfd[69] ?? fz.bfe(69);
		}

		public static string h()
		{
			return fz.bfd[70] ?? fz.bfe(70);
		}

		/// <summary>
		/// The length must stay at least 71, because the highest accessor index is 70 and a shorter
		/// array throws IndexOutOfRangeException. Slots start null, and accessors never store bfe's
		/// result, so bfe is asked again on every call.
		/// </summary>
		private static readonly string[] bfd = new string[71];

		/// <summary>
		/// The index is ignored, so every slot gets the same result.
		/// </summary>
		private static string bfe(int index)
		{
			return string.Empty;
		}
	}
}
