// Steps a person takes that several tests share.
using Host;
using UnityEngine;

namespace Tests
{
    public static class Play
    {
        public const string Hero = "Knight(Clone)";

        /// <summary>A first session up to its first real round: the launcher gives way, a tap starts the
        /// tutorial round, the hero reaches the start trigger, and 1.5 s later the round starts, the hero
        /// off the trigger it left.</summary>
        public static void ToFirstRound(GameSession game)
        {
            game.Wait(1);
            game.Tap();
            game.Wait(1);
            game.Contact(Hero, "StartTrigger");
            game.Wait(2);
            game.Contact(Hero, "StartTrigger", ContactKind.Exit);
        }

        /// <summary>The hero runs into the saw (a trap); the round ends and its screen has come, after the
        /// quests window that a quest moved on this round may show first, for 3 s.</summary>
        public static void Die(GameSession game)
        {
            game.Contact(GameController.PlayerCharacter.name, "Saw");
            game.Wait(1.5f);
            if (game.Find("DailyQuestsWindow").activeInHierarchy)
            {
                game.Wait(3);
            }
        }

        /// <summary>Dashes: each tap on empty space moves the hero 4 units on.</summary>
        public static void Dash(GameSession game, int times)
        {
            for (var i = 0; i < times; i++)
            {
                game.Tap();
                game.Wait(0.3f);
            }
        }
    }
}
