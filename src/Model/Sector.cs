namespace Model
{
    /// <summary>
    /// One cell of the map; its id is y * width + x.
    /// </summary>
    public class Sector
    {
        public enum State
        {
            Open,
            Warning,
            Closed,
        }

        public enum Type
        {
        }

        public int id;
        public int x;
        public int y;
        public State state;

        public int Id()
        {
            return id;
        }
    }
}
