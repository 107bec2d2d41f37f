// Where a dialogue character stands on the screen
public enum CharacterPos
{
	Left,
	Center,
	Right
}
