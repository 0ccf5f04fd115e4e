/*
 * Represents a resolved type: a kind code, a display name, an optional ReflectedClass and shape
 * flags for arrays, by-reference use and enums. The kind constructor names the type from its code.
 * The string constructor parses names such as System.Int32[,] or Integer into a kind, array rank
 * and C# keyword, and falls back to TypeInfoRegistry for class names. The MemberDefinition
 * constructor copies the shape of the definition's return type and records its source in Origin.
 * Several paths resolve ClassRef only while ProjectConverter.LoggingEnabled is true.
 */
using System;

public class TypeReference {
    /// <summary>
    /// The definition this reference was derived from. IsEnumLike follows it to that definition's
    /// return type.
    /// </summary>
    public MemberDefinition Origin = null;
    public TypeKind TypeCode = TypeKind.Null;
    public String TypeName = null;
    public ReflectedClass ClassRef = null;
    public bool IsArray = false;
    public bool IsByRef = false;
    public int ArrayRank = 0;
    public bool IsEnum = false;
    public bool IsSimple = false;
    public bool IsReadOnly = false;
    public bool IsVariant = false;
    public TypeReference() {
    }

    /// <summary>
    /// Keeps the definition's name but takes kind, class and shape from its return type when there
    /// is one. Without a return type the kind stays Custom and ClassRef stays null.
    /// </summary>
    public TypeReference(MemberDefinition definition) {
        TypeName = definition.name;
        TypeCode = TypeKind.Custom;
        ArrayRank = 0;
        if (definition.returnType != null) {
            ClassRef = definition.returnType.ClassRef;
            ArrayRank = definition.returnType.ArrayRank;
            IsArray = definition.returnType.IsArray;
            IsEnum = definition.returnType.IsEnum;
            IsByRef = definition.returnType.IsByRef;
            TypeCode = definition.returnType.TypeCode;
            // Keeps the Origin of the return type when it has one, and otherwise records this
            // definition. A chain of derived references therefore keeps pointing at the first
            // origin.
            if (definition.returnType.Origin != null) {
                Origin = definition.returnType.Origin;
            } else {
                Origin = definition;
            }
        } else {
            ClassRef = null;
        }
    }

    /// <summary>
    /// Builds the reference for the kind and then marks it as an array. FromTypeKind(Int32) gives a
    /// reference named int with IsArray true and ArrayRank still 0.
    /// </summary>
    public static TypeReference FromTypeKind(TypeKind kind) {
        TypeReference reference = new TypeReference(kind);
        reference.IsArray = true;
        return reference;
    }

    /// <summary>
    /// Copies the fields into a new instance. The ReflectedClass and Origin objects are shared with
    /// the source, not copied.
    /// </summary>
    public TypeReference Clone() {
        TypeReference copy = new TypeReference();
        copy.IsArray = IsArray;
        copy.TypeCode = TypeCode;
        copy.ClassRef = ClassRef;
        copy.TypeName = TypeName;
        copy.Origin = Origin;
        copy.IsEnum = IsEnum;
        copy.IsByRef = IsByRef;
        copy.ArrayRank = ArrayRank;
        copy.IsVariant = IsVariant;
        copy.IsSimple = IsSimple;
        return copy;
    }

    /// <summary>
    /// Works like FromTypeKind but parses the name first. IsArray is forced true even when the name
    /// had no brackets.
    /// </summary>
    public static TypeReference FromTypeName(String name) {
        TypeReference reference = new TypeReference(name);
        reference.IsArray = true;
        return reference;
    }

    public TypeReference(TypeKind kind) {
        TypeCode = kind;
        SetNameFromKind();
    }

