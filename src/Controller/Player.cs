/*
 * Turns UI, gamepad and map-link messages into actions of the human player's character. The player
 * property finds the character flagged isPlayer on first use and caches it. Until one exists,
 * every access searches again and the handlers that check it do nothing. Button and gamepad input
 * is ignored while the character has no hp left or during the five seconds after its birthTime,
 * the same grace period bots get. Location links move the player between neighbouring sectors of a
 * four-column grid.
 */
using System;
using MessageSystem;
using UI;
using UnityEngine;
using View;
using static Controller.Game;

namespace Controller
{
    public class Player : MessagingClass
    {
        public enum ActionType
        {
            Left,
            Right,
            Sit,
            Stand,
            Lay,
            ChangeWeapon,
            Heal,
            Reload,
            PickupLoot,
            Jump
        }

        public enum Event
        {
            SectorDamageReceived
        }

        private Model.Character _player;

        public Model.Character player
        {
            get
            {
                if (_player != null)
                {
                    return _player;
                }
                
                _player =
                    Controller.Game.Instance.GameModel.Characters.Find(c => c.isPlayer);
                return _player;
            }
        }
        
        [Subscribe]
        public void OnAction(CharacterActionButton button)
        {
            if (player == null || player.hp <= 0)
            {
                return;
            }

            if (Time.time - 5f < player.birthTime)
            {
                return;
            }
            
            switch (button.type)
            {
                case ActionType.Left:
                    player.MoveLeft();
                    break;
                case ActionType.Right:
                    player.MoveRight();
                    break;
                case ActionType.Sit:
                    break;
                case ActionType.Stand:
                    break;
                case ActionType.Lay:
                    break;
                case ActionType.ChangeWeapon:
                    player.ChangeActiveWeaponSlot();
                    break;
                case ActionType.Heal:
                    player.Heal();
                    break;
                case ActionType.Reload:
                    player.Reload();
                    break;
                case ActionType.PickupLoot:
                    player.PickupNearestLoot();
                    break;
                case ActionType.Jump:
                    player.Jump();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        [Subscribe]
        public void OnLocationLinkActivation(LocationLink link)
        {
            if (player != null)
            {
                Model.Sector sector = Controller.Game.Instance.GetCurrentSector();
                if (sector == null)
                {
                    return;
                }
                // Left and Right step one id along the row and do nothing at columns 0 and 3. They
                // enter the new sector at 0.95 or 0.05, on the side the player came from. Center
                // pairs rows: an even row goes to id + 4 and an odd row to id − 4. With ids
                // counted row by row, sector 2 leads to 6 and 6 leads back to 2. Concrete uses the
                // link's own id and position.
                switch (link.type)
                {
                    case LocationLink.Type.Left:
                        if (sector.x > 0)
                        {
                            player.ChangeSector(sector.id - 1, 0.95f);
                        }
                        break;
                    case LocationLink.Type.Center:
                        if (sector.y % 2 == 0)
                        {
                            player.ChangeSector(sector.id + 4, 0.5f);
                        }
                        else
                        {
                            player.ChangeSector(sector.id - 4, 0.5f);
                        }
                        break;
                    case LocationLink.Type.Right:
                        if (sector.x < 3)
                        {
                            player.ChangeSector(sector.id + 1, 0.05f);
                        }
                        break;
                    case LocationLink.Type.Concrete:
                        player.ChangeSector(link.LocationId, link.Position);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [Subscribe]
        public void OnFireFieldChanged(FireField source)
        {
            if (player == null)
            {
                return;
            }
            // Fires at the field's position whenever it reports Active.
            if (source.Active)
            {
                player.Shoot(source.position, Vector3.zero);
            }
        }

        [Subscribe]
        public void OnGamepadChange(Pad pad)
        {
            if (player == null || player.hp <= 0)
            {
                return;
            }

            if (Time.time - 5f < player.birthTime)
            {
                return;
            }
            switch (pad.type)
            {
                case Pad.Type.Direction:
                    player.SetDirection(pad.Value);
                    // The direction stick always turns the character but fires along the stick
                    // vector only once its length passes 0.3; a length of 0.2 just aims.
                    if (pad.Value.magnitude > 0.3)
                    {
                        player.Shoot(
                            Vector3.zero,
                            pad.Value
                        );    
                    }
                    
                    break;
                case Pad.Type.Movement:
                    // Any x that is not positive, including 0, moves left.
                    if (pad.Value.x > 0)
                    {
                        player.MoveRight();
                    }
                    else
                    {
                        player.MoveLeft();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        [Subscribe]
        public void OnInventoryItemPick(InventoryItem item)
        {
            Debug.Log("OnInventoryItemPick "+ item);
            // The item is looked up by index in the inventory reached through
            // item.lootbox.lootbox, which is also passed to PickupItem as the source; a null
            // result is ignored.
            var invItem = item.lootbox.lootbox.inventory.GetItem(item.index);
            if (invItem != null)
            {
                player.PickupItem(invItem, item.lootbox.lootbox.inventory);
            }
        }
    }
}
