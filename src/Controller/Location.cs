/*
 * Runs the shrinking-zone timeline for a round. The constructor starts two coroutines on the Game
 * component. CloseFlow calls Close every waveTime seconds, closing the warned sectors and warning
 * a new batch sized by sectorsToCloseByWave[wave]. DamageFlow deals 5 zone damage each second to
 * every living character in a Closed sector. End sets the state both loops check, so they stop
 * after their current wait.
 */
using System.Collections;
using System.Linq;
using MessageSystem;
using UnityEngine;
using static Controller.Game;

namespace Controller
{
    public class Location
    {
        public enum State
        {
            Closing,
            End,
        }

        public State state;
        public float LastCloseTime = 0;
        public int wave = 0;

        public Location(Game ctx)
        {
            LastCloseTime = Time.time;
            ctx.StartCoroutine(CloseFlow());
            ctx.StartCoroutine(DamageFlow());
            MessageManager.Dispatch(Event.LocationChanged);
        }

        public IEnumerator CloseFlow()
        {
            while (state != State.End)
            {
                yield return new WaitForSeconds(Instance.waveTime);
                Close();
            }
        }
        public void Close()
        {
            LastCloseTime = Time.time;
            Model.Map map = Instance.GameModel.Map;

            map.CloseWarningSectors();

            var allSectors = Instance.GameModel.Map.Sectors;
            var openSectors = allSectors.Where(s => s.state == Model.Sector.State.Open).ToList();

            
            var sectorsToClose = Instance.sectorsToCloseByWave;
            // With sectorsToCloseByWave {2, 3}, wave 0 warns 2 sectors, wave 1 warns 3 and every
            // later wave warns none. Warnings also stop once one or no open sector is left.
            var sectorsCount =
                sectorsToClose.Length > wave
                ? sectorsToClose[wave]
                : 0;
            if (sectorsCount > 0 && openSectors.Count > 1)
            {
                map.SetWarningForSectors(sectorsCount);
            }
            
            MessageManager.Dispatch(Event.LocationChanged);

            wave++;
        }

        public IEnumerator DamageFlow()
        {
            while (state != State.End)
            {
                yield return new WaitForSeconds(1);
                Damage();
            }
        }

        public void Damage()
        {
            // ToList copies the list, so characters added or removed while Suffer runs do not
            // disturb the loop.
            var characters = Model.Game.instance.Characters.ToList();
            foreach (var character in characters)
            {
                if (character.hp <= 0) continue;
                
                // Expects every living character's sector id to be present in Map.Sectors.
                var sector = Model.Game.instance.Map.Sectors.Find(
                    s =>
                    s.id == character.sector
                    );

                if (sector.state != Model.Sector.State.Closed) continue;

                character.Suffer(5, "zone");
                
                if (character.isPlayer)
                {
                    MessageManager.Dispatch(Player.Event.SectorDamageReceived);
                }
            }
        }

        public void End()
        {
            state = State.End;
        }

        
    }
}
