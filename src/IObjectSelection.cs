using System.Collections.Generic;

/// <summary> a way of choosing which parts live on into the next generation
/// </summary>
public interface IObjectSelection
{
	/// <summary> leaves size chosen parts in the list, in place
	/// </summary>
	void ApplySelection(List<Part> parts, int size);
}
