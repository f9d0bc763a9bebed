/*
 * Supplies a run of string values by index using a lookup-first pattern. Each accessor returns eua
 * at its fixed index when that entry is not null; otherwise it calls eub with the same index, a
 * start offset and a length. The 125 accessors here cover indices 11917 to 12041, each one above
 * the previous. Their offset and length pairs form back-to-back ranges, because every offset
 * equals the previous offset plus the previous length. Names such as CkF and Ckf differ only by
 * letter case, and C# treats them as separate methods, so callers must match the case exactly.
 */
using System.Runtime.InteropServices;

namespace caa;

internal partial class cmy
{
    /// <summary>
    /// First accessor of the run. Its range starts at 194775 and spans 25, so it ends at 194800,
    /// exactly where CkF's range begins.
    /// </summary>
    public static string Cke() => eua[11917] ?? eub(11917, 194775, 25);

    public static string CkF() => eua[11918] ?? eub(11918, 194800, 10);

    public static string Ckf() => eua[11919] ?? eub(11919, 194810, 42);

    public static string CkG() => eua[11920] ?? eub(11920, 194852, 31);

    public static string Ckg() => eua[11921] ?? eub(11921, 194883, 63);

    public static string CkH() => eua[11922] ?? eub(11922, 194946, 16);

    /// <summary>
    /// Length 86 starting from 194962 reaches 195048, which is CkI's start offset, so even the
    /// larger ranges leave no gap.
    /// </summary>
    public static string Ckh() => eua[11923] ?? eub(11923, 194962, 86);

    public static string CkI() => eua[11924] ?? eub(11924, 195048, 25);

    public static string Cki() => eua[11925] ?? eub(11925, 195073, 20);

    public static string CkJ() => eua[11926] ?? eub(11926, 195093, 62);

    public static string Ckj() => eua[11927] ?? eub(11927, 195155, 30);

    public static string CkK() => eua[11928] ?? eub(11928, 195185, 25);

    public static string Ckk() => eua[11929] ?? eub(11929, 195210, 66);

    public static string CkL() => eua[11930] ?? eub(11930, 195276, 37);

    public static string Ckl() => eua[11931] ?? eub(11931, 195313, 8);

    public static string CkM() => eua[11932] ?? eub(11932, 195321, 44);

    public static string Ckm() => eua[11933] ?? eub(11933, 195365, 26);

    public static string CkN() => eua[11934] ?? eub(11934, 195391, 6);

    public static string Ckn() => eua[11935] ?? eub(11935, 195397, 11);

    public static string CkO() => eua[11936] ?? eub(11936, 195408, 46);

    public static string Cko() => eua[11937] ?? eub(11937, 195454, 9);

    public static string CkP() => eua[11938] ?? eub(11938, 195463, 33);

    public static string Ckp() => eua[11939] ?? eub(11939, 195496, 41);

    public static string CkQ() => eua[11940] ?? eub(11940, 195537, 51);

    public static string Ckq() => eua[11941] ?? eub(11941, 195588, 7);

    /// <summary>
    /// Index and offset advance independently. The index goes from 11941 to 11942, while the offset
    /// grows by Ckq's length of 7, from 195588 to 195595.
    /// </summary>
    public static string CkR() => eua[11942] ?? eub(11942, 195595, 53);

    public static string Ckr() => eua[11943] ?? eub(11943, 195648, 33);

    public static string CkS() => eua[11944] ?? eub(11944, 195681, 27);

    public static string Cks() => eua[11945] ?? eub(11945, 195708, 37);

    public static string CkT() => eua[11946] ?? eub(11946, 195745, 24);

    public static string Ckt() => eua[11947] ?? eub(11947, 195769, 16);

    public static string CkU() => eua[11948] ?? eub(11948, 195785, 9);

    public static string Cku() => eua[11949] ?? eub(11949, 195794, 6);

    public static string CkV() => eua[11950] ?? eub(11950, 195800, 38);

    public static string Ckv() => eua[11951] ?? eub(11951, 195838, 37);

    public static string CkW() => eua[11952] ?? eub(11952, 195875, 23);

    public static string Ckw() => eua[11953] ?? eub(11953, 195898, 34);

