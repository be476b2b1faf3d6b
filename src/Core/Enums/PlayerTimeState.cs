/*
 * Speed settings plus Pause, with SpeedX1 as the default zero value.
 */
namespace Core.Enums
{
    public enum PlayerTimeState
    {
        SpeedX1,
        SpeedX2,
        SpeedX3,
        Pause
    }
}
