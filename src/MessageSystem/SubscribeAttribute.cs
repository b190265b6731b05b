using System;

namespace MessageSystem
{
    /// <summary>
    /// Marks a method with one parameter as the handler of messages of that parameter's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SubscribeAttribute : Attribute
    {
    }
}
