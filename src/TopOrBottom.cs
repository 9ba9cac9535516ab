/// <summary>
/// Which end of the map a region block caps, if any.
/// </summary>
public enum TopOrBottom
{
	Neither,
	Top,
	Bottom
}
