/*
 * Holds three static lookup tables that translate integer style codes into other integer codes:
 * one for lines, one for areas and one for points. The static constructor fills all three before
 * any field is first read. The fields are public and mutable, so any code can add, replace or
 * remove entries after that. Several source codes often share one target code. Each key range has
 * gaps, and a missing key throws KeyNotFoundException through the indexer but returns false
 * through TryGetValue.
 */
using System.Collections.Generic;
using DraneVio.Drawing;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Static and without instance members, so the three dictionaries are the only state it holds,
    /// and every caller in the process shares them.
    /// </summary>
    static class PatternConverter
    {
        /// <summary>
        /// Line code table. Keys run from 3 to 31, plus 63, 64, 69 and 118. For example, keys 5
        /// through 9 all resolve to 10003.
        /// </summary>
        public static Dictionary<int, int> MifLineConvertionTable;
        /// <summary>
        /// Area code table. Keys run from 3 to 8 and from 12 to 71, so a lookup of 9, 10 or 11
        /// finds nothing.
        /// </summary>
        public static Dictionary<int, int> MifAreaConvertionTable;
        /// <summary>
        /// Point code table. Keys run from 32 to 67 without gaps, and the target values are small
        /// numbers rather than five-digit codes.
        /// </summary>
        public static Dictionary<int, int> MifPointConvertionTable;

        /// <summary>
        /// Runs once, before the first access to any of the three fields, so readers never see an
        /// unfilled table.
        /// </summary>
        static PatternConverter()
        {
            // The numbers passed here are starting capacities only. A dictionary grows on its own
            // when more entries are added than its capacity allows.
            MifLineConvertionTable = new Dictionary<int, int>(35);
            MifAreaConvertionTable = new Dictionary<int, int>(70);
            MifPointConvertionTable = new Dictionary<int, int>(35);
            // Lines
            MifLineConvertionTable[3] = 10006;
            // Indexer assignment overwrites an existing key instead of throwing as Add would. A
            // repeated key later in this list would silently replace the earlier target.
            MifLineConvertionTable[4] = 10006;
            MifLineConvertionTable[5] = 10003;
            MifLineConvertionTable[6] = 10003;
            MifLineConvertionTable[7] = 10003;
            MifLineConvertionTable[8] = 10003;
            MifLineConvertionTable[9] = 10003;
            MifLineConvertionTable[10] = 10006;
            MifLineConvertionTable[11] = 10003;
            MifLineConvertionTable[12] = 10003;
            MifLineConvertionTable[13] = 10003;
            MifLineConvertionTable[14] = 10009;
            MifLineConvertionTable[15] = 10009;
            MifLineConvertionTable[16] = 10009;
            MifLineConvertionTable[17] = 10009;
            MifLineConvertionTable[18] = 10012;
            MifLineConvertionTable[19] = 10012;
            MifLineConvertionTable[20] = 10012;
            MifLineConvertionTable[21] = 10012;
            MifLineConvertionTable[22] = 10012;
            MifLineConvertionTable[23] = 10012;
            MifLineConvertionTable[24] = 10012;
            MifLineConvertionTable[25] = 10012;
            MifLineConvertionTable[26] = 10026;
            MifLineConvertionTable[27] = 10026;
            MifLineConvertionTable[28] = 10026;
            MifLineConvertionTable[29] = 10026;
            MifLineConvertionTable[30] = 10026;
            MifLineConvertionTable[31] = 10026;
            // Keys 32 to 62 are absent from the line table, so codes in that range must be handled
            // by the caller.
            MifLineConvertionTable[63] = 10024;
            MifLineConvertionTable[64] = 10025;
            MifLineConvertionTable[69] = 10027;
            MifLineConvertionTable[118] = 10027;
            // Areas
            MifAreaConvertionTable[3] = 20011;
            MifAreaConvertionTable[4] = 20013;
            MifAreaConvertionTable[5] = 20015;
            MifAreaConvertionTable[6] = 20014;
            MifAreaConvertionTable[7] = 20016;
            MifAreaConvertionTable[8] = 20019;
            // Area keys 9, 10 and 11 are skipped, and several targets repeat. For example, 24 maps
            // to 20013 just as 4 does.
            MifAreaConvertionTable[12] = 20031;
            MifAreaConvertionTable[13] = 20030;
            MifAreaConvertionTable[14] = 20029;
            MifAreaConvertionTable[15] = 20028;
            MifAreaConvertionTable[16] = 20026;
            MifAreaConvertionTable[17] = 20023;
            MifAreaConvertionTable[18] = 20022;
            MifAreaConvertionTable[19] = 20012;
            MifAreaConvertionTable[20] = 20039;
            MifAreaConvertionTable[21] = 20039;
            MifAreaConvertionTable[22] = 20043;
            MifAreaConvertionTable[23] = 20041;
            MifAreaConvertionTable[24] = 20013;
            MifAreaConvertionTable[25] = 20042;
            MifAreaConvertionTable[26] = 20038;
            MifAreaConvertionTable[27] = 20040;
            MifAreaConvertionTable[28] = 20040;
            MifAreaConvertionTable[29] = 20015;
            MifAreaConvertionTable[30] = 20037;
            MifAreaConvertionTable[31] = 20033;
            MifAreaConvertionTable[32] = 20033;
            MifAreaConvertionTable[33] = 20035;
            MifAreaConvertionTable[34] = 20014;
            MifAreaConvertionTable[35] = 20036;
            MifAreaConvertionTable[36] = 20032;
            MifAreaConvertionTable[37] = 20032;
            MifAreaConvertionTable[38] = 20034;
            MifAreaConvertionTable[39] = 20016;
            MifAreaConvertionTable[40] = 20017;
            MifAreaConvertionTable[41] = 20018;
            MifAreaConvertionTable[42] = 20062;
            MifAreaConvertionTable[43] = 20060;
            MifAreaConvertionTable[44] = 20065;
            MifAreaConvertionTable[45] = 20019;
            MifAreaConvertionTable[46] = 20027;
            MifAreaConvertionTable[47] = 20064;
            MifAreaConvertionTable[48] = 20049;
            MifAreaConvertionTable[49] = 20048;
            MifAreaConvertionTable[50] = 20023;
            MifAreaConvertionTable[51] = 20056;
            MifAreaConvertionTable[52] = 20021;
            MifAreaConvertionTable[53] = 20020;
            MifAreaConvertionTable[54] = 20059;
            MifAreaConvertionTable[55] = 20054;
            MifAreaConvertionTable[56] = 20053;
            MifAreaConvertionTable[57] = 20050;
            MifAreaConvertionTable[58] = 20055;
            MifAreaConvertionTable[59] = 20053;
            MifAreaConvertionTable[60] = 20057;
            MifAreaConvertionTable[61] = 20052;
            MifAreaConvertionTable[62] = 20051;
            MifAreaConvertionTable[63] = 20051;
            MifAreaConvertionTable[64] = 20059;
            MifAreaConvertionTable[65] = 20053;
            MifAreaConvertionTable[66] = 20054;
            MifAreaConvertionTable[67] = 20061;
            MifAreaConvertionTable[68] = 20066;
            MifAreaConvertionTable[69] = 20052;
            MifAreaConvertionTable[70] = 20047;
            MifAreaConvertionTable[71] = 20053;
            // Points
            MifPointConvertionTable[32] = 4;
            MifPointConvertionTable[33] = 8;
            // A stored target of 0 equals the default int that TryGetValue writes on a miss, so a
            // caller must check the returned bool to tell key 34 apart from an absent key.
            MifPointConvertionTable[34] = 0;
            MifPointConvertionTable[35] = 9;
            MifPointConvertionTable[36] = 6;
            MifPointConvertionTable[37] = 6;
            MifPointConvertionTable[38] = 4;
            MifPointConvertionTable[39] = 8;
            MifPointConvertionTable[40] = 0;
            MifPointConvertionTable[41] = 9;
            MifPointConvertionTable[42] = 6;
            MifPointConvertionTable[43] = 6;
            MifPointConvertionTable[44] = 4;
            MifPointConvertionTable[45] = 6;
            MifPointConvertionTable[46] = 0;
            // Keys 47 and 48 share one target, just as 49, 50, 51, 63 and 64 share another.
            MifPointConvertionTable[47] = 29;
            MifPointConvertionTable[48] = 29;
            MifPointConvertionTable[49] = 11;
            MifPointConvertionTable[50] = 11;
            MifPointConvertionTable[51] = 11;
            MifPointConvertionTable[52] = 31;
            MifPointConvertionTable[53] = 73;
            MifPointConvertionTable[54] = 14;
            MifPointConvertionTable[55] = 69;
            MifPointConvertionTable[56] = 10;
            MifPointConvertionTable[57] = 45;
            MifPointConvertionTable[58] = 74;
            MifPointConvertionTable[59] = 1;
            MifPointConvertionTable[60] = 67;
            MifPointConvertionTable[61] = 41;
            MifPointConvertionTable[62] = 42;
            MifPointConvertionTable[63] = 11;
            MifPointConvertionTable[64] = 11;
            MifPointConvertionTable[65] = 20;
            MifPointConvertionTable[66] = 20;
            MifPointConvertionTable[67] = 19;
        }
    }
}