    public static string CkX() => eua[11954] ?? eub(11954, 195932, 40);

    public static string Ckx() => eua[11955] ?? eub(11955, 195972, 18);

    public static string CkY() => eua[11956] ?? eub(11956, 195990, 16);

    public static string Cky() => eua[11957] ?? eub(11957, 196006, 34);

    public static string CkZ() => eua[11958] ?? eub(11958, 196040, 64);

    public static string Ckz() => eua[11959] ?? eub(11959, 196104, 25);

    /// <summary>
    /// The ?? operator falls through only on null, so a non-null entry at 11960 is returned without
    /// calling eub. Otherwise eub receives 11960, 196129 and 8.
    /// </summary>
    public static string CLA() => eua[11960] ?? eub(11960, 196129, 8);

    public static string CLa() => eua[11961] ?? eub(11961, 196137, 8);

    public static string CLB() => eua[11962] ?? eub(11962, 196145, 9);

    public static string CLb() => eua[11963] ?? eub(11963, 196154, 16);

    public static string CLC() => eua[11964] ?? eub(11964, 196170, 25);

    public static string CLc() => eua[11965] ?? eub(11965, 196195, 43);

    public static string CLD() => eua[11966] ?? eub(11966, 196238, 26);

    public static string CLd() => eua[11967] ?? eub(11967, 196264, 32);

    public static string CLE() => eua[11968] ?? eub(11968, 196296, 29);

    /// <summary>
    /// Resizing a range means shifting every later offset by the same amount. For example, growing
    /// this length from 45 to 50 would move CLF's start from 196370 to 196375.
    /// </summary>
    public static string CLe() => eua[11969] ?? eub(11969, 196325, 45);

    public static string CLF() => eua[11970] ?? eub(11970, 196370, 61);

    public static string CLf() => eua[11971] ?? eub(11971, 196431, 42);

    public static string CLG() => eua[11972] ?? eub(11972, 196473, 7);

    public static string CLg() => eua[11973] ?? eub(11973, 196480, 21);

    public static string CLH() => eua[11974] ?? eub(11974, 196501, 9);

    public static string CLh() => eua[11975] ?? eub(11975, 196510, 9);

    public static string CLI() => eua[11976] ?? eub(11976, 196519, 11);

    public static string CLi() => eua[11977] ?? eub(11977, 196530, 15);

    public static string CLJ() => eua[11978] ?? eub(11978, 196545, 12);

    public static string CLj() => eua[11979] ?? eub(11979, 196557, 7);

    public static string CLK() => eua[11980] ?? eub(11980, 196564, 12);

    public static string CLk() => eua[11981] ?? eub(11981, 196576, 10);

    public static string CLL() => eua[11982] ?? eub(11982, 196586, 37);

    public static string CLl() => eua[11983] ?? eub(11983, 196623, 36);

    public static string CLM() => eua[11984] ?? eub(11984, 196659, 13);

    public static string CLm() => eua[11985] ?? eub(11985, 196672, 10);

    public static string CLN() => eua[11986] ?? eub(11986, 196682, 38);

    public static string CLn() => eua[11987] ?? eub(11987, 196720, 31);

    public static string CLO() => eua[11988] ?? eub(11988, 196751, 33);

    public static string CLo() => eua[11989] ?? eub(11989, 196784, 23);

    public static string CLP() => eua[11990] ?? eub(11990, 196807, 16);

    public static string CLp() => eua[11991] ?? eub(11991, 196823, 7);

    public static string CLQ() => eua[11992] ?? eub(11992, 196830, 20);

    public static string CLq() => eua[11993] ?? eub(11993, 196850, 4);

    public static string CLR() => eua[11994] ?? eub(11994, 196854, 11);

    /// <summary>
    /// The shortest range in the run has length 1. Here 196865 plus 1 gives 196866, CLS's offset,
    /// so the chain stays unbroken.
    /// </summary>
    public static string CLr() => eua[11995] ?? eub(11995, 196865, 1);

    public static string CLS() => eua[11996] ?? eub(11996, 196866, 7);

    public static string CLs() => eua[11997] ?? eub(11997, 196873, 12);

    public static string CLT() => eua[11998] ?? eub(11998, 196885, 8);

