/*
 * Keeps drawing styles for DXF layers: a packed RGB colour and a line-type string, each looked up
 * by layer name. Colours arrive as an integer index, which AddLayerColorByIndex converts through
 * the fixed switch table in AutocadColorIndexToRGBValue. RGBComponentsToRGBValue then packs the
 * result into one int, which is stored, so later lookups never repeat the conversion. Colour and
 * line type live in two separate dictionaries, so a layer can have either one without the other.
 * The first value given for a layer stays until ClearStyleCache empties both maps, and the getters
 * return 0 or an empty string for layers never added.
 */
using System.Collections.Generic;

namespace DraneVio.Content.Autodesk.DXF
{
    /// <summary>
    /// Holds no reference to any parsed document. Everything it knows comes through the two Add
    /// methods, and both maps start empty on construction.
    /// </summary>
    internal class DxfStyleRepository
    {
        /// <summary>
        /// Maps a layer name to a packed colour in 0xRRGGBB form, from 0 to 16777215. The stored
        /// value is already converted, so the original index cannot be recovered once added. Keys
        /// use the default string comparer, which is case-sensitive, so "Walls" and "WALLS" count
        /// as separate layers.
        /// </summary>
        private Dictionary<string, int> m_rgbValues;
        /// <summary>
        /// Maps a layer name to a line-type name, stored exactly as passed. A stored empty string
        /// reads back the same as a missing entry through GetLayerLineType.
        /// </summary>
        private Dictionary<string, string> m_lineTypes;

        /// <summary>
        /// Both maps are created here and never replaced, so ClearStyleCache empties these same
        /// instances rather than allocating new ones.
        /// </summary>
        public DxfStyleRepository()
        {
            m_rgbValues = new Dictionary<string, int>();
            m_lineTypes = new Dictionary<string,string>();
        }

        /// <summary>
        /// Records a layer's colour once, converting the index now and storing the packed result.
        /// Any index outside 0 to 255 converts to 0, the same value as index 0. Example:
        /// AddLayerColorByIndex("A", 11) stores 16755370, from (255, 170, 170) packed as 255*65536
        /// + 170*256 + 170.
        /// </summary>
        public void AddLayerColorByIndex(string layer, int colorIndex)
        {
            // First one wins: a repeat call for a layer already present returns without converting
            // or overwriting. Redefinitions are therefore dropped silently instead of making
            // Dictionary.Add throw on the duplicate key. A null layer name makes ContainsKey throw
            // ArgumentNullException.
            if (m_rgbValues.ContainsKey(layer))
            {
                return;
            }
            // Conversion happens before Add, so for a bad index the fallback 0 is what gets
            // stored. The layer still counts as present afterwards, and later valid indices for it
            // are ignored.
            m_rgbValues.Add(layer, AutocadColorIndexToRGBValue(colorIndex));
        }

        /// <summary>
        /// Applies the same first-wins rule as the colour method to the separate line-type map.
        /// Adding a line type neither requires nor creates a colour entry for that layer.
        /// </summary>
        public void AddLayerLineType(string layer, string lineType)
        {
            // Guards Dictionary.Add, which would throw on a duplicate key. A second call for the
            // same layer does nothing and keeps the first line type.
            if (m_lineTypes.ContainsKey(layer))
            {
                return;
            }
            // The string is stored as given, with no trimming or case change. A null value is
            // accepted here and comes back as null from GetLayerLineType.
            m_lineTypes.Add(layer, lineType);
        }

        /// <summary>
        /// Returns the packed colour for the layer, or 0 when none was recorded. Index 0 and
        /// out-of-range indices also store 0, so a result of 0 cannot tell an unknown layer from
        /// one set to black.
        /// </summary>
        public int GetLayerColor(string layer)
        {
            // Does two lookups, ContainsKey and then the indexer. Both use the same key comparer,
            // so a key found by the first is always found by the second.
            if (m_rgbValues.ContainsKey(layer))
                return m_rgbValues[layer];
            // Fallback for unknown layers; 0 unpacks to red, green and blue all 0.
            return 0;
        }

