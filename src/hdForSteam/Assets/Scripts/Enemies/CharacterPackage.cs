// What a character's impact event carries to its listeners
public class CharacterPackage
{
}
