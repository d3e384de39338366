/*
 * Counts destructions of one configured kind of object toward a daily quest. The constructor reads
 * the object kind and the required death type from the description's two parameters. On each round
 * start the model subscribes only to the destruction event that matches that kind, and it removes
 * the same handler when the round finishes. A monster death must pass two filters, death type and
 * then monster trait, before the counter rises. Bridge, TNT and boulder destructions count
 * directly, whatever their death type.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.DailyQuests.Models
{
    public class DailyDestroyQuestModel : DailyQuestModel
    {
        public DailyDestroyQuestModel(int questId)
            : base(questId)
        {
            // With the wrong parameter count the constructor returns early, so both properties
            // keep their enum defaults.
            if (this.Description.Parameters.Count != 2)
            {
                UnityEngine.Debug.LogError("Unexpected parameters amount!");
                return;
            }

            // Parameter 1 holds the death type and parameter 0 the object kind.
            this.DeathType = DailyQuestDescription.ToDeathType(this.Description.Parameters[1]);
            this.DestroyableObjectType = DailyQuestDescription.ToDestroyableObjectType(this.Description.Parameters[0]);
        }

        private DeathType DeathType { get; set; }

        private DestroyableObjectType DestroyableObjectType { get; set; }

        /// <summary>
        /// A kind outside these cases subscribes to nothing, so a quest of that kind never
        /// progresses.
        /// </summary>
        protected override void OnRoundStarted()
        {
            switch (this.DestroyableObjectType)
            {
                case DestroyableObjectType.BigOrc:
                case DestroyableObjectType.Boss:
                case DestroyableObjectType.ShieldOrc:
                case DestroyableObjectType.ArmedOrc:
                case DestroyableObjectType.HairyOrc:
                case DestroyableObjectType.HelmetOrc:
                case DestroyableObjectType.Orc:
                    Monster.Died += this.MonsterOnDied;
                    break;

                case DestroyableObjectType.Bridge:
                    BridgeScript.Destroyed += this.BridgeOnDestroyed;
                    break;

                case DestroyableObjectType.TnT:
                    TntScript.Destroyed += this.TntOnDestroyed;
                    break;

                case DestroyableObjectType.VolcanoStoneBlock:
                    BoulderScript.Destroyed += this.VolcanoStoneBlockOnDestroyed;
                    break;
            }
        }

        /// <summary>
        /// This switch must mirror the one in OnRoundStarted, so that the handler removed is the
        /// one that was added.
        /// </summary>
        protected override void OnRoundFinished()
        {
            switch (this.DestroyableObjectType)
            {
                case DestroyableObjectType.BigOrc:
                case DestroyableObjectType.Boss:
                case DestroyableObjectType.ShieldOrc:
                case DestroyableObjectType.ArmedOrc:
                case DestroyableObjectType.HairyOrc:
                case DestroyableObjectType.HelmetOrc:
                case DestroyableObjectType.Orc:
                    Monster.Died -= this.MonsterOnDied;
                    break;

                case DestroyableObjectType.Bridge:
                    BridgeScript.Destroyed -= this.BridgeOnDestroyed;
                    break;

                case DestroyableObjectType.TnT:
                    TntScript.Destroyed -= this.TntOnDestroyed;
                    break;

                case DestroyableObjectType.VolcanoStoneBlock:
                    BoulderScript.Destroyed -= this.VolcanoStoneBlockOnDestroyed;
                    break;
            }
        }

        private void VolcanoStoneBlockOnDestroyed(BoulderScript boulderScript)
        {
            this.TryToIncreaseCounter();
        }

        private void BridgeOnDestroyed(BridgeScript bridgeScript)
        {
            this.TryToIncreaseCounter();
        }

        private void TntOnDestroyed(TntScript tntScript)
        {
            this.TryToIncreaseCounter();
        }

        private void MonsterOnDied(Monster monster, GameObject source, DeathType deathType)
        {
            DeathType deathTypeMask = deathType & this.DeathType;

            // A death passes in three cases: the quest accepts Any; the quest wants Weapon and
            // every bit of the death lies inside Weapon's bits; or the death carries all of the
            // required type's bits. For example, with Weapon required, a death whose flags reach
            // outside Weapon fails the second test and passes only if it also holds every Weapon
            // bit.
            if (this.DeathType != DeathType.Any &&
                (this.DeathType != DeathType.Weapon || deathTypeMask != deathType) &&
                deathTypeMask != this.DeathType)
            {
                return;
            }

            // Orc accepts any monster that dies. Every other kind needs the matching flag on the
            // monster, so a monster with both a helmet and a shield counts for both HelmetOrc and
            // ShieldOrc quests.
            if (this.DestroyableObjectType == DestroyableObjectType.Orc ||
                (this.DestroyableObjectType == DestroyableObjectType.ArmedOrc && monster.IsArmed) ||
                (this.DestroyableObjectType == DestroyableObjectType.BigOrc && monster.IsBig) ||
                (this.DestroyableObjectType == DestroyableObjectType.Boss && monster.IsBoss) ||
                (this.DestroyableObjectType == DestroyableObjectType.HairyOrc && monster.IsHairy) ||
                (this.DestroyableObjectType == DestroyableObjectType.HelmetOrc && monster.HasHelmet) ||
                (this.DestroyableObjectType == DestroyableObjectType.ShieldOrc && monster.HasShield))
            {
                this.TryToIncreaseCounter();
            }
        }
    }
}
