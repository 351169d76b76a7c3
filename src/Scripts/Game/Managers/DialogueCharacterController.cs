using UnityEngine;

// The speaker names that dialogue lines carry
public static class DialogueCharacterController
{
	public const string NullName = "", SecretCharacter = "Secret";
	public const string iridiniNoodlers = "IridiniNoodlers", formajiNakanomi = "FormajiNakanomi", akuteshiKukoriTheFourth = "AkuteshiKukoriTheFourth";
	public const string grungusMcglerg = "GrungusMcglerg", xeenaMinooth = "XeenaMinooth", joshua = "Joshua", ratTheif = "RatTheif", eric_theOrange = "Eric_theOrange";
}

[System.Serializable]
public class DialogueCharacterPortrait
{
	public string name;
	public Sprite portrait;
}

// The dialogue history menu: while it replays past lines, speakers keep their raw names
public static class DMenu_EventRecall
{
	public static bool recoveringHistory;
}
