/*
 * Collects entries in the order they are added and hands them out one at a time through an
 * internal position. Next advances the position and Reset rewinds it, while At and Position read
 * without moving it.
 */
using System;
using System.Collections;

/// <summary>
/// Sequential cursor over entries; CurrentLine follows the line of the entry last returned by
/// Next.
/// </summary>
public class EntryList {
    public String Title = null;
    ArrayList entries = null;
    int position = 0;
    public int MaxDepth = 0;
    public int CurrentLine = 0;
    public EntryList() {
        entries = new ArrayList();
        position = 0;
    }


    ~EntryList() {
        entries.Clear();
        entries = null;
    }

    public void Add(Entry entry) {
        entries.Add(entry);
    }

    /// <summary>
    /// Past the last entry the ArrayList indexer throws ArgumentOutOfRangeException. Callers must
    /// stop after as many calls as entries were added, or call Reset first.
    /// </summary>
    public Entry Next() {
        Entry entry = (Entry)entries[position];
        position++;
        CurrentLine = entry.Line;
        return entry;
    }

    public void Reset() {
        position = 0;
        CurrentLine = 0;
    }

    public Entry At(int index) {
        return (Entry)entries[index];
    }

    public int Position() {
        return position;
    }
}
