/*
 * Holds the inspector-set settings of one premium pack as read-only values. These are its product
 * id, reward list, helmet id, timing values, discount rate and test-drive settings.
 */
using Assets.Scripts.Services;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PremiumPacks
{
    [System.Serializable]
    public class PremiumPackDescription
    {
        [SerializeField]
        private string _productId;

        [SerializeField]
        private List<RewardInformation> _rewardInformations;

        [SerializeField]
        private string _helmetId;

        /// <summary>
        /// PremiumPackManager passes this to AddHours, so it counts hours from the moment the
        /// temporary offer first appears.
        /// </summary>
        [SerializeField]
        private float _expirationTime;

        /// <summary>
        /// PremiumPackManager adds this many hours to the current time to schedule when the starter
        /// and warrior packs appear.
        /// </summary>
        [SerializeField]
        private float _offsetTime;

        [SerializeField]
        private float _discountRate;

        [SerializeField]
        private bool _hasTestDrive;

        [SerializeField]
        private float _testDriveTimeOffset;

        public string ProductId
        {
            get { return _productId; }
        }

        /// <summary>
        /// Returns the serialized list itself rather than a copy.
        /// </summary>
        public IEnumerable<RewardInformation> Resources
        {
            get { return _rewardInformations;}
        }

        public string HelmetId
        {
            get { return _helmetId; }
        }

        public float ExpirationTime
        {
            get { return _expirationTime; }
        }

        public float OffsetTime
        {
            get { return _offsetTime; }
        }

        public float DiscountRate
        {
            get { return _discountRate; }
        }

        public bool HasTestDrive
        {
            get { return _hasTestDrive; }
        }

        public float TestDriveTimeOffset
        {
            get { return _testDriveTimeOffset; }
        }
    }
}
