namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// What a destroy quest counts. The default (Orc, any monster) is what a quest with missing
    /// parameters listens to.
    /// </summary>
    public enum DestroyableObjectType
    {
        Orc,
        BigOrc,
        Boss,
        ShieldOrc,
        ArmedOrc,
        HairyOrc,
        HelmetOrc,
        Bridge,
        TnT,
        VolcanoStoneBlock
    }
}
