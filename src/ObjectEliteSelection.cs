/// <summary>
/// Sorts the parts and keeps only the first size entries, dropping the rest.
/// </summary>
public class ObjectEliteSelection : IObjectSelection
{
	public ObjectEliteSelection() {}
	public void ApplySelection(System.Collections.Generic.List<Part> parts, int size)
	{
		parts.Sort();
		parts.RemoveRange(size, parts.Count - size);
	}
}
