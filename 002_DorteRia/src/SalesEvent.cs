/// <summary>
/// An event type that adds nothing to its base and always judges time in UTC.
/// </summary>
public class SalesEvent : EventBase
{
    public SalesEvent(JSON_EventData info) : base(info)
    {
        
    }
}
