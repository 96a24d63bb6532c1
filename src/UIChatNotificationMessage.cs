/// <summary>
/// Subclass of UIChatMessage that adds no members or behavior.
/// </summary>
public class UIChatNotificationMessage : UIChatMessage {

	public UIChatNotificationMessage() {}
}
