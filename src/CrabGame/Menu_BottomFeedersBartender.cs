// The bartender's shop window; npc is the bartender who opened it
public class Menu_BottomFeedersBartender : MenuWindow
{
	public NPC_BottomFeedersBartender npc;
}
