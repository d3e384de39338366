/*
 * Names the three resource kinds, valued 0 to 2 in declaration order.
 */
namespace Assets.Scripts
{
    public enum ResourceType
    {
        Coins,
        Crowns,
        Stars
    }
}
