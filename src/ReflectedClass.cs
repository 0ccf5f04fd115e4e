/*
 * Describes one class for lookups that ignore case. It draws on its own Methods, Fields,
 * Properties and Events arrays, on extra CLR types in Types whose public members are read by
 * reflection on demand, and on other ReflectedClass instances added with AddReference. The field,
 * property and method lookups first rewrite the name through the alias table and then search the
 * own array, the extra types and each reference in turn, returning the first hit. FindEvent uses a
 * separate name map instead. GetName, GetFullName and GetNamespace prefer ClrType and fall back to
 * SimpleName.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

public class ReflectedClass {
    /// <summary>
    /// Starts true. The unit loader clears it after binding, and IsLoaded then tells whether
    /// members were actually loaded.
    /// </summary>
    public bool NeedsLoad = true;
    public bool IsUnsupported = false;
    public String ClassName = null;
    public ReflectedClass BaseClass = null;
    public ReflectedClass Owner = null;
    public MethodInfo[] Methods = null;
    public FieldInfo[] Fields = null;
    public PropertyInfo[] Properties = null;
    /// <summary>
    /// Extra CLR types searched after the own arrays. Their public members are fetched by
    /// reflection on every lookup and are not cached.
    /// </summary>
    public Type[] Types = null;
    public ArrayList Items = null;
    public EventInfo[] Events = null;
    public String SimpleName = null;
    public Type ClrType = null;
    /// <summary>
    /// Maps lower-cased names to target names. It is filled by AddAlias and used both to rename
    /// lookups and to answer HasAlias.
    /// </summary>
    Hashtable aliases = null;
    /// <summary>
    /// Maps lower-cased names to target names. Only FindEvent reads it, through MapName.
    /// </summary>
    Hashtable nameMap = null;
    public bool IsShared = false;
    public bool IsLoaded = false;



    ArrayList references = null;

    /// <summary>
    /// Adds a reference only if the list does not already contain it. References are searched in
    /// the order they were added.
    /// </summary>
    public void AddReference(ReflectedClass reference) {
        if (references == null)
            references = new ArrayList();
        if (!references.Contains(reference)) {
            references.Add(reference);
        }
    }

    /// <summary>
    /// Set through the write-only MemberName property. FindDefaultMembers tries it before the
    /// type's default members.
    /// </summary>
    string memberName = null;

    public string MemberName {
        set {
            memberName = value;
        }
    }

    public String GetName() {
        if (ClrType != null) {
            return ClrType.Name;
        }
        return SimpleName;
    }

    public String GetNamespace() {
        if (ClrType != null) {
            return ClrType.Namespace;
        }
        return null;
    }

    public String GetFullName() {
        if (ClrType == null) {
            return SimpleName;
        }
        return ClrType.FullName;
    }

    String MapName(String name) {
        if (nameMap != null && nameMap.ContainsKey(name.ToLower())) {
            return nameMap[name.ToLower()].ToString();
        }
        return name;
    }

    /// <summary>
    /// Searches own events, then the extra types' public events, then each reference, and returns
    /// the first match or null. Each referenced class applies its own name map to the name that was
    /// already mapped here.
    /// </summary>
    public EventInfo FindEvent(String name) {
        name = MapName(name);
        {
            if (Events != null) {
                {
                    int count = Events.Length;
                    for (int i = 0; i < count; i++) {
                        EventInfo info = Events[i];
                        {
                            // Own events are matched exactly by case, while events of the extra
                            // types are matched without regard to case.
                            if (info.Name.Equals(name)) {
                                return info;
                            }
                        }
                    }
                }
            }
            if (Types != null) {
                for (int t = 0; t < Types.Length; t++) {
                    EventInfo[] typeEvents = Types[t].GetEvents();
                    for (int j = 0; j < typeEvents.Length; j++) {
                        if (name.ToLower().Equals(typeEvents[j].Name.ToLower())) {
                            return typeEvents[j];
                        }
                    }
                }
            }
            if (references != null) {
                EventInfo found = null;
                foreach (ReflectedClass reference in references) {
                    found = reference.FindEvent(name);
                    if (found != null) {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public ReflectedClass() {
    }

    public ReflectedClass(String name) {
        ClassName = name;
        SimpleName = name;
        NeedsLoad = true;
    }


    /// <summary>
    /// Returns true if a field, property or method of that name is found. Any exception raised by
    /// those lookups is swallowed, and the result is then false.
    /// </summary>
    public bool HasMember(String name) {
        try {
            {
                FieldInfo field = FindField(name);
                if (field != null) {
                    return true;
                }
                PropertyInfo property = FindProperty(name);
                if (property != null) {
                    return true;
                }
                return HasMethod(name);
            }
        }
        catch {
            {
            }
        }
        return false;
    }

    /// <summary>
    /// Methods must be non-null here, because its length is read before any check. The name passed
    /// to references is already aliased and lower-cased, and each reference applies its own aliases
    /// again.
    /// </summary>
    bool HasMethod(String name) {
        name = ApplyAlias(name);
        name = name.ToLower();
        int count = Methods.Length;
        MethodInfo method = null;
        int i;
        for (i = 0; i < count; i++) {
            method = Methods[i];
            if (method.Name.ToLower().Equals(name)) {
                return true;
            }
        }
        if (Types != null) {
            for (int t = 0; t < Types.Length; t++) {
                MethodInfo[] typeMethods = Types[t].GetMethods();
                int methodCount = typeMethods.Length;
                for (int j = 0; j < methodCount; j++) {
                    method = typeMethods[j];
                    if (method.Name.ToLower().Equals(name)) {
                        return true;
                    }
                }
            }
        }
        if (references != null) {
            bool found = false;
            foreach (ReflectedClass reference in references) {
                found = reference.HasMethod(name);
                if (found) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null at once when the class has neither own fields nor extra types. Otherwise the
    /// aliased, lower-cased name is compared with the own fields, then the extra types' public
    /// fields, then each reference.
    /// </summary>
    public FieldInfo FindField(String name) {
        name = ApplyAlias(name);
        if (Fields == null && Types == null) {
            return null;
        }
        name = name.ToLower();
        int i;
        if (Fields != null) {
            for (i = 0; i < Fields.Length; i++) {
                if (name.Equals(Fields[i].Name.ToLower())) {
                    return Fields[i];
                }
            }
        }
        if (Types != null) {
            for (int t = 0; t < Types.Length; t++) {
                FieldInfo[] typeFields = Types[t].GetFields();
                int count = typeFields.Length;
                for (int j = 0; j < count; j++) {
                    FieldInfo field = typeFields[j];
                    if (name.Equals(field.Name.ToLower())) {
                        return field;
                    }
                }
            }
        }
        if (references != null) {
            FieldInfo found = null;
            foreach (ReflectedClass reference in references) {
                found = reference.FindField(name);
                if (found != null) {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Derives a type from the first member FindDefaultMembers returns: a field's type, a
    /// property's type or a method's return type. That type's full CLR name goes to the parsing
    /// TypeReference constructor. For example, a default property of type System.String yields a
    /// String-kind reference named string.
    /// </summary>
    public TypeReference GetValueType() {
        if (ClrType == null) {
            return null;
        }
        MemberInfo[] members = FindDefaultMembers();
        if (members == null) {
            return null;
        }
        MemberInfo member = members[0];
        TypeReference result = null;
        if (member.MemberType == MemberTypes.Field) {
            result = new TypeReference(member.ReflectedType.GetField(member.Name).FieldType.FullName);
            return result;
        }
        if (member.MemberType == MemberTypes.Property) {
            result = new TypeReference(member.ReflectedType.GetProperty(member.Name).PropertyType.FullName);
            return result;
        }
        if (member.MemberType == MemberTypes.Method) {
            result = new TypeReference(member.ReflectedType.GetMethod(member.Name).ReturnType.FullName);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Checks the alias table first, which needs no reflection, and only then runs the full member
    /// search.
    /// </summary>
    public bool HasAnyMember(String name) {
        bool found = HasAlias(name);
        if (found) {
            return true;
        }
        found = HasMember(name);
        return found;
    }

    public bool HasAlias(String name) {
        String key = name.ToLower();
        if (aliases != null && aliases.Contains(key)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null or empty target maps the name to itself. A later call with the same name, in any
    /// case, replaces the earlier target.
    /// </summary>
    public void AddNameMap(String name, String target) {
        if (nameMap == null) {
            nameMap = new Hashtable();
        }
        if (target == null || target == "") {
            target = name;
        }
        nameMap[name.ToLower()] = target;
    }

    /// <summary>
    /// As in AddNameMap, a null or empty target maps the name to itself. Such an alias still counts
    /// for HasAlias but renames nothing, and later calls with the same name in any case overwrite
    /// it.
    /// </summary>
    public void AddAlias(String name, String target) {
        if (aliases == null) {
            aliases = new Hashtable();
        }
        if (target == null || target == "") {
            target = name;
        }
        aliases[name.ToLower()] = target;
    }

    /// <summary>
    /// Returns the stored target with its own casing, or the name unchanged when there is no alias.
    /// Callers lower-case the result afterwards.
    /// </summary>
    public String ApplyAlias(String name) {
        String key = name.ToLower();
        if (aliases != null && aliases.Contains(key)) {
            return aliases[key].ToString();
        }
        return name;
    }

    public bool HasMembers() {
        if (ClrType == null) {
            return false;
        }
        MemberInfo[] members = FindDefaultMembers();
        if (members != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the members that stand for the class's value, in priority order. First comes the
    /// member named by MemberName after aliasing, then the type's DefaultMemberAttribute members,
    /// with a fixed override to Value for System.Web.HttpCookie, then the first extra type that has
    /// default members. An empty result becomes null, so callers only test for null.
    /// </summary>
    public MemberInfo[] FindDefaultMembers() {
        if (ClrType == null) {
            return null;
        }
        if (memberName != null) {
            String name = ApplyAlias(memberName);
            MemberInfo[] named = ClrType.GetMember(name);
            if (named != null && named.Length > 0) {
                return named;
            }
        }
        MemberInfo[] members = ClrType.GetDefaultMembers();
        // This override runs after GetDefaultMembers and returns whatever GetMember finds, even an
        // empty array.
        if (ClassName.Equals("System.Web.HttpCookie")) {
            members = ClrType.GetMember("Value");
            return members;
        }
        if (members == null || (members != null && members.Length == 0)) {
            if (Types != null) {
                for (int t = 0; t < Types.Length; t++) {
                    members = Types[t].GetDefaultMembers();
                    if (members != null && members.Length > 0) {
                        return members;
                    }
                }
            }
        }
        if (members != null && members.Length == 0) {
            return null;
        }
        return members;
    }

    /// <summary>
    /// Uses the same search order as FindField but has no early return, so a class with no
    /// properties and no extra types still asks its references.
    /// </summary>
    public PropertyInfo FindProperty(String name) {
        name = ApplyAlias(name);
        name = name.ToLower();
        int i;
        if (Properties != null) {
            for (i = 0; i < Properties.Length; i++) {
                if (name.Equals(Properties[i].Name.ToLower())) {
                    return Properties[i];
                }
            }
        }
        if (Types != null) {
            for (int t = 0; t < Types.Length; t++) {
                PropertyInfo[] typeProperties = Types[t].GetProperties();
                int count = typeProperties.Length;
                for (int j = 0; j < count; j++) {
                    PropertyInfo property = typeProperties[j];
                    if (name.Equals(property.Name.ToLower())) {
                        return property;
                    }
                }
            }
        }
        if (references != null) {
            PropertyInfo found = null;
            foreach (ReflectedClass reference in references) {
                found = reference.FindProperty(name);
                if (found != null) {
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every method whose name matches, ignoring case, and that has at least minParameters
    /// parameters. With minParameters 2, Foo(a) is skipped while Foo(a, b) and Foo(a, b, c) are
    /// both kept. Returns null when Methods is null, before the extra types are tried.
    /// </summary>
    public System.Collections.ArrayList FindMethods(String name, int minParameters) {
        name = ApplyAlias(name);
        name = name.ToLower();
        System.Collections.ArrayList matches = new System.Collections.ArrayList();
        if (Methods == null) {
            return null;
        }
        {
            int count = Methods.Length;
            MethodInfo method = null;
            ParameterInfo[] parameters = null;
            for (int i = 0; i < count; i++) {
                method = Methods[i];
                parameters = method.GetParameters();
                if (method.Name.ToLower().Equals(name) && parameters.Length >= minParameters) {
                    matches.Add(method);
                }
            }
        }
        if (Types != null) {
            for (int t = 0; t < Types.Length; t++) {
                MethodInfo[] typeMethods = Types[t].GetMethods();
                int methodCount = typeMethods.Length;
                for (int j = 0; j < methodCount; j++) {
                    MethodInfo method = typeMethods[j];
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name.ToLower().Equals(name) && parameters.Length >= minParameters) {
                        matches.Add(method);
                    }
                }
            }
        }
        // References are consulted only when the class and its extra types found nothing. The
        // first reference with a non-empty list supplies the whole result.
        if (matches.Count > 0) {
            return matches;
        }
        if (references != null) {
            System.Collections.ArrayList found;
            foreach (ReflectedClass reference in references) {
                found = reference.FindMethods(name, minParameters);
                if (found != null && found.Count > 0) {
                    return found;
                }
            }
        }
        return null;
    }
}