    /// <summary>
    /// Maps the kind to a C# keyword or fixed name. Decimal and Double both become double, and
    /// Null, NullReference, Object and Custom all become object. A kind with no case leaves
    /// TypeName unset.
    /// </summary>
    void SetNameFromKind() {
        switch (TypeCode) {
            case TypeKind.Null:
            case TypeKind.NullReference:
                TypeName = "object";
                break;
            case TypeKind.Byte:
                TypeName = "byte";
                break;
            case TypeKind.Boolean:
                TypeName = "bool";
                break;
            case TypeKind.Char:
                TypeName = "char";
                // The class lookup runs only while logging is on, so with logging off these
                // references carry no ClassRef.
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Char");
                }
                break;
            case TypeKind.Decimal:
                TypeName = "double";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Double");
                }
                break;
            case TypeKind.DateTime:
                TypeName = "DateTime";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.DateTime");
                }
                break;
            case TypeKind.Double:
                TypeName = "double";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Double");
                }
                break;
            case TypeKind.Single:
                TypeName = "float";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Single");
                }
                break;
            case TypeKind.Int32:
                TypeName = "int";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int32");
                }
                break;
            case TypeKind.Int64:
                TypeName = "long";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int64");
                }
                break;
            case TypeKind.Object:
                TypeName = "object";
                break;
            case TypeKind.Custom:
                TypeName = "object";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Object");
                }
                break;
            case TypeKind.Int16:
                TypeName = "short";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int16");
                }
                break;
            case TypeKind.String:
                TypeName = "string";
                if (ProjectConverter.LoggingEnabled) {
                    ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.String");
                }
                break;
            case TypeKind.Optional:
                TypeName = "optional";
                break;
            case TypeKind.Unspecified:
                TypeName = "Array";
                IsArray = true;
                break;
            case TypeKind.Void:
                TypeName = "void";
                IsArray = false;
                break;
        }
    }

    /// <summary>
    /// Fills in kind, name, array shape and class from a type name. Known names are matched
    /// ignoring case, after any array brackets are cut off.
    /// </summary>
    void ParseTypeName(String name) {
        // A trailing & is the reflection mark for a by-reference type and is removed before
        // matching.
        if (name.EndsWith("&")) {
            name = name.Substring(0, name.Length - 1);
        }
        // For System.Int32[,] the [ is at index 12 and the rank starts at 1. The comma after it
        // raises the rank to 2, leaving System.Int32 to match. System.Int32[] stays at rank 1.
        if (name.EndsWith("]")) {
            IsArray = true;
            int position = name.IndexOf("[");
            ArrayRank = 1;
            String fullName = name;
            name = name.Substring(0, position);
            while ((position = fullName.IndexOf(",", position)) != -1) {
                ArrayRank++;
                position++;
            }
        }
        // The original spelling is kept for the registry lookup and the warning, because only the
        // keyword checks use the lower-cased form.
        String original = name;
        name = name.ToLower();
        // Variant and OleVariant get the NullReference kind, which IsObjectType treats as object.
        // Plain object names get the Custom kind further down.
        if (name.Equals("variant") || name.Equals("olevariant")) {
            TypeCode = TypeKind.NullReference;
            TypeName = "object";
        } else if (name.Equals("system.double") || name.Equals("double")) {
            TypeCode = TypeKind.Double;
            TypeName = "double";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Double");
            }
        } else if (name.Equals("system.boolean") || name.Equals("bool") || name.Equals("boolean")) {
            TypeCode = TypeKind.Boolean;
            TypeName = "bool";
        } else if (name.Equals("system.string") || name.Equals("string")) {
            TypeCode = TypeKind.String;
            TypeName = "string";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.String");
            }
        } else if (name.Equals("system.byte") || name.Equals("system.sbyte") || name.Equals("byte")) {
            TypeCode = TypeKind.Byte;
            TypeName = "byte";
        } else if (name.Equals("system.char") || name.Equals("char")) {
            TypeCode = TypeKind.Char;
            TypeName = "char";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Char");
            }
        } else if (name.Equals("system.int16") || name.Equals("short")) {
            TypeCode = TypeKind.Int16;
            TypeName = "short";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int16");
            }
        } else if (name.Equals("system.int32") || name.Equals("int") || name.Equals("integer")) {
            TypeCode = TypeKind.Int32;
            TypeName = "int";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int32");
            }
        } else if (name.Equals("system.int64") || name.Equals("long")) {
            TypeCode = TypeKind.Int64;
            TypeName = "long";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Int64");
            }
        } else if (name.Equals("system.object") || name.Equals("Object") || name.Equals("variant") || name.Equals("object")) {
            TypeCode = TypeKind.Custom;
            TypeName = "object";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Object");
            }
        } else if (name.Equals("system.single") || name.Equals("float") || name.Equals("single")) {
            TypeCode = TypeKind.Single;
            TypeName = "float";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Single");
            }
        } else if (name.Equals("system.datetime") || name.Equals("date")) {
            TypeCode = TypeKind.DateTime;
            TypeName = "DateTime";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.DateTime");
            }
        } else if (name.Equals("system.decimal") || name.Equals("currency") || name.Equals("decimal")) {
            TypeCode = TypeKind.Double;
            TypeName = "double";
            if (ProjectConverter.LoggingEnabled) {
                ClassRef = TypeInfoRegistry.ResolveTypeInfo("System.Double");
            }
        } else if (name.Equals("system.dbnull")) {
            TypeCode = TypeKind.Object;
            TypeName = "null";
        } else {
            TypeCode = TypeKind.Custom;
            ClassRef = TypeInfoRegistry.ResolveTypeInfo(original);
            // An unsupported class keeps the name as written and skips the enum check. Otherwise
            // the name becomes the CLR type's full name, and IsEnum follows the CLR type.
            if (ClassRef.IsUnsupported) {
                if (ProjectConverter.ErrorReporter != null) {
                    ProjectConverter.ErrorReporter.ReportWarning("Unsupported class '" + original + "'.");
                }
                TypeName = original;
                return;
            }
            TypeName = ClassRef.ClrType.FullName;
            if (ClassRef.ClrType.IsEnum) {
                IsEnum = true;
            }
        }
    }

    /// <summary>
    /// TypeName is assigned first, but every branch of the parse overwrites it.
    /// </summary>
    public TypeReference(String name) {
        TypeName = name;
        ParseTypeName(name);
    }

    /// <summary>
    /// Returns true when this reference is an enum, or else when its origin's return type is
    /// enum-like, checked recursively. The comparison with this stops a reference that is its own
    /// origin's return type from looping.
    /// </summary>
    public bool IsEnumLike() {
        if (IsEnum) {
            return true;
        }
        if (Origin != null && Origin.returnType != null && Origin.returnType != this && Origin.returnType.IsEnumLike()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the Null and NullReference kinds count. The Object and Custom kinds do not, even though
    /// their names are also object.
    /// </summary>
    public bool IsObjectType() {
        if (TypeCode == TypeKind.Null || TypeCode == TypeKind.NullReference) {
            return true;
        }
        return false;
    }
}
