/*
 * Represents one named source unit and answers which types, classes and members it provides.
 * GetUnit hands out instances from a static table and builds a new one through the private
 * constructor on a miss. The constructor normalizes the name, picks a translator for known unit
 * names and lists the unit's type names through TypeInfoRegistry. For units that are not external
 * it also loads and binds every listed class, and it then registers itself in the table. Member
 * lookups ask the translator first and the classes second, caching hits by lower-cased name.
 */
using System;
using System.Collections;

public class NamespaceLoader {
    TranslatorBase translator;
    /// <summary>
    /// Set by TypeInfoRegistry.ListTypeNames through its ref parameter. When true, no class names
    /// are read, and LoadType qualifies names with the unit and binds them without loading members.
    /// </summary>
    bool isExternal = false;
    /// <summary>
    /// Maps lower-cased names to MemberMatch hits from FindMember. Misses are not stored, so a name
    /// that is not found is searched again on every call.
    /// </summary>
    Hashtable memberCache = null;
    System.Collections.ArrayList typeNames = null;
    System.Collections.ArrayList classNames = null;
    String unitName = null;

    public String UnitName {
        set {
            unitName = value;
        }
        get {
            return unitName;
        }
    }


    NamespaceLoader(String name) {
        isExternal = false;
        memberCache = null;
        typeNames = null;
        classNames = null;
        memberCache = new Hashtable();
        isExternal = false;
        translator = null;
        // A quoted name loses its first and last characters, so "Forms" becomes Forms. Only the
        // leading quote is checked.
        if (name.StartsWith("\"")) {
            name = name.Substring(1, name.Length - 2);
        }
        String key = name.ToLower();
        // Messages is treated as Dialogs, both for the stored unit name and for the translator
        // choice below.
        if (key.Equals("messages")) {
            name = "Dialogs";
            key = "dialogs";
        }
        UnitName = name;
        // The keys are distinct, so at most one branch assigns a translator. Any other unit keeps
        // a null translator, and FindMember then relies on its classes alone.
        if (key.Equals("forms")) {
            translator = new ApplicationFunctionHandler();
        }
        if (key.Equals("windows")) {
            translator = new ApiCallConverter();
        }
        if (key.Equals("system")) {
            translator = new PascalCallTranslator();
        }
        if (key.Equals("strutils")) {
            translator = new FunctionTranslator();
        }
        if (key.Equals("sysutils")) {
            translator = new SysUtilsTranslator();
        }
        if (key.Equals("classes")) {
            translator = new ClassRoutineConverter();
        }
        if (key.Equals("math")) {
            translator = new MathFunctionHandler();
        }
        if (key.Equals("dateutils")) {
            translator = new DateRoutineConverter();
        }
        if (key.Equals("variants")) {
            translator = new VariantTranslator();
        }
        if (key.Equals("dialogs")) {
            translator = new DialogFunctionHandler();
        }
        if (key.Equals("types")) {
            translator = new GraphicsTranslator();
        }
        typeNames = TypeInfoRegistry.ListTypeNames(name, ref isExternal);
        if (!isExternal) {
            classNames = TypeInfoRegistry.ReadEnumNames(name);
        } else {
            classNames = null;
        }
        // Each class node that still needs loading has its members loaded and bound. NeedsLoad is
        // then cleared so that later passes over the same node skip it.
        if (classNames != null) {
            ReflectedClass reflected = null;
            foreach (String className in classNames) {
                reflected = TypeInfoRegistry.FindOrCreateTypeNode(className);
                if (reflected.NeedsLoad) {
                    if (ProjectConverter.ErrorReporter != null) {
                        SourceUnit reporter = ProjectConverter.ErrorReporter;
                        // For unit SysUtils and class TFoo the status line reads Loading:
                        // SysUtils/TFoo.xml. It is shown only when an error reporter is set.
                        String[] parts = new string[5];
                        parts[0] = "Loading: ";
                        parts[1] = unitName;
                        parts[2] = "/";
                        parts[3] = className;
                        parts[4] = ".xml";
                        reporter.SetStatusText(string.Concat(parts));
                    }
                    TypeInfoRegistry.LoadTypeMembers(unitName, className, reflected);
                    TypeInfoRegistry.BindTypeInfo(reflected);
                    reflected.NeedsLoad = false;
                    reflected.IsLoaded = true;
                }
            }
        }
        // Registered under UnitName, the name after normalization. The Hashtable compares keys
        // with case, so GetUnit finds this instance only when given that exact string.
        loaders[UnitName] = this;
    }