        /// <summary>
        /// Returns the stored line-type name, or an empty string when the layer has none.
        /// </summary>
        public string GetLayerLineType(string layer)
        {
            if (m_lineTypes.ContainsKey(layer))
                return m_lineTypes[layer];
            // Unknown layers read as empty, not null; only a null passed to AddLayerLineType comes
            // back as null.
            return string.Empty;
        }

        /// <summary>
        /// Empties both maps in place. Do this before reusing the repository for another set of
        /// layers, because the Add methods never overwrite an existing entry. Without clearing,
        /// values from the previous set would win for any repeated layer name.
        /// </summary>
        public void ClearStyleCache()
        {
            m_lineTypes.Clear();
            m_rgbValues.Clear();
        }

        /// <summary>
        /// Translates an index from 0 to 255 into a packed colour through a fixed table. Each case
        /// calls RGBComponentsToRGBValue with literal components, so a given index always gives the
        /// same result. The cases fall into three ranges: 0 to 9 are single entries, 10 to 249 run
        /// in blocks of ten that share one hue, and 250 to 255 are a grey ramp ending in white.
        /// </summary>
        private int AutocadColorIndexToRGBValue(int index)
        {
            // The cases cover every integer from 0 to 255 and each returns directly, so only
            // indices outside that range reach the final return.
            switch(index)
            {
                // Index 0 gives 0, the same packed value as the fallback at the end of the method.
                case 0:
                    return RGBComponentsToRGBValue(0, 0, 0);
                // Indices 1 to 7 use only 0 or 255 for each component. Each of 1 to 6 matches the
                // first entry of a later block: 1 matches 10, 2 matches 50, 3 matches 90, 4
                // matches 130, 5 matches 170 and 6 matches 210.
                case 1:
                    return RGBComponentsToRGBValue(255, 0, 0);
                case 2:
                    return RGBComponentsToRGBValue(255, 255, 0);
                case 3:
                    return RGBComponentsToRGBValue(0, 255, 0);
                case 4:
                    return RGBComponentsToRGBValue(0, 255, 255);
                case 5:
                    return RGBComponentsToRGBValue(0, 0, 255);
                case 6:
                    return RGBComponentsToRGBValue(255, 0, 255);
                // Indices 7 and 255 both pack to 16777215, the largest value this method returns.
                case 7:
                    return RGBComponentsToRGBValue(255, 255, 255);
                // Indices 8 and 9 are greys with all three components equal, outside the block
                // pattern that starts at 10.
                case 8:
                    return RGBComponentsToRGBValue(65, 65, 65);
                case 9:
                    return RGBComponentsToRGBValue(128, 128, 128);
                // The ten-entry blocks start here. Even indices carry the block's full hue, and
                // each following even index scales it down, with 255 becoming 189, 129, 104 and
                // then 79. Odd indices are a paler version of the even entry before them. Example:
                // 10 is (255, 0, 0), 11 is (255, 170, 170), 12 is (189, 0, 0) and 13 is (189, 126,
                // 126).
                case 10:
                    return RGBComponentsToRGBValue(255, 0, 0);
                case 11:
                    return RGBComponentsToRGBValue(255, 170, 170);
                case 12:
                    return RGBComponentsToRGBValue(189, 0, 0);
                case 13:
                    return RGBComponentsToRGBValue(189, 126, 126);
                case 14:
                    return RGBComponentsToRGBValue(129, 0, 0);
                case 15:
                    return RGBComponentsToRGBValue(129, 86, 86);
                case 16:
                    return RGBComponentsToRGBValue(104, 0, 0);
                case 17:
                    return RGBComponentsToRGBValue(104, 69, 69);
                case 18:
                    return RGBComponentsToRGBValue(79, 0, 0);
                case 19:
                    return RGBComponentsToRGBValue(79, 53, 53);
                // This last entry of the first block, (79, 53, 53), is its darkest pale entry. The
                // next block at 20 shifts the hue by raising green from 0 to 63, while the
                // step-down pattern repeats.
                case 20:
                    return RGBComponentsToRGBValue(255, 63, 0);
                case 21:
                    return RGBComponentsToRGBValue(255, 191, 170);
                case 22:
                    return RGBComponentsToRGBValue(189, 46, 0);
                case 23:
                    return RGBComponentsToRGBValue(189, 141, 126);
                case 24:
                    return RGBComponentsToRGBValue(129, 31, 0);
                case 25:
                    return RGBComponentsToRGBValue(129, 96, 86);
                case 26:
                    return RGBComponentsToRGBValue(104, 25, 0);
                case 27:
                    return RGBComponentsToRGBValue(104, 78, 69);
                case 28:
                    return RGBComponentsToRGBValue(79, 19, 0);
                case 29:
                    return RGBComponentsToRGBValue(79, 59, 53);
                case 30:
                    return RGBComponentsToRGBValue(255, 127, 0);
                case 31:
                    return RGBComponentsToRGBValue(255, 212, 170);
                case 32:
                    return RGBComponentsToRGBValue(189, 94, 0);
                case 33:
                    return RGBComponentsToRGBValue(189, 157, 126);
                case 34:
                    return RGBComponentsToRGBValue(129, 64, 0);
                case 35:
                    return RGBComponentsToRGBValue(129, 107, 86);
                case 36:
                    return RGBComponentsToRGBValue(104, 52, 0);
                case 37:
                    return RGBComponentsToRGBValue(104, 86, 69);
                case 38:
                    return RGBComponentsToRGBValue(79, 39, 0);
                case 39:
                    return RGBComponentsToRGBValue(79, 66, 53);
                case 40:
                    return RGBComponentsToRGBValue(255, 191, 0);
                case 41:
                    return RGBComponentsToRGBValue(255, 234, 170);
                case 42:
                    return RGBComponentsToRGBValue(189, 141, 0);
                case 43:
                    return RGBComponentsToRGBValue(189, 173, 126);
                case 44:
                    return RGBComponentsToRGBValue(129, 96, 0);
                case 45:
                    return RGBComponentsToRGBValue(129, 118, 86);
                case 46:
                    return RGBComponentsToRGBValue(104, 78, 0);
                case 47:
                    return RGBComponentsToRGBValue(104, 95, 69);
                case 48:
                    return RGBComponentsToRGBValue(79, 59, 0);
                case 49:
                    return RGBComponentsToRGBValue(79, 73, 53);
                case 50:
                    return RGBComponentsToRGBValue(255, 255, 0);
                case 51:
                    return RGBComponentsToRGBValue(255, 255, 170);
                case 52:
                    return RGBComponentsToRGBValue(189, 189, 0);
                case 53:
                    return RGBComponentsToRGBValue(189, 189, 126);
                case 54:
                    return RGBComponentsToRGBValue(129, 129, 0);
                case 55:
                    return RGBComponentsToRGBValue(129, 129, 86);
                case 56:
                    return RGBComponentsToRGBValue(104, 104, 0);
                case 57:
                    return RGBComponentsToRGBValue(104, 104, 69);
                case 58:
                    return RGBComponentsToRGBValue(79, 79, 0);
                case 59:
                    return RGBComponentsToRGBValue(79, 79, 53);
                case 60:
                    return RGBComponentsToRGBValue(191, 255, 0);
                case 61:
                    return RGBComponentsToRGBValue(234, 255, 170);
                case 62:
                    return RGBComponentsToRGBValue(141, 189, 0);
                case 63:
                    return RGBComponentsToRGBValue(173, 189, 126);
                case 64:
                    return RGBComponentsToRGBValue(96, 129, 0);
                case 65:
                    return RGBComponentsToRGBValue(118, 129, 86);
                case 66:
                    return RGBComponentsToRGBValue(78, 104, 0);
                case 67:
                    return RGBComponentsToRGBValue(95, 104, 69);
                case 68:
                    return RGBComponentsToRGBValue(59, 79, 0);
                case 69:
                    return RGBComponentsToRGBValue(73, 79, 53);
                case 70:
                    return RGBComponentsToRGBValue(127, 255, 0);
                case 71:
                    return RGBComponentsToRGBValue(212, 255, 170);
                case 72:
                    return RGBComponentsToRGBValue(94, 189, 0);
                case 73:
                    return RGBComponentsToRGBValue(157, 189, 126);
                case 74:
                    return RGBComponentsToRGBValue(64, 129, 0);
                case 75:
                    return RGBComponentsToRGBValue(107, 129, 86);
                case 76:
                    return RGBComponentsToRGBValue(52, 104, 0);
                case 77:
                    return RGBComponentsToRGBValue(86, 104, 69);
                case 78:
                    return RGBComponentsToRGBValue(39, 79, 0);
                case 79:
                    return RGBComponentsToRGBValue(66, 79, 53);
                case 80:
                    return RGBComponentsToRGBValue(63, 255, 0);
                case 81:
                    return RGBComponentsToRGBValue(191, 255, 170);
                case 82:
                    return RGBComponentsToRGBValue(46, 189, 0);
                case 83:
                    return RGBComponentsToRGBValue(141, 189, 126);
                case 84:
                    return RGBComponentsToRGBValue(31, 129, 0);
                case 85:
                    return RGBComponentsToRGBValue(96, 129, 86);
                case 86:
                    return RGBComponentsToRGBValue(25, 104, 0);
                case 87:
                    return RGBComponentsToRGBValue(78, 104, 69);
                case 88:
                    return RGBComponentsToRGBValue(19, 79, 0);
                case 89:
                    return RGBComponentsToRGBValue(59, 79, 53);
                case 90:
                    return RGBComponentsToRGBValue(0, 255, 0);
                case 91:
                    return RGBComponentsToRGBValue(170, 255, 170);
                case 92:
                    return RGBComponentsToRGBValue(0, 189, 0);
                case 93:
                    return RGBComponentsToRGBValue(126, 189, 126);
                case 94:
                    return RGBComponentsToRGBValue(0, 129, 0);
                case 95:
                    return RGBComponentsToRGBValue(86, 129, 86);
                case 96:
                    return RGBComponentsToRGBValue(0, 104, 0);
                case 97:
                    return RGBComponentsToRGBValue(69, 104, 69);
                case 98:
                    return RGBComponentsToRGBValue(0, 79, 0);
                case 99:
                    return RGBComponentsToRGBValue(53, 79, 53);
                // From here the block leaders keep green at full and raise blue: 100 is (0, 255,
                // 63), 110 is (0, 255, 127), 120 is (0, 255, 191) and 130 reaches (0, 255, 255).
                case 100:
                    return RGBComponentsToRGBValue(0, 255, 63);
                case 101:
                    return RGBComponentsToRGBValue(170, 255, 191);
                case 102:
                    return RGBComponentsToRGBValue(0, 189, 46);
                case 103:
                    return RGBComponentsToRGBValue(126, 189, 141);
                case 104:
                    return RGBComponentsToRGBValue(0, 129, 31);
                case 105:
                    return RGBComponentsToRGBValue(86, 129, 96);
                case 106:
                    return RGBComponentsToRGBValue(0, 104, 25);
                case 107:
                    return RGBComponentsToRGBValue(69, 104, 78);
                case 108:
                    return RGBComponentsToRGBValue(0, 79, 19);
                case 109:
                    return RGBComponentsToRGBValue(53, 79, 59);
                case 110:
                    return RGBComponentsToRGBValue(0, 255, 127);
                case 111:
                    return RGBComponentsToRGBValue(170, 255, 212);
                case 112:
                    return RGBComponentsToRGBValue(0, 189, 94);
                case 113:
                    return RGBComponentsToRGBValue(126, 189, 157);
                case 114:
                    return RGBComponentsToRGBValue(0, 129, 64);
                case 115:
                    return RGBComponentsToRGBValue(86, 129, 107);
                case 116:
                    return RGBComponentsToRGBValue(0, 104, 52);
                case 117:
                    return RGBComponentsToRGBValue(69, 104, 86);
                case 118:
                    return RGBComponentsToRGBValue(0, 79, 39);
                case 119:
                    return RGBComponentsToRGBValue(53, 79, 66);
                case 120:
                    return RGBComponentsToRGBValue(0, 255, 191);
                case 121:
                    return RGBComponentsToRGBValue(170, 255, 234);
                case 122:
                    return RGBComponentsToRGBValue(0, 189, 141);
                case 123:
                    return RGBComponentsToRGBValue(126, 189, 173);
                case 124:
                    return RGBComponentsToRGBValue(0, 129, 96);
                case 125:
                    return RGBComponentsToRGBValue(86, 129, 118);
                case 126:
                    return RGBComponentsToRGBValue(0, 104, 78);
                case 127:
                    return RGBComponentsToRGBValue(69, 104, 95);
                case 128:
                    return RGBComponentsToRGBValue(0, 79, 59);
                case 129:
                    return RGBComponentsToRGBValue(53, 79, 73);
                case 130:
                    return RGBComponentsToRGBValue(0, 255, 255);
                case 131:
                    return RGBComponentsToRGBValue(170, 255, 255);
                case 132:
                    return RGBComponentsToRGBValue(0, 189, 189);
                case 133:
                    return RGBComponentsToRGBValue(126, 189, 189);
                case 134:
                    return RGBComponentsToRGBValue(0, 129, 129);
                case 135:
                    return RGBComponentsToRGBValue(86, 129, 129);
                case 136:
                    return RGBComponentsToRGBValue(0, 104, 104);
                case 137:
                    return RGBComponentsToRGBValue(69, 104, 104);
                case 138:
                    return RGBComponentsToRGBValue(0, 79, 79);
                case 139:
                    return RGBComponentsToRGBValue(53, 79, 79);
                case 140:
                    return RGBComponentsToRGBValue(0, 191, 255);
                case 141:
                    return RGBComponentsToRGBValue(170, 234, 255);
                case 142:
                    return RGBComponentsToRGBValue(0, 141, 189);
                case 143:
                    return RGBComponentsToRGBValue(126, 173, 189);
                case 144:
                    return RGBComponentsToRGBValue(0, 96, 129);
                case 145:
                    return RGBComponentsToRGBValue(86, 118, 129);
                case 146:
                    return RGBComponentsToRGBValue(0, 78, 104);
                case 147:
                    return RGBComponentsToRGBValue(69, 95, 104);
                case 148:
                    return RGBComponentsToRGBValue(0, 59, 79);
                case 149:
                    return RGBComponentsToRGBValue(53, 73, 79);
                case 150:
                    return RGBComponentsToRGBValue(0, 127, 255);
                case 151:
                    return RGBComponentsToRGBValue(170, 212, 255);
                case 152:
                    return RGBComponentsToRGBValue(0, 94, 189);
                case 153:
                    return RGBComponentsToRGBValue(126, 157, 189);
                case 154:
                    return RGBComponentsToRGBValue(0, 64, 129);
                case 155:
                    return RGBComponentsToRGBValue(86, 107, 129);
                case 156:
                    return RGBComponentsToRGBValue(0, 52, 104);
                case 157:
                    return RGBComponentsToRGBValue(69, 86, 104);
                case 158:
                    return RGBComponentsToRGBValue(0, 39, 79);
                case 159:
                    return RGBComponentsToRGBValue(53, 66, 79);
                case 160:
                    return RGBComponentsToRGBValue(0, 63, 255);
                case 161:
                    return RGBComponentsToRGBValue(170, 191, 255);
                case 162:
                    return RGBComponentsToRGBValue(0, 46, 189);
                case 163:
                    return RGBComponentsToRGBValue(126, 141, 189);
                case 164:
                    return RGBComponentsToRGBValue(0, 31, 129);
                case 165:
                    return RGBComponentsToRGBValue(86, 96, 129);
                case 166:
                    return RGBComponentsToRGBValue(0, 25, 104);
                case 167:
                    return RGBComponentsToRGBValue(69, 78, 104);
                case 168:
                    return RGBComponentsToRGBValue(0, 19, 79);
                case 169:
                    return RGBComponentsToRGBValue(53, 59, 79);
                // This block's leader is pure blue. The leaders from 180 to 240 bring red up to
                // full and then lower blue, ending at (255, 0, 63) for 240.
                case 170:
                    return RGBComponentsToRGBValue(0, 0, 255);
                case 171:
                    return RGBComponentsToRGBValue(170, 170, 255);
                case 172:
                    return RGBComponentsToRGBValue(0, 0, 189);
                case 173:
                    return RGBComponentsToRGBValue(126, 126, 189);
                case 174:
                    return RGBComponentsToRGBValue(0, 0, 129);
                case 175:
                    return RGBComponentsToRGBValue(86, 86, 129);
                case 176:
                    return RGBComponentsToRGBValue(0, 0, 104);
                case 177:
                    return RGBComponentsToRGBValue(69, 69, 104);
                case 178:
                    return RGBComponentsToRGBValue(0, 0, 79);
                case 179:
                    return RGBComponentsToRGBValue(53, 53, 79);
                case 180:
                    return RGBComponentsToRGBValue(63, 0, 255);
                case 181:
                    return RGBComponentsToRGBValue(191, 170, 255);
                case 182:
                    return RGBComponentsToRGBValue(46, 0, 189);
                case 183:
                    return RGBComponentsToRGBValue(141, 126, 189);
                case 184:
                    return RGBComponentsToRGBValue(31, 0, 129);
                case 185:
                    return RGBComponentsToRGBValue(96, 86, 129);
                case 186:
                    return RGBComponentsToRGBValue(25, 0, 104);
                case 187:
                    return RGBComponentsToRGBValue(78, 69, 104);
                case 188:
                    return RGBComponentsToRGBValue(19, 0, 79);
                case 189:
                    return RGBComponentsToRGBValue(59, 53, 79);
                case 190:
                    return RGBComponentsToRGBValue(127, 0, 255);
                case 191:
                    return RGBComponentsToRGBValue(212, 170, 255);
                case 192:
                    return RGBComponentsToRGBValue(94, 0, 189);
                case 193:
                    return RGBComponentsToRGBValue(157, 126, 189);
                case 194:
                    return RGBComponentsToRGBValue(64, 0, 129);
                case 195:
                    return RGBComponentsToRGBValue(107, 86, 129);
                case 196:
                    return RGBComponentsToRGBValue(52, 0, 104);
                case 197:
                    return RGBComponentsToRGBValue(86, 69, 104);
                case 198:
                    return RGBComponentsToRGBValue(39, 0, 79);
                case 199:
                    return RGBComponentsToRGBValue(66, 53, 79);
                case 200:
                    return RGBComponentsToRGBValue(191, 0, 255);
                case 201:
                    return RGBComponentsToRGBValue(234, 170, 255);
                case 202:
                    return RGBComponentsToRGBValue(141, 0, 189);
                case 203:
                    return RGBComponentsToRGBValue(173, 126, 189);
                case 204:
                    return RGBComponentsToRGBValue(96, 0, 129);
                case 205:
                    return RGBComponentsToRGBValue(118, 86, 129);
                case 206:
                    return RGBComponentsToRGBValue(78, 0, 104);
                case 207:
                    return RGBComponentsToRGBValue(95, 69, 104);
                case 208:
                    return RGBComponentsToRGBValue(59, 0, 79);
                case 209:
                    return RGBComponentsToRGBValue(73, 53, 79);
                case 210:
                    return RGBComponentsToRGBValue(255, 0, 255);
                case 211:
                    return RGBComponentsToRGBValue(255, 170, 255);
                case 212:
                    return RGBComponentsToRGBValue(189, 0, 189);
                case 213:
                    return RGBComponentsToRGBValue(189, 126, 189);
                case 214:
                    return RGBComponentsToRGBValue(129, 0, 129);
                case 215:
                    return RGBComponentsToRGBValue(129, 86, 129);
                case 216:
                    return RGBComponentsToRGBValue(104, 0, 104);
                case 217:
                    return RGBComponentsToRGBValue(104, 69, 104);
                case 218:
                    return RGBComponentsToRGBValue(79, 0, 79);
                case 219:
                    return RGBComponentsToRGBValue(79, 53, 79);
                case 220:
                    return RGBComponentsToRGBValue(255, 0, 191);
                case 221:
                    return RGBComponentsToRGBValue(255, 170, 234);
                case 222:
                    return RGBComponentsToRGBValue(189, 0, 141);
                case 223:
                    return RGBComponentsToRGBValue(189, 126, 173);
                case 224:
                    return RGBComponentsToRGBValue(129, 0, 96);
                case 225:
                    return RGBComponentsToRGBValue(129, 86, 118);
                case 226:
                    return RGBComponentsToRGBValue(104, 0, 78);
                case 227:
                    return RGBComponentsToRGBValue(104, 69, 95);
                case 228:
                    return RGBComponentsToRGBValue(79, 0, 59);
                case 229:
                    return RGBComponentsToRGBValue(79, 53, 73);
                case 230:
                    return RGBComponentsToRGBValue(255, 0, 127);
                case 231:
                    return RGBComponentsToRGBValue(255, 170, 212);
                case 232:
                    return RGBComponentsToRGBValue(189, 0, 94);
                case 233:
                    return RGBComponentsToRGBValue(189, 126, 157);
                case 234:
                    return RGBComponentsToRGBValue(129, 0, 64);
                case 235:
                    return RGBComponentsToRGBValue(129, 86, 107);
                case 236:
                    return RGBComponentsToRGBValue(104, 0, 52);
                case 237:
                    return RGBComponentsToRGBValue(104, 69, 86);
                case 238:
                    return RGBComponentsToRGBValue(79, 0, 39);
                case 239:
                    return RGBComponentsToRGBValue(79, 53, 66);
                case 240:
                    return RGBComponentsToRGBValue(255, 0, 63);
                case 241:
                    return RGBComponentsToRGBValue(255, 170, 191);
                case 242:
                    return RGBComponentsToRGBValue(189, 0, 46);
                case 243:
                    return RGBComponentsToRGBValue(189, 126, 141);
                case 244:
                    return RGBComponentsToRGBValue(129, 0, 31);
                case 245:
                    return RGBComponentsToRGBValue(129, 86, 96);
                case 246:
                    return RGBComponentsToRGBValue(104, 0, 25);
                case 247:
                    return RGBComponentsToRGBValue(104, 69, 78);
                case 248:
                    return RGBComponentsToRGBValue(79, 0, 19);
                case 249:
                    return RGBComponentsToRGBValue(79, 53, 59);
                // Indices 250 to 254 leave the block pattern. Each is a grey with equal
                // components, rising from 51 to 190; index 250 packs as 51*65536 + 51*256 + 51 =
                // 3355443.
                case 250:
                    return RGBComponentsToRGBValue(51, 51, 51);
                case 251:
                    return RGBComponentsToRGBValue(80, 80, 80);
                case 252:
                    return RGBComponentsToRGBValue(105, 105, 105);
                case 253:
                    return RGBComponentsToRGBValue(130, 130, 130);
                case 254:
                    return RGBComponentsToRGBValue(190, 190, 190);
                // Index 255 repeats white, the same result as index 7.
                case 255:
                    return RGBComponentsToRGBValue(255, 255, 255);
            }
            // Reached only for negative indices or indices over 255. These get 0, identical to
            // index 0, and no error is raised.
            return 0;
        }
        /// <summary>
        /// Packs three components into one int as 0xRRGGBB: red shifted left 16 bits, green 8 bits
        /// and blue in the low byte. Example: (189, 126, 126) gives 189*65536 + 126*256 + 126 =
        /// 12386304 + 32256 + 126 = 12418686.
        /// </summary>
        private int RGBComponentsToRGBValue(int r, int g, int b)
        {
            // Components must stay within 0 to 255 so the three fields don't overlap. Every call
            // in the table meets that, so results lie between 0 and 16777215.
            return r * 65536 + g * 256 + b;
        }
    }
}
