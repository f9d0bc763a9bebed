namespace ua
{
	/// <summary>
	/// Stand-in declarations so the hidden-string table compiles: the cache array, the fallback and the
	/// accessors the first commit calls but does not hold. Nothing is decoded; the fallback gives an empty
	/// string for every entry.
	/// </summary>
	internal partial class ady
	{
		/// <summary>
		/// Each accessor reads one fixed slot of bfd and fills it through bfe on first use; BQ
		/// reads slot 2092, and each following accessor reads the next slot.
		/// </summary>
		public static string BQ()
		{
			// The ?? calls bfe only while the slot is null; once bfe has stored a value, later
			// reads come from the array.
			return ady.bfd[2092] ?? ady.bfe(2092, 0, 0);
		}

		public static string BT()
		{
			return ady.bfd[2093] ?? ady.bfe(2093, 0, 0);
		}

		public static string CA()
		{
			return ady.bfd[2094] ?? ady.bfe(2094, 0, 0);
		}

		public static string CB()
		{
			return ady.bfd[2095] ?? ady.bfe(2095, 0, 0);
		}

		public static string CC()
		{
			return ady.bfd[2096] ?? ady.bfe(2096, 0, 0);
		}

		public static string CD()
		{
			return ady.bfd[2097] ?? ady.bfe(2097, 0, 0);
		}

		public static string CE()
		{
			return ady.bfd[2098] ?? ady.bfe(2098, 0, 0);
		}

		public static string CF()
		{
			return ady.bfd[2099] ?? ady.bfe(2099, 0, 0);
		}

		public static string CG()
		{
			return ady.bfd[2100] ?? ady.bfe(2100, 0, 0);
		}

		public static string CH()
		{
			return ady.bfd[2101] ?? ady.bfe(2101, 0, 0);
		}

		public static string CI()
		{
			return ady.bfd[2102] ?? ady.bfe(2102, 0, 0);
		}

		public static string CJ()
		{
			return ady.bfd[2103] ?? ady.bfe(2103, 0, 0);
		}

		public static string CK()
		{
			return ady.bfd[2104] ?? ady.bfe(2104, 0, 0);
		}

		public static string CL()
		{
			return ady.bfd[2105] ?? ady.bfe(2105, 0, 0);
		}

		public static string CM()
		{
			return ady.bfd[2106] ?? ady.bfe(2106, 0, 0);
		}

		public static string CN()
		{
			return ady.bfd[2107] ?? ady.bfe(2107, 0, 0);
		}

		public static string CO()
		{
			return ady.bfd[2108] ?? ady.bfe(2108, 0, 0);
		}

		public static string CP()
		{
			return ady.bfd[2109] ?? ady.bfe(2109, 0, 0);
		}

		public static string CQ()
		{
			return ady.bfd[2110] ?? ady.bfe(2110, 0, 0);
		}

		public static string CR()
		{
			return ady.bfd[2111] ?? ady.bfe(2111, 0, 0);
		}

		public static string CS()
		{
			return ady.bfd[2112] ?? ady.bfe(2112, 0, 0);
		}

		public static string CT()
		{
			return ady.bfd[2113] ?? ady.bfe(2113, 0, 0);
		}

		public static string CU()
		{
			return ady.bfd[2114] ?? ady.bfe(2114, 0, 0);
		}

		public static string CV()
		{
			return ady.bfd[2115] ?? ady.bfe(2115, 0, 0);
		}

		public static string CW()
		{
			return ady.bfd[2116] ?? ady.bfe(2116, 0, 0);
		}

		public static string Ca()
		{
			return ady.bfd[2117] ?? ady.bfe(2117, 0, 0);
		}

		public static string Cb()
		{
			return ady.bfd[2118] ?? ady.bfe(2118, 0, 0);
		}

		public static string Cc()
		{
			return ady.bfd[2119] ?? ady.bfe(2119, 0, 0);
		}

		public static string Cd()
		{
			return ady.bfd[2120] ?? ady.bfe(2120, 0, 0);
		}

		public static string Ce()
		{
			return ady.bfd[2121] ?? ady.bfe(2121, 0, 0);
		}

		public static string Cf()
		{
			return ady.bfd[2122] ?? ady.bfe(2122, 0, 0);
		}

		public static string Cg()
		{
			return ady.bfd[2123] ?? ady.bfe(2123, 0, 0);
		}

		public static string Ch()
		{
			return ady.bfd[2124] ?? ady.bfe(2124, 0, 0);
		}

		public static string Ci()
		{
			return ady.bfd[2125] ?? ady.bfe(2125, 0, 0);
		}

		public static string Cj()
		{
			return ady.bfd[2126] ?? ady.bfe(2126, 0, 0);
		}

		public static string Ck()
		{
			return ady.bfd[2127] ?? ady.bfe(2127, 0, 0);
		}

		public static string Cl()
		{
			return ady.bfd[2128] ?? ady.bfe(2128, 0, 0);
		}

		public static string Cm()
		{
			return ady.bfd[2129] ?? ady.bfe(2129, 0, 0);
		}

		public static string Cn()
		{
			return ady.bfd[2130] ?? ady.bfe(2130, 0, 0);
		}

		public static string Co()
		{
			return ady.bfd[2131] ?? ady.bfe(2131, 0, 0);
		}

		public static string Cp()
		{
			return ady.bfd[2132] ?? ady.bfe(2132, 0, 0);
		}

		public static string Cq()
		{
			return ady.bfd[2133] ?? ady.bfe(2133, 0, 0);
		}

		public static string Cr()
		{
			return ady.bfd[2134] ?? ady.bfe(2134, 0, 0);
		}

		public static string Cs()
		{
			return ady.bfd[2135] ?? ady.bfe(2135, 0, 0);
		}

		public static string Ct()
		{
			return ady.bfd[2136] ?? ady.bfe(2136, 0, 0);
		}

		public static string Cu()
		{
			return ady.bfd[2137] ?? ady.bfe(2137, 0, 0);
		}

		public static string Cv()
		{
			return ady.bfd[2138] ?? ady.bfe(2138, 0, 0);
		}

		public static string Cw()
		{
			return ady.bfd[2139] ?? ady.bfe(2139, 0, 0);
		}

		public static string D()
		{
			return ady.bfd[2140] ?? ady.bfe(2140, 0, 0);
		}

		public static string DB()
		{
			return ady.bfd[2141] ?? ady.bfe(2141, 0, 0);
		}

		public static string DH()
		{
			return ady.bfd[2142] ?? ady.bfe(2142, 0, 0);
		}

		public static string Df()
		{
			return ady.bfd[2143] ?? ady.bfe(2143, 0, 0);
		}

		public static string JS()
		{
			return ady.bfd[2144] ?? ady.bfe(2144, 0, 0);
		}

		public static string Jo()
		{
			return ady.bfd[2145] ?? ady.bfe(2145, 0, 0);
		}

		public static string MD()
		{
			return ady.bfd[2146] ?? ady.bfe(2146, 0, 0);
		}

		public static string ME()
		{
			return ady.bfd[2147] ?? ady.bfe(2147, 0, 0);
		}

		public static string MF()
		{
			return ady.bfd[2148] ?? ady.bfe(2148, 0, 0);
		}

		public static string MG()
		{
			return ady.bfd[2149] ?? ady.bfe(2149, 0, 0);
		}

		public static string MH()
		{
			return ady.bfd[2150] ?? ady.bfe(2150, 0, 0);
		}

		public static string MI()
		{
			return ady.bfd[2151] ?? ady.bfe(2151, 0, 0);
		}

		public static string MJ()
		{
			return ady.bfd[2152] ?? ady.bfe(2152, 0, 0);
		}

		public static string MK()
		{
			return ady.bfd[2153] ?? ady.bfe(2153, 0, 0);
		}

		public static string ML()
		{
			return ady.bfd[2154] ?? ady.bfe(2154, 0, 0);
		}

		public static string MM()
		{
			return ady.bfd[2155] ?? ady.bfe(2155, 0, 0);
		}

		public static string MN()
		{
			return ady.bfd[2156] ?? ady.bfe(2156, 0, 0);
		}

		public static string MO()
		{
			return ady.bfd[2157] ?? ady.bfe(2157, 0, 0);
		}

		public static string MP()
		{
			return ady.bfd[2158] ?? ady.bfe(2158, 0, 0);
		}

		public static string MQ()
		{
			return ady.bfd[2159] ?? ady.bfe(2159, 0, 0);
		}

		public static string MR()
		{
			return ady.bfd[2160] ?? ady.bfe(2160, 0, 0);
		}

		public static string MS()
		{
			return ady.bfd[2161] ?? ady.bfe(2161, 0, 0);
		}

		public static string MT()
		{
			return ady.bfd[2162] ?? ady.bfe(2162, 0, 0);
		}

		public static string MU()
		{
			return ady.bfd[2163] ?? ady.bfe(2163, 0, 0);
		}

		public static string MV()
		{
			return ady.bfd[2164] ?? ady.bfe(2164, 0, 0);
		}

		public static string MW()
		{
			return ady.bfd[2165] ?? ady.bfe(2165, 0, 0);
		}

		public static string MX()
		{
			return ady.bfd[2166] ?? ady.bfe(2166, 0, 0);
		}

		public static string MY()
		{
			return ady.bfd[2167] ?? ady.bfe(2167, 0, 0);
		}

		public static string MZ()
		{
			return ady.bfd[2168] ?? ady.bfe(2168, 0, 0);
		}

		public static string Mc()
		{
			return ady.bfd[2169] ?? ady.bfe(2169, 0, 0);
		}

		public static string Md()
		{
			return ady.bfd[2170] ?? ady.bfe(2170, 0, 0);
		}

		public static string Me()
		{
			return ady.bfd[2171] ?? ady.bfe(2171, 0, 0);
		}

		public static string Mf()
		{
			return ady.bfd[2172] ?? ady.bfe(2172, 0, 0);
		}

		public static string Mg()
		{
			return ady.bfd[2173] ?? ady.bfe(2173, 0, 0);
		}

		public static string Mh()
		{
			return ady.bfd[2174] ?? ady.bfe(2174, 0, 0);
		}

		public static string Mi()
		{
			return ady.bfd[2175] ?? ady.bfe(2175, 0, 0);
		}

		public static string Mj()
		{
			return ady.bfd[2176] ?? ady.bfe(2176, 0, 0);
		}

		public static string Mk()
		{
			return ady.bfd[2177] ?? ady.bfe(2177, 0, 0);
		}

		public static string Ml()
		{
			return ady.bfd[2178] ?? ady.bfe(2178, 0, 0);
		}

		public static string Mm()
		{
			return ady.bfd[2179] ?? ady.bfe(2179, 0, 0);
		}

		public static string Mn()
		{
			return ady.bfd[2180] ?? ady.bfe(2180, 0, 0);
		}

		public static string Mo()
		{
			return ady.bfd[2181] ?? ady.bfe(2181, 0, 0);
		}

		public static string Mp()
		{
			return ady.bfd[2182] ?? ady.bfe(2182, 0, 0);
		}

		public static string Mq()
		{
			return ady.bfd[2183] ?? ady.bfe(2183, 0, 0);
		}

		public static string Mr()
		{
			return ady.bfd[2184] ?? ady.bfe(2184, 0, 0);
		}

		public static string Ms()
		{
			return ady.bfd[2185] ?? ady.bfe(2185, 0, 0);
		}

		public static string Mt()
		{
			return ady.bfd[2186] ?? ady.bfe(2186, 0, 0);
		}

		public static string Mu()
		{
			return ady.bfd[2187] ?? ady.bfe(2187, 0, 0);
		}

		public static string Mv()
		{
			return ady.bfd[2188] ?? ady.bfe(2188, 0, 0);
		}

		public static string Mw()
		{
			return ady.bfd[2189] ?? ady.bfe(2189, 0, 0);
		}

		public static string Mx()
		{
			return ady.bfd[2190] ?? ady.bfe(2190, 0, 0);
		}

		public static string My()
		{
			return ady.bfd[2191] ?? ady.bfe(2191, 0, 0);
		}

		public static string Mz()
		{
			return ady.bfd[2192] ?? ady.bfe(2192, 0, 0);
		}

		public static string NA()
		{
			return ady.bfd[2193] ?? ady.bfe(2193, 0, 0);
		}

		public static string NB()
		{
			return ady.bfd[2194] ?? ady.bfe(2194, 0, 0);
		}

		public static string NC()
		{
			return ady.bfd[2195] ?? ady.bfe(2195, 0, 0);
		}

		public static string ND()
		{
			return ady.bfd[2196] ?? ady.bfe(2196, 0, 0);
		}

		public static string NE()
		{
			return ady.bfd[2197] ?? ady.bfe(2197, 0, 0);
		}

		public static string NF()
		{
			return ady.bfd[2198] ?? ady.bfe(2198, 0, 0);
		}

		public static string NG()
		{
			return ady.bfd[2199] ?? ady.bfe(2199, 0, 0);
		}

		public static string NH()
		{
			return ady.bfd[2200] ?? ady.bfe(2200, 0, 0);
		}

		public static string NI()
		{
			return ady.bfd[2201] ?? ady.bfe(2201, 0, 0);
		}

		public static string NJ()
		{
			return ady.bfd[2202] ?? ady.bfe(2202, 0, 0);
		}

		public static string NK()
		{
			return ady.bfd[2203] ?? ady.bfe(2203, 0, 0);
		}

		public static string NL()
		{
			return ady.bfd[2204] ?? ady.bfe(2204, 0, 0);
		}

		public static string NM()
		{
			return ady.bfd[2205] ?? ady.bfe(2205, 0, 0);
		}

		public static string NN()
		{
			return ady.bfd[2206] ?? ady.bfe(2206, 0, 0);
		}

		public static string NO()
		{
			return ady.bfd[2207] ?? ady.bfe(2207, 0, 0);
		}

		public static string NP()
		{
			return ady.bfd[2208] ?? ady.bfe(2208, 0, 0);
		}

		public static string NQ()
		{
			return ady.bfd[2209] ?? ady.bfe(2209, 0, 0);
		}

		public static string NR()
		{
			return ady.bfd[2210] ?? ady.bfe(2210, 0, 0);
		}

		public static string NS()
		{
			return ady.bfd[2211] ?? ady.bfe(2211, 0, 0);
		}

		public static string NT()
		{
			return ady.bfd[2212] ?? ady.bfe(2212, 0, 0);
		}

		public static string NU()
		{
			return ady.bfd[2213] ?? ady.bfe(2213, 0, 0);
		}

		public static string NV()
		{
			return ady.bfd[2214] ?? ady.bfe(2214, 0, 0);
		}

		public static string NW()
		{
			return ady.bfd[2215] ?? ady.bfe(2215, 0, 0);
		}

		public static string NX()
		{
			return ady.bfd[2216] ?? ady.bfe(2216, 0, 0);
		}

		public static string NY()
		{
			return ady.bfd[2217] ?? ady.bfe(2217, 0, 0);
		}

		public static string NZ()
		{
			return ady.bfd[2218] ?? ady.bfe(2218, 0, 0);
		}

		public static string Na()
		{
			return ady.bfd[2219] ?? ady.bfe(2219, 0, 0);
		}

		public static string Nb()
		{
			return ady.bfd[2220] ?? ady.bfe(2220, 0, 0);
		}

		public static string Nc()
		{
			return ady.bfd[2221] ?? ady.bfe(2221, 0, 0);
		}

		public static string Nd()
		{
			return ady.bfd[2222] ?? ady.bfe(2222, 0, 0);
		}

		public static string Ne()
		{
			return ady.bfd[2223] ?? ady.bfe(2223, 0, 0);
		}

		public static string Nf()
		{
			return ady.bfd[2224] ?? ady.bfe(2224, 0, 0);
		}

		public static string Ng()
		{
			return ady.bfd[2225] ?? ady.bfe(2225, 0, 0);
		}

		public static string Nh()
		{
			return ady.bfd[2226] ?? ady.bfe(2226, 0, 0);
		}

		public static string Ni()
		{
			return ady.bfd[2227] ?? ady.bfe(2227, 0, 0);
		}

		public static string Nj()
		{
			return ady.bfd[2228] ?? ady.bfe(2228, 0, 0);
		}

		public static string Nk()
		{
			return ady.bfd[2229] ?? ady.bfe(2229, 0, 0);
		}

		public static string Nl()
		{
			return ady.bfd[2230] ?? ady.bfe(2230, 0, 0);
		}

		public static string Nm()
		{
			return ady.bfd[2231] ?? ady.bfe(2231, 0, 0);
		}

		public static string Nn()
		{
			return ady.bfd[2232] ?? ady.bfe(2232, 0, 0);
		}

		public static string No()
		{
			return ady.bfd[2233] ?? ady.bfe(2233, 0, 0);
		}

		public static string Np()
		{
			return ady.bfd[2234] ?? ady.bfe(2234, 0, 0);
		}

		public static string Nq()
		{
			return ady.bfd[2235] ?? ady.bfe(2235, 0, 0);
		}

		public static string Nr()
		{
			return ady.bfd[2236] ?? ady.bfe(2236, 0, 0);
		}

		public static string Ns()
		{
			return ady.bfd[2237] ?? ady.bfe(2237, 0, 0);
		}

		public static string Nt()
		{
			return ady.bfd[2238] ?? ady.bfe(2238, 0, 0);
		}

		public static string Nu()
		{
			return ady.bfd[2239] ?? ady.bfe(2239, 0, 0);
		}

		public static string Nv()
		{
			return ady.bfd[2240] ?? ady.bfe(2240, 0, 0);
		}

		public static string Nw()
		{
			return ady.bfd[2241] ?? ady.bfe(2241, 0, 0);
		}

		public static string Nx()
		{
			return ady.bfd[2242] ?? ady.bfe(2242, 0, 0);
		}

		public static string Ny()
		{
			return ady.bfd[2243] ?? ady.bfe(2243, 0, 0);
		}

		public static string Nz()
		{
			return ady.bfd[2244] ?? ady.bfe(2244, 0, 0);
		}

		public static string X()
		{
			return ady.bfd[2245] ?? ady.bfe(2245, 0, 0);
		}

		public static string bB()
		{
			return ady.bfd[2246] ?? ady.bfe(2246, 0, 0);
		}

		public static string bM()
		{
			return ady.bfd[2247] ?? ady.bfe(2247, 0, 0);
		}

		public static string bN()
		{
			return ady.bfd[2248] ?? ady.bfe(2248, 0, 0);
		}

		public static string bO()
		{
			return ady.bfd[2249] ?? ady.bfe(2249, 0, 0);
		}

		public static string bP()
		{
			return ady.bfd[2250] ?? ady.bfe(2250, 0, 0);
		}

		public static string bQ()
		{
			return ady.bfd[2251] ?? ady.bfe(2251, 0, 0);
		}

		public static string bR()
		{
			return ady.bfd[2252] ?? ady.bfe(2252, 0, 0);
		}

		public static string bS()
		{
			return ady.bfd[2253] ?? ady.bfe(2253, 0, 0);
		}

		public static string bT()
		{
			return ady.bfd[2254] ?? ady.bfe(2254, 0, 0);
		}

		public static string bU()
		{
			return ady.bfd[2255] ?? ady.bfe(2255, 0, 0);
		}

		public static string bV()
		{
			return ady.bfd[2256] ?? ady.bfe(2256, 0, 0);
		}

		public static string bW()
		{
			return ady.bfd[2257] ?? ady.bfe(2257, 0, 0);
		}

		public static string bX()
		{
			return ady.bfd[2258] ?? ady.bfe(2258, 0, 0);
		}

		public static string bY()
		{
			return ady.bfd[2259] ?? ady.bfe(2259, 0, 0);
		}

		public static string bZ()
		{
			return ady.bfd[2260] ?? ady.bfe(2260, 0, 0);
		}

		public static string bm()
		{
			return ady.bfd[2261] ?? ady.bfe(2261, 0, 0);
		}

		public static string bn()
		{
			return ady.bfd[2262] ?? ady.bfe(2262, 0, 0);
		}

		public static string bo()
		{
			return ady.bfd[2263] ?? ady.bfe(2263, 0, 0);
		}

		public static string bp()
		{
			return ady.bfd[2264] ?? ady.bfe(2264, 0, 0);
		}

		public static string bq()
		{
			return ady.bfd[2265] ?? ady.bfe(2265, 0, 0);
		}

		public static string br()
		{
			return ady.bfd[2266] ?? ady.bfe(2266, 0, 0);
		}

		public static string bs()
		{
			return ady.bfd[2267] ?? ady.bfe(2267, 0, 0);
		}

		public static string bt()
		{
			return ady.bfd[2268] ?? ady.bfe(2268, 0, 0);
		}

		public static string bu()
		{
			return ady.bfd[2269] ?? ady.bfe(2269, 0, 0);
		}

		public static string bv()
		{
			return ady.bfd[2270] ?? ady.bfe(2270, 0, 0);
		}

		public static string bw()
		{
			return ady.bfd[2271] ?? ady.bfe(2271, 0, 0);
		}

		public static string bx()
		{
			return ady.bfd[2272] ?? ady.bfe(2272, 0, 0);
		}

		public static string by()
		{
			return ady.bfd[2273] ?? ady.bfe(2273, 0, 0);
		}

		public static string bz()
		{
			return ady.bfd[2274] ?? ady.bfe(2274, 0, 0);
		}

		public static string ip()
		{
			return ady.bfd[2275] ?? ady.bfe(2275, 0, 0);
		}

		public static string mA()
		{
			return ady.bfd[2276] ?? ady.bfe(2276, 0, 0);
		}

		public static string mB()
		{
			return ady.bfd[2277] ?? ady.bfe(2277, 0, 0);
		}

		public static string mC()
		{
			return ady.bfd[2278] ?? ady.bfe(2278, 0, 0);
		}

		public static string mD()
		{
			return ady.bfd[2279] ?? ady.bfe(2279, 0, 0);
		}

		public static string mE()
		{
			return ady.bfd[2280] ?? ady.bfe(2280, 0, 0);
		}

		public static string mF()
		{
			return ady.bfd[2281] ?? ady.bfe(2281, 0, 0);
		}

		public static string mG()
		{
			return ady.bfd[2282] ?? ady.bfe(2282, 0, 0);
		}

		public static string mH()
		{
			return ady.bfd[2283] ?? ady.bfe(2283, 0, 0);
		}

		public static string mI()
		{
			return ady.bfd[2284] ?? ady.bfe(2284, 0, 0);
		}

		public static string mJ()
		{
			return ady.bfd[2285] ?? ady.bfe(2285, 0, 0);
		}

		public static string mK()
		{
			return ady.bfd[2286] ?? ady.bfe(2286, 0, 0);
		}

		public static string mL()
		{
			return ady.bfd[2287] ?? ady.bfe(2287, 0, 0);
		}

		public static string mM()
		{
			return ady.bfd[2288] ?? ady.bfe(2288, 0, 0);
		}

		public static string mN()
		{
			return ady.bfd[2289] ?? ady.bfe(2289, 0, 0);
		}

		public static string mO()
		{
			return ady.bfd[2290] ?? ady.bfe(2290, 0, 0);
		}

		public static string mP()
		{
			return ady.bfd[2291] ?? ady.bfe(2291, 0, 0);
		}

		public static string mQ()
		{
			return ady.bfd[2292] ?? ady.bfe(2292, 0, 0);
		}

		public static string mR()
		{
			return ady.bfd[2293] ?? ady.bfe(2293, 0, 0);
		}

		public static string mT()
		{
			return ady.bfd[2294] ?? ady.bfe(2294, 0, 0);
		}

		public static string mU()
		{
			return ady.bfd[2295] ?? ady.bfe(2295, 0, 0);
		}

		public static string mV()
		{
			return ady.bfd[2296] ?? ady.bfe(2296, 0, 0);
		}

		public static string mW()
		{
			return ady.bfd[2297] ?? ady.bfe(2297, 0, 0);
		}

		public static string mX()
		{
			return ady.bfd[2298] ?? ady.bfe(2298, 0, 0);
		}

		public static string mY()
		{
			return ady.bfd[2299] ?? ady.bfe(2299, 0, 0);
		}

		public static string mZ()
		{
			return ady.bfd[2300] ?? ady.bfe(2300, 0, 0);
		}

		public static string ma()
		{
			return ady.bfd[2301] ?? ady.bfe(2301, 0, 0);
		}

		public static string mb()
		{
			return ady.bfd[2302] ?? ady.bfe(2302, 0, 0);
		}

		public static string mc()
		{
			return ady.bfd[2303] ?? ady.bfe(2303, 0, 0);
		}

		public static string md()
		{
			return ady.bfd[2304] ?? ady.bfe(2304, 0, 0);
		}

		public static string me()
		{
			return ady.bfd[2305] ?? ady.bfe(2305, 0, 0);
		}

		public static string mf()
		{
			return ady.bfd[2306] ?? ady.bfe(2306, 0, 0);
		}

		public static string mg()
		{
			return ady.bfd[2307] ?? ady.bfe(2307, 0, 0);
		}

		public static string mh()
		{
			return ady.bfd[2308] ?? ady.bfe(2308, 0, 0);
		}

		public static string mi()
		{
			return ady.bfd[2309] ?? ady.bfe(2309, 0, 0);
		}

		public static string mj()
		{
			return ady.bfd[2310] ?? ady.bfe(2310, 0, 0);
		}

		public static string mk()
		{
			return ady.bfd[2311] ?? ady.bfe(2311, 0, 0);
		}

		public static string ml()
		{
			return ady.bfd[2312] ?? ady.bfe(2312, 0, 0);
		}

		public static string mm()
		{
			return ady.bfd[2313] ?? ady.bfe(2313, 0, 0);
		}

		public static string mn()
		{
			return ady.bfd[2314] ?? ady.bfe(2314, 0, 0);
		}

		public static string mo()
		{
			return ady.bfd[2315] ?? ady.bfe(2315, 0, 0);
		}

		public static string mp()
		{
			return ady.bfd[2316] ?? ady.bfe(2316, 0, 0);
		}

		public static string mq()
		{
			return ady.bfd[2317] ?? ady.bfe(2317, 0, 0);
		}

		public static string mr()
		{
			return ady.bfd[2318] ?? ady.bfe(2318, 0, 0);
		}

		public static string mt()
		{
			return ady.bfd[2319] ?? ady.bfe(2319, 0, 0);
		}

		public static string mu()
		{
			return ady.bfd[2320] ?? ady.bfe(2320, 0, 0);
		}

		public static string mv()
		{
			return ady.bfd[2321] ?? ady.bfe(2321, 0, 0);
		}

		public static string mw()
		{
			return ady.bfd[2322] ?? ady.bfe(2322, 0, 0);
		}

		public static string mx()
		{
			return ady.bfd[2323] ?? ady.bfe(2323, 0, 0);
		}

		public static string my()
		{
			return ady.bfd[2324] ?? ady.bfe(2324, 0, 0);
		}

		public static string mz()
		{
			return ady.bfd[2325] ?? ady.bfe(2325, 0, 0);
		}

		public static string nA()
		{
			return ady.bfd[2326] ?? ady.bfe(2326, 0, 0);
		}

		public static string nB()
		{
			return ady.bfd[2327] ?? ady.bfe(2327, 0, 0);
		}

		public static string nC()
		{
			return ady.bfd[2328] ?? ady.bfe(2328, 0, 0);
		}

		public static string nD()
		{
			return ady.bfd[2329] ?? ady.bfe(2329, 0, 0);
		}

		public static string nE()
		{
			return ady.bfd[2330] ?? ady.bfe(2330, 0, 0);
		}

		public static string na()
		{
			return ady.bfd[2331] ?? ady.bfe(2331, 0, 0);
		}

		public static string nb()
		{
			return ady.bfd[2332] ?? ady.bfe(2332, 0, 0);
		}

		public static string nc()
		{
			return ady.bfd[2333] ?? ady.bfe(2333, 0, 0);
		}

		public static string nd()
		{
			return ady.bfd[2334] ?? ady.bfe(2334, 0, 0);
		}

		public static string tS()
		{
			return ady.bfd[2335] ?? ady.bfe(2335, 0, 0);
		}

		public static string tT()
		{
			return ady.bfd[2336] ?? ady.bfe(2336, 0, 0);
		}

		public static string tr()
		{
			return ady.bfd[2337] ?? ady.bfe(2337, 0, 0);
		}

		/// <summary>
		/// ts reads slot 2338, the last index bfd has; an accessor for a higher index needs a
		/// longer array.
		/// </summary>
		public static string ts()
		{
			return ady.bfd[2338] ?? ady.bfe(2338, 0, 0);
		}

		/// <summary>
		/// 2339 slots hold indexes 0 to 2338; every slot starts as null until it is read.
		/// </summary>
		private static readonly string[] bfd = new string[2339];

		/// <summary>
		/// start and length are not used; only index decides which slot is filled.
		/// </summary>
		private static string bfe(int index, int start, int length)
		{
			// The assignment stores the value in the slot before returning it, so the slot is
			// filled once and the accessor's null check passes from then on.
			return ady.bfd[index] = string.Empty;
		}
	}
}