    /// <summary>
    /// Looks the name up in three steps: the cache, then the translator, then each listed class in
    /// order through HasAlias. A name the translator claims never reaches the classes, and among
    /// the classes the first one with the alias wins.
    /// </summary>
    public MemberMatch FindMember(String name) {
        if (memberCache[name.ToLower()] != null) {
            return (MemberMatch)memberCache[name.ToLower()];
        }
        MemberMatch match = null;
        if (translator != null) {
            if (translator.isMember(name)) {
                match = new MemberMatch(name, translator);
                memberCache[name.ToLower()] = match;
                return match;
            }
        }
        ReflectedClass reflected = null;
        if (classNames != null) {
            foreach (String className in classNames) {
                reflected = TypeInfoRegistry.FindOrCreateTypeNode(className);
                if (reflected.HasAlias(name)) {
                    MemberMatch found = new MemberMatch(name, reflected, unitName);
                    memberCache[name.ToLower()] = found;
                    return found;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Drops every registered unit, so the next GetUnit call rebuilds it. This works even before
    /// any unit exists, while the table is still null.
    /// </summary>
    public static void ClearCache() {
        if (loaders != null) {
            loaders.Clear();
        }
    }


    static Hashtable loaders = null;
    public bool IsExternal {
        get {
            return isExternal;
        }
    }

    /// <summary>
    /// On a miss the new loader is returned here, but it is stored in the table by its own
    /// constructor, not by this method.
    /// </summary>
    public static NamespaceLoader GetUnit(String name) {
        if (loaders == null) {
            loaders = new Hashtable();
        }
        NamespaceLoader loader = (NamespaceLoader)loaders[name];
        if (loader == null) {
            loader = new NamespaceLoader(name);
            return loader;
        } else {
            return loader;
        }
    }

    /// <summary>
    /// Searches the type names first and the class names second, ignoring case. Returns false when
    /// both lists are null.
    /// </summary>
    public bool Contains(String name) {
        bool found = false;
        if (typeNames != null) {
            found = ContainsName(typeNames, name);
        }
        if (found) {
            return true;
        }
        if (classNames != null) {
            found = ContainsName(classNames, name);
        }
        return found;
    }

    /// <summary>
    /// Runs the same class scan as the last step of FindMember, but it neither asks the translator
    /// nor uses the cache.
    /// </summary>
    public MemberMatch LookupClass(String name) {
        if (classNames != null) {
            ReflectedClass reflected = null;
            foreach (String className in classNames) {
                reflected = TypeInfoRegistry.FindOrCreateTypeNode(className);
                if (reflected.HasAlias(name)) {
                    MemberMatch found = new MemberMatch(name, reflected, unitName);
                    return found;
                }
            }
        }
        return null;
    }

    bool ContainsName(System.Collections.ArrayList names, String name) {
        name = name.ToLower();
        foreach (String entry in names) {
            if (entry.ToLower().Equals(name)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a fresh Custom TypeReference on each call. Only the ReflectedClass behind it is
    /// shared, and it is loaded while NeedsLoad is still set.
    /// </summary>
    public TypeReference LoadType(String name) {
        ReflectedClass reflected = null;
        if (!isExternal) {
            reflected = TypeInfoRegistry.FindOrCreateTypeNode(name);
            if (reflected.NeedsLoad) {
                TypeInfoRegistry.LoadTypeMembers(unitName, name, reflected);
                TypeInfoRegistry.BindTypeInfo(reflected);
                reflected.NeedsLoad = false;
                reflected.IsLoaded = true;
            }
        } else {
            // External names without a dot get the unit as a prefix, so Button in unit Controls
            // becomes Controls.Button, while Controls.Button is used as given.
            if (name.IndexOf(".") == -1) {
                name = String.Concat(unitName, ".", name);
            }
            reflected = TypeInfoRegistry.FindOrCreateTypeNode(name);
            if (reflected.NeedsLoad) {
                TypeInfoRegistry.BindTypeInfo(reflected);
                reflected.NeedsLoad = false;
                // External classes are bound but their members are not loaded from the unit, and
                // IsLoaded stays false to record that.
                reflected.IsLoaded = false;
            }
        }
        TypeReference reference = new TypeReference();
        reference.TypeCode = TypeKind.Custom;
        reference.TypeName = reflected.GetName();
        reference.ClassRef = reflected;
        if (reflected.IsUnsupported && ProjectConverter.ErrorReporter != null) {
            ProjectConverter.ErrorReporter.ReportWarning("Unsupported class '" + reflected.ClassName + "'.");
        }
        return reference;
    }
}
