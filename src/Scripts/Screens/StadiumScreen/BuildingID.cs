/*
 * Stadium screen buildings; Stadium is zero and Undefined comes last, at 8.
 */
namespace Assets.Scripts.Screens.StadiumScreen
{
    public enum BuildingID
    {
        Stadium = 0,
        Hospital,
        Marketplace,
        Academy,
        Factory,
        Hotel,
        Brickyard,
        Cinema,
        Undefined
    }
    
}
