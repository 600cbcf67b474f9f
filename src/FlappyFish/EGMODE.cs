/*
 * Declares nine game modes numbered explicitly from 0, GMODE_START, through 8, GMODE_END.
 */
namespace FlappyFish
{
    public enum EGMODE
    {
        GMODE_START = 0,
        GMODE_GAME = 1,
        GMODE_LEVELCHOOSER = 2,
        GMODE_STATISTICS = 3,
        GMODE_MENU = 4,
        GMODE_GAMEOVER = 5,
        GMODE_HOWTOPLAY = 6,
        GMODE_SPLASHSCREEN = 7,
        GMODE_END = 8,
    }
}
