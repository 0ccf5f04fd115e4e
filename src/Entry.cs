/*
 * Holds a parameter specification with its index and source line, all fixed at construction. The
 * spec is stored as a clone, so later edits to the caller's object do not reach the entry.
 */
using System;

public class Entry {
    ParameterSpec spec;

    int index = 0;
    int line = 0;
    public Entry(int entryIndex, ParameterSpec entrySpec, int entryLine) {
        index = entryIndex;
        spec = (ParameterSpec)entrySpec.Clone();
        line = entryLine;
    }


    ~Entry() {
        spec = null;
    }

    public int Index {
        get {
            return index;
        }
    }

    public ParameterSpec Spec {
        get {
            return spec;
        }
    }

    public int Line {
        get {
            return line;
        }
    }
}
