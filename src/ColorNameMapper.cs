/*
 * Turns a colour constant name into the text of a System.Drawing expression. ToNetColorName
 * lowercases the input, scans delphiColors in order and returns the netColors entry at the same
 * index. A name that is not found comes back unchanged, in its original casing.
 */
using System;

public class ColorNameMapper
{
    public ColorNameMapper()
    {
    }

    /// <summary>
    /// "clBtnFace" lowers to "clbtnface", which sits at the same index as
    /// "System.Drawing.SystemColors.Control", so that is returned. "clFoo" comes back as "clFoo". A
    /// null name throws from ToLower.
    /// </summary>
    public static String ToNetColorName(String name)
    {
        String lowerName = name.ToLower();
        for (int i = 0; i < delphiColors.Length; i++)
        {
            if (lowerName.Equals(delphiColors[i]))
            {
                return netColors[i];
            }
        }

        return name;
    }

    /// <summary>
    /// Parallel to netColors: entry i here maps to entry i there, so both arrays must keep the same
    /// length and order. "clactivecaption" and "clinactivecaption" each appear twice with equal
    /// targets, and the scan stops at the first match.
    /// </summary>
    private static String[] delphiColors = {
      "clnone", "claqua", "clblack", "clblue", "clcream", "cldkgray", "clfuchsia", "clgray", "clgreen", "cllime", 
      "clltgray", "clmaroon", "clmedgray", "clmoneygreen", "clnavy", "clolive", "clpurple", "clred", "clsilver", "clskyblue", "clteal", 
      "clwhite", "clyellow", "clscrollbar", "clbackground", "clactivecaption", "clinactivecaption", "clmenu", "clwindow", "clwindowframe", "clmenutext", 
      "clwindowtext", "clcaptiontext", "clactiveborder", "clinactiveborder", "clappworkspace", "clhighlight", "clhighlighttext", "clbtnface", "clbtnshadow", "clgraytext", 
      "clbtntext", "clinactivecaptiontext", "clbtnhighlight", "clinfotext", "clinfobk", "clgradientactivecaption", "clactivecaption", "clgradientinactivecaption", "clinactivecaption", "cldefault"};
    /// <summary>
    /// The values are C# source text, not Color objects. Most name a Color or SystemColors
    /// property, but clmedgray becomes a FromArgb expression and cldefault maps to the text
    /// "clDefault".
    /// </summary>
    private static String[] netColors = { 
      "System.Drawing.Color.Empty",
      "System.Drawing.Color.Aqua",
      "System.Drawing.Color.Black",
      "System.Drawing.Color.Blue",
      "System.Drawing.Color.MintCream",
      "System.Drawing.Color.DarkGray",
      "System.Drawing.Color.Fuchsia",
      "System.Drawing.Color.Gray",
      "System.Drawing.Color.Green",
      "System.Drawing.Color.Lime",
      "System.Drawing.Color.LightGray",
      "System.Drawing.Color.Maroon",
      "System.Drawing.Color.FromArgb(160, 160, 164)",
      "System.Drawing.Color.MediumSeaGreen",
      "System.Drawing.Color.Navy",
      "System.Drawing.Color.Olive",
      "System.Drawing.Color.Purple",
      "System.Drawing.Color.Red",
      "System.Drawing.Color.Silver",
      "System.Drawing.Color.SkyBlue",
      "System.Drawing.Color.Teal",
      "System.Drawing.Color.White",
      "System.Drawing.Color.Yellow",
      "System.Drawing.SystemColors.ScrollBar",
      "System.Drawing.SystemColors.Desktop",
      "System.Drawing.SystemColors.ActiveCaption",
      "System.Drawing.SystemColors.InactiveCaption",
      "System.Drawing.SystemColors.Menu",
      "System.Drawing.SystemColors.Window",
      "System.Drawing.SystemColors.WindowFrame",
      "System.Drawing.SystemColors.MenuText",
      "System.Drawing.SystemColors.WindowText",
      "System.Drawing.SystemColors.CaptionText",
      "System.Drawing.SystemColors.ActiveBorder",
      "System.Drawing.SystemColors.InactiveBorder",
      "System.Drawing.SystemColors.AppWorkspace",
      "System.Drawing.SystemColors.Highlight",
      "System.Drawing.SystemColors.HighlightText",
      "System.Drawing.SystemColors.Control",
      "System.Drawing.SystemColors.ControlDark",
      "System.Drawing.SystemColors.GrayText",
      "System.Drawing.SystemColors.ControlText",
      "System.Drawing.SystemColors.InactiveCaptionText",
      "System.Drawing.SystemColors.ControlHighlight",
      "System.Drawing.SystemColors.InfoText",
      "System.Drawing.SystemColors.Info",
      "System.Drawing.SystemColors.GradientActiveCaption",
      "System.Drawing.SystemColors.ActiveCaption",
      "System.Drawing.SystemColors.GradientInactiveCaption",
      "System.Drawing.SystemColors.InactiveCaption",
      "clDefault"};
}
