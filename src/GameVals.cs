/*
 * Game values keyed by BR.GV. Stored values load on initialization and are saved after every set.
 */
using SYLELIX;

public class GameVals : ValueManager<GameVals, BR.GV, object>
{
    protected override void OnInitialize()
    {
        base.OnInitialize();
        Load();
    }

    protected override void _Set(BR.GV type, object value)
    {
        base._Set(type, value);
        Save();
    }
}
