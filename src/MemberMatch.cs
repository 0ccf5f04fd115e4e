/*
 * Records where a member name was found: either a translator that handles the name itself, or a
 * reflected class paired with a second string. The first constructor leaves Class and Alias null,
 * and the second leaves Loader null.
 */
using System;

public class MemberMatch {
    String memberName;
    ReflectedClass ownerClass;
    String alias;
    TranslatorBase loader;

    public String MemberName {
        get {
            return memberName;
        }
    }

    public ReflectedClass Class {
        get {
            return ownerClass;
        }
    }

    public String Alias {
        get {
            return alias;
        }
    }

    public TranslatorBase Loader {
        get {
            return loader;
        }
    }

    public MemberMatch(String name, TranslatorBase translator) {
        memberName = name;
        ownerClass = null;
        loader = translator;
    }

    public MemberMatch(String name, ReflectedClass owner, String aliasName) {
        memberName = name;
        ownerClass = owner;
        alias = aliasName;
    }
}
