/// <summary>Where things stand on the world map, per stage (Resources MapData/map_position_info).</summary>
public class JSON_MAPPOSITION_ROOT
{
    /// <summary>
    /// One entry per stage; each holds that stage's level balls, objects and gate.
    /// </summary>
    public JSON_MAPPOSITION_STAGE[] stages;
}

public class JSON_MAPPOSITION_STAGE
{
    /// <summary>
    /// Coordinates are strings, like every value here, so readers must parse them before use.
    /// </summary>
    public JSON_MAPPOSITION_LEVEL_BALL[] level_balls;
    public JSON_MAPPOSITION_OBJECT[] objects;
    /// <summary>
    /// A single gate per stage, while level balls and objects come as arrays.
    /// </summary>
    public JSON_MAPPOSITION_GATE gate;
}

public class JSON_MAPPOSITION_LEVEL_BALL
{
    public string level;
    public string pos_x;
    public string pos_y;
}

public class JSON_MAPPOSITION_OBJECT
{
    /// <summary>
    /// depth and click are kept as text too, whatever they hold.
    /// </summary>
    public string object_num;
    public string pos_x;
    public string pos_y;
    public string img;
    public string depth;
    public string click;
}

public class JSON_MAPPOSITION_GATE
{
    public string pos_x;
    public string pos_y;
}
