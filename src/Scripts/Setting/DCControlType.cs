public enum DCControlType
{
	touch
}
