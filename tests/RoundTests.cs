/*
 * Loads Battle straight through Play.Load and checks the built match: play state, 16 open sectors,
 * 40 to 60 characters with the player first and in sector 15, 30 to 64 lootboxes of one item each,
 * and a location controller in Closing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void BattleBuildsTheMatch()
    {
        Play.Load("Battle");

        var game = Controller.Game.Instance;
        Assert.Equal(Model.Game.GameState.Play, game.GameModel.State);
        Assert.Equal(16, game.GameModel.Map.Sectors.Count);
        Assert.All(game.GameModel.Map.Sectors, s => Assert.Equal(Model.Sector.State.Open, s.state));
        Assert.InRange(game.GameModel.Characters.Count, 40, 60);
        Assert.True(game.GameModel.Characters[0].isPlayer);
        Assert.Equal(15, game.GameModel.Characters[0].sector);
        Assert.InRange(game.GameModel.lootboxes.Count, 30, 64);
        Assert.All(game.GameModel.lootboxes, l => Assert.Single(l.inventory.items));
        Assert.NotNull(game.locationController);
        Assert.Equal(Controller.Location.State.Closing, game.locationController.state);
    }
}
