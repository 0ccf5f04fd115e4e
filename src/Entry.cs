using System;

public class Entry {
    ParameterSpec spec;

    int index = 0;
    int offset = 0;
    /// <summary>
    /// The spec is cloned, so later changes to the caller's spec do not reach this entry.
    /// </summary>
    public Entry(int entryIndex, ParameterSpec entrySpec, int entryOffset) {
        index = entryIndex;
        spec = (ParameterSpec)entrySpec.Clone();
        offset = entryOffset;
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

    public int Offset {
        get {
            return offset;
        }
    }
}
