/*
 * Spawns the user and the bots into randomly chosen position sets. Init splits botCount plus one
 * participants between the left and right teams at random and picks, for each side, a set with at
 * least that many child positions. It then shuffles each set's positions and instantiates the user
 * at the first slot of one side and random bot prefabs at the remaining slots.
 */
using System.Linq;
using StickmanStrike.Player;
using UnityEngine;

namespace StickmanStrike.Map
{
    public class Map : MonoBehaviour
    {
        public PositionSet[] PositionSets;
        public GameObject UserPrefab;
        public GameObject[] BotPrefabs;

        public void Init(int botCount)
        {
            // Retries with one fewer bot whenever no set fits, and each retry draws a new split.
            while (true)
            {
                var maxCount = botCount + 1;
                var leftCount = LocalUtils.RandomInt(1, maxCount);
                var rightCount = maxCount - leftCount;

                //find left
                var leftOptions = PositionSets.Where(posSet => posSet.Side == Player.Team.Left && posSet.Size >= leftCount);
                var leftSet = LocalUtils.RandomElement(leftOptions);

                //find right
                var rightOptions = PositionSets.Where(posSet => posSet.Side == Team.Right && posSet.Size >= rightCount);
                var rightSet = LocalUtils.RandomElement(rightOptions);

                //find random fitting by size position sets
                if (!leftSet || !rightSet)
                {
                    Debug.LogError("There is no suitable position sets");

                    // With fewer than two bots it gives up and spawns nothing.
                    if (botCount > 1)
                    {
                        botCount--;
                        continue;
                    }

                    return;
                }

                // With no one on the right, the user starts on the left.
                var isLeftStartsFirst = LocalUtils.RandomEnumValue<Team>() == Team.Left || rightCount == 0;
                var leftPositions = leftSet.Positions.Shuffle().ToArray();
                var rightPositions = rightSet.Positions.Shuffle().ToArray();

                Instantiate(UserPrefab, (isLeftStartsFirst ? leftPositions : rightPositions).First());

                // The user's side starts at index 1 because slot 0 holds the user. For example,
                // botCount 3 with leftCount 3 and the user on the left puts bots at left slots 1
                // and 2 and right slot 0, three bots in all.
                for (var i = isLeftStartsFirst ? 1 : 0; i < leftCount; i++)
                    Instantiate(LocalUtils.RandomElement(BotPrefabs), leftPositions.ElementAt(i));

                for (var i = isLeftStartsFirst ? 0 : 1; i < rightCount; i++)
                    Instantiate(LocalUtils.RandomElement(BotPrefabs), rightPositions.ElementAt(i));

                break;
            }
        }
    }
}
