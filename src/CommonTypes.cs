/*
 * Keeps one shared TypeReference per type kind in public static fields. Each is built through the
 * TypeReference(TypeKind) constructor, which fills in the type name and for some kinds the class
 * reference. ForTypeKind maps a kind to one of these shared objects, so every caller asking for
 * the same kind gets the same instance, and a field set on it is seen by all of them. The fields
 * are not readonly, so assigning a new instance to one changes what later lookups return.
 */
using System;

public class CommonTypes {
    /// <summary>
    /// Returns one of the static fields below without copying it. A kind with no case, such as
    /// Optional, falls through the switch and yields null, so callers must check the result.
    /// </summary>
    public static TypeReference ForTypeKind(TypeKind kind) {
        switch (kind) {
            case TypeKind.Null:
                return ObjectType;
            case TypeKind.Byte:
                return ByteType;
            case TypeKind.Boolean:
                return BoolType;
            case TypeKind.Char:
                return CharType;
            case TypeKind.Decimal:
                return DoubleType;
            case TypeKind.DateTime:
                return DateTimeType;
            case TypeKind.Double:
                return DecimalType;
            case TypeKind.Single:
                return SingleType;
            case TypeKind.Int32:
                return Int32Type;
            case TypeKind.Int64:
                return Int64Type;
            case TypeKind.Object:
                return NullType;
            case TypeKind.Custom:
                return SystemObjectType;
            case TypeKind.Int16:
                return Int16Type;
            case TypeKind.String:
                return StringType;
            case TypeKind.NullReference:
                return VariantType;
            case TypeKind.Unspecified:
                return ArrayType;
            case TypeKind.Void:
                return VoidType;
        }
        return null;
    }

    /// <summary>
    /// Field initializers run when the class is first used. Whether these instances get a ClassRef
    /// therefore depends on ProjectConverter.LoggingEnabled at that moment, not at lookup time.
    /// </summary>
    public static TypeReference ObjectType = new TypeReference(TypeKind.Null);

    public static TypeReference ByteType = new TypeReference(TypeKind.Byte);

    public static TypeReference BoolType = new TypeReference(TypeKind.Boolean);

    public static TypeReference CharType = new TypeReference(TypeKind.Char);

    public static TypeReference Int16Type = new TypeReference(TypeKind.Int16);

    public static TypeReference Int32Type = new TypeReference(TypeKind.Int32);

    public static TypeReference Int64Type = new TypeReference(TypeKind.Int64);

    public static TypeReference DecimalType = new TypeReference(TypeKind.Double);

    public static TypeReference StringType = new TypeReference(TypeKind.String);

    public static TypeReference SingleType = new TypeReference(TypeKind.Single);

    public static TypeReference DateTimeType = new TypeReference(TypeKind.DateTime);

    public static TypeReference SystemObjectType = new TypeReference(TypeKind.Custom);

    public static TypeReference NullType = new TypeReference(TypeKind.Object);

    public static TypeReference VariantType = new TypeReference(TypeKind.NullReference);

    public static TypeReference OptionalType = new TypeReference(TypeKind.Optional);

    /// <summary>
    /// This is a separate object from SystemObjectType even though both are built from the same
    /// kind, so a reference comparison tells them apart.
    /// </summary>
    public static TypeReference AnyType = new TypeReference(TypeKind.Custom);
    public static TypeReference ArrayType = new TypeReference(TypeKind.Unspecified);
    public static TypeReference VoidType = new TypeReference(TypeKind.Void);
    public static TypeReference DoubleType = new TypeReference(TypeKind.Decimal);
    public CommonTypes() {
    }
}
