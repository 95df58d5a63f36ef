// Starts at 1: MapController takes custom boss (int)mapID - 1 and the map number is shown.
// Three stages per map and sixty stages (hard copies included) make twenty maps.
public enum MapID
{
	Map1 = 1,
	Map2,
	Map3,
	Map4,
	Map5,
	Map6,
	Map7,
	Map8,
	Map9,
	Map10,
	Map11,
	Map12,
	Map13,
	Map14,
	Map15,
	Map16,
	Map17,
	Map18,
	Map19,
	Map20
}
