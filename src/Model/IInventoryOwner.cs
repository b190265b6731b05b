namespace Model
{
    /// <summary>
    /// Whoever holds an inventory: a character, whose carry limits apply, or a loot box.
    /// </summary>
    public interface IInventoryOwner
    {
        int Sector();
        int Location();
        float Position();
        bool IsCharacter();
    }
}
