public class Button_Manager
{
	// Buttons that change the scene work only while this is on.
	public static bool button_switch = true;
}
