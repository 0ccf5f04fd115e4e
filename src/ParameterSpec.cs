/*
 * Describes one parameter: its name, type signature, kind and array rank, plus flags for optional,
 * by-reference, output, variadic and default use. The constructor repeats the field initializers,
 * so a new instance starts with IsInput and IsFlagged true and every other flag false.
 */
using System;

public class ParameterSpec {
    public String ArgName = null;
    public String TypeSignature = null;
    public TypeKind Kind = TypeKind.Null;
    public String Suffix = null;

    public bool IsOptional = false;

    public bool IsOut = false;

    public bool IsVariadic = false;

    public int Rank = 0;
    public bool IsRef = false;
    public bool IsInput = true;
    public bool IsDefault = false;
    public bool IsFlagged = true;
    public ParameterSpec() {
        ArgName = null;
        Kind = TypeKind.Null;
        IsOptional = false;
        TypeSignature = null;
        IsRef = false;
        IsOut = false;
        IsDefault = false;
        IsFlagged = true;
    }

    /// <summary>
    /// Returns the new instance typed as Object, so callers must cast it. Any exception raised
    /// while copying yields null instead of propagating.
    /// </summary>
    public Object Clone() {
        try {
            ParameterSpec copy = new ParameterSpec();
            copy.ArgName = ArgName;
            copy.IsOptional = IsOptional;
            copy.TypeSignature = TypeSignature;
            copy.Kind = Kind;
            copy.Rank = Rank;
            copy.IsOut = IsOut;
            copy.IsRef = IsRef;
            copy.IsDefault = IsDefault;
            copy.IsFlagged = IsFlagged;
            return copy;
        } catch {
        }
        return null;
    }
}
