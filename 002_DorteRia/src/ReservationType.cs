/// <summary>How NetworkManager sends a request: queued in order, or at once.</summary>
public enum ReservationType
{
    Reservation,
    Direct
}
