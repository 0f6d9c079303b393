using UnityEngine;

/// <summary>
/// The grid of country entries in the country selection window. The grid fills the window's
/// scroll area, so every entry lies where a tap reaches it.
/// </summary>
public class MenuCountrySelectionList : MonoBehaviour
{
	/// <summary>
	/// One entry: on the CountrySelector layer, with a BoxCollider to be tapped.
	/// </summary>
	public CountrySelectionEntry entryPrefab;

	public int columns = 18;

	private bool entriesSet;

	/// <summary>
	/// Fills the list on the first call, one entry a country; later calls keep the entries made.
	/// The list lies directly under its window.
	/// </summary>
	public void SetEntries()
	{
		if (entriesSet)
		{
			return;
		}
		entriesSet = true;

		Bounds area = transform.parent.GetComponent<CountrySelectionWindowController>().scrollAreaCollider.bounds;
		string[] codes = CountryArrays.Abbreviations;
		float cellWidth = area.size.x / columns;
		float cellHeight = area.size.y / ((codes.Length + columns - 1) / columns);

		for (int i = 0; i < codes.Length; ++i)
		{
			CountrySelectionEntry entry = Instantiate(entryPrefab) as CountrySelectionEntry;
			entry.gameObject.name = "Country" + codes[i];
			entry.transform.parent = transform;
			entry.transform.position = new Vector3(
				area.center.x - area.extents.x + (i % columns + 0.5f) * cellWidth,
				area.center.y + area.extents.y - (i / columns + 0.5f) * cellHeight,
				transform.position.z);
			entry.SetCountryCode(codes[i]);
		}
	}
}
