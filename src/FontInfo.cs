using System;
/// <summary>
///// This class is used to store a object "Font"
///// </summary>
public class FontInfo : IPropertyWriter {
    /// <summary>
    ///// A property that represents the Font name
    ///// </summary>
    public string fontName;
    /// <summary>
    ///// A property that represents the Font Size
    ///// </summary>
    public int size;
    /// <summary>
    ///// A property that represents the Font Character set
    ///// </summary>
    public int charset;
    /// <summary>
    ///// A property that represents the Font width
    ///// </summary>
    public int unusedWidth;
    /// <summary>
    ///// A property that represents if the font is BOLD
    ///// </summary>
    public bool bold;
    /// <summary>
    ///// A property that represents if the font is ITALIS
    ///// </summary>
    public bool italic;
    /// <summary>
    ///// A property that represents if the font is UNDERLINE
    ///// </summary>
    public bool underline;
    /// <summary>
    ///// A property that represents if the font is STRIKEOUT
    ///// </summary>
    public bool strikeout;
    /// <summary>
    ///// A property that represents a list of constants
    ///// </summary>
    public string style;

    /// <summary>
    /// These are empty because font data only arrives through AddProp.
    /// </summary>
    public void AddPropEnd() {
    }

    public void addBinaryProperty(string p_name, object p_value) {
    }

    /// <summary>
    ///// This method is used to add a property to the object.
    ///// </summary>
    ///// <param name="p_name">The property name.</param>
    ///// <param name="p_value">The property value.</param>
    public void AddProp(string p_name, object p_value) {
        string v_propName = p_name.ToLower();
        // The name must start with "font." (ControlWrapper checks this); a shorter name throws
        // here.
        v_propName = v_propName.Substring("font.".Length);

        if (v_propName.Equals("name")) {
            this.fontName = p_value.ToString();
            return;
        }
        if (v_propName.Equals("height")) {
            int v_height = 0;
            v_height = System.Convert.ToInt32(p_value.ToString(), 10);
            // Negative heights are pixel heights and are turned into points at 96 DPI: height -13
            // gives 13*72/96 = 9 (integer division). Positive heights give a negative size.
            this.size = -v_height * 72 / 96;
            return;
        }
        if (v_propName.Equals("charset")) {
            // The charset is mapped to a numeric string first; a result that is not numeric
            // throws.
            this.charset = System.Convert.ToInt32(TextFormatHelper.MapCharsetValue(p_value.ToString()));
            return;
        }
        if (v_propName.Equals("style")) {
            this.style = p_value.ToString();
            if (this.style.Equals("[]")) {
                this.style = null;
                return;
            }
            else if (this.style.StartsWith("[")) {
                // Removes the brackets, so "[fsBold,fsItalic]" becomes "fsBold,fsItalic"; "[]"
                // leaves style as null, which means Regular.
                this.style = this.style.Substring(1, this.style.Length - 2);
            }
            return;
        }
    }
    /// <summary>
    ///// Constructor of the class.
    ///// </summary>
    public FontInfo() { }

    /// <summary>
    ///// This method is used to create the font into C# code text format.
    ///// </summary>
    ///// <returns>the font into C# code.</returns>
    public string ToFontCode() {
        string v_result = "new System.Drawing.Font(";
        // The font name goes in without quotes, so it must already be a quoted literal.
        v_result = v_result + this.fontName + ", ";
        v_result = v_result + this.size + "F, ";
        string v_styles = null;

        if (this.style != null) {
            SourceScanner v_tokenizer = new SourceScanner();
            v_tokenizer.Load(this.style);
            string v_lower = v_tokenizer.ReadToken();
            v_styles = null;
            // Commas and unknown tokens are skipped. A non-empty style in which no token is
            // recognised leaves v_styles null, and that null is emitted as empty text.
            while (v_lower != null) {
                if (v_lower.Equals(",")) {
                    v_lower = v_tokenizer.ReadToken();
                    continue;
                }
                v_lower = v_lower.ToLower();
                if (v_lower.Equals("fsbold")) {
                    v_lower = "System.Drawing.FontStyle.Bold";
                    if (v_styles == null) {
                        v_styles = v_lower;
                    }
                    else {
                        v_styles = v_styles + " | " + v_lower;
                    }
                }
                else if (v_lower.Equals("fsitalic")) {
                    v_lower = "System.Drawing.FontStyle.Italic";
                    if (v_styles == null) {
                        v_styles = v_lower;
                    }
                    else {
                        v_styles = v_styles + " | " + v_lower;
                    }
                }
                else if (v_lower.Equals("fsunderline")) {
                    v_lower = "System.Drawing.FontStyle.Underline";
                    if (v_styles == null) {
                        v_styles = v_lower;
                    }
                    else {
                        v_styles = v_styles + " | " + v_lower;
                    }
                }
                else if (v_lower.Equals("fsstrikeout")) {
                    v_lower = "System.Drawing.FontStyle.Strikeout";
                    if (v_styles == null) {
                        v_styles = v_lower;
                    }
                    else {
                        v_styles = v_styles + " | " + v_lower;
                    }
                }
                v_lower = v_tokenizer.ReadToken();
            }
        }

        // Only a missing or empty style list gives Regular.
        if (this.style == null) {
            v_styles = "System.Drawing.FontStyle.Regular";
        }
        v_result = v_result + v_styles + ", ";
        v_result += "System.Drawing.GraphicsUnit.Point ,";
        // Charset is emitted as a byte cast; values above 255 would not compile in the generated
        // code.
        v_result = v_result + "((byte)(" + this.charset + ")))";
        return v_result;
    }
}