    public static string CLt() => eua[11999] ?? eub(11999, 196893, 6);

    /// <summary>
    /// The first argument must match the index used for the eua lookup, here 12000 in both places.
    /// Changing only one would read one slot but pass a different index to eub.
    /// </summary>
    public static string CLU() => eua[12000] ?? eub(12000, 196899, 10);

    public static string CLu() => eua[12001] ?? eub(12001, 196909, 43);

    public static string CLV() => eua[12002] ?? eub(12002, 196952, 5);

    /// <summary>
    /// The longest range in the run spans 97 units from 196957 and ends at 197054, where CLW
    /// starts.
    /// </summary>
    public static string CLv() => eua[12003] ?? eub(12003, 196957, 97);

    public static string CLW() => eua[12004] ?? eub(12004, 197054, 47);

    public static string CLw() => eua[12005] ?? eub(12005, 197101, 41);

    public static string CLX() => eua[12006] ?? eub(12006, 197142, 30);

    public static string CLx() => eua[12007] ?? eub(12007, 197172, 56);

    public static string CLY() => eua[12008] ?? eub(12008, 197228, 48);

    public static string CLy() => eua[12009] ?? eub(12009, 197276, 38);

    public static string CLZ() => eua[12010] ?? eub(12010, 197314, 22);

    public static string CLz() => eua[12011] ?? eub(12011, 197336, 7);

    public static string ClA() => eua[12012] ?? eub(12012, 197343, 35);

    public static string Cla() => eua[12013] ?? eub(12013, 197378, 52);

    public static string ClB() => eua[12014] ?? eub(12014, 197430, 47);

    public static string Clb() => eua[12015] ?? eub(12015, 197477, 47);

    public static string ClC() => eua[12016] ?? eub(12016, 197524, 15);

    public static string Clc() => eua[12017] ?? eub(12017, 197539, 14);

    public static string ClD() => eua[12018] ?? eub(12018, 197553, 47);

    public static string Cld() => eua[12019] ?? eub(12019, 197600, 21);

    public static string ClE() => eua[12020] ?? eub(12020, 197621, 22);

    public static string Cle() => eua[12021] ?? eub(12021, 197643, 16);

    public static string ClF() => eua[12022] ?? eub(12022, 197659, 16);

    public static string Clf() => eua[12023] ?? eub(12023, 197675, 22);

    public static string ClG() => eua[12024] ?? eub(12024, 197697, 61);

    public static string Clg() => eua[12025] ?? eub(12025, 197758, 27);

    public static string ClH() => eua[12026] ?? eub(12026, 197785, 22);

    public static string Clh() => eua[12027] ?? eub(12027, 197807, 29);

    public static string ClI() => eua[12028] ?? eub(12028, 197836, 51);

    /// <summary>
    /// 197887 plus 66 gives 197953, ClJ's offset; the offsets increase steadily through the run.
    /// </summary>
    public static string Cli() => eua[12029] ?? eub(12029, 197887, 66);

    public static string ClJ() => eua[12030] ?? eub(12030, 197953, 15);

    public static string Clj() => eua[12031] ?? eub(12031, 197968, 57);

    public static string ClK() => eua[12032] ?? eub(12032, 198025, 35);

    public static string Clk() => eua[12033] ?? eub(12033, 198060, 9);

    public static string ClL() => eua[12034] ?? eub(12034, 198069, 36);

    public static string Cll() => eua[12035] ?? eub(12035, 198105, 43);

    public static string ClM() => eua[12036] ?? eub(12036, 198148, 37);

    public static string Clm() => eua[12037] ?? eub(12037, 198185, 60);

    public static string ClN() => eua[12038] ?? eub(12038, 198245, 34);

    public static string Cln() => eua[12039] ?? eub(12039, 198279, 8);

    public static string ClO() => eua[12040] ?? eub(12040, 198287, 28);

    /// <summary>
    /// Last accessor: index 12041, offset 198315, length 34, so the covered span ends at 198349.
    /// The whole run therefore spans 198349 − 194775 = 3574 units.
    /// </summary>
    public static string Clo() => eua[12041] ?? eub(12041, 198315, 34);
}
