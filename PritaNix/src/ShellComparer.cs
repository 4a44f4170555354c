/*
 * Provides IComparer implementations for sorting, mostly of QMenuItem. Name comparisons use the
 * Windows shell's logical string compare, which orders digit runs by number value, so "item2"
 * sorts before "item10". The comparers differ only in the key used and where empty values go.
 */
using System;
using System.Collections.Generic;
using PritaNix.Interop;
namespace PritaNix;

internal sealed class ShellFileNameComparer : IComparer<object>
{
    public int Compare(object? x, object? y)
    {
        // Null or empty text sorts before any non-empty text, and two such values compare equal.
        if (x is null || x.ToString()!.Length == 0)
        {
            if (y is null || y.ToString()!.Length == 0)
            {
                return 0;
            }
            return -1;
        }

        if (y is null || y.ToString()!.Length == 0)
        {
            return 1;
        }
        
        return PInvoke.StrCmpLogicalW(x.ToString(), y.ToString());
    }
}

internal sealed class ExtComparer : IComparer<QMenuItem>
{
    public int Compare(QMenuItem x, QMenuItem y)
    {
        // Items without an extension sort after every item that has one and are ordered among
        // themselves by their full Name.
        if (x.Extension.Length == 0)
        {
            if (y.Extension.Length == 0)
            {
                return PInvoke.StrCmpLogicalW(x.Name, y.Name);
            }
            return 1;
        }
        
        if (y.Extension.Length == 0)
        {
            return -1;
        }
        
        // Extensions are compared with string.Compare, which is culture-sensitive and
        // case-sensitive. Only equal extensions fall through to the name comparison.
        int num = string.Compare(x.Extension, y.Extension);
        if (num == 0)
        {
            return PInvoke.StrCmpLogicalW(GetFileNameWithoutExtension(x.Name), GetFileNameWithoutExtension(y.Name));
        }
        return num;
    }

    static string GetFileNameWithoutExtension(string path)
    {
        // Only the last dot counts, so "a.b.txt" becomes "a.b", and a name without a dot is
        // compared whole.
        int length = path.LastIndexOf('.');
        if (length == -1)
        {
            return path;
        }
        return path.Substring(0, length);
    }
}

internal sealed class TitleComparer : IComparer<QMenuItem>
{
    public int Compare(QMenuItem x, QMenuItem y)
    {
        return PInvoke.StrCmpLogicalW(x.Text, y.Text);
    }
}

internal sealed class ModifiedDateComparer : IComparer<QMenuItem>
{
    public ModifiedDateComparer(bool fDescending)
    {
        Descending = fDescending;
    }

    public int Compare(QMenuItem x, QMenuItem y)
    {
        int num = DateTime.Compare(x.ModifiedDate, y.ModifiedDate);
        // Items with equal dates are always ordered by Text ascending, whatever Descending is,
        // because this return comes before the sign inversion.
        if (num == 0)
        {
            return PInvoke.StrCmpLogicalW(x.Text, y.Text);
        }
        // The sign is inverted when Descending is true, so Descending true reverses DateTime.Compare
        // order and puts newer items first.
        if (Descending)
        {
            return -num;
        }
        return num;
    }

    public bool Descending { get; private set; }
}
