/// <summary>
/// Card elements, with explicit integer values that differ from declaration order.
/// </summary>
public enum Element{
        Fire = 1 ,
        Water = 3,
        Earth = 2,
        Air = 4
    }
