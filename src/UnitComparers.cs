using System.Collections;
using Contents.Motors.Motor5;

/// <summary>
/// Orders any comparable values from biggest to smallest.
/// </summary>
public class ReverseComparer : IComparer{
    public int Compare(object x, object y){
        return Comparer.Default.Compare(y, x);
    }
}

/// <summary>
/// Orders quantities ascending by value; x and y must be DataType.
/// </summary>
public class UnitComparer : IComparer{
    public int Compare(object x, object y){
        return ((DataType)x).value.CompareTo(((DataType)y).value);
    }
}

public class UnitReverseComparer : IComparer{
    public int Compare(object x, object y){
        return ((DataType)y).value.CompareTo(((DataType)x).value);
    }
}
