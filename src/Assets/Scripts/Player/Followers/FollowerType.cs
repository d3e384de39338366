namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// The companions; Falcon and Fay fly.
    /// </summary>
    public enum FollowerType
    {
        Princess,
        Falcon,
        Fay
    }
}
