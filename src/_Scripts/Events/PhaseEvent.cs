// Raised (EventManager.TriggerEvent) when the game moves on to a new phase.
public class PhaseEvent
{
}
