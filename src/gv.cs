// The game's global values, shared by its scripts.
public static class gv
{
    public static int level;
    public static int nitros;
    public static bool introloop;
    public static float musicvol;
    public static float loopvol;
    public static bool respawn;
    public static bool nitropressed;
    public static bool isdriving;
    public static bool nitroactiv;
}
