namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// Marker of an event raised by a trigger source (audio cue, AR target, ...).
    /// </summary>
    public interface IEvent
    {
    }
}
