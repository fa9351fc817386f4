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
        ToggleMlook,

        // Read by SpaceFighterControls for thrust and turning; set by LocalInput under Vertical0 and Horizontal0.
        Move = Vertical0,
        Mrot = Horizontal0
    }
}
