/*
 * Builds a fixed catalogue of point, line and area map symbols on demand from integer ids, and
 * wraps an enumerator so a library object can be walked with foreach. Each of the three static
 * builders creates a new SymbolLibraryItem, fills in its name, description, group and symbol, and
 * writes into nextId the id to ask for next, with -1 ending a walk. GetSymbol picks the builder
 * from the id range: below 10000 for points, below 20000 for lines, below 30000 for areas. A
 * library instance holds a symbol type and one IEnumerator, and GetEnumerator rewinds that stored
 * enumerator and hands it back. Setting SymbolType keeps the enumerator's own type filter in step,
 * and creates a SymbolLibraryEnumerator when none is held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Symbol library class. This class defines a simple way to iterate through a library of symbols.
    /// Use SymbolType and SymbolEnumerator properties to define a filtering object and a particular
    /// enumerator (for example used to iterate through a library contained in a file)
    /// </summary>
    [Serializable]
    public class SymbolLibrary : IEnumerable<SymbolLibraryItem>
    {
        /// <summary>
        /// Shared by all eight gradient entries in GetSymbolArea. RectangleF is a struct, so each
        /// LinearGradientBrush constructor receives its own copy, and the brushes share no state
        /// through this field. With angle 0 the colour change runs left to right across 32 units,
        /// and the brush's default tiling repeats it across wider shapes.
        /// </summary>
        private readonly static RectangleF gradientRect = new RectangleF(0, 0, 32, 32);
        /// <summary>
        /// GraphicsUnit.Pixel makes the 10 a size in device pixels rather than points, so the text
        /// height does not change with screen DPI.
        /// </summary>
        private readonly static Font fontArial = new Font("arial", 10, FontStyle.Regular, GraphicsUnit.Pixel);

        internal const int LIBRARY_POLYGONS_SYMBOLS_COUNT = 66;
        internal const int LIBRARY_LINES_SYMBOLS_COUNT = 83;
        internal const int LIBRARY_POINT_SYMBOLS_COUNT = 78;

        /// <summary>
        /// Builds the area symbol with the given id as a new item with freshly created pens and
        /// brushes. It sets nextId to the id a caller should ask for next, or to -1 after the last
        /// hatch pattern. The fixed entries are 20000 to 20011. They are followed by one "Pattern"
        /// entry for each element that Enum.GetValues returns for HatchStyle. Any other id throws
        /// DraneVioException.
        /// </summary>
        public static SymbolLibraryItem GetSymbolArea(int id, ref int nextId)
        {
            // A new item is built on every call, so nothing is cached between calls and each
            // caller gets its own object. Apart from the transparent entry, each call also creates
            // its own pens and brushes.
            SymbolLibraryItem item = new SymbolLibraryItem();
            item.Id = id;
            // This is set before the switch. When the default branch throws for an unknown id, the
            // caller's variable already holds id + 1. For example, a direct call with 19999 leaves
            // nextId at 20000 and raises DraneVioException.
            nextId = id + 1;

            // The twelve fixed ids are matched first. Every other id falls to the default branch,
            // including negative ids and ids below 20000, and that branch either maps the id to a
            // hatch pattern or throws.
            switch (id)
            {
                // Ids 20000 to 20002 are plain solid fills. Each pairs a 1-unit outline pen with a
                // SolidBrush: black on yellow, dark blue on light blue, and dark green on green.
                case 20000:
                    item.Name = "Land";
                    item.Description = "Default solid fill";
                    item.Group = "Generics";
                    // SymbolAreaSimple takes both a pen for the outline and a brush for the
                    // interior. Every area entry in this method sets both.
                    SymbolAreaSimple areaDefaultFill = new SymbolAreaSimple();
                    areaDefaultFill.DrawPen = new Pen(Color.Black, 1);
                    areaDefaultFill.DrawBrush = new SolidBrush(Color.Yellow);
                    item.Symbol = areaDefaultFill;
                    break;
                case 20001:
                    item.Name = "Water";
                    item.Description = "Water bodies";
                    item.Group = "Generics";
                    SymbolAreaSimple area2DefaultFill = new SymbolAreaSimple();
                    area2DefaultFill.DrawPen = new Pen(Color.DarkBlue, 1);
                    area2DefaultFill.DrawBrush = new SolidBrush(Color.LightBlue);
                    item.Symbol = area2DefaultFill;
                    break;
                case 20002:
                    item.Name = "Woods";
                    item.Description = "Wooded area";
                    item.Group = "Generics";
                    SymbolAreaSimple areaGreenFill = new SymbolAreaSimple();
                    areaGreenFill.DrawPen = new Pen(Color.DarkGreen, 1);
                    areaGreenFill.DrawBrush = new SolidBrush(Color.Green);
                    item.Symbol = areaGreenFill;
                    break;

                // Ids 20003 to 20010 are two-colour LinearGradientBrush fills that share
                // gradientRect and angle 0. 20003 to 20006 run from a colour to a light end, and
                // 20007 to 20010 use the same pairs reversed, so the light end comes first. All
                // eight use a dark green 1-unit outline, whatever the gradient colours are.
                case 20003:
                    item.Name = "Gradient 1";
                    item.Description = "Gradient color pattern (green to white)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill1 = new SymbolAreaSimple();
                    areaGradientFill1.DrawPen = new Pen(Color.DarkGreen, 1);
                    // The start colour sits at the rectangle's left edge (x = 0) and the end
                    // colour at x = 32. At x = 16 the fill is roughly halfway between Green and
                    // WhiteSmoke, and at x = 40 the tiling has restarted, so it is again close to
                    // Green.
                    areaGradientFill1.DrawBrush = new LinearGradientBrush(gradientRect, Color.Green, Color.WhiteSmoke, 0f);
                    item.Symbol = areaGradientFill1;
                    break;
                case 20004:
                    item.Name = "Gradient 2";
                    item.Description = "Gradient color pattern (red to white)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill2 = new SymbolAreaSimple();
                    areaGradientFill2.DrawPen = new Pen(Color.DarkGreen, 1);
                    // This is the same layout as 20003 with Red as the start colour. Only the
                    // brush's first colour differs between 20003, 20004 and 20005.
                    areaGradientFill2.DrawBrush = new LinearGradientBrush(gradientRect, Color.Red, Color.WhiteSmoke, 0f);
                    item.Symbol = areaGradientFill2;
                    break;
                case 20005:
                    item.Name = "Gradient 3";
                    item.Description = "Gradient color pattern (blue to white)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill3 = new SymbolAreaSimple();
                    areaGradientFill3.DrawPen = new Pen(Color.DarkGreen, 1);
                    areaGradientFill3.DrawBrush = new LinearGradientBrush(gradientRect, Color.Blue, Color.WhiteSmoke, 0f);
                    item.Symbol = areaGradientFill3;
                    break;
                case 20006:
                    item.Name = "Gradient 4";
                    item.Description = "Gradient color pattern (black to white)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill4 = new SymbolAreaSimple();
                    areaGradientFill4.DrawPen = new Pen(Color.DarkGreen, 1);
                    // Unlike the three coloured gradients, this one uses pure White rather than
                    // WhiteSmoke as its light end. 20010 reverses exactly this pair.
                    areaGradientFill4.DrawBrush = new LinearGradientBrush(gradientRect, Color.Black, Color.White, 0f);
                    item.Symbol = areaGradientFill4;
                    break;
                case 20007:
                    item.Name = "Gradient 5";
                    item.Description = "Gradient color pattern (white to green)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill5 = new SymbolAreaSimple();
                    areaGradientFill5.DrawPen = new Pen(Color.DarkGreen, 1);
                    // This reverses 20003: WhiteSmoke now sits at x = 0 and Green at x = 32.
                    areaGradientFill5.DrawBrush = new LinearGradientBrush(gradientRect, Color.WhiteSmoke, Color.Green, 0f);
                    item.Symbol = areaGradientFill5;
                    break;
                case 20008:
                    item.Name = "Gradient 6";
                    item.Description = "Gradient color pattern (white to red)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill6 = new SymbolAreaSimple();
                    areaGradientFill6.DrawPen = new Pen(Color.DarkGreen, 1);
                    areaGradientFill6.DrawBrush = new LinearGradientBrush(gradientRect, Color.WhiteSmoke, Color.Red, 0f);
                    item.Symbol = areaGradientFill6;
                    break;
                case 20009:
                    item.Name = "Gradient 7";
                    item.Description = "Gradient color pattern (white to blue)";
                    item.Group = "Gradients";
                    SymbolAreaSimple areaGradientFill7 = new SymbolAreaSimple();
                    areaGradientFill7.DrawPen = new Pen(Color.DarkGreen, 1);
                    areaGradientFill7.DrawBrush = new LinearGradientBrush(gradientRect, Color.WhiteSmoke, Color.Blue, 0f);
                    item.Symbol = areaGradientFill7;
                    break;
                case 20010:
                    item.Name = "Gradient 8";
                    item.Description = "Gradient color pattern (white to black)";
                    item.Group = "Gradients";
                    SymbolAreaSimple area10Fill8 = new SymbolAreaSimple();
                    area10Fill8.DrawPen = new Pen(Color.DarkGreen, 1);
                    // This mirrors 20006, with White at the left edge and Black at x = 32.
                    area10Fill8.DrawBrush = new LinearGradientBrush(gradientRect, Color.White, Color.Black, 0f);
                    item.Symbol = area10Fill8;
                    break;

                // This entry gives an outline with no visible interior. Its 2-unit black pen is
                // the widest outline among the area entries, which makes the boundary the only
                // visible part.
                case 20011:
                    item.Name = "Empty";
                    item.Description = "Transparent fill color";
                    item.Group = "Generics";
                    SymbolAreaSimple areaFill9 = new SymbolAreaSimple();
                    areaFill9.DrawPen = new Pen(Color.Black, 2);
                    // Brushes.Transparent returns a shared system brush rather than a new one.
                    // This is the only area entry whose brush is not created for the item alone,
                    // so whatever releases the symbol's resources meets a brush it does not own
                    // here.
                    areaFill9.DrawBrush = Brushes.Transparent;
                    item.Symbol = areaFill9;
                    break;

                default:
                    // The HatchStyle member list is read on each call that reaches the default
                    // branch. Its Length sets how many pattern ids follow 20011, so the range
                    // follows the platform's enum rather than a count stored in this class.
                    Array values = Enum.GetValues(typeof(HatchStyle));
                    // Pattern ids run from 20012 up to 20011 + values.Length inclusive. For
                    // example, id 20012 gives n = 1, the name "Pattern 1" and the HatchStyle at
                    // array index 0, and id 20011 + values.Length gives the last index,
                    // values.Length - 1. Any id outside this window throws, such as 19999 or 20012
                    // + values.Length.
                    if (id > 20011 && id <= values.Length + 20011)
                    {
                        // The number in the name starts at 1, while the array index used two lines
                        // below starts at 0. That is why GetValue subtracts one more.
                        item.Name = "Pattern " + (id - 20011);
                        item.Description = "General pattern fill";
                        item.Group = "Patterns";
                        SymbolAreaSimple areaPattern = new SymbolAreaSimple();
                        areaPattern.DrawPen = new Pen(Color.Black, 1);
                        // GetValue returns an object that is cast back to HatchStyle. The hatch is
                        // drawn in black over a transparent background, so whatever lies beneath
                        // the shape shows between the hatch lines.
                        areaPattern.DrawBrush = new HatchBrush((HatchStyle)values.GetValue(id - 20011 - 1), Color.Black, Color.Transparent);
                        item.Symbol = areaPattern;

                        // Only the final pattern ends the walk. For every earlier id nextId stays
                        // id + 1, so following nextId from 20000 visits every fixed entry and
                        // every pattern with no gaps, then stops.
                        if (id == values.Length + 20011)
                            nextId = -1;
                    }
                    else throw new DraneVioException("Symbol not found");
                    // This break is reached only on the pattern path, because the else branch has
                    // already thrown.
                    break;
            }

            // Every path that reaches this line has set Id, Name, Description, Group and Symbol.
            return item;
        }

        /// <summary>
        /// Builds the line symbol for an id in the same way as GetSymbolArea. Each call creates a
        /// fresh item and sets nextId to id + 1 up front. The fixed entries are 10000 to 10028, and
        /// from 10029 on there is one hatch "Pattern" line per HatchStyle element, with nextId set
        /// to -1 after the last. Any other id throws DraneVioException after nextId has already
        /// been written.
        /// </summary>
        public static SymbolLibraryItem GetSymbolLine(int id, ref int nextId)
        {
            SymbolLibraryItem item = new SymbolLibraryItem();
            item.Id = id;
            // This is written before the switch, so a call that throws, such as one with id 9999,
            // still leaves id + 1 in the caller's variable.
            nextId = id + 1;

            switch (id)
            {
                // Ids 10000 to 10014 form a five-by-three grid. Each colour and dash style pair
                // comes in widths 1, 3 and 5, for thin, medium and thick: black solid, green Dash,
                // blue Dot, red DashDot and purple DashDotDot.
                case 10000:
                    item.Name = "Thin line";
                    item.Description = "Default thin line";
                    item.Group = "Generics";
                    SymbolLineSimple line = new SymbolLineSimple();
                    line.DrawPen = new Pen(Color.Black, 1);
                    item.Symbol = line;
                    break;

                case 10001:
                    item.Name = "Medium line";
                    item.Description = "Default medium thickness line";
                    item.Group = "Generics";
                    SymbolLineSimple line1 = new SymbolLineSimple();
                    // A width of 3 here and 5 in the next entry are the medium and thick steps
                    // reused by every row of the grid.
                    line1.DrawPen = new Pen(Color.Black, 3);
                    item.Symbol = line1;
                    break;

                case 10002:
                    item.Name = "Thick line";
                    item.Description = "Default thick line";
                    item.Group = "Generics";
                    SymbolLineSimple line2 = new SymbolLineSimple();
                    line2.DrawPen = new Pen(Color.Black, 5);
                    item.Symbol = line2;
                    break;

                case 10003:
                    item.Name = "Thin dash";
                    item.Description = "Default thin dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line3 = new SymbolLineSimple();
                    line3.DrawPen = new Pen(Color.Green, 1);
                    // GDI+ measures dash and gap lengths in multiples of the pen width. So the
                    // thick dash below, at width 5, has dashes five times as long as this thin
                    // one.
                    line3.DrawPen.DashStyle = DashStyle.Dash;
                    item.Symbol = line3;
                    break;

                case 10004:
                    item.Name = "Medium dash";
                    item.Description = "Default medium dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line4 = new SymbolLineSimple();
                    line4.DrawPen = new Pen(Color.Green, 3);
                    line4.DrawPen.DashStyle = DashStyle.Dash;
                    item.Symbol = line4;
                    break;

                case 10005:
                    item.Name = "Thick dash";
                    item.Description = "Default thick dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line5 = new SymbolLineSimple();
                    line5.DrawPen = new Pen(Color.Green, 5);
                    line5.DrawPen.DashStyle = DashStyle.Dash;
                    item.Symbol = line5;
                    break;

                case 10006:
                    item.Name = "Thin dot";
                    item.Description = "Default thin line consisting of dots";
                    item.Group = "Generics";
                    SymbolLineSimple line6 = new SymbolLineSimple();
                    line6.DrawPen = new Pen(Color.Blue, 1);
                    // Dot is the tightest of the preset styles. At width 1 its dots and gaps are
                    // each about one unit long, and at width 5 each is about five units long.
                    line6.DrawPen.DashStyle = DashStyle.Dot;
                    item.Symbol = line6;
                    break;

                case 10007:
                    item.Name = "Medium dot";
                    item.Description = "Default medium line consisting of dots";
                    item.Group = "Generics";
                    SymbolLineSimple line7 = new SymbolLineSimple();
                    line7.DrawPen = new Pen(Color.Blue, 3);
                    line7.DrawPen.DashStyle = DashStyle.Dot;
                    item.Symbol = line7;
                    break;

                case 10008:
                    item.Name = "Thick dot";
                    item.Description = "Default thick line consisting of dots";
                    item.Group = "Generics";
                    SymbolLineSimple line8 = new SymbolLineSimple();
                    line8.DrawPen = new Pen(Color.Blue, 5);
                    line8.DrawPen.DashStyle = DashStyle.Dot;
                    item.Symbol = line8;
                    break;

                case 10009:
                    item.Name = "Thin dash-dot";
                    item.Description = "Default thin dash-dot line";
                    item.Group = "Generics";
                    SymbolLineSimple line9 = new SymbolLineSimple();
                    line9.DrawPen = new Pen(Color.Red, 1);
                    // DashDot repeats one dash and one dot. The DashDotDot rows that follow repeat
                    // one dash and two dots.
                    line9.DrawPen.DashStyle = DashStyle.DashDot;
                    item.Symbol = line9;
                    break;

                case 10010:
                    item.Name = "Medium dash-dot";
                    item.Description = "Default medium dash-dot line";
                    item.Group = "Generics";
                    SymbolLineSimple line10 = new SymbolLineSimple();
                    line10.DrawPen = new Pen(Color.Red, 3);
                    line10.DrawPen.DashStyle = DashStyle.DashDot;
                    item.Symbol = line10;
                    break;

                case 10011:
                    item.Name = "Thick dash-dot";
                    item.Description = "Default thick dash-dot line";
                    item.Group = "Generics";
                    SymbolLineSimple line11 = new SymbolLineSimple();
                    line11.DrawPen = new Pen(Color.Red, 5);
                    line11.DrawPen.DashStyle = DashStyle.DashDot;
                    item.Symbol = line11;
                    break;

                case 10012:
                    item.Name = "Thin dash-dot-dot";
                    item.Description = "Default thin dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line12 = new SymbolLineSimple();
                    // This purple row is the last group of the five-by-three grid. Only the colour
                    // and DashStyle differ from the earlier rows.
                    line12.DrawPen = new Pen(Color.Purple, 1);
                    line12.DrawPen.DashStyle = DashStyle.DashDotDot;
                    item.Symbol = line12;
                    break;

                case 10013:
                    item.Name = "Medium dash-dot-dot";
                    item.Description = "Default medium dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line13 = new SymbolLineSimple();
                    line13.DrawPen = new Pen(Color.Purple, 3);
                    line13.DrawPen.DashStyle = DashStyle.DashDotDot;
                    item.Symbol = line13;
                    break;

                case 10014:
                    item.Name = "Thick dash-dot-dot";
                    item.Description = "Default thick dash line";
                    item.Group = "Generics";
                    SymbolLineSimple line14 = new SymbolLineSimple();
                    line14.DrawPen = new Pen(Color.Purple, 5);
                    line14.DrawPen.DashStyle = DashStyle.DashDotDot;
                    item.Symbol = line14;
                    break;

                // This is a 10-wide pen with DashPattern {0.1, 0.9}. Dash entries are multiples of
                // the pen width, so each 10-unit stretch draws 1 unit and skips 9, leaving short
                // bars 10 units across the path at 10-unit spacing.
                case 10015:
                    item.Name = "Horizontal tracks";
                    item.Description = "Dashed line that creates horizontal lines tracking the line path";
                    item.Group = "Generics";
                    SymbolLineSimple line15 = new SymbolLineSimple();
                    line15.DrawPen = new Pen(Color.Black, 10);
                    line15.DrawPen.DashPattern = new float[] { 0.1f, 0.9f };
                    item.Symbol = line15;
                    break;

                case 10016:
                    item.Name = "Horizontal tracks thick";
                    item.Description = "Thick dashed line that creates horizontal lines tracking the line path";
                    item.Group = "Generics";
                    SymbolLineSimple line16 = new SymbolLineSimple();
                    line16.DrawPen = new Pen(Color.Black, 10);
                    // This uses the same 10-wide pen with a tighter pattern: 0.1 × 10 = 1 unit
                    // drawn and 0.4 × 10 = 4 units skipped. The bars repeat every 5 units, twice
                    // as dense as in 10015.
                    line16.DrawPen.DashPattern = new float[] { 0.1f, 0.4f };
                    item.Symbol = line16;
                    break;

                case 10017:
                    item.Name = "Arrow tips";
                    item.Description = "Line with directional arrow tips";
                    item.Group = "Generics";
                    SymbolLineSimple line17 = new SymbolLineSimple();
                    line17.DrawPen = new Pen(Color.Black, 5);
                    // Only EndCap is set, so the arrowhead appears at the final point of the path
                    // and the start keeps the default cap. Reversing the order of the path's
                    // points moves the arrow to the other end.
                    line17.DrawPen.EndCap = LineCap.ArrowAnchor;
                    item.Symbol = line17;
                    break;

                case 10018:
                    item.Name = "Circle tips";
                    item.Description = "Line with round tips";
                    item.Group = "Generics";
                    SymbolLineSimple line18 = new SymbolLineSimple();
                    line18.DrawPen = new Pen(Color.Black, 3);
                    // Both caps are set, so each end of the path gets a round anchor. These anchor
                    // caps are wider than the 3-unit stroke itself.
                    line18.DrawPen.StartCap = LineCap.RoundAnchor;
                    line18.DrawPen.EndCap = LineCap.RoundAnchor;
                    item.Symbol = line18;
                    break;

                // Ids 10019 to 10023, 10026 and 10027 are SymbolLineStack entries that follow the
                // same path several times. Here a 5-wide black line has a 3-wide yellow line added
                // after it. If the layers are drawn in the order added, a 1-unit black edge stays
                // visible on each side of the yellow band.
                case 10019:
                    item.Name = "Expressway 1";
                    item.Description = "Line symbol";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line19 = new SymbolLineSimple();
                    line19.DrawPen = new Pen(Color.Black, 5);
                    SymbolLineSimple line19i = new SymbolLineSimple();
                    line19i.DrawPen = new Pen(Color.Yellow, 3);
                    // In every line stack, the first layer added is left unlocked and each later
                    // layer is marked Locked.
                    line19i.Locked = true;
                    SymbolLineStack stackL19 = new SymbolLineStack();
                    stackL19.Symbols.Add(line19);
                    stackL19.Symbols.Add(line19i);
                    item.Symbol = stackL19;
                    break;

                case 10020:
                    item.Name = "Expressway 2";
                    item.Description = "Line symbol";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line20 = new SymbolLineSimple();
                    line20.DrawPen = new Pen(Color.Black, 5);
                    SymbolLineSimple line20i = new SymbolLineSimple();
                    line20i.DrawPen = new Pen(Color.Yellow, 3);
                    line20i.Locked = true;
                    // A third, 1-wide black layer runs along the same path inside the 3-wide
                    // yellow band, which adds a thin centre stripe to the 10019 design.
                    SymbolLineSimple line20ii = new SymbolLineSimple();
                    line20ii.DrawPen = new Pen(Color.Black, 1);
                    line20ii.Locked = true;
                    SymbolLineStack stackL20 = new SymbolLineStack();
                    stackL20.Symbols.Add(line20);
                    stackL20.Symbols.Add(line20i);
                    stackL20.Symbols.Add(line20ii);
                    item.Symbol = stackL20;
                    break;

                // The three boundary entries share one layout: a wide gray base and a 1-wide black
                // patterned layer added over it. The base narrows from 7 to 5 to 3 going from
                // national to state to county, and the inner style changes from Dot to DashDotDot
                // to Dash.
                case 10021:
                    item.Name = "Boundary, National";
                    item.Description = "National boundary marker";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line21 = new SymbolLineSimple();
                    line21.DrawPen = new Pen(Color.Gray, 7);
                    SymbolLineSimple line21i = new SymbolLineSimple();
                    line21i.DrawPen = new Pen(Color.Black, 1);
                    // This dotted layer is the only thing that separates the national boundary
                    // from a plain 7-wide gray line.
                    line21i.DrawPen.DashStyle = DashStyle.Dot;
                    line21i.Locked = true;
                    SymbolLineStack stackL21 = new SymbolLineStack();
                    stackL21.Symbols.Add(line21);
                    stackL21.Symbols.Add(line21i);
                    item.Symbol = stackL21;
                    break;

                case 10022:
                    item.Name = "Boundary, State";
                    item.Description = "State boundary marker";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line22 = new SymbolLineSimple();
                    line22.DrawPen = new Pen(Color.Gray, 5);
                    SymbolLineSimple line22i = new SymbolLineSimple();
                    line22i.DrawPen = new Pen(Color.Black, 1);
                    // DashDotDot gives the state boundary an inner pattern that differs from both
                    // the dotted national line and the dashed county line.
                    line22i.DrawPen.DashStyle = DashStyle.DashDotDot;
                    line22i.Locked = true;
                    SymbolLineStack stackL22 = new SymbolLineStack();
                    stackL22.Symbols.Add(line22);
                    stackL22.Symbols.Add(line22i);
                    item.Symbol = stackL22;
                    break;

                case 10023:
                    item.Name = "Boundary, County";
                    item.Description = "County boundary marker";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line23 = new SymbolLineSimple();
                    line23.DrawPen = new Pen(Color.Gray, 3);
                    SymbolLineSimple line23i = new SymbolLineSimple();
                    line23i.DrawPen = new Pen(Color.Black, 1);
                    // Dash completes the set of three distinct inner styles among the boundary
                    // entries.
                    line23i.DrawPen.DashStyle = DashStyle.Dash;
                    line23i.Locked = true;
                    SymbolLineStack stackL23 = new SymbolLineStack();
                    stackL23.Symbols.Add(line23);
                    stackL23.Symbols.Add(line23i);
                    item.Symbol = stackL23;
                    break;

                case 10024:
                    item.Name = "Double line";
                    item.Description = "Two parallel lines";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line24 = new SymbolLineSimple();
                    line24.DrawPen = new Pen(Color.Black, 5);
                    // CompoundArray splits the 5-wide pen into bands given as fractions of its
                    // width. The bands from 0 to 0.2 and from 0.8 to 1 are painted, so the pen
                    // draws two 1-unit lines with a 3-unit gap between them.
                    line24.DrawPen.CompoundArray = new float[] { 0f, 0.2f, 0.8f, 1f };
                    item.Symbol = line24;
                    break;

                case 10025:
                    item.Name = "Triple line";
                    item.Description = "Three parallel lines";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line25 = new SymbolLineSimple();
                    line25.DrawPen = new Pen(Color.Black, 5);
                    // This paints three bands, at 0–0.2, 0.4–0.6 and 0.8–1 of the 5-unit width.
                    // The result is three 1-unit lines with 1-unit gaps between them.
                    line25.DrawPen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };
                    item.Symbol = line25;
                    break;

                // This reuses the 10015 tie pattern as its base: a 10-wide pen drawing 1 unit and
                // skipping 9. A 1-wide solid line is stacked on it as the rail.
                case 10026:
                    item.Name = "Railway";
                    item.Description = "Railroad type line";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line26 = new SymbolLineSimple();
                    line26.DrawPen = new Pen(Color.Black, 10);
                    line26.DrawPen.DashPattern = new float[] { 0.1f, 0.9f };
                    SymbolLineSimple line26i = new SymbolLineSimple();
                    line26i.DrawPen = new Pen(Color.Black, 1);
                    line26i.Locked = true;
                    SymbolLineStack stackL26 = new SymbolLineStack();
                    stackL26.Symbols.Add(line26);
                    stackL26.Symbols.Add(line26i);
                    item.Symbol = stackL26;
                    break;

                // This has the same ties as 10026, but the rail layer is the 10024 double line: a
                // 5-wide pen whose CompoundArray paints two 1-unit bands 3 units apart.
                case 10027:
                    item.Name = "Railway multitrack";
                    item.Description = "Railroad with several tracks";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line27 = new SymbolLineSimple();
                    line27.DrawPen = new Pen(Color.Black, 10);
                    line27.DrawPen.DashPattern = new float[] { 0.1f, 0.9f };
                    SymbolLineSimple line27i = new SymbolLineSimple();
                    line27i.DrawPen = new Pen(Color.Black, 5);
                    // These are the same fractions as 10024. They are applied to the stacked rail
                    // layer rather than to the ties.
                    line27i.DrawPen.CompoundArray = new float[] { 0f, 0.2f, 0.8f, 1f };
                    line27i.Locked = true;
                    SymbolLineStack stackL27 = new SymbolLineStack();
                    stackL27.Symbols.Add(line27);
                    stackL27.Symbols.Add(line27i);
                    item.Symbol = stackL27;
                    break;

                // 10028 is the last fixed line id, and pattern numbering below counts from it.
                case 10028:
                    item.Name = "River";
                    item.Description = "Stream or river";
                    item.Group = "Miscellaneous";
                    SymbolLineSimple line28 = new SymbolLineSimple();
                    line28.DrawPen = new Pen(Color.Blue, 3);
                    item.Symbol = line28;
                    break;

                default:
                    // Line patterns begin right after 10028. Id 10029 is "Pattern 1" and uses
                    // values[0], and id 10028 + values.Length is the last pattern, which sets
                    // nextId to -1. Any id from 10028 + values.Length + 1 up to 19999 throws.
                    Array values = Enum.GetValues(typeof(HatchStyle));
                    if (id > 10028 && id <= values.Length + 10028)
                    {
                        item.Name = "Pattern " + (id - 10028);
                        item.Description = "General pattern line";
                        item.Group = "Patterns";
                        SymbolLineSimple line29 = new SymbolLineSimple();
                        // The HatchBrush becomes the pen's fill, so the hatch is painted only
                        // inside the 10-unit-wide stroke, as black lines on a transparent
                        // background. Pattern lines have no outline layer of their own.
                        line29.DrawPen = new Pen(new HatchBrush((HatchStyle)values.GetValue(id - 10028 - 1), Color.Black, Color.Transparent), 10);
                        item.Symbol = line29;

                        // As in GetSymbolArea, only the final pattern writes -1. Every earlier id
                        // leaves id + 1 in nextId.
                        if (id == values.Length + 10028)
                            nextId = -1;
                    }
                    else throw new DraneVioException("Symbol not found");
                    break;
            }

            return item;
        }

        /// <summary>
        /// Builds the point symbol with the given id. Point ids run from 0 to 78 with no gaps, and
        /// id 78 sets nextId to -1. Any other id throws DraneVioException.
        /// </summary>
        public static SymbolLibraryItem GetSymbolPoint(int id, ref int nextId)
        {
            // Each call returns a brand-new item. Most entries give it newly created pens and
            // brushes, while several overlays reuse the static Pens instances.
            SymbolLibraryItem item = new SymbolLibraryItem();
            item.Id = id;
            // As in the other builders, this is set before the switch. Only case 78 replaces it
            // with -1, and an unknown id such as 79 or -1 throws with nextId already set to id +
            // 1.
            nextId = id + 1;

            // Each case builds either one SymbolPointSimple or a SymbolPointStack. In a stack the
            // first entry is a base shape, and the later entries are overlays sized with Scale and
            // sometimes shifted with OffsetX and OffsetY.
            switch (id)
            {
                // Ids 0 to 18 form the "Generics" group. Most are a single shape with a coloured
                // brush and a black 1-unit outline.
                case 0:
                    item.Name = "Circle 1";
                    item.Description = "Full circle";
                    item.Group = "Generics";
                    SymbolPointSimple point0 = new SymbolPointSimple();
                    point0.DrawBrush = new SolidBrush(Color.Green);
                    point0.DrawPen = new Pen(Color.Black, 1);
                    point0.Style = GenericPointStyles.CIRCLE1;
                    item.Symbol = point0;
                    break;

                // This is an outer circle with a 2-wide outline, plus a black dot of the same
                // style at Scale 0.3. Locked is set on the dot but not on the outer circle.
                case 1:
                    item.Name = "Circle 2";
                    item.Description = "Circle symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point1 = new SymbolPointSimple();
                    point1.DrawBrush = new SolidBrush(Color.Green);
                    point1.DrawPen = new Pen(Color.Black, 2);
                    point1.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point1i = new SymbolPointSimple();
                    point1i.DrawBrush = new SolidBrush(Color.Black);
                    // Pens.Transparent is a shared static pen rather than one created for this
                    // item. The same holds wherever a Pens or Brushes property is used below, and
                    // with a transparent pen only the dot's fill is visible.
                    point1i.DrawPen = Pens.Transparent;
                    point1i.Style = GenericPointStyles.CIRCLE1;
                    point1i.Scale = 0.3;
                    point1i.Locked = true;
                    SymbolPointStack stackP1 = new SymbolPointStack();
                    stackP1.Symbols.Add(point1);
                    stackP1.Symbols.Add(point1i);
                    item.Symbol = stackP1;
                    break;

                // This is a single CIRCLE2 shape with the green fill and 1-unit black outline of
                // "Circle 1".
                case 2:
                    item.Name = "Half circle 1";
                    item.Description = "Half circle";
                    item.Group = "Generics";
                    SymbolPointSimple point2 = new SymbolPointSimple();
                    point2.DrawBrush = new SolidBrush(Color.Green);
                    point2.DrawPen = new Pen(Color.Black, 1);
                    point2.Style = GenericPointStyles.CIRCLE2;
                    item.Symbol = point2;
                    break;

                // This combines an unfilled CIRCLE1 outline, using Brushes.Transparent, with a
                // green CIRCLE2 layer. Neither layer is marked Locked here.
                case 3:
                    item.Name = "Half circle 2";
                    item.Description = "Half circle";
                    item.Group = "Generics";
                    SymbolPointSimple point3 = new SymbolPointSimple();
                    point3.DrawBrush = Brushes.Transparent;
                    point3.DrawPen = new Pen(Color.Black, 1);
                    point3.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point3i = new SymbolPointSimple();
                    point3i.DrawBrush = new SolidBrush(Color.Green);
                    point3i.DrawPen = new Pen(Color.Black, 1);
                    point3i.Style = GenericPointStyles.CIRCLE2;
                    SymbolPointStack stackP3 = new SymbolPointStack();
                    stackP3.Symbols.Add(point3);
                    stackP3.Symbols.Add(point3i);
                    item.Symbol = stackP3;
                    break;

                // The square pair, 4 and 5, mirrors the circle pair, 0 and 1, with a light blue
                // fill.
                case 4:
                    item.Name = "Square 1";
                    item.Description = "Square symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point4 = new SymbolPointSimple();
                    point4.DrawBrush = new SolidBrush(Color.LightBlue);
                    point4.DrawPen = new Pen(Color.Black, 1);
                    point4.Style = GenericPointStyles.SQUARE;
                    item.Symbol = point4;
                    break;

                // This has the same construction as "Circle 2" with the SQUARE style: a 2-wide
                // outline, and a black centre at Scale 0.3 with a transparent pen, marked Locked.
                case 5:
                    item.Name = "Square 2";
                    item.Description = "Square symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point5 = new SymbolPointSimple();
                    point5.DrawBrush = new SolidBrush(Color.LightBlue);
                    point5.DrawPen = new Pen(Color.Black, 2);
                    point5.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point5i = new SymbolPointSimple();
                    point5i.DrawBrush = new SolidBrush(Color.Black);
                    point5i.DrawPen = Pens.Transparent;
                    point5i.Style = GenericPointStyles.SQUARE;
                    point5i.Scale = 0.3;
                    point5i.Locked = true;
                    SymbolPointStack stackP5 = new SymbolPointStack();
                    stackP5.Symbols.Add(point5);
                    stackP5.Symbols.Add(point5i);
                    item.Symbol = stackP5;
                    break;

                case 6:
                    item.Name = "Triangle 1";
                    item.Description = "Triangle symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point6 = new SymbolPointSimple();
                    point6.DrawBrush = new SolidBrush(Color.Yellow);
                    point6.DrawPen = new Pen(Color.Black, 1);
                    point6.Style = GenericPointStyles.TRIANGLE;
                    item.Symbol = point6;
                    break;

                // The triangle pair repeats the same plain and dotted-centre scheme a third time,
                // with a yellow fill.
                case 7:
                    item.Name = "Triangle 2";
                    item.Description = "Triangle symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point7 = new SymbolPointSimple();
                    point7.DrawBrush = new SolidBrush(Color.Yellow);
                    point7.DrawPen = new Pen(Color.Black, 2);
                    point7.Style = GenericPointStyles.TRIANGLE;
                    SymbolPointSimple point7i = new SymbolPointSimple();
                    point7i.DrawBrush = new SolidBrush(Color.Black);
                    point7i.DrawPen = Pens.Transparent;
                    point7i.Style = GenericPointStyles.TRIANGLE;
                    point7i.Scale = 0.3;
                    point7i.Locked = true;
                    SymbolPointStack stackP7 = new SymbolPointStack();
                    stackP7.Symbols.Add(point7);
                    stackP7.Symbols.Add(point7i);
                    item.Symbol = stackP7;
                    break;

                // Diamond, Star and Cross differ only in Style. All three use a lime fill with a
                // black 1-unit outline.
                case 8:
                    item.Name = "Diamond";
                    item.Description = "Diamond symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point8 = new SymbolPointSimple();
                    point8.DrawBrush = new SolidBrush(Color.Lime);
                    point8.DrawPen = new Pen(Color.Black, 1);
                    point8.Style = GenericPointStyles.DIAMOND;
                    item.Symbol = point8;
                    break;

                case 9:
                    item.Name = "Star";
                    item.Description = "Star symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point9 = new SymbolPointSimple();
                    point9.DrawBrush = new SolidBrush(Color.Lime);
                    point9.DrawPen = new Pen(Color.Black, 1);
                    point9.Style = GenericPointStyles.STAR;
                    item.Symbol = point9;
                    break;

                case 10:
                    item.Name = "Cross";
                    item.Description = "Cross symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point10 = new SymbolPointSimple();
                    point10.DrawBrush = new SolidBrush(Color.Lime);
                    point10.DrawPen = new Pen(Color.Black, 1);
                    point10.Style = GenericPointStyles.CROSS;
                    item.Symbol = point10;
                    break;

                // Only a pen is set for this entry, as for the waves and the dollar sign below.
                // DrawBrush keeps whatever value a new SymbolPointSimple starts with.
                case 11:
                    item.Name = "X";
                    item.Description = "X symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point11 = new SymbolPointSimple();
                    point11.DrawPen = new Pen(Color.Black, 2);
                    point11.Style = GenericPointStyles.X;
                    item.Symbol = point11;
                    break;

                case 12:
                    item.Name = "Wave 1";
                    item.Description = "Wave symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point12 = new SymbolPointSimple();
                    // A 3-wide blue pen gives the wave its weight. The same WAVE1 style appears
                    // again as a thinner, 2-wide overlay in "Beach".
                    point12.DrawPen = new Pen(Color.Blue, 3);
                    point12.Style = GenericPointStyles.WAVE1;
                    item.Symbol = point12;
                    break;

                case 13:
                    item.Name = "Wave 2";
                    item.Description = "Two parallel waves symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point13 = new SymbolPointSimple();
                    point13.DrawPen = new Pen(Color.Blue, 3);
                    point13.Style = GenericPointStyles.WAVE2;
                    item.Symbol = point13;
                    break;

                // The pen and the brush are both red, so the outline blends into the fill.
                case 14:
                    item.Name = "Flag";
                    item.Description = "Flag symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point14 = new SymbolPointSimple();
                    point14.DrawBrush = new SolidBrush(Color.Red);
                    point14.DrawPen = new Pen(Color.Red, 1);
                    point14.Style = GenericPointStyles.FLAG;
                    item.Symbol = point14;
                    break;

                case 15:
                    item.Name = "Dollar";
                    item.Description = "Dollar Sign";
                    item.Group = "Generics";
                    SymbolPointSimple point15 = new SymbolPointSimple();
                    point15.DrawPen = new Pen(Color.Black, 3);
                    point15.Style = GenericPointStyles.DOLLAR;
                    item.Symbol = point15;
                    break;

                // The brush and the pen are both black, so the note is a single solid colour.
                case 16:
                    item.Name = "Music";
                    item.Description = "Music note symbol";
                    item.Group = "Generics";
                    SymbolPointSimple point16 = new SymbolPointSimple();
                    point16.DrawBrush = new SolidBrush(Color.Black);
                    point16.DrawPen = new Pen(Color.Black, 1);
                    point16.Style = GenericPointStyles.MUSIC;
                    item.Symbol = point16;
                    break;

                // Man and Woman differ only in Style. Both have a blue fill and a dark blue
                // outline.
                case 17:
                    item.Name = "Man";
                    item.Description = "Male figure";
                    item.Group = "Generics";
                    SymbolPointSimple point17 = new SymbolPointSimple();
                    point17.DrawBrush = new SolidBrush(Color.Blue);
                    point17.DrawPen = new Pen(Color.DarkBlue, 1);
                    point17.Style = GenericPointStyles.MALE;
                    item.Symbol = point17;
                    break;

                case 18:
                    item.Name = "Woman";
                    item.Description = "Female figure";
                    item.Group = "Generics";
                    SymbolPointSimple point18 = new SymbolPointSimple();
                    point18.DrawBrush = new SolidBrush(Color.Blue);
                    point18.DrawPen = new Pen(Color.DarkBlue, 1);
                    point18.Style = GenericPointStyles.FEMALE;
                    item.Symbol = point18;
                    break;

                // Ids 19 to 27 form the "Pins" group. The three plain push-pins differ only in
                // Style, and all three are red with a black outline.
                case 19:
                    item.Name = "Pushpin 1";
                    item.Description = "Push-pin symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point19 = new SymbolPointSimple();
                    point19.DrawBrush = new SolidBrush(Color.Red);
                    point19.DrawPen = new Pen(Color.Black, 1);
                    point19.Style = GenericPointStyles.PUSHPIN1;
                    item.Symbol = point19;
                    break;

                case 20:
                    item.Name = "Pushpin 2";
                    item.Description = "Push-pin symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point20 = new SymbolPointSimple();
                    point20.DrawBrush = new SolidBrush(Color.Red);
                    point20.DrawPen = new Pen(Color.Black, 1);
                    point20.Style = GenericPointStyles.PUSHPIN2;
                    item.Symbol = point20;
                    break;

                case 21:
                    item.Name = "Pushpin 3";
                    item.Description = "Push-pin symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point21 = new SymbolPointSimple();
                    point21.DrawBrush = new SolidBrush(Color.Red);
                    point21.DrawPen = new Pen(Color.Black, 1);
                    point21.Style = GenericPointStyles.PUSHPIN3;
                    item.Symbol = point21;
                    break;

                // Ids 22 to 25 share one layout: a PUSHPIN2 base and a Locked inner symbol shrunk
                // to 0.49, or to 0.34 for the X. The inner symbol is moved by OffsetY = -20, which
                // is upward in GDI+ screen coordinates, where y grows downward.
                case 22:
                    item.Name = "Buy here";
                    item.Description = "Push-pin with a dollar sign";
                    item.Group = "Pins";
                    SymbolPointSimple point22 = new SymbolPointSimple();
                    point22.DrawBrush = new SolidBrush(Color.DarkBlue);
                    point22.DrawPen = new Pen(Color.Black, 1);
                    point22.Style = GenericPointStyles.PUSHPIN2;
                    SymbolPointSimple point22i = new SymbolPointSimple();
                    // The dollar overlay gets only a yellow pen and no brush, like the standalone
                    // "Dollar" entry, which is drawn with a pen only.
                    point22i.DrawPen = new Pen(Color.Yellow, 1);
                    point22i.Style = GenericPointStyles.DOLLAR;
                    point22i.Scale = 0.49;
                    point22i.OffsetY = -20;
                    point22i.Locked = true;
                    SymbolPointStack stackP22 = new SymbolPointStack();
                    stackP22.Symbols.Add(point22);
                    stackP22.Symbols.Add(point22i);
                    item.Symbol = stackP22;
                    break;

                case 23:
                    item.Name = "Hotspot";
                    item.Description = "Push-pin with an X symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point23 = new SymbolPointSimple();
                    point23.DrawBrush = new SolidBrush(Color.White);
                    point23.DrawPen = new Pen(Color.Black, 1);
                    point23.Style = GenericPointStyles.PUSHPIN2;
                    SymbolPointSimple point23i = new SymbolPointSimple();
                    // The X overlay keeps the 2-wide black pen of the standalone "X" entry but is
                    // scaled to 0.34.
                    point23i.DrawPen = new Pen(Color.Black, 2);
                    point23i.Style = GenericPointStyles.X;
                    point23i.Scale = 0.34;
                    point23i.OffsetY = -20;
                    point23i.Locked = true;
                    SymbolPointStack stackP23 = new SymbolPointStack();
                    stackP23.Symbols.Add(point23);
                    stackP23.Symbols.Add(point23i);
                    item.Symbol = stackP23;
                    break;

                case 24:
                    item.Name = "Meet 1";
                    item.Description = "Push-pin with a male figure";
                    item.Group = "Pins";
                    SymbolPointSimple point24 = new SymbolPointSimple();
                    point24.DrawBrush = new SolidBrush(Color.BlueViolet);
                    point24.DrawPen = new Pen(Color.Black, 1);
                    point24.Style = GenericPointStyles.PUSHPIN2;
                    SymbolPointSimple point24i = new SymbolPointSimple();
                    // A white brush and a white pen make the figure a single colour against the
                    // blue-violet pin. "Meet 2" repeats this with the FEMALE style.
                    point24i.DrawBrush = new SolidBrush(Color.White);
                    point24i.DrawPen = new Pen(Color.White, 1);
                    point24i.Style = GenericPointStyles.MALE;
                    point24i.Scale = 0.49;
                    point24i.OffsetY = -20;
                    point24i.Locked = true;
                    SymbolPointStack stackP24 = new SymbolPointStack();
                    stackP24.Symbols.Add(point24);
                    stackP24.Symbols.Add(point24i);
                    item.Symbol = stackP24;
                    break;

                case 25:
                    item.Name = "Meet 2";
                    item.Description = "Push-pin with a female figure";
                    item.Group = "Pins";
                    SymbolPointSimple point25 = new SymbolPointSimple();
                    point25.DrawBrush = new SolidBrush(Color.BlueViolet);
                    point25.DrawPen = new Pen(Color.Black, 1);
                    point25.Style = GenericPointStyles.PUSHPIN2;
                    SymbolPointSimple point25i = new SymbolPointSimple();
                    point25i.DrawBrush = new SolidBrush(Color.White);
                    point25i.DrawPen = new Pen(Color.White, 1);
                    point25i.Style = GenericPointStyles.FEMALE;
                    point25i.Scale = 0.49;
                    point25i.OffsetY = -20;
                    point25i.Locked = true;
                    SymbolPointStack stackP25 = new SymbolPointStack();
                    stackP25.Symbols.Add(point25);
                    stackP25.Symbols.Add(point25i);
                    item.Symbol = stackP25;
                    break;

                // The two callouts differ only in Style, PUSHPIN4 against PUSHPIN5. Both are red
                // with a black outline.
                case 26:
                    item.Name = "Callout 1";
                    item.Description = "Balloon type call-out symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point26 = new SymbolPointSimple();
                    point26.DrawBrush = new SolidBrush(Color.Red);
                    point26.DrawPen = new Pen(Color.Black, 1);
                    point26.Style = GenericPointStyles.PUSHPIN4;
                    item.Symbol = point26;
                    break;

                case 27:
                    item.Name = "Callout 2";
                    item.Description = "Balloon type call-out symbol";
                    item.Group = "Pins";
                    SymbolPointSimple point27 = new SymbolPointSimple();
                    point27.DrawBrush = new SolidBrush(Color.Red);
                    point27.DrawPen = new Pen(Color.Black, 1);
                    point27.Style = GenericPointStyles.PUSHPIN5;
                    item.Symbol = point27;
                    break;

                // Ids 28 to 30 form the "Arrows" group. Arrow 1 uses a transparent brush so that
                // only its outline shows, while the other two are filled red.
                case 28:
                    item.Name = "Arrow 1";
                    item.Description = "Line based arrow";
                    item.Group = "Arrows";
                    SymbolPointSimple point28 = new SymbolPointSimple();
                    point28.DrawBrush = Brushes.Transparent;
                    point28.DrawPen = new Pen(Color.Black, 1);
                    point28.Style = GenericPointStyles.ARROW1;
                    item.Symbol = point28;
                    break;

                case 29:
                    item.Name = "Arrow 2";
                    item.Description = "Arrow symbol";
                    item.Group = "Arrows";
                    SymbolPointSimple point29 = new SymbolPointSimple();
                    point29.DrawBrush = new SolidBrush(Color.Red);
                    point29.DrawPen = new Pen(Color.Black, 1);
                    point29.Style = GenericPointStyles.ARROW2;
                    item.Symbol = point29;
                    break;

                case 30:
                    item.Name = "Arrow 3";
                    item.Description = "Arrow symbol";
                    item.Group = "Arrows";
                    SymbolPointSimple point30 = new SymbolPointSimple();
                    point30.DrawBrush = new SolidBrush(Color.Red);
                    point30.DrawPen = new Pen(Color.Black, 1);
                    point30.Style = GenericPointStyles.ARROW3;
                    item.Symbol = point30;
                    break;

                // Ids 31 to 47 form the "Travel" group. Most single symbols here use a DodgerBlue
                // fill with a black 1-unit outline.
                case 31:
                    item.Name = "Airplane 1";
                    item.Description = "Airplane symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point31 = new SymbolPointSimple();
                    point31.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point31.DrawPen = new Pen(Color.Black, 1);
                    point31.Style = GenericPointStyles.AIRPLANE1;
                    item.Symbol = point31;
                    break;

                case 32:
                    item.Name = "Airplane 2";
                    item.Description = "Airliner symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point32 = new SymbolPointSimple();
                    point32.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point32.DrawPen = new Pen(Color.Black, 1);
                    point32.Style = GenericPointStyles.AIRPLANE2;
                    item.Symbol = point32;
                    break;

                // This is a DodgerBlue square with a white AIRPLANE2 at Scale 0.8. No offset is
                // set, so the overlay keeps the base's anchor.
                case 33:
                    item.Name = "Airport";
                    item.Description = "Airport symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point33 = new SymbolPointSimple();
                    point33.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point33.DrawPen = new Pen(Color.Black, 1);
                    point33.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point33i = new SymbolPointSimple();
                    point33i.DrawBrush = new SolidBrush(Color.White);
                    point33i.DrawPen = new Pen(Color.White, 1);
                    point33i.Style = GenericPointStyles.AIRPLANE2;
                    point33i.Scale = 0.8;
                    point33i.Locked = true;
                    SymbolPointStack stackP33 = new SymbolPointStack();
                    stackP33.Symbols.Add(point33);
                    stackP33.Symbols.Add(point33i);
                    item.Symbol = stackP33;
                    break;

                case 34:
                    item.Name = "Car 1";
                    item.Description = "Car symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point34 = new SymbolPointSimple();
                    point34.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point34.DrawPen = new Pen(Color.Black, 1);
                    point34.Style = GenericPointStyles.CAR1;
                    item.Symbol = point34;
                    break;

                case 35:
                    item.Name = "Car 2";
                    item.Description = "Car symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point35 = new SymbolPointSimple();
                    point35.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point35.DrawPen = new Pen(Color.Black, 1);
                    point35.Style = GenericPointStyles.CAR2;
                    item.Symbol = point35;
                    break;

                // This places a white CAR1 at Scale 0.7 inside a yellow circle. "Bus station" (38)
                // uses the same layout with the BUS style.
                case 36:
                    item.Name = "Car rental";
                    item.Description = "Airport symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point36 = new SymbolPointSimple();
                    point36.DrawBrush = new SolidBrush(Color.Yellow);
                    point36.DrawPen = new Pen(Color.Black, 1);
                    point36.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point36i = new SymbolPointSimple();
                    point36i.DrawBrush = new SolidBrush(Color.White);
                    point36i.DrawPen = new Pen(Color.Black, 1);
                    point36i.Style = GenericPointStyles.CAR1;
                    point36i.Scale = 0.7;
                    point36i.Locked = true;
                    SymbolPointStack stackP36 = new SymbolPointStack();
                    stackP36.Symbols.Add(point36);
                    stackP36.Symbols.Add(point36i);
                    item.Symbol = stackP36;
                    break;

                case 37:
                    item.Name = "Bus";
                    item.Description = "Bus symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point37 = new SymbolPointSimple();
                    point37.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point37.DrawPen = new Pen(Color.Black, 1);
                    point37.Style = GenericPointStyles.BUS;
                    item.Symbol = point37;
                    break;

                case 38:
                    item.Name = "Bus station";
                    item.Description = "Bus station symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point38 = new SymbolPointSimple();
                    point38.DrawBrush = new SolidBrush(Color.Yellow);
                    point38.DrawPen = new Pen(Color.Black, 1);
                    point38.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point38i = new SymbolPointSimple();
                    point38i.DrawBrush = new SolidBrush(Color.White);
                    point38i.DrawPen = new Pen(Color.Black, 1);
                    point38i.Style = GenericPointStyles.BUS;
                    point38i.Scale = 0.7;
                    point38i.Locked = true;
                    SymbolPointStack stackP38 = new SymbolPointStack();
                    stackP38.Symbols.Add(point38);
                    stackP38.Symbols.Add(point38i);
                    item.Symbol = stackP38;
                    break;

                case 39:
                    item.Name = "Train";
                    item.Description = "Train symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point39 = new SymbolPointSimple();
                    point39.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point39.DrawPen = new Pen(Color.Black, 1);
                    point39.Style = GenericPointStyles.TRAIN;
                    item.Symbol = point39;
                    break;

                // The square base matches "Airport", but the TRAIN overlay is larger, at Scale
                // 0.9, and has a black outline instead of a white one.
                case 40:
                    item.Name = "Train station";
                    item.Description = "Train station symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point40 = new SymbolPointSimple();
                    point40.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point40.DrawPen = new Pen(Color.Black, 1);
                    point40.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point40i = new SymbolPointSimple();
                    point40i.DrawBrush = new SolidBrush(Color.White);
                    point40i.DrawPen = new Pen(Color.Black, 1);
                    point40i.Style = GenericPointStyles.TRAIN;
                    point40i.Scale = 0.9;
                    point40i.Locked = true;
                    SymbolPointStack stackP40 = new SymbolPointStack();
                    stackP40.Symbols.Add(point40);
                    stackP40.Symbols.Add(point40i);
                    item.Symbol = stackP40;
                    break;

                // Both layers use full scale: a blue HIGHWAYSHAPE1 and a red HIGHWAYSHAPE2, each
                // with a white outline. Only the second is Locked.
                case 41:
                    item.Name = "Highway 1";
                    item.Description = "Highway or an interstate shield symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point41 = new SymbolPointSimple();
                    point41.DrawBrush = new SolidBrush(Color.Blue);
                    point41.DrawPen = new Pen(Color.White, 1);
                    point41.Style = GenericPointStyles.HIGHWAYSHAPE1;
                    SymbolPointSimple point41i = new SymbolPointSimple();
                    point41i.DrawBrush = new SolidBrush(Color.Red);
                    point41i.DrawPen = new Pen(Color.White, 1);
                    point41i.Style = GenericPointStyles.HIGHWAYSHAPE2;
                    point41i.Locked = true;
                    SymbolPointStack stackP41 = new SymbolPointStack();
                    stackP41.Symbols.Add(point41);
                    stackP41.Symbols.Add(point41i);
                    item.Symbol = stackP41;
                    break;

                // The same two shapes are drawn entirely in black, and neither Scale nor Locked is
                // set on the second layer, unlike "Highway 1".
                case 42:
                    item.Name = "Highway 2";
                    item.Description = "Highway or an interstate shield symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point42 = new SymbolPointSimple();
                    point42.DrawBrush = new SolidBrush(Color.Black);
                    point42.DrawPen = new Pen(Color.Black, 1);
                    point42.Style = GenericPointStyles.HIGHWAYSHAPE1;
                    SymbolPointSimple point42i = new SymbolPointSimple();
                    point42i.DrawBrush = new SolidBrush(Color.Black);
                    point42i.DrawPen = new Pen(Color.Black, 1);
                    point42i.Style = GenericPointStyles.HIGHWAYSHAPE2;
                    SymbolPointStack stackP42 = new SymbolPointStack();
                    stackP42.Symbols.Add(point42);
                    stackP42.Symbols.Add(point42i);
                    item.Symbol = stackP42;
                    break;

                // "Picnic area", "Scenery" and "Campground" all use a square base with a white
                // overlay. The base is green for the first two and DodgerBlue for the campground.
                case 43:
                    item.Name = "Picnic area";
                    item.Description = "Outdoor picnic location symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point43 = new SymbolPointSimple();
                    point43.DrawBrush = new SolidBrush(Color.Green);
                    point43.DrawPen = new Pen(Color.Black, 1);
                    point43.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point43i = new SymbolPointSimple();
                    point43i.DrawBrush = new SolidBrush(Color.White);
                    point43i.DrawPen = new Pen(Color.White, 1);
                    point43i.Style = GenericPointStyles.RESTAREA;
                    point43i.Scale = 0.9;
                    point43i.Locked = true;
                    SymbolPointStack stackP43 = new SymbolPointStack();
                    stackP43.Symbols.Add(point43);
                    stackP43.Symbols.Add(point43i);
                    item.Symbol = stackP43;
                    break;

                case 44:
                    item.Name = "Scenery";
                    item.Description = "A scenery observation point";
                    item.Group = "Travel";
                    SymbolPointSimple point44 = new SymbolPointSimple();
                    point44.DrawBrush = new SolidBrush(Color.Green);
                    point44.DrawPen = new Pen(Color.Black, 1);
                    point44.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point44i = new SymbolPointSimple();
                    point44i.DrawBrush = new SolidBrush(Color.White);
                    point44i.DrawPen = new Pen(Color.Black, 1);
                    // MOUNTAINS is also used by "Ski" (63), where the base square is black instead
                    // of green.
                    point44i.Style = GenericPointStyles.MOUNTAINS;
                    point44i.Locked = true;
                    SymbolPointStack stackP44 = new SymbolPointStack();
                    stackP44.Symbols.Add(point44);
                    stackP44.Symbols.Add(point44i);
                    item.Symbol = stackP44;
                    break;

                case 45:
                    item.Name = "Campground";
                    item.Description = "Camping location";
                    item.Group = "Travel";
                    SymbolPointSimple point45 = new SymbolPointSimple();
                    point45.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point45.DrawPen = new Pen(Color.Black, 1);
                    point45.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point45i = new SymbolPointSimple();
                    point45i.DrawBrush = new SolidBrush(Color.White);
                    point45i.DrawPen = new Pen(Color.White, 1);
                    point45i.Style = GenericPointStyles.CAMPGROUND;
                    point45i.Scale = 0.7;
                    point45i.Locked = true;
                    SymbolPointStack stackP45 = new SymbolPointStack();
                    stackP45.Symbols.Add(point45);
                    stackP45.Symbols.Add(point45i);
                    item.Symbol = stackP45;
                    break;

                // A HOUSE2 base carries a white H at 0.5 with a transparent pen. "Hospital" (69)
                // uses the same overlay on a square base.
                case 46:
                    item.Name = "Hotel";
                    item.Description = "Hotel";
                    item.Group = "Travel";
                    SymbolPointSimple point46 = new SymbolPointSimple();
                    point46.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point46.DrawPen = new Pen(Color.Black, 1);
                    point46.Style = GenericPointStyles.HOUSE2;
                    SymbolPointSimple point46i = new SymbolPointSimple();
                    point46i.DrawBrush = new SolidBrush(Color.White);
                    point46i.DrawPen = Pens.Transparent;
                    point46i.Style = GenericPointStyles.H;
                    point46i.Scale = 0.5;
                    point46i.Locked = true;
                    SymbolPointStack stackP46 = new SymbolPointStack();
                    stackP46.Symbols.Add(point46);
                    stackP46.Symbols.Add(point46i);
                    item.Symbol = stackP46;
                    break;

                // This is a three-layer stack: a WhiteSmoke square, a blue wave at Scale 0.9, and
                // a yellow umbrella at Scale 0.75 outlined with the shared Pens.Black. Both
                // overlays are Locked.
                case 47:
                    item.Name = "Beach";
                    item.Description = "Beach symbol";
                    item.Group = "Travel";
                    SymbolPointSimple point47 = new SymbolPointSimple();
                    point47.DrawBrush = new SolidBrush(Color.WhiteSmoke);
                    point47.DrawPen = new Pen(Color.Black, 1);
                    point47.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point47i = new SymbolPointSimple();
                    point47i.DrawPen = new Pen(Color.Blue, 2);
                    point47i.Style = GenericPointStyles.WAVE1;
                    point47i.Scale = 0.9;
                    point47i.Locked = true;
                    SymbolPointSimple point47ii = new SymbolPointSimple();
                    point47ii.DrawBrush = new SolidBrush(Color.Yellow);
                    point47ii.DrawPen = Pens.Black;
                    point47ii.Style = GenericPointStyles.UMBRELLA;
                    point47ii.Scale = 0.75;
                    point47ii.Locked = true;
                    SymbolPointStack stackP47 = new SymbolPointStack();
                    stackP47.Symbols.Add(point47);
                    stackP47.Symbols.Add(point47i);
                    stackP47.Symbols.Add(point47ii);
                    item.Symbol = stackP47;
                    break;

                // Ids 48 to 59 form the "Leisure" group. Each is a base shape with a white overlay
                // at Scale 0.7 or 0.8. The food and drink entries (48 to 51) use green squares, 52
                // to 56 and 58 to 59 use red squares, and "Concert" uses an orange circle.
                case 48:
                    item.Name = "Restaurant";
                    item.Description = "Dining location";
                    item.Group = "Leisure";
                    SymbolPointSimple point48 = new SymbolPointSimple();
                    point48.DrawBrush = new SolidBrush(Color.Green);
                    point48.DrawPen = new Pen(Color.Black, 1);
                    point48.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point48i = new SymbolPointSimple();
                    point48i.DrawBrush = new SolidBrush(Color.White);
                    point48i.DrawPen = Pens.Transparent;
                    point48i.Style = GenericPointStyles.DINING;
                    point48i.Scale = 0.7;
                    point48i.Locked = true;
                    SymbolPointStack stackP48 = new SymbolPointStack();
                    stackP48.Symbols.Add(point48);
                    stackP48.Symbols.Add(point48i);
                    item.Symbol = stackP48;
                    break;

                case 49:
                    item.Name = "Fast food";
                    item.Description = "Fast food dining location";
                    item.Group = "Leisure";
                    SymbolPointSimple point49 = new SymbolPointSimple();
                    point49.DrawBrush = new SolidBrush(Color.Green);
                    point49.DrawPen = new Pen(Color.Black, 1);
                    point49.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point49i = new SymbolPointSimple();
                    point49i.DrawBrush = new SolidBrush(Color.White);
                    // With a transparent pen, only the white fill of the DINING and FASTFOOD
                    // overlays shows. The later shop entries use Pens.White instead, which adds a
                    // matching white outline.
                    point49i.DrawPen = Pens.Transparent;
                    point49i.Style = GenericPointStyles.FASTFOOD;
                    point49i.Scale = 0.8;
                    point49i.Locked = true;
                    SymbolPointStack stackP49 = new SymbolPointStack();
                    stackP49.Symbols.Add(point49);
                    stackP49.Symbols.Add(point49i);
                    item.Symbol = stackP49;
                    break;

                case 50:
                    item.Name = "Coffee shop";
                    item.Description = "Coffee shop symbol";
                    item.Group = "Leisure";
                    SymbolPointSimple point50 = new SymbolPointSimple();
                    point50.DrawBrush = new SolidBrush(Color.Green);
                    point50.DrawPen = new Pen(Color.Black, 1);
                    point50.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point50i = new SymbolPointSimple();
                    point50i.DrawBrush = new SolidBrush(Color.White);
                    point50i.DrawPen = Pens.Transparent;
                    point50i.Style = GenericPointStyles.MUG;
                    point50i.Scale = 0.8;
                    point50i.Locked = true;
                    SymbolPointStack stackP50 = new SymbolPointStack();
                    stackP50.Symbols.Add(point50);
                    stackP50.Symbols.Add(point50i);
                    item.Symbol = stackP50;
                    break;

                case 51:
                    item.Name = "Pub";
                    item.Description = "Bars and nightclubs";
                    item.Group = "Leisure";
                    SymbolPointSimple point51 = new SymbolPointSimple();
                    point51.DrawBrush = new SolidBrush(Color.Green);
                    point51.DrawPen = new Pen(Color.Black, 1);
                    point51.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point51i = new SymbolPointSimple();
                    point51i.DrawBrush = new SolidBrush(Color.White);
                    point51i.DrawPen = Pens.Transparent;
                    point51i.Style = GenericPointStyles.PUB;
                    point51i.Scale = 0.7;
                    point51i.Locked = true;
                    SymbolPointStack stackP51 = new SymbolPointStack();
                    stackP51.Symbols.Add(point51);
                    stackP51.Symbols.Add(point51i);
                    item.Symbol = stackP51;
                    break;

                case 52:
                    item.Name = "Shopping";
                    item.Description = "Shopping area";
                    item.Group = "Leisure";
                    SymbolPointSimple point52 = new SymbolPointSimple();
                    point52.DrawBrush = new SolidBrush(Color.Red);
                    point52.DrawPen = new Pen(Color.Black, 1);
                    point52.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point52i = new SymbolPointSimple();
                    point52i.DrawBrush = new SolidBrush(Color.White);
                    point52i.DrawPen = Pens.Transparent;
                    point52i.Style = GenericPointStyles.SHOPPING;
                    point52i.Scale = 0.7;
                    point52i.Locked = true;
                    SymbolPointStack stackP52 = new SymbolPointStack();
                    stackP52.Symbols.Add(point52);
                    stackP52.Symbols.Add(point52i);
                    item.Symbol = stackP52;
                    break;

                case 53:
                    // This reuses the MUSIC style from id 16 as a white overlay. "Concert" (57)
                    // uses it again on an orange circle.
                    item.Name = "Music store";
                    item.Description = "Music and media shopping location";
                    item.Group = "Leisure";
                    SymbolPointSimple point53 = new SymbolPointSimple();
                    point53.DrawBrush = new SolidBrush(Color.Red);
                    point53.DrawPen = new Pen(Color.Black, 1);
                    point53.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point53i = new SymbolPointSimple();
                    point53i.DrawBrush = new SolidBrush(Color.White);
                    point53i.DrawPen = Pens.White;
                    point53i.Style = GenericPointStyles.MUSIC;
                    point53i.Scale = 0.7;
                    point53i.Locked = true;
                    SymbolPointStack stackP53 = new SymbolPointStack();
                    stackP53.Symbols.Add(point53);
                    stackP53.Symbols.Add(point53i);
                    item.Symbol = stackP53;
                    break;

                case 54:
                    item.Name = "Tech store";
                    item.Description = "Technology shopping location";
                    item.Group = "Leisure";
                    SymbolPointSimple point54 = new SymbolPointSimple();
                    point54.DrawBrush = new SolidBrush(Color.Red);
                    point54.DrawPen = new Pen(Color.Black, 1);
                    point54.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point54i = new SymbolPointSimple();
                    point54i.DrawBrush = new SolidBrush(Color.White);
                    point54i.DrawPen = Pens.White;
                    point54i.Style = GenericPointStyles.COMPUTER;
                    point54i.Scale = 0.7;
                    point54i.Locked = true;
                    SymbolPointStack stackP54 = new SymbolPointStack();
                    stackP54.Symbols.Add(point54);
                    stackP54.Symbols.Add(point54i);
                    item.Symbol = stackP54;
                    break;

                case 55:
                    item.Name = "Book store";
                    item.Description = "Book store symbol";
                    item.Group = "Leisure";
                    SymbolPointSimple point55 = new SymbolPointSimple();
                    point55.DrawBrush = new SolidBrush(Color.Red);
                    point55.DrawPen = new Pen(Color.Black, 1);
                    point55.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point55i = new SymbolPointSimple();
                    point55i.DrawBrush = new SolidBrush(Color.White);
                    point55i.DrawPen = Pens.White;
                    point55i.Style = GenericPointStyles.BOOK;
                    point55i.Scale = 0.8;
                    point55i.Locked = true;
                    SymbolPointStack stackP55 = new SymbolPointStack();
                    stackP55.Symbols.Add(point55);
                    stackP55.Symbols.Add(point55i);
                    item.Symbol = stackP55;
                    break;

                case 56:
                    item.Name = "Cinema";
                    item.Description = "Movie theatre symbol";
                    item.Group = "Leisure";
                    SymbolPointSimple point56 = new SymbolPointSimple();
                    point56.DrawBrush = new SolidBrush(Color.Red);
                    point56.DrawPen = new Pen(Color.Black, 1);
                    point56.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point56i = new SymbolPointSimple();
                    point56i.DrawBrush = new SolidBrush(Color.White);
                    point56i.DrawPen = Pens.White;
                    point56i.Style = GenericPointStyles.CINEMA;
                    point56i.Scale = 0.7;
                    point56i.Locked = true;
                    SymbolPointStack stackP56 = new SymbolPointStack();
                    stackP56.Symbols.Add(point56);
                    stackP56.Symbols.Add(point56i);
                    item.Symbol = stackP56;
                    break;

                case 57:
                    item.Name = "Concert";
                    item.Description = "Musical event location";
                    item.Group = "Leisure";
                    SymbolPointSimple point57 = new SymbolPointSimple();
                    point57.DrawBrush = new SolidBrush(Color.Orange);
                    point57.DrawPen = new Pen(Color.Black, 1);
                    point57.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point57i = new SymbolPointSimple();
                    point57i.DrawBrush = new SolidBrush(Color.White);
                    point57i.DrawPen = Pens.White;
                    point57i.Style = GenericPointStyles.MUSIC;
                    point57i.Scale = 0.7;
                    point57i.Locked = true;
                    SymbolPointStack stackP57 = new SymbolPointStack();
                    stackP57.Symbols.Add(point57);
                    stackP57.Symbols.Add(point57i);
                    item.Symbol = stackP57;
                    break;

                // The overlay's brush is red, the same colour as the base square, and only its
                // white pen separates it from the background.
                case 58:
                    item.Name = "Spa";
                    item.Description = "Health spa location";
                    item.Group = "Leisure";
                    SymbolPointSimple point58 = new SymbolPointSimple();
                    point58.DrawBrush = new SolidBrush(Color.Red);
                    point58.DrawPen = new Pen(Color.Black, 1);
                    point58.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point58i = new SymbolPointSimple();
                    point58i.DrawBrush = new SolidBrush(Color.Red);
                    point58i.DrawPen = new Pen(Color.White, 1);
                    point58i.Style = GenericPointStyles.SPA;
                    point58i.Scale = 0.7;
                    point58i.Locked = true;
                    SymbolPointStack stackP58 = new SymbolPointStack();
                    stackP58.Symbols.Add(point58);
                    stackP58.Symbols.Add(point58i);
                    item.Symbol = stackP58;
                    break;

                // SPADE appears here on a red square and again in "Gambling event" (66) on an
                // orange circle with a black outline.
                case 59:
                    item.Name = "Casino";
                    item.Description = "Gambling establishment";
                    item.Group = "Leisure";
                    SymbolPointSimple point59 = new SymbolPointSimple();
                    point59.DrawBrush = new SolidBrush(Color.Red);
                    point59.DrawPen = new Pen(Color.Black, 1);
                    point59.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point59i = new SymbolPointSimple();
                    point59i.DrawBrush = new SolidBrush(Color.White);
                    point59i.DrawPen = new Pen(Color.White, 1);
                    point59i.Style = GenericPointStyles.SPADE;
                    point59i.Scale = 0.7;
                    point59i.Locked = true;
                    SymbolPointStack stackP59 = new SymbolPointStack();
                    stackP59.Symbols.Add(point59);
                    stackP59.Symbols.Add(point59i);
                    item.Symbol = stackP59;
                    break;

                // Ids 60 to 66 form the "Sport" group. Each has a black base square with a yellow
                // outline, apart from "Gambling event", and the overlays are white.
                case 60:
                    item.Name = "Gym";
                    item.Description = "Gym symbol";
                    item.Group = "Sport";
                    SymbolPointSimple point60 = new SymbolPointSimple();
                    point60.DrawBrush = new SolidBrush(Color.Black);
                    point60.DrawPen = new Pen(Color.Yellow, 1);
                    point60.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point60i = new SymbolPointSimple();
                    point60i.DrawBrush = new SolidBrush(Color.White);
                    point60i.DrawPen = new Pen(Color.White, 1);
                    point60i.Style = GenericPointStyles.DUMBBELL;
                    point60i.Scale = 0.8;
                    point60i.Locked = true;
                    SymbolPointStack stackP60 = new SymbolPointStack();
                    stackP60.Symbols.Add(point60);
                    stackP60.Symbols.Add(point60i);
                    item.Symbol = stackP60;
                    break;

                // This has three layers. A white flag is shrunk to 0.48 and moved by OffsetY = -3,
                // and the stadium is shrunk to 0.8 and moved by OffsetY = 5. The opposite offsets
                // put the flag above the stadium inside the same square.
                case 61:
                    item.Name = "Stadium";
                    item.Description = "Sporting stadium location";
                    item.Group = "Sport";
                    SymbolPointSimple point61 = new SymbolPointSimple();
                    point61.DrawBrush = new SolidBrush(Color.Black);
                    point61.DrawPen = new Pen(Color.Yellow, 1);
                    point61.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point61i = new SymbolPointSimple();
                    point61i.DrawBrush = new SolidBrush(Color.White);
                    point61i.DrawPen = new Pen(Color.White, 1);
                    point61i.Style = GenericPointStyles.FLAG;
                    point61i.Scale = 0.48;
                    point61i.OffsetY = -3;
                    point61i.Locked = true;
                    SymbolPointSimple point61ii = new SymbolPointSimple();
                    point61ii.DrawBrush = new SolidBrush(Color.White);
                    point61ii.DrawPen = new Pen(Color.Black, 1);
                    point61ii.Style = GenericPointStyles.STADIUM;
                    point61ii.Scale = 0.8;
                    point61ii.OffsetY = 5;
                    point61ii.Locked = true;
                    SymbolPointStack stackP61 = new SymbolPointStack();
                    stackP61.Symbols.Add(point61);
                    stackP61.Symbols.Add(point61i);
                    stackP61.Symbols.Add(point61ii);
                    item.Symbol = stackP61;
                    break;

                case 62:
                    item.Name = "Extreme";
                    item.Description = "Extreme sport location";
                    item.Group = "Sport";
                    SymbolPointSimple point62 = new SymbolPointSimple();
                    point62.DrawBrush = new SolidBrush(Color.Black);
                    point62.DrawPen = new Pen(Color.Yellow, 1);
                    point62.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point62i = new SymbolPointSimple();
                    point62i.DrawBrush = new SolidBrush(Color.White);
                    point62i.DrawPen = new Pen(Color.Black, 1);
                    point62i.Style = GenericPointStyles.RAMP;
                    // No Scale is set, so the RAMP overlay uses the default scale of
                    // SymbolPointSimple. "Ski" (63) is built the same way.
                    point62i.Locked = true;
                    SymbolPointStack stackP62 = new SymbolPointStack();
                    stackP62.Symbols.Add(point62);
                    stackP62.Symbols.Add(point62i);
                    item.Symbol = stackP62;
                    break;

                case 63:
                    item.Name = "Ski";
                    item.Description = "Skiing resort or trails";
                    item.Group = "Sport";
                    SymbolPointSimple point63 = new SymbolPointSimple();
                    point63.DrawBrush = new SolidBrush(Color.Black);
                    point63.DrawPen = new Pen(Color.Yellow, 1);
                    point63.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point63i = new SymbolPointSimple();
                    point63i.DrawBrush = new SolidBrush(Color.White);
                    point63i.DrawPen = new Pen(Color.Black, 1);
                    point63i.Style = GenericPointStyles.MOUNTAINS;
                    point63i.Locked = true;
                    SymbolPointStack stackP63 = new SymbolPointStack();
                    stackP63.Symbols.Add(point63);
                    stackP63.Symbols.Add(point63i);
                    item.Symbol = stackP63;
                    break;

                // The club is at Scale 0.8, and a small white circle at Scale 0.2 is shifted by -4
                // on both axes, up and to the left of the anchor in screen coordinates.
                case 64:
                    item.Name = "Golf";
                    item.Description = "Golf course";
                    item.Group = "Sport";
                    SymbolPointSimple point64 = new SymbolPointSimple();
                    point64.DrawBrush = new SolidBrush(Color.Black);
                    point64.DrawPen = new Pen(Color.Yellow, 1);
                    point64.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point64i = new SymbolPointSimple();
                    point64i.DrawBrush = new SolidBrush(Color.White);
                    point64i.DrawPen = new Pen(Color.White, 1);
                    point64i.Style = GenericPointStyles.GOLFCLUB;
                    point64i.Scale = 0.8;
                    point64i.Locked = true;
                    SymbolPointSimple point64ii = new SymbolPointSimple();
                    point64ii.DrawBrush = new SolidBrush(Color.White);
                    point64ii.DrawPen = new Pen(Color.Black, 1);
                    point64ii.Style = GenericPointStyles.CIRCLE1;
                    point64ii.Scale = 0.2;
                    point64ii.OffsetX = -4;
                    point64ii.OffsetY = -4;
                    point64ii.Locked = true;
                    SymbolPointStack stackP64 = new SymbolPointStack();
                    stackP64.Symbols.Add(point64);
                    stackP64.Symbols.Add(point64i);
                    stackP64.Symbols.Add(point64ii);
                    item.Symbol = stackP64;
                    break;

                case 65:
                    item.Name = "Fishing";
                    item.Description = "Fishing spot or tournament";
                    item.Group = "Sport";
                    SymbolPointSimple point65 = new SymbolPointSimple();
                    point65.DrawBrush = new SolidBrush(Color.Black);
                    point65.DrawPen = new Pen(Color.Yellow, 1);
                    point65.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point65i = new SymbolPointSimple();
                    point65i.DrawBrush = new SolidBrush(Color.White);
                    point65i.DrawPen = new Pen(Color.Black, 1);
                    point65i.Style = GenericPointStyles.FISH;
                    point65i.Scale = 0.8;
                    point65i.Locked = true;
                    SymbolPointStack stackP65 = new SymbolPointStack();
                    stackP65.Symbols.Add(point65);
                    stackP65.Symbols.Add(point65i);
                    item.Symbol = stackP65;
                    break;

                // This entry sits in the "Sport" group although its base is an orange circle with
                // a black outline, like "Concert", rather than the yellow-edged black square of
                // the others.
                case 66:
                    item.Name = "Gambling event";
                    item.Description = "Gambling event such as a poker tournament";
                    item.Group = "Sport";
                    SymbolPointSimple point66 = new SymbolPointSimple();
                    point66.DrawBrush = new SolidBrush(Color.Orange);
                    point66.DrawPen = new Pen(Color.Black, 1);
                    point66.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point66i = new SymbolPointSimple();
                    point66i.DrawBrush = new SolidBrush(Color.White);
                    point66i.DrawPen = Pens.Black;
                    point66i.Style = GenericPointStyles.SPADE;
                    point66i.Scale = 0.7;
                    point66i.Locked = true;
                    SymbolPointStack stackP66 = new SymbolPointStack();
                    stackP66.Symbols.Add(point66);
                    stackP66.Symbols.Add(point66i);
                    item.Symbol = stackP66;
                    break;

                // Ids 67 to 74 form the "Places & Facilities" group. House, Library, Postoffice
                // and School are single shapes, and the rest are stacks.
                case 67:
                    item.Name = "House";
                    item.Description = "House symbol";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point67 = new SymbolPointSimple();
                    point67.DrawBrush = new SolidBrush(Color.Red);
                    point67.DrawPen = new Pen(Color.Black, 1);
                    point67.Style = GenericPointStyles.HOUSE1;
                    item.Symbol = point67;
                    break;

                case 68:
                    item.Name = "Bank";
                    item.Description = "Financial institute location";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point68 = new SymbolPointSimple();
                    point68.DrawBrush = new SolidBrush(Color.WhiteSmoke);
                    point68.DrawPen = new Pen(Color.Black, 1);
                    point68.Style = GenericPointStyles.HOUSE1;
                    // The dollar overlay has a 2-wide black pen and no brush, scaled to 0.6 inside
                    // the WhiteSmoke HOUSE1 base.
                    SymbolPointSimple point68i = new SymbolPointSimple();
                    point68i.DrawPen = new Pen(Color.Black, 2);
                    point68i.Style = GenericPointStyles.DOLLAR;
                    point68i.Scale = 0.6;
                    point68i.Locked = true;
                    SymbolPointStack stackP68 = new SymbolPointStack();
                    stackP68.Symbols.Add(point68);
                    stackP68.Symbols.Add(point68i);
                    item.Symbol = stackP68;
                    break;

                case 69:
                    item.Name = "Hospital";
                    item.Description = "Hospital";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point69 = new SymbolPointSimple();
                    point69.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point69.DrawPen = new Pen(Color.Black, 1);
                    point69.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point69i = new SymbolPointSimple();
                    point69i.DrawBrush = new SolidBrush(Color.White);
                    point69i.DrawPen = Pens.Transparent;
                    point69i.Style = GenericPointStyles.H;
                    point69i.Scale = 0.5;
                    point69i.Locked = true;
                    SymbolPointStack stackP69 = new SymbolPointStack();
                    stackP69.Symbols.Add(point69);
                    stackP69.Symbols.Add(point69i);
                    item.Symbol = stackP69;
                    break;

                // The base square has a transparent fill, so only its outline frames the white
                // BUILDING at 0.8. The overlay is not marked Locked here.
                case 70:
                    item.Name = "Government";
                    item.Description = "General government services symbol";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point70 = new SymbolPointSimple();
                    point70.DrawBrush = Brushes.Transparent;
                    point70.DrawPen = new Pen(Color.Black, 1);
                    point70.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point70i = new SymbolPointSimple();
                    point70i.DrawBrush = new SolidBrush(Color.White);
                    point70i.DrawPen = new Pen(Color.Black, 1);
                    point70i.Style = GenericPointStyles.BUILDING;
                    point70i.Scale = 0.8;
                    SymbolPointStack stackP70 = new SymbolPointStack();
                    stackP70.Symbols.Add(point70);
                    stackP70.Symbols.Add(point70i);
                    item.Symbol = stackP70;
                    break;

                case 71:
                    item.Name = "Library";
                    item.Description = "Library";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point71 = new SymbolPointSimple();
                    point71.DrawBrush = new SolidBrush(Color.Red);
                    point71.DrawPen = new Pen(Color.Black, 1);
                    // BUILDING is the same style as the overlay in "Government" (70), used here at
                    // full size with a red fill.
                    point71.Style = GenericPointStyles.BUILDING;
                    item.Symbol = point71;
                    break;

                case 72:
                    item.Name = "Postoffice";
                    item.Description = "Postoffice";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point72 = new SymbolPointSimple();
                    point72.DrawBrush = new SolidBrush(Color.Yellow);
                    point72.DrawPen = new Pen(Color.Black, 1);
                    point72.Style = GenericPointStyles.POSTOFFICE;
                    item.Symbol = point72;
                    break;

                case 73:
                    item.Name = "School";
                    item.Description = "School";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point73 = new SymbolPointSimple();
                    point73.DrawBrush = new SolidBrush(Color.DodgerBlue);
                    point73.DrawPen = new Pen(Color.Black, 1);
                    point73.Style = GenericPointStyles.SCHOOL;
                    item.Symbol = point73;
                    break;

                // The WAVE2 overlay gets only a white 3-wide pen, with no brush, and is scaled to
                // 0.8 on a blue square. It is not marked Locked.
                case 74:
                    item.Name = "Marina";
                    item.Description = "Marine docking location";
                    item.Group = "Places & Facilities";
                    SymbolPointSimple point74 = new SymbolPointSimple();
                    point74.DrawBrush = new SolidBrush(Color.Blue);
                    point74.DrawPen = new Pen(Color.Black, 1);
                    point74.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point74i = new SymbolPointSimple();
                    point74i.DrawPen = new Pen(Color.White, 3);
                    point74i.Style = GenericPointStyles.WAVE2;
                    point74i.Scale = 0.8;
                    SymbolPointStack stackP74 = new SymbolPointStack();
                    stackP74.Symbols.Add(point74);
                    stackP74.Symbols.Add(point74i);
                    item.Symbol = stackP74;
                    break;

                // Ids 75 to 78 form the "Warning symbols" group. The two danger signs put a black
                // EXCLAMATION at Scale 0.7 inside a triangle, and neither overlay is Locked.
                case 75:
                    item.Name = "Danger 1";
                    item.Description = "Danger sign";
                    item.Group = "Warning symbols";
                    SymbolPointSimple point75 = new SymbolPointSimple();
                    point75.DrawBrush = new SolidBrush(Color.Yellow);
                    point75.DrawPen = new Pen(Color.Black, 1);
                    point75.Style = GenericPointStyles.TRIANGLE;
                    SymbolPointSimple point75i = new SymbolPointSimple();
                    point75i.DrawBrush = new SolidBrush(Color.Black);
                    point75i.DrawPen = Pens.Transparent;
                    point75i.Style = GenericPointStyles.EXCLAMATION;
                    point75i.Scale = 0.7;
                    SymbolPointStack stackP75 = new SymbolPointStack();
                    stackP75.Symbols.Add(point75);
                    stackP75.Symbols.Add(point75i);
                    item.Symbol = stackP75;
                    break;

                // This has the same overlay as "Danger 1", but the triangle is white with a 2-wide
                // red outline instead of yellow with black.
                case 76:
                    item.Name = "Danger 2";
                    item.Description = "Danger sign";
                    item.Group = "Warning symbols";
                    SymbolPointSimple point76 = new SymbolPointSimple();
                    point76.DrawBrush = new SolidBrush(Color.White);
                    point76.DrawPen = new Pen(Color.Red, 2);
                    point76.Style = GenericPointStyles.TRIANGLE;
                    SymbolPointSimple point76i = new SymbolPointSimple();
                    point76i.DrawBrush = new SolidBrush(Color.Black);
                    point76i.DrawPen = Pens.Transparent;
                    point76i.Style = GenericPointStyles.EXCLAMATION;
                    point76i.Scale = 0.7;
                    SymbolPointStack stackP76 = new SymbolPointStack();
                    stackP76.Symbols.Add(point76);
                    stackP76.Symbols.Add(point76i);
                    item.Symbol = stackP76;
                    break;

                // This is a three-layer stack: a yellow circle with a red outline, a full-size red
                // NUKE, and a red centre circle at Scale 0.3 ringed by a 2-wide yellow pen. The
                // two upper layers are Locked.
                case 77:
                    item.Name = "Nuclear 1";
                    item.Description = "Nuclear site";
                    item.Group = "Warning symbols";
                    SymbolPointSimple point77 = new SymbolPointSimple();
                    point77.DrawBrush = new SolidBrush(Color.Yellow);
                    point77.DrawPen = new Pen(Color.Red, 1);
                    point77.Style = GenericPointStyles.CIRCLE1;
                    SymbolPointSimple point77i = new SymbolPointSimple();
                    point77i.DrawBrush = new SolidBrush(Color.Red);
                    point77i.DrawPen = Pens.Transparent;
                    point77i.Style = GenericPointStyles.NUKE;
                    point77i.Locked = true;
                    SymbolPointSimple point77ii = new SymbolPointSimple();
                    point77ii.DrawBrush = new SolidBrush(Color.Red);
                    point77ii.DrawPen = new Pen(Color.Yellow, 2);
                    point77ii.Style = GenericPointStyles.CIRCLE1;
                    point77ii.Scale = 0.3;
                    point77ii.Locked = true;
                    SymbolPointStack stackP77 = new SymbolPointStack();
                    stackP77.Symbols.Add(point77);
                    stackP77.Symbols.Add(point77i);
                    stackP77.Symbols.Add(point77ii);
                    item.Symbol = stackP77;
                    break;

                // This is the last point entry: a yellow square with a yellow outline and a black
                // NUKE on top.
                case 78:
                    item.Name = "Nuclear 2";
                    item.Description = "Nuclear site";
                    item.Group = "Warning symbols";
                    SymbolPointSimple point78 = new SymbolPointSimple();
                    point78.DrawBrush = new SolidBrush(Color.Yellow);
                    point78.DrawPen = new Pen(Color.Yellow, 1);
                    point78.Style = GenericPointStyles.SQUARE;
                    SymbolPointSimple point78i = new SymbolPointSimple();
                    point78i.DrawBrush = new SolidBrush(Color.Black);
                    point78i.DrawPen = new Pen(Color.Black, 1);
                    point78i.Style = GenericPointStyles.NUKE;
                    point78i.Locked = true;
                    SymbolPointStack stackP78 = new SymbolPointStack();
                    stackP78.Symbols.Add(point78);
                    stackP78.Symbols.Add(point78i);
                    item.Symbol = stackP78;
                    // Only this entry ends a point walk, so 78 is the highest id a loop driven by
                    // nextId reaches, and a call with 79 throws.
                    nextId = -1;
                    break; 

                default:
                    // This covers negative ids and every id from 79 up. GetSymbol sends every id
                    // below 10000 here, so 500 or -3 ends in this throw.
                    throw new DraneVioException("Symbol not found");
            }

            // Every case that reaches this line has set Id, Name, Description, Group and Symbol.
            return item;
        }

        /// <summary>
        /// Create a new instance of a SymbolLibrary
        /// </summary>
        public SymbolLibrary()
        {
        }

        /// <summary>
        /// Create a new instance of a SymbolLibrary
        /// </summary>
        /// <param name="symbolType">With the type of symbols to get</param>
        public SymbolLibrary(Type symbolType)
        {
            // Any exception from the SymbolLibraryEnumerator constructor is swallowed here. The
            // library is then left with no enumerator, so GetEnumerator throws DraneVioException
            // and Count reports 0.
            try
            {
                enumerator = new SymbolLibraryEnumerator(symbolType);
            }
            catch
            {
                // This leaves the library usable for a later assignment. Setting SymbolType while
                // enumerator is null creates a new SymbolLibraryEnumerator at that point, and that
                // attempt is not inside a try block.
                enumerator = null;
            }
            finally
            {
                // This is in the finally block, so the requested type is kept whether or not the
                // enumerator was created, and the SymbolType getter reports it either way.
                this.symbolType = symbolType;
            }
        }

        /// <summary>
        /// Create a new instance of a SymbolLibrary
        /// </summary>
        /// <param name="libraryEnumerator">With a particular enumerator</param>
        public SymbolLibrary(SymbolLibraryEnumerator libraryEnumerator)
        {
            // symbolType stays null with this constructor. The SymbolType getter returns null
            // until the type is assigned, and the enumerator keeps whatever filter it was built
            // with.
            enumerator = libraryEnumerator;
        }

        /// <summary>
        /// Create a new instance of a SymbolLibrary
        /// </summary>
        /// <param name="symbolType">With the type of symbols to get</param>
        /// <param name="libraryEnumerator">With a particular enumerator</param>
        public SymbolLibrary(Type symbolType, SymbolLibraryEnumerator libraryEnumerator)
        {
            // Neither value is checked against the other or passed to it. The given type is stored
            // only in this object, and the enumerator keeps its own filter until SymbolType is set
            // through the property.
            enumerator = libraryEnumerator;
            this.symbolType = symbolType;
        }

        /// <summary>
        /// Gets or sets the type of symbol
        /// </summary>
        public Type SymbolType 
        { 
            get
            {
                return symbolType;
            }
            set
            {
                // The field is updated first, so the getter reflects the new value even when
                // creating or casting the enumerator below throws.
                symbolType = value;
                // With no enumerator, one is created for the new type. Otherwise the stored
                // enumerator must be a SymbolLibraryEnumerator, because the cast throws
                // InvalidCastException for any other IEnumerator set through SymbolEnumerator.
                if (enumerator == null)
                    enumerator = new SymbolLibraryEnumerator(symbolType);
                else
                    ((SymbolLibraryEnumerator)enumerator).SymbolType = symbolType;
            }
        }

        /// <summary>
        /// Gets or sets the enumerator to use
        /// </summary>
        public IEnumerator<SymbolLibraryItem> SymbolEnumerator
        {
            get
            {
                return enumerator;
            }
            set
            {
                // This accepts any IEnumerator, including null. A later SymbolType assignment
                // needs it to be a SymbolLibraryEnumerator, and Count reads a size from it only
                // when it implements ISymbolsCountable.
                enumerator = value;
            }
        }

        /// <summary>
        /// Get an enumerator of SymbolLibraryItem
        /// </summary>
        /// <returns>IEnumerator of SymbolLibraryItem</returns>
        public IEnumerator<SymbolLibraryItem> GetEnumerator()
        {
            // A null enumerator is reported with DraneVioException instead of a
            // NullReferenceException coming from Reset.
            if (enumerator == null)
                throw new DraneVioException("SymbolEnumerator was not set");
            // Reset runs on every call, so each foreach starts from the first item. The same
            // stored instance is returned each time rather than a new one, so two loops over one
            // library running at once share and rewind a single position.
            enumerator.Reset();
            return enumerator;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic interface goes through the generic method, so the null check and the
            // Reset apply to both.
            return GetEnumerator();
        }

        /// <summary>
        /// This is set only through a constructor or the SymbolType setter. It is read back by the
        /// getter and passed to the enumerator.
        /// </summary>
        private Type symbolType;
        /// <summary>
        /// This is the one enumerator this library hands out. It can be null after the default
        /// constructor or a failed construction, or after null is assigned through
        /// SymbolEnumerator.
        /// </summary>
        private IEnumerator<SymbolLibraryItem> enumerator;

        /// <summary>
        /// Gets the symbols count
        /// </summary>
        public int Count
        { 
            get
            {
                // Only enumerators that implement ISymbolsCountable report a size. Any other
                // enumerator, and a null one, give 0, so 0 does not by itself mean the library is
                // empty.
                if (enumerator is ISymbolsCountable)
                    return ((ISymbolsCountable)enumerator).Count;
                return 0;
            }
        }


        /// <summary>
        /// Gets a symbol with the specified id
        /// </summary>
        /// <param name="id">With the symbol's Id</param>
        /// <param name="nextId">Returns the nextId to use (because of patterns)</param>
        /// <returns>A SymbolLibraryItem</returns>
        public static SymbolLibraryItem GetSymbol(int id, ref int nextId)
        {
            // Ranges are checked in rising order, so each test needs only an upper bound: 42 goes
            // to points, 10017 to lines and 20005 to areas. Negative ids also go to
            // GetSymbolPoint, which throws for them. A walk that follows nextId stops at -1 at the
            // end of each builder's range, so crossing from points to lines means starting again
            // at 10000.
            if (id < 10000) return SymbolLibrary.GetSymbolPoint(id, ref nextId);
            // Ids 10000 to 19999 go here. Within that range, ids past the last line pattern throw
            // inside GetSymbolLine after nextId has been set.
            if (id < 20000) return SymbolLibrary.GetSymbolLine(id, ref nextId);
            // Ids 20000 to 29999 go here. 20000 is the first area id, and the last valid one
            // depends on the HatchStyle count.
            if (id < 30000) return SymbolLibrary.GetSymbolArea(id, ref nextId);
            // Ids of 30000 and above throw here without touching nextId, unlike the builders,
            // which write id + 1 before throwing.
            throw new DraneVioException("Symbol not found");
        }
    }
}
