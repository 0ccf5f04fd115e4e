/*
 * Converts source-language literals, enum values, keyboard shortcuts, cursor and charset names,
 * and type references into C# code text. The lookup tables it uses are filled once by the static
 * constructor. FormatConversionExpression and FormatLiteralForKind choose a conversion by TypeKind
 * and pass numeric text to the private c_ helpers. Those helpers try to parse the value during
 * translation and fall back to a cast or a runtime Convert call when parsing fails. The enum
 * methods strip a type-suffix character and an "&h" hex prefix before parsing, then look up a
 * member name in the private tables or through reflection. ToShortcutKeyName reads the "+", "%"
 * and "^" markers and braces; for a bare numeric code it asks getKeyName, which uses SpecialKeys
 * and the Win32 key-name calls.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;

public class TextFormatHelper
{
	// code for mapping keys
	private const int SC_KEY_CONTROL = 0x4000; // CTRL special key flag
	private const int SC_KEY_SHIFT = 0x2000; // SHIFT special key flag
	private const int SC_KEY_ALT = 0x8000; // ALT special key flag
	private const int SC_KEY_NONE = 0x0000; // NO modifier key

	/// <summary>
	/// Parallel to CursorFlags: the flag at index i maps to the Cursors entry at the same index, so
	/// both arrays must keep the same order and length.
	/// </summary>
	private static string[] Cursors;
	/// <summary>
	/// Held in lower case because MapCursorName lowercases its input before comparing with Equals.
	/// </summary>
	private static string[] CursorFlags;
	/// <summary>
	/// Two columns: a position name and the C# expression that replaces it.
	/// ConvertFormStartPositionName compares column 0 without regard to case.
	/// </summary>
	private static string[,] StartPositions;
	/// <summary>
	/// getName uses the enum value directly as the row index, so row i must describe value i.
	/// </summary>
	private static string[,] HorzAlignments;
	/// <summary>
	/// Column 0 is lower case because MapCharsetValue lowercases the name before an exact Equals
	/// comparison.
	/// </summary>
	private static string[,] CharSets;
    /// <summary>
    /// getName reads row value + 1, so row 0 holds value -1 and row 1 holds value 0.
    /// </summary>
    private static string[,] SizeModes;
    /// <summary>
    /// Indexed directly by the enum value, so rows run 0 through 5 in order.
    /// </summary>
    private static string[,] BorderStyles;
    /// <summary>
    /// getKeyName reads this array by fixed position: entries 0 and 1 for codes 8 and 9, 2 for 27,
    /// 3 for 13, 4 to 12 for 32 to 40, and 13 and 14 for 45 and 46. Entries 15 to 17 are the
    /// modifier prefixes.
    /// </summary>
    private static string[] SpecialKeys;

    /// <summary>
    /// With map type 0, getShiftKeyName uses this to turn a virtual-key code into a scan code.
    /// </summary>
    [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern int MapVirtualKey(uint k, uint m);

    /// <summary>
    /// Takes the scan code in bits 16 to 23 of k and writes the key's display name into the buffer
    /// m, holding at most n characters.
    /// </summary>
    [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern int GetKeyNameText(int k, System.Text.StringBuilder m, int n);

	/// <summary>
	/// Every member is static, so an instance carries no state.
	/// </summary>
	public TextFormatHelper() {

	}

    public static Boolean IsTypeSuffixed(String text) {

        // An empty text throws IndexOutOfRangeException here; callers must pass at least one
        // character.
        char lastChar = text[text.Length - 1];
        // Only the final character is examined, so a suffix anywhere else in the text is not
        // detected.
        return ScriptTypeMapper.IsTypeSuffixChar(lastChar);
    }

    public static String NormalizeNumericLiteral(String text) {

        // The suffix is removed before the prefix check. Assuming the last character is not a
        // suffix, "&H10" becomes "0x10".
        if (IsTypeSuffixed(text) == true)
        {
            text = text.Substring(0, text.Length - 1);
        }

        // Lowercasing lets both "&H" and "&h" match. Only the two prefix characters are replaced,
        // and the digits keep their original case.
        if (text.ToLower().StartsWith("&h") == true)
        {
            text = "0x" + text.Substring(2);
        }

        return text;
    }

    // a variable of type enum has been assigned, produce code to
    // reference it.
    // NOTE: when we ref an enum member, we need to reference it
    // explicitly based on the enum type the member is a part of
    public static String FormatExpressionForType(ExprNode assignment, TypeReference enumType)
    {

        int intval = 0;
        // enumClass supplies both the CLR type used for member lookup and the full name placed in
        // front of every returned expression.
        ReflectedClass enumClass = enumType.ClassRef;
        Type t;
        string name;
        string enumName;

        if (assignment.isLiteral == false)
        {
            assignment.GetText();
            // For a Set-kind expression, the output names the enum member whose value is 0, looked
            // up through reflection on the CLR type.
            if (assignment.GetKind() == TypeKind.Set)
            {
                t = enumClass.ClrType;

                name = null;
                if (t != null && t.IsEnum == true) {

                    // use the name of the enum's zero value
                    name = Enum.GetName(t, 0);
                }

                return enumClass.GetFullName() + "." + name;
            }
            else
            {
                // Text that already begins with the enum's full name is returned as written.
                // Anything else is cast, so "x" becomes "((Ns.E)(x))".
                if (assignment.GetText().StartsWith(enumClass.GetFullName()))
                {
                    return assignment.GetText();
                }
                else
                {

                    return "((" + enumClass.GetFullName() + ")(" + assignment.GetText() + "))";

                }
            }
        }
        else
        {

            // produce code for an actual enum value reference

            enumName = assignment.GetText();

            // strip off the quotes if present
            if (enumName.StartsWith("\"") == true)
            {
                // Drops the first and last characters, which turns "\"3\"" into "3".
                enumName = enumName.Substring(1, enumName.Length - 2);
            }
            // Any failure in the parse below, such as non-numeric text or a value outside the int
            // range, falls through to the cast of the original text at the end.
            try
            {

                if (IsTypeSuffixed(enumName) == true)
                {
                    enumName = enumName.Substring(0, enumName.Length - 1);
                }

                int _radix = 10;
                // A hex literal is parsed with radix 16 once its prefix is removed, so "&H10"
                // gives 16.
                if (enumName.ToLower().StartsWith("&h") == true)
                {
                    _radix = 16;
                    enumName = enumName.Substring(2);
                }

                intval = Convert.ToInt32(enumName, _radix);
                Type _underlyingType = enumClass.ClrType;
                name = null;
                if (_underlyingType != null && _underlyingType.IsEnum == true)
                {

                    // Enum.GetName returns null when no member has the value, which selects the
                    // cast branch below.
                    name = Enum.GetName(_underlyingType, intval);
                }

                // No member has this value, so the parsed number is cast to the enum type.
                if (name == null)
                {
                    return "((" + enumClass.GetFullName() + ")(" + intval + "))";

                }
                else
                {
                    // A matching member is referenced by name. For example, literal 2 with a
                    // member Two = 2 gives "Ns.E.Two".
                    return enumClass.GetFullName() + "." + name;
                }

            }
            catch
            {
            }

            // The fallback casts assignment.GetText() as written, so any quotes it carries stay in
            // the output.
            return "((" + enumClass.GetFullName() + ")(" + assignment.GetText() + "))";

        }
    }

    public static String FormatArrayBracketsSpaced(int howMany) {

        string csCode = "[";

        // One comma is added per dimension after the first. For example, 3 gives "[, , ]", while 0
        // or 1 gives "[]".
        for (int i = 1; i < howMany; i++) {

            csCode += ", ";
        }

        csCode += "]";
        return csCode;
    }

    // take a shortcut expression and reduce it into a "Shortcut.shortcutName" expression.
    // note that "^S" changes to "Shortcut.CtrlS" for example
    public static string ToShortcutKeyName(string shortcutExpr)
    {

        bool shiftPresent = false;
        bool ctrlPresent = false;
        bool altPresent = false;
        string shortcut = null;

        // remove psuedo string prefix
        if (shortcutExpr.StartsWith("\"") == true)
        {
            // Every double quote is removed, not only the outer pair.
            shortcutExpr = shortcutExpr.Replace("\"", "");
        }

        // "+" marks Shift, "%" marks Alt and "^" marks Ctrl. Each marker is detected once, and all
        // of its occurrences are then deleted.
        int index = shortcutExpr.IndexOf("+");

        if (index != -1) {

            shiftPresent = true;

            // remove the embedded, pseudostring markers
            shortcutExpr = shortcutExpr.Replace("+", "");

        }

        index = shortcutExpr.IndexOf("%");
        if (index != -1) {

            altPresent = true;
            shortcutExpr = shortcutExpr.Replace("%", "");
        }

        index = shortcutExpr.IndexOf("^");
        if (index != -1) {

            ctrlPresent = true;
            shortcutExpr = shortcutExpr.Replace("^", "");
        }

        // look for key in brackets
        index = shortcutExpr.IndexOf("{");

        // Braces are removed, so "{F1}" leaves "F1".
        if (index != -1) {

            shortcutExpr = shortcutExpr.Replace("{", "");
            shortcutExpr = shortcutExpr.Replace("}", "");

        }


        shortcut = shortcutExpr.ToUpper();

        // a few tidbits in the expected case
        if (shortcut.Equals("INSERT") == true)
        {
            // After the casing step below, "INSERT" becomes "Ins". The casing step on its own
            // turns "DELETE" into "Delete".
            shortcut = "Ins";
        }

        if (shortcut.Length > 1)
        {
            // Only the first character stays upper case. For example, "PGUP" becomes "Pgup" and a
            // single letter "S" stays "S".
            shortcut = shortcut.Substring(0, 1) + shortcut.Substring(1).ToLower();
        }

        // Modifier names are appended in the order Alt, Ctrl, Shift. For example, "+^{F2}" becomes
        // "Shortcut.CtrlShiftF2" and "^S" becomes "Shortcut.CtrlS".
        string csShortcut = "Shortcut.";

        if (altPresent == true)
        {
            csShortcut += "Alt";
        }

        if (ctrlPresent == true)
        {
            csShortcut += "Ctrl";
        }

        if (shiftPresent == true)
        {
            csShortcut += "Shift";
        }

        csShortcut += shortcut;

        // Only text without modifier markers is tried as a numeric key code.
        if (
            (altPresent == false) &&
            (ctrlPresent == false) &&
            (shiftPresent == false)

            )
        {

            // k is set to 0 before parsing, so the catch can tell a parse failure (k still 0) from
            // a failure after a code was read.
            int k = 0;

            try
            {
                // Int32.Parse throws for any non-numeric text, so a plain unmodified key name such
                // as "F1" returns through the catch as its Shortcut member.
                k = Int32.Parse(shortcut);

                // se if key mapping exists?
                if (k != 0)
                {
                    // The code's low byte picks the key and its high bits add modifiers. For
                    // example, 112 gives "F1", and 0x4000 | 65 (16449) gives "CtrlA", so the
                    // result is "Shortcut.CtrlA".
                    string name = getKeyName(k);

                    if (name.Equals("") == true)
                    {
                        // When no name is found, the bare code text is returned without the
                        // "Shortcut." prefix.
                        return shortcutExpr;
                    }
                    else
                    {
                        csShortcut = "Shortcut." + name;
                    }
                }

            }
            catch
            {

                // a key name is a Shortcut member; for a code whose name lookup failed, just use
                // original text --what else can we do?
                return (k == 0) ? csShortcut : shortcut;

            }
        }


        return csShortcut;
    }

    // tranlsate enumType.name values (ie bsNone, etc)
    public static String ResolveEnumValueName(string constantValue, Type constantType)
    {

        // Start-position values are names rather than numbers, so they are translated through the
        // StartPositions table before any parsing.
        if (constantType != null) {

            if (constantType.Name.EndsWith("FormStartPosition") == true)
            {

                return ConvertFormStartPositionName(constantValue);

            }

        }

        int intval = 0;
        string cstx = constantValue;
        string name;

        try
        {

            // Strips the suffix and then the hex prefix, in the same way as
            // FormatExpressionForType, before the radix-aware parse.
            if (IsTypeSuffixed(cstx) == true)
            {
                cstx = cstx.Substring(0, cstx.Length - 1);
            }

            int _radix = 10;
            if (cstx.ToLower().StartsWith("&h") == true)
            {
                _radix = 16;
                cstx = cstx.Substring(2);
            }

            intval = Convert.ToInt32(cstx, _radix);
            // The private tables are consulted before reflection. For example, border style 2 on
            // FormBorderStyle gives "Sizable". A null constantType or a value past a table's end
            // throws here, and the catch returns constantValue unchanged.
            name = getName(constantType.FullName, intval);

            if (name == null)
            {
                // Used when getName has no table for the type and returns null. Enum.GetName then
                // finds the member whose value matches.
                name = Enum.GetName(constantType, intval);
            }

            if (name == null)
            {// this thing doesn't parse at all, just stick it out there

                return constantValue;

            }
            else
            {

                // Qualifies the member with the type's full name, for example
                // "System.Windows.Forms.FormBorderStyle.Sizable".
                return constantType.FullName + "." + name;
            }

        }
        catch
        {
        }

        // unknown constant, just push it out there --it's as good as it gets
        return constantValue;
    }

    // translate the default value of a parameter into code,
    // referencing enum members by name where possible
    public static string GetParameterDefaultText(System.Reflection.ParameterInfo p)
    {

        Type enumType = p.ParameterType;
        Object defaultValue = p.DefaultValue;

        // A default of null also yields null, so a caller cannot tell it apart from having no
        // default.
        if (defaultValue == null) {

            return null;

        }

        // Missing (optional without a value) and DBNull (required) mean there is no default either.
        if (defaultValue is System.Reflection.Missing || defaultValue is DBNull) {

            return null;
        }

        // An enum default is written as a qualified member only when Enum.IsDefined finds a member
        // with that exact value. Any other default is written with ToString, so an int default of
        // 5 becomes "5".
        if (enumType.IsEnum == true
            && Enum.IsDefined(enumType, defaultValue) == true
        ) {

            string csCode = enumType.FullName + "."
                + Enum.GetName(
                    enumType,
                    defaultValue);

            return csCode;
        }
        else
        {

            string csCode = defaultValue.ToString();
            return csCode;
        }
    }


    private static string ConvertFormStartPositionName(string fpEnum) {

        // look through the list for strings that correspond
        string lower = fpEnum.ToLower();

        // Length counts every cell of the two-column array, so dividing by 2 gives the row count:
        // 16 cells make 8 rows.
        for (int i = 0; i < (StartPositions.Length / 2); i++)
        {
            // Both sides are lowercased, so "poscreencenter" matches "poScreenCenter" and returns
            // "FormStartPosition.CenterScreen".
            if (StartPositions[i, 0].ToLower().Equals(lower) == true)
            {
                return StartPositions[i, 1];
            }
        }

        // didn't find an implementation for this, just push the old value out there
        return fpEnum;
    }

    private static string getName(string enumType, int enumValue) {

        // Rows are chosen by value, so 2 returns "Sizable". A value outside 0 to 5 throws
        // IndexOutOfRangeException, which ResolveEnumValueName catches.
        if (enumType.EndsWith("FormBorderStyle") == true) {

             return BorderStyles[enumValue, 1];

        } else if (enumType.Equals("System.Drawing.ContentAlignment") == true) {

            return HorzAlignments[enumValue, 1];
        }
        else if (enumType.Equals("System.Windows.Forms.PictureBoxSizeMode") == true) {

            // The offset shifts -1 to row 0 ("AutoSize") and 0 to row 1 ("Normal").
            int offset = enumValue + 1;
            return SizeModes[offset, 1];
        }

        // Null tells ResolveEnumValueName to fall back to Enum.GetName.
        return null;
    }



    // translate a cursor value found in the code to a known Cursor value
    public static String MapCursorName(string c)
    {

        c = c.ToLower();
        // This is a linear search over the parallel arrays. For example, "crHourGlass" lowercases
        // to "crhourglass" at index 10 and returns "Cursors.WaitCursor".
        for (int i = 0; i < CursorFlags.Length; i++)
        {
            string flags = CursorFlags[i];
            if (c.Equals(flags) == true)
            {
                return Cursors[i];
            }
        }

        // Any unknown name maps to the default cursor instead of passing through.
        return "Cursors.Default";
    }

    // translate a charset name found in the code to its numeric value
    public static String MapCharsetValue(string c)
    {

        // Only text that starts with a letter is looked up, so numeric text passes through
        // unchanged. An empty string throws at c[0].
        if (Char.IsLetter(c[0]) == true)
        {

            c = c.ToLower();
            for (int i = 0; i < CharSets.Length / 2; i++)
            {
                // For example, "RUSSIAN_CHARSET" lowercases to "russian_charset" and returns
                // "204". A name that is not found is returned in its lowercased form.
                if (CharSets[i, 0].Equals(c) == true)
                {
                    return CharSets[i, 1];
                }
            }
        }

        return c;
    }

    // various conversions of delphi style literals to cs style literals
    private static string c_Boolean(string val) {

        // Only "true", in any case, yields "-1". Every other text, including "1", yields "0".
        if (val.ToLower().Equals("true") == true)
        {
            return "-1";
        }
        else
        {
            return "0";
        }

    }

    /// <summary>
    /// Appends ".0" so an integer literal reads as a double, for example "3" becomes "3.0";
    /// exponent, hex and decimal-point forms are left alone.
    /// </summary>
    private static string c_float(string val) {

        if (val.ToLower().IndexOf("e") != -1 || val.IndexOf(".") != -1)
        {

            return val;
        }

        // Only the lowercase "0x" prefix is recognized, matching what NormalizeNumericLiteral
        // produces.
        if (val.StartsWith("0x") == true)
        {
            return val;
        }


        return val + ".0";
    }


    private static string c_string(string val) {

        // Wraps the text in double quotes as it stands, so 12 becomes "\"12\"".
        return "\"" + val + "\"";
    }

    // various data conversions
    private static string c_Literal_Boolean(string val) {

        try
        {
            string v = val.ToLower();
            // Numeric text is judged by value: "0" gives "false", while "2.5" or "-1" gives
            // "true". double.Parse follows the current culture's number format.
            double d = double.Parse(v);
            return (d == 0) ? "false" : "true";

        }
        catch
        {
            // Non-numeric "TRUE" or "False" is normalized to a lowercase C# literal. Any other
            // text, such as a variable name, is converted at runtime by the return below.
            if (val.ToLower().Equals("true") == true) {
                return "true";
            }

            if (val.ToLower().Equals("false") == true) {
                return "false";
            }
        }

        return "Convert.ToBoolean(" + val + ")";
    }

    private static string c_Literal_Double(string val) {

        try
        {

            double d = double.Parse(val);
            return d.ToString();
        }
        catch
        {
        }

        return "Convert.ToDouble(\"" + val + "\")";
    }

    private static string c_Literal_Int(string val) {

        // convert a numeric literal to a 32 bit int
        try
        {

            double d = double.Parse(val);
            // Convert.ToInt32 on a double rounds to the nearest integer, with ties going to the
            // even value. So "3.7" gives "4" and "2.5" gives "2". Overflow is caught and produces
            // the runtime call below.
            int i = System.Convert.ToInt32(d);
            return i.ToString();
        }
        catch
        {
        }

        return "Convert.ToInt32(\"" + val + "\")";
    }

    private static string c_Literal_Int64(string val) {

        // convert a numeric literal to a 64 bit
        // integer type
        try
        {

            double d = double.Parse(val);
            long l = System.Convert.ToInt32(d);
            return l.ToString();
        }
        catch
        {
        }

        // Text that does not parse, such as an identifier x, becomes "(long)x".
        return "(long)" + val;
    }

    private static string c_Literal_Integer(string val) {

        // convert a numeric literal to a 32 bit integer type
        try
        {

            double d = double.Parse(val);
            // Rounds in the same way as c_Literal_Int, but the fallback is a cast of the text
            // rather than a runtime Convert call.
            int i = System.Convert.ToInt32(d);
            return i.ToString();
        }
        catch
        {
        }
        return "(int)" + val;
    }

    private static string c_Literal_Byte(string val) {

        // convert a numeric literal to byte

        try
        {

            double d = double.Parse(val);
            // Values outside 0 to 255 throw OverflowException, so "300" becomes "(byte)300" while
            // "2.6" becomes "3".
            byte b = System.Convert.ToByte(d);
            return b.ToString();
        }
        catch
        {
        }

        return "(byte)" + val;
    }

    private static string c_Literal_SmallInt(string val) {

        // convert a numeric literal to SmallInt

        try
        {

            double d = double.Parse(val);
            // Values outside -32768 to 32767 throw and fall back to a "(short)" cast of the text.
            short s = System.Convert.ToInt16(d);
            return s.ToString();
        }
        catch
        {
        }
        return "(short)" + val;
    }

    private static string c_Float_Decimal(string val) {

        // Only an uppercase M counts as the decimal suffix. For example, "1.5" becomes "1.5M".
        if (val.EndsWith("M") == true) {

            return val;
            
        }
        else
        {
            return val + "M";
        }
    }

    // if the value is convertible in code, use that first
    public static string FormatLiteralForKind(string val, TypeKind convertTo) {
        
        // Each kind routes to its helper. For example, Single "3" becomes "(float)3.0", Int32
        // "2.6" becomes "3", and Char "\"a\"" becomes "'a'".
        switch (convertTo) {

            case TypeKind.Null:
            case TypeKind.NullReference:
                return val;

            case TypeKind.Byte:
                return val;

            case TypeKind.Boolean:
                return c_Literal_Boolean(val);

            case TypeKind.Char:
                if (val.StartsWith("\"") == true) {

                    // Every double quote is swapped for a single quote, turning a one-character
                    // string literal into a char literal.
                    return val.Replace("\"", "'");
                }

                return val;

            case TypeKind.Int16:
                return c_Literal_SmallInt(val);

            case TypeKind.Int64:
                // A literal outside the int range falls back to a "(long)" cast of its text.
                return c_Literal_Int64(val);

            case TypeKind.Int32:
                return c_Literal_Integer(val);

            case TypeKind.Single:
                return "(float)" + c_float(val);

            case TypeKind.Double:
                return c_float(val);

            case TypeKind.String:
                return val;

            default:
                return val;
        }
    }

    // produce an expression that converts the given node to the requested kind,
    // based on the kind of the node itself
    public static String FormatConversionExpression(ExprNode expr, TypeKind convertTo)
    {

        // The source kind comes from the node's type info. raw is the unquoted text, used when
        // parsing or casting a value. text is the expression as written, used when the value is
        // passed through or converted at runtime.
        TypeReference fromType = expr.GetTypeInfo();
        TypeKind from = fromType.TypeCode;
        string raw = expr.GetUnquoted();
        string text = expr.GetText();

        switch (convertTo)
        {

            case TypeKind.Null:
            case TypeKind.NullReference:
                // With a null-typed target, numeric and boolean sources pass their unquoted text,
                // and an Object source becomes the null literal.
                switch (from)
                {
                    case TypeKind.Boolean:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                    case TypeKind.Double:
                        return raw;
                    case TypeKind.String:
                        return text;
                    case TypeKind.Object:
                        return "null";
                    default:
                        return text;
                }

            case TypeKind.Byte:
                switch (from)
                {
                    case TypeKind.Null:
                        // A Null source becomes the target type's zero or empty value, here and in
                        // the cases below.
                        return "0";
                    case TypeKind.Byte:
                        return raw;
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                        // Integer sources are cast without a range check. Floating-point sources
                        // go through c_Literal_Byte, which rounds and range-checks during
                        // translation.
                        return "(byte)" + raw;
                    case TypeKind.Single:
                    case TypeKind.Double:
                        return c_Literal_Byte(raw);
                    case TypeKind.String:
                        return "(byte)" + c_Literal_Int(raw);
                    case TypeKind.Boolean:
                        // true becomes 1, as Byte(True) is in Delphi; -1 is not a valid byte
                        // constant.
                        return "(byte)" + c_Boolean(raw).TrimStart('-');
                    default:
                        return "Convert.ToByte(" + text + ")";
                }

            case TypeKind.Boolean:
                switch (from)
                {
                    case TypeKind.Null:
                        return "false";
                    case TypeKind.Boolean:
                        return raw;
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                    case TypeKind.Single:
                    case TypeKind.Double:
                        // Numeric sources become "true" or "false" by whether the parsed value is
                        // zero. For example, 5 gives "true".
                        return c_Literal_Boolean(raw);
                    default:
                        return "Convert.ToBoolean(" + text + ")";
                }

            case TypeKind.Char:
                return "Convert.ToChar(" + text + ")";

            case TypeKind.Int16:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                        return raw;
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                        return "(short)" + raw;
                    case TypeKind.Boolean:
                        // True becomes "(short)-1" and false becomes "(short)0", through
                        // c_Boolean.
                        return "(short)" + c_Boolean(raw);
                    case TypeKind.Double:
                        return c_Literal_SmallInt(raw);
                    case TypeKind.String:
                        // A numeric string is parsed, rounded and then cast. For example,
                        // "\"7.6\"" becomes "(short)8".
                        return "(short)" + c_Literal_Int(raw);
                    default:
                        return "Convert.ToInt16(" + text + ")";
                }

            case TypeKind.Int64:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                        return raw;
                    case TypeKind.Double:
                        return c_Literal_Int64(raw);
                    case TypeKind.String:
                        return c_Literal_Int(raw);
                    default:
                        return "Convert.ToInt64(" + text + ")";
                }

            case TypeKind.Int32:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0";
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                        // Int16 and Int32 values already fit in an int and pass unchanged. Int64
                        // needs an explicit narrowing cast.
                        return raw;
                    case TypeKind.Int64:
                        return "(int)" + raw;
                    case TypeKind.Single:
                    case TypeKind.Double:
                        return c_Literal_Integer(raw);
                    case TypeKind.String:
                        return c_Literal_Int(raw);
                    case TypeKind.Boolean:
                        // Unlike the Byte case, true stays "-1" here.
                        return c_Boolean(raw);
                    default:
                        return "Convert.ToInt32(" + text + ")";
                }

            case TypeKind.Single:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                    case TypeKind.Single:
                        // Integer text gains ".0" and the cast, so 3 becomes "(float)3.0".
                        return "(float)" + c_float(raw);
                    case TypeKind.Double:
                        return "(float)" + raw;
                    case TypeKind.String:
                        return "(float)" + c_Literal_Double(raw);
                    case TypeKind.Boolean:
                        return c_Boolean(raw);
                    default:
                        return "Convert.ToSingle(" + text + ")";
                }

            case TypeKind.Double:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0.0";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                        // Integer text gains ".0" so the output is a double literal. For example,
                        // 42 becomes "42.0".
                        return c_float(raw);
                    case TypeKind.Single:
                    case TypeKind.Double:
                        return raw;
                    case TypeKind.Boolean:
                        return c_Boolean(raw);
                    case TypeKind.String:
                        return c_Literal_Double(raw);
                    default:
                        return "Convert.ToDouble(" + text + ")";
                }

            case TypeKind.String:
                switch (from)
                {
                    case TypeKind.Null:
                        return "\"\"";
                    case TypeKind.Boolean:
                        // A boolean source becomes its unquoted text wrapped in double quotes. For
                        // example, true becomes "\"true\"".
                        return "\"" + raw + "\"";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                    case TypeKind.Single:
                    case TypeKind.Double:
                        return c_string(raw);
                    case TypeKind.String:
                        return text;
                    default:
                        return text;
                }

            case TypeKind.DateTime:
                if (from == TypeKind.Null)
                {
                    // A Null source becomes day zero of the OLE Automation date scale. Any other
                    // source is wrapped in the conversion named by ScriptTypeMapper.
                    return "DateTime.FromOADate(0.0)";
                }
                return ScriptTypeMapper.DateTimeConversionName() + "(" + text + ")";

            case TypeKind.Decimal:
                switch (from)
                {
                    case TypeKind.Null:
                        return "0M";
                    case TypeKind.Byte:
                    case TypeKind.Int16:
                    case TypeKind.Int32:
                    case TypeKind.Int64:
                        return raw;
                    case TypeKind.Single:
                    case TypeKind.Double:
                        // Floating-point text gains the M suffix, so 1.5 becomes "1.5M".
                        return c_Float_Decimal(raw);
                    case TypeKind.Boolean:
                        return c_Boolean(raw);
                    case TypeKind.String:
                        // The parsed value, or its runtime conversion, is cast to decimal, for
                        // example "1.5" becomes "(decimal)1.5".
                        return "(decimal)" + c_Literal_Double(raw);
                    default:
                        return "Convert.ToDecimal(" + text + ")";
                }

            case TypeKind.Custom:
                return text;

            default:
                return text;
        }
    }

    // format a value for the given reflected type
    public static String FormatValueForType(ExprNode r, Type t)
    {
        try {

            // An enum target is written as a cast of an int. A literal is truncated toward zero by
            // the (int) cast, so 2.9 becomes "(Ns.E)((int)(2))".
            if (t.IsEnum == true) {

                string cs = "(" + t.FullName + ")";

                if (r.isLiteral == true) {

                    double d = r.GetNumber();
                    int k = (int)d;
                    cs = cs + "((int)(" + k.ToString() + "))";

                } else {

                    // Non-literal expressions are first formatted as Int32 by ScriptTypeMapper and
                    // then cast to the enum.
                    cs = cs + ScriptTypeMapper.FormatValueByKind(r, TypeKind.Int32);
                }
                return cs;
            }
            else {

                return ScriptTypeMapper.FormatValue(r, new TypeReference(t.FullName));
            }


        } catch { }

        // Any exception in the enum path, such as one from GetNumber, ends here with the plain
        // FormatValue call.
        return ScriptTypeMapper.FormatValue(r, new TypeReference(t.FullName));
    }

    // get default parameter values for optional parameters that don't specify them
    public static String BuildDefaultArgumentList(System.Reflection.ParameterInfo[] parameters, int pos) {

        string csCode = "";
        string v = null;
        int i;
        System.Reflection.ParameterInfo p = null;
        // Produces the defaults for parameters pos onward. A separator goes before every entry
        // except index 0, so when pos is above 0 the result starts with ", " and can follow
        // arguments already written.
        for (i = pos; i < parameters.Length; i++) {

            p = parameters[i];
            if (i != 0) {
                csCode = csCode + ", ";
            }

            if (p.ParameterType.IsEnum == true) {

                // Enum defaults are cast through int; a parameter without a default gets 0.
                v = "(" + p.ParameterType.FullName + ")((int)" + (p.HasDefaultValue ? Convert.ToInt32(p.DefaultValue) : 0) + ")";
            } else {

                if (p.IsOptional == true) {


                    // The default's ToString text is the starting point. For example, a bool
                    // default of true gives "True", which the Boolean case below lowercases to
                    // "true".
                    v = (p.DefaultValue == null) ? null : p.DefaultValue.ToString();
                    TypeKind dtype = new TypeReference(p.ParameterType.FullName).TypeCode;

                    // A Missing value means the optional parameter has no stored default, so it is
                    // treated like null and gets the kind's zero value.
                    if (v != null && v.Equals("System.Reflection.Missing") == true) {

                        v = null;
                    }

                    switch (dtype) {
                        case TypeKind.Null:
                            // A Null kind ignores any stored default and writes "null".
                            v = "null";
                            break;
                        case TypeKind.Byte:
                            if (v == null) {
                                v = "(byte)0";
                            }
                            break;
                        case TypeKind.Boolean:
                            if (v == null) {
                                v = "false";
                            }

                            v = v.ToLower();
                            break;
                        case TypeKind.Char:
                            if (v == null) {
                                v = "' '";
                            } else {
                                // A char default is quoted, so 'x' stored as x becomes "'x'".
                                v = "'" + v + "'";
                            }

                            break;
                        case TypeKind.Decimal:
                        case TypeKind.DateTime:
                        case TypeKind.Double:
                        case TypeKind.Single:
                        case TypeKind.Int32:
                        case TypeKind.Int64:
                            if (v == null) {
                                v = "0";
                            }

                            break;
                        case TypeKind.Object:
                        case TypeKind.Custom:
                            if (v == null) {
                                v = "null";
                            }

                            break;
                        case TypeKind.Int16:
                            if (v == null) {
                                v = "(short)0";
                            }

                            break;
                        case TypeKind.String:
                            if (v == null) {
                                v = "null";
                            } else {
                                // A string default is wrapped in double quotes, such as "\"abc\"".
                                // A missing one becomes "null".
                                v = "\"" + v + "\"";
                            }

                            break;
                        default:
                            if (v == null) {
                                v = "null";
                            }

                            break;
                    }

                } else {

                    // A required parameter gets no stored default, only a zero, false, space or
                    // null placeholder chosen by its kind.
                    TypeKind dtype = new TypeReference(p.ParameterType.FullName).TypeCode;

                    switch (dtype) {
                        case TypeKind.Null:
                            v = "null";
                            break;
                        case TypeKind.Byte:
                            v = "(byte)0";
                            break;
                        case TypeKind.Boolean:
                            v = "false";
                            break;
                        case TypeKind.Char:
                            v = "' '";
                            break;
                        case TypeKind.Decimal:
                        case TypeKind.DateTime:
                        case TypeKind.Double:
                        case TypeKind.Single:
                        case TypeKind.Int32:
                        case TypeKind.Int64:
                            v = "0";
                            break;
                        case TypeKind.Int16:
                            v = "(short)0";
                            break;
                        default:
                            v = "null";
                            break;
                    }
                }
            }

            csCode = csCode + v;
        }

        return csCode;
    }


    // make a generic expression for further constructor use
    public static String FormatArrayBrackets(int expr) {

        string csCode;
        csCode = "[";

        // Same as FormatArrayBracketsSpaced but without spaces. For example, 3 gives "[,,]".
        for (int i = 1; i < expr; i++) {

            csCode = csCode + ",";
        }

        csCode = csCode + "]";
        return csCode;
    }


    // get the name of a type reference for csharp snippets
    public static String ResolveTypeName(TypeReference o) {

        try {

            // Any exception here, such as a null ClassRef, falls back to the raw TypeName.
            return o.ClassRef.GetFullName();
        } catch {

            return o.TypeName;
        }

    }


    // make a default value based on what CSHarp wants to see 
    // for given member type
    public static String GetDefaultValueLiteral(MemberDefinition o) {

        TypeKind type = o.returnType.TypeCode;

        // A null result means no initializer is written.
        if (o.returnType.IsEnumLike() == true) {
            return null;
        }

        // A record is a struct: it has a value without an initializer, and null is not one.
        if (o.returnType.Origin != null && o.returnType.Origin.typeWriter != null && o.returnType.Origin.typeWriter.Kind == 5) {
            return null;
        }

        // Arrays are checked before the element kind, so an int array gets "null" rather than "0".
        if (o.isArray == true) {
            return "null";
        }

        switch (type) {

            case TypeKind.Null:
            case TypeKind.NullReference:
                return "null";

            case TypeKind.Byte:
                return "0";

            case TypeKind.Boolean:
                return "false";

            case TypeKind.Char:
                // char has no plain 0 literal, so zero is written as a cast.
                return "(char)0";

            case TypeKind.Decimal:
                return "0";

            case TypeKind.DateTime:
                // DateTime is a value type; its zero is OLE Automation day zero, as in Delphi.
                return "DateTime.FromOADate(0.0)";

            case TypeKind.Double:
                return "0";

            case TypeKind.Single:
                return "0";

            case TypeKind.Int32:
                return "0";

            case TypeKind.Int64:
                return "0";

            case TypeKind.Object:
                return "null";

            case TypeKind.Custom:
                return "null";

            case TypeKind.Int16:
                return "0";

            case TypeKind.String:
                return "null";

            case TypeKind.Unspecified:
                return "null";

            default:
                return "null";
        }



    }

    // decide on a c# type to represent the given type reference
    public static String GetCSharpTypeName(TypeReference o) {

        TypeKind type = o.TypeCode;

        string cs;

        switch (type) {

            case TypeKind.Null:
            case TypeKind.NullReference:

                // The origin's name takes priority. Otherwise a TypeName other than "object" is
                // used, and failing both the result is "object".
                if (o.Origin != null) {

                    return o.Origin.name;
                }

                if (o.TypeName != null && o.TypeName.Equals("object") == false) {

                    return o.TypeName;
                }

                return "object";

            case TypeKind.Byte:
                return "byte";

            case TypeKind.Boolean:
                return "bool";

            case TypeKind.Char:
                return "char";

            case TypeKind.Decimal:
                return "decimal";

            case TypeKind.DateTime:
                return "DateTime";

            case TypeKind.Double:
                return "double";

            case TypeKind.Single:
                return "float";

            case TypeKind.Int32:
                return "int";

            case TypeKind.Int64:
                return "long";

            case TypeKind.Object:
                return "object";

            case TypeKind.Custom:

                cs = o.TypeName;
                if (cs == null)
                {
                    return "object";
                }
                else
                {
                    // A COM wrapper type is written as object.
                    if (cs.Equals("System.__ComObject") == true)
                    {
                        cs = "object";
                    }

                    if (o.Origin != null)
                    {

                        return cs;

                    }

                    // Without an origin, the custom name is kept only when a reflected class backs
                    // it. Otherwise it falls back to "object".
                    if (o.ClassRef == null)
                    {

                        return "object";
                    }
                    else
                    {

                        return cs;
                    }
                }

            case TypeKind.Int16:
                return "short";

            case TypeKind.String:
                return "string";

            case TypeKind.Unspecified:
                return "object";

            default:
                return "object";
        }


    }

    // do a binary search on the array of keys
    // NOTE: keys SHOULD be sorted by the caller.  For this to work!
    public static int FindSortedIndex(String[] keys, String key) {

        int lo = 0;
        int pos = 0;
        int hi = 0;

        // Only the key is lowercased and the keys are compared as given, so the array must hold
        // lowercase entries sorted by String.CompareTo.
        key = key.ToLower();

        hi = keys.Length - 1;
        // This is a standard binary search that returns -1 when the key is absent, including for
        // an empty array where hi starts at -1. For example, keys {"a","b","c"} with key "C" check
        // index 1, then index 2, and return 2.
        while (hi >= lo) {

            pos = (hi + lo) / 2;
            int compRet = key.CompareTo(keys[pos]);

            if (compRet == 0) {

                return pos;

            } else if (compRet > 0) {

                lo = pos + 1;

            } else if (compRet < 0) {

                hi = pos - 1;

            }
        }


        return -1;
    }


    // convert a virtual key value into a key string
    private static string getShiftKeyName(int key) {

        int lParam;
        System.Text.StringBuilder val = new System.Text.StringBuilder(256);

        // The low byte is used as the virtual-key code, and its scan code is moved to bits 16 to
        // 23, where GetKeyNameText reads it. A zero scan code means the key has no mapping.
        lParam = MapVirtualKey((uint)(key & 255), 0) << 16;

        if (lParam != 0)
        {
            // The name is written into a 256-character buffer.
            GetKeyNameText(lParam, val, 256);
            return val.ToString();
        }
        else
        {
            return "";
        }
    }

    private static string getKeyName(int key) {


        string keyName;
        // The low byte chooses the key name. The 0x4000, 0x2000 and 0x8000 bits add Ctrl, Shift
        // and Alt prefixes further down.
        int masked = key & 255;
        if (masked == 8 || masked == 9) {
            
            keyName = SpecialKeys[masked - 8];
        }
        else if (masked == 13) {

            keyName = SpecialKeys[3];
        }
        else if (masked == 27) {

            keyName = SpecialKeys[2];
        }
        else if (masked >= 32 && masked <= 40) {
            
            // Codes 32 to 40 read SpecialKeys entries 4 to 12, which hold empty strings, so these
            // keys produce "".
            keyName = SpecialKeys[4 + masked - 32];
        }
        else if (masked >= 45 && masked <= 46) {
            
            keyName = SpecialKeys[13 + masked - 45];
        }
        else if (masked >= 48 && masked <= 57) {
            keyName = ((char)(masked - 48 + 48)).ToString(); // 0-9
        }
        else if (masked >= 65 && masked <= 90) {
            
            keyName = ((char)(masked - 65 + 65)).ToString(); // A-Z
        }
        else if (masked >= 96 && masked <= 105) {
            
            // Numpad codes 96 to 105 map to the digits '0' to '9'.
            keyName = ((char)(masked - 96 + 48)).ToString(); // Numpad 0-9
        }
        else if (masked >= 112 && masked <= 135) {
            
            // Code 112 gives "F1" and code 135 gives "F24".
            keyName = "F" + (masked - 111); // F1-F24
        }
        else {
            
            // Any other code is named by Windows through the scan-code lookup.
            keyName = getShiftKeyName(key);
        }

        string shortName = "";

        // An empty key name drops the modifiers too, so ToShortcutKeyName sees "" and falls back
        // to the bare text.
        if (keyName != "") {

            // Prefixes are added in the order Ctrl, Shift, Alt. For example, 0x6000 | 65 gives
            // "CtrlShiftA" and 0x8000 | 112 gives "AltF1".
            if ((key & SC_KEY_CONTROL) != 0) {

                shortName += SpecialKeys[16]; // Control prefix
            }

            if ((key & SC_KEY_SHIFT) != 0) {
                shortName += SpecialKeys[15]; // Shift prefix
            }

            if ((key & SC_KEY_ALT) != 0) {

                shortName += SpecialKeys[17]; // Alt prefix
            }

            shortName += keyName;
        }
        else {

            shortName = "";
        }

        return shortName;

    }

    /// <summary>
    /// The static constructor runs once, before any static member is first used, so every table is
    /// filled before a lookup can happen.
    /// </summary>
    static TextFormatHelper() {

        // 23 entries, matched by position to the 23 entries of CursorFlags.
        Cursors = new string[]{

            "Cursors.Default",
            "Cursors.No",
            "Cursors.Arrow",
            "Cursors.Cross",
            "Cursors.IBeam",
            "Cursors.SizeNESW",
            "Cursors.SizeNS",
            "Cursors.SizeNWSE",
            "Cursors.SizeWE",
            "Cursors.UpArrow",
            "Cursors.WaitCursor",
            "Cursors.Arrow",
            "Cursors.Arrow",
            "Cursors.HSplit",
            "Cursors.VSplit",
            "Cursors.Arrow",
            "Cursors.WaitCursor",
            "Cursors.No",
            "Cursors.AppStarting",
            "Cursors.Help",
            "Cursors.Hand",
            "Cursors.SizeAll",
            "Cursors.SizeAll"

        };


        CursorFlags = new string[] {

            "crdefault",
            "crnone",
            "crarrow",
            "crcross",
            "cribeam",
            "crsizenesw",
            "crsizens",
            "crsizenwse",
            "crsizewe",
            "cruparrow",
            "crhourglass",
            "crdrag",
            "crnodrop",
            "crhsplit",
            "crvsplit",
            "crmultidrag",
            "crsqlwait",
            "crno",
            "crappstart",
            "crhelp",
            "crhandpoint",
            "crsize",
            "crsizeall"
        };

        // Row order matters: getName reads row value + 1.
        SizeModes = new string[2, 2] {

            { "-1", "AutoSize"   },
            { "0", "Normal" }

        };


       // 19 rows with lowercase names, searched linearly by MapCharsetValue.
       CharSets = new string[,] {

            { "ansi_charset", "0" },
            { "default_charset", "1"  },
            { "symbol_charset", "2"  },
            { "mac_charset", "77"  },
            { "shiftjis_charset", "128"  },
            { "hangeul_charset", "129"  },
            { "johab_charset", "130"  },
            { "gb2312_charset", "134" },
            { "chinesebig5_charset", "136" },
            { "greek_charset", "161" },
            { "turkish_charset", "162" },
            { "vietnamese_charset", "163" },
            { "hebrew_charset", "177" },
            { "arabic_charset", "178" },
            { "baltic_charset", "186" },
            { "russian_charset", "204" },
            { "thai_charset", "222" },
            { "easteurope_charset", "238" },
            { "oem_charset", "255"  }

        };

       // Row i holds the name for ContentAlignment value i, as read by getName.
       HorzAlignments = new string[,] {

            { "0", "MiddleLeft" },
            { "1", "MiddleRight" },
            { "2", "MiddleCenter" }
        };

       // Names are stored in mixed case but compared lowercased. Several names share one
       // FormStartPosition expression.
       StartPositions= new string[,] {

            { "poDesigned", "FormStartPosition.Manual" },
            { "poDefault", "FormStartPosition.WindowsDefaultLocation" },
            { "poDefaultPosOnly", "FormStartPosition.WindowsDefaultLocation" },
            { "poDefaultSizeOnly", "FormStartPosition.WindowsDefaultLocation" },
            { "poScreenCenter", "FormStartPosition.CenterScreen" },
            { "poDesktopCenter", "FormStartPosition.CenterScreen" },
            { "poMainFormCenter", "FormStartPosition.CenterParent" },
            { "poOwnerFormCenter", "FormStartPosition.CenterParent" }
        };

        // Six rows for values 0 to 5, read by value as the row index.
        BorderStyles = new string[,] {

            { "0", "None" },
            { "1", "FixedSingle" },
            { "2", "Sizable" },
            { "3", "Fixed3D" },
            { "4", "FixedToolWindow" },
            { "5", "SizableToolWindow" }
        };

		// 18 positions read by fixed index in getKeyName. Entries 0, 13 and 14 name keys, entries
		// 15 to 17 are modifier prefixes, and the empty entries yield no name.
		SpecialKeys = new string[]{
			
			"Bksp",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"Ins",
			"Del",
			"Shift",
			"Ctrl",
			"Alt",
		};
	}

}
