/*
 * Turns a binary Delphi form stream into the readable text form. That form has an object block
 * opened by object, inherited or inline, one Name = value line per property, nested child objects,
 * and a closing end. ConvertFile opens the input, skips any resource header and the four-byte
 * signature, then hands control to WriteObject. WriteObject recurses into child objects, and
 * WriteValue recurses into lists and collections. Each reader peeks a kind byte with PeekByte
 * before committing, so the position of the shared BinaryReader is the only parse state. The
 * shared indent counter sets the leading spaces written by WriteIndent and NewLine.
 */
using System;

public partial class DfmToTextConverter
{
    private const string LineBreak = "\r\n";
    private string inputPath = null;
    private System.IO.BinaryReader reader = null;
    private System.IO.StreamWriter writer = null;
    /// <summary>
    /// Nesting depth. It is raised on entering objects, lists, collections, binary blocks and
    /// strings, and lowered on leaving them.
    /// </summary>
    private int indent = 0;
    /// <summary>
    /// Set by ConvertFile to the generated text file, so callers can find it afterwards; null until
    /// then.
    /// </summary>
    public string outputPath = null;
    public DfmToTextConverter(string inputPath)
    {
        this.inputPath = inputPath;
        indent = 0;
    }
    /// <summary>
    /// The steps must run in this order. The header skip leaves the stream at the signature,
    /// SkipSignature consumes those four bytes, and WriteObject expects the first object's prefix
    /// or class name next. A failure propagates to the caller after the finally block closes the
    /// reader and writer if they were assigned.
    /// </summary>
    public void ConvertFile()
    {
        try
        {
            System.IO.FileInfo inputFile = new System.IO.FileInfo(inputPath);
            // Characters later read through ReadChars are decoded with the encoding given here,
            // not with a fixed UTF-8 decoder.
            reader = new System.IO.BinaryReader(inputFile.OpenRead(), System.Text.Encoding.Default);
            // The logs directory is concatenated directly, so it needs a trailing separator. An
            // input of forms\Main.dfm gives Main.dfm.txt in that directory, and an earlier file of
            // that name is deleted.
            outputPath = ScriptTypeMapper.LogsDirectory + System.IO.Path.GetFileName(inputPath) + ".txt";
            if (System.IO.File.Exists(outputPath))
            {
                System.IO.File.Delete(outputPath);
            }
            this.SkipFileHeader();
            var outputFile = new System.IO.FileInfo(outputPath);
            if (outputFile.Exists)
            {
                outputFile.Delete();
            }
            // The file was deleted just above, so OpenWrite starts from an empty file instead of
            // overwriting only the start of an old one.
            writer = new System.IO.StreamWriter(outputFile.OpenWrite(), System.Text.Encoding.Default);
            this.SkipSignature();
            this.WriteObject();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }
            if (writer != null)
            {
                writer.Close();
            }
        }
    }
    /// <summary>
    /// A first byte with the high nibble all set (0xF0 through 0xFF) is a prefix flag; the low
    /// nibble holds Delphi's filer flags: 1 inherited, 2 child position (followed by an integer
    /// index), 4 inline. Otherwise nothing is consumed and the defaults stay.
    /// </summary>
    private void ReadPrefix(ref PrefixKind prefix, ref int index)
    {
        byte value = this.PeekByte();
        if ((value & 240) == 240)
        {
            value = reader.ReadByte();
            // Flags are tested in priority order. For example, 0xF3 (inherited plus child
            // position) yields Inherited but still reads the index below. That index is consumed,
            // but it is printed only for Indexed.
            prefix = (value & 1) != 0 ? PrefixKind.Inherited : (value & 4) != 0 ? PrefixKind.Inline : (value & 2) != 0 ? PrefixKind.Indexed : PrefixKind.Object;
            if ((value & 2) != 0)
            {
                index = this.ReadInteger();
            }
        }
    }
    /// <summary>
    /// Each property is a short-string name followed by one typed value. WriteValue consumes
    /// exactly that value, so the next byte is either another name or the zero list end.
    /// </summary>
    private void WriteProperty()
    {
        this.WriteIndent();
        string name = this.ReadShortString();
        this.Write(name);
        this.Write(" = ");
        this.WriteValue();
        this.Write("\r\n");
    }
    /// <summary>
    /// Consumes the four signature bytes that follow any resource header, leaving the stream at the
    /// root object's prefix or class name.
    /// </summary>
    private void SkipSignature()
    {
        int signature = 0;
        signature = reader.ReadInt32();
        if (signature == 809914452)
        {
            return;
        }
    }
    /// <summary>
    /// Reads one byte and seeks back, so callers can branch on a kind byte without consuming it.
    /// This needs a seekable stream, and at end of stream ReadByte throws EndOfStreamException.
    /// </summary>
    private byte PeekByte()
    {
        long position = reader.BaseStream.Position;
        byte value = reader.ReadByte();
        reader.BaseStream.Position = position;
        return value;
    }
    private byte NextByte()
    {
        return reader.ReadByte();
    }
    /// <summary>
    /// Repacks a little-endian 80-bit Extended into a double. The top mantissa bit is masked off,
    /// the shift cuts the 63 fraction bits to 52, and the exponent is rebiased from 16383 to 1023.
    /// For 1.0, bytes 0-7 are 00 ... 00 80 and the exponent word is 0x3FFF; the masked mantissa is
    /// 0 and the exponent becomes 0 + 1023, giving 1.0.
    /// </summary>
    private double ExtendedToDouble(byte[] bytes)
    {
        long bits;
        long mantissa = (bytes[0] | ((long) bytes[1] << 8) | ((long) bytes[2] << 16) | ((long) bytes[3] << 24) | ((long) bytes[4] << 32) | ((long) bytes[5] << 40) | ((long) bytes[6] << 48) | ((long) (bytes[7] & 0x7f) << 56)) >> 11;
        int sign;
        int exponent = bytes[8] | (bytes[9] << 8);
        // All-zero mantissa and exponent mean 0.0, which the rebias below cannot express.
        if (mantissa == 0 && exponent == 0)
        {
            return 0.0;
        }
        sign = exponent >> 15;
        exponent = (exponent & 0x7fff) - 16383;
        bits = ((long) sign << 63) | ((long) (exponent + 1023) << 52) | mantissa;
        return System.BitConverter.Int64BitsToDouble(bits);
    }
    /// <summary>
    /// Takes the kind byte only when it matches. Any other kind goes through ReadInt64 and
    /// ReadInteger, so integer-typed values also come back as a double.
    /// </summary>
    public double ReadExtended()
    {
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == ValueKind.Extended)
        {
            this.NextByte();
            byte[] bytes = reader.ReadBytes(10);
            return this.ExtendedToDouble(bytes);
        }
        return this.ReadInt64();
    }
    /// <summary>
    /// Same fallback as ReadExtended, with integer values converted to float.
    /// </summary>
    public float ReadSingle()
    {
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == ValueKind.Single)
        {
            this.NextByte();
            return reader.ReadSingle();
        }
        return this.ReadInt64();
    }
    /// <summary>
    /// Currency is stored as a 64-bit integer scaled by 10000, so a stored 15000 comes back as 1.5.
    /// WriteValue multiplies by 10000 again to print 15000c.
    /// </summary>
    public double ReadCurrency()
    {
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == ValueKind.Currency)
        {
            this.NextByte();
            return reader.ReadInt64() / 10000.0;
        }
        return this.ReadInt64();
    }
    /// <summary>
    /// The Date payload is read as a raw double and returned without conversion.
    /// </summary>
    public double ReadDate()
    {
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == ValueKind.Date)
        {
            this.NextByte();
            return reader.ReadDouble();
        }
        return this.ReadInt64();
    }
    /// <summary>
    /// Consumes the kind byte unconditionally. Ident carries a one-byte length and that many
    /// characters, while False, True, Nil and Null carry no payload and map to fixed words. Any
    /// other kind returns null after consuming only the kind byte.
    /// </summary>
    private string ReadIdent()
    {
        int length = 0;
        ValueKind kind = (ValueKind) this.NextByte();
        switch (kind)
        {
            case ValueKind.Ident:
                length = reader.ReadByte();
                char[] chars = reader.ReadChars(length);
                return new string(chars);
            case ValueKind.False:
                return "False";
            case ValueKind.True:
                return "True";
            case ValueKind.Nil:
                return "Nil";
            case ValueKind.Null:
                return "Null";
        }
        return null;
    }
    /// <summary>
    /// Consumes the kind byte and reads a signed little-endian value of the matching width. A
    /// non-integer kind returns 0 with only the kind byte consumed.
    /// </summary>
    private int ReadInteger()
    {
        byte kind = this.NextByte();
        switch ((ValueKind) kind)
        {
            case ValueKind.Int8:
                int value = reader.ReadByte();
                // Sign-extends the byte: 0xFE is 254, and subtracting 0x100 gives -2.
                if ((value & 0x80) != 0)
                {
                    value = value - 0x100;
                }
                return value;
            case ValueKind.Int16:
                return reader.ReadInt16();
            case ValueKind.Int32:
                return reader.ReadInt32();
        }
        return 0;
    }
    /// <summary>
    /// A bare one-byte length plus characters, with no kind byte. It is used for property, class
    /// and object names and for set members. Length 0 yields an empty string, which ends a set.
    /// </summary>
    private string ReadShortString()
    {
        int length = reader.ReadByte();
        char[] chars = reader.ReadChars(length);
        return new string(chars);
    }
    /// <summary>
    /// Hands wide kinds to ReadWideString; otherwise consumes the kind byte. String has a one-byte
    /// length and LString a four-byte length. Any other kind leaves the length at 0 and returns an
    /// empty string.
    /// </summary>
    private string ReadString()
    {
        int length = 0;
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == ValueKind.WString || kind == ValueKind.Utf8String)
        {
            return this.ReadWideString();
        }
        this.NextByte();
        if (kind == ValueKind.String)
        {
            length = reader.ReadByte();
        }
        else if (kind == ValueKind.LString)
        {
            length = reader.ReadInt32();
        }
        char[] chars = reader.ReadChars(length);
        return new string(chars);
    }
    /// <summary>
    /// Returns Int64 payloads directly; the narrower integer kinds arrive sign-extended through
    /// ReadInteger.
    /// </summary>
    private long ReadInt64()
    {
        byte kind = this.PeekByte();
        // Any other kind falls to ReadInteger.
        if ((ValueKind) kind == ValueKind.Int64)
        {
            this.NextByte();
            return reader.ReadInt64();
        }
        return this.ReadInteger();
    }
    /// <summary>
    /// Mirrors ReadString. Each method hands over only the kinds the other one handles itself, so
    /// the two never bounce a kind back and forth. Any other kind returns null here after its kind
    /// byte is consumed.
    /// </summary>
    private string ReadWideString()
    {
        int length = 0;
        string result = null;
        ValueKind kind = (ValueKind) this.PeekByte();
        byte[] bytes = null;
        if (kind == ValueKind.String || kind == ValueKind.LString)
        {
            return this.ReadString();
        }
        kind = (ValueKind) this.NextByte();
        string text;
        int i;
        if (kind == ValueKind.WString)
        {
            // The WString length counts 16-bit units. Each unit is read as an Int16 and cast to a
            // char, so a surrogate pair stays as two chars.
            length = reader.ReadInt32();
            text = "";
            for (i = 0; i < length; i++)
            {
                text = text + ((char) reader.ReadInt16()).ToString();
            }
            return text;
        }
        if (kind == ValueKind.Utf8String)
        {
            // The Utf8String length counts bytes. They are decoded together, so a multibyte
            // sequence comes out as one character.
            length = reader.ReadInt32();
            bytes = reader.ReadBytes(length);
            char[] chars = System.Text.Encoding.UTF8.GetChars(bytes);
            result = new string(chars);
            return result;
        }
        return null;
    }
    /// <summary>
    /// Writes the payload as uppercase hex inside braces, 32 bytes (64 hex digits) per chunk. A
    /// payload of 32 bytes or more puts every chunk on its own indented line: 40 bytes give one
    /// line of 64 digits and one of 16. A shorter payload stays inline, as in {0A1B}. The closing
    /// brace follows the last chunk on the same line.
    /// </summary>
    private void WriteBinary()
    {
        bool multiLine;
        int chunkSize = 0;
        int remaining;
        byte[] chunk;
        string hex = null;
        this.NextByte();
        this.Write("{");
        indent++;
        remaining = reader.ReadInt32();
        multiLine = remaining >= 32;
        while (remaining > 0)
        {
            if (multiLine)
            {
                this.NewLine();
            }
            if (remaining >= 32)
            {
                chunkSize = 32;
            }
            else
            {
                chunkSize = remaining;
            }
            chunk = reader.ReadBytes(chunkSize);
            hex = this.BytesToHex(chunk);
            this.Write(hex);
            remaining = remaining - chunkSize;
        }
        indent--;
        this.Write("}");
    }

    /// <summary>
    /// BitConverter.ToString gives 0A-1B; dropping the dashes leaves 0A1B.
    /// </summary>
    private string BytesToHex(byte[] bytes)
    {
        return BitConverter.ToString(bytes).Replace("-", "");
    }
    /// <summary>
    /// Peeks the kind byte and lets the chosen reader consume it, writing the Delphi text notation.
    /// Integers print plain, Single takes an s suffix, Currency c and Date d. Identifiers print
    /// bare, sets go in brackets, lists in parentheses and collections in angle brackets. Strings
    /// become quoted runs joined with +. A kind not listed below writes nothing and consumes
    /// nothing.
    /// </summary>
    private void WriteValue()
    {
        int position;
        int runStart;
        int lineStart;
        int length;
        int code;
        string text = null;
        string wideText = null;
        bool lineBreak = false;
        ValueKind itemKind;
        string segment = null;
        ValueKind kind = (ValueKind) this.PeekByte();
        switch (kind)
        {
            case ValueKind.List:
                reader.ReadByte();
                this.Write("(");
                indent++;
                // A zero byte ends the list, and ReadListEnd then consumes it, so each element
                // sits on its own indented line.
                while (!this.EndOfList())
                {
                    this.NewLine();
                    this.WriteValue();
                }
                this.ReadListEnd();
                indent--;
                this.Write(")");
                return;

            case ValueKind.Int8:
            case ValueKind.Int16:
            case ValueKind.Int32:
                this.Write(this.ReadInteger() + "");
                return;

            case ValueKind.Extended:
                this.Write(this.ReadExtended() + "");
                return;

            case ValueKind.Single:
                this.Write(this.ReadSingle() + "s");
                return;

            case ValueKind.Currency:
                this.Write((this.ReadCurrency() * 10000) + "c");
                return;

            case ValueKind.Date:
                this.Write(this.ReadDate() + "d");
                return;

            // Strings over 64 characters start on a fresh line. Printable ASCII runs are quoted,
            // while the quote character, control characters and anything above 127 are written as
            // #code. Each output line carries at most 64 source characters before ' +' continues
            // on the next line. For It's the output is 'It'#39's'.
            case ValueKind.WString:
            case ValueKind.Utf8String:
                wideText = this.ReadWideString();
                length = wideText.Length;
                if (length == 0)
                {
                    this.Write("''");
                    return;
                }
                position = 0;
                indent++;
                try
                {
                    if (length > 64)
                    {
                        this.NewLine();
                    }
                    lineStart = position;
                    do
                    {
                        lineBreak = false;
                        if (wideText[position] >= ' ' && wideText[position] != '\'' && wideText[position] <= 127)
                        {
                            runStart = position;
                            do
                            {
                                position++;
                            }
                            while (position < length && wideText[position] >= ' ' && wideText[position] != '\'' && (position - lineStart) < 64 && wideText[position] <= 127);
                            if ((position - lineStart) >= 64)
                            {
                                lineBreak = true;
                            }
                            this.Write("'");
                            for (; runStart < position; runStart++)
                            {
                                this.Write(wideText[runStart] + "");
                            }
                            this.Write("'");
                        }
                        else
                        {
                            this.Write("#");
                            code = wideText[position];
                            this.Write(code + "");
                            position++;
                            if ((position - lineStart) >= 64)
                            {
                                lineBreak = true;
                            }
                        }
                        // No trailing + is written when a break falls exactly at the end of the
                        // text.
                        if (lineBreak && position < length)
                        {
                            this.Write(" +");
                            this.NewLine();
                            lineStart = position;
                        }
                    }
                    while (position < length);
                }
                finally
                {
                    indent--;
                }
                break;

            // Same layout as the wide case, except that characters above 127 stay inside the
            // quoted runs; only control characters and the quote become #code.
            case ValueKind.String:
            case ValueKind.LString:
                text = this.ReadString();
                length = text.Length;
                if (length == 0)
                {
                    this.Write("''");
                    return;
                }
                position = 0;
                indent++;
                lineStart = 0;
                try
                {
                    if (length > 64)
                    {
                        this.NewLine();
                    }
                    lineStart = position;
                    do
                    {
                        lineBreak = false;
                        if (text[position] >= ' ' && text[position] != '\'')
                        {
                            runStart = position;
                            do
                            {
                                position++;
                            }
                            while (position < length && text[position] >= ' ' && text[position] != '\'' && (position - lineStart) < 64);
                            if ((position - lineStart) >= 64)
                            {
                                lineBreak = true;
                            }
                            this.Write("'");
                            segment = text.Substring(runStart, position - runStart);
                            this.Write(segment);
                            this.Write("'");
                        }
                        else
                        {
                            this.Write("#");
                            code = text[position];
                            this.Write(code + "");
                            position++;
                            if ((position - lineStart) >= 64)
                            {
                                lineBreak = true;
                            }
                        }
                        if (lineBreak && position < length)
                        {
                            this.Write(" +");
                            this.NewLine();
                            lineStart = position;
                        }
                    }
                    while (position < length);
                }
                finally
                {
                    indent--;
                }
                break;

            // Null is kind 0 and also the list terminator. It reaches this case only as a property
            // value, because list loops stop on 0 before calling WriteValue.
            case ValueKind.Null:
            case ValueKind.Ident:
            case ValueKind.False:
            case ValueKind.True:
            case ValueKind.Nil:
                this.Write(this.ReadIdent());
                return;

            case ValueKind.Binary:
                this.WriteBinary();
                return;

            // Members are bare short strings ended by a zero length rather than a list end,
            // printed as [a, b]. Here position only counts members to place the commas.
            case ValueKind.Set:
                this.NextByte();
                this.Write("[");
                position = 0;
                while (true)
                {
                    text = this.ReadShortString();
                    if (text == "")
                    {
                        break;
                    }
                    if (position > 0)
                    {
                        this.Write(", ");
                    }
                    this.Write(text);
                    position++;
                }
                this.Write("]");
                return;

            // An item may carry an integer index, printed as item [n]. Then come a List kind byte
            // and a zero-ended property list, printed down to end. The outer zero byte closes the
            // collection and prints >.
            case ValueKind.Collection:
                this.NextByte();
                this.Write("<");
                indent++;
                while (!this.EndOfList())
                {
                    this.NewLine();
                    this.Write("item");
                    itemKind = (ValueKind) this.PeekByte();
                    // Only an integer kind here is an item index; otherwise the next byte is the
                    // item's List kind.
                    if (itemKind == ValueKind.Int8 || itemKind == ValueKind.Int16 || itemKind == ValueKind.Int32)
                    {
                        this.Write(" [");
                        this.WriteValue();
                        this.Write("]");
                    }
                    this.Write("\r\n");
                    // Consumes the List kind byte when it is present; when it is absent, nothing
                    // is consumed and properties are read straight away.
                    this.SkipKind(ValueKind.List);
                    indent++;
                    while (!this.EndOfList())
                    {
                        this.WriteProperty();
                    }
                    this.ReadListEnd();
                    indent--;
                    this.WriteIndent();
                    this.Write("end");
                }
                this.ReadListEnd();
                indent--;
                this.Write(">");
                return;

            case ValueKind.Int64:
                this.Write(this.ReadInt64() + "");
                return;
        }
    }
    private void SkipKind(ValueKind expected)
    {
        ValueKind kind = (ValueKind) this.PeekByte();
        if (kind == expected)
        {
            this.NextByte();
            return;
        }
    }
    /// <summary>
    /// List ends, property-list ends and child-list ends are all a single zero byte; this peeks
    /// without consuming it.
    /// </summary>
    private bool EndOfList()
    {
        byte value = this.PeekByte();
        return value == 0;
    }
    private void ReadListEnd()
    {
        reader.ReadByte();
    }
    /// <summary>
    /// An object is a header, a zero-ended property list, then a zero-ended list of child objects
    /// in the same shape, so the recursion follows the nesting. A child's header and its end are
    /// written one level deeper than the parent's.
    /// </summary>
    private void WriteObject()
    {
        this.WriteObjectHeader();
        indent++;
        while (!this.EndOfList())
        {
            this.WriteProperty();
        }
        this.ReadListEnd();
        while (!this.EndOfList())
        {
            this.WriteObject();
        }
        this.ReadListEnd();
        indent--;
        this.WriteIndent();
        this.Write("end\r\n");
    }
    /// <summary>
    /// Prints inherited, inline or object, then Name: Class, or only the class when the object name
    /// is blank. An indexed prefix adds a trailing [n], as in object Button1: TButton [2].
    /// </summary>
    public void WriteObjectHeader()
    {
        string className = null;
        string objectName = null;
        PrefixKind prefix = PrefixKind.Object;
        int index = 0;
        this.ReadPrefix(ref prefix, ref index);
        className = this.ReadShortString();
        objectName = this.ReadShortString();
        this.WriteIndent();
        if (PrefixKind.Inherited == prefix)
        {
            this.Write("inherited ");
        }
        else if (PrefixKind.Inline == prefix)
        {
            this.Write("inline ");
        }
        else
        {
            this.Write("object ");
        }
        if (objectName != null && objectName.Trim().Length > 0)
        {
            this.Write(objectName);
            this.Write(": ");
        }
        this.Write(className);
        if (PrefixKind.Indexed == prefix)
        {
            this.Write(" [");
            this.Write(index + "");
            this.Write("]");
        }
        this.NewLine();
    }
    /// <summary>
    /// Accepts a bare stream that starts with the signature or a resource-wrapped one that starts
    /// with 0xFF 0x0A. Anything else, including input shorter than four bytes, throws.
    /// </summary>
    public void SkipFileHeader()
    {
        byte[] header = reader.ReadBytes(4);
        // A bare stream starts with the "TPF0" signature itself.
        if (header.Length == 4 && header[0] == 'T' && header[1] == 'P' && header[2] == 'F' && header[3] == '0')
        {
            // Rewinds so that SkipSignature consumes these same four bytes.
            reader.BaseStream.Position = 0;
            return;
        }
        if (header.Length < 4 || header[0] != 0xff || header[1] != 0x0a)
        {
            throw new System.Exception("Invalid DFM Format");
        }
        // The resource header: type 0xFF 0x0A 0x00, the zero-ended name, two flag bytes and the
        // four-byte data size.
        reader.BaseStream.Position = 3;
        // Skips the resource name up to and including its terminating zero byte.
        while (reader.ReadByte() != 0)
        {
        }
        reader.ReadBytes(6);
    }
    /// <summary>
    /// Two spaces per level above the first: indent 3 writes four spaces, while 0 and 1 write
    /// nothing.
    /// </summary>
    public void WriteIndent()
    {
        for (int i = 1; i < indent; i++)
        {
            writer.Write("  ");
        }
    }
    private void Write(string text)
    {
        writer.Write(text);
    }
    /// <summary>
    /// Ends the current line and indents the next at the current depth, so callers raise indent
    /// before calling it for nested content.
    /// </summary>
    private void NewLine()
    {
        writer.WriteLine("");
        this.WriteIndent();
    }
    /// <summary>
    /// Numbers match the kind bytes in the stream and are compared against cast peeked bytes, so
    /// they must not be renumbered.
    /// </summary>
    public enum ValueKind
    {
        Null = 0,
        List = 1,
        Int8 = 2,
        Int16 = 3,
        Int32 = 4,
        Extended = 5,
        String = 6,
        Ident = 7,
        False = 8,
        True = 9,
        Binary = 10,
        Set = 11,
        LString = 12,
        Nil = 13,
        Collection = 14,
        Single = 15,
        Currency = 16,
        Date = 17,
        WString = 18,
        Int64 = 19,
        Utf8String = 20,
    }
    /// <summary>
    /// Labels used only inside this class. ReadPrefix maps the prefix flag bits onto them, so these
    /// numbers do not match those bits.
    /// </summary>
    public enum PrefixKind
    {
        Inherited = 0,
        Indexed = 1,
        Inline = 2,
        Object = 3,
    }
}
