/*
 * Ten input codes, from Action0 (0) through ToggleMlook (9).
 */
namespace BraroTor
{
    public enum AxisCode
    {
        Action0,
        Action1,
        Action2,
        Action3,
        Horizontal0,
        Vertical0,
        Submit,
        Cancel,
        Mlook,
        ToggleMlook
    }
}
