// Jobs 1 to 12: the round, run as a person plays it through the host.
using System.Linq;
using Assets.Scripts.Services;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoundTests
    {
        [Fact]
        public void LauncherGivesWayToTheMainSceneWithTheStartMenu()
        {
            FreshGame.Play(game =>
            {
                Assert.Contains("LauncherCanvas", game.Screen());
                game.Wait(1);
                var screen = game.Screen();
                Assert.DoesNotContain("LauncherCanvas", screen);
                Assert.Contains("TapToStart \"Tap to start\"", screen);
                Assert.Contains("Knight(Clone)", screen);
                Assert.Contains("GiftTowerChest(Clone)", screen);
            });
        }

        [Fact]
        public void FirstSessionTutorialEndsAtTheStartTriggerAndTheFirstRoundStartsAtZero()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.True(GameController.Instance.IsTutorial);
                game.Tap();
                game.Wait(1);
                game.Contact(Play.Hero, "StartTrigger");
                Assert.False(GameController.isGameStarted);
                Assert.Contains("Curtains", game.Screen());
                game.Wait(2);
                Assert.False(GameController.Instance.IsTutorial);
                Assert.True(GameController.isGameStarted);
                Assert.Equal(1, GameSettings.GameSessionsAmount);
                Assert.Equal(0, GameController.Points);
            });
        }

        [Fact]
        public void EachDashOfFourUnitsEarnsAPoint()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                var start = GameController.PlayerCharacter.CachedTransform.position.x;
                Play.Dash(game, 5);
                Assert.Equal(20f, GameController.PlayerCharacter.CachedTransform.position.x - start, 1);
                Assert.Equal(5, GameController.Points);
            });
        }

        [Fact]
        public void ASecondRunOnTheSameDataFolderContinuesTheStoredProgress()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Dash(game, 3);
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.Equal(1, GameSettings.GameSessionsAmount);
                Assert.False(GameController.Instance.IsTutorial);
            }, folder);
        }
    }
}
