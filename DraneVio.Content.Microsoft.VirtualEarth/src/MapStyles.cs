/*
 * Lists four map style choices: aerial, road, hybrid and hillshade.
 */
namespace DraneVio.Content.Microsoft.VirtualEarth
{
    public enum MapStyles
    {
        Aerial,
        Road,
        Hybrid,
        Hillshade
    };
}
