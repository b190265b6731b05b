namespace MessageSystem
{
    /// <summary>
    /// A plain class that receives messages through its [Subscribe] methods from construction on.
    /// </summary>
    public class MessagingClass
    {
        public MessagingClass()
        {
            MessageManager.Bind(this, true);
        }
    }
}
