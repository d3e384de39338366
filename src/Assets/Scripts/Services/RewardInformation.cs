using System;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// An amount of one resource granted as a reward; edited in inspector lists and data files.
    /// </summary>
    [Serializable]
    public class RewardInformation
    {
        public ResourceType ResourceType;

        public int ResourceAmount;
    }
}
