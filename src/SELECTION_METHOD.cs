/// <summary> the selection methods a population can use; Population.ConvertSelectionMethod gives the
/// IObjectSelection of each
/// </summary>
public enum SELECTION_METHOD
{
	ELITE,
	RANK,
	ROULETTE
}
